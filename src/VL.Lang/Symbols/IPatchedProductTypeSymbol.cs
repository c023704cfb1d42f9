namespace VL.Lang.Symbols
{
    /// <summary>
    /// A patched class or record.
    /// </summary>
    internal interface IPatchedProductTypeSymbol : IPatchedConcreteTypeSymbol, IProductTypeSymbol
    {
    }
}
