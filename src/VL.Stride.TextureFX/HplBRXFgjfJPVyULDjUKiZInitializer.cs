[assembly: global::VL.Core.CompilerServices.AssemblyInitializer(typeof(global::_VL_Stride_TextureFX_.HplBRXFgjfJPVyULDjUKiZInitializer))]

namespace _VL_Stride_TextureFX_
{
    /// <summary>
    /// Initializer of the patched half of VL.Stride.TextureFX (the editor plug-ins name it as a
    /// dependency): the path of the library, after VL.Stride's own initializer.
    /// </summary>
    public sealed class HplBRXFgjfJPVyULDjUKiZInitializer : VL.Core.CompilerServices.PatchedAssemblyInitializer<HplBRXFgjfJPVyULDjUKiZInitializer>
    {
        public sealed override void CollectDependencies(VL.Core.CompilerServices.DependencyCollector collector)
        {
            collector.AddDependency(VL.Core.CompilerServices.AssemblyInitializer<global::_VL_Stride_.DZTiJFhHydJQMleZQmJvQjInitializer>.Default);
            collector.AddPath("", "VL.Stride.TextureFX");
            base.CollectDependencies(collector);
        }
    }
}
