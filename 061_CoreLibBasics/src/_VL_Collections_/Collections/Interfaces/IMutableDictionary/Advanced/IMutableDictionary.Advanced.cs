/*
 * Supplies the default value for the mutable dictionary category: the method marked
 * [CreateDefault] returns a new, empty Dictionary<T1, T2> with the default key comparer on every
 * call.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Lib.Collections;
using VL.Lib.Mathematics;

namespace _VL_Collections_.Collections.Interfaces.IMutableDictionary.Advanced
{
    [Serializable]
    public static class _Operations_
    {
        #region Factories

        [CreateDefault]
        public static Dictionary<T1, T2> CreateDefault<T1, T2>() 
        {
            return new Dictionary<T1, T2>();
        }

        #endregion
    }
}
