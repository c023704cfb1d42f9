/*
 * Keeps a per-key count of additions beside the stored values, so a key stays present until it has
 * been removed as many times as it was added; the indexer setter, Add and Remove all work through
 * the shared count table.
 */
using System.Collections.Generic;

namespace VL.Core
{
    public class RefCountedDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public new TValue this[TKey key]
        {
            get
            {
                return base[key];
            }
            set
            {
                // Assigning through the indexer counts as another addition, even for an existing
                // key.
                Add(key, value);
            }
        }

        private Dictionary<TKey, int> FRefCountDict = new Dictionary<TKey, int>();

        public int GetRefCount(TKey key)
        {
            int num = 0;
            // Unknown keys leave num at 0.
            FRefCountDict.TryGetValue(key, out num);
            return num;
        }


        /// <summary>
        /// These members hide rather than override the base ones, so calls through a plain
        /// Dictionary reference skip the counting.
        /// </summary>
        public new void Add(TKey key, TValue value)
        {
            if (base.ContainsKey(key))
            {
                base[key] = value;
                // Adding key k twice keeps the latest value and a count of 2.
                FRefCountDict[key]++;
            }
            else
            {
                base[key] = value;
                FRefCountDict[key] = 1;
            }
        }

        public new bool Remove (TKey key)
        {
            if (base.ContainsKey(key))
            {
                // With count 2, Remove only drops it to 1 and still returns true; the entry goes
                // only when the count was 1.
                if (FRefCountDict[key] > 1) FRefCountDict[key]--;
                else
                {
                    base.Remove(key);
                    FRefCountDict.Remove(key);
                }
                return true;
            }
            return false;
        }
    }
}
