using System;
using System.Collections.Generic;
using VL.Core;
using VL.Lib.Collections;

namespace _VL_Collections_.Collections.Spread
{
    /// <summary>
    /// The last Frame Count inputs, the newest first: Insert adds the input in front, the oldest drop
    /// out; Reset empties the queue first.
    /// </summary>
    public sealed class Queue_P<T>
    {
        readonly List<T> items = new List<T>();
        Spread<T> output = Spread<T>.Empty;

        public static Queue_P<T> Create(NodeContext Node_Context) => new Queue_P<T>();

        public static Queue_P<T> CreateDefault() => new Queue_P<T>();

        public Queue_P<T> Update(T Input, int Frame_Count, bool Reset, bool Insert, out Spread<T> Output)
        {
            var changed = false;
            if (Reset && items.Count > 0)
            {
                items.Clear();
                changed = true;
            }
            if (Insert)
            {
                items.Insert(0, Input);
                changed = true;
            }
            var max = Math.Max(0, Frame_Count);
            if (items.Count > max)
            {
                items.RemoveRange(max, items.Count - max);
                changed = true;
            }
            if (changed)
                output = items.ToSpread();
            Output = output;
            return this;
        }
    }
}
