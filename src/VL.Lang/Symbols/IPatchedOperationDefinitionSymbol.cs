namespace VL.Lang.Symbols
{
    /// <summary>
    /// A patched operation.
    /// </summary>
    internal interface IPatchedOperationDefinitionSymbol : IPatchedNodeDefinitionSymbol, IOperationDefinitionSymbol
    {
    }
}
