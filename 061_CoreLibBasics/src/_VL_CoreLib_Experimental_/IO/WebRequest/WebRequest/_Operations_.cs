/*
 * Creates a System.Net.WebRequest through the static WebRequest.Create factory after checking that
 * enough stack is left. It returns the factory's result directly, with no settings changed.
 */
using System.Runtime.CompilerServices;
using VL.Core;
using System;
using System.IO;
using System.Net;
namespace _VL_CoreLib_Experimental_.IO.WebRequest.WebRequest
{
    [System.Serializable]
    [VL.Core.ElementAttribute(TracingId=40571)]
    public static class _Operations_ 
    {
        [VL.Core.CompilerServices.CreateNewAttribute]
        public static System.Net.WebRequest __Create__(VL.Core.NodeContext Node_Context_In)
        {
            RuntimeHelpers.EnsureSufficientExecutionStack();
            Node_Context_In = Node_Context_In.WithIsImmutable(false);
            
            System.Net.WebRequest __result__;
            // The argument is a fixed literal, so every call asks the factory for the same request
            // address.
            __result__ = System.Net.WebRequest.Create        ("");
                
            return __result__;
        }
    }
}
