/*
 * Assembly initializer that passes dependency collection straight to the base class and leaves
 * AppHost configuration empty.
 */
using VL.Core;
using VL.Core.CompilerServices;

namespace VL.Lang.Platforms.Roslyn.EmitExample
{
    class ExampleInitializer : AssemblyInitializer<ExampleInitializer>
    {
        public override void CollectDependencies(DependencyCollector collector)
        {
            base.CollectDependencies(collector);
        }

        public override void Configure(AppHost appHost)
        {
        }
    }
}
