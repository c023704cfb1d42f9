using System;
using System.Collections.Generic;

namespace VL.Lib.Reactive
{
    /// <summary>
    /// Helpers for the live element streams (LiveElements imports them statically).
    /// </summary>
    public static class ObservableHelpers
    {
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
    }
}
