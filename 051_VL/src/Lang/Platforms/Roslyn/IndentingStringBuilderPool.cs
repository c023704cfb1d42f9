/*
 * Pools indenting builders on top of a StringBuilderPool: Create wraps a builder taken from it
 * with four-space indentation, and Return hands back only that inner builder, so each rent builds
 * a new wrapper.
 */
using Microsoft.Extensions.ObjectPool;
using VL.Core.Utils;

namespace VL.Lang.Platforms.Roslyn;

sealed class IndentingStringBuilderPool : DefaultObjectPool<IndentingStringBuilder>
{
    private class Policy(StringBuilderPool pool) : PooledObjectPolicy<IndentingStringBuilder>
    {
        public override IndentingStringBuilder Create()
        {
            return new IndentingStringBuilder(pool.Get(), "    ");
        }

        public override bool Return(IndentingStringBuilder obj)
        {
            pool.Return(obj.Builder);
            // False makes the pool drop the wrapper; its builder is already back in the inner
            // pool, so keeping both would let two renters share one builder.
            return false;
        }
    }

    public static readonly IndentingStringBuilderPool Default = new IndentingStringBuilderPool(StringBuilderPool.Default);
    public static readonly IndentingStringBuilderPool Large = new IndentingStringBuilderPool(StringBuilderPool.Large);

    public IndentingStringBuilderPool(StringBuilderPool stringBuilderPool) : base(new Policy(stringBuilderPool))
    {
    }

    public static Pooled<IndentingStringBuilder> Rent() => Default.Get().AsPooled(Default);
    public static Pooled<IndentingStringBuilder> RentLarge() => Large.Get().AsPooled(Large);
}
