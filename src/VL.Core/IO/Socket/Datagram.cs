using System.Net;
using VL.Lib.Collections;

namespace VL.Lib.IO.Socket
{
    /// <summary>A UDP datagram: the payload and the end point it goes to or came from.</summary>
    public sealed class Datagram
    {
        public Datagram(IPEndPoint remoteEndPoint, Spread<byte> payload)
        {
            RemoteEndPoint = remoteEndPoint;
            Payload = payload ?? Spread<byte>.Empty;
        }

        public IPEndPoint RemoteEndPoint { get; }

        public Spread<byte> Payload { get; }
    }
}
