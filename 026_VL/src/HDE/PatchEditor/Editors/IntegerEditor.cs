/*
 * Shares number editing across the integer types. The base does all arithmetic in long and relies
 * on each subclass to widen its value with ToLong and to narrow it back with FromLong, which
 * limits the result to the type's range. Minimum, Maximum and StepSize bound every slider and step
 * change, and the property attributes carry the same defaults as the initializers. Apart from
 * that, the subclasses only supply parsing and conversion from double.
 */
using System;
using System.Drawing;
using VL.Core;
using VL.Core.Viewer.GraphicalEditor;
using VL.Lang;
using VL.Lang.View;

namespace VL.HDE.PatchEditor.Editors
{
    internal abstract class IntegerEditor<TValue> : ScrollingValueEditor<TValue>
    {
        public IntegerEditor(CanvasView canvasView, View parentView, TValue value)
            : base(canvasView, parentView, typeof(TValue), value, UserInputPurpose.NumberInput)
        {
        }

        [Property(Default = "")]
        public string Unit { get; set; }

        /// <summary>
        /// Defaults to -99999 whatever TValue is, so for unsigned or narrow types it is FromLong
        /// that keeps results within the type.
        /// </summary>
        [Property(Default = -99999)]
        public int Minimum { get; set; } = -99999;

        [Property(Default = 99999)]
        public int Maximum { get; set; } = 99999;

        [Property(Default = 1)]
        public int StepSize { get; set; } = 1;

        protected override TValue GetValueForSlider(PointF cursorPos, int pixelsMoved)
        {
            // The slider length is split into range / StepSize steps using integer division; for
            // example, Minimum 0, Maximum 100 and StepSize 5 give 20 steps.
            var numSteps = (Maximum - Minimum) / StepSize;

            int steps;
            if (SliderDirection == SliderDirectionEnum.Horizontal)
            {
                // Continuing the example, a Width of 200 makes each step 10 pixels wide, so moving
                // 23 pixels rounds to 2 steps and adds 10 to the value.
                var stepWidth = Width / (float)numSteps;
                steps = (int)Math.Round(pixelsMoved / stepWidth);
            }
            else
            {
                var stepWidth = Height / (float)numSteps;
                steps = (int)Math.Round(pixelsMoved / stepWidth);
            }

            // Mapping a range onto itself with Clamp only clamps, so the result stays between
            // Minimum and Maximum before FromLong narrows it.
            return FromLong((long)Math.Round(VLMath.Map(ToLong(Value) + (float)(steps * StepSize), Minimum, Maximum, Minimum, Maximum, MapMode.Clamp)));
        }

        protected override float SliderPosition(float sliderMax)
        {
            // For example, Minimum 0, Maximum 100, Value 25 and sliderMax 80 give 20; values
            // outside the range are clamped to the ends.
            return VLMath.Map(ToLong(Value), Minimum, Maximum, 0, sliderMax, MapMode.Clamp);
        }

        protected override TValue ApplyDelta(TValue value, int steps, float modifier)
        {
            var sum = ToLong(value);
            // The modifier is truncated to an int before multiplying, so 2.7 counts as 2 and any
            // modifier between -1 and 1 gives no change.
            sum = sum + steps * StepSize * (int)modifier;
            // Clamping to Minimum and Maximum happens in long, and FromLong then limits the result
            // to the type. For example, a byte at 3 stepped by -5 gives -2, which is inside the
            // default Minimum, and FromLong turns it into 0.
            sum = VLMath.Clamp(sum, Minimum, Maximum);
            return FromLong(sum);
        }

        protected override string GetCaption()
        {
            // Concatenating a null Unit adds nothing, so the caption is then just the value text.
            return ValueAsString() + Unit;
        }

        protected override int UnitStringLength => string.IsNullOrEmpty(Unit) ? 0 : Unit.Length;

        protected abstract long ToLong(TValue value);

        protected abstract TValue FromLong(long value);
    }

    internal class ByteEditor : IntegerEditor<byte>
    {
        public ByteEditor(CanvasView canvasView, View parentView, byte value)
            : base(canvasView, parentView, value)
        {
        }

        protected override byte FromDouble(double x)
        {
            // Convert.ToByte rounds to the nearest integer, with halves going to the even
            // neighbor, and throws OverflowException outside 0 to 255. The other FromDouble
            // overrides behave the same way for their own types.
            return Convert.ToByte(x);
        }

        protected override byte FromLong(long value)
        {
            // The widened value is clamped to the byte range before the cast, so 300 becomes 255
            // and -2 becomes 0.
            return (byte)VLMath.Clamp(value, byte.MinValue, byte.MaxValue);
        }

        protected override bool TryParse(string x, out byte value)
        {
            return UserInputParsing.TryParseByte(x, out value);
        }

        protected override long ToLong(byte value)
        {
            return value;
        }
    }

    internal class SByteEditor : IntegerEditor<sbyte>
    {
        public SByteEditor(CanvasView canvasView, View parentView, sbyte value)
            : base(canvasView, parentView, value)
        {
        }

        protected override sbyte FromDouble(double x)
        {
            return Convert.ToSByte(x);
        }

        protected override sbyte FromLong(long value)
        {
            return (sbyte)VLMath.Clamp(value, sbyte.MinValue, sbyte.MaxValue);
        }

        protected override bool TryParse(string x, out sbyte value)
        {
            return UserInputParsing.TryParseSByte(x, out value);
        }

        protected override long ToLong(sbyte value)
        {
            return value;
        }
    }

    internal class ShortEditor : IntegerEditor<short>
    {
        public ShortEditor(CanvasView canvasView, View parentView, short value)
            : base(canvasView, parentView, value)
        {
        }

        protected override short FromDouble(double x)
        {
            return Convert.ToInt16(x);
        }

        protected override short FromLong(long value)
        {
            return (short)VLMath.Clamp(value, short.MinValue, short.MaxValue);
        }

        protected override bool TryParse(string x, out short value)
        {
            return UserInputParsing.TryParseShort(x, out value);
        }

        protected override long ToLong(short value)
        {
            return value;
        }
    }

    internal class UShortEditor : IntegerEditor<ushort>
    {
        public UShortEditor(CanvasView canvasView, View parentView, ushort value)
            : base(canvasView, parentView, value)
        {
        }

        protected override ushort FromDouble(double x)
        {
            return Convert.ToUInt16(x);
        }

        protected override ushort FromLong(long value)
        {
            return (ushort)VLMath.Clamp(value, ushort.MinValue, ushort.MaxValue);
        }

        protected override bool TryParse(string x, out ushort value)
        {
            return UserInputParsing.TryParseUShort(x, out value);
        }

        protected override long ToLong(ushort value)
        {
            return value;
        }
    }

    internal class IntEditor : IntegerEditor<int>
    {
        public IntEditor(CanvasView canvasView, View parentView, int value)
            : base(canvasView, parentView, value)
        {
        }

        protected override int FromDouble(double v)
        {
            return Convert.ToInt32(v);
        }

        protected override int FromLong(long value)
        {
            return (int)VLMath.Clamp(value, int.MinValue, int.MaxValue);
        }

        protected override long ToLong(int value)
        {
            return value;
        }

        protected override bool TryParse(string x, out int value)
        {
            return UserInputParsing.TryParseInt(x, out value);
        }
    }

    internal class UIntEditor : IntegerEditor<uint>
    {
        public UIntEditor(CanvasView canvasView, View parentView, uint value)
            : base(canvasView, parentView, value)
        {
        }

        protected override uint FromDouble(double v)
        {
            return Convert.ToUInt32(v);
        }

        protected override uint FromLong(long value)
        {
            return (uint)VLMath.Clamp(value, uint.MinValue, uint.MaxValue);
        }

        protected override long ToLong(uint value)
        {
            return value;
        }

        protected override bool TryParse(string x, out uint value)
        {
            return UserInputParsing.TryParseUInt(x, out value);
        }
    }

    internal class LongEditor : IntegerEditor<long>
    {
        public LongEditor(CanvasView canvasView, View parentView, long value)
            : base(canvasView, parentView, value)
        {
        }

        protected override long FromDouble(double v)
        {
            return Convert.ToInt64(v);
        }

        protected override long FromLong(long value)
        {
            // long is the working type itself, so no clamping is needed.
            return value;
        }

        protected override long ToLong(long value)
        {
            return value;
        }

        protected override bool TryParse(string x, out long value)
        {
            return UserInputParsing.TryParseLong(x, out value);
        }
    }

    internal class ULongEditor : IntegerEditor<ulong>
    {
        public ULongEditor(CanvasView canvasView, View parentView, ulong value)
            : base(canvasView, parentView, value)
        {
        }

        protected override ulong FromDouble(double v)
        {
            return Convert.ToUInt64(v);
        }

        protected override ulong FromLong(long value)
        {
            // No upper clamp is needed because a long never exceeds ulong's range; only negative
            // values are raised to 0.
            return (ulong)Math.Max(value, 0L);
        }

        protected override long ToLong(ulong value)
        {
            return (long)value;
        }

        protected override bool TryParse(string x, out ulong value)
        {
            return UserInputParsing.TryParseULong(x, out value);
        }
    }
}
