namespace _VL_HDE_
{
    /// <summary>
    /// Initializer of VL.HDE (the editor's API, 028, built into this assembly): the editor plug-ins (the OSC and
    /// audio plug-ins) name it as their dependency. It registers the API's patched types like any patched library;
    /// the editor starts itself, so this assembly names no initializer of its own.
    /// </summary>
    public sealed class E09rriOsHG5LFQGoJXUicuInitializer : global::VL.Core.CompilerServices.PatchedAssemblyInitializer<E09rriOsHG5LFQGoJXUicuInitializer>
    {
        public sealed override void CollectDependencies(global::VL.Core.CompilerServices.DependencyCollector collector)
        {
            collector.AddPath("", "VL.HDE");
            base.CollectDependencies(collector);
        }
    }
}
