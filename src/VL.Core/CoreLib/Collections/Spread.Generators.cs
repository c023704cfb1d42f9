using System.Linq;

namespace VL.Lib.Collections
{
    public static partial class Spread
    {
        /// <summary>
        /// The slices of a spread as an array (a copy).
        /// </summary>
        public static T[] GetInternalArray<T>(Spread<T> spread) => spread is null ? new T[0] : spread.ToArray();

        public static class SpreadGenerators
        {
            /// <summary>
            /// The value Count times.
            /// </summary>
            public static Spread<T> Repeat<T>(T Value_In, int Count_In) => Enumerable.Repeat(Value_In, System.Math.Max(0, Count_In)).ToSpread();

            /// <summary>
            /// Where LinearSpread puts each value in its share of the width (Block: from edge to edge).
            /// </summary>
            public enum LinearSpreadAlignment
            {
                Centered,
                LeftJustified,
                RightJustified,
                Block
            }
        }
    }
}
