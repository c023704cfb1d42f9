using System.Globalization;

namespace _CoreLibBasics_.Primitive.Char
{
    // Current-generation operations (out-form) the Firmata library (047) calls.
    public static partial class _Operations_
    {
        /// <summary>The character of the hexadecimal code (e.g. "09" a tab); the default character when it is none.</summary>
        public static void TryParse_Hex(string Input, out bool Success, out char Output)
        {
            Success = int.TryParse(Input, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var code) && code >= 0 && code <= char.MaxValue;
            Output = Success ? (char)code : default;
        }

        public static void ToString(char Input, out string Output) => Output = Input.ToString();
    }
}
