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
    /// Edits a SharpDX Vector3 as three float components, passing typeof(float) to the base as the
    /// component type.
    /// </summary>
    public sealed class Vector3Editor : MultiComponentEditor<Vector3>
    {

        public Vector3Editor(CanvasView canvasView, View parentView, Type type, object value, UserInputPurpose purpose) : base(canvasView, parentView, type, typeof(float), value, purpose)
        {
        }

        protected override IEnumerable<object> GetComponents()
        {
            // Component order X, Y, Z must match the array order CreateInternalValue hands to the
            // Vector3 constructor.
            yield return InternalValue.X;
            yield return InternalValue.Y;
            yield return InternalValue.Z;
        }

        protected override Vector3 CreateInternalValue(IEnumerable<object> components)
        {
            // Expects exactly three float components; Cast throws if a component is not a boxed
            // Single.
            return new Vector3(components.Cast<Single>().ToArray());
        }

        protected override bool Convert(object externalValue, out Vector3 internalValue)
        {
            internalValue = Values.Convert<Vector3>(externalValue, Scope);
            // True only when the converted value differs from the current one.
            return internalValue != InternalValue;
        }

    }
}
