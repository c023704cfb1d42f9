/*
 * Tests symbols for being placeholders, treating null like a Dummy instance so callers can check
 * both cases at once.
 */
using System.Diagnostics.CodeAnalysis;

namespace VL.Lang.Symbols
{
    public static class DummyExtensions
    {
        public static bool IsDummy([NotNullWhen(false)] this ISymbol symbol)
        {
            // Null counts as a dummy, so a false result means the symbol is non-null, which
            // NotNullWhen(false) tells the compiler.
            return symbol is null || symbol is Dummy;
        }

        public static bool IsNotDummy([NotNullWhen(true)] this ISymbol symbol)
        {
            // Exact negation of IsDummy, so true means the symbol is non-null and not a Dummy.
            return symbol is not null && symbol is not Dummy;
        }
    }
}
