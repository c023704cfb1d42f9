using System;
using VL.Core;

namespace VL.Lang.Symbols
{
    public record struct ResolveOptions(
        // The mode to automatically choose adpative nodes
        AdaptiveChooseMode AutoChooseAdaptive,

        bool AutoChooseShortestOverload,

        bool AutoChooseLastCategory,

        // Legacy nodes vs new nodes
        bool AutoChooseNonLegacy,

        // IReadOnlyList<T> and Frozen<T> vs List<T> etc
        bool AutoChooseNonRefLikeTypes,

        Func<SymbolSmell, bool> SmellTester = null
        )
    {
        /// <summary>
        /// Turns every automatic choice on with no smell tester, so the linker can always settle on
        /// one candidate.
        /// </summary>
        public static ResolveOptions ForLinker = new ResolveOptions(AdaptiveChooseMode.AutoChoose, true, true, true, true);

        /// <summary>
        /// Only adaptive nodes are still auto-chosen here, and only when the smell tester accepts
        /// them.
        /// </summary>
        public static ResolveOptions ForNodeCreation(Func<SymbolSmell, bool> smellTester) =>
            new ResolveOptions(AdaptiveChooseMode.AutoChooseWhenNotSmelly, false, false, false, false, smellTester);

        /// <summary>
        /// The resolve options used when a programmatic edit happens e.g. a connection is added, a patch or pin is set or some node data modified programmatically (i.e. not due to user activity)
        /// </summary>
        public static ResolveOptions ForNodeEditing(Func<SymbolSmell, bool> smellTester) =>
            new ResolveOptions(AdaptiveChooseMode.Dont, false, false, false, false, smellTester);

        /// <summary>
        /// The resolve options used when creating nodes through the NodeBrowser 
        /// </summary>
        public static ResolveOptions ForNodeBrowser(bool nodeCreation, Func<SymbolSmell, bool> smellTester = null) =>
            nodeCreation ? ForNodeCreation(smellTester) : ForNodeEditing(smellTester);

        /// <summary>
        /// Turns every automatic choice off and has no smell tester, so no candidate is preferred
        /// or filtered out.
        /// </summary>
        public static ResolveOptions ToFindDuplicates = new ResolveOptions(AdaptiveChooseMode.Dont, false, false, false, false);

        /// <summary>
        /// A null SmellTester accepts every symbol, so only options built with a tester can reject
        /// candidates.
        /// </summary>
        public bool IsOfAcceptableSmell(ICategorizableSymbol symbol) => SmellTester?.Invoke(symbol.Smell) ?? true;
    }
}
