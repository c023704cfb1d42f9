/*
 * Lets callers treat an uninitialized (default) ImmutableArray as empty, and returns any other
 * array as it is.
 */
using System.Collections.Immutable;

namespace System.Collections.Immutable
{
    static class ImmutableCollectionsExtensions
    {
        public static ImmutableArray<T> EmptyIfDefault<T>(this ImmutableArray<T> array)
        {
            return array.IsDefault ? ImmutableArray<T>.Empty : array;
        }
    }
}
