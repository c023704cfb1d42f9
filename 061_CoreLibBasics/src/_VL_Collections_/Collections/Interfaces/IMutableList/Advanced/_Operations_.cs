/*
 * Gives the default value for the mutable list interface by handing off to the MutableList
 * default.
 */
using VL.Core;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
namespace _VL_Collections_.Collections.Interfaces.IMutableList.Advanced
{
    [System.Serializable]
    [VL.Core.ElementAttribute(TracingId=83089)]
    public static class _Operations_
    {
        [VL.Core.CompilerServices.CreateDefaultAttribute]
        public static System.Collections.Generic.List<T> CreateDefault<T>()
        {
            System.Collections.Generic.List<T> __result__;
            // Delegating keeps the interface default and the MutableList default the same for
            // every T.
            __result__ = _VL_Collections_.Collections.Mutable.MutableList.Advanced._Operations_.CreateDefault<T>();
                
            return __result__;
        }
    }
}
