namespace VL.Lang.Symbols
{
    /// <summary>
    /// A patched operation of a patched type.
    /// </summary>
    internal interface IPatchedMemberOperationDefinitionSymbol : IPatchedOperationDefinitionSymbol
    {
    }
}
