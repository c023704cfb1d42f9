/*
 * Decides whether a model container reference covers a symbol's category. A CategoryReference is
 * matched by name, assembly flag, global flag and, recursively, its outer reference, walking up
 * ancestor categories unless it must be the direct parent. A FullNameCategoryReference is compared
 * by exact full dotted name. The out-parameter overloads also report whether the match was the
 * symbol's immediate category rather than an ancestor. Any other reference type contains nothing.
 */
using System.Linq;
using VL.Lang.Symbols;

namespace VL.Model
{
    public static class ResolvingHelpers
    {
        public static bool ContainsSymbol(this IContainerReference reference, ICategorizableSymbol symbol, bool useOriginalCategory)
        {
            switch (reference)
            {
                case CategoryReference c:
                    return ContainsSymbol(c, symbol, useOriginalCategory);
                case FullNameCategoryReference f:
                    return ContainsSymbol(f, symbol, useOriginalCategory);
            }
            return false;
        }

        public static bool ContainsSymbol(this IContainerReference reference, ICategorizableSymbol symbol, bool useOriginalCategory, out bool symbolIsDirectChild)
        {
            switch (reference)
            {
                case CategoryReference c:
                    return ContainsSymbol(c, symbol, useOriginalCategory, out symbolIsDirectChild);
                case FullNameCategoryReference f:
                    return ContainsSymbol(f, symbol, useOriginalCategory, out symbolIsDirectChild);
            }
            symbolIsDirectChild = false;
            return false;
        }

        /// <summary>
        /// Without NeedsToBeDirectParent, the symbol's categories are tested from nearest outward
        /// until one matches.
        /// </summary>
        public static bool ContainsSymbol(this CategoryReference reference, ICategorizableSymbol symbol, bool useOriginalCategory)
        {
            var cat = symbol.GetParentCategory(useOriginalCategory);
            if (cat == null)
                return false;

            if (reference.NeedsToBeDirectParent)
                return Matches(reference, cat, useOriginalCategory);

            // The walk stops before Category.Root, so Root itself is never tested against the
            // reference.
            while (cat != null && cat != Category.Root)
            {
                if (Matches(reference, cat, useOriginalCategory))
                    return true;

                cat = cat.ParentCategory;
            }

            return false;
        }

        /// <summary>
        /// The immediate parent is tested first so symbolIsDirectChild can be set. Skip(1) leaves
        /// out the first category GetAllCategories yields; only the remaining ones can count as
        /// indirect matches.
        /// </summary>
        static bool ContainsSymbol(CategoryReference reference, ICategorizableSymbol symbol, bool useOriginalCategory, out bool symbolIsDirectChild)
        {
            var cat = symbol.GetParentCategory(useOriginalCategory);
            if (cat != null && Matches(reference, cat, useOriginalCategory))
            {
                symbolIsDirectChild = true;
                return true;
            }

            symbolIsDirectChild = false;
            return symbol.GetAllCategories(useOriginalCategory).Skip(1).Any(c => Matches(reference, c, useOriginalCategory));
        }

        /// <summary>
        /// Only the immediate parent category is compared; ancestors are not searched in this
        /// overload.
        /// </summary>
        static bool ContainsSymbol(FullNameCategoryReference reference, ICategorizableSymbol symbol, bool useOriginalCategory)
        {
            var cat = symbol.GetParentCategory(useOriginalCategory);
            if (cat != null)
                return Matches(reference, cat);
            return false;
        }

        static bool ContainsSymbol(FullNameCategoryReference reference, ICategorizableSymbol symbol, bool useOriginalCategory, out bool symbolIsDirectChild)
        {
            // symbolIsDirectChild is set to true up front for the early return and reset to false
            // before the ancestor search.
            symbolIsDirectChild = true;
            var cat = symbol.GetParentCategory(useOriginalCategory);
            if (cat != null && Matches(reference, cat))
                return true;
            symbolIsDirectChild = false;
            return symbol.GetAllCategories(useOriginalCategory).Skip(1).Any(c => Matches(reference, c));
        }

        /// <summary>
        /// A category matches when its name and assembly-category flag equal the reference's. A
        /// global reference additionally requires the category to sit directly under Root. If an
        /// outer reference exists, the category itself is then checked as a member of it. Example:
        /// reference B with outer A matches category A.B. If A does not need to be the direct
        /// parent, it also matches A.X.B.
        /// </summary>
        public static bool Matches(CategoryReference reference, Category symbol, bool useOriginalCategory)
        {
            Category symbolCat = symbol.GetParentCategory(useOriginalCategory);
            if (symbol.Name == (string)reference.Name && symbol.IsAssemblyCategory == reference.Kind.HasFlagFast(ElementKind.AssemblyCategory))
            {
                if (!reference.IsGlobal || symbolCat == Category.Root) // The global check is only important for the case when we already know the assembly (eg [Primitive]) - for normal assemblies we can ignore this check
                {
                    if (reference.OuterCategoryReference is null)
                        return true;
                    else
                        return ContainsSymbol(reference.OuterCategoryReference, symbol, useOriginalCategory);
                }
            }
            return false;
        }

        public static bool Matches(FullNameCategoryReference reference, Category cat)
        {
            // Plain string equality, so the comparison is case-sensitive and needs the complete
            // dotted path.
            return reference.ID == cat.FullName;
        }

        public static T SaveClone<T>(this T r) where T : class, System.ICloneable
        {
            // Null input gives null instead of throwing; otherwise Clone's result is cast back to
            // T.
            return (T)r?.Clone();
        }
    }
}
