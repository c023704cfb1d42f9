/*
 * Makes a name usable in textual code by replacing spaces and some operator characters.
 */
namespace VL.Lang.Symbols
{
    using System;

    public static class StringHelpers
    {
        public static string GetNameForTextualCode(this string name)
        {
            return name.Replace(' ', '_').Replace("+", "add").Replace("-", "minus").Replace("*", "__").Replace("#", "___");
        }
    }
}
