namespace VL.Model
{
    /// <summary>
    /// A reference in the model to a symbol (a type, a node or a category), resolved by the compiler.
    /// </summary>
    public interface ISymbolReference
    {
    }
}
