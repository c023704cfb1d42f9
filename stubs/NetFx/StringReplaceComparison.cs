// Fills string.Replace(string, string, StringComparison) (.NET Core 2.0), missing on net48: every occurrence of
// oldValue, found with the given comparison, replaced by newValue.
using System.Text;

namespace System
{
    public static class StringReplaceComparisonExtensions
    {
        public static string Replace(this string s, string oldValue, string newValue, StringComparison comparisonType)
        {
            if (oldValue is null)
                throw new ArgumentNullException(nameof(oldValue));
            if (oldValue.Length == 0)
                throw new ArgumentException("String cannot be of zero length.", nameof(oldValue));
            var index = s.IndexOf(oldValue, comparisonType);
            if (index < 0)
                return s;
            var result = new StringBuilder(s.Length);
            var start = 0;
            while (index >= 0)
            {
                result.Append(s, start, index - start).Append(newValue);
                // This skips oldValue.Length characters per match, while .NET skips the length
                // actually matched, which can differ under culture-sensitive comparisons.
                start = index + oldValue.Length;
                index = s.IndexOf(oldValue, start, comparisonType);
            }
            return result.Append(s, start, s.Length - start).ToString();
        }
    }
}
