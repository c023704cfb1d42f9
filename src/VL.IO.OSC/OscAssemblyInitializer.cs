[assembly: global::VL.Core.CompilerServices.AssemblyInitializerAttribute(typeof(global::_VL_IO_OSC_.OscAssemblyInitializer))]
namespace _VL_IO_OSC_
{
    /// <summary>
    /// Initializer of the OSC library. TUIO and OSCQuery name it as their dependency.
    /// </summary>
    public sealed class OscAssemblyInitializer : global::VL.Core.CompilerServices.PatchedAssemblyInitializer<OscAssemblyInitializer>
    {
        public sealed override void CollectDependencies(global::VL.Core.CompilerServices.DependencyCollector collector)
        {
            collector.AddPath("", "VL.IO.OSC");
            base.CollectDependencies(collector);
        }

        public sealed override void Configure(global::VL.Core.AppHost appHost)
        {
            base.Configure(appHost);
        }
    }
}
