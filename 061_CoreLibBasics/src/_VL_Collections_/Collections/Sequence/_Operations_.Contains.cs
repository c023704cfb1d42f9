/*
 * Reports whether any element of Input_In equals Value_In, with equality decided by the witness's
 * OperatorEquals rather than object Equals. The scan stops at the first match; an empty input, or
 * one with no match, yields false.
 */
#pragma warning disable

using VL.Core;
using VL.Lib.Basics;


namespace _VL_Collections_.Collections.Sequence
{
    #region static class
    public static partial class _Operations_
    {
        public static System.Boolean Contains<TWitness, T2, T1>(T2 Input_In, T1 Value_In)
        where TWitness : struct, _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorEquals<T1>
        where T2 : System.Collections.Generic.IEnumerable<T1>
        {
            TWitness adaptive_default_instance = default(TWitness);
            var Node_Output = (System.Boolean)false;
            var Node_ForEachPrependedWithIndex_Count = (System.Int32)0;
            using (var Enumerator = Input_In.GetEnumerator())
            {
                while (Enumerator.MoveNext())
                {
                    T1 _2f = Enumerator.Current;
                    T1 _f = _2f;
                    // The element is the first operand and Value_In the second, which matters only
                    // if the witness's equality is not symmetric.
                    var Node_Equals = adaptive_default_instance.OperatorEquals(_f, Value_In);
                    if (Node_Equals)
                    {
                        Node_Output = Node_Equals;

                        break;
                    }
                    Node_ForEachPrependedWithIndex_Count++;
                }
            }
            return Node_Output;
        }
    }
    #endregion static class
}
