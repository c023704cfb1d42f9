namespace VL.Lang.Symbols
{
    /// <summary>
    /// A patched region operation.
    /// </summary>
    internal interface IPatchedRegionOperationDefinitionSymbol : IPatchedOperationDefinitionSymbol
    {
    }
}
