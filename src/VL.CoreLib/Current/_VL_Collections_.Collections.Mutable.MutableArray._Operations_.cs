/*
 * Plain-array operations: making an array, copying a sequence into one, reading its length and
 * writing an item in place. A null input gives an empty array in FromSequence and a length of 0 in
 * Length.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VL.Core;

namespace _VL_Collections_.Collections.Mutable.MutableArray
{
    public static class _Operations_
    {
        public static T[] CreateDefault<T>() => Array.Empty<T>();

        /// <summary>
        /// A negative length is raised to 0, which gives an empty array.
        /// </summary>
        public static void Create<T>(NodeContext Node_Context, int Length, out T[] Output) => Output = new T[Math.Max(0, Length)];

        public static void FromSequence<T>(IEnumerable<T> Input, out T[] Output) => Output = Input?.ToArray() ?? Array.Empty<T>();

        public static void Length<T>(T[] Input, out T[] Output, out int Length)
        {
            Output = Input;
            Length = Input?.Length ?? 0;
        }

        /// <summary>The array's items (the array itself).</summary>
        public static void Decons<T>(T[] Input, out T[] Output) => Output = Input;

        public static void SetItem<T>(T[] Input, int Index, T Value, out T[] Output)
        {
            // Writes into the given array itself; an index outside 0..Length-1 throws
            // IndexOutOfRangeException.
            Input[Index] = Value;
            Output = Input;
        }
    }
}
