namespace VL.Lang.Symbols
{
    /// <summary>
    /// A class or record type.
    /// </summary>
    public interface IProductTypeSymbol : IConcreteTypeSymbol
    {
    }
}
