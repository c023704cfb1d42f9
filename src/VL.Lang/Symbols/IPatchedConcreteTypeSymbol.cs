namespace VL.Lang.Symbols
{
    /// <summary>
    /// A patched type.
    /// </summary>
    internal interface IPatchedConcreteTypeSymbol : IPatchedTopLevelDefinitionSymbol, IConcreteTypeSymbol
    {
    }
}
