using System.Collections.Generic;
using Microsoft.Extensions.ObjectPool;

namespace VL.Core.Utils
{
    /// <summary>
    /// A pool of hash sets of one element type (cleared when given back), like ListPool and the graph pool.
    /// </summary>
    internal sealed class HashSetPool<T> : DefaultObjectPool<HashSet<T>>
    {
        public static readonly HashSetPool<T> Default = new HashSetPool<T>();

        public HashSetPool() : base(new Policy())
        {
        }

        public HashSet<T> Rent() => Get();

        class Policy : PooledObjectPolicy<HashSet<T>>
        {
            public override HashSet<T> Create() => new HashSet<T>();

            public override bool Return(HashSet<T> obj)
            {
                obj.Clear();
                return true;
            }
        }
    }
}
