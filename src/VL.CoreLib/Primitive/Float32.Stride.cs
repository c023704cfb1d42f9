namespace _CoreLibBasics_.Primitive.Float32
{
    public static partial class _Operations_
    {
        public static void OperatorPlus(float Input, float Input_2, out float Output) => Output = Input + Input_2;

        public static void OperatorMultiply(float Input, float Input_2, out float Output) => Output = Input * Input_2;

        /// <summary>The largest whole number not above the input.</summary>
        public static void Floor(float Input, out int Output) => Output = (int)global::System.Math.Floor(Input);

        /// <summary>Splits into the whole part (rounded down) and the fraction: 9.3 gives 9 and 0.3.</summary>
        public static void Frac(float Input, out int Whole_Part, out float Fractional_Part)
        {
            var whole = global::System.Math.Floor(Input);
            Whole_Part = (int)whole;
            Fractional_Part = (float)(Input - whole);
        }
    }
}
