namespace VL.Lang.Symbols
{
    /// <summary>
    /// A patched static operation.
    /// </summary>
    internal interface IPatchedStaticOperationDefinitionSymbol : IPatchedOperationDefinitionSymbol, IPatchedTopLevelDefinitionSymbol
    {
    }
}
