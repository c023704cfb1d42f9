/*
 * Averages a sequence after mapping each element through Selector_In. Each mapped value is added
 * into an accumulator seeded with the witness's default, while a separate int counts the elements.
 * After the loop, the sum and the count, converted to float, go to the witness's
 * OperatorDivide_Scale. The TWitness struct supplies default creation, addition and the scaling
 * divide for T1, so the method serves any T1 the caller has a witness for.
 */
#pragma warning disable

using VL.Core;
using VL.Lib.Basics;


namespace _VL_Collections_.Collections.Sequence
{
    #region static class
    public static partial class _Operations_
    {
        public static T1 Average_Selector<TWitness, T3, T2, T1>(T3 Input_In, System.Func<T2, T1> Selector_In)
        where TWitness : struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T1>, _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorDivide_Scale<T1>, _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorPlus<T1>
        where T3 : System.Collections.Generic.IEnumerable<T2>
        {
            // default(TWitness) is the only witness instance used; every T1 operation in the
            // method goes through it.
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
                    T2 _17f = Enumerator.Current;
                    var Arg_4_In = _17f;
                    // The selector runs once per element, in enumeration order, and its result is
                    // the left operand of OperatorPlus with the running sum on the right.
                    var Node_SelectorFunction = Selector_In(Arg_4_In);
                    var Node_OperatorPlus = adaptive_default_instance.OperatorPlus(Node_SelectorFunction, Local_Array_Accumulator);
                    var Node_Add = Local_Count_Accumulator + Local_InitialValue;
                    Local_Array_Accumulator = Node_OperatorPlus;
                    Local_Count_Accumulator = Node_Add;
                    Node_Count++;
                }
            }
            // Example: selected values 1, 2 and 6 give a sum of 9 and a count of 3, so 3f is
            // passed. With an empty input the count stays 0, so 0f reaches the divide and the
            // result is whatever the witness returns for it.
            var Node_ToDouble = (float)Local_Count_Accumulator;
            Node_ArrayAverage = adaptive_default_instance.OperatorDivide_Scale(Local_Array_Accumulator, Node_ToDouble);
            return Node_ArrayAverage;
        }
    }
    #endregion static class
}
