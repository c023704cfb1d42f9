namespace _CoreLibBasics_.Primitive.Byte
{
    // Current-generation operations (out-form).
    public static class _Operations_
    {
        public static void OperatorEquals(byte Input, byte Input_2, out bool Result) => Result = Input == Input_2;

        public static void NE(byte Input, byte Input_2, out bool Result) => Result = Input != Input_2;

        public static void OperatorGreater(byte Input, byte Input_2, out bool Result) => Result = Input > Input_2;
    }
}
