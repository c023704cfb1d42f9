/*
 * Converts an int to a Roman numeral by greedy subtraction of the largest fitting value, including
 * subtractive pairs such as 900 = "CM".
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace VL.Model
{
    public static class IntegerExtensions
    {
        //https://stackoverflow.com/a/20942595/1618494
        public static string ToRoman(this int number)
        {
            StringBuilder result = new StringBuilder(5);
            var digits = new SortedDictionary<int, string>
            {
                { 1, "I" }, {4, "IV" }, {5, "V" }, {9, "IX" },
                { 10, "X" }, { 40, "XL" }, { 50, "L" }, { 90, "XC" },
                { 100, "C" }, { 400, "CD" }, { 500, "D" }, { 900, "CM" },
                { 1000, "M" }
            };
            // Reverse walks the sorted keys from 1000 down; e.g. 1994 takes M, CM, XC, IV giving
            // "MCMXCIV", while zero or negative input yields an empty string.
            foreach (KeyValuePair<int, string> p in digits.Reverse())
                while (number >= p.Key)
                {
                    number -= p.Key;
                    result.Append(p.Value);
                }
            return result.ToString();
        }
    }
}
