namespace VL.Lib.Primitive.Object
{
    /// <summary>
    /// Object nodes the generated libraries call.
    /// </summary>
    public static class ObjectHelpers
    {
        /// <summary>
        /// The text of an object ("" for none).
        /// </summary>
        public static string ToString(object input) => input?.ToString() ?? "";
    }
}
