[assembly: global::VL.Core.CompilerServices.AssemblyInitializerAttribute(typeof(global::_VL_IO_OSC_.PYeC1D5pKUjQHdP2zDAMaBInitializer))]
namespace _VL_IO_OSC_
{
    /// <summary>
    /// Initializer of the OSC library. TUIO and OSCQuery name it as their dependency.
    /// </summary>
    public sealed class PYeC1D5pKUjQHdP2zDAMaBInitializer : global::VL.Core.CompilerServices.PatchedAssemblyInitializer<PYeC1D5pKUjQHdP2zDAMaBInitializer>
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
