/*
 * Wraps the lookup-filling methods of a symbol source so that they return plain sequences. Each
 * wrapper creates a Lookup, lets the source fill it, and yields the Symbol of each Found entry.
 * Because the wrappers are iterators, no work happens until enumeration begins, and the lookup is
 * disposed when enumeration ends or the enumerator is disposed. The GetAll helpers pass a null
 * name with substring matching, which Bucket treats as matching everything. An extension property
 * also reports that every source can be referenced.
 */
using System.Collections.Generic;
using System.Linq;

namespace VL.Lang.Symbols
{
    public static class SymbolSourceExtensions
    {
        extension(ISymbolSource source)
        {
            /// <summary>
            /// Whether or not this symbol source can be referenced (used as a dependency from Import nodes).
            /// </summary>
            public bool CanBeReferenced => true;
        }

        public static IEnumerable<CategoryAndSmell> GetCategories(this ISymbolSource symbolSource, string name, bool matchSubString = false)
        {
            // In an iterator, the using declaration disposes the lookup only when enumeration
            // finishes or the enumerator is disposed, not when the method returns.
            using var lookUp = Lookup<CategoryAndSmell>.New();
            symbolSource.GetCategories(lookUp, name, matchSubString);
            // The results come from a set, so their order is not defined.
            foreach (var result in lookUp.Result)
                yield return result.Symbol;
        }

        public static IEnumerable<INodeDefinitionSymbol> GetNodes(this ISymbolSource symbolSource, string name, bool matchSubString = false)
        {
            using var lookUp = Lookup<INodeDefinitionSymbol>.New();
            symbolSource.GetNodes(lookUp, name, matchSubString);
            foreach (var result in lookUp.Result)
                yield return result.Symbol;
        }

        public static IEnumerable<ITypeSymbol> GetTypes(this ISymbolSource symbolSource, string name, bool matchSubString = false)
        {
            using var lookUp = Lookup<ITypeSymbol>.New();
            symbolSource.GetTypes(lookUp, name, matchSubString);
            foreach (var result in lookUp.Result)
                yield return result.Symbol;
        }

        public static IEnumerable<INodeDefinitionSymbol> GetAllNodes(this ISymbolSource symbolSource)
        {
            // A null name in substring mode returns every node.
            return symbolSource.GetNodes(null, matchSubString: true);
        }

        public static IEnumerable<ITypeSymbol> GetAllTypes(this ISymbolSource symbolSource)
        {
            return symbolSource.GetTypes(null, matchSubString: true);
        }

        public static IEnumerable<IDefinitionSymbol> GetAllDefinitions(this ISymbolSource symbolSource)
        {
            // Nodes come first, then types; each part runs its own lookup when it is enumerated.
            return symbolSource.GetAllNodes().Concat<IDefinitionSymbol>(symbolSource.GetAllTypes());
        }
    }
}
