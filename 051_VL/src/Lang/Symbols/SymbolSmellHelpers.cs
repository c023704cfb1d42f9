/*
 * Tests SymbolSmell flag combinations and turns the set flags into names. The names come as a
 * sequence that a rendering may filter, as text with " - " separators, or as a shorter list of
 * metadata strings.
 */
using System.Collections.Generic;
using System.Text;
using VL.Core;

namespace VL.Lang.Symbols
{
    public static class SymbolSmellHelpers
    {
        private const int HighBit = 5;

        public static bool HasFlagFast(this SymbolSmell smell, SymbolSmell flag)
        {
            // True only when every bit of flag is set in smell, so a zero flag always matches.
            return (smell & flag) == flag;
        }

        public static IEnumerable<string> ToStringSequence(this SymbolSmell smell, SymbolRendering? r = null)
        {
            // A null rendering falls back to the default one.
            r = r ?? SymbolRendering.DefaultRendering;

            if (smell.IsAdvanced())
                yield return nameof(SymbolSmell.Advanced);

            if (smell.IsExperimental())
                yield return nameof(SymbolSmell.Experimental);

            // The Obsolete flag is checked through IsLegacy but named Obsolete.
            if (smell.IsLegacy())
                yield return nameof(SymbolSmell.Obsolete);

            if (smell.IsInternal())
                yield return nameof(SymbolSmell.Internal);

            if (smell.IsForeign())
                yield return nameof(SymbolSmell.Foreign);

            if (smell.IsAdaptive())
                yield return nameof(SymbolSmell.Adaptive);

            // Hidden is the only flag a rendering can suppress.
            if (smell.IsHidden() && !r.ExcludeHiddenSmell)
                yield return nameof(SymbolSmell.Hidden);
        }

        public static void ToString(this SymbolSmell smell, StringBuilder b, SymbolRendering? r = null)
        {
            foreach (var c in smell.ToStringSequence(r ?? SymbolRendering.DefaultRendering))
            {
                // Each name gets a leading separator: Advanced and Internal give " - Advanced -
                // Internal", and when none of the named flags is set the text stays empty.
                b.Append(" - ");
                b.Append(c);
            }
        }

        public static string ToVerboseString(this SymbolSmell smell, SymbolRendering? r = null)
        {
            var builder = new StringBuilder(4);
            ToString(smell, builder, r ?? SymbolRendering.DefaultRendering);
            return builder.ToString();
        }

        public static IEnumerable<string> GetMetadataStrings(this SymbolSmell smell)
        {
            // Only five flags are named here, in an order different from ToStringSequence. Hidden
            // and Foreign produce nothing.
            if (smell == SymbolSmell.None)
                yield break;

            if (smell.HasFlagFast(SymbolSmell.Advanced))
                yield return "Advanced";

            if (smell.HasFlagFast(SymbolSmell.Obsolete))
                yield return "Obsolete";

            if (smell.HasFlagFast(SymbolSmell.Experimental))
                yield return "Experimental";

            if (smell.HasFlagFast(SymbolSmell.Adaptive))
                yield return "Adaptive";

            if (smell.HasFlagFast(SymbolSmell.Internal))
                yield return "Internal";
        }

        public static bool IsAdvanced(this SymbolSmell smell) => smell.HasFlagFast(SymbolSmell.Advanced);

        public static bool IsExperimental(this SymbolSmell smell) => smell.HasFlagFast(SymbolSmell.Experimental);

        public static bool IsLegacy(this SymbolSmell smell) => smell.HasFlagFast(SymbolSmell.Obsolete);

        public static bool IsHidden(this SymbolSmell smell) => smell.HasFlagFast(SymbolSmell.Hidden);

        public static bool IsInternal(this SymbolSmell smell) => smell.HasFlagFast(SymbolSmell.Internal);

        /// <summary>
        /// Public means neither Hidden nor Internal is set; the other flags don't matter.
        /// </summary>
        public static bool IsPublic(this SymbolSmell smell) => (smell & (SymbolSmell.Hidden | SymbolSmell.Internal)) == 0;

        public static bool IsForeign(this SymbolSmell smell) => smell.HasFlagFast(SymbolSmell.Foreign);

        public static bool IsAdaptive(this SymbolSmell smell) => smell.HasFlagFast(SymbolSmell.Adaptive);
    }
}
