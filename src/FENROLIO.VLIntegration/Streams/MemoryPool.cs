using System.Collections.Generic;

namespace FENROLIO.Utils.Streams
{
    /// <summary>
    /// Arrays to borrow for the time of an evaluation: GetArray hands out an array of at least the
    /// asked length (a returned one if there is), PutArray gives it back.
    /// </summary>
    public static class MemoryPool<T>
    {
        static readonly Stack<T[]> arrays = new Stack<T[]>();

        public static T[] GetArray(int length)
        {
            lock (arrays)
            {
                if (arrays.Count > 0 && arrays.Peek().Length >= length)
                    return arrays.Pop();
            }
            return new T[length];
        }

        public static void PutArray(T[] array)
        {
            System.Array.Clear(array, 0, array.Length);
            lock (arrays)
                arrays.Push(array);
        }
    }
}
