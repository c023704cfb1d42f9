namespace VL.Lib.Primitive
{
    /// <summary>
    /// String nodes the generated libraries call.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Carriage return and line feed.
        /// </summary>
        public const string CRLF = "\r\n";

        /// <summary>
        /// The two strings joined.
        /// </summary>
        public static string Plus(string input, string input2) => string.Concat(input, input2);
    }
}
