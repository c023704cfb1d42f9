using System.Text;
using Microsoft.Extensions.ObjectPool;
using VL.Core.Utils;

namespace VL.Lang.Platforms.Roslyn;

/// <summary>
/// Avoid pooling these StringBuilder as they don't account for allocations somewhere else and thus have unlimited capacity. Unlimited capacity results in having one StringBuilder per thread with a capacity of like 128 MB in bad cases (System.Text.StringBuilder.MaxCapacity). Bad because we end up with a couple of GB of StringBuilder allocations in the worst case. Well, it happened before...
/// 
/// Ideally we would create a custom pool for StringBuilders that is able to account for allocations happening outside of them.
/// </summary>
sealed class StringBuilderPool(int maximumRetainedCapacity) : DefaultObjectPool<StringBuilder>(new StringBuilderPooledObjectPolicy() { MaximumRetainedCapacity = maximumRetainedCapacity })
{
    /// <summary>
    /// The maximum retained capacity was choosen as roughly double the size of our largest share addons + some margin
    /// </summary>
    public static readonly StringBuilderPool Default = new StringBuilderPool(1024 * 1024);
    /// <summary>
    /// The maximum retained capacity was choosen as roughly double the size of our largest share addons + some margin
    /// </summary>
    public static readonly StringBuilderPool Large = new StringBuilderPool(10 * 1024 * 1024);

    // Builders retained by Default are capped at 1 MiB of capacity; Large allows 10 MiB for bigger
    // outputs. Dispose the returned wrapper to give the builder back.
    public static Pooled<StringBuilder> Rent() => Default.Get().AsPooled(Default);
    public static Pooled<StringBuilder> RentLarge() => Large.Get().AsPooled(Large);
}
