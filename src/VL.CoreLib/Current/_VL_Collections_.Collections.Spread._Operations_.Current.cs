using System.Collections.Generic;
using System.Linq;
using VL.Lib.Collections;

namespace _VL_Collections_.Collections.Spread
{
    // Current-generation operations (out-form), beside the older ones of 061.
    public static partial class _Operations_
    {
        public static void Flatten<TSpread, T>(Spread<TSpread> Input, out Spread<T> Output) where TSpread : IEnumerable<T>
        {
            Output = Input.SelectMany(x => (IEnumerable<T>)x ?? Enumerable.Empty<T>()).ToSpread();
        }

        public static void FromValue<T>(T Input, out Spread<T> Output) => Output = Spread.Create(Input);

        public static void Count<T>(Spread<T> Input, out int Count) => Count = Input?.Count ?? 0;
    }
}
