/*
 * Maps every element of Input_In through Selector_In into a Spread, then finds the smallest mapped
 * value the same way Min does. FirstOrDefault, with the witness's default as fallback, gives the
 * seed, and the Ranges Min operation folds the remaining values into it. Collecting the values
 * first runs the selector exactly once per element, before any comparison.
 */
#pragma warning disable

using VL.Core;
using VL.Lib.Basics;


namespace _VL_Collections_.Collections.Sequence
{
    #region static class
    public static partial class _Operations_
    {
        public static T1 Min_Selector<TWitness, T3, T2, T1>(T3 Input_In, System.Func<T2, T1> Selector_In)
        where TWitness : struct, _CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorLess<T1>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T1>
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
                        T2 _7f = Enumerator.Current;
                        Node_Spread_Builder.Add(Selector_In(_7f));
                        Node_ForEachPrependedWithIndex_Count++;
                    }
                }
                finally
                {
                    // In finally, so the builder is converted even if the selector or the
                    // enumerator throws. The exception still propagates, so the Spread is only
                    // used on normal completion.
                    Node_ToSpread = Node_Spread_Builder.ToSpread();
                }
            }
            T1 defaultValue;
            adaptive_default_instance.CreateDefault(out defaultValue);
            var Node_FirstOrDefault = VL.Lib.Collections.EnumerableNodes.FirstOrDefault<T1, VL.Lib.Collections.Spread<T1>>(Node_ToSpread, defaultValue, out var Node_First);

            T1 Local_MinValue = Node_First;
            foreach (var _66 in VL.Core.CompilerServices.CollectionExtensions.AsArray<T1>(Node_FirstOrDefault))
            {
                T1 _68 = _66;
                // Despite its name, Node_Greater holds the Ranges Min result. Meeting the seed a
                // second time leaves a minimum unchanged.
                var Node_Greater = _CoreLibBasics_.Math.Ranges.Generic.Advanced._Operations_.Min<TWitness, T1>(_68, Local_MinValue);
                Local_MinValue = Node_Greater;
            }
            return Local_MinValue;
        }
    }
    #endregion static class
}
