/*
 * Supplies default values for the non-generic collection interfaces: an empty Spread of object for
 * ICollection, and an empty object array for the sequence interface. Neither method takes input or
 * keeps state.
 */
using VL.Core;
using System.Runtime.CompilerServices;
namespace _VL_Collections_.Collections.Interfaces.ICollection_NonGeneric.Advanced
{
    [System.Serializable]
    [VL.Core.ElementAttribute(TracingId=83089)]
    public static class _Operations_
    {
        [VL.Core.CompilerServices.CreateDefaultAttribute]
        public static VL.Lib.Collections.Spread<object> CreateDefault()
        {
            VL.Lib.Collections.Spread<object> __result__;
            __result__ = VL.Lib.Collections.Spread<object>.Empty;
                
            return __result__;
        }
    }
}
namespace _VL_Collections_.Collections.Interfaces.Sequence_NonGeneric.Advanced
{
    [System.Serializable]
    [VL.Core.ElementAttribute(TracingId=83089)]
    public static class _Operations_
    {
        [VL.Core.CompilerServices.CreateDefaultAttribute]
        public static object[] CreateDefault()
        {
            object[] __result__;
            // Array.Empty returns one cached zero-length array per element type, so every call
            // returns the same instance and nothing is allocated.
            __result__ = System.Array.Empty<object>                     ();
                
            return __result__;
        }
    }
}
