using System;
using System.Drawing;
using System.Globalization;

using VL.Core;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.Lang;
using VL.Lang.PublicAPI;
using VL.Lang.Symbols;
using VL.Lang.View;

namespace VL.HDE.PatchEditor.Editors
{
    /// <summary>
    /// Slider editor for decimal numbers (float, double), computed in double and narrowed back by FromDouble.
    /// </summary>
    internal abstract class RealEditor<TValue> : ScrollingValueEditor<TValue>
    {
        public RealEditor(CanvasView canvasView, View parentView, TValue value) : 
            base(canvasView, parentView, typeof(TValue), value, UserInputPurpose.Float)
        {
        }

        [PropertyAttribute(Default = "")]
        public string Unit { get; set; }

        [PropertyAttribute(Default = -9999.0f)]
        public float Minimum { get; set; } = -9999;

        [PropertyAttribute(Default = 9999.0f)]
        public float Maximum { get; set; } = 9999;

        [PropertyAttribute(Default = 0.01f)]
        public float StepSize { get; set; } = 0.01f;

        [PropertyAttribute(Default = 2)]
        public int Precision { get; set; } = 2;

        protected abstract double ToDouble(TValue value);

        /// <summary>
        /// Computed from Value on every read, so it is never out of sync with it.
        /// </summary>
        double InternalValue => ToDouble(Value);

        protected override float SliderPosition(float sliderMax)
        {
            // With the range 0..10, a value of 2.5 and a sliderMax of 100, the position is 25.
            return VLMath.Map((float)InternalValue, Minimum, Maximum, 0, sliderMax, MapMode.Clamp);
        }

        protected override TValue GetValueForSlider(PointF cursorPos, int pixelsMoved)
        {
            // The slider's length spans Minimum..Maximum.
            var length = SliderDirection == SliderDirectionEnum.Horizontal ? Width : Height;
            // The full slider length spans the whole range, so 20 pixels on a 100-pixel slider
            // over 0..10 moves the value by 2. A zero length gives no change.
            var delta = length > 0 ? pixelsMoved / (double)length * (Maximum - Minimum) : 0;
            return FromDouble(VLMath.Clamp(InternalValue + delta, Minimum, Maximum));
        }

        protected override string ValueAsString()
        {
            // Uses fixed decimals and the invariant culture, so with Precision 2, 3.14159 shows as
            // "3.14" with a dot.
            return InternalValue.ToString("F" + Precision, CultureInfo.InvariantCulture);
        }

        protected override TValue ApplyDelta(TValue value, int delta, float stepFactor)
        {
            var newValue = ToDouble(value);
            
            var step = stepFactor / 100d;
            
            newValue += delta * step;
            // Snaps to the step grid. With a stepFactor of 1, the step is 0.01; 0.123 plus 2 steps
            // gives 0.143, which snaps to 0.14.
            newValue = Math.Round(newValue / step) * step;
            newValue = VLMath.Clamp(newValue, Minimum, Maximum);

            return FromDouble(newValue);
        }

        protected override string GetCaption()
        {
            return ValueAsString() + Unit;
        }

        /// <summary>
        /// A null or empty unit counts as zero characters.
        /// </summary>
        protected override int UnitStringLength => string.IsNullOrEmpty(Unit) ? 0 : Unit.Length;
    }
}
