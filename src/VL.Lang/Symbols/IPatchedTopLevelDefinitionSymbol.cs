namespace VL.Lang.Symbols
{
    /// <summary>
    /// A patched definition that no other patched definition contains (a type or a static operation).
    /// </summary>
    internal interface IPatchedTopLevelDefinitionSymbol : IPatchedDefinitionSymbol
    {
    }
}
