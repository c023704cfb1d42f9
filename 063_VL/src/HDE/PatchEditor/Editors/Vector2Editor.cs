using System;
using System.Collections.Generic;
using System.Linq;
using SharpDX;
using VL.Core;
using VL.Lang;
using VL.Lang.Symbols;
using VL.Lang.View;
using VL.UI.Core;

namespace VL.HDE.PatchEditor.Editors
{
    /// <summary>
    /// Edits a SharpDX Vector2 as two float components, passing typeof(float) to the base as the
    /// component type.
    /// </summary>
    public sealed class Vector2Editor : MultiComponentEditor<Vector2>
    {

        public Vector2Editor(CanvasView canvasView, View parentView, Type type, object value, UserInputPurpose purpose) : base(canvasView, parentView, type, typeof(float), value, purpose)
        {
        }

        protected override IEnumerable<object> GetComponents()
        {
            // Component order X, Y must match the array order CreateInternalValue hands to the
            // Vector2 constructor.
            yield return InternalValue.X;
            yield return InternalValue.Y;
        }

        protected override Vector2 CreateInternalValue(IEnumerable<object> components)
        {
            // Expects exactly two float components; Cast throws if a component is not a boxed
            // Single.
            return new Vector2(components.Cast<Single>().ToArray());
        }

        protected override bool Convert(object externalValue, out Vector2 internalValue)
        {
            internalValue = Values.Convert<Vector2>(externalValue, Scope);
            // True only when the converted value differs from the current one.
            return internalValue != InternalValue;
        }

    }
}
