namespace VL.Lib.Primitive.TypeHelpers
{
    /// <summary>
    /// CoreLib's type helper that 061's generated math calls to tie its arguments to one type; it does nothing when run.
    /// </summary>
    public static class TypeHelpers
    {
        public static void ConstrainTypes<T>(T Input, T Input_2, T Input_3, T Input_4)
        {
        }
    }
}
