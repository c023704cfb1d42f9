using System;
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
    /// Slider editor for decimal numbers held as double.
    /// </summary>
    internal class RealEditor : ScrollingValueEditor<double>
    {
        public RealEditor(CanvasView canvasView, View parentView, Type type, object value) : 
            base(canvasView, parentView, type, value, UserInputPurpose.Float)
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

        private double FInternalValue;
        
        public override double InternalValue
        {
            get { return FInternalValue; }
        }
        
        protected override bool SetInternalValue(object externalValue)
        {
            var internalValue = Values.Convert<double>(externalValue, Scope);

            if (internalValue != FInternalValue)
            {
                FInternalValue = internalValue;
                return true;
            }
            return false;
        }
        
        protected override float SliderPosition(float sliderMax)
        {
            return (float)VMath.Map(InternalValue, Minimum, Maximum, 0, sliderMax, TMapMode.Clamp);
        }

        protected override string ValueAsString()
        {
            // Invariant culture always gives a '.' separator. With Precision 2, the value 1.5
            // prints as "1.50".
            return InternalValue.ToString("F" + Precision, CultureInfo.InvariantCulture);
        }

        protected override void ApplyDelta(float delta, float stepFactor)
        {
            var newValue = InternalValue;
            
            // The step is a hundredth of the factor, and the result is snapped to multiples of it.
            // A factor of 1 with delta 3 adds 0.03 and rounds to the nearest 0.01.
            stepFactor /= 100;
            
            newValue += delta * stepFactor;
            newValue = Math.Round(newValue / stepFactor) * stepFactor;
            // Clamped only to Minimum and Maximum, with no type range as in IntEditor.
            newValue = (float)VMath.Clamp(newValue, Minimum, Maximum);

            if (SetValue(newValue))
                // update Value and call callbacks
                OnValueChanged(false, false);
        }

        protected override void TakeValue(string x)
        {
            float floatValue;
            // Typed input is parsed as float before being stored.
            if (UserInputParsing.TryParseFloat(x, out floatValue))
            {
                Value = floatValue;
                OnValueChanged(true, false);
            }
            else
            {
                OnValueDiscarded();
            }
            base.TakeValue(x);
        }

        protected override string GetCaption()
        {
            return ValueAsString() + Unit;
        }
    }
}
