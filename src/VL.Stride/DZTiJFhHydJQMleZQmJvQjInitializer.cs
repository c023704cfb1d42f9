[assembly: global::VL.Core.CompilerServices.AssemblyInitializer(typeof(global::_VL_Stride_.DZTiJFhHydJQMleZQmJvQjInitializer))]

namespace _VL_Stride_
{
    /// <summary>
    /// Registers VL.Stride with the VL runtime: its patched types (the application node) and the
    /// path of the library.
    /// </summary>
    public sealed class DZTiJFhHydJQMleZQmJvQjInitializer : VL.Core.CompilerServices.PatchedAssemblyInitializer<DZTiJFhHydJQMleZQmJvQjInitializer>
    {
        public sealed override void CollectDependencies(VL.Core.CompilerServices.DependencyCollector collector)
        {
            collector.AddPath("", "VL.Stride");
            base.CollectDependencies(collector);
        }

        public sealed override void Configure(VL.Core.AppHost appHost)
        {
            appHost.Services.GetOrAddService(_ => new VL.Core.NodeFactoryRegistry()).RegisterNodeFactory(VL.Stride.Rendering.ComputeShaderNodeFactory.Default);
            base.Configure(appHost);
        }
    }
}
