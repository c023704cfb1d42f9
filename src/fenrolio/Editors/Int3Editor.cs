/*
 * Exposes an Int3 to the shared multi-component editor as three int components, yielded from the
 * value in X, Y, Z order and rebuilt from the edited components in that same order.
 */
using System.Collections.Generic;
using System.Linq;

using VL.Lang.View;
using VL.Lang;

using Stride.Core.Mathematics;

namespace VL.HDE.PatchEditor.Editors
{
    /// <summary>
    /// Edits a Int3 as 3 int components (X, Y, Z), like QuaternionEditor.
    /// </summary>
    internal sealed class Int3Editor : MultiComponentEditor<Int3, int>
    {
        public Int3Editor(CanvasView canvasView, View parentView, Int3 value, UserInputPurpose purpose = default) : base(canvasView, parentView, typeof(Int3), typeof(int), value, purpose)
        {
            ValueUpdated();
        }

        protected override IEnumerable<int> GetComponents()
        {
            yield return Value.X;
            yield return Value.Y;
            yield return Value.Z;
        }

        public override int ComponentCount => 3;

        protected override Int3 CreateValueFromComponents(IEnumerable<int> components)
        {
            // The array is read positionally as X, Y, Z, so it must follow GetComponents' order
            // and hold three values.
            return new Int3(components.ToArray());
        }
    }
}
