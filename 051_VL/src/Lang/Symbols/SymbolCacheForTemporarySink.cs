/*
 * Name resolver over a fixed set of categorizable symbols, taken either from a sequence or from an
 * explosion's exploded symbols. Both sources are read lazily on first use. Exact names go through
 * a lookup keyed by each symbol's name part. Substring searches scan every symbol's full name and
 * tags, ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using VL.Core;
using VL.Model;

namespace VL.Lang.Symbols
{
    class SymbolCacheForTemporarySink : IResolver
    {
        private readonly Lazy<ImmutableArray<ICategorizableSymbol>> FSymbols;
        private ILookup<string, ICategorizableSymbol> FSymbolLookup;

        public SymbolCacheForTemporarySink(IEnumerable<ICategorizableSymbol> symbols)
        {
            // With PublicationOnly, racing threads may each evaluate the source, but only one
            // result is kept.
            FSymbols = new Lazy<ImmutableArray<ICategorizableSymbol>>(() => symbols.ToImmutableArray(), LazyThreadSafetyMode.PublicationOnly);
        }

        internal SymbolCacheForTemporarySink(CachedSymbolSourceExplosion explosion)
        {
            FSymbols = new Lazy<ImmutableArray<ICategorizableSymbol>>(() => explosion.ExplodedSymbols, LazyThreadSafetyMode.PublicationOnly);
        }

        private ImmutableArray<ICategorizableSymbol> Symbols => FSymbols.Value;

        private ILookup<string, ICategorizableSymbol> SymbolLookup
            => InterlockedHelper.CacheNoLock(ref FSymbolLookup, () => Symbols.ToLookup(s => s.Name.NamePart));

        public IEnumerable<INamedSymbol> ResolveByName(string name, bool matchSubString = false)
        {
            if (matchSubString)
            {
                // A null or empty substring matches everything, so the whole array is returned.
                if (string.IsNullOrEmpty(name))
                    return Symbols;

                return GetSymbolsWithSubstring(name);
            }
            else
            {
                // An exact name with no entry yields an empty sequence, not null. The default
                // string comparer is used, so matching is case-sensitive.
                return SymbolLookup[name];
            }
        }

        /// <summary>
        /// As an iterator, it runs the scan anew on each enumeration. For example, "add" matches a
        /// symbol whose full name contains "Add", or one with the tag "ADDITION".
        /// </summary>
        public IEnumerable<INamedSymbol> GetSymbolsWithSubstring(string name)
        {
            foreach (var s in Symbols)
            {
                if (s.Name.FullName.Contains(name, StringComparison.OrdinalIgnoreCase)
                    || s.Info.Tags.Any(t => t.Contains(name, StringComparison.OrdinalIgnoreCase)))
                    yield return s;
            }
        }
    }
}
