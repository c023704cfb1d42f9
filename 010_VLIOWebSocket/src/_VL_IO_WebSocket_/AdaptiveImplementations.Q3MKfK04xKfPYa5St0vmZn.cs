/*
 * Supplies default values and an integer comparison for particular types, for generic code in the
 * WebSocket library to call, without any shared state. The struct implements the core library's
 * adaptive interfaces for several event-argument types, bool, char and int. Each method copies a
 * core-library result into its out parameter through a local. The static lookup class does the
 * same for the library's client, server and counter types and for client metadata, mostly by
 * delegating to each type's own creation operation. No method depends on another, so calls may
 * come in any order.
 */
using System;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.Diagnostics;

using WatsonWebsocket;

namespace _VL_IO_WebSocket_
{
    public struct __AdaptiveImplementations__Q3MKfK04xKfPYa5St0vmZn : 
        _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<WatsonWebsocket.MessageReceivedEventArgs>, 
        _CoreLibBasics_.Math.IAdaptiveOperatorGreater<int>, 
        _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<bool>, 
        _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<WatsonWebsocket.ConnectionEventArgs>, 
        _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<WatsonWebsocket.DisconnectionEventArgs>, 
        _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<char>
    {
        public static void CreateDefault(out WatsonWebsocket.MessageReceivedEventArgs Output_Out)
        {
            global::WatsonWebsocket.MessageReceivedEventArgs __dummy0__;
            _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<global::WatsonWebsocket.MessageReceivedEventArgs>
            (out __dummy0__);
            Output_Out = __dummy0__;
        }

        /// <summary>
        /// Arguments are forwarded in the same order, so Input_In is the left operand and
        /// Input_2_In the right one; swapping them would invert the comparison.
        /// </summary>
        public static void OperatorGreater(int Input_In, int Input_2_In, out bool Result_Out)
        {
            int __local_in0__ = Input_In;
            int __local_in1__ = Input_2_In;
            bool __dummy0__;
            _CoreLibBasics_.Primitive.Integer32._Operations_.OperatorGreater(__local_in0__, 
            __local_in1__, out __dummy0__);
            Result_Out = __dummy0__;
        }

        public static void CreateDefault(out bool Output_Out)
        {
            bool __dummy0__;
            _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<bool>(out __dummy0__);
            Output_Out = __dummy0__;
        }

        public static void CreateDefault(out WatsonWebsocket.ConnectionEventArgs Output_Out)
        {
            global::WatsonWebsocket.ConnectionEventArgs __dummy0__;
            _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<global::WatsonWebsocket.ConnectionEventArgs>
            (out __dummy0__);
            Output_Out = __dummy0__;
        }

        public static void CreateDefault(out WatsonWebsocket.DisconnectionEventArgs Output_Out)
        {
            global::WatsonWebsocket.DisconnectionEventArgs __dummy0__;
            _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<global::WatsonWebsocket.DisconnectionEventArgs>
            (out __dummy0__);
            Output_Out = __dummy0__;
        }

        public static void CreateDefault(out char Output_Out)
        {
            // Unlike the other defaults in this struct, char takes its default from a
            // Char-specific operation that returns a value instead of writing to an out parameter.
            char __dummy0__ = _CoreLibBasics_.Primitive.Char._Operations_.CreateDefault();
            Output_Out = __dummy0__;
        }
    }

    public static class __AdaptiveNodeLookup__Q3MKfK04xKfPYa5St0vmZn
    {
        public static void CreateDefault(out _VL_IO_WebSocket_.IO.WebSocket.WebSocketClient_C Output_Out)
        {
            _VL_IO_WebSocket_.IO.WebSocket.WebSocketClient_C __dummy0__ = 
            _VL_IO_WebSocket_.IO.WebSocket.WebSocketClient._Operations_.CreateDefault();
            Output_Out = __dummy0__;
        }

        public static void CreateDefault(out _VL_IO_WebSocket_.IO.WebSocket.WebSocketServer_C Output_Out)
        {
            _VL_IO_WebSocket_.IO.WebSocket.WebSocketServer_C __dummy0__ = 
            _VL_IO_WebSocket_.IO.WebSocket.WebSocketServer._Operations_.CreateDefault();
            Output_Out = __dummy0__;
        }

        /// <summary>
        /// Makes the same call as the struct's MessageReceivedEventArgs default, so both paths
        /// produce their value the same way.
        /// </summary>
        public static void CreateDefault(out WatsonWebsocket.MessageReceivedEventArgs Output_Out)
        {
            global::WatsonWebsocket.MessageReceivedEventArgs __dummy0__;
            _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<global::WatsonWebsocket.MessageReceivedEventArgs>
            (out __dummy0__);
            Output_Out = __dummy0__;
        }

        public static void CreateDefault(out _VL_IO_WebSocket_.IO.WebSocket.Counter_C Output_Out)
        {
            // Counter_C is created through a static method on the type itself, while client and
            // server go through their _Operations_ classes.
            _VL_IO_WebSocket_.IO.WebSocket.Counter_C __dummy0__ = 
            _VL_IO_WebSocket_.IO.WebSocket.Counter_C.CreateDefault();
            Output_Out = __dummy0__;
        }

        public static void CreateDefault(out WatsonWebsocket.ClientMetadata Output_Out)
        {
            global::WatsonWebsocket.ClientMetadata __dummy0__;
            _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<global::WatsonWebsocket.ClientMetadata>
            (out __dummy0__);
            Output_Out = __dummy0__;
        }
    }
}
