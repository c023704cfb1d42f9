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
    }
}
