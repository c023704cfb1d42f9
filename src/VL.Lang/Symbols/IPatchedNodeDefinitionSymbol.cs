namespace VL.Lang.Symbols
{
    /// <summary>
    /// A patched node definition.
    /// </summary>
    internal interface IPatchedNodeDefinitionSymbol : IPatchedDefinitionSymbol, INodeDefinitionSymbol
    {
    }
}
