/*
 * Extension helpers for symbol browsers. They filter choices by their label text and test whether
 * a symbol lies within the categories that a choice-based reference has already chosen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VL.Model;
using VL.Lang.Symbols;
using System.Collections.Immutable;
using VL.Core;

namespace VL.HDE.SymbolBrowsers
{
    public static class ReferenceDecisions
    {
        static readonly ChoiceComparer cChoiceComparer = new ChoiceComparer();
        class ChoiceComparer : IEqualityComparer<IChoice>
        {
            public bool Equals(IChoice x, IChoice y)
            {
                // Two choices are equal when their kinds match and their AsOne labels match.
                // GetHashCode returns 0 for every choice, so all choices share one hash and Equals
                // alone decides.
                return x.Kind == y.Kind && x.Label.AsOne == y.Label.AsOne;
            }

            public int GetHashCode(IChoice obj)
            {
                return 0;
            }
        }

        public static IEnumerable<T> FilterByString<T>(this IEnumerable<T> collection, string subString, Func<string, bool> matcher) where T : IChoice
        {
            // With no matcher, a label matches when it contains subString, ignoring case; an empty
            // subString matches every label.
            if (matcher is null)
                matcher = x => x.Contains(subString, StringComparison.OrdinalIgnoreCase);
            return collection.Where(item => matcher(item.Label.AsOne));
        }

        /// <summary>
        /// Every chosen category must contain the symbol, or the result is false. With no chosen
        /// categories and missingOuterCatMeansRootCat set, the result is true unless a direct child
        /// is required, in which case the symbol's parent must be Root. If no chosen category is
        /// the direct parent, the result is true only when a direct child isn't required.
        /// </summary>
        public static bool CategoriesMatch(this ChoiceBasedReference reference, ICategorizableSymbol symbol, bool useOriginalCategory, bool symbolShouldBeDirectChild, bool missingOuterCatMeansRootCat)
        {
            var parentCats = reference.Categories;
            if (missingOuterCatMeansRootCat)
                if (!parentCats.Any())
                    return !symbolShouldBeDirectChild || symbol.ParentCategory.Category == Category.Root;

            var anyOuterCategoryIsDirectParent = false;
            foreach (var cat in parentCats)
            {
                if (!cat.ContainsSymbol(symbol, useOriginalCategory, out var parentIsDirectParent))
                    return false;
                else
                    anyOuterCategoryIsDirectParent |= parentIsDirectParent;
            }
            if (!anyOuterCategoryIsDirectParent)
                return !symbolShouldBeDirectChild;
            return true;
        }
    }
}
