/*
 * Byte operations in out-form: the comparisons give a bool, the bitwise ones give a byte, and
 * ToInt32 widens the byte to an int.
 */
namespace _CoreLibBasics_.Primitive.Byte
{
    // Current-generation operations (out-form).
    public static class _Operations_
    {
        public static void OperatorEquals(byte Input, byte Input_2, out bool Result) => Result = Input == Input_2;

        public static void NE(byte Input, byte Input_2, out bool Result) => Result = Input != Input_2;

        public static void OperatorGreater(byte Input, byte Input_2, out bool Result) => Result = Input > Input_2;

        public static void OperatorBitwiseAnd(byte Input, byte Input_2, out byte Output) => Output = (byte)(Input & Input_2);

        /// <summary>
        /// The ~ operator works on the int the byte is promoted to, so the cast keeps the low 8
        /// bits: ~0x0F gives 0xF0.
        /// </summary>
        public static void OperatorBitwiseNegate(byte Input, out byte Output) => Output = (byte)~Input;

        public static void ToInt32(byte Input, out int Result) => Result = Input;
    }
}
