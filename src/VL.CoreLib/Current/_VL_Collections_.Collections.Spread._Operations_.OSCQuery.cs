using System.Collections.Generic;
using System.Linq;
using VL.Lib.Collections;

namespace _VL_Collections_.Collections.Spread
{
    public static partial class _Operations_
    {
        /// <summary>The items of the input that are not in the second one.</summary>
        public static void Except<T>(Spread<T> Input, IEnumerable<T> Input_2, out Spread<T> Output)
            => Output = (Input ?? Spread<T>.Empty).Except(Input_2 ?? Enumerable.Empty<T>()).ToSpread();

        /// <summary>The input without the first item equal to the given one.</summary>
        public static void Remove<T>(Spread<T> Input, T Item, out Spread<T> Output)
        {
            var items = (Input ?? Spread<T>.Empty).ToList();
            items.Remove(Item);
            Output = items.ToSpread();
        }
    }
}
