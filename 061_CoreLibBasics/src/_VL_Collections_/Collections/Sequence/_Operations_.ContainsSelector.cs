/*
 * Scans Input_In and returns true as soon as a mapped element equals a key, using the witness's
 * OperatorEquals. The key is computed once, before the loop, by applying Selector_In to Value_In.
 * Each element is mapped by the function that the witness's CreateDefault yields for Func<T2, T1>,
 * fetched anew on every pass. Node_Output holds the latest comparison, so it ends false when
 * nothing matches or the input is empty.
 */
#pragma warning disable

using VL.Core;
using VL.Lib.Basics;


namespace _VL_Collections_.Collections.Sequence
{
    #region static class
    public static partial class _Operations_
    {
        public static System.Boolean Contains_Selector<TWitness, T4, T2, T3, T1>(T4 Input_In, T3 Value_In, System.Func<T3, T1> Selector_In)
        where TWitness : struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<System.Func<T2, T1>>, _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorEquals<T1>
        where T4 : System.Collections.Generic.IEnumerable<T2>
        {
            TWitness adaptive_default_instance = default(TWitness);
            var Node_Function = Selector_In(Value_In);
            var Node_Output = (System.Boolean)false;
            var Node_ForEachPrependedWithIndex_Count = (System.Int32)0;
            using (var Enumerator = Input_In.GetEnumerator())
            {
                while (Enumerator.MoveNext())
                {
                    T2 _14f = Enumerator.Current;
                    T2 _13f = _14f;
                    System.Func<T2, T1> _17f;
                    adaptive_default_instance.CreateDefault(out _17f);
                    var Node_Execute = _17f(_13f);
                    var Node_Equals = adaptive_default_instance.OperatorEquals(Node_Execute, Node_Function);
                    // Assigning before the break makes the returned value the outcome of the last
                    // comparison made.
                    Node_Output = Node_Equals;
                    if (Node_Equals)
                    {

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
