using System.Collections.Concurrent;
using System.Collections.Generic;

namespace VL.Core.Utils
{
    /// <summary>
    /// A pool of dictionaries of one key/value type: Get hands one out wrapped in Pooled (disposing returns it),
    /// Rent/Return hand out and take back a plain dictionary (cleared on return).
    /// </summary>
    internal sealed class DictionaryPool<TKey, TValue>
    {
        public static DictionaryPool<TKey, TValue> Default { get; } = new DictionaryPool<TKey, TValue>();

        private readonly ConcurrentBag<Dictionary<TKey, TValue>> dictionaries = new ConcurrentBag<Dictionary<TKey, TValue>>();

        public Pooled<Dictionary<TKey, TValue>> Get() => Pooled.GetDictionary<TKey, TValue>();

        public Dictionary<TKey, TValue> Rent() => dictionaries.TryTake(out var d) ? d : new Dictionary<TKey, TValue>();

        public void Return(Dictionary<TKey, TValue> dictionary)
        {
            dictionary.Clear();
            dictionaries.Add(dictionary);
        }
    }
}
