/*
 * Exposes an Int2 to the shared multi-component editor as two int components, yielded from the
 * value in X, Y order and rebuilt from the edited components in that same order.
 */
using System.Collections.Generic;
using System.Linq;

using VL.Lang.View;
using VL.Lang;

using Stride.Core.Mathematics;

namespace VL.HDE.PatchEditor.Editors
{
    /// <summary>
    /// Edits a Int2 as 2 int components (X, Y), like QuaternionEditor.
    /// </summary>
    internal sealed class Int2Editor : MultiComponentEditor<Int2, int>
    {
        public Int2Editor(CanvasView canvasView, View parentView, Int2 value, UserInputPurpose purpose = default) : base(canvasView, parentView, typeof(Int2), typeof(int), value, purpose)
        {
            ValueUpdated();
        }

        protected override IEnumerable<int> GetComponents()
        {
            yield return Value.X;
            yield return Value.Y;
        }

        public override int ComponentCount => 2;

        protected override Int2 CreateValueFromComponents(IEnumerable<int> components)
        {
            // The array is read positionally as X, Y, so it must list the components in the order
            // GetComponents yields them, and hold two of them.
            return new Int2(components.ToArray());
        }
    }
}
