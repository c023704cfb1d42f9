namespace _CoreLibBasics_.Primitive.Integer32
{
    public static partial class _Operations_
    {
        public static void Inc(int Input, out int Output) => Output = Input + 1;

        /// <summary>Quotient and remainder rounded toward negative infinity: 9 DIVMOD 4 gives 2 and 1, -1 DIVMOD 4 gives -1 and 3.</summary>
        public static void DIVMOD(int Input, int Input_2, out int Quotient, out int Modulo)
        {
            Quotient = Input / Input_2;
            Modulo = Input % Input_2;
            if (Modulo != 0 && (Modulo < 0) != (Input_2 < 0))
            {
                Quotient--;
                Modulo += Input_2;
            }
        }
    }
}
