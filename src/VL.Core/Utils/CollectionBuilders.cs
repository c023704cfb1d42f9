/*
 * Items are collected in a fresh inner builder, and the earlier spread is read only on Commit,
 * which decides once whether to reuse that spread or build a new one.
 */
using System.Collections.Generic;
using VL.Lib.Collections;

namespace VL.Core.Utils
{
    /// <summary>
    /// Builders the generated code fills item by item; Commit hands back the previous spread when
    /// the items are the same, so an unchanged output stays the same instance.
    /// </summary>
    public static partial class CollectionBuilders
    {
        public static SpreadBuilder<T> GetBuilder<T>(Spread<T> previous, int capacity = 16) => new SpreadBuilder<T>(previous, capacity);

        public struct SpreadBuilder<T>
        {
            readonly Spread<T> previous;
            readonly VL.Lib.Collections.SpreadBuilder<T> builder;

            internal SpreadBuilder(Spread<T> previous, int capacity)
            {
                this.previous = previous;
                builder = new VL.Lib.Collections.SpreadBuilder<T>(capacity);
            }

            /// <summary>
            /// Sizes the inner builder to the earlier spread's count, or to zero when there is no
            /// earlier spread.
            /// </summary>
            public SpreadBuilder(Spread<T> previous)
                : this(previous, previous?.Count ?? 0)
            {
            }

            public int Count => builder.Count;

            public void Add(T item) => builder.Add(item);

            public void AddRange(IEnumerable<T> items) => builder.AddRange(items);

            public Spread<T> Commit()
            {
                // Reuse needs an earlier spread of equal length, so a null previous or a changed
                // count always builds a new spread.
                if (previous != null && previous.Count == builder.Count)
                {
                    var comparer = EqualityComparer<T>.Default;
                    var same = true;
                    // Compares position by position with T's default equality and stops at the
                    // first difference. Against previous [1,2,3], adding 1,2,3 returns previous,
                    // while adding 1,2,4 builds a new spread.
                    for (int i = 0; i < builder.Count && same; i++)
                        same = comparer.Equals(previous[i], builder[i]);
                    if (same)
                        return previous;
                }
                return builder.ToSpread();
            }
        }
    }
}
