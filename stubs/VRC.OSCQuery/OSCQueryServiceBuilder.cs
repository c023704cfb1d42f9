// Stand-in for VRC.OSCQuery (not served): configures and builds an OSCQueryService.
using System.Net;
using Microsoft.Extensions.Logging;

namespace VRC.OSCQuery
{
    public class OSCQueryServiceBuilder
    {
        readonly OSCQueryService service = new OSCQueryService();

        public OSCQueryServiceBuilder WithServiceName(string name)
        {
            service.ServerName = name;
            return this;
        }

        public OSCQueryServiceBuilder WithHostIP(IPAddress address)
        {
            service.HostIP = address ?? IPAddress.Loopback;
            return this;
        }

        public OSCQueryServiceBuilder WithTcpPort(int port)
        {
            service.TcpPort = port;
            return this;
        }

        public OSCQueryServiceBuilder WithOscIP(IPAddress address)
        {
            service.OscIP = address ?? service.HostIP;
            return this;
        }

        public OSCQueryServiceBuilder WithUdpPort(int port)
        {
            service.OscPort = port;
            return this;
        }

        public OSCQueryServiceBuilder WithWsIP(IPAddress address)
        {
            service.WsIP = address;
            return this;
        }

        public OSCQueryServiceBuilder WithWsPort(int port)
        {
            service.WsPort = port;
            return this;
        }

        public OSCQueryServiceBuilder WithLogger(ILogger<OSCQueryService> logger)
        {
            if (logger != null)
                service.Logger = logger;
            return this;
        }

        public OSCQueryServiceBuilder AdvertiseOSCQuery()
        {
            service.Advertise = true;
            return this;
        }

        public OSCQueryService Build() => service;
    }
}
