/*
 * Pairs a value with a From–To range of doubles; Split hands out all three fields at once to
 * callers that take them as separate outputs.
 */
using SkiaSharp;
using Stride.Core.Mathematics;
using VL.Lib.Graphics.Drawing;
using VL.Lib.IO.Notifications;
using VL.PatchEditor.Utils;
using VL.Skia;

namespace VL.HDE
{
    public class TimedValue<T>
    {
        public double From, To;
        public T Value;

        public TimedValue(double from, double to, T value)
        {
            From = from;
            To = to;
            Value = value;
        }

        public void Split(out double from, out double to, out T value)
        {
            from = From;
            to = To;
            value = Value;
        }
    }
}
