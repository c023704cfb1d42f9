using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reactive.Linq;

namespace VL.Lib.IO.Net
{
    /// <summary>Network helpers of the IO nodes.</summary>
    public static class NetUtils
    {
        /// <summary>
        /// The end point of a host (an IP address, or a name looked up by DNS, IPv4 first) and a
        /// port, pushed once the lookup is done (an error when the host is unknown).
        /// </summary>
        public static IObservable<IPEndPoint> GetIPEndPointAsync(string hostNameOrAddress, int port)
        {
            if (IPAddress.TryParse(hostNameOrAddress, out var address))
                return Observable.Return(new IPEndPoint(address, port));
            return Observable.FromAsync(() => Dns.GetHostAddressesAsync(hostNameOrAddress))
                .Select(addresses => new IPEndPoint(
                    addresses.OrderBy(a => a.AddressFamily == AddressFamily.InterNetwork ? 0 : 1).First(), port));
        }
    }
}
