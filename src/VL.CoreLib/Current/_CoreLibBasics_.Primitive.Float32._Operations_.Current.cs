namespace _CoreLibBasics_.Primitive.Float32
{
    // Current-generation operations (out-form), beside the older ones of 061.
    public static partial class _Operations_
    {
        public static void OperatorDivide(float Input, float Input_2, out float Output) => Output = Input / Input_2;
    }
}
