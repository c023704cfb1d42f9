using System;
using System.Collections.Generic;

namespace VL.Core
{
    public static class DictionaryExtensions
    {
        // TKey comes from the dictionary alone (the key is a TArg), so the factory sees the
        // dictionary's tuple element names.
        extension<TKey, TValue>(Dictionary<TKey, TValue> dictionary)
        {
            /// <summary>
            /// The value of the key; made by the factory and stored when the key is missing.
            /// </summary>
            public TValue EnsureValue<TArg>(TArg key, Func<TKey, TValue> factory) where TArg : TKey
            {
                if (!dictionary.TryGetValue(key, out var value))
                    dictionary.Add(key, value = factory(key));
                return value;
            }
        }
    }
}
