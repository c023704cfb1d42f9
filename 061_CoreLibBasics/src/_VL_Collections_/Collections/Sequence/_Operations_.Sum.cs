/*
 * Adds up the elements of Input_In with the witness's OperatorPlus, starting from the witness's
 * default value. An empty input therefore returns that default unchanged. Each element is the left
 * operand and the running total the right. Example: 1, 2, 3 with a default of 0 give 1, then 3,
 * then 6.
 */
#pragma warning disable

using VL.Core;
using VL.Lib.Basics;


namespace _VL_Collections_.Collections.Sequence
{
    #region static class
    public static partial class _Operations_
    {
        public static T1 Sum<TWitness, T2, T1>(T2 Input_In)
        where TWitness : struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T1>, _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorPlus<T1>
        where T2 : System.Collections.Generic.IEnumerable<T1>
        {
            TWitness adaptive_default_instance = default(TWitness);
            T1 Local_Accumulator;
            adaptive_default_instance.CreateDefault(out Local_Accumulator);
            var Node_ForEachPrependedWithIndex_Count = (System.Int32)0;
            using (var Enumerator = Input_In.GetEnumerator())
            {
                while (Enumerator.MoveNext())
                {
                    T1 _4f = Enumerator.Current;
                    T1 Element_In = _4f;
                    var Node_OperatorPlus = adaptive_default_instance.OperatorPlus(Element_In, Local_Accumulator);
                    Local_Accumulator = Node_OperatorPlus;
                    Node_ForEachPrependedWithIndex_Count++;
                }
            }
            return Local_Accumulator;
        }
    }
    #endregion static class
}
