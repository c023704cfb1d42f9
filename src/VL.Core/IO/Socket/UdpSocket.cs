/*
 * Keeps at most one IPv4 UDP socket, opened and bound by Update while enabled and closed when
 * disabled, disposed, or its settings change. Senders and receivers never own it: they borrow it
 * through the single Provider, whose handles hold whatever socket is current when they are taken,
 * or null while none is open.
 */
using System;
using System.Net;
using System.Net.Sockets;
using VL.Lib.Basics.Resources;

namespace VL.Lib.IO.Socket
{
    /// <summary>
    /// A UDP socket bound to a local end point while enabled; a new end point binds anew. It is
    /// handed to senders and receivers as a resource provider (whose handle holds null while the
    /// socket is closed).
    /// </summary>
    public sealed class UdpSocket : IDisposable
    {
        /// <summary>
        /// Guards the socket and the settings it was bound with; GetHandle takes the same lock, so
        /// it reads the socket either before or after an Update, never during one.
        /// </summary>
        readonly object gate = new object();
        System.Net.Sockets.Socket socket;
        IPEndPoint localEndPoint;
        bool reuseAddress;

        public UdpSocket()
        {
            Provider = new SocketProvider(this);
        }

        public IResourceProvider<System.Net.Sockets.Socket> Provider { get; }

        public bool IsOpen
        {
            get { lock (gate) return socket != null; }
        }

        public IResourceProvider<System.Net.Sockets.Socket> Update(IPEndPoint Local_End_Point, bool Reuse_Address, bool Enabled)
        {
            lock (gate)
            {
                var wanted = Enabled && Local_End_Point != null;
                // When wanted is true, Local_End_Point is non-null, so Equals is safe. With the
                // same end point and reuse flag the socket is kept; a change to either closes it
                // so the next block rebinds.
                if (socket != null && (!wanted || !Local_End_Point.Equals(localEndPoint) || Reuse_Address != reuseAddress))
                    Close();
                if (wanted && socket == null)
                {
                    var s = new System.Net.Sockets.Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                    try
                    {
                        // ReuseAddress only takes effect when set before Bind.
                        s.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, Reuse_Address);
                        s.Bind(Local_End_Point);
                        socket = s;
                        localEndPoint = Local_End_Point;
                        reuseAddress = Reuse_Address;
                    }
                    catch
                    {
                        // A failed bind leaves socket null, so handles carry null until a later
                        // Update succeeds.
                        s.Dispose();
                        throw;
                    }
                }
            }
            // The same Provider instance is returned every time, open or not.
            return Provider;
        }

        void Close()
        {
            socket?.Dispose();
            socket = null;
        }

        public void Dispose()
        {
            lock (gate)
                Close();
        }

        /// <summary>Lends the open socket; giving it back leaves it open (the UdpSocket owns it).</summary>
        sealed class SocketProvider : IResourceProvider<System.Net.Sockets.Socket>
        {
            readonly UdpSocket owner;

            public SocketProvider(UdpSocket owner) { this.owner = owner; }

            public IResourceHandle<System.Net.Sockets.Socket> GetHandle()
            {
                lock (owner.gate)
                    return new Handle(owner.socket);
            }
        }

        sealed class Handle : IResourceHandle<System.Net.Sockets.Socket>
        {
            public Handle(System.Net.Sockets.Socket resource) { Resource = resource; }

            public System.Net.Sockets.Socket Resource { get; }

            /// <summary>
            /// Giving the handle back leaves the socket open; only Update or Dispose closes it.
            /// </summary>
            public void Dispose() { }
        }
    }
}
