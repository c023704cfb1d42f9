/*
 * Supplies the default value for the read-only dictionary category: the method marked
 * [CreateDefault] returns the shared ImmutableDictionary<T1, T2>.Empty, whose add operations
 * return new dictionaries and leave it unchanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Lib.Collections;
using VL.Lib.Mathematics;

namespace _VL_Collections_.Collections.Interfaces.IReadOnlyDictionary.Advanced
{
    [Serializable]
    public static class _Operations_
    {
        #region Factories

        [CreateDefault]
        public static ImmutableDictionary<T1, T2> CreateDefault<T1, T2>() 
        {
            return ImmutableDictionary<T1, T2>.Empty;
        }

        #endregion
    }
}
