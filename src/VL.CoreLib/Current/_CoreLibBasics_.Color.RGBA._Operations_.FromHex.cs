using System.Globalization;
using Color4 = Stride.Core.Mathematics.Color4;

namespace _CoreLibBasics_.Color.RGBA
{
    public static partial class _Operations_
    {
        /// <summary>
        /// Parses "RRGGBB" or "RRGGBBAA" (case-insensitive, every '#' removed first); any other length or a pair that
        /// does not parse gives white (the colour's default), as the older generation's FromHex.
        /// </summary>
        public static void FromHex(string Hex, out Color4 Output)
        {
            var s = (Hex ?? "").Replace("#", "").ToUpperInvariant();
            Output = Color4.White;
            if (s.Length != 6 && s.Length != 8)
                return;
            var bytes = new byte[] { 0, 0, 0, 255 };
            for (int i = 0; i < s.Length / 2; i++)
                if (!byte.TryParse(s.Substring(2 * i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out bytes[i]))
                    return;
            Output = new Color4(bytes[0] / 255f, bytes[1] / 255f, bytes[2] / 255f, bytes[3] / 255f);
        }
    }
}
