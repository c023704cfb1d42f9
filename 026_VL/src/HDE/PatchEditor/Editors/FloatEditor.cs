/*
 * Adapts the shared real-number editor to float values, handing the base class doubles and
 * narrowing its results back to float. Text input is parsed with UserInputParsing.TryParseFloat.
 */
using System;
using VL.Lang;
using VL.Lang.View;

namespace VL.HDE.PatchEditor.Editors
{
    internal class FloatEditor : RealEditor<float>
    {
        public FloatEditor(CanvasView canvasView, View parentView, float value)
            : base(canvasView, parentView, value)
        {
        }

        /// <summary>
        /// Narrows to the nearest float, so precision can be lost; for example 0.1 comes back as
        /// the float closest to it, not exactly 0.1.
        /// </summary>
        protected override float FromDouble(double value)
        {
            return Convert.ToSingle(value);
        }

        /// <summary>
        /// Widening float to double is exact, so nothing is lost going into the base editor.
        /// </summary>
        protected override double ToDouble(float value)
        {
            return value;
        }

        protected override bool TryParse(string x, out float value)
        {
            return UserInputParsing.TryParseFloat(x, out value);
        }
    }
}
