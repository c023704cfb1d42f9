namespace VL.Lib.Primitive
{
    /// <summary>
    /// Number conversions the generated libraries call as nodes.
    /// </summary>
    public static class IntegerConversions
    {
        public static float ToFloat32(double input) => (float)input;

        public static float ToFloat32(int input) => input;

        public static double ToFloat64(float input) => input;

        public static double ToFloat64(int input) => input;

        public static byte ToByte(sbyte input) => unchecked((byte)input);

        public static sbyte ToInt8(byte input) => unchecked((sbyte)input);

        /// <summary>
        /// The character whose code the hexadecimal text gives ("0D" is a carriage return).
        /// </summary>
        public static bool TryParseHex(string input, out int value)
            => int.TryParse(input, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out value);

        public static bool TryParseHex(string input, out char value)
        {
            var ok = ushort.TryParse(input, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out var code);
            value = (char)code;
            return ok;
        }
    }
}
