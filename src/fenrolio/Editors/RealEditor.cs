using System;
using System.Drawing;
using System.Globalization;
using VL.Core;
using VL.Lang;
using VL.Lang.View;

namespace VL.HDE.PatchEditor.Editors
{
    /// <summary>
    /// Shared logic of the decimal editors (float, double): arithmetic runs in double and is narrowed back by
    /// FromDouble. The counterpart of IntegerEditor; Unit, range, step size and precision as in the 0.94 RealEditor.
    /// </summary>
    internal abstract class RealEditor<TValue> : ScrollingValueEditor<TValue>
    {
        public RealEditor(CanvasView canvasView, View parentView, TValue value)
            : base(canvasView, parentView, typeof(TValue), value, UserInputPurpose.Float)
        {
        }

        [Property(Default = "")]
        public string Unit { get; set; }

        [Property(Default = -9999.0f)]
        public float Minimum { get; set; } = -9999;

        [Property(Default = 9999.0f)]
        public float Maximum { get; set; } = 9999;

        [Property(Default = 0.01f)]
        public float StepSize { get; set; } = 0.01f;

        [Property(Default = 2)]
        public int Precision { get; set; } = 2;

        protected abstract double ToDouble(TValue value);

        protected override TValue GetValueForSlider(PointF cursorPos, int pixelsMoved)
        {
            var length = SliderDirection == SliderDirectionEnum.Horizontal ? Width : Height;
            var delta = length > 0 ? pixelsMoved / (double)length * (Maximum - Minimum) : 0;
            return FromDouble(VLMath.Clamp(Snap(ToDouble(Value) + delta, StepSize), Minimum, Maximum));
        }

        protected override float SliderPosition(float sliderMax)
        {
            return VLMath.Map((float)ToDouble(Value), Minimum, Maximum, 0, sliderMax, MapMode.Clamp);
        }

        protected override TValue ApplyDelta(TValue value, int steps, float modifier)
        {
            // Steps of StepSize scaled by the modifier; the result is snapped to multiples of that step.
            var step = StepSize * modifier;
            var newValue = Snap(ToDouble(value) + steps * step, step);
            return FromDouble(VLMath.Clamp(newValue, Minimum, Maximum));
        }

        static double Snap(double value, double step) => step > 0 ? Math.Round(value / step) * step : value;

        protected override string ValueAsString()
        {
            // Invariant culture gives a '.' separator; with Precision 2 the value 1.5 prints as "1.50".
            return ToDouble(Value).ToString("F" + Precision, CultureInfo.InvariantCulture);
        }

        protected override string GetCaption()
        {
            return ValueAsString() + Unit;
        }

        protected override int UnitStringLength => string.IsNullOrEmpty(Unit) ? 0 : Unit.Length;
    }
}
