using VL.Lib.Collections;

namespace _VL_Collections_.Collections.Builder.SpreadBuilder
{
    // Current-generation operations (out-form), beside the older ones of 061 (io's part; Create/Add/AddRange/Clear are osc's).
    public static partial class _Operations_
    {
        /// <summary>The builder's items as a spread; the builder keeps them.</summary>
        public static void ToSpread<T>(SpreadBuilder<T> Input, out SpreadBuilder<T> Output, out Spread<T> Result)
        {
            Result = Input.ToSpread();
            Output = Input;
        }
    }
}
