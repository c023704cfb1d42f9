/*
 * Hands out graphs and immutable-array builders taken from shared pools. Each is wrapped as Pooled
 * together with the pool it came from.
 */
using System.Collections.Immutable;
using VL.Core.Utils;
using VL.Lang.Helper;
using VL.Lang.Symbols;

namespace VL.Lang
{
    internal static class PooledUtils
    {
        public static Pooled<Graph<TKey, TValue>> GetGraph<TKey, TValue>()
        {
            return GraphPool<TKey, TValue>.Default.GetAsPooled();
        }

        public static Pooled<ImmutableArray<TOut>.Builder> OfTypeBuilder<TOut>(this ImmutableArray<ISymbol>.Builder source)
        {
            var pool = ImmutableArrayBuilderPool<TOut>.Default;
            var builder = pool.Get();
            // Only items whose runtime type is TOut are copied, in source order, and source itself
            // is left unchanged.
            foreach (var item in source)
                if (item is TOut filtered)
                    builder.Add(filtered);
            return builder.AsPooled(pool);
        }
    }
}
