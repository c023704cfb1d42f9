namespace VL.Lang.Symbols
{
    /// <summary>
    /// The symbol of a canvas (a group of definitions in a document; it is a category for them).
    /// </summary>
    public interface ICanvasSymbol : ICompoundSymbol, ICategorizableSymbol
    {
    }
}
