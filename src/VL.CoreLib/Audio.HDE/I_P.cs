/*
 * Builds a spread of consecutive integers from Start; a Count of 0 or less gives an empty spread.
 */
using System;
using VL.Core;
using VL.Lib.Collections;

namespace _VL_Collections_.Collections.Spread
{
    /// <summary>The integers from Start on, Count of them.</summary>
    public sealed class I_P
    {
        public static I_P Create(NodeContext Node_Context) => new I_P();

        public static I_P CreateDefault() => new I_P();

        public I_P Update(int Start, int Count, out Spread<int> Output)
        {
            var builder = new SpreadBuilder<int>(Math.Max(0, Count));
            // For example, Start 3 and Count 4 give 3, 4, 5, 6.
            for (int i = 0; i < Count; i++)
                builder.Add(Start + i);
            Output = builder.ToSpread();
            return this;
        }
    }
}
