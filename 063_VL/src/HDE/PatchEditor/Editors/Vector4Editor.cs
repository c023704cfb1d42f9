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
    /// Edits a SharpDX Vector4 as four float components, passing typeof(float) to the base as the
    /// component type.
    /// </summary>
    public sealed class Vector4Editor : MultiComponentEditor<Vector4>
    {

        public Vector4Editor(CanvasView canvasView, View parentView, Type type, object value, UserInputPurpose purpose) : base(canvasView, parentView, type, typeof(float), value, purpose)
        {
        }

        protected override IEnumerable<object> GetComponents()
        {
            // Component order X, Y, Z, W must match the array order CreateInternalValue hands to
            // the Vector4 constructor.
            yield return InternalValue.X;
            yield return InternalValue.Y;
            yield return InternalValue.Z;
            yield return InternalValue.W;
        }

        protected override Vector4 CreateInternalValue(IEnumerable<object> components)
        {
            // Expects exactly four float components; Cast throws if a component is not a boxed
            // Single.
            return new Vector4(components.Cast<Single>().ToArray());
        }

        protected override bool Convert(object externalValue, out Vector4 internalValue)
        {
            internalValue = Values.Convert<Vector4>(externalValue, Scope);
            // True only when the converted value differs from the current one.
            return internalValue != InternalValue;
        }

    }
}
