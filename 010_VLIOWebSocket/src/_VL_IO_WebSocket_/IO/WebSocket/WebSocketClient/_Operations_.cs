/*
 * Supplies the default value of WebSocketClient_C by returning whatever the core NULL operation
 * writes into Output, without constructing a client.
 */
using System.Runtime.CompilerServices;
using VL.AppServices.CompilerServices;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.Import;

namespace _VL_IO_WebSocket_.IO.WebSocket.WebSocketClient
{
    public static class _Operations_
    {
        #region Nodes
        /// <summary>
        /// AggressiveInlining asks the JIT to inline this thin wrapper at its call sites.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [CreateDefault()]
        [Element(DocumentId = "Q3MKfK04xKfPYa5St0vmZn", PersistentId = "BGQawMEYo4ZNtDNP9TNOjb", Name = "CreateDefault")]
        [ShowCategory(false)]
        [Smell(SymbolSmell.Hidden)]
        [return: Pin(Name = "Output", IsState = true)]
        public static WebSocketClient_C CreateDefault()
        {
            _CoreLibBasics_.Primitive.Object._Operations_.NULL<WebSocketClient_C>(out var Output);

            return Output;
        }

        #endregion Nodes
    }
}
