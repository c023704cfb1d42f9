/*
 * Maps every element of Input_In through Selector_In into a Spread, then finds the largest mapped
 * value the same way Max does. FirstOrDefault, with the witness's default as fallback, gives the
 * seed, and the Ranges Max operation folds the remaining values into it. Building the Spread first
 * means the selector runs exactly once per element, and always before any comparison.
 */
#pragma warning disable

using VL.Core;
using VL.Lib.Basics;


namespace _VL_Collections_.Collections.Sequence
{
    #region static class
    public static partial class _Operations_
    {
        public static T1 Max_Selector<TWitness, T3, T2, T1>(T3 Input_In, System.Func<T2, T1> Selector_In)
        where TWitness : struct, _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorGreater<T1>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T1>
        where T3 : System.Collections.Generic.IEnumerable<T2>
        {
            TWitness adaptive_default_instance = default(TWitness);
            VL.Lib.Collections.SpreadBuilder<T1> Node_Spread_Builder;
            Node_Spread_Builder = new VL.Lib.Collections.SpreadBuilder<T1>(0);
            VL.Lib.Collections.Spread<T1> Node_ToSpread;
            using (var Enumerator = Input_In.GetEnumerator())
            {
                try
                {
                    var Node_ForEachPrependedWithIndex_Count = (System.Int32)0;
                    while (Enumerator.MoveNext())
                    {
                        T2 _21f = Enumerator.Current;
                        Node_Spread_Builder.Add(Selector_In(_21f));
                        Node_ForEachPrependedWithIndex_Count++;
                    }
                }
                finally
                {
                    // ToSpread sits in finally, so the builder becomes a Spread even if the
                    // selector or the enumerator throws. The exception still propagates, so the
                    // Spread is only used after the loop completes normally.
                    Node_ToSpread = Node_Spread_Builder.ToSpread();
                }
            }
            T1 Node_Output;
            adaptive_default_instance.CreateDefault(out Node_Output);
            var Node_FirstOrDefault = VL.Lib.Collections.EnumerableNodes.FirstOrDefault<T1, VL.Lib.Collections.Spread<T1>>(Node_ToSpread, Node_Output, out var Node_First);

            T1 Local_MaxValue = Node_First;
            // AsArray gives the foreach an array form of the FirstOrDefault output. As in Max,
            // meeting the seed again does not change a maximum.
            foreach (var _266 in VL.Core.CompilerServices.CollectionExtensions.AsArray<T1>(Node_FirstOrDefault))
            {
                T1 _268 = _266;
                var Node_Greater = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Max<TWitness, T1>(_268, Local_MaxValue);
                Local_MaxValue = Node_Greater;
            }
            return Local_MaxValue;
        }
    }
    #endregion static class
}
