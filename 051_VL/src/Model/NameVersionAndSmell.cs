using System;
using VL.Core;
using VL.Core.Utils;
using VL.Lang.Symbols;

namespace VL.Model
{
    /// <summary>
    /// Splits and parses the smell words found in names and versions
    /// </summary>
    public static class NameVersionAndSmell
    {
        /// <summary>
        /// Splits the NameAndVersion.VersionPart into its categories and a rest string representing the version part if any
        /// </summary>
        /// <param name="input">An input NameAndVersion where the VersionPart .HasVersion is true</param>
        /// <param name="n">The resulting NameAndVersion without any smell words in the VersionPart</param>
        /// <param name="smell">The resulting bit flag that represents which symbols were found in the VersionPart</param>
        public static void Split(NameAndVersion input, out NameAndVersion n, out SymbolSmell smell)
        {
            if (!input.HasVersion) {
                n = input;
                smell = default;
                return;
            }

            // The pooled builder is freed only after the join below has copied its contents.
            var builder = VL.Core.Utils.Pooled.GetArrayBuilder<string>();
            smell = SymbolSmell.None;
            // Version words that map to a smell are removed and OR'ed into the flags, and the rest
            // are rejoined with single spaces. If every word is a smell, the result has no
            // version.
            foreach (var part in input.VersionPart!.SplitNoAlloc(' '))
            {
                SymbolSmell parsedSmell = Category.ToSmell(part);
                if (parsedSmell == SymbolSmell.None)
                {
                    builder.Value.Add(part.ToString());
                }
                smell = smell | parsedSmell;
            }

            n = new NameAndVersion(input.NamePart!, string.Join(" ", builder.Value));
            builder.Free();
        }

        public static SymbolSmell ParseSmell(string? s)
        {
            var n = SymbolSmell.None;
            if (s.IsNullOrWhitespace())
                return n;
            // Unlike Split, words may also be separated by commas, and each one is
            // prefix-normalized first. Consecutive separators give empty sections that still reach
            // Category.ToSmell.
            foreach (var section in s!.Split(new[] {' ', ','}))
            {
                n |= Category.ToSmell(NormalizeSmellString(section));
            }

            return n;
        }

        private static string NormalizeSmellString(string p)
        {
            // Case-insensitive prefix match, so "EXP" and "experimental" both become
            // "Experimental", as does any other word starting with those letters.
            if (p.StartsWith("adv", StringComparison.OrdinalIgnoreCase))
                return "Advanced";
            if (p.StartsWith("int", StringComparison.OrdinalIgnoreCase))
                return "Internal";
            if (p.StartsWith("exp", StringComparison.OrdinalIgnoreCase))
                return "Experimental";
            if (p.StartsWith("obs", StringComparison.OrdinalIgnoreCase))
                return "Obsolete";
            return p;
        }
    }
}
