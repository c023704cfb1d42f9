namespace VL.Lang.Symbols
{
    /// <summary>
    /// This interface indicates that an annotation can be added to the given symbol.
    /// </summary>
    internal interface ISymbolWithTypeAnnotation : ISymbol
    {
        /// <summary>
        /// Annotates the given symbol with the specified type.
        /// </summary>
        ITypeSymbol AnnotatedType { get; }
    }
}
