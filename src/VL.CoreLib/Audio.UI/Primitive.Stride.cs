/*
 * Thin out-parameter wrappers that expose float, int, string and TimeSpan operators and .NET
 * methods as nodes; each writes its one result to an out parameter and keeps no state.
 */
using System;
using System.Globalization;

namespace _CoreLibBasics_.Primitive.Float32
{
    // Current-generation float operations that VL.Audio.UI (009) calls.
    public static partial class _Operations_
    {
        public static void OperatorMultiply_Scale(float Input, float Scalar, out float Output) => Output = Input * Scalar;

        public static void OperatorMinus_Negate(float Input, out float Output) => Output = -Input;

        /// <summary>
        /// Any comparison with NaN is false, so a NaN on either side gives false.
        /// </summary>
        public static void OperatorGreater(float Input, float Input_2, out bool Result) => Result = Input > Input_2;

        /// <summary>
        /// Computed in double by Math.Pow and narrowed to float; a negative base with a fractional
        /// exponent gives NaN, e.g. -8 raised to 1/3.
        /// </summary>
        public static void Pow(float Input, float Exponent, out float Output) => Output = (float)global::System.Math.Pow(Input, Exponent);
    }
}

namespace _CoreLibBasics_.Primitive.Integer32
{
    public static partial class _Operations_
    {
        public static void OperatorLessThan(int Input, int Input_2, out bool Result) => Result = Input < Input_2;

        /// <summary>The number written by the .NET format string (invariant culture), e.g. "D4" gives 0042.</summary>
        public static void ToString_Format(int Input, string Format, out string Output) => Output = Input.ToString(Format, CultureInfo.InvariantCulture);
    }
}

namespace _CoreLibBasics_.Primitive.String
{
    public static partial class _Operations_
    {
        public static void IsNullOrEmpty(string Input, out bool Result) => Result = string.IsNullOrEmpty(Input);
    }
}

namespace _CoreLibBasics_.System.TimeSpan
{
    public static partial class _Operations_
    {
        /// <summary>
        /// TimeSpan.FromSeconds throws for NaN or for seconds beyond the TimeSpan range, so the
        /// caller must keep the input finite and within that range.
        /// </summary>
        public static void FromSeconds(double Seconds, out global::System.TimeSpan Output) => Output = global::System.TimeSpan.FromSeconds(Seconds);

        /// <summary>The time span written by the .NET format string (invariant culture), e.g. @"mm\:ss".</summary>
        public static void ToString_Format(global::System.TimeSpan Input, string Format, out string Output) => Output = Input.ToString(Format, CultureInfo.InvariantCulture);
    }
}
