/*
 * Sums the values Selector_In produces for the elements of Input_In, using the witness's
 * OperatorPlus and starting from the witness's default. The selector runs once per element in
 * enumeration order, and an empty input returns the default. Example: lengths 2, 5 over a zero
 * default give 2, then 7.
 */
#pragma warning disable

using VL.Core;
using VL.Lib.Basics;


namespace _VL_Collections_.Collections.Sequence
{
    #region static class
    public static partial class _Operations_
    {
        public static T1 Sum_Selector<TWitness, T3, T2, T1>(T3 Input_In, System.Func<T2, T1> Selector_In)
        where TWitness : struct, _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorPlus<T1>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T1>
        where T3 : System.Collections.Generic.IEnumerable<T2>
        {
            TWitness adaptive_default_instance = default(TWitness);
            T1 Node_Output;
            adaptive_default_instance.CreateDefault(out Node_Output);
            var Node_ForEachPrependedWithIndex_Count = (System.Int32)0;
            using (var Enumerator = Input_In.GetEnumerator())
            {
                while (Enumerator.MoveNext())
                {
                    T2 _10f = Enumerator.Current;
                    var Node_Execute = Selector_In(_10f);
                    // The selected value is the left operand and the running total the right.
                    var Node_OperatorPlus = adaptive_default_instance.OperatorPlus(Node_Execute, Node_Output);
                    Node_Output = Node_OperatorPlus;
                    Node_ForEachPrependedWithIndex_Count++;
                }
            }
            return Node_Output;
        }
    }
    #endregion static class
}
