/*
 * Turns sequences into spreads, and filters or tests sequences. Each operation treats a null input
 * as empty, so callers get an empty result rather than an exception.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using VL.Lib.Collections;

namespace _VL_Collections_.Collections.Spread
{
    // Current-generation operations (out-form), beside the older ones of 061.
    public static partial class _Operations_
    {
        /// <summary>
        /// A null input gives Spread&lt;T&gt;.Empty; otherwise the input goes through ToSpread.
        /// </summary>
        public static void FromSequence<T>(IEnumerable<T> Input, out Spread<T> Result) => Result = Input?.ToSpread() ?? Spread<T>.Empty;

        /// <summary>All elements of all inner sequences of the given collection, in order.</summary>
        public static void Flatten<TCollection, T>(TCollection Input, out Spread<T> Output) where TCollection : IEnumerable<IEnumerable<T>>
            => Output = Input == null ? Spread<T>.Empty : Input.SelectMany(x => x ?? Enumerable.Empty<T>()).ToSpread();
    }
}

namespace _VL_Collections_.Collections.Sequence
{
    public static partial class _Operations_
    {
        /// <summary>
        /// Keeps only the items of type T and skips every other item and nulls, evaluated lazily.
        /// </summary>
        public static void OfType<T>(IEnumerable Input, out IEnumerable<T> Result) => Result = Input?.OfType<T>() ?? Enumerable.Empty<T>();

        /// <summary>
        /// True when the input has at least one item; a null input gives false.
        /// </summary>
        public static void Any<T>(IEnumerable<T> Input, out bool Result) => Result = Input?.Any() ?? false;
    }
}
