namespace VL.Lang.Symbols
{
    /// <summary>
    /// A definition made in a patch.
    /// </summary>
    internal interface IPatchedDefinitionSymbol : IPatchedSymbol, IDefinitionSymbol
    {
    }
}
