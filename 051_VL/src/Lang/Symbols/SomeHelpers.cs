using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using VL.Core.Utils;

namespace VL.Lang.Symbols;

public static class SomeHelpers
{
    //Create an immutable dictionary. Discard all keys and values where the key appears more than once. We don't want duplicated outputs.
    public static ImmutableDictionary<TKey, TValue> ToImmutableDictionaryWithEntriesOnlyThatDontConflict<TKey, TValue>(this IEnumerable<TValue> values, Func<TValue, TKey> keyselector, IEqualityComparer<TKey>? keyComparer = null) where TKey : notnull
    {
        var dict = Pooled.GetDictionaryBuilder<TKey, TValue>();
        var d = dict.Value;
        // The comparer is set before any Add, so duplicates are judged by it.
        if (keyComparer != null)
            d.KeyComparer = keyComparer;

        var keysFoundMultipleTimes = Pooled.GetList<TKey>();

        foreach (var value in values)
        {
            var key = keyselector(value);

            if (!d.ContainsKey(key))
            {
                d.Add(key, value);
            }
            else
            {
                // A key may be recorded more than once; removing an absent key again is harmless.
                keysFoundMultipleTimes.Value.Add(key);
            }
        }
        //remove keys afterwards
        foreach (var key in keysFoundMultipleTimes.Value)
        {
            // Removal must wait until every value is read: dropping a key at its second occurrence
            // would let a third occurrence re-add it. E.g. keys A,A,A: A is added once, recorded
            // twice, then removed, so A is absent.
            d.Remove(key);
        }
        keysFoundMultipleTimes.Free();
        return dict.ToImmutableAndFree();
    }
}
