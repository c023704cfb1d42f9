/*
 * Gives the default value for the IDictionary interface as the shared empty ImmutableDictionary,
 * which uses the default key comparer for T1.
 */
using VL.Core;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Collections.Immutable;
namespace _VL_Collections_.Collections.Interfaces.IDictionary.Advanced
{
    [System.Serializable]
    [VL.Core.ElementAttribute(TracingId=83089)]
    public static class _Operations_
    {
        [VL.Core.CompilerServices.CreateDefaultAttribute]
        public static System.Collections.Immutable.ImmutableDictionary<T1, T2> CreateDefault<T1, T2>()
        {
            System.Collections.Immutable.ImmutableDictionary<T1, T2> __result__;
            __result__ = System.Collections.Immutable.ImmutableDictionary<T1, T2>.Empty;
                
            return __result__;
        }
    }
}
