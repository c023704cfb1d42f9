/*
 * Creates a WebSocketServer whose callbacks come from a witness struct and whose address settings
 * are fixed, and passes an existing server through. The witness has to supply default delegates
 * for three roles: initialize builds a TState from a Behavior, message folds each incoming
 * MessageEventArgs into a new TState, and deinitialize receives the final TState.
 * __RunWebSocketServer returns its input unchanged.
 */
using VL.Core;
using VL.Lib.IO.Socket;
using System;
using System.Runtime.CompilerServices;
using WebSocketSharp;
namespace _VL_CoreLib_Experimental_.IO.WebSocket.WebSocketServer
{
    [System.Serializable]
    [VL.Core.ElementAttribute(TracingId=40571)]
    public static class _Operations_ 
    {
        /// <summary>
        /// The where clause requires TWitness to implement IAdaptiveCreateDefault for all three
        /// delegate types; each CreateDefault call below picks its overload from the type of its
        /// out variable.
        /// </summary>
        [VL.Core.CompilerServices.CreateNewAttribute]
        public static VL.Lib.IO.Socket.WebSocketServer<TState> __Create__<TWitness, TState>(VL.Core.NodeContext Node_Context_In)
        where TWitness : struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<System.Action<TState>>
        , _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<System.Func<VL.Lib.IO.Socket.WebSocketServer<TState>.Behavior, TState>>
        , _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<System.Func<TState, WebSocketSharp.MessageEventArgs, TState>>
        {
            RuntimeHelpers.EnsureSufficientExecutionStack();
            Node_Context_In = Node_Context_In.WithIsImmutable(false);
            
            TWitness __witness__ = default(TWitness);
            System.Action<TState> deinitialize_In;
            __witness__.CreateDefault(out deinitialize_In);
            System.Func<VL.Lib.IO.Socket.WebSocketServer<TState>.Behavior, TState> initialize_In;
            __witness__.CreateDefault(out initialize_In);
            System.Func<TState, WebSocketSharp.MessageEventArgs, TState> message_In;
            __witness__.CreateDefault(out message_In);
            // Named arguments bind each delegate to its parameter regardless of order; url, path
            // and port are fixed literals, not taken from the caller.
            return new VL.Lib.IO.Socket.WebSocketServer<TState>(url_In: "ws://localhost", absolutePath_In: "/test"    , port_In: 0, initialize_In: initialize_In, message_In: message_In, deinitialize_In: deinitialize_In);
        }
        /// <summary>
        /// Returns the same server reference, without calling anything on it.
        /// </summary>
        public static VL.Lib.IO.Socket.WebSocketServer<TState> __RunWebSocketServer<TState>(VL.Lib.IO.Socket.WebSocketServer<TState> Input_In)
        {
            var __result__ = Input_In;
            return __result__;
        }
    }
}
