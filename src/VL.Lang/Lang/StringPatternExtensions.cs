using System.Text.RegularExpressions;

namespace VL.Lang
{
    public static class StringPatternExtensions
    {
        /// <summary>
        /// Whether the text matches the pattern, where * stands for any run of characters and ? for one character
        /// (case-insensitive, e.g. "VL.Stride.*" matches "VL.Stride.Runtime").
        /// </summary>
        public static bool Like(this string text, string pattern)
        {
            if (text is null || pattern is null)
                return false;
            var regex = "^" + Regex.Escape(pattern).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
            return Regex.IsMatch(text, regex, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        }
    }
}
