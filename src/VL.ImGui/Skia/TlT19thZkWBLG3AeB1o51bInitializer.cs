namespace _VL_ImGui_Skia_
{
    /// <summary>Initializer of the Skia half of VL.ImGui (the ImGui layer); depends on VL.ImGui's.</summary>
    public sealed class TlT19thZkWBLG3AeB1o51bInitializer : VL.Core.CompilerServices.PatchedAssemblyInitializer<TlT19thZkWBLG3AeB1o51bInitializer>
    {
        public sealed override void CollectDependencies(VL.Core.CompilerServices.DependencyCollector collector)
        {
            collector.AddDependency(VL.Core.CompilerServices.AssemblyInitializer<_VL_ImGui_.HGwjAyY9WlcM6EHVoNooQRInitializer>.Default);
            collector.AddPath("", "VL.ImGui.Skia");
            base.CollectDependencies(collector);
        }
    }
}
