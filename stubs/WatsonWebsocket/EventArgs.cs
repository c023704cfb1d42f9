// Stand-in for WatsonWebsocket's event arguments and client metadata (called members only).
using System;
using System.Net.WebSockets;

namespace WatsonWebsocket
{
    /// <summary>A connected client as the server knows it.</summary>
    public class ClientMetadata
    {
        public Guid Guid { get; } = Guid.NewGuid();
        public string IpPort { get; }
        internal WebSocket Ws { get; }

        internal ClientMetadata(string ipPort, WebSocket ws)
        {
            IpPort = ipPort;
            Ws = ws;
        }

        public override string ToString() => $"[{Guid}|{IpPort}]";
    }

    public class ConnectionEventArgs : EventArgs
    {
        public ClientMetadata Client { get; }
        internal ConnectionEventArgs(ClientMetadata client) { Client = client; }
    }

    public class DisconnectionEventArgs : EventArgs
    {
        public ClientMetadata Client { get; }
        internal DisconnectionEventArgs(ClientMetadata client) { Client = client; }
    }

    public class MessageReceivedEventArgs : EventArgs
    {
        /// <summary>The sender (the server's metadata on the client side).</summary>
        public ClientMetadata Client { get; }
        public ArraySegment<byte> Data { get; }
        public WebSocketMessageType MessageType { get; }

        internal MessageReceivedEventArgs(ClientMetadata client, ArraySegment<byte> data, WebSocketMessageType messageType)
        {
            Client = client;
            Data = data;
            MessageType = messageType;
        }
    }
}
