namespace VL.Lang.Symbols
{
    /// <summary>
    /// A pin of an imported .NET member.
    /// </summary>
    internal interface IImportedPinDefinitionSymbol : IPinDefinitionSymbol
    {
    }
}
