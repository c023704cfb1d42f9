using System.Collections.Generic;
using VL.Core;

namespace _VL_Tokenizer_.IO
{
    /// <summary>
    /// A queue that takes a batch of items per update and hands out one item per update (the
    /// default while it is empty). Clear empties the queue before the new items go in.
    /// </summary>
    public sealed class Enqueue_P<T>
    {
        readonly Queue<T> queue = new Queue<T>();

        public static Enqueue_P<T> Create(NodeContext Node_Context) => new Enqueue_P<T>();

        public static Enqueue_P<T> CreateDefault() => new Enqueue_P<T>();

        public Enqueue_P<T> Update<TSpread, TAdaptive>(TSpread Input, bool Clear, out T Result, out int Queue_Length)
            where TSpread : IEnumerable<T>
        {
            if (Clear)
                queue.Clear();
            if (Input != null)
                foreach (var item in Input)
                    queue.Enqueue(item);
            Result = queue.Count > 0 ? queue.Dequeue() : default;
            Queue_Length = queue.Count;
            return this;
        }
    }
}
