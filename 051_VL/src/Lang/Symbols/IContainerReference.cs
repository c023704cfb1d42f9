/*
 * Container reference that tests membership; the out overload also reports whether membership is
 * direct.
 */
namespace VL.Lang.Symbols
{
    public interface IContainerReference : IChoice
    {
        bool ContainsSymbol(CategorizableSymbol symbol);
        bool ContainsSymbol(CategorizableSymbol symbol, out bool symbolIsDirectChild);
        string DotSeparatedString { get; }
    }
}
