/*
 * Supplies the default value for the ICollection category: the method marked [CreateDefault]
 * returns a new, empty List<T> on each call, so callers never share one mutable list.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Lib.Collections;
using VL.Lib.Mathematics;

namespace _VL_Collections_.Collections.Interfaces.ICollection.Advanced
{
    [Serializable]
    public static class _Operations_
    {
        #region Factories

        [CreateDefault]
        public static List<T> CreateDefault<T>() 
        {
            return new List<T>();
        }

        #endregion
    }
}
