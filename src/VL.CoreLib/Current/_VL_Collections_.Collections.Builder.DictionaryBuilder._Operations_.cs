/*
 * Each call gives a new, empty builder for an immutable dictionary that uses the default key
 * comparer.
 */
using System.Collections.Immutable;

namespace _VL_Collections_.Collections.Builder.DictionaryBuilder
{
    public static class _Operations_
    {
        /// <summary>An empty dictionary builder.</summary>
        public static ImmutableDictionary<TKey, TValue>.Builder CreateDefault<TKey, TValue>() => ImmutableDictionary.CreateBuilder<TKey, TValue>();
    }
}
