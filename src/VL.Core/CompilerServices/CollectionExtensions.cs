using System;
using System.Collections.Generic;
using System.Linq;
using VL.Lib.Collections;

namespace VL.Core.CompilerServices
{
    /// <summary>
    /// Views of spreads the generated code reads from.
    /// </summary>
    public static class CollectionExtensions
    {
        public static ReadOnlySpan<T> AsSpan<T>(Spread<T> spread) => spread is null ? default : spread.AsImmutableArray().AsSpan();

        public static T[] AsArray<T>(this Spread<T> spread) => spread is null ? Array.Empty<T>() : spread.AsImmutableArray().ToArray();

        public static Spread<object> CreateSpreadOfObjects<T>(IEnumerable<T> items) => items.Cast<object>().ToSpread();

        public static Spread<object> CreateSpreadOfObjects() => Spread<object>.Empty;
    }
}
