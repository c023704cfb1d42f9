using System;
using System.Collections.Generic;
using System.Linq;

namespace VL.Lib
{
    /// <summary>Sequences seen as memory.</summary>
    public static class MemoryUtils
    {
        /// <summary>The elements as read-only memory (an array is used as it is, other lists are copied).</summary>
        public static ReadOnlyMemory<T> AsReadOnlyMemory<T>(IReadOnlyList<T> input) => input is T[] array ? array : (input ?? new T[0]).ToArray();
    }
}
