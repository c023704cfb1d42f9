using System;
using System.Collections.Generic;
using System.Linq;
using Stride.Core.Mathematics;
using VL.Core;
using VL.Lang;
using VL.Lang.Symbols;
using VL.Lang.View;
using VL.UI.Core;

namespace VL.HDE.PatchEditor.Editors
{
    /// <summary>
    /// Edits a Vector3 as three float components, passing typeof(float) to the base as the
    /// component type.
    /// </summary>
    internal sealed class Vector3Editor : MultiComponentEditor<Vector3, float>
    {

        public Vector3Editor(CanvasView canvasView, View parentView, Vector3 value, UserInputPurpose purpose = default) : base(canvasView, parentView, typeof(Vector3), typeof(float), value, purpose)
        {
            ValueUpdated();
        }

        protected override IEnumerable<float> GetComponents()
        {
            // Component order X, Y, Z must match the array order CreateValueFromComponents hands to the
            // Vector3 constructor.
            yield return Value.X;
            yield return Value.Y;
            yield return Value.Z;
        }

        public override int ComponentCount => 3;

        protected override Vector3 CreateValueFromComponents(IEnumerable<float> components)
        {
            // Expects exactly three float components.
            return new Vector3(components.ToArray());
        }

    }
}
