using VL.Core;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// A symbol representing a value that can be serialized at compile time.
    /// </summary>
    public interface ICompileTimeValueSymbol : ISymbol
    {
        object SerializedValue { get; }

        /// <summary>
        /// Converts the stored value into an instance of the requested CLR type, using the factory
        /// to create it.
        /// </summary>
        object GetClrValue(System.Type type, IVLFactory factory);
    }
}
