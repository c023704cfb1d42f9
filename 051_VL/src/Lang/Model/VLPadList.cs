using System;
using System.Collections.Generic;
using System.Drawing;
using VL.Core;
using VL.Core.Collections;
using VL.Core.Model;

namespace VL.Lang.Model
{
    /// <summary>
    /// This list has two modes. You either sort this list by the x-position
    /// of the elements so that pins are created left to right when you add
    /// patches to your document.
    /// Or you don't sort this list, which is useful for CtorPins,
    /// because it makes a difference in which order they are called.
    /// </summary>
    public class VLPadList<T> : EditableIDList<T>, IComparer<T> where T : VLPad
    {
        public bool FSortByXPos;

        public VLPadList(string name, bool sortByXPos) : base(name)
        {
            FSortByXPos = sortByXPos;
        }

        protected override void OnAdded(T item)
        {
            base.OnAdded(item);

            item.Position.ValueChanged += Position_ValueChanged;

            // We only have to sort if the last element we added is larger than this one
            var other = base.Count > 1 ? base[base.Count - 2] : item;
            if (FSortByXPos && item.Position.Value.X < other.Position.Value.X)
                base.Sort(Compare);
        }

        protected override void OnRemoved(T item)
        {
            item.Position.ValueChanged -= Position_ValueChanged;

            base.OnRemoved(item);
        }

        void Position_ValueChanged(IViewableProperty<PointF> property, PointF newValue, PointF oldValue)
        {
            // Any move re-sorts the whole list, but only in x-sorted mode.
            if (FSortByXPos)
                base.Sort(Compare);
        }

        public int Compare(T a, T b)
        {
            // Differences are scaled by 1000 and rounded, so positions closer than 0.0005 count as
            // equal. For example, 10.0003 and 10.0 compare equal on x, and the order then falls to
            // y.
            var compareXpos = (int)Math.Round((double)((a.Position.Value.X - b.Position.Value.X) * 1000.0f));
            if (compareXpos != 0)
                return compareXpos;

            var compareYpos = (int)Math.Round((double)((a.Position.Value.Y - b.Position.Value.Y) * 1000.0f));
            return compareYpos;
        }
        
        /// <summary>
        /// Gets the index where the given pad is located.
        /// </summary>
        public int IndexOf(VLPad pad)
        {
            for (int i = 0; i < Count; i++)
                if (pad == this[i])
                    return i;

            return -1;
        }
    }
}
