using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using _VL_IO_OSCQuery_;
using _VL_IO_OSCQuery_.IO.OSCQuery;
using VL.Core;
using VRC.OSCQuery.Attributes;
using Xunit;

namespace OSC.Tests
{
    public class OscQueryTests
    {
        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public void ServerAnswersHttpQueryAndClientBindsToIt()
        {
            var appHost = AppHost.Global;
            appHost.Initialize(FWNP4Bg2ZE9K9Y46KxjftGInitializer.Default);
            var context = NodeContext.Create(appHost, "OSCQuery.Tests");
            int httpPort = FreePort(), oscPort = FreePort(), wsPort = FreePort();
            var server = OSCQueryServer_C.Create(true, context.CreateSubContext("OSCQuery.Tests", "Server"), null);
            var client = OSCQueryClient_P.Create(context.CreateSubContext("OSCQuery.Tests", "Client"));
            try
            {
                server = server.Update("fenrolio-test", "127.0.0.1", httpPort, "127.0.0.1", oscPort, "127.0.0.1", wsPort, AccessValues.ReadWrite);

                // the server answers the HTTP query on 127.0.0.1
                using (var http = new HttpClient())
                {
                    var hostInfo = http.GetStringAsync($"http://127.0.0.1:{httpPort}/?HOST_INFO").Result;
                    Assert.Contains("fenrolio-test", hostInfo);
                    Assert.Contains(oscPort.ToString(), hostInfo);
                    var tree = http.GetStringAsync($"http://127.0.0.1:{httpPort}/").Result;
                    Assert.Contains("FULL_PATH", tree);
                }

                // the client finds the service and fetches its host info and tree
                client = client.Update(true, out var names, out var hostInfos, out var trees);
                var watch = Stopwatch.StartNew();
                while (!hostInfos.Any(h => h.Value.Contains("fenrolio-test")) && watch.Elapsed < TimeSpan.FromSeconds(5))
                {
                    Thread.Sleep(20);
                    client = client.Update(false, out names, out hostInfos, out trees);
                }
                Assert.Contains(names, n => n.Contains("fenrolio-test"));
                Assert.Contains(hostInfos, h => h.Value.Contains("fenrolio-test"));
            }
            finally
            {
                client.Dispose();
                server.Dispose();
            }
        }
    }
}
