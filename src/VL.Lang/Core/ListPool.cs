using System.Collections.Concurrent;
using System.Collections.Generic;

namespace VL.Core.Utils
{
    /// <summary>
    /// A pool of lists of one element type: a list given back is cleared and handed out again.
    /// </summary>
    internal sealed class ListPool<T>
    {
        public static ListPool<T> Default { get; } = new ListPool<T>();

        private readonly ConcurrentBag<List<T>> lists = new ConcurrentBag<List<T>>();

        public List<T> Get() => lists.TryTake(out var list) ? list : new List<T>();

        public List<T> Rent() => Get();

        public void Return(List<T> list)
        {
            list.Clear();
            lists.Add(list);
        }
    }
}
