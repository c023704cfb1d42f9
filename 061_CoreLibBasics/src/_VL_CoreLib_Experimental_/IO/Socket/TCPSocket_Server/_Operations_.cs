/*
 * Creates TCPServerSocket instances that run on a frame clock. The clock is made once when the
 * class is initialized and is passed to each server created through __Create__.
 */
using VL.Core;
using VL.Lib.IO.Socket;
using _CoreLibBasics_;
using System;
using System.Runtime.CompilerServices;
namespace _VL_CoreLib_Experimental_.IO.Socket.TCPSocket_Server
{
    [System.Serializable]
    [VL.Core.ElementAttribute(TracingId=40571)]
    public static class _Operations_ 
    {
        [VL.Core.CompilerServices.CreateNewAttribute]
        public static VL.Lib.IO.Socket.TCPServerSocket __Create__(VL.Core.NodeContext Node_Context_In)
        {
            RuntimeHelpers.EnsureSufficientExecutionStack();
            Node_Context_In = Node_Context_In.WithIsImmutable(false);
            
            return new VL.Lib.IO.Socket.TCPServerSocket          (__Clock0);
        }
        
        /// <summary>
        /// Static field: built before the first __Create__ call and shared by every server socket
        /// this class creates.
        /// </summary>
        private static VL.Lib.Animation.IFrameClock __Clock0 = _CoreLibBasics_.Animation.IFrameClock.Advanced._Operations_.CreateDefault();
    }
}
