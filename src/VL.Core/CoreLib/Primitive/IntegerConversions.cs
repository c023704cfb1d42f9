namespace VL.Lib.Primitive
{
    /// <summary>
    /// Number conversions the generated libraries call as nodes.
    /// </summary>
    public static class IntegerConversions
    {
        public static float ToFloat32(double input) => (float)input;

        public static float ToFloat32(int input) => input;

        public static double ToFloat64(float input) => input;

        public static double ToFloat64(int input) => input;
    }
}
