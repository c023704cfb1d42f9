/*
 * Holds one shared empty dictionary and hash set per type argument; they are mutable, so callers
 * must not add to them.
 */
using System.Collections.Generic;

namespace VL.Lang.Symbols
{
    static class Dictionaries<TKey, TValue>
    {
        public static readonly Dictionary<TKey, TValue> Empty = new Dictionary<TKey, TValue>();
    }

    static class EmptyHashSet<TValue>
    {
        public static readonly HashSet<TValue> Empty = new HashSet<TValue>();
    }
}
