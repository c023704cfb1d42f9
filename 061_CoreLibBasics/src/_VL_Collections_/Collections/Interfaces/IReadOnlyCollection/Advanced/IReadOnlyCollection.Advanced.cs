/*
 * Supplies the default value for the read-only collection category: the method marked
 * [CreateDefault] returns Spread<T>.Empty for the requested element type instead of building a new
 * spread.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Lib.Collections;
using VL.Lib.Mathematics;

namespace _VL_Collections_.Collections.Interfaces.IReadOnlyCollection.Advanced
{
    [Serializable]
    public static class _Operations_
    {
        #region Factories

        [CreateDefault]
        public static VL.Lib.Collections.Spread<T> CreateDefault<T>() 
        {
            return VL.Lib.Collections.Spread<T>.Empty;
        }

        #endregion
    }
}
