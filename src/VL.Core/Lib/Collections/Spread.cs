/*
 * Spread<T> wraps an ImmutableArray<T>, so SetItem and Add return a new spread and the old one
 * keeps its items. The static Spread class builds spreads from arrays, sequences or immutable
 * arrays. ToBuilder and ToSpreadBuilder copy the items into a SpreadBuilder for mutable work.
 * Equality and hashing depend on the items in order, not on the instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace VL.Lib.Collections
{
    /// <summary>
    /// An immutable list: every change makes a new spread and leaves the old one as it was.
    /// </summary>
    [Serializable]
    public sealed class Spread<T> : IReadOnlyList<T>, IEquatable<Spread<T>>, ISpread
    {
        public static readonly Spread<T> Empty = new Spread<T>(ImmutableArray<T>.Empty);

        readonly ImmutableArray<T> items;

        internal Spread(ImmutableArray<T> items)
        {
            // A default ImmutableArray has no backing array and fails on Length and enumeration,
            // so it is replaced by the empty array; Count is then 0 instead of an exception.
            this.items = items.IsDefault ? ImmutableArray<T>.Empty : items;
        }

        public int Count => items.Length;

        public bool IsEmpty => items.Length == 0;

        public T this[int index] => items[index];

        public ImmutableArray<T> AsImmutableArray() => items;

        /// <summary>
        /// A new spread with the item at the index replaced.
        /// </summary>
        public Spread<T> SetItem(int index, T value) => new Spread<T>(items.SetItem(index, value));

        public Spread<T> Add(T value) => new Spread<T>(items.Add(value));

        public SpreadBuilder<T> ToBuilder()
        {
            var builder = new SpreadBuilder<T>(Count);
            builder.AddRange(items);
            return builder;
        }

        Type ISpread.ElementType => typeof(T);

        object ISpread.GetItem(int index) => items[index];

        ISpreadBuilder ISpread.ToBuilder() => ToBuilder();

        public ImmutableArray<T>.Enumerator GetEnumerator() => items.GetEnumerator();

        IEnumerator<T> IEnumerable<T>.GetEnumerator() => ((IEnumerable<T>)items).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => ((IEnumerable)items).GetEnumerator();

        /// <summary>
        /// The same instance returns true at once; otherwise the items are compared pairwise in
        /// order with the default comparer. A null argument always gives false.
        /// </summary>
        public bool Equals(Spread<T> other) => other != null && (ReferenceEquals(this, other) || items.SequenceEqual(other.items));

        public override bool Equals(object obj) => obj is Spread<T> other && Equals(other);

        /// <summary>
        /// The hash is built from the items in order, so equal sequences hash equally, matching
        /// Equals. For the ints [1, 2]: 17*31+1 = 528, then 528*31+2 = 16370. An empty spread
        /// hashes to 17.
        /// </summary>
        public override int GetHashCode()
        {
            var hash = 17;
            foreach (var item in items)
                hash = hash * 31 + EqualityComparer<T>.Default.GetHashCode(item);
            return hash;
        }

        public override string ToString() => $"Spread<{typeof(T).Name}> ({Count})";
    }

    /// <summary>
    /// Making spreads.
    /// </summary>
    public static partial class Spread
    {
        public static Spread<T> Create<T>(params T[] items) => new Spread<T>(ImmutableArray.Create(items));

        public static Spread<T> Create<T>(ImmutableArray<T> items) => new Spread<T>(items);

        public static Spread<T> ToSpread<T>(this IEnumerable<T> Source_In)
        {
            // An existing spread is returned as is rather than copied, since it cannot change.
            if (Source_In is Spread<T> spread)
                return spread;
            return new Spread<T>(ImmutableArray.CreateRange(Source_In));
        }

        public static Spread<T> ToSpread<T>(this ImmutableArray<T> items) => new Spread<T>(items);

        public static SpreadBuilder<T> ToSpreadBuilder<T>(this IEnumerable<T> items)
        {
            var builder = new SpreadBuilder<T>();
            builder.AddRange(items);
            return builder;
        }
    }
}
