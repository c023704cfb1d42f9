using System;
using System.Globalization;

namespace VL.Lang
{
    /// <summary>
    /// Parses numbers the user types: culture independent (invariant culture), also in hex when written "0x...".
    /// </summary>
    internal static class ParseUtils
    {
        public static bool TryParseValue<T>(string value, TryParseDelegate<T> tryMethod, out T result)
        {
            if (value != null)
            {
                var text = value.Trim();
                if (tryMethod(text, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
                    return true;
                if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase) && tryMethod(text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out result))
                    return true;
            }
            result = default;
            return false;
        }
    }
}
