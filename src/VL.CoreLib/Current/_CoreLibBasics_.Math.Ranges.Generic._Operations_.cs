using System.Collections.Generic;

namespace _CoreLibBasics_.Math.Ranges.Generic
{
    /// <summary>
    /// Min and Max over any comparable type; the witness (TAdaptive) only marks the type's
    /// operations, the comparison is the type's own order.
    /// </summary>
    public static partial class _Operations_
    {
        public static void Max<T, TAdaptive>(T Input, T Input_2, out T Output) => Output = Comparer<T>.Default.Compare(Input, Input_2) >= 0 ? Input : Input_2;

        public static void Min<T, TAdaptive>(T Input, T Input_2, out T Output) => Output = Comparer<T>.Default.Compare(Input, Input_2) <= 0 ? Input : Input_2;
    }
}
