namespace _VL_Audio_
{
    /// <summary>
    /// Initializer of the patched half of VL.Audio: it depends on the library's own initializer and
    /// registers the path of the library.
    /// </summary>
    public sealed class HTX4axw4uH5NDghqAqpe1FInitializer : VL.Core.CompilerServices.PatchedAssemblyInitializer<HTX4axw4uH5NDghqAqpe1FInitializer>
    {
        public sealed override void CollectDependencies(VL.Core.CompilerServices.DependencyCollector collector)
        {
            collector.AddDependency(VL.Core.CompilerServices.AssemblyInitializer<global::VL.Audio.Initialization>.Default);
            collector.AddPath("", "VL.Audio");
            base.CollectDependencies(collector);
        }
    }
}
