namespace VL.Lang.Symbols
{
    /// <summary>
    /// A type imported from a .NET assembly.
    /// </summary>
    public interface IForeignTypeSymbol : IConcreteTypeSymbol
    {
    }
}
