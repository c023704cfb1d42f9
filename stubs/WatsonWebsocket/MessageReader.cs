// Stand-in helper of the WatsonWebsocket replacement: reads one whole message (all frames) from a socket.
using System;
using System.IO;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;

namespace WatsonWebsocket
{
    static class MessageReader
    {
        /// <summary>Returns null when the peer closed the socket.</summary>
        public static async Task<Tuple<ArraySegment<byte>, WebSocketMessageType>> ReadAsync(WebSocket ws, byte[] buffer, CancellationToken token)
        {
            using (var ms = new MemoryStream())
            {
                while (true)
                {
                    var result = await ws.ReceiveAsync(new ArraySegment<byte>(buffer), token).ConfigureAwait(false);
                    if (result.MessageType == WebSocketMessageType.Close)
                        return null;
                    ms.Write(buffer, 0, result.Count);
                    if (result.EndOfMessage)
                        return Tuple.Create(new ArraySegment<byte>(ms.ToArray()), result.MessageType);
                }
            }
        }
    }
}
