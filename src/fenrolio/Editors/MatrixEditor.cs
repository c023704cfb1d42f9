/*
 * Exposes a Stride Matrix to the shared multi-component editor as sixteen float components,
 * yielded row by row and rebuilt from the edited components in that same order.
 */
using System.Collections.Generic;
using System.Linq;

using VL.Lang.View;
using VL.Lang;

using Stride.Core.Mathematics;

namespace VL.HDE.PatchEditor.Editors
{
    /// <summary>
    /// Edits a Matrix as 16 float components (M11 to M44, row by row), like QuaternionEditor.
    /// </summary>
    internal sealed class MatrixEditor : MultiComponentEditor<Matrix, float>
    {
        public MatrixEditor(CanvasView canvasView, View parentView, Matrix value, UserInputPurpose purpose = default) : base(canvasView, parentView, typeof(Matrix), typeof(float), value, purpose)
        {
            ValueUpdated();
        }

        /// <summary>
        /// Row-major order: the component at index i is row i / 4 + 1, column i % 4 + 1. For
        /// example, index 5 is M22 and index 12 is M41.
        /// </summary>
        protected override IEnumerable<float> GetComponents()
        {
            yield return Value.M11;
            yield return Value.M12;
            yield return Value.M13;
            yield return Value.M14;
            yield return Value.M21;
            yield return Value.M22;
            yield return Value.M23;
            yield return Value.M24;
            yield return Value.M31;
            yield return Value.M32;
            yield return Value.M33;
            yield return Value.M34;
            yield return Value.M41;
            yield return Value.M42;
            yield return Value.M43;
            yield return Value.M44;
        }

        public override int ComponentCount => 16;

        protected override Matrix CreateValueFromComponents(IEnumerable<float> components)
        {
            // Stride's float-array constructor fills M11 through M44 row by row. That matches the
            // order GetComponents yields, so an unchanged list rebuilds the same matrix.
            return new Matrix(components.ToArray());
        }
    }
}
