/*
 * The assembly attribute registers this class as the assembly's initializer. It adds the VL.ImGui
 * path to the dependency collector, and on Configure registers ImGuiNodeFactory.Default with the
 * app host's node factory registry.
 */
using VL.Core;

[assembly: global::VL.Core.CompilerServices.AssemblyInitializer(typeof(global::_VL_ImGui_.HGwjAyY9WlcM6EHVoNooQRInitializer))]

namespace _VL_ImGui_
{
    /// <summary>Initializer of VL.ImGui: registers its node factory with the host's node factory registry.</summary>
    public sealed class HGwjAyY9WlcM6EHVoNooQRInitializer : VL.Core.CompilerServices.PatchedAssemblyInitializer<HGwjAyY9WlcM6EHVoNooQRInitializer>
    {
        public sealed override void CollectDependencies(VL.Core.CompilerServices.DependencyCollector collector)
        {
            collector.AddPath("", "VL.ImGui");
            base.CollectDependencies(collector);
        }

        public sealed override void Configure(AppHost appHost)
        {
            // The factory goes onto the registry that GetOrAddService returns; the lambda builds a
            // new NodeFactoryRegistry when one is needed.
            appHost.Services.GetOrAddService(_ => new NodeFactoryRegistry()).RegisterNodeFactory(VL.ImGui.Nodes.ImGuiNodeFactory.Default);
            base.Configure(appHost);
        }
    }
}
