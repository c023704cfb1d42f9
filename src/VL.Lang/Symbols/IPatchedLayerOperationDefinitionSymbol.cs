namespace VL.Lang.Symbols
{
    /// <summary>
    /// An operation defined by a layer of a patched type.
    /// </summary>
    internal interface IPatchedLayerOperationDefinitionSymbol : IPatchedOperationDefinitionSymbol
    {
    }
}
