/*
 * Edits a Stride Quaternion as four float fields on top of the shared multi-component editor.
 * GetComponents splits the current value into X, Y, Z and W, and CreateValueFromComponents
 * rebuilds a quaternion from the edited floats in that same order.
 */
using System.Collections.Generic;
using System.Linq;

using VL.Lang.View;
using VL.Lang;

using Stride.Core.Mathematics;

namespace VL.HDE.PatchEditor.Editors
{
    internal sealed class QuaternionEditor : MultiComponentEditor<Quaternion, float>
    {
        public QuaternionEditor(CanvasView canvasView, View parentView, Quaternion value, UserInputPurpose purpose = default) : base(canvasView, parentView, typeof(Quaternion), typeof(float), value, purpose)
        {
            ValueUpdated();
        }

        /// <summary>
        /// Defaults to false and is stored in the inherited FHorizontal field.
        /// </summary>
        [Property(Default = false)]
        public override bool Horizontal { get => FHorizontal; set => FHorizontal = value; }

        protected override IEnumerable<float> GetComponents()
        {
            yield return Value.X;
            yield return Value.Y;
            yield return Value.Z;
            yield return Value.W;
        }

        public override int ComponentCount => 4;

        protected override Quaternion CreateValueFromComponents(IEnumerable<float> components)
        {
            // The array must hold exactly four floats in X, Y, Z, W order, matching GetComponents.
            // For example, 0, 0, 0, 1 gives the identity quaternion.
            return new Quaternion(components.ToArray());
        }
    }
}
