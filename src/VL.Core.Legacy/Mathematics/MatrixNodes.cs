/*
 * Static matrix nodes on Xenko matrices: one multiplies two matrices, the other splits a matrix
 * into its sixteen elements, all passing matrices by ref and results through out parameters.
 */
using Xenko.Core.Mathematics;

namespace VL.Lib.Mathematics
{
    /// <summary>
    /// Matrix nodes of the older generation (Xenko math).
    /// </summary>
    public static class MatrixNodes
    {
        /// <summary>
        /// Applies the transformation to the input: input * transformation (row vectors).
        /// </summary>
        public static void Transform(ref Matrix input, ref Matrix transformation, out Matrix output)
        {
            // Operand order matters because matrix products don't commute, so swapping input and
            // transformation gives a different result.
            Matrix.Multiply(ref input, ref transformation, out output);
        }

        public static void MatrixSplit(ref Matrix input,
            out float m11, out float m12, out float m13, out float m14,
            out float m21, out float m22, out float m23, out float m24,
            out float m31, out float m32, out float m33, out float m34,
            out float m41, out float m42, out float m43, out float m44)
        {
            // Row by row: M11 to M14 is the first row, and in this row-vector layout M41 to M43
            // hold the translation.
            m11 = input.M11; m12 = input.M12; m13 = input.M13; m14 = input.M14;
            m21 = input.M21; m22 = input.M22; m23 = input.M23; m24 = input.M24;
            m31 = input.M31; m32 = input.M32; m33 = input.M33; m34 = input.M34;
            m41 = input.M41; m42 = input.M42; m43 = input.M43; m44 = input.M44;
        }
    }
}
