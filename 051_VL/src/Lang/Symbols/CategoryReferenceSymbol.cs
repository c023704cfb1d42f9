/*
 * Resolves a category reference from the model to the categories a symbol source offers under its
 * name part, and tests whether a symbol lies inside a matching category. A category matches on
 * name, assembly-category kind and the global rule. When an outer reference exists, the category
 * must also lie within it, so a dotted chain is checked from the inner name outward.
 */
extern alias Ix;
using static Ix::System.Linq.EnumerableEx;
using System;
using System.Collections.Generic;
using System.Linq;
using VL.Model;

namespace VL.Lang.Symbols
{
    public class CategoryReferenceSymbol : ICategoryReferenceSymbol
    {
        public readonly CategoryReference Model;
        public readonly ISymbolSource SymbolSource;

        private ICategoryReferenceSymbol? FOuterCategoryReference;

        public CategoryReferenceSymbol(CategoryReference model, ISymbolSource symbolSource)
        {
            Model = model ?? throw new ArgumentNullException(nameof(model));
            SymbolSource = symbolSource ?? throw new ArgumentNullException(nameof(symbolSource));
        }

        /// <summary>
        /// The outer symbol is built on first read and kept. While the model has no outer
        /// reference, the field stays null and creation runs again on each read.
        /// </summary>
        public ICategoryReferenceSymbol? OuterCategoryReference => FOuterCategoryReference ?? (FOuterCategoryReference = ReferenceSymbolHelpers.CreateSymbol(Model.OuterCategoryReference, SymbolSource));

        IEnumerable<Category> GetCandidates()
        {
            return SymbolSource
                .GetCategories(Model.Name.NamePart)
                .Where(c => Matches(c.Category))
                .Select(c => c.Category)
                .Distinct();
        }

        /// <summary>
        /// Memoize caches elements as they are enumerated, but each read of this property starts a
        /// fresh query with its own cache.
        /// </summary>
        public IEnumerable<Category> Candidates => GetCandidates().Memoize();

        public Category? ResolveResult => Candidates.SingleOrDefaultIfNoneOrMany();

        public bool Matches(Category symbol)
        {
            if (symbol.Name == Model.Name &&
                symbol.IsAssemblyCategory == Model.Kind.HasFlagFast(ElementKind.AssemblyCategory))
            {
                // A global reference accepts only categories directly under the root. Otherwise
                // the category's own position is checked through the outer reference, which
                // recurses through ContainsSymbol.
                if (!Model.IsGlobal || symbol.ParentCategory == Category.Root)
                    return Model.OuterCategoryReference == null || OuterCategoryReference.ContainsSymbol(symbol);
            }
            return false;
        }

        public bool ContainsSymbol(ICategorizableSymbol symbol)
        {
            if (Model.NeedsToBeDirectParent)
            {
                var parent = symbol.ParentCategory;
                return parent != null && Matches(parent);
            }
            // Without the direct-parent rule, any category returned by GetAllCategories may match.
            return symbol.GetAllCategories().Any(Matches);
        }

        /// <summary>
        /// Unlike the one-argument overload, this ignores NeedsToBeDirectParent and also reports
        /// whether the direct parent was the match.
        /// </summary>
        public bool ContainsSymbol(ICategorizableSymbol symbol, out bool symbolIsDirectChild)
        {
            if (symbol.ParentCategory != null &&
                Matches(symbol.ParentCategory))
            {
                symbolIsDirectChild = true;
                return true;
            }

            symbolIsDirectChild = false;
            // Skip(1) leaves out the first category GetAllCategories yields before searching the
            // rest.
            return symbol.GetAllCategories().Skip(1).Any(Matches);
        }
    }
}
