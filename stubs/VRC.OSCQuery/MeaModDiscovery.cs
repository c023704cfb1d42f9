// Stand-in for VRC.OSCQuery (not served): service discovery. The package finds services by
// mDNS; here the services advertised in this process are found (loopback use).
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Microsoft.Extensions.Logging;

namespace VRC.OSCQuery
{
    public class OSCQueryServiceProfile
    {
        public string name;
        public IPAddress address;
        public int port;
        public string serviceType = "_oscjson._tcp";

        public OSCQueryServiceProfile(string name, IPAddress address, int port)
        {
            this.name = name;
            this.address = address;
            this.port = port;
        }

        public override string ToString() => $"{name} {address}:{port}";
    }

    public class MeaModDiscovery
    {
        static readonly List<OSCQueryService> advertised = new List<OSCQueryService>();

        /// <summary>
        /// The logger is ignored in this stub, whereas the package's discovery keeps it for its own
        /// log messages.
        /// </summary>
        public MeaModDiscovery(ILogger<OSCQueryService> logger = null)
        {
        }

        internal static void Advertise(OSCQueryService service)
        {
            lock (advertised)
                if (!advertised.Contains(service))
                    advertised.Add(service);
        }

        internal static void Withdraw(OSCQueryService service)
        {
            lock (advertised)
                advertised.Remove(service);
        }

        public IReadOnlyList<OSCQueryServiceProfile> GetOSCQueryServices()
        {
            lock (advertised)
                return advertised.Select(s => new OSCQueryServiceProfile(s.ServerName, s.HostIP, s.TcpPort)).ToList();
        }
    }
}
