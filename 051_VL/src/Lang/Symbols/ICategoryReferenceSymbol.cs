/*
 * Tests a category reference against a category or a symbol, and can also report whether the
 * symbol is a direct child.
 */
namespace VL.Lang.Symbols;

public interface ICategoryReferenceSymbol
{
    bool Matches(Category cat);

    bool ContainsSymbol(ICategorizableSymbol symbol);

    bool ContainsSymbol(ICategorizableSymbol symbol, out bool symbolIsDirectChild);
}
