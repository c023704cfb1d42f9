/*
 * Wraps Stride's Vector2 in static out-parameter methods for building a vector from two floats,
 * splitting or reading its components, adding, and scaling; each is a one-line pass-through with
 * no shared state.
 */
namespace _CoreLibBasics_._2D.Vector2
{
    // Current-generation 2D vector operations (Stride math) that VL.Audio.UI (009) calls.
    public static partial class _Operations_
    {
        public static void Vector_Join(float X, float Y, out global::Stride.Core.Mathematics.Vector2 Output) => Output = new global::Stride.Core.Mathematics.Vector2(X, Y);

        /// <summary>
        /// Undoes Vector_Join: joining (3, 4) and splitting gives X 3 and Y 4 back.
        /// </summary>
        public static void Vector_Split(global::Stride.Core.Mathematics.Vector2 Input, out float X, out float Y)
        {
            X = Input.X;
            Y = Input.Y;
        }

        public static void X(global::Stride.Core.Mathematics.Vector2 Input, out float Output) => Output = Input.X;

        public static void Y(global::Stride.Core.Mathematics.Vector2 Input, out float Output) => Output = Input.Y;

        public static void OperatorPlus(global::Stride.Core.Mathematics.Vector2 Input, global::Stride.Core.Mathematics.Vector2 Input_2, out global::Stride.Core.Mathematics.Vector2 Output) => Output = Input + Input_2;

        /// <summary>Component-wise product.</summary>
        public static void OperatorMultiply(global::Stride.Core.Mathematics.Vector2 Input, global::Stride.Core.Mathematics.Vector2 Input_2, out global::Stride.Core.Mathematics.Vector2 Output) => Output = new global::Stride.Core.Mathematics.Vector2(Input.X * Input_2.X, Input.Y * Input_2.Y);

        /// <summary>
        /// Scales both components by one factor, so (2, -1) times 3 gives (6, -3); OperatorMultiply
        /// instead multiplies by a second vector.
        /// </summary>
        public static void OperatorMultiply_Scale(global::Stride.Core.Mathematics.Vector2 Input, float Scalar, out global::Stride.Core.Mathematics.Vector2 Output) => Output = Input * Scalar;
    }
}
