namespace VL.Model
{
    // Note out variance greatly simplifies things as we don't have to make everything generic
    public interface ITypeAnnotatable<out TElement>
    {
        ITypeSymbolReference TypeAnnotation { get; }

        /// <summary>
        /// Produces a copy with the new annotation; the original stays unchanged.
        /// </summary>
        TElement WithTypeAnnotation(ITypeSymbolReference value);
    }
}
