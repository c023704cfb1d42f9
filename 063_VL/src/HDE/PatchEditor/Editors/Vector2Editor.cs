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
    /// Edits a Vector2 as two float components, passing typeof(float) to the base as the
    /// component type.
    /// </summary>
    internal sealed class Vector2Editor : MultiComponentEditor<Vector2, float>
    {

        public Vector2Editor(CanvasView canvasView, View parentView, Vector2 value, UserInputPurpose purpose = default) : base(canvasView, parentView, typeof(Vector2), typeof(float), value, purpose)
        {
            ValueUpdated();
        }

        protected override IEnumerable<float> GetComponents()
        {
            // Component order X, Y must match the array order CreateValueFromComponents hands to the
            // Vector2 constructor.
            yield return Value.X;
            yield return Value.Y;
        }

        public override int ComponentCount => 2;

        protected override Vector2 CreateValueFromComponents(IEnumerable<float> components)
        {
            // Expects exactly two float components.
            return new Vector2(components.ToArray());
        }

    }
}
