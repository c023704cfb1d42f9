namespace _CoreLibBasics_.Primitive.Boolean
{
    // Current-generation operations (out-form), beside the older ones of 061 (io's part; OR is osc's).
    public static partial class _Operations_
    {
        public static void AND(bool Input, bool Input_2, out bool Output) => Output = Input && Input_2;

        public static void NOT(bool Input, out bool Output) => Output = !Input;
    }
}
