using System.Collections.Generic;
using System.Linq;

using VL.Lang.View;
using VL.Lang;

using Stride.Core.Mathematics;

namespace VL.HDE.PatchEditor.Editors
{
    /// <summary>
    /// Edits a Vector3 as 3 float components (X, Y, Z), like QuaternionEditor.
    /// </summary>
    internal sealed class Vector3Editor : MultiComponentEditor<Vector3, float>
    {
        public Vector3Editor(CanvasView canvasView, View parentView, Vector3 value, UserInputPurpose purpose = default) : base(canvasView, parentView, typeof(Vector3), typeof(float), value, purpose)
        {
            ValueUpdated();
        }

        protected override IEnumerable<float> GetComponents()
        {
            yield return Value.X;
            yield return Value.Y;
            yield return Value.Z;
        }

        public override int ComponentCount => 3;

        protected override Vector3 CreateValueFromComponents(IEnumerable<float> components)
        {
            return new Vector3(components.ToArray());
        }
    }
}
