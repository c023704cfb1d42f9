// Stand-in for ImmutableObjectGraph's collection helpers (package not served): the With*/Add*/Remove* members
// of the generated immutable classes replace, extend and shrink their collection fields with these.
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace ImmutableObjectGraph
{
    public static class CollectionExtensions
    {
        /// <summary>The same (empty) array with the given values, in their order; the array itself when it holds them already.</summary>
        public static ImmutableArray<T> ResetContents<T>(this ImmutableArray<T> array, IEnumerable<T> values)
        {
            var items = ImmutableArray.CreateRange(values);
            return !array.IsDefault && array.SequenceEqual(items) ? array : items;
        }

        /// <summary>The set (same comparer) holding only the given values; the set itself when it holds them already.</summary>
        public static ImmutableHashSet<T> ResetContents<T>(this ImmutableHashSet<T> set, IEnumerable<T> values)
        {
            var items = set.Clear().Union(values);
            return set.SetEquals(items) ? set : items;
        }

        public static ImmutableHashSet<T> AddRange<T>(this ImmutableHashSet<T> set, IEnumerable<T> values)
            => set.Union(values);

        public static ImmutableHashSet<T> RemoveRange<T>(this ImmutableHashSet<T> set, IEnumerable<T> values)
            => set.Except(values);
    }
}
