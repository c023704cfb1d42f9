/*
 * 2D and 3D vector operations on Stride math types: subtraction, division by a scalar, length,
 * splitting and joining, and a clamped linear remap. Both vector MapClamp methods remap each
 * component on its own through the scalar MapClamp in the Vector3 class, so the 2D version depends
 * on that internal helper.
 */
using Stride.Core.Mathematics;

namespace _CoreLibBasics_._2D.Vector2
{
    // Current-generation 2D vector operations (Stride math), the ones the TUIO library calls.
    public static partial class _Operations_
    {
        public static void OperatorMinus(Stride.Core.Mathematics.Vector2 Input, Stride.Core.Mathematics.Vector2 Input_2, out Stride.Core.Mathematics.Vector2 Output) => Output = Input - Input_2;

        /// <summary>
        /// Divides each component by the scalar; a zero scalar gives infinities or NaN, following
        /// float rules.
        /// </summary>
        public static void OperatorDivide_Scale(Stride.Core.Mathematics.Vector2 Input, float Scalar, out Stride.Core.Mathematics.Vector2 Output) => Output = Input / Scalar;

        /// <summary>
        /// The Euclidean length: (3, 4) gives 5.
        /// </summary>
        public static void Length(Stride.Core.Mathematics.Vector2 Input, out float Output) => Output = Input.Length();

        /// <summary>
        /// Maps the input from the input range to the output range, clamped to the output range.
        /// </summary>
        public static void MapClamp(Stride.Core.Mathematics.Vector2 Input, Stride.Core.Mathematics.Vector2 Input_Minimum, Stride.Core.Mathematics.Vector2 Input_Maximum,
            Stride.Core.Mathematics.Vector2 Output_Minimum, Stride.Core.Mathematics.Vector2 Output_Maximum, out Stride.Core.Mathematics.Vector2 Output)
        {
            // Each component is mapped on its own, so a vector outside the input range is clamped
            // per axis, not along its direction.
            Output = new Stride.Core.Mathematics.Vector2(
                ThreeD.Vector3._Operations_.MapClamp(Input.X, Input_Minimum.X, Input_Maximum.X, Output_Minimum.X, Output_Maximum.X),
                ThreeD.Vector3._Operations_.MapClamp(Input.Y, Input_Minimum.Y, Input_Maximum.Y, Output_Minimum.Y, Output_Maximum.Y));
        }
    }
}

namespace _CoreLibBasics_.ThreeD.Vector3
{
    public static partial class _Operations_
    {
        /// <summary>
        /// The default vector is (0, 0, 0).
        /// </summary>
        public static Stride.Core.Mathematics.Vector3 CreateDefault() => default;

        public static void OperatorMinus(Stride.Core.Mathematics.Vector3 Input, Stride.Core.Mathematics.Vector3 Input_2, out Stride.Core.Mathematics.Vector3 Output) => Output = Input - Input_2;

        public static void OperatorDivide_Scale(Stride.Core.Mathematics.Vector3 Input, float Scalar, out Stride.Core.Mathematics.Vector3 Output) => Output = Input / Scalar;

        public static void Length(Stride.Core.Mathematics.Vector3 Input, out float Output) => Output = Input.Length();

        public static void X(Stride.Core.Mathematics.Vector3 Input, out float Output) => Output = Input.X;

        public static void Vector_Split(Stride.Core.Mathematics.Vector3 Input, out float X, out float Y, out float Z)
        {
            X = Input.X;
            Y = Input.Y;
            Z = Input.Z;
        }

        public static void Vector_Join(float X, float Y, float Z, out Stride.Core.Mathematics.Vector3 Output) => Output = new Stride.Core.Mathematics.Vector3(X, Y, Z);

        public static void MapClamp(Stride.Core.Mathematics.Vector3 Input, Stride.Core.Mathematics.Vector3 Input_Minimum, Stride.Core.Mathematics.Vector3 Input_Maximum,
            Stride.Core.Mathematics.Vector3 Output_Minimum, Stride.Core.Mathematics.Vector3 Output_Maximum, out Stride.Core.Mathematics.Vector3 Output)
        {
            Output = new Stride.Core.Mathematics.Vector3(
                MapClamp(Input.X, Input_Minimum.X, Input_Maximum.X, Output_Minimum.X, Output_Maximum.X),
                MapClamp(Input.Y, Input_Minimum.Y, Input_Maximum.Y, Output_Minimum.Y, Output_Maximum.Y),
                MapClamp(Input.Z, Input_Minimum.Z, Input_Maximum.Z, Output_Minimum.Z, Output_Maximum.Z));
        }

        /// <summary>
        /// Normalizes the input to t within the input range, clamps t to 0..1, then interpolates
        /// within the output range. Example: input 15 with range 10..20 mapped to 0..100 gives t
        /// 0.5 and output 50. Input 25 gives t 1.5, which is clamped to 1, so the output is 100.
        /// </summary>
        internal static float MapClamp(float input, float inMin, float inMax, float outMin, float outMax)
        {
            var range = inMax - inMin;
            // An empty input range would divide by zero, so t is taken as 0 there and the result
            // is outMin.
            var t = range == 0 ? 0 : (input - inMin) / range;
            // Clamping t rather than the result keeps the output within its bounds even when
            // outMin is larger than outMax.
            t = global::System.Math.Max(0, global::System.Math.Min(1, t));
            return outMin + t * (outMax - outMin);
        }
    }
}
