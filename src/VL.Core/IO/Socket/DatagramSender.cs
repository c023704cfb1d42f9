using System;
using System.Linq;
using VL.Core;
using VL.Lib.Basics.Resources;

namespace VL.Lib.IO.Socket
{
    /// <summary>
    /// Sends each datagram the input pushes through the socket the provider hands out (nothing
    /// while the socket is closed). A new input or provider subscribes anew.
    /// </summary>
    public sealed class DatagramSender : IDisposable
    {
        readonly NodeContext nodeContext;
        IResourceProvider<System.Net.Sockets.Socket> provider;
        IObservable<Datagram> input;
        IDisposable subscription;

        public DatagramSender(NodeContext nodeContext)
        {
            this.nodeContext = nodeContext;
        }

        public void Update(IResourceProvider<System.Net.Sockets.Socket> Socket, IObservable<Datagram> Input)
        {
            if (ReferenceEquals(Socket, provider) && ReferenceEquals(Input, input))
                return;
            subscription?.Dispose();
            provider = Socket;
            input = Input;
            if (Socket is null || Input is null)
                return;
            subscription = Input.Subscribe(Send);
        }

        void Send(Datagram datagram)
        {
            using (var handle = provider.GetHandle())
            {
                var socket = handle.Resource;
                if (socket != null && datagram?.RemoteEndPoint != null)
                    socket.SendTo(datagram.Payload.ToArray(), datagram.RemoteEndPoint);
            }
        }

        public void Dispose() => subscription?.Dispose();
    }
}
