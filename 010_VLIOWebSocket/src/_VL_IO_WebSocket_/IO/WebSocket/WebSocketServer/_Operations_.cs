/*
 * Supplies the default value of WebSocketServer_C by returning whatever the core NULL operation
 * writes into Output, without constructing a server.
 */
using System.Runtime.CompilerServices;
using VL.AppServices.CompilerServices;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.Import;

namespace _VL_IO_WebSocket_.IO.WebSocket.WebSocketServer
{
    public static class _Operations_
    {
        #region Nodes
        /// <summary>
        /// AggressiveInlining asks the JIT to inline this thin wrapper at its call sites.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [CreateDefault()]
        [Element(DocumentId = "Q3MKfK04xKfPYa5St0vmZn", PersistentId = "BgLhtr2HemXQUmYCxEOoI7", Name = "CreateDefault")]
        [ShowCategory(false)]
        [Smell(SymbolSmell.Hidden)]
        [return: Pin(Name = "Output", IsState = true)]
        public static WebSocketServer_C CreateDefault()
        {
            _CoreLibBasics_.Primitive.Object._Operations_.NULL<WebSocketServer_C>(out var Output);

            return Output;
        }

        #endregion Nodes
    }
}
