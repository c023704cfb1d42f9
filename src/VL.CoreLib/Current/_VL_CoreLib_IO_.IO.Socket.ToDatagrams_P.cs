// Stands for 061's ToDatagrams_NqOArIZnZHfQJCMXWLcZF9, not joined: it is built of reactive Select_IShm0SBzszCN5V5IleChXI, ToObservableSwitch, VL.Lib.Proxies and IO.Net.Advanced nodes, none in the tree.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reactive.Linq;
using VL.Core;

namespace _VL_CoreLib_IO_.IO.Socket
{
    /// <summary>
    /// ToDatagrams: each byte sequence the input pushes becomes a datagram to the remote address
    /// (an IP or a host name) and port given at the latest update.
    /// </summary>
    public sealed class ToDatagrams_P
    {
        IObservable<IEnumerable<byte>> input;
        IObservable<global::VL.Lib.IO.Socket.Datagram> output = Observable.Never<global::VL.Lib.IO.Socket.Datagram>();
        IPEndPoint remoteEndPoint;
        string remoteAddress;
        int remotePort;

        public static ToDatagrams_P Create(NodeContext Node_Context) => new ToDatagrams_P();

        public static ToDatagrams_P CreateDefault() => new ToDatagrams_P();

        public ToDatagrams_P Update(IObservable<IEnumerable<byte>> Input, string Remote_Address, int Remote_Port, out IObservable<global::VL.Lib.IO.Socket.Datagram> Output)
        {
            if (remoteEndPoint is null || Remote_Address != remoteAddress || Remote_Port != remotePort)
            {
                remoteAddress = Remote_Address;
                remotePort = Remote_Port;
                remoteEndPoint = ResolveEndPoint(Remote_Address, Remote_Port);
            }
            if (!ReferenceEquals(Input, input))
            {
                input = Input;
                output = (Input ?? Observable.Never<IEnumerable<byte>>())
                    .Select(bytes => new global::VL.Lib.IO.Socket.Datagram(remoteEndPoint, global::VL.Lib.Collections.Spread.ToSpread(bytes)));
            }
            Output = output;
            return this;
        }

        static IPEndPoint ResolveEndPoint(string address, int port)
        {
            if (string.IsNullOrWhiteSpace(address))
                return null;
            if (!IPAddress.TryParse(address, out var ip))
                ip = Dns.GetHostAddresses(address).FirstOrDefault(a => a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork);
            return ip is null ? null : new IPEndPoint(ip, port);
        }
    }
}
