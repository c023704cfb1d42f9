/*
 * Tests WebSocket server and client nodes, each with a string receiver, in one process. Frame
 * updates all four nodes in order and keeps any text a receiver reports, and Frames.RunUntil
 * repeats it until a condition holds. The first test connects on a free loopback port and sends
 * one message each way. The second checks that SendString on nodes that were never updated does
 * not throw. The third checks that a client aimed at a port with no listener stays unconnected and
 * logs "unable to connect".
 */
using System.Collections.Generic;
using System.Linq;
using _VL_IO_WebSocket_.IO.WebSocket;
using VL.Core;
using VL.Lib.Text;
using Xunit;

namespace IO.Tests
{
    public class WebSocketTests
    {
        /// <summary>
        /// One UTF-8 encoding serves both the sending and the receiving nodes, so the sent bytes
        /// decode back to the same text.
        /// </summary>
        static readonly Encodings Utf8 = new Encodings("UTF8");

        [Fact]
        public void ClientAndServerExchangeMessagesOnLoopback()
        {
            using (var host = new TestHost())
            using (host.MakeCurrent())
            {
                host.InitializeAssembly(typeof(WebSocketServer_C).Assembly);
                var context = NodeContext.Create(host, "Q3MKfK04xKfPYa5St0vmZn");
                // A free port keeps the server's bind from clashing with other listeners.
                var port = Frames.FreeTcpPort();
                var server = WebSocketServer_C.Create(context.CreateSubContext("Test", "Server"));
                var client = WebSocketClient_C.Create(context.CreateSubContext("Test", "Client"));
                var serverReceiver = StringReceiver_P.Create(context.CreateSubContext("Test", "ServerReceiver"), "");
                var clientReceiver = StringReceiver_P.Create(context.CreateSubContext("Test", "ClientReceiver"), "");
                var headers = Enumerable.Empty<KeyValuePair<string, string>>();
                try
                {
                    // Updated every frame; its first entry later addresses the server's reply.
                    VL.Lib.Collections.Spread<string> clients = null;
                    bool listening = false, connected = false;
                    string atServer = null, atClient = null;
                    // One frame of a patch that holds both nodes and a string receiver on each side.
                    void Frame()
                    {
                        // The server's data output feeds serverReceiver in the same frame.
                        server = server.Update("127.0.0.1", port, false, true, false, out var serverData, out clients, out _, out listening, out _);
                        client = client.Update("ws://127.0.0.1:" + port, false, false, 1, headers, false, true, out var clientData, out _, out connected, out _);
                        serverReceiver = serverReceiver.Update(serverData, Utf8, false, out var text, out var onData);
                        // Set only when data arrives, so a later frame without data does not clear
                        // the captured text.
                        if (onData) atServer = text;
                        // Reuses the text and onData variables from the server side; the server's
                        // value was already copied above.
                        clientReceiver = clientReceiver.Update(clientData, Utf8, false, out text, out onData);
                        if (onData) atClient = text;
                    }

                    // Waits for exactly one connected client, so clients[0] below is this test's
                    // client.
                    Assert.True(Frames.RunUntil(() => { Frame(); return listening && connected && clients.Count == 1; }));

                    // SendString returns the node instance to keep using; the message arrives over
                    // the following frames.
                    client = client.SendString("hello server", Utf8, default, true);
                    Assert.True(Frames.RunUntil(() => { Frame(); return atServer != null; }));
                    Assert.Equal("hello server", atServer);

                    // The reply is addressed by the id the server listed for the connected client.
                    server = server.SendString(clients[0], "hello client", Utf8, default, true);
                    Assert.True(Frames.RunUntil(() => { Frame(); return atClient != null; }));
                    Assert.Equal("hello client", atClient);
                }
                finally
                {
                    ((System.IDisposable)client).Dispose();
                    ((System.IDisposable)server).Dispose();
                }
            }
        }

        [Fact]
        public void ServerAndClientSendNothingBeforeTheyRun()
        {
            using (var host = new TestHost())
            using (host.MakeCurrent())
            {
                host.InitializeAssembly(typeof(WebSocketServer_C).Assembly);
                // Applied before the first Update: there is no server or client to send with yet.
                var server = WebSocketServer_C.Create(NodeContext.Create(host, "Q3MKfK04xKfPYa5St0vmZn"));
                // No connection exists for this address, and the test passes as long as the call
                // does not throw.
                server = server.SendString("127.0.0.1:6666", "hello", Utf8, default, true);
                ((System.IDisposable)server).Dispose();
                var client = WebSocketClient_C.Create(NodeContext.Create(host, "Q3MKfK04xKfPYa5St0vmZn"));
                client = client.SendString("hello", Utf8, default, true);
                ((System.IDisposable)client).Dispose();
            }
        }

        [Fact]
        public void UnreachableServerIsReportedByTheClientsLog()
        {
            // Collects the host's log lines, so the test can search them for the client's report.
            var log = new LogLines();
            using (var host = new TestHost(log))
            using (host.MakeCurrent())
            {
                host.InitializeAssembly(typeof(WebSocketClient_C).Assembly);
                var client = WebSocketClient_C.Create(NodeContext.Create(host, "Q3MKfK04xKfPYa5St0vmZn"));
                // A free port means nothing listens there, so the connect must fail.
                var port = Frames.FreeTcpPort();
                // Starts true, so the assert after the loop checks a value that Update actually
                // set.
                var connected = true;
                // The failed connect runs in the background; the node stays unconnected and its
                // logger (Enable Logging) gets the library's report.
                Assert.True(Frames.RunUntil(() =>
                {
                    client = client.Update("ws://127.0.0.1:" + port, false, false, 1, Enumerable.Empty<KeyValuePair<string, string>>(), true, true, out _, out _, out connected, out _);
                    // The loop ends as soon as any logged line contains the failure text.
                    return log.Lines.Any(l => l.Contains("unable to connect"));
                }));
                Assert.False(connected);
                ((System.IDisposable)client).Dispose();
            }
        }
    }
}
