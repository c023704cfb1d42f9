/*
 * Base for master patches, which are always stateful, never default and need no name; their own
 * execution graph is empty. Flooding seeds every symbol from the builder. The sub-patches' flooded
 * sets are combined lazily into UsedSymbols, their union, and SharedSymbols, the symbols that
 * appear in more than one sub-patch.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Core.Utils;
using VL.Model;
using VL.MutableModel;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// Base class for master patches.
    /// </summary>
    abstract class MasterPatchSymbol : PatchSymbol
    {
        /// <summary>
        /// Superset of symbols flooding sub patches.
        /// </summary>
        HashSet<ISymbol>? FUsedSymbols;

        /// <summary>
        /// Used symbols known to more than one sub patch.
        /// </summary>
        HashSet<ISymbol>? FSharedSymbols;

        public MasterPatchSymbol(
            DocSymbols document,
            PatchedCompoundSymbol parent,
            IPatch? patch,
            PatchSymbol rootPatch)
            : base(document, parent, patch, rootPatch)
        {
            IsStateful = true;
        }

        public sealed override ElementKind Kind => ElementKind.MasterPatchFlag;

        public sealed override bool IsDefault => false;

        public sealed override bool IsNameRequired => false;

        /// <summary>
        /// Computed on first access and then cached, so later changes to the sub-patches' flooded
        /// sets are not picked up.
        /// </summary>
        internal new HashSet<ISymbol> UsedSymbols => FUsedSymbols ??= GetUsedSymbols().ToHashSet();

        /// <summary>
        /// Cached the same way as UsedSymbols. For example, sub-patch A flooding {x, y} and B
        /// flooding {y, z} gives {y}.
        /// </summary>
        internal HashSet<ISymbol> SharedSymbols => FSharedSymbols ??= GetSharedSymbols().ToHashSet();

        protected override ExecutionGraph GetGraph() => ExecutionGraph.Empty;

        protected override HashSet<ISymbol> GetFloodedSymbols(BuildContext context, HashSet<ISymbol>? alreadyFlooded, bool includeFragments, bool includeUnassigned)
        {
            using var seedsObj = Pooled.GetHashSet<ISymbol>();
            var seeds = seedsObj.Value;

            // Every builder symbol becomes a seed, unlike independent patches, which filter out
            // links and select fragments.
            seeds.AddRange(GetBuilder());

            using var traverser = new FloodTraverser(this, this, null, seeds, null, includeFragments);
            return traverser.Run();
        }

        /// <summary>
        /// Get all symbols used by more than one sub-patch.
        /// </summary>
        IEnumerable<ISymbol> GetSharedSymbols()
        {
            using var seenSymbolsObj = Pooled.GetHashSet<ISymbol>();
            var seenSymbols = seenSymbolsObj.Value;

            foreach (var s in GetUsedSymbols())
            {
                // A symbol is yielded each time it has already been seen. A symbol flooded by
                // three sub-patches is therefore yielded twice, and ToHashSet in SharedSymbols
                // collapses the repeat.
                if (!seenSymbols.Add(s))
                {
                    yield return s;
                }
            }
        }

        IEnumerable<ISymbol> GetUsedSymbols()
        {
            // Flattens each sub-patch's flooded set without removing duplicates; that repetition
            // is exactly what GetSharedSymbols counts.
            return
                from p in Patches
                from s in p.FloodedSymbols
                select s;
        }
    }
}
