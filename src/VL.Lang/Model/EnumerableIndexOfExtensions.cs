using System;
using System.Collections.Generic;

namespace VL.Model
{
    /// <summary>
    /// Missing helper of VL.Lang, written from its caller (Internal.ModelExtensions.Update): the index of the
    /// first item that matches, -1 if none does.
    /// </summary>
    internal static class EnumerableIndexOfExtensions
    {
        public static int IndexOf<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            var i = 0;
            foreach (var item in source)
            {
                if (predicate(item))
                    return i;
                i++;
            }
            return -1;
        }
    }
}
