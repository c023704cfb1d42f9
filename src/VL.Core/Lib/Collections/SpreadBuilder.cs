/*
 * Wraps an ImmutableArray builder. Items are added, inserted and removed through the IList
 * members, and ToSpread freezes the current contents into a Spread. ISpreadBuilder lets callers
 * that know the item type only at run time add objects and take the spread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;

namespace VL.Lib.Collections
{
    /// <summary>
    /// Builds a spread: a mutable list that makes a spread of what it holds (ToSpread).
    /// </summary>
    public sealed class SpreadBuilder<T> : IList<T>, IReadOnlyList<T>, ISpreadBuilder
    {
        readonly ImmutableArray<T>.Builder builder;

        public SpreadBuilder()
        {
            builder = ImmutableArray.CreateBuilder<T>();
        }

        public SpreadBuilder(int capacity)
        {
            // A negative capacity is clamped to zero, so -5 gives an empty builder with no
            // reserved room.
            builder = ImmutableArray.CreateBuilder<T>(Math.Max(capacity, 0));
        }

        public int Count => builder.Count;

        public bool IsReadOnly => false;

        public T this[int index]
        {
            get => builder[index];
            set => builder[index] = value;
        }

        public void Add(T item) => builder.Add(item);

        public void AddRange(IEnumerable<T> items) => builder.AddRange(items);

        public void Insert(int index, T item) => builder.Insert(index, item);

        public void RemoveAt(int index) => builder.RemoveAt(index);

        public void RemoveRange(int index, int count) => builder.RemoveRange(index, count);

        public bool Remove(T item) => builder.Remove(item);

        public void Clear() => builder.Clear();

        public bool Contains(T item) => builder.Contains(item);

        public int IndexOf(T item) => builder.IndexOf(item);

        public void CopyTo(T[] array, int arrayIndex) => builder.CopyTo(array, arrayIndex);

        /// <summary>
        /// An item that cannot be cast to T makes the cast throw; for a value type T, this includes
        /// null.
        /// </summary>
        void ISpreadBuilder.Add(object item) => builder.Add((T)item);

        ISpread ISpreadBuilder.ToSpread() => ToSpread();

        /// <summary>
        /// An empty builder returns the shared Spread&lt;T&gt;.Empty. Otherwise ToImmutable copies
        /// the items, so later changes to the builder do not reach a spread made earlier, and the
        /// builder can keep being used.
        /// </summary>
        public Spread<T> ToSpread() => builder.Count == 0 ? Spread<T>.Empty : new Spread<T>(builder.ToImmutable());

        public IEnumerator<T> GetEnumerator() => builder.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => builder.GetEnumerator();
    }
}
