/*
 * Adds EmptyIfDefault, which turns an uninitialized (default) ImmutableArray into Empty so callers
 * can enumerate it safely.
 */
namespace System.Collections.Immutable
{
    static class ImmutableCollectionsExtensions
    {
        public static ImmutableArray<T> EmptyIfDefault<T>(this ImmutableArray<T> array)
        {
            if (array.IsDefault) 
                return ImmutableArray<T>.Empty; 
            
            return array;
        }
    }
}
