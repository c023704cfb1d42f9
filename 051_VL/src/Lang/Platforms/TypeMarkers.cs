/*
 * Yields the marker types T, TCreate and TUpdate, in that order, when enumerated.
 */
using System;
using System.Collections.Generic;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Model;
using VL.Lang.Symbols;
using System.Runtime.Loader;
using VL.Core.Import;

namespace VL.Lang.Platforms
{
    static partial class TypeMarkers
    {
        public static IEnumerable<Type> GetAll()
        {
            yield return typeof(T);
            yield return typeof(TCreate);
            yield return typeof(TUpdate);
        }
    }
}
