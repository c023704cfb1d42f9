using System;

namespace VL.Lib.Primitive
{
    /// <summary>
    /// Float32 (single) operations the generated libraries call as nodes.
    /// </summary>
    public static class Float32Extensions
    {
        public const float Zero = 0f;

        public const float One = 1f;

        public static float Sqrt(float input) => (float)Math.Sqrt(input);

        public static int Floor(float input) => (int)Math.Floor(input);

        public static float FloorFloat(float input) => (float)Math.Floor(input);

        public static int Ceil(float input) => (int)Math.Ceiling(input);

        public static int Round(float input) => (int)Math.Round(input);

        /// <summary>
        /// Modulo that is never negative for a positive divisor: ZMOD(-1, 4) = 3.
        /// </summary>
        public static float ZMOD(float input, float modulo) => input - modulo * (float)Math.Floor(input / modulo);

        /// <summary>
        /// Whole part (rounded down) and fractional part in [0, 1): -1.25 gives -2 and 0.75.
        /// </summary>
        public static void FracFloat(float input, out float wholePart, out float fractionalPart)
        {
            wholePart = (float)Math.Floor(input);
            fractionalPart = input - wholePart;
        }

        /// <summary>
        /// Whole part (towards zero) and fractional part with the sign of the input: -1.25 gives
        /// -1 and -0.25.
        /// </summary>
        /// <summary>
        /// Like FracFloatSawtooth, the whole part as an integer.
        /// </summary>
        public static void FracSawtooth(float input, out int wholePart, out float fractionalPart)
        {
            var whole = Math.Truncate(input);
            wholePart = (int)whole;
            fractionalPart = input - (float)whole;
        }

        public static void FracFloatSawtooth(float input, out float wholePart, out float fractionalPart)
        {
            wholePart = (float)Math.Truncate(input);
            fractionalPart = input - wholePart;
        }
    }
}
