/*
 * Arithmetic and conversion operations on Float32, Float64, Integer32, String, two-item tuples and
 * Boolean, each writing its result to an out parameter. Radians and cycles convert by the factor
 * 2π, so π radians is 0.5 cycles.
 */
using System;

namespace _CoreLibBasics_.Primitive.Float32
{
    // Current-generation operations (out-form), beside the older ones of 061.
    public static partial class _Operations_
    {
        /// <summary>One cycle is a full turn (2π radians).</summary>
        public static void RadiansToCycles(float Input, out float Output) => Output = Input / (float)(2 * global::System.Math.PI);

        /// <summary>
        /// One cycle gives about 6.2832 radians, and 0.25 cycles gives π/2.
        /// </summary>
        public static void CyclesToRadians(float Input, out float Output) => Output = Input * (float)(2 * global::System.Math.PI);

        /// <summary>
        /// Division by zero gives infinity or NaN, as float division does.
        /// </summary>
        public static void OperatorDivide_Scale(float Input, float Scalar, out float Output) => Output = Input / Scalar;

        public static void OperatorMinus(float Input, float Input_2, out float Output) => Output = Input - Input_2;
    }
}

namespace _CoreLibBasics_.Primitive.Float64
{
    public static partial class _Operations_
    {
        /// <summary>
        /// Narrowing rounds to the nearest float, and values beyond float's range become infinity.
        /// </summary>
        public static void ToFloat32(double Input, out float Output) => Output = (float)Input;

        public static void OperatorMinus(double Input, double Input_2, out double Output) => Output = Input - Input_2;
    }
}

namespace _CoreLibBasics_.Primitive.Integer32
{
    public static partial class _Operations_
    {
        /// <summary>
        /// Integer addition wraps on overflow unless arithmetic is checked: int.MaxValue + 1 gives
        /// int.MinValue.
        /// </summary>
        public static void OperatorPlus(int Input, int Input_2, out int Output) => Output = Input + Input_2;
    }
}

namespace _CoreLibBasics_.Primitive.String
{
    public static partial class _Operations_
    {
        /// <summary>
        /// Ordinal, case-sensitive comparison; two nulls are equal, and null never equals a string.
        /// </summary>
        public static void OperatorEquals(string Input, string Input_2, out bool Result) => Result = string.Equals(Input, Input_2);
    }
}

namespace _CoreLibBasics_.Primitive.Tuple__2_Items
{
    public static partial class _Operations_
    {
        public static void Tuple_Create<T1, T2>(T1 Item_1, T2 Item_2, out Tuple<T1, T2> Output) => Output = Tuple.Create(Item_1, Item_2);

        /// <summary>
        /// The tuple must not be null.
        /// </summary>
        public static void Tuple_Split<T1, T2>(Tuple<T1, T2> Input, out T1 Item_1, out T2 Item_2)
        {
            Item_1 = Input.Item1;
            Item_2 = Input.Item2;
        }
    }
}

namespace _CoreLibBasics_.Primitive.Boolean
{
    public static partial class _Operations_
    {
        public static void OR(bool Input, bool Input_2, out bool Output) => Output = Input || Input_2;
    }
}
