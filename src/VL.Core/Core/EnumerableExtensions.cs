using System.Linq;

namespace System.Collections.Generic
{
    /// <summary>
    /// Small helpers on sequences and dictionaries the editor and the language use (callers name
    /// the class in this namespace).
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// The item as a sequence of one.
        /// </summary>
        public static IEnumerable<T> YieldReturn<T>(this T item)
        {
            yield return item;
        }

        /// <summary>
        /// The item repeated count times.
        /// </summary>
        public static IEnumerable<T> YieldReturnMany<T>(this T item, int count) => Enumerable.Repeat(item, count);

        /// <summary>
        /// The sequence, or an empty one for null.
        /// </summary>
        public static IEnumerable<T> SaveEnumerable<T>(this IEnumerable<T> source) => source ?? Enumerable.Empty<T>();

        public static bool None<T>(this IEnumerable<T> source) => !source.Any();

        /// <summary>
        /// Adds all items to the set.
        /// </summary>
        public static void AddRange<T>(this HashSet<T> set, IEnumerable<T> items) => set.UnionWith(items);

        /// <summary>
        /// The only item; default when there is none or more than one.
        /// </summary>
        public static T SingleOrDefaultIfNoneOrMany<T>(this IEnumerable<T> source)
        {
            using var e = source.GetEnumerator();
            if (!e.MoveNext())
                return default;
            var item = e.Current;
            return e.MoveNext() ? default : item;
        }

        public static bool None<T>(this IEnumerable<T> source, Func<T, bool> predicate) => !source.Any(predicate);

        /// <summary>
        /// Maps each item and keeps the results the selector accepts (the first tuple item tells whether to keep it).
        /// </summary>
        public static IEnumerable<TResult> SelectIf<T, TResult>(this IEnumerable<T> source, Func<T, (bool, TResult)> selector)
        {
            foreach (var item in source)
            {
                var (keep, result) = selector(item);
                if (keep)
                    yield return result;
            }
        }

        /// <summary>
        /// Exactly one item.
        /// </summary>
        public static bool One<T>(this IEnumerable<T> source)
        {
            using (var e = source.GetEnumerator())
                return e.MoveNext() && !e.MoveNext();
        }

        /// <summary>
        /// More than one item.
        /// </summary>
        public static bool Many<T>(this IEnumerable<T> source)
        {
            using (var e = source.GetEnumerator())
                return e.MoveNext() && e.MoveNext();
        }

        /// <summary>
        /// More than one item matches.
        /// </summary>
        public static bool Many<T>(this IEnumerable<T> source, Func<T, bool> predicate) => source.Where(predicate).Many();

        /// <summary>
        /// Exchanges the items at the two positions.
        /// </summary>
        public static void Swap<T>(this IList<T> list, int index1, int index2)
        {
            var item = list[index1];
            list[index1] = list[index2];
            list[index2] = item;
        }

        public static TValue ValueOrDefault<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue = default)
        {
            return key != null && dictionary.TryGetValue(key, out var value) ? value : defaultValue;
        }
    }
}
