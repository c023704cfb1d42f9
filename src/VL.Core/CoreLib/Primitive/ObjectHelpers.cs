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

        /// <summary>
        /// The object as a T; an object of another type throws InvalidCastException.
        /// </summary>
        public static T HardCast<T>(object input) => (T)input;
    }
}
