/*
 * Hands out lists, sets, stacks, dictionaries and immutable builders from per-type pools and takes
 * them back on Dispose. Get takes an instance from the static bag of Pooled<T> for that exact
 * collection type, or creates one when the bag is empty. Dispose clears it with the action given
 * at Get and adds it back to that bag, while FromPool wraps an object from some other pool and
 * hands it to that pool's return action instead. The extension methods forward to Value, and the
 * AndFree methods copy the items out before disposing.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;

namespace VL.Core.Utils
{
    /// <summary>
    /// A collection taken from a pool; disposing it clears it and gives it back.
    /// </summary>
    public struct Pooled<T> : IDisposable
        where T : class
    {
        /// <summary>
        /// There is one bag per closed type T, shared by every Get of that type: a List&lt;int&gt;
        /// from GetList&lt;int&gt; and one from ToPooledList&lt;int&gt; come from the same bag.
        /// </summary>
        internal static readonly ConcurrentBag<T> Pool = new ConcurrentBag<T>();

        /// <summary>
        /// Runs on Dispose before the value goes back into Pool, so anything taken from the bag is
        /// already empty.
        /// </summary>
        readonly Action<T> clear;
        /// <summary>
        /// Set only by FromPool; when present it takes the place of both clear and Pool.
        /// </summary>
        readonly Action<T> release;

        internal Pooled(T value, Action<T> clear, Action<T> release = null)
        {
            Value = value;
            this.clear = clear;
            this.release = release;
        }

        public T Value { get; private set; }

        public void Dispose()
        {
            var value = Value;
            if (value is null)
                return;
            // Value is set to null first, so a second Dispose through the same variable stops at
            // the null check instead of adding the collection to the bag twice.
            Value = null;
            // Taken from another pool (FromPool): it goes back there.
            if (release != null)
            {
                release(value);
                return;
            }
            clear(value);
            Pool.Add(value);
        }
    }

    /// <summary>
    /// Taking collections from pools, and the shortcuts on them.
    /// </summary>
    public static class Pooled
    {
        /// <summary>
        /// When the bag is empty, create makes a fresh collection; the clear action travels with
        /// the wrapper and runs only when it is disposed.
        /// </summary>
        static Pooled<T> Get<T>(Func<T> create, Action<T> clear) where T : class
            => new Pooled<T>(Pooled<T>.Pool.TryTake(out var value) ? value : create(), clear);

        /// <summary>
        /// Wraps an object taken from another pool; disposing hands it to returnToPool.
        /// </summary>
        public static Pooled<T> FromPool<T>(T value, Action<T> returnToPool) where T : class => new Pooled<T>(value, null, returnToPool);

        public static Pooled<List<T>> GetList<T>() => Get(() => new List<T>(), l => l.Clear());

        public static Pooled<HashSet<T>> GetHashSet<T>() => Get(() => new HashSet<T>(), s => s.Clear());

        public static Pooled<Stack<T>> GetStack<T>() => Get(() => new Stack<T>(), s => s.Clear());

        public static Pooled<Dictionary<TKey, TValue>> GetDictionary<TKey, TValue>() => Get(() => new Dictionary<TKey, TValue>(), d => d.Clear());

        public static Pooled<ImmutableArray<T>.Builder> GetArrayBuilder<T>() => Get(() => ImmutableArray.CreateBuilder<T>(), b => b.Clear());

        /// <summary>
        /// Besides emptying the builder, its comparers are set back to the defaults, since a caller
        /// may have changed KeyComparer or ValueComparer and the next taker would otherwise inherit
        /// them.
        /// </summary>
        public static Pooled<ImmutableDictionary<TKey, TValue>.Builder> GetDictionaryBuilder<TKey, TValue>()
            => Get(() => ImmutableDictionary.CreateBuilder<TKey, TValue>(), b => { b.Clear(); b.KeyComparer = EqualityComparer<TKey>.Default; b.ValueComparer = EqualityComparer<TValue>.Default; });

        /// <summary>
        /// Fills a pooled list from the sequence; disposing the result returns the list to the
        /// pool.
        /// </summary>
        public static Pooled<List<T>> ToPooledList<T>(this IEnumerable<T> items)
        {
            var list = GetList<T>();
            list.Value.AddRange(items);
            return list;
        }

        public static Pooled<ImmutableArray<T>.Builder> ToArrayBuilder<T>(IEnumerable<T> items)
        {
            var builder = GetArrayBuilder<T>();
            builder.Value.AddRange(items);
            return builder;
        }

        public static void Add<T>(this Pooled<ImmutableArray<T>.Builder> builder, T item) => builder.Value.Add(item);

        public static void AddRange<T>(this Pooled<ImmutableArray<T>.Builder> builder, IEnumerable<T> items) => builder.Value.AddRange(items);

        public static void Add<T>(this Pooled<List<T>> list, T item) => list.Value.Add(item);

        public static void Clear<T>(this Pooled<List<T>> list) => list.Value.Clear();

        public static bool Add<T>(this Pooled<HashSet<T>> set, T item) => set.Value.Add(item);

        public static bool Contains<T>(this Pooled<HashSet<T>> set, T item) => set.Value.Contains(item);

        public static void Clear<T>(this Pooled<HashSet<T>> set) => set.Value.Clear();

        public static bool ContainsKey<TKey, TValue>(this Pooled<Dictionary<TKey, TValue>> dictionary, TKey key) => dictionary.Value.ContainsKey(key);

        public static Pooled<HashSet<T>> ToPooledHashSet<T>(this IEnumerable<T> items)
        {
            var set = GetHashSet<T>();
            set.Value.UnionWith(items);
            return set;
        }

        /// <summary>
        /// The builder's items as a span (a copy: the builder's own array is not reachable on this platform).
        /// </summary>
        public static ReadOnlySpan<T> AsSpan<T>(this ImmutableArray<T>.Builder builder) => builder.ToArray();

        extension<T>(Pooled<ImmutableArray<T>.Builder> builder)
        {
            public int Count => builder.Value.Count;
        }

        public static void Add<TKey, TValue>(this Pooled<Dictionary<TKey, TValue>> dictionary, TKey key, TValue value) => dictionary.Value.Add(key, value);

        public static bool TryGetValue<TKey, TValue>(this Pooled<Dictionary<TKey, TValue>> dictionary, TKey key, out TValue value) => dictionary.Value.TryGetValue(key, out value);

        /// <summary>
        /// The items as an immutable array; the set goes back to its pool.
        /// </summary>
        public static ImmutableArray<T> ToImmutableArrayAndFree<T>(this Pooled<HashSet<T>> set)
        {
            // The items are copied into the array before the set is disposed, because Dispose
            // clears the set.
            var result = ImmutableArray.CreateRange(set.Value);
            set.Dispose();
            return result;
        }

        /// <summary>
        /// Gives the collection back to its pool (the same as Dispose).
        /// </summary>
        public static void Free<T>(this Pooled<T> pooled) where T : class => pooled.Dispose();

        /// <summary>
        /// Unlike ToImmutableAndFree, this leaves the builder out of the pool; the caller still
        /// disposes it.
        /// </summary>
        public static ImmutableArray<T> ToImmutable<T>(this Pooled<ImmutableArray<T>.Builder> builder) => builder.Value.ToImmutable();

        /// <summary>
        /// The items as an immutable array; the builder goes back to its pool.
        /// </summary>
        public static ImmutableArray<T> ToImmutableAndFree<T>(this Pooled<ImmutableArray<T>.Builder> builder)
        {
            // ToImmutable copies before Dispose clears the builder: a builder holding 3 items
            // yields an array of 3 and goes back to the bag empty.
            var result = builder.Value.ToImmutable();
            builder.Dispose();
            return result;
        }

        public static ImmutableArray<T> ToImmutableArrayAndFree<T>(this Pooled<ImmutableArray<T>.Builder> builder) => ToImmutableAndFree(builder);

        public static ImmutableDictionary<TKey, TValue> ToImmutableAndFree<TKey, TValue>(this Pooled<ImmutableDictionary<TKey, TValue>.Builder> builder)
        {
            var result = builder.Value.ToImmutable();
            builder.Dispose();
            return result;
        }
    }
}
