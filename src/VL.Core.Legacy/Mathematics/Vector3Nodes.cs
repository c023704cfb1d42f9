using Xenko.Core.Mathematics;

namespace VL.Lib.Mathematics
{
    /// <summary>
    /// 3D vector nodes of the older generation (Xenko math).
    /// </summary>
    public static class Vector3Nodes
    {
        public static void Vector(ref Vector3 input, out float x, out float y, out float z)
        {
            x = input.X;
            y = input.Y;
            z = input.Z;
        }

        /// <summary>
        /// Component-wise product.
        /// </summary>
        public static void Multiply(ref Vector3 input, ref Vector3 input2, out Vector3 output)
        {
            output = new Vector3(input.X * input2.X, input.Y * input2.Y, input.Z * input2.Z);
        }
    }
}
