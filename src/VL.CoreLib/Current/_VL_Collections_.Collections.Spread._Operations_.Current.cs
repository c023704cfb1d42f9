using System.Collections.Generic;
using System.Linq;
using VL.Lib.Collections;

namespace _VL_Collections_.Collections.Spread
{
    // Current-generation operations (out-form), beside the older ones of 061 (io's part; Flatten etc. are osc's).
    public static partial class _Operations_
    {
        public static void FromValue<T>(T Input, out Spread<T> Output) => Output = global::VL.Lib.Collections.Spread.Create(Input);
    }
}
