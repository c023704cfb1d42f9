/*
 * Wraps a bound UdpClient with a background thread that blocks on Receive and decodes each
 * datagram with OSCCodec.DecodePacket. That thread raises Received, and only when decoding yields
 * at least one message. Send uses the same socket, so outgoing packets leave from the bound local
 * port. Dispose sets the volatile flag before closing the client; the closed client makes the
 * blocked Receive fail, and the loop then exits.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace VL.OSC
{
    /// <summary>
    /// A UDP socket that sends OSC packets and hands every received packet, decoded into its
    /// messages, to the Received callback (on the receiving thread).
    /// </summary>
    public sealed class OSCSocket : IDisposable
    {
        readonly UdpClient client;
        readonly Thread thread;
        volatile bool disposed;

        public event Action<IPEndPoint, List<(string Address, string TypeTags, byte[] Arguments)>> Received;

        public OSCSocket(IPEndPoint localEndPoint)
        {
            client = new UdpClient(localEndPoint.AddressFamily);
            // The option is set before Bind, where it takes effect for the binding.
            client.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            client.Client.Bind(localEndPoint);
            thread = new Thread(ReceiveLoop) { IsBackground = true, Name = "OSC receive " + localEndPoint };
            thread.Start();
        }

        public IPEndPoint LocalEndPoint => (IPEndPoint)client.Client.LocalEndPoint;

        public void Send(byte[] packet, IPEndPoint target) => client.Send(packet, packet.Length, target);

        void ReceiveLoop()
        {
            while (!disposed)
            {
                try
                {
                    var remote = new IPEndPoint(IPAddress.Any, 0);
                    var packet = client.Receive(ref remote);
                    var messages = OSCCodec.DecodePacket(packet);
                    if (messages.Count > 0)
                        Received?.Invoke(remote, messages);
                }
                catch (SocketException)
                {
                    // A socket error after Dispose ends the loop; any other socket error drops
                    // that packet and receiving continues.
                    if (disposed)
                        return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
            }
        }

        public static IPAddress ParseAddress(string ip)
        {
            if (string.IsNullOrWhiteSpace(ip))
                return IPAddress.Any;
            if (IPAddress.TryParse(ip, out var address))
                return address;
            // A host name resolves to its first IPv4 address, and loopback is used when it has
            // none; a blank string gives Any.
            foreach (var candidate in Dns.GetHostAddresses(ip))
                if (candidate.AddressFamily == AddressFamily.InterNetwork)
                    return candidate;
            return IPAddress.Loopback;
        }

        public void Dispose()
        {
            if (disposed)
                return;
            disposed = true;
            client.Close();
        }
    }
}
