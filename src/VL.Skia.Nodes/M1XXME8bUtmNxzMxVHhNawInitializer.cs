/*
 * Registers this initializer for the assembly; its CollectDependencies adds a path for "VL.Skia"
 * and then runs the base class's collection.
 */
[assembly: global::VL.Core.CompilerServices.AssemblyInitializer(typeof(global::_VL_Skia_.M1XXME8bUtmNxzMxVHhNawInitializer))]

namespace _VL_Skia_
{
    /// <summary>Initializer of the node half of VL.Skia.</summary>
    public sealed class M1XXME8bUtmNxzMxVHhNawInitializer : VL.Core.CompilerServices.PatchedAssemblyInitializer<M1XXME8bUtmNxzMxVHhNawInitializer>
    {
        public sealed override void CollectDependencies(VL.Core.CompilerServices.DependencyCollector collector)
        {
            collector.AddPath("", "VL.Skia");
            base.CollectDependencies(collector);
        }
    }
}
