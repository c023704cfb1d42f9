namespace VL.Lang.Symbols
{
    /// <summary>
    /// A symbol made from a patched model element.
    /// </summary>
    internal interface IPatchedSymbol : ISymbol
    {
    }
}
