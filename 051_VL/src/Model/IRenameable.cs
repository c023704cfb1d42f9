namespace VL.Model
{
    // Note out variance greatly simplifies things as we don't have to make everything generic
    public interface IRenameable<out TElement> : INamed
    {
        /// <summary>
        /// Returns a renamed copy; with covariant TElement a caller can hold IRenameable of a base
        /// type.
        /// </summary>
        TElement WithName(string value);
    }
}
