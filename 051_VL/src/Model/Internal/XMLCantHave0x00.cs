using System;
using System.Linq;
using System.Text;

namespace VL.Model.Internal
{
    /// <summary>
    /// Escapes NUL characters so strings can be stored in XML, and restores them on read.
    /// </summary>
    internal static class XMLCantHave0x00
    {
        // The rareCharacter is used by the serializer as a 1st character of a 2 letter encoding that 
        // contains a '\0' char. For that reason (to safely encode it back) we encode it as a 2 chars atom. 
        // We chose it because its absence in most unicode strings helps reduce the encoded string size.
        private const char rareCharacter = '▫';
        /// <summary>
        /// The character being escaped.
        /// </summary>
        private const char hex0 = '\0';
        /// <summary>
        /// Follows the escape character to stand for a NUL; e.g. "a\0b" becomes "a▫0b".
        /// </summary>
        private const char number0 = '0';

        /// <summary>
        /// XML can't contain NUL caracter \0 unicode 0x00
        /// https://stackoverflow.com/questions/1596645/invalid-xml-characters-when-valid-utf8-data-is-used
        /// </summary>
        public static string no0x00(string text)
        {
            return QuoteSeparator(text, hex0, rareCharacter, number0);
        }
        public static string getback0x00(string text)
        {
            return UnquoteSeparator(text, hex0, rareCharacter, number0);
        }

        /// <summary>
        /// Doubles the quotes and replace the separators by quotes.
        /// https://stackoverflow.com/questions/13484568/csv-format-newline-and-number
        /// </summary>
        private static string QuoteSeparator(string str, char separator, char quoteChar, char otherChar)
        {
            // Escaping only grows the string, so the input length is a lower bound for capacity.
            StringBuilder sb = new StringBuilder(str.Length);
            foreach (char c in str)
            {
                // A literal escape character is doubled so it cannot be read as the start of an
                // escape; "▫0" becomes "▫▫0".
                if (c == quoteChar)
                {
                    sb.Append(quoteChar); sb.Append(quoteChar);
                }
                else if (c == separator)
                {
                    sb.Append(quoteChar); sb.Append(otherChar);
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// Reverse of QuoteSeparator
        /// </summary>
        private static string UnquoteSeparator(string str, char separator, char quoteChar, char otherChar)
        {
            // Without the escape character there can be nothing to undo, so the input is returned
            // unchanged.
            if (!str.Contains(quoteChar))
                return str; //early exit
            StringBuilder sb = new StringBuilder(str.Length);
            bool escape = false;
            foreach (char c in str)
            {
                if (escape)
                {
                    // Any other char after the escape is kept as is, which restores a doubled
                    // escape character to one.
                    if (c == otherChar)
                        sb.Append(separator);
                    else
                        sb.Append(c);
                    escape = false;
                }
                else
                {
                    if (c == quoteChar)
                    {
                        escape = true;
                        continue;
                    }
                    else
                        sb.Append(c);
                }
            }
            // A trailing lone escape character cannot come from QuoteSeparator, so the input is
            // rejected.
            if (escape)
                throw new ArgumentException("input string is not correctly quoted");
            return sb.ToString();
        }
    }
}
