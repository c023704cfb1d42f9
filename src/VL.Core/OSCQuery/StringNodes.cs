namespace VL.Lib.Primitive
{
    /// <summary>
    /// String operations of the node library.
    /// </summary>
    public static class StringNodes
    {
        /// <summary>The format string with {0}, {1} … replaced by the arguments.</summary>
        public static string Format(string format, params object[] args) => string.Format(format ?? string.Empty, args ?? new object[0]);
    }
}
