namespace _CoreLibBasics_.Primitive.Integer32
{
    // Current-generation operations (out-form) the Firmata library (047) calls.
    public static partial class _Operations_
    {
        /// <summary>Integer division.</summary>
        public static void DIV(int Input, int Input_2, out int Output) => Output = Input / Input_2;

        /// <summary>The low 8 bits.</summary>
        public static void ToByte(int Input, out byte Output) => Output = unchecked((byte)Input);
    }
}
