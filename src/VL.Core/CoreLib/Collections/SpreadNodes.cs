using System;
using System.Collections.Generic;
using System.Linq;

namespace VL.Lib.Collections
{
    /// <summary>
    /// Spread nodes the generated libraries call.
    /// </summary>
    public static class SpreadNodes
    {
        /// <summary>
        /// The first Count slices (all of them if there are fewer).
        /// </summary>
        public static Spread<T> Take<T>(Spread<T> input, int count) => (input ?? Spread<T>.Empty).Take(count).ToSpread();

        /// <summary>
        /// The last Length slices (all of them if there are fewer).
        /// </summary>
        public static Spread<T> TakeLast<T>(Spread<T> Source_In, int Length_In)
        {
            var source = Source_In ?? Spread<T>.Empty;
            return source.Skip(Math.Max(0, source.Count - Math.Max(0, Length_In))).ToSpread();
        }

        /// <summary>
        /// Length slices from Start on.
        /// </summary>
        public static Spread<T> GetSpread<T>(Spread<T> Input_In, int Start_In, int Length_In) => (Input_In ?? Spread<T>.Empty).Skip(Start_In).Take(Length_In).ToSpread();

        /// <summary>
        /// The slice at the index, wrapping around (the default for an empty spread).
        /// </summary>
        public static T GetSlice<T>(Spread<T> Input_In, T DefaultValue_In, int Index_In)
        {
            if (Input_In is null || Input_In.Count == 0)
                return DefaultValue_In;
            var count = Input_In.Count;
            return Input_In[((Index_In % count) + count) % count];
        }

        /// <summary>
        /// All slices of the spreads, one after another.
        /// </summary>
        public static Spread<T> Concat<T>(Spread<IEnumerable<T>> Input_In) => (Input_In ?? Spread<IEnumerable<T>>.Empty).SelectMany(s => s ?? Enumerable.Empty<T>()).ToSpread();

        public static Spread<T> Add<T>(Spread<T> input, T item) => (input ?? Spread<T>.Empty).Concat(new[] { item }).ToSpread();

        /// <summary>
        /// The slices for which the predicate (slice, index) holds.
        /// </summary>
        public static Spread<T> Where<T>(Spread<T> input, Func<T, int, bool> predicate) => (input ?? Spread<T>.Empty).Where(predicate).ToSpread();
    }
}
