/*
 * Turns a set of symbol definitions into a symbol source that serves a flattened list, built on
 * first use. The list holds the definitions, then the operation and process definitions of each
 * concrete type, then the distinct categories of node definitions that are not hidden for the GUI.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using VL.Core;

namespace VL.Lang.Symbols
{
    public class CachedSymbolSourceExplosion : ISymbolSource
    {
        public CachedSymbolSourceExplosion(IEnumerable<ICategorizableSymbol> definitions, string id)
        {
            // PublicationOnly lets several threads run the first enumeration at once, but all of
            // them get the first array published.
            FDefinitions = new Lazy<ImmutableArray<ICategorizableSymbol>>(() => definitions.ToImmutableArray(), LazyThreadSafetyMode.PublicationOnly);
            ID = id;
        }

        public string ID { get; }

        readonly Lazy<ImmutableArray<ICategorizableSymbol>> FDefinitions;
        ImmutableArray<ICategorizableSymbol> FExplodedSymbols;

        VL.Model.IResolver FResolver;
        public VL.Model.IResolver Resolver => VL.Model.InterlockedHelper.CacheNoLock(ref FResolver, () => new SymbolCacheForTemporarySink(this));

        internal ImmutableArray<ICategorizableSymbol> ExplodedSymbols => VL.Model.InterlockedHelper.CacheNoLock(ref FExplodedSymbols, () => explode().ToImmutableArray());

        private IEnumerable<ICategorizableSymbol> explode()
        {
            var definitions = FDefinitions.Value;
            var symbols = (definitions
                .Concat<ICategorizableSymbol>(definitions.OfType<IConcreteTypeSymbol>().SelectMany(t => t.OperationDefinitions))
                .Concat<ICategorizableSymbol>(definitions.OfType<IConcreteTypeSymbol>().SelectMany(t => t.ProcessDefinitions))
                ).ToImmutableArray();

            // Categories come only from node definitions shown in the GUI, and Distinct drops a
            // category shared by several nodes.
            var categories = symbols.OfType<INodeDefinitionSymbol>()
                .Where(x => !x.HiddenForGUI)
                .SelectMany(x => x.GetAllCategories())
                .Distinct();

            // Categories come after all symbols, so callers enumerate definitions, then members,
            // then categories.
            return symbols.Concat<ICategorizableSymbol>(categories);
        }

        public IEnumerable<ICategorizableSymbol> GetAllCategorizableSymbols() => ExplodedSymbols;

        public override string ToString() => ID;
    }
}
