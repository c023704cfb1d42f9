using System.Collections.Generic;
using System.Linq;

using VL.Lang.View;
using VL.Lang;

using Stride.Core.Mathematics;

namespace VL.HDE.PatchEditor.Editors
{
    /// <summary>
    /// Edits a Vector4 as 4 float components (X, Y, Z, W), like QuaternionEditor.
    /// </summary>
    internal sealed class Vector4Editor : MultiComponentEditor<Vector4, float>
    {
        public Vector4Editor(CanvasView canvasView, View parentView, Vector4 value, UserInputPurpose purpose = default) : base(canvasView, parentView, typeof(Vector4), typeof(float), value, purpose)
        {
            ValueUpdated();
        }

        protected override IEnumerable<float> GetComponents()
        {
            yield return Value.X;
            yield return Value.Y;
            yield return Value.Z;
            yield return Value.W;
        }

        public override int ComponentCount => 4;

        protected override Vector4 CreateValueFromComponents(IEnumerable<float> components)
        {
            return new Vector4(components.ToArray());
        }
    }
}
