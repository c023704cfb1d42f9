using System.Collections.Immutable;
using Microsoft.Extensions.ObjectPool;

namespace VL.Core.Utils
{
    /// <summary>
    /// A pool of immutable array builders of one element type (cleared when given back); AsPooled hands one out as a
    /// Pooled value.
    /// </summary>
    internal sealed class ImmutableArrayBuilderPool<T> : DefaultObjectPool<ImmutableArray<T>.Builder>
    {
        public static readonly ImmutableArrayBuilderPool<T> Default = new ImmutableArrayBuilderPool<T>();

        public ImmutableArrayBuilderPool() : base(new Policy())
        {
        }

        class Policy : PooledObjectPolicy<ImmutableArray<T>.Builder>
        {
            public override ImmutableArray<T>.Builder Create() => ImmutableArray.CreateBuilder<T>();

            public override bool Return(ImmutableArray<T>.Builder obj)
            {
                obj.Clear();
                return true;
            }
        }
    }
}
