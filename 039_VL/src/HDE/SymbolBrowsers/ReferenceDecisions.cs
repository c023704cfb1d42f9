using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Lang;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.HDE.SymbolBrowsers
{
    public enum SymbolSourceFallback
    {
        Docs,
        Assemblies,
        DocsAndAssemblies
    }

#if false // older copy of ReferenceDecisions: 026 holds the current one
    public static class ReferenceDecisions
    {
        /// <summary>
        /// Matching is a case-insensitive substring test on the label's AsOne text, so an empty
        /// subString keeps every item.
        /// </summary>
        public static IEnumerable<T> FilterByString<T>(this IEnumerable<T> collection, string subString) where T : IChoice
        {
            return collection.Where(item => item.Label.AsOne.Contains(subString, StringComparison.OrdinalIgnoreCase));
        }

        static readonly ChoiceComparer cChoiceComparer = new ChoiceComparer();
        class ChoiceComparer : System.Collections.Generic.IEqualityComparer<IChoice>
        {
            public bool Equals(IChoice x, IChoice y)
            {
                // Two choices count as equal when both their kind and their label text match; the
                // instances themselves are not compared.
                return x.Kind == y.Kind && x.Label.AsOne == y.Label.AsOne;
            }

            public int GetHashCode(IChoice obj)
            {
                // A constant hash puts every choice in one bucket, so hashed lookups with this
                // comparer fall back to calling Equals on each entry.
                return 0; // Slow, but whatever ...
            }
        }

        public static CategoryReference GetCategoryReference(this Category c, IScope scope, ISymbolSource symbolSource, bool ifCategoryShouldBeDirectParent)
        {
            var kind = ElementKind.Category;
            var definingType = c.TryGetCategoryDefiningType(scope, symbolSource);
            if (definingType != null)
                kind = definingType.Kind;
            // Assembly categories override any kind taken from a defining type.
            if (c.IsAssemblyCategory)
                kind = ElementKind.Assembly;
            return new CategoryReference(c.Name, ifCategoryShouldBeDirectParent, kind);
        }

        /// <summary>
        /// Only the fallback decides the result; the reference itself is never read.
        /// </summary>
        public static ISymbolSource GetSymbolSource(this ChoiceBasedReference reference, IScope scope, SymbolSourceFallback x = SymbolSourceFallback.Docs)
        {
            switch (x)
            {
                case SymbolSourceFallback.Docs:
                    return scope.AllSymbolsInScope;
                case SymbolSourceFallback.Assemblies:
                    return scope.LocalForeignSymbols;
                case SymbolSourceFallback.DocsAndAssemblies:
                    return scope.AllSymbolsInScopePlusLocalForeign;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Returns true whenever all category-subset-restrictions in the placeholder are satisfiable by the value
        /// </summary>
        public static bool CategoriesMatch(this IChoiceBasedReferenceSymbol refSymbol, ICategorizableSymbol symbol, bool symbolShouldBeDirectChild = false, bool missingOuterCatMeansRootCat = false)
        {
            var categoryReferences = refSymbol.CategoryReferences;
            // With no category restrictions and this flag set, a direct child must sit in the root
            // category.
            if (missingOuterCatMeansRootCat && categoryReferences.None())
                return !symbolShouldBeDirectChild || symbol.ParentCategory.Category == Category.Root;

            if (symbolShouldBeDirectChild)
            {
                var matches = false;
                foreach (var c in categoryReferences)
                {
                    // Every reference must contain the symbol, and at least one of them must
                    // contain it directly.
                    if (!c.ContainsSymbol(symbol, out var directMatch))
                        return false;
                    matches |= directMatch;
                }

                return matches;
            }

            // With no references, All returns true, so any symbol matches.
            return categoryReferences.All(c => c.ContainsSymbol(symbol));
        }
    }
#endif
}
