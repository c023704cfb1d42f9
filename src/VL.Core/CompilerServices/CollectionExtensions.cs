using System;
using System.Collections.Generic;
using System.Linq;
using VL.Lib.Collections;

namespace VL.Core.CompilerServices
{
    /// <summary>
    /// Views of spreads the generated code reads from.
    /// </summary>
    public static class CollectionExtensions
    {
        public static ReadOnlySpan<T> AsSpan<T>(Spread<T> spread) => spread is null ? default : spread.AsImmutableArray().AsSpan();

        public static T[] AsArray<T>(this Spread<T> spread) => spread is null ? Array.Empty<T>() : spread.AsImmutableArray().ToArray();

        public static Spread<object> CreateSpreadOfObjects() => Spread<object>.Empty;

        // The region's outputs: one argument each (PatchCompiler: getSyntaxNodeForOutput) or an object[] (the parts'
        // generated code). A single output that is itself a collection (a string, a spread) stays one element.
        public static Spread<object> CreateSpreadOfObjects(params object[] items) => items.ToSpread();

        /// <summary>
        /// One output of a pin group: a collection group is read by position, a dictionary group by pin name
        /// (default when missing).
        /// </summary>
        public static T ValueOrDefault<T>(IEnumerable<T> items, int index)
        {
            if (items is IReadOnlyList<T> list)
                return index >= 0 && index < list.Count ? list[index] : default;
            return items is null ? default : items.ElementAtOrDefault(index);
        }

        public static T ValueOrDefault<TKey, T>(IReadOnlyDictionary<TKey, T> items, TKey key) => items != null && items.TryGetValue(key, out var value) ? value : default;
    }
}
