/*
 * Turns an index and a count into a float ratio: the index is wrapped with ZMOD against the count,
 * then divided by Dec of the count.
 */
#pragma warning disable 109
namespace _CoreLibBasics_.Math.Ranges
{
    #region Usings
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Collections.Immutable;
    using global::System.Reactive;
    using VL.Core;
    using VL.Core.CompilerServices;
    using VL.Core.Diagnostics;
    using VL.Core.Reactive;
    using VL.Lang.PublicAPI;
    using global::VL.CoreLib;
    using global::VL.Lib.Collections;
    using global::VL.Lib.IO.Imaging;
    using global::VL.Lib.Mathematics;
    using global::VL.Lib.Primitive.TypeHelpers;
    #endregion
    
    [Serializable]
    [VL.Core.Element(TracingId = 23860U)]
    public static class _Operations_
    {
        public static float LinearIndexer(int Index_In, int Count_In)
        {
            int _Input = VL.Lib.Primitive.Integer32Extensions.ZMOD(Index_In, Count_In);
            float _Input_1 = (float) (_Input);
            int _Dec = VL.Lib.Primitive.Integer32Extensions.Dec(Count_In);
            float _Input_2 = (float) (_Dec);
            // The division is done in float, so a zero denominator yields infinity or NaN instead
            // of throwing.
            float _Delta = (float) (_Input_1) / _Input_2;
            return _Delta;
        }
    }
}
