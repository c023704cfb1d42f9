/*
 * Gives the default value for the read-only list interface as the shared empty Spread of T.
 */
using VL.Core;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
namespace _VL_Collections_.Collections.Interfaces.IReadOnlyList.Advanced
{
    [System.Serializable]
    [VL.Core.ElementAttribute(TracingId=83089)]
    public static class _Operations_
    {
        [VL.Core.CompilerServices.CreateDefaultAttribute]
        public static VL.Lib.Collections.Spread<T> CreateDefault<T>()
        {
            VL.Lib.Collections.Spread<T> __result__;
            __result__ = VL.Lib.Collections.Spread<T>.Empty;
                
            return __result__;
        }
    }
}
