/*
 * Extension helpers for choice-based references. They filter choices by typed text, turn a
 * category into a CategoryReference with the element kind it stands for, pick a symbol source for
 * a fallback setting, and check a symbol against the categories a reference names.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Core;
using VL.Core.Diagnostics;
using VL.Lang;
using VL.Lang.PublicAPI;
using VL.Lang.Symbols;
using VL.Model;
using FENROLIO.NuGetAssemblyLoader;

namespace VL.HDE.SymbolBrowsers
{
    public static class ReferenceDecisions
    {
        /// <summary>
        /// Keeps items whose whole label contains the text, ignoring case; an empty subString keeps
        /// every item, since every string contains the empty string.
        /// </summary>
        public static IEnumerable<T> FilterByString<T>(this IEnumerable<T> collection, string subString) where T : IChoice
        {
            return collection.Where(item => item.Label.AsOne.Contains(subString, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The kind starts as Category and becomes the defining type's kind when a non-dummy
        /// concrete type defines the category. Assembly categories get Assembly, which wins because
        /// it is checked last.
        /// </summary>
        public static CategoryReference GetCategoryReference(this Category c, IScope scope, ISymbolSource symbolSource, bool ifCategoryShouldBeDirectParent)
        {
            var kind = ElementKind.Category;
            var definingConcreteType = c.TryGetCategoryDefiningType(scope, symbolSource);
            if (definingConcreteType != null && definingConcreteType.IsNotDummy())
            {
                kind = definingConcreteType.Kind;
            }
            if (c.IsAssemblyCategory)
            {
                kind = ElementKind.Assembly;
            }
            return new CategoryReference(c.Name, ifCategoryShouldBeDirectParent, kind);
        }

        public static ISymbolSource GetSymbolSource(this ChoiceBasedReference reference, IScope scope, SymbolSourceFallback x = SymbolSourceFallback.Docs)
        {
            // Docs maps to all symbols in scope, Assemblies to local foreign symbols only, and
            // DocsAndAssemblies to both; any other value throws.
            switch (x)
            {
                case SymbolSourceFallback.Docs:
                    return scope.AllSymbolsInScope;
                case SymbolSourceFallback.Assemblies:
                    return scope.LocalForeignSymbols;
                case SymbolSourceFallback.DocsAndAssemblies:
                    return scope.AllSymbolsInScopePlusLocalForeign;
                default:
                    throw new ArgumentOutOfRangeException(nameof(x));
            }
        }
        public static bool CategoriesMatch(this IChoiceBasedReferenceSymbol refSymbol, ICategorizableSymbol symbol, bool symbolShouldBeDirectChild = false, bool missingOuterCatMeansRootCat = false)
        {
            var categoryReferenceSymbols = refSymbol.CategoryReferences;
            if (missingOuterCatMeansRootCat && categoryReferenceSymbols.None())
            {
                // if no categories are given, symbol should be top level
                return !symbolShouldBeDirectChild || symbol.ParentCategory.Category == Category.Root;
            }
            // Every referenced category must contain the symbol and at least one must hold it
            // directly. An empty list reaches this branch only when missingOuterCatMeansRootCat is
            // false, and then it returns false.
            if (symbolShouldBeDirectChild)
            {
                var isDirectChild = false;
                foreach (var c in categoryReferenceSymbols)
                {
                    if (!c.ContainsSymbol(symbol, out var direct))
                        return false;
                    isDirectChild |= direct;
                }
                return isDirectChild;
            }
            // With no category references All returns true, so every symbol matches.
            return categoryReferenceSymbols.All(c => c.ContainsSymbol(symbol));
        }
        /// <summary>
        /// Choices are equal when kind and combined label match; every choice hashes to 0, so
        /// hashed collections compare each pair with Equals.
        /// </summary>
        class ChoiceComparer : IEqualityComparer<IChoice>
        {
            public bool Equals(IChoice x, IChoice y)
            {
                return x.Kind == y.Kind && x.Label.AsOne == y.Label.AsOne;
            }

            public int GetHashCode(IChoice obj)
            {
                return 0;
            }
        }
        static readonly ChoiceComparer cChoiceComparer = new ChoiceComparer();


    }
}
