/*
 * Holds the constant one for booleans, 32-bit and 64-bit integers, and parses a byte from
 * hexadecimal text.
 */
namespace VL.Lib.Primitive
{
    public static class BooleanExtensions
    {
        public const bool One = true;
    }

    public static class Integer32Extensions
    {
        public const int One = 1;
    }

    public static class Integer64Extensions
    {
        public const long One = 1L;
    }

    public static class ByteNodes
    {
        /// <summary>
        /// Parses culture-invariant hex digits, so "FF" gives 255; "100" exceeds a byte and returns
        /// false with value 0.
        /// </summary>
        public static bool TryParseHex(string input, out byte value)
            => byte.TryParse(input, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out value);
    }
}
