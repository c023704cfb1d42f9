// Stand-in for VRC.OSCQuery (not served): an OSCQuery service. Its HTTP server (HttpListener)
// answers GET /path with the node's JSON, GET /path?ATTRIBUTE with that attribute only and
// GET /?HOST_INFO with the host info; unknown paths get 404. Advertising registers the service
// with the process-local discovery (MeaModDiscovery) instead of mDNS.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using VRC.OSCQuery.Attributes;

namespace VRC.OSCQuery
{
    public class OSCQueryService : IDisposable
    {
        HttpListener listener;
        bool disposed;

        public string ServerName { get; set; } = "OSCQueryService";
        public IPAddress HostIP { get; set; } = IPAddress.Loopback;
        public int TcpPort { get; set; }
        public IPAddress OscIP { get; set; } = IPAddress.Loopback;
        public int OscPort { get; set; }
        public IPAddress WsIP { get; set; }
        public int WsPort { get; set; }
        public bool Advertise { get; set; }
        public ILogger<OSCQueryService> Logger { get; set; } = NullLogger<OSCQueryService>.Instance;

        public OSCQueryRootNode RootNode { get; } = new OSCQueryRootNode();

        HostInfo hostInfo;
        public HostInfo HostInfo => hostInfo ??= new HostInfo
        {
            name = ServerName,
            oscIP = OscIP?.ToString(),
            oscPort = OscPort,
            wsIP = WsIP?.ToString(),
            wsPort = WsPort > 0 ? WsPort : (int?)null,
        };

        public bool AddEndpoint(string path, string oscTypeString, AccessValues accessValues, object[] initialValue = null, string description = "")
        {
            if (RootNode.GetNodeWithPath(path) != null)
            {
                Logger.LogWarning("Path already exists, skipping: {0}", path);
                return false;
            }
            RootNode.AddNode(new OSCQueryNode(path) { Access = accessValues, Description = description, OscType = oscTypeString, Value = initialValue });
            return true;
        }

        public bool RemoveEndpoint(string path) => RootNode.RemoveNode(path);

        public void StartHttpServer()
        {
            if (listener != null)
                return;
            listener = new HttpListener();
            listener.Prefixes.Add($"http://{HostIP}:{TcpPort}/");
            listener.Start();
            Logger.LogInformation("OSCQuery HTTP server on {0}:{1}", HostIP, TcpPort);
            if (Advertise)
                MeaModDiscovery.Advertise(this);
            Task.Run(Listen);
        }

        async Task Listen()
        {
            while (!disposed && listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception e)
                {
                    Logger.LogError(e, "OSCQuery request failed");
                }
            }
        }

        void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            var query = request.Url.Query.TrimStart('?');
            var path = Uri.UnescapeDataString(request.Url.AbsolutePath);
            if (path.Length > 1)
                path = path.TrimEnd('/');
            string json;
            if (query == Keys.HOST_INFO)
                json = HostInfo.ToString();
            else
            {
                var node = RootNode.GetNodeWithPath(path);
                if (node is null)
                {
                    Respond(context, 404, "OSC Path not found");
                    return;
                }
                json = node.ToString();
                if (query.Length > 0)
                {
                    var attribute = JObject.Parse(json)[query];
                    if (attribute is null)
                    {
                        Respond(context, 204, "");
                        return;
                    }
                    json = new JObject { [query] = attribute }.ToString(Formatting.None);
                }
            }
            context.Response.ContentType = "application/json";
            Respond(context, 200, json);
        }

        static void Respond(HttpListenerContext context, int status, string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            context.Response.StatusCode = status;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.OutputStream.Close();
        }

        public void Dispose()
        {
            if (disposed)
                return;
            disposed = true;
            MeaModDiscovery.Withdraw(this);
            try
            {
                listener?.Stop();
                listener?.Close();
            }
            catch (ObjectDisposedException)
            {
            }
        }
    }
}
