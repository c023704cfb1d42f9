/*
 * Edits integer values of any integer type through a slider or typed text, and always holds the
 * value as a long. The constructor reads the type's MinValue and MaxValue constants as hard
 * limits; ulong is capped at long.MaxValue. Dragging calls ApplyDelta, which clamps first to the
 * Minimum and Maximum properties and then to the type range. Typed text goes through TakeValue.
 * The PropertyAttribute defaults are what InspektorView falls back to when a pad has no setting.
 */
using System;

using VL.Core;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.Lang;
using VL.Lang.PublicAPI;
using VL.Lang.Symbols;
using VL.Lang.View;
using FENROLIO.Utils.VMath;

namespace VL.HDE.PatchEditor.Editors
{
    public class IntEditor : ScrollingValueEditor<long>
    {
        public IntEditor(CanvasView canvasView, View parentView, Type type, object value)
            : base(canvasView, parentView, type, value, UserInputPurpose.Integer)
        {
            // ulong.MaxValue cannot fit in a long, and Convert.ChangeType would throw an
            // OverflowException, so this case uses fixed limits.
            if (type != typeof (ulong))
            {
                TypeMin = GetMinMaxValue(type, "MinValue");
                TypeMax = GetMinMaxValue(type, "MaxValue");
            }
            else
            {
                TypeMin = 0;
                TypeMax = long.MaxValue;
            }
        }

        private static long GetMinMaxValue(Type type, string fieldName)
        {
            // Reads the public constant field by reflection and widens it to long; for int,
            // "MinValue" gives -2147483648.
            return (long)Convert.ChangeType(type.GetField(fieldName).GetRawConstantValue(), typeof(long));
        }

        [PropertyAttribute(Default = "")]
        public string Unit { get; set; }

        [PropertyAttribute(Default = -9999)]
        public int Minimum { get; set; } = -9999;

        [PropertyAttribute(Default = 9999)]
        public int Maximum { get; set; } = 9999;

        [PropertyAttribute(Default = 1)]
        public int StepSize { get; set; } = 1;

        /// <summary>
        /// These are the limits of the edited CLR type, applied after the user range in ApplyDelta.
        /// </summary>
        private readonly long TypeMin;
        private readonly long TypeMax;

        private long FInternalValue;
        
        public override long InternalValue
        {
            get { return FInternalValue; }
        }

        protected override bool SetInternalValue(object externalValue)
        {
            var internalValue = Values.Convert<long>(externalValue, Scope);

            // Returns true only on a real change, so callers can skip notifications when nothing
            // changed.
            if (internalValue != FInternalValue)
            {
                FInternalValue = internalValue;
                return true;
            }
            return false;
        }


        protected override float SliderPosition(float sliderMax)
        {
            // Maps Minimum..Maximum onto 0..sliderMax and clamps the result. With the range
            // -9999..9999, a value of 0 and a sliderMax of 100, the position is 50.
            return (float)VMath.Map(InternalValue, Minimum, Maximum, 0, sliderMax, TMapMode.Clamp);
        }

        protected override void ApplyDelta(float delta, float stepFactor)
        {
            var newValue = InternalValue;
            // The product is truncated toward zero, so 2.7 becomes 2 and -0.5 becomes 0, which
            // means no change.
            newValue += (int)(delta * stepFactor);
            newValue = VMath.Clamp(newValue, (long)Minimum, (long)Maximum);
            // For a byte editor with Minimum -9999, an input of -5 passes the first clamp and then
            // becomes 0 here.
            newValue = VMath.Clamp(newValue, TypeMin, TypeMax);

            if (SetValue(newValue))
                // update Value and call callbacks
                OnValueChanged(false, false);
        }

        protected override void TakeValue(string x)
        {
            int result;
            // Text is parsed as an int, so typed values are limited to the int range even for long
            // types.
            if (UserInputParsing.TryParseInt(x, out result))
            {
                Value = result;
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
            // The unit is appended with no separator, so 5 with unit "px" shows "5px".
            return ValueAsString() + Unit;
        }
    }
}
