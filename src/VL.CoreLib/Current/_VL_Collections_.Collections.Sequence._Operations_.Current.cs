using System.Collections.Generic;
using System.Linq;

namespace _VL_Collections_.Collections.Sequence
{
    // Current-generation operations (out-form), beside the older ones of 061.
    public static partial class _Operations_
    {
        public static void Take<T>(IEnumerable<T> Input, int Count, out IEnumerable<T> Output) => Output = (Input ?? Enumerable.Empty<T>()).Take(Count);
    }
}
