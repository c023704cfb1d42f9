using VL.Core;
using VL.Lang.Symbols;

namespace VL.Model
{
    /// <summary>
    /// Gets the current solution and compilation.
    /// </summary>
    public interface ISolutionProvider
    {
        /// <summary>
        /// Access through Current goes to the current or global service registry.
        /// </summary>
        Solution CurrentSolution { get; }

        PreCompilation LatestCompilation { get; }

        ITargetCompilation LatestTargetCompilation { get; }
    }

    public static class SolutionProviderCurrent
    {
        // net48 has no static interface members: an extension member of the same name.
        extension(ISolutionProvider)
        {
            public static ISolutionProvider Current => ServiceRegistry.CurrentOrGlobal.GetService<ISolutionProvider>();
        }
    }
}
