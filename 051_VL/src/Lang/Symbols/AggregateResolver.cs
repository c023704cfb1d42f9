/*
 * Combines several resolvers behind one IResolver. A name lookup asks each inner resolver in turn
 * and merges their answers into one set without duplicates. Exact-name results are cached per name
 * in an immutable dictionary that is swapped atomically, so repeated queries skip the inner
 * resolvers. Substring lookups are never cached. The inner resolver sequence is enumerated on the
 * first lookup, not at construction.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Threading;
using VL.Core;
using VL.Model;

namespace VL.Lang.Symbols
{
    public class AggregateResolver : IResolver
    {
        /// <summary>
        /// With PublicationOnly, threads racing on first access may each enumerate the sequence,
        /// but only one array is kept.
        /// </summary>
        private readonly Lazy<ImmutableArray<IResolver>> FResolvers;

        private ImmutableDictionary<string, IEnumerable<INamedSymbol>> FCache = ImmutableDictionary<string, IEnumerable<INamedSymbol>>.Empty;

        public AggregateResolver(IEnumerable<IResolver> resolvers, string name)
        {
            FResolvers = new Lazy<ImmutableArray<IResolver>>(() => resolvers.ToImmutableArray(), LazyThreadSafetyMode.PublicationOnly);
            Name = name;
        }

        public string Name { get; }

        public IEnumerable<INamedSymbol> ResolveByName(string name, bool matchSubString = false)
        {
            if (!matchSubString)
                return ImmutableInterlocked.GetOrAdd(ref FCache, name ?? string.Empty, n => DoResolveByName(n));

            return DoResolveByName(name, matchSubString);
        }

        /// <summary>
        /// The HashSet drops a symbol reported by more than one resolver: {A,B} and {B,C} yield
        /// {A,B,C}, with no order kept.
        /// </summary>
        HashSet<INamedSymbol> DoResolveByName(string name, bool matchSubString = false)
        {
            var list = new HashSet<INamedSymbol>();
            foreach (var resolver in FResolvers.Value)
                foreach (var item in resolver.ResolveByName(name, matchSubString))
                    list.Add(item);
            return list;
        }

        public override string ToString() => $"{base.ToString()} ({Name})";
    }
}
