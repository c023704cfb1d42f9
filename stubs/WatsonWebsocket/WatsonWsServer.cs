// Stand-in for WatsonWebsocket's WatsonWsServer (package not served): a WebSocket server on a
// TcpListener with the served WebSocketProtocol (Mono's HttpListener has no WebSocket upgrade),
// raising the same events and sending to a client by its Guid. Plain ws only (no TLS certificate).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace WatsonWebsocket
{
    /// <summary>
    /// A host name binds only its first resolved address here; the library listens through
    /// HttpListener on the name as a prefix.
    /// </summary>
    public class WatsonWsServer : IDisposable
    {
        readonly TcpListener _listener;
        readonly bool _ssl;
        bool _listening;
        readonly ConcurrentDictionary<Guid, ClientMetadata> _clients = new ConcurrentDictionary<Guid, ClientMetadata>();
        readonly ConcurrentDictionary<Guid, SemaphoreSlim> _sendLocks = new ConcurrentDictionary<Guid, SemaphoreSlim>();
        CancellationTokenSource _cts;

        public Action<string> Logger { get; set; }
        public Statistics Stats { get; } = new Statistics();
        public bool IsListening => _listening;

        public event EventHandler<ConnectionEventArgs> ClientConnected;
        public event EventHandler<DisconnectionEventArgs> ClientDisconnected;
        public event EventHandler<MessageReceivedEventArgs> MessageReceived;

        public WatsonWsServer(string listenerIp = "localhost", int listenerPort = 9000, bool ssl = false)
        {
            if (listenerPort < 1) throw new ArgumentOutOfRangeException(nameof(listenerPort));
            var host = string.IsNullOrEmpty(listenerIp) ? "localhost" : listenerIp;
            var address = host == "localhost" ? IPAddress.Loopback
                : host == "*" || host == "+" ? IPAddress.Any
                : IPAddress.TryParse(host, out var ip) ? ip : Dns.GetHostAddresses(host)[0];
            _listener = new TcpListener(address, listenerPort);
            _ssl = ssl;
        }

        public void Start()
        {
            // A TLS server needs a certificate, which this stand-in is not given.
            if (_ssl) throw new NotSupportedException("SSL is not supported by the WatsonWsServer stand-in");
            _cts = new CancellationTokenSource();
            _listener.Start();
            _listening = true;
            Task.Run(() => AcceptLoop(_cts.Token));
        }

        public void Stop()
        {
            _cts?.Cancel();
            if (_listening) _listener.Stop();
            _listening = false;
        }

        public IEnumerable<ClientMetadata> ListClients() => _clients.Values.ToArray();

        public bool IsClientConnected(Guid guid) => _clients.ContainsKey(guid);

        public Task<bool> SendAsync(Guid guid, ArraySegment<byte> data, WebSocketMessageType msgType = WebSocketMessageType.Binary, CancellationToken token = default)
        {
            if (!_clients.TryGetValue(guid, out var client))
            {
                Log("unable to find client " + guid);
                return Task.FromResult(false);
            }
            return SendAsync(client, data, msgType, token);
        }

        async Task<bool> SendAsync(ClientMetadata client, ArraySegment<byte> data, WebSocketMessageType msgType, CancellationToken token)
        {
            var sendLock = _sendLocks.GetOrAdd(client.Guid, _ => new SemaphoreSlim(1, 1));
            await sendLock.WaitAsync(token).ConfigureAwait(false);
            try
            {
                await client.Ws.SendAsync(data, msgType, true, token).ConfigureAwait(false);
                Stats.AddSent(data.Count);
                return true;
            }
            catch (Exception e)
            {
                Log(client.IpPort + " send failed: " + e.Message);
                return false;
            }
            finally
            {
                sendLock.Release();
            }
        }

        async Task AcceptLoop(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                TcpClient tcp;
                try
                {
                    tcp = await _listener.AcceptTcpClientAsync().ConfigureAwait(false);
                }
                catch (Exception e)
                {
                    if (!token.IsCancellationRequested) Log("listener stopped: " + e.Message);
                    return;
                }
                var _ = Task.Run(() => HandleClient(tcp, token));
            }
        }

        /// <summary>Answers the HTTP upgrade request (RFC 6455 handshake); false for any other request.</summary>
        static async Task<bool> HandshakeAsync(NetworkStream stream)
        {
            var reader = new StreamReader(stream, Encoding.ASCII, false, 1024, true);
            var requestLine = await reader.ReadLineAsync().ConfigureAwait(false);
            string key = null, line;
            while (!string.IsNullOrEmpty(line = await reader.ReadLineAsync().ConfigureAwait(false)))
            {
                var colon = line.IndexOf(':');
                if (colon > 0 && line.Substring(0, colon).Trim().Equals("Sec-WebSocket-Key", StringComparison.OrdinalIgnoreCase))
                    key = line.Substring(colon + 1).Trim();
            }
            string response;
            if (requestLine == null || !requestLine.StartsWith("GET ") || key == null)
                response = "HTTP/1.1 400 Bad Request\r\nContent-Length: 0\r\nConnection: close\r\n\r\n";
            else
            {
                string accept;
                using (var sha1 = SHA1.Create())
                    accept = Convert.ToBase64String(sha1.ComputeHash(Encoding.ASCII.GetBytes(key + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
                response = "HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept + "\r\n\r\n";
            }
            var bytes = Encoding.ASCII.GetBytes(response);
            await stream.WriteAsync(bytes, 0, bytes.Length).ConfigureAwait(false);
            return key != null;
        }

        async Task HandleClient(TcpClient tcp, CancellationToken token)
        {
            var stream = tcp.GetStream();
            try
            {
                if (!await HandshakeAsync(stream).ConfigureAwait(false))
                {
                    tcp.Close();
                    return;
                }
            }
            catch (Exception e)
            {
                Log("websocket handshake failed: " + e.Message);
                tcp.Close();
                return;
            }
            var remote = (IPEndPoint)tcp.Client.RemoteEndPoint;
            var ws = WebSocketProtocol.CreateFromStream(stream, true, null, TimeSpan.FromSeconds(30));
            var client = new ClientMetadata(remote.Address + ":" + remote.Port, ws);
            _clients[client.Guid] = client;
            Log("client connected: " + client.IpPort);
            ClientConnected?.Invoke(this, new ConnectionEventArgs(client));
            var buffer = new byte[65536];
            try
            {
                while (client.Ws.State == WebSocketState.Open && !token.IsCancellationRequested)
                {
                    var msg = await MessageReader.ReadAsync(client.Ws, buffer, token).ConfigureAwait(false);
                    if (msg == null) break;
                    Stats.AddReceived(msg.Item1.Count);
                    MessageReceived?.Invoke(this, new MessageReceivedEventArgs(client, msg.Item1, msg.Item2));
                }
            }
            catch (Exception e)
            {
                Log(client.IpPort + " receive ended: " + e.Message);
            }
            finally
            {
                _clients.TryRemove(client.Guid, out _);
                if (_sendLocks.TryRemove(client.Guid, out var l)) l.Dispose();
                Log("client disconnected: " + client.IpPort);
                ClientDisconnected?.Invoke(this, new DisconnectionEventArgs(client));
                try { client.Ws.Dispose(); tcp.Close(); } catch { }
            }
        }

        void Log(string message) => Logger?.Invoke("[WatsonWsServer] " + message);

        public void Dispose()
        {
            foreach (var c in _clients.Values)
            {
                try { c.Ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None).Wait(1000); } catch { }
            }
            Stop();
            _cts?.Dispose();
        }
    }
}
