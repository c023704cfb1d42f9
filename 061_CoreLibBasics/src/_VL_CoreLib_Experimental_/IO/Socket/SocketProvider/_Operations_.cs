/*
 * Creates SocketProvider instances tied to one frame clock. That clock is built once, when the
 * class is initialized, and every provider made through __Create__ receives it.
 */
using VL.Core;
using System;
using _CoreLibBasics_;
using System.Runtime.CompilerServices;
namespace _VL_CoreLib_Experimental_.IO.Socket.SocketProvider
{
    [System.Serializable]
    [VL.Core.ElementAttribute(TracingId=40571)]
    public static class _Operations_ 
    {
        [VL.Core.CompilerServices.CreateNewAttribute]
        public static VL.Lib.IO.Socket.SocketProvider __Create__(VL.Core.NodeContext Node_Context_In)
        {
            RuntimeHelpers.EnsureSufficientExecutionStack();
            Node_Context_In = Node_Context_In.WithIsImmutable(false);
            
            return new VL.Lib.IO.Socket.SocketProvider          (__Clock0);
        }
        
        /// <summary>
        /// A static initializer runs before __Create__ first uses the class, so the clock is always
        /// set; every provider shares this one instance.
        /// </summary>
        private static VL.Lib.Animation.IFrameClock __Clock0 = _CoreLibBasics_.Animation.IFrameClock.Advanced._Operations_.CreateDefault();
    }
}
