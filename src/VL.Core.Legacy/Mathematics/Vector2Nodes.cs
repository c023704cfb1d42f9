using Xenko.Core.Mathematics;

namespace VL.Lib.Mathematics
{
    /// <summary>
    /// 2D vector nodes of the older generation (Xenko math).
    /// </summary>
    public static class Vector2Nodes
    {
        /// <summary>
        /// Splits the vector into its components.
        /// </summary>
        public static void Vector(ref Vector2 input, out float x, out float y)
        {
            x = input.X;
            y = input.Y;
        }

        /// <summary>
        /// Component-wise product.
        /// </summary>
        public static void Multiply(ref Vector2 input, ref Vector2 input2, out Vector2 output)
        {
            output = new Vector2(input.X * input2.X, input.Y * input2.Y);
        }

        public static Vector3 ToVector3(ref Vector2 input, float z) => new Vector3(input.X, input.Y, z);

        public static void Scale(ref Vector2 input, out Vector2 output, float scalar)
        {
            output = new Vector2(input.X * scalar, input.Y * scalar);
        }
    }
}
