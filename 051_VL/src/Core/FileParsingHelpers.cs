using System;
using System.Text.RegularExpressions;
using System.Xml.XPath;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;

namespace VL.Core
{
    /// <summary>
    /// Helpers for splitting command line strings.
    /// </summary>
    static class FileParsingHelpers
    {

        // Tokenizes command in characters in quotes, single quotes and whitespaces from user input string and
        // converts it to an array of strings and removes quotes.
        public static IEnumerable<string> SplitCommandLine(string commandLine)
        {
            bool inQuotes = false;
            bool isEscaping = false;

            // The splitter lambda keeps quote and escape state between characters, so it depends
            // on Split calling it once per character, in order.
            return commandLine.Split(c =>
                  {
                      // A backslash only escapes the next character; the backslash itself is kept
                      // in the token and removed later.
                      if (c == '\\' && !isEscaping) { isEscaping = true; return false; }

                      if (c == '\"' && !isEscaping)
                          inQuotes = !inQuotes;

                      isEscaping = false;

                      // Whitespace separates tokens only outside quotes, so "a b" stays one token.
                      return !inQuotes && Char.IsWhiteSpace(c);
                  })
                  .Select(arg => arg.Trim())
                  .Select(arg => qoutesRegex.Replace(arg, "").Replace("\\\"", "\"")) // The second replace because in the first we would still keep \" - but here we remove the escaped quotes from the tokens.
                  .Where(arg => !string.IsNullOrEmpty(arg));
        }

        /// <summary>
        /// Matches a double quote that is not preceded by a backslash.
        /// </summary>
        static Regex qoutesRegex = new Regex(@"(?<!\\)\""", RegexOptions.Compiled);

        /// <summary>
        /// Splits at every character for which controller returns true and drops that character;
        /// there is always a final, possibly empty, piece.
        /// </summary>
        static IEnumerable<string> Split(this string str,
                                      Func<char, bool> controller)
        {
            int nextPiece = 0;

            for (int c = 0; c < str.Length; c++)
            {
                if (controller(str[c]))
                {
                    yield return str.Substring(nextPiece, c - nextPiece);
                    nextPiece = c + 1;
                }
            }

            yield return str.Substring(nextPiece);
        }
    }
}
