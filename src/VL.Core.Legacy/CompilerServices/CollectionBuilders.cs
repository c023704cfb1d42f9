/*
 * Keeps the older names of the spread builder. GetBuilder wraps the builder that VL.Core.Utils
 * returns for the previous spread and the capacity, and each member of the struct hands straight
 * on to that wrapped builder.
 */
using VL.Lib.Collections;

namespace VL.Core.CompilerServices
{
    /// <summary>
    /// The older code generation's name of VL.Core.Utils.CollectionBuilders.
    /// </summary>
    public static class CollectionBuilders
    {
        public static SpreadBuilder<T> GetBuilder<T>(Spread<T> previous, int capacity) => new SpreadBuilder<T>(VL.Core.Utils.CollectionBuilders.GetBuilder(previous, capacity));

        public struct SpreadBuilder<T>
        {
            VL.Core.Utils.CollectionBuilders.SpreadBuilder<T> builder;

            internal SpreadBuilder(VL.Core.Utils.CollectionBuilders.SpreadBuilder<T> builder)
            {
                this.builder = builder;
            }

            public int Count => builder.Count;

            public void Add(T item) => builder.Add(item);

            public Spread<T> Commit() => builder.Commit();
        }
    }
}
