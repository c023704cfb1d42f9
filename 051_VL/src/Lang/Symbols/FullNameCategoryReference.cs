/*
 * Refers to a category by its full dotted name and acts as a container choice that tests whether a
 * symbol sits in that category. Matching compares names only; ResolveMany ignores the given scope
 * and asks the global symbol host for the category, creating it when missing.
 */
using System.Collections.Generic;
using System.Linq;

namespace VL.Lang.Symbols
{
    public class FullNameCategoryReference : ISymbolReference<Category>, IContainerReference
    {
        string ID;
        string[] Categories;

        const bool NeedsToBeDirectParent = true;

        public ChoiceKind Kind
        {
            get { return ChoiceKind.CategoryPath; }
        }

        public string Label
        {
            get { return ID; }
        }

        public string DotSeparatedString
        {
            get { return ID; }
        }

        public bool Fixed { get; set; }
        public bool Extra { get; set; }

        public FullNameCategoryReference(string id)
        {
            this.ID = id;
        }

        public object Clone()
        {
            return new FullNameCategoryReference(ID);
        }

        public bool ContainsSymbol(CategorizableSymbol symbol)
        {
            // Matches only the immediate parent: a symbol nested deeper under this category does
            // not count here.
            return symbol.ParentCategory != null && Matches(symbol.ParentCategory);
        }

        public bool Matches(Category cat)
        {
            return ID == cat.FullName;
        }

        public IEnumerable<Category> ResolveMany(IResolver scope)
        {  
            // createIfMissing means resolution always yields exactly one category, even for a name
            // no symbol uses.
            yield return SymbolHost.GSymbolHost.GetCategoryForFullName(ID, createIfMissing: true);
        }

        public bool ContainsSymbol(CategorizableSymbol symbol, out bool symbolIsDirectChild)
        {
            symbolIsDirectChild = true;
            if (symbol.ParentCategory != null && Matches(symbol.ParentCategory))
                return true;

            symbolIsDirectChild = false;
            // Not the direct parent, so search the symbol's AllCategories except the last entry; a
            // hit means an indirect ancestor.
            return symbol.AllCategories.SkipLast(1).Any(c => Matches(c));
        }
    }
}
