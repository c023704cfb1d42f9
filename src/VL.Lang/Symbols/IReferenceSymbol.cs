namespace VL.Lang.Symbols
{
    /// <summary>
    /// A reference from a patch to a symbol of kind T, resolved within a scope.
    /// </summary>
    public interface IReferenceSymbol<out T>
        where T : ICategorizableSymbol
    {
    }
}
