// Stand-in for WatsonWebsocket's WatsonWsClient (package not served): a WebSocket client over the
// framework's ClientWebSocket, raising MessageReceived for each whole message.
using System;
using System.Net;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;

namespace WatsonWebsocket
{
    public class WatsonWsClient : IDisposable
    {
        readonly Uri _serverUri;
        readonly ClientWebSocket _ws = new ClientWebSocket();
        readonly SemaphoreSlim _sendLock = new SemaphoreSlim(1, 1);
        readonly CancellationTokenSource _cts = new CancellationTokenSource();
        readonly ClientMetadata _server;

        public Action<string> Logger { get; set; }
        public bool AcceptInvalidCertificates { get; set; }
        public Statistics Stats { get; } = new Statistics();
        public bool Connected => _ws.State == WebSocketState.Open;

        public event EventHandler ServerConnected;
        public event EventHandler ServerDisconnected;
        public event EventHandler<MessageReceivedEventArgs> MessageReceived;

        public WatsonWsClient(Uri uri, Guid guid = default)
        {
            _serverUri = uri ?? throw new ArgumentNullException(nameof(uri));
            _server = new ClientMetadata(uri.Host + ":" + uri.Port, _ws);
        }

        public void ConfigureOptions(Action<ClientWebSocketOptions> options) => options?.Invoke(_ws.Options);

        /// <summary>Connects (throws when the server cannot be reached) and starts receiving.</summary>
        public void Start()
        {
            if (AcceptInvalidCertificates)
                ServicePointManager.ServerCertificateValidationCallback = (s, c, ch, e) => true;
            try
            {
                _ws.ConnectAsync(_serverUri, _cts.Token).GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                Log("unable to connect to " + _serverUri + ": " + e.Message);
                throw;
            }
            Log("connected to " + _serverUri);
            ServerConnected?.Invoke(this, EventArgs.Empty);
            Task.Run(() => ReceiveLoop(_cts.Token));
        }

        public Task StartAsync() => Task.Run(Start);

        public async Task<bool> SendAsync(ArraySegment<byte> data, WebSocketMessageType msgType = WebSocketMessageType.Binary, CancellationToken token = default)
        {
            await _sendLock.WaitAsync(token).ConfigureAwait(false);
            try
            {
                await _ws.SendAsync(data, msgType, true, token).ConfigureAwait(false);
                Stats.AddSent(data.Count);
                return true;
            }
            catch (Exception e)
            {
                Log("send failed: " + e.Message);
                return false;
            }
            finally
            {
                _sendLock.Release();
            }
        }

        public Task<bool> SendAsync(string data, CancellationToken token = default) =>
            SendAsync(new ArraySegment<byte>(System.Text.Encoding.UTF8.GetBytes(data)), WebSocketMessageType.Text, token);

        async Task ReceiveLoop(CancellationToken token)
        {
            var buffer = new byte[65536];
            try
            {
                while (_ws.State == WebSocketState.Open && !token.IsCancellationRequested)
                {
                    var msg = await MessageReader.ReadAsync(_ws, buffer, token).ConfigureAwait(false);
                    if (msg == null) break;
                    Stats.AddReceived(msg.Item1.Count);
                    MessageReceived?.Invoke(this, new MessageReceivedEventArgs(_server, msg.Item1, msg.Item2));
                }
            }
            catch (Exception e)
            {
                if (!token.IsCancellationRequested) Log("receive ended: " + e.Message);
            }
            Log("disconnected from " + _serverUri);
            ServerDisconnected?.Invoke(this, EventArgs.Empty);
        }

        public void Stop()
        {
            if (_ws.State == WebSocketState.Open)
            {
                try { _ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None).Wait(1000); } catch { }
            }
            _cts.Cancel();
        }

        void Log(string message) => Logger?.Invoke("[WatsonWsClient] " + message);

        public void Dispose()
        {
            Stop();
            _ws.Dispose();
            _sendLock.Dispose();
            _cts.Dispose();
        }
    }
}
