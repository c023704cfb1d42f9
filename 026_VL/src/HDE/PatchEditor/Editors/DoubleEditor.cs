/*
 * Adapts the shared real-number editor to double values. Conversion to and from double is the
 * identity, so only parsing is specific: text goes through UserInputParsing.TryParseDouble.
 */
using VL.Lang;
using VL.Lang.View;

namespace VL.HDE.PatchEditor.Editors
{
    internal class DoubleEditor: RealEditor<double>
    {
        public DoubleEditor(CanvasView canvasView, View parentView, double value)
            : base(canvasView, parentView, value)
        {
        }

        /// <summary>
        /// Identity conversion, so a double coming back from the base editor is used unchanged.
        /// </summary>
        protected override double FromDouble(double value)
        {
            return value;
        }

        protected override double ToDouble(double value)
        {
            return value;
        }

        protected override bool TryParse(string x, out double value)
        {
            return UserInputParsing.TryParseDouble(x, out value);
        }
    }
}
