using System.Collections.Generic;
using System.Linq;

using VL.Lang.View;
using VL.Lang;

using Stride.Core.Mathematics;

namespace VL.HDE.PatchEditor.Editors
{
    /// <summary>
    /// Edits a Vector2 as 2 float components (X, Y), like QuaternionEditor.
    /// </summary>
    internal sealed class Vector2Editor : MultiComponentEditor<Vector2, float>
    {
        public Vector2Editor(CanvasView canvasView, View parentView, Vector2 value, UserInputPurpose purpose = default) : base(canvasView, parentView, typeof(Vector2), typeof(float), value, purpose)
        {
            ValueUpdated();
        }

        protected override IEnumerable<float> GetComponents()
        {
            yield return Value.X;
            yield return Value.Y;
        }

        public override int ComponentCount => 2;

        protected override Vector2 CreateValueFromComponents(IEnumerable<float> components)
        {
            return new Vector2(components.ToArray());
        }
    }
}
