/*
 * The default read-only list is the shared empty spread rather than null.
 */
using System.Collections.Generic;
using VL.Lib.Collections;

namespace _VL_Collections_.Collections.Interfaces.IReadOnlyList
{
    public static partial class _Operations_
    {
        public static IReadOnlyList<T> CreateDefault<T>() => Spread<T>.Empty;
    }
}
