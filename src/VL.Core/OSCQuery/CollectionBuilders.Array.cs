/*
 * Collects the items of a pin group into an array, and hands back the previous array itself when
 * nothing changed, so the result keeps its reference across updates with the same items.
 */
using System.Collections.Generic;

namespace VL.Core.Utils
{
    public static partial class CollectionBuilders
    {
        /// <summary>
        /// The builder of a pin group held as an array: Commit hands back the previous array when
        /// the items are the same.
        /// </summary>
        public static ArrayBuilder<T> GetBuilder<T>(T[] previous, int capacity = 16) => new ArrayBuilder<T>(previous, capacity);

        public struct ArrayBuilder<T>
        {
            readonly T[] previous;
            readonly List<T> items;

            internal ArrayBuilder(T[] previous, int capacity)
            {
                this.previous = previous;
                items = new List<T>(capacity);
            }

            public int Count => items.Count;

            public void Add(T item) => items.Add(item);

            public T[] Commit()
            {
                // Reuse needs the same length and each item equal by EqualityComparer<T>.Default:
                // with previous [1, 2], adding 1 and 2 returns previous itself, while adding 1 and
                // 3, or a null previous, yields a new array.
                if (previous != null && previous.Length == items.Count)
                {
                    var comparer = EqualityComparer<T>.Default;
                    var same = true;
                    for (int i = 0; i < items.Count && same; i++)
                        same = comparer.Equals(previous[i], items[i]);
                    if (same)
                        return previous;
                }
                return items.ToArray();
            }
        }
    }
}
