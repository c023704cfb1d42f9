/*
 * Collects found symbols into a pooled HashSet, so adding an equal Found<T> twice keeps one entry.
 * Dispose disposes the Pooled wrapper, so reading Result and enumerating belong before that call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VL.Core.Utils;
using VL.Model;

namespace VL.Lang.Symbols
{
    public readonly struct Lookup<T> : IDisposable where T : class, ICategorizableSymbol
    {
        readonly Pooled<HashSet<Found<T>>> result;

        public static Lookup<T> New() => new Lookup<T>(Pooled.GetHashSet<Found<T>>());

        Lookup(Pooled<HashSet<Found<T>>> result) => this.result = result;

        public void Dispose() => result.Dispose();

        public HashSet<Found<T>> Result => result.Value;
        public void Add(Found<T> item)
        {
            Result.Add(item);
        }
        public void AddRange(List<Found<T>> items)
        {
            foreach (var item in items)
                Result.Add(item);
        }
        public HashSet<Found<T>>.Enumerator GetEnumerator() => Result.GetEnumerator();
        /// <summary>
        /// Ignores this lookup's contents and returns a fresh one that the caller must dispose
        /// separately.
        /// </summary>
        public Lookup<T> NewTemp()
        {
            return New();
        }
    }
}
