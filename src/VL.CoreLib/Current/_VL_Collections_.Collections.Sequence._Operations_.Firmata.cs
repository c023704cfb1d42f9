using System.Collections.Generic;

namespace _VL_Collections_.Collections.Sequence
{
    // Current-generation operations (out-form) the Firmata library (047) calls.
    public static partial class _Operations_
    {
        /// <summary>A sequence of the one value.</summary>
        public static void FromValue<T>(T Input, out IEnumerable<T> Output) => Output = new[] { Input };
    }
}
