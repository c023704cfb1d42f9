/*
 * Finds the smallest element of Input_In by folding with the Ranges Min operation, which is backed
 * by the witness's OperatorLess. FirstOrDefault, with the witness's default as fallback, supplies
 * the seed in Node_First and a sequence to walk. Each element of that sequence is combined with
 * the running value, and the final running value is returned.
 */
#pragma warning disable

using VL.Core;
using VL.Lib.Basics;


namespace _VL_Collections_.Collections.Sequence
{
    #region static class
    public static partial class _Operations_
    {
        public static T1 Min<TWitness, T2, T1>(T2 Input_In)
        where TWitness : struct, _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorLess<T1>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T1>
        where T2 : System.Collections.Generic.IEnumerable<T1>
        {
            TWitness adaptive_default_instance = default(TWitness);
            T1 FirstOrDefault_81f;
            adaptive_default_instance.CreateDefault(out FirstOrDefault_81f);
            var Node_FirstOrDefault = VL.Lib.Collections.EnumerableNodes.FirstOrDefault<T1, T2>(Input_In, FirstOrDefault_81f, out var Node_First);

            var Local_ArrayAccumulator = Node_First;
            var Node_ForEachPrependedWithIndex_Count = (System.Int32)0;
            using (var Enumerator = Node_FirstOrDefault.GetEnumerator())
            {
                while (Enumerator.MoveNext())
                {
                    T1 _68f = Enumerator.Current;
                    T1 Element_In = _68f;
                    // The element goes first and the running value second. If Min keeps the lesser
                    // value, 4, 2, 9 seeded with 4 run 4, 2, 2; repeating the seed would not
                    // change the result.
                    var Node_Greater = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Min<TWitness, T1>(Element_In, Local_ArrayAccumulator);
                    Local_ArrayAccumulator = Node_Greater;
                    Node_ForEachPrependedWithIndex_Count++;
                }
            }
            return Local_ArrayAccumulator;
        }
    }
    #endregion static class
}
