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

        public static int Count<T>(IEnumerable<T> input) => input?.Count() ?? 0;
    }
}
