using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;

namespace VL.Lang.Helper
{
    /// <summary>
    /// Immutable list with value semantics. Can only be created with this constructor <see cref="ValueList.From"/>.
    /// Optimized for integration with <see cref="ArrayPool{T}"/> and sharing between threads.
    /// </summary>
    public struct ValueList<T> : IEnumerable<T>, IEnumerable, IDisposable
    {
        private static readonly ArrayPool<T> pool = ArrayPool<T>.Shared;

        /// <summary>
        /// Wraps a non-pooled array, so Dispose on it returns nothing to the pool.
        /// </summary>
        public static readonly ValueList<T> Empty = new(Array.Empty<T>());

        const int defaultCapacity = 4;
        int count;
        T[]? array;
        bool isPooled;

        public ValueList(T[] array)
        {
            this.count = array.Length;
            this.array = array;
            this.isPooled = false;
        }

        /// <summary>
        /// Rent may hand out a larger array than asked, so Capacity can exceed minCapacity.
        /// </summary>
        public ValueList(int minCapacity)
        {
            this.count = 0;
            this.array = pool.Rent(minCapacity);
            this.isPooled = true;
        }

        public int Capacity => array?.Length ?? 0;

        public int Count => count;

        /// <summary>
        /// Returns a span covering the data in this sequence.
        /// </summary>
        /// <remarks>
        /// Don't store the span. Instances will be pooled.
        /// </remarks>
        public ReadOnlySpan<T> AsSpan() => array.AsSpan(0, count);

        /// <summary>
        /// Returns a memory instance covering the data in this sequence.
        /// </summary>
        public ReadOnlyMemory<T> AsMemory() => array.AsMemory(0, count);

        public void Add(T item)
        {
            // Growth doubles, starting at 4 for an empty list: capacities go 0 → 4 → 8 → 16.
            if (count == Capacity)
                Grow(Math.Max(2 * Capacity, defaultCapacity));

            Debug.Assert(array is not null);
            array[count++] = item;
        }

        /// <summary>
        /// A copy of this struct shares the same array; only one copy may be disposed, and spans
        /// taken earlier become invalid.
        /// </summary>
        public void Dispose()
        {
            if (isPooled)
                pool.Return(array!, clearArray: true);
        }

        /// <summary>
        /// Copies the whole old array, not just count items; after this the list always owns a
        /// pooled array, even if it started from a caller's array, which is never returned.
        /// </summary>
        void Grow(int newCount)
        {
            var newArray = pool.Rent(newCount);
            array?.CopyTo(newArray.AsSpan());

            if (isPooled)
                pool.Return(array!, clearArray: true);

            this.array = newArray;
            this.isPooled = true;
        }

        public ReadOnlySpan<T>.Enumerator GetEnumerator() => AsSpan().GetEnumerator();

        IEnumerator<T> IEnumerable<T>.GetEnumerator() => MemoryMarshal.ToEnumerable(AsMemory()).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => MemoryMarshal.ToEnumerable(AsMemory()).GetEnumerator();
    }

    public static class ValueList
    {
        public static ValueList<T> From<T>(T[] values) => new ValueList<T>(values);
    }
}
