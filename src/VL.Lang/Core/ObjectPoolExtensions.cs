using Microsoft.Extensions.ObjectPool;

namespace VL.Core.Utils
{
    /// <summary>
    /// Objects of an ObjectPool as Pooled values: disposing returns them to that pool
    /// (StringBuilderPool, IndentingStringBuilderPool, the graph and array builder pools).
    /// </summary>
    static class ObjectPoolExtensions
    {
        public static Pooled<T> AsPooled<T>(this T value, ObjectPool<T> pool) where T : class => Pooled.FromPool(value, pool.Return);

        public static Pooled<T> GetAsPooled<T>(this ObjectPool<T> pool) where T : class => pool.Get().AsPooled(pool);
    }
}
