using VL.Lib.Collections;

namespace _VL_Collections_.Collections.Spread
{
    // Current-generation operations (out-form), beside the older ones of 061 (io's part; Flatten etc. are osc's).
    public static partial class _Operations_
    {
        /// <summary>The spread of the values of the node's pin group.</summary>
        public static void FromValue<T>(Spread<T> Input, out Spread<T> Output) => Output = Input ?? Spread<T>.Empty;
    }
}
