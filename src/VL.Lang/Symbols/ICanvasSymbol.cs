namespace VL.Lang.Symbols
{
    /// <summary>
    /// The symbol of a canvas (a group of definitions in a document).
    /// </summary>
    public interface ICanvasSymbol : ICompoundSymbol
    {
    }
}
