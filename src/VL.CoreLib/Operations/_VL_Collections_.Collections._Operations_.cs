namespace _VL_Collections_.Collections
{
    using global::System.Collections.Generic;

    [global::System.Serializable]
    [VL.Core.ElementAttribute(TracingId = 23860u)]
    public static partial class _Operations_
    {
        /// <summary>
        /// Finds, in keyframes sorted by key, the two that bracket the key and blends their values
        /// (the first or last value outside the keys). Found is false for no keyframes; Found Key
        /// is the key of the left one.
        /// </summary>
        public static T BinarySearch_KeyValuePair_Lerp<TWitness, TSpread, T>(TSpread Input_In, float Key_In, out float Found_Key_Out, out T Left_Value_Out, out T Right_Value_Out, out float Left_Key_Out, out float Right_Key_Out, out int Left_Index_Out, out int Right_Index_Out, out bool Found_Out)
            where TWitness : struct, global::_CoreLibBasics_.Math.Adaptive.IAdaptiveLerp<T>
            where TSpread : IReadOnlyList<KeyValuePair<float, T>>
        {
            var count = Input_In?.Count ?? 0;
            if (count == 0)
            {
                Found_Key_Out = Left_Key_Out = Right_Key_Out = 0f;
                Left_Value_Out = Right_Value_Out = default(T);
                Left_Index_Out = Right_Index_Out = -1;
                Found_Out = false;
                return default(T);
            }
            // The last keyframe whose key is not above the key.
            int lo = 0, hi = count - 1, left = -1;
            while (lo <= hi)
            {
                var mid = (lo + hi) / 2;
                if (Input_In[mid].Key <= Key_In) { left = mid; lo = mid + 1; }
                else hi = mid - 1;
            }
            var leftIndex = global::System.Math.Max(left, 0);
            var rightIndex = global::System.Math.Min(left + 1, count - 1);
            var l = Input_In[leftIndex];
            var r = Input_In[rightIndex];
            var span = r.Key - l.Key;
            var amount = span > 0f ? global::System.Math.Max(0f, global::System.Math.Min(1f, (Key_In - l.Key) / span)) : 0f;
            Found_Key_Out = l.Key;
            Left_Value_Out = l.Value;
            Right_Value_Out = r.Value;
            Left_Key_Out = l.Key;
            Right_Key_Out = r.Key;
            Left_Index_Out = leftIndex;
            Right_Index_Out = rightIndex;
            Found_Out = true;
            return default(TWitness).Lerp(l.Value, r.Value, amount);
        }
    }
}
