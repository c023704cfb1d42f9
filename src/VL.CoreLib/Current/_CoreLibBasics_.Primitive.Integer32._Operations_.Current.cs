/*
 * Integer32 comparisons and arithmetic in out-parameter form, each applying one C# operator to its
 * two inputs.
 */
namespace _CoreLibBasics_.Primitive.Integer32
{
    // Current-generation operations (out-form), beside the older ones of 061.
    public static partial class _Operations_
    {
        public static void OperatorEquals(int Input, int Input_2, out bool Result) => Result = Input == Input_2;

        public static void OperatorGreater(int Input, int Input_2, out bool Result) => Result = Input > Input_2;

        public static void OperatorGreaterThan(int Input, int Input_2, out bool Result) => Result = Input >= Input_2;

        public static void OperatorLess(int Input, int Input_2, out bool Result) => Result = Input < Input_2;

        /// <summary>
        /// In the default unchecked context the difference wraps on overflow; for example,
        /// int.MinValue minus 1 gives int.MaxValue.
        /// </summary>
        public static void OperatorMinus(int Input, int Input_2, out int Output) => Output = Input - Input_2;

        /// <summary>
        /// The product wraps the same way, so 65536 times 65536 gives 0.
        /// </summary>
        public static void OperatorMultiply(int Input, int Input_2, out int Output) => Output = Input * Input_2;
    }
}
