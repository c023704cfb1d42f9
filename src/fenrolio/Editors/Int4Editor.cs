/*
 * Exposes an Int4 to the shared multi-component editor as four int components, yielded from the
 * value in X, Y, Z, W order and rebuilt from the edited components in that same order.
 */
using System.Collections.Generic;
using System.Linq;

using VL.Lang.View;
using VL.Lang;

using Stride.Core.Mathematics;

namespace VL.HDE.PatchEditor.Editors
{
    /// <summary>
    /// Edits a Int4 as 4 int components (X, Y, Z, W), like QuaternionEditor.
    /// </summary>
    internal sealed class Int4Editor : MultiComponentEditor<Int4, int>
    {
        public Int4Editor(CanvasView canvasView, View parentView, Int4 value, UserInputPurpose purpose = default) : base(canvasView, parentView, typeof(Int4), typeof(int), value, purpose)
        {
            ValueUpdated();
        }

        protected override IEnumerable<int> GetComponents()
        {
            yield return Value.X;
            yield return Value.Y;
            yield return Value.Z;
            yield return Value.W;
        }

        public override int ComponentCount => 4;

        protected override Int4 CreateValueFromComponents(IEnumerable<int> components)
        {
            // The array is read positionally as X, Y, Z, W, so it must follow GetComponents' order
            // and hold four values.
            return new Int4(components.ToArray());
        }
    }
}
