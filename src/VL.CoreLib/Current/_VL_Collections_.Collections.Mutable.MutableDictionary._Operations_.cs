/*
 * Supplies the default for a mutable dictionary node: a new, empty Dictionary on each call.
 */
using System.Collections.Generic;

namespace _VL_Collections_.Collections.Mutable.MutableDictionary
{
    public static class _Operations_
    {
        public static Dictionary<TKey, TValue> CreateDefault<TKey, TValue>() => new Dictionary<TKey, TValue>();
    }
}
