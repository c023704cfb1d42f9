/*
 * Finds the largest element of Input_In by folding with the Ranges Max operation, which is backed
 * by the witness's OperatorGreater. FirstOrDefault is given the witness's default as a fallback
 * and supplies both the seed, in Node_First, and a sequence to walk. Each element of that sequence
 * is combined with the running value, and the final running value is returned.
 */
#pragma warning disable

using VL.Core;
using VL.Lib.Basics;


namespace _VL_Collections_.Collections.Sequence
{
    #region static class
    public static partial class _Operations_
    {
        public static T1 Max<TWitness, T2, T1>(T2 Input_In)
        where TWitness : struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T1>, _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorGreater<T1>
        where T2 : System.Collections.Generic.IEnumerable<T1>
        {
            TWitness adaptive_default_instance = default(TWitness);
            T1 FirstOrDefault_5f;
            adaptive_default_instance.CreateDefault(out FirstOrDefault_5f);
            var Node_FirstOrDefault = VL.Lib.Collections.EnumerableNodes.FirstOrDefault<T1, T2>(Input_In, FirstOrDefault_5f, out var Node_First);

            var Local_ArrayAccumulator = Node_First;
            var Node_ForEachPrependedWithIndex_Count = (System.Int32)0;
            using (var Enumerator = Node_FirstOrDefault.GetEnumerator())
            {
                while (Enumerator.MoveNext())
                {
                    T1 _8f = Enumerator.Current;
                    T1 Element_In = _8f;
                    // The element goes first and the running value second. If Max keeps the
                    // greater value, 3, 7, 5 seeded with 3 run 3, 7, 7, and the result is the same
                    // whether or not the walked sequence repeats the seed.
                    var Node_Greater = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Max<TWitness, T1>(Element_In, Local_ArrayAccumulator);
                    Local_ArrayAccumulator = Node_Greater;
                    Node_ForEachPrependedWithIndex_Count++;
                }
            }
            return Local_ArrayAccumulator;
        }
    }
    #endregion static class
}
