/*
 * LINQ helpers for filtering symbols by name and for querying references: resolving to one symbol,
 * testing resolvability or ambiguity, and null-safe cloning. Each reference helper calls
 * ResolveMany again, so several checks on one reference resolve it several times.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VL.Lang.Symbols
{
    public static class ResolvingHelpers
    {
        public static IEnumerable<T> FilterByName<T>(this IEnumerable<T> symbols, string name, bool matchSubString = false) where T : NamedSymbol
        {
            // Substring mode ignores case; exact mode uses ordinal, case-sensitive equality.
            if (matchSubString)
                return symbols.Where(s => s.Name.Contains(name, StringComparison.OrdinalIgnoreCase));
            else
                return symbols.Where(s => s.Name == name);
        }

        public static IEnumerable<T> FilterByNameAndType<T>(this IEnumerable<NamedSymbol> symbols, string name, bool matchSubString = false) where T : NamedSymbol
        {
            return symbols.OfType<T>().FilterByName(name, matchSubString);
        }

        public static T Resolve<T>(this ISymbolReference<T> reference, IResolver scope)
        {
            // Yields the default value unless exactly one symbol resolves.
            return reference.ResolveMany(scope).SingleOrDefaultIfNoneOrMany();
        }

        public static bool IsResolvable<T>(this ISymbolReference<T> reference, IResolver scope)
        {
            return reference.ResolveMany(scope).Any();
        }

        public static bool IsAmbiguous<T>(this IEnumerable<T> symbols)
        {
            return symbols.Many();
        }

        public static bool IsAmbiguous<T>(this ISymbolReference<T> reference, IResolver scope)
        {
            return reference.ResolveMany(scope).Many();
        }

        public static bool IsUnAmbiguouslyResolvable<T>(this ISymbolReference<T> reference, IResolver scope)
        {
            return reference.ResolveMany(scope).One();
        }

        public static T SaveClone<T>(this T r) where T: ICloneable
        {
            // A null reference clones to default(T) instead of throwing.
            if (r == null)
                return default(T);
            return (T)r.Clone();
        }
    }
}
