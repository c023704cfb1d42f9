namespace _VL_Collections_.Collections.HashSet
{
    [global::System.Serializable]
    [VL.Core.ElementAttribute(TracingId = 23860u)]
    public static partial class _Operations_
    {
        [VL.Core.CompilerServices.CreateDefault]
        public static global::System.Collections.Immutable.ImmutableHashSet<T> CreateDefault<T>() => global::System.Collections.Immutable.ImmutableHashSet<T>.Empty;
    }
}
