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
    /// Edits a Vector4 as four float components, passing typeof(float) to the base as the
    /// component type.
    /// </summary>
    internal sealed class Vector4Editor : MultiComponentEditor<Vector4, float>
    {

        public Vector4Editor(CanvasView canvasView, View parentView, Vector4 value, UserInputPurpose purpose = default) : base(canvasView, parentView, typeof(Vector4), typeof(float), value, purpose)
        {
            ValueUpdated();
        }

        protected override IEnumerable<float> GetComponents()
        {
            // Component order X, Y, Z, W must match the array order CreateValueFromComponents hands to
            // the Vector4 constructor.
            yield return Value.X;
            yield return Value.Y;
            yield return Value.Z;
            yield return Value.W;
        }

        public override int ComponentCount => 4;

        protected override Vector4 CreateValueFromComponents(IEnumerable<float> components)
        {
            // Expects exactly four float components.
            return new Vector4(components.ToArray());
        }

    }
}
