/*
 * Wraps LINQ so that a null input sequence behaves as an empty one instead of throwing. Filtering
 * and projection results stay lazy, while ToArray, Count and the first/last helpers enumerate
 * immediately. The first/last helpers hand the input back unchanged, so a caller can chain it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace VL.Lib.Collections
{
    /// <summary>
    /// Sequence operations the generated libraries call as nodes.
    /// </summary>
    public static class EnumerableNodes
    {
        public static IEnumerable<T> OfType<T>(IEnumerable input) => input?.OfType<T>() ?? Enumerable.Empty<T>();

        public static bool Any<T>(IEnumerable<T> input, Func<T, bool> predicate) => input != null && input.Any(predicate);

        public static bool None<T>(IEnumerable<T> input) => input == null || !input.Any();

        public static bool SequenceEqual<T>(IEnumerable<T> input, IEnumerable<T> input2) => (input ?? Enumerable.Empty<T>()).SequenceEqual(input2 ?? Enumerable.Empty<T>());

        public static IEnumerable<T> Empty<T>() => Enumerable.Empty<T>();

        public static T[] ToArray<T>(IEnumerable<T> input) => input?.ToArray() ?? Array.Empty<T>();

        /// <summary>
        /// The projector's int argument is the element's index.
        /// </summary>
        public static IEnumerable<TResult> Project<TSource, TResult>(IEnumerable<TSource> Source_In, Func<TSource, int, IEnumerable<TResult>> Projector_In) => (Source_In ?? Enumerable.Empty<TSource>()).SelectMany(Projector_In);

        /// <summary>
        /// The last item (the default for none); returns the input.
        /// </summary>
        public static TSeq LastOrDefault<T, TSeq>(TSeq input, T defaultValue, out T last) where TSeq : IEnumerable<T>
        {
            // Enumerates the whole sequence: [1, 2, 3] with default 0 gives 3, while an empty or
            // null input leaves 0.
            last = defaultValue;
            if (input != null)
                foreach (var item in input)
                    last = item;
            return input;
        }

        /// <summary>
        /// The first item (the default for none); returns the input.
        /// </summary>
        public static TSeq FirstOrDefault<T, TSeq>(TSeq input, T defaultValue, out T first) where TSeq : IEnumerable<T>
        {
            first = defaultValue;
            if (input != null)
                foreach (var item in input)
                {
                    first = item;
                    // Stops after the first item, so only one element is pulled from the sequence.
                    break;
                }
            return input;
        }

        /// <summary>
        /// Enumerates the whole sequence unless it is a collection with a known count.
        /// </summary>
        public static int Count<T>(IEnumerable<T> input) => input?.Count() ?? 0;
    }
}
