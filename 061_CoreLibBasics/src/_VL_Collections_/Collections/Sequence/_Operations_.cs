/*
 * Carries the attributes of the shared Sequence operations class together with its Average method.
 * Average sums the elements with the witness's OperatorPlus, starting from the witness's default,
 * and counts them in an int. It then hands the sum and the count, converted to float, to
 * OperatorDivide_Scale. It follows the same steps as Average_Selector, except that each element is
 * added directly.
 */
#pragma warning disable

using VL.Core;
using VL.Lib.Basics;


namespace _VL_Collections_.Collections.Sequence
{
    #region static class
    [System.Serializable]
    [VL.Core.ElementAttribute(TracingId = 83089)]
    public static partial class _Operations_
    {
        public static T1 Average<TWitness, T2, T1>(T2 Input_In)
        where TWitness : struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T1>, _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorDivide_Scale<T1>, _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorPlus<T1>
        where T2 : System.Collections.Generic.IEnumerable<T1>
        {
            TWitness adaptive_default_instance = default(TWitness);
            T1 defaultValue;
            adaptive_default_instance.CreateDefault(out defaultValue);
            var Local_InitialValue = 1;
            var Local_Array_Accumulator = defaultValue;
            var Node_Count = (System.Int32)0;
            var Local_Count_Accumulator = (System.Int32)0;
            var Node_ArrayAverage = (T1)default;
            using (var Enumerator = Input_In.GetEnumerator())
            {
                while (Enumerator.MoveNext())
                {
                    T1 _10f = Enumerator.Current;
                    var Arg_1_In = _10f;
                    // The element is the left operand and the running sum the right.
                    var Node_OperatorPlus = adaptive_default_instance.OperatorPlus(Arg_1_In, Local_Array_Accumulator);
                    var Node_Add = Local_Count_Accumulator + Local_InitialValue;
                    Local_Array_Accumulator = Node_OperatorPlus;
                    Local_Count_Accumulator = Node_Add;
                    Node_Count++;
                }
            }
            // Example: 2, 4 and 6 give a sum of 12 and 3f as the count. With no elements the count
            // is 0f, and the result is whatever the witness's divide returns for it.
            var Node_ToDouble = (float)Local_Count_Accumulator;
            Node_ArrayAverage = adaptive_default_instance.OperatorDivide_Scale(Local_Array_Accumulator, Node_ToDouble);
            return Node_ArrayAverage;
        }
    }
    #endregion static class
}
