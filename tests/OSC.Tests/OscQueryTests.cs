/*
 * Tests the OSCQuery server and client over local HTTP, OSC over UDP and WebSocket, using the
 * global host and its current channel hub. Several tests build a BoundServer, whose model binds
 * one hub channel. They then check three things: the channel is published at the address made from
 * its path, OSC writes set it only when access allows, and bindings publish only channels the hub
 * holds. Other tests cover discovery by the client, the BindToOSCQuery node, and LISTEN and IGNORE
 * over WebSocket. Asynchronous effects are awaited by WaitFor, which keeps calling the server's
 * Update between checks.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using _VL_IO_OSCQuery_;
using _VL_IO_OSCQuery_.IO.OSCQuery;
using VL.Core;
using VL.Lib.Reactive;
using VRC.OSCQuery.Attributes;
using Xunit;

namespace OSC.Tests
{
    public class OscQueryTests
    {
        /// <summary>
        /// Binding a listener to port 0 makes the system choose a free port. Stopping the listener
        /// releases the port for the server to use.
        /// </summary>
        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        static NodeContext CreateContext()
        {
            var appHost = AppHost.Global;
            // Initializes the global host with the library's initializer before a context is made
            // on it. Every test that needs a context goes through here.
            appHost.Initialize(FWNP4Bg2ZE9K9Y46KxjftGInitializer.Default);
            return NodeContext.Create(appHost, "OSCQuery.Tests");
        }

        /// <summary>
        /// Polls every 20 ms and runs step between checks, up to the given seconds. The final check
        /// decides the result, so false means the condition was still unmet after the whole wait, 5
        /// s by default.
        /// </summary>
        static bool WaitFor(Func<bool> condition, Action step, double seconds = 5)
        {
            var watch = Stopwatch.StartNew();
            while (!condition() && watch.Elapsed < TimeSpan.FromSeconds(seconds))
            {
                Thread.Sleep(20);
                step();
            }
            return condition();
        }

        /// <summary>
        /// A server on 127.0.0.1 whose model binds the hub's channel at the given path.
        /// </summary>
        sealed class BoundServer : IDisposable
        {
            /// <summary>
            /// Each server gets its own HTTP, OSC and WebSocket ports.
            /// </summary>
            public readonly int HttpPort = FreePort(), OscPort = FreePort(), WsPort = FreePort();
            public readonly IChannel<float> Channel;
            public readonly IChannel<VL.Lib.Collections.Spread<BindingModel_R>> Model;
            readonly string path;
            OSCQueryServer_C server;

            public BoundServer(NodeContext context, string path, AccessValues access)
            {
                this.path = path;
                Channel = (IChannel<float>)VL.Core.Reactive.ChannelHub.Current.TryAddChannel(path, typeof(float));
                // 0.5 is the starting value the tests look for in the published node, and the one
                // a read-only binding must keep.
                Channel.Value = 0.5f;
                // The binding carries the description the HTTP answer must contain, the requested
                // access, and the channel path as its last argument.
                var binding = BindingModel_R.Create(context.CreateSubContext("OSCQuery.Tests", path), default, "speed of the scene", access, default, false, path);
                Model = VL.Lib.Reactive.Channel.Create(VL.Lib.Collections.Spread.Create(binding));
                server = OSCQueryServer_C.Create(true, context.CreateSubContext("OSCQuery.Tests", path + ".Server"), Model);
                // Runs Update once here, so the server is started on its ports before any query.
                Update();
            }

            public OSCQueryServer_C Server => server;

            /// <summary>
            /// Update returns the node to keep using, so the field is reassigned. The server itself
            /// is always given ReadWrite access.
            /// </summary>
            public void Update() => server = server.Update("fenrolio-" + path, "127.0.0.1", HttpPort, "127.0.0.1", OscPort, "127.0.0.1", WsPort, AccessValues.ReadWrite);

            public string Get(string query)
            {
                using (var http = new HttpClient())
                {
                    var response = http.GetAsync($"http://127.0.0.1:{HttpPort}{query}").Result;
                    // A failed request yields null; the tests use this to tell that an address is
                    // not published.
                    return response.IsSuccessStatusCode ? response.Content.ReadAsStringAsync().Result : null;
                }
            }

            public void SendOsc(string address, float value)
            {
                var arguments = new List<byte>();
                VL.OSC.OSCCodec.WriteFloat(arguments, value);
                // A message with one float argument, marked by the type tag "f".
                var message = VL.OSC.OSCCodec.EncodeMessage(address, "f", arguments);
                using (var udp = new UdpClient())
                    udp.Send(message, message.Length, "127.0.0.1", OscPort);
            }

            public void Dispose()
            {
                ((IDisposable)server).Dispose();
                // Removes the channel from the shared hub, so a later test can add the same path
                // again.
                VL.Core.Reactive.ChannelHub.Current.TryRemoveChannel(path);
            }
        }

        [Fact]
        public void ServerAnswersHttpQueryAndClientFindsIt()
        {
            var context = CreateContext();
            int httpPort = FreePort(), oscPort = FreePort(), wsPort = FreePort();
            // This server has no model, so its tree holds no bindings.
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
                    // Spaces are stripped so the check does not depend on how the JSON is
                    // formatted.
                    Assert.Contains("\"LISTEN\":true", hostInfo.Replace(" ", ""));
                    var tree = http.GetStringAsync($"http://127.0.0.1:{httpPort}/").Result;
                    Assert.Contains("FULL_PATH", tree);
                }

                // the client finds the service and fetches its host info and tree
                client = client.Update(true, out var names, out var hostInfos, out var trees);
                Assert.True(WaitFor(() => hostInfos.Any(h => h.Value.Contains("fenrolio-test")),
                    () => client = client.Update(false, out names, out hostInfos, out trees)));
                Assert.Contains(names, n => n.Contains("fenrolio-test"));
                // The client returns one tree for each service name it found.
                Assert.Equal(names.Count, trees.Count);
            }
            finally
            {
                ((IDisposable)client).Dispose();
                ((IDisposable)server).Dispose();
            }
        }

        [Fact]
        public void ChannelBoundByTheModelIsPublishedAndSetByOsc()
        {
            using (var bound = new BoundServer(CreateContext(), "Scene.Speed", AccessValues.ReadWrite))
            {
                // published at the address derived from the channel's path, with its value
                var node = bound.Get("/Scene/Speed");
                Assert.Contains("speed of the scene", node);
                Assert.Contains("0.5", node);

                // a new channel value is published
                bound.Channel.Value = 0.75f;
                Assert.Contains("0.75", bound.Get("/Scene/Speed"));

                // an OSC message sent to the address sets the channel
                bound.SendOsc("/Scene/Speed", 0.25f);
                // The server's Update runs between checks, and is where the received OSC value
                // reaches the channel.
                Assert.True(WaitFor(() => bound.Channel.Value == 0.25f, bound.Update));
            }
        }

        [Fact]
        public void ReadOnlyBindingIgnoresOscWrites()
        {
            using (var bound = new BoundServer(CreateContext(), "Scene.Gain", AccessValues.ReadOnly))
            {
                Assert.NotNull(bound.Get("/Scene/Gain"));
                bound.SendOsc("/Scene/Gain", 0.25f);
                // A short 1 s wait, expected to time out because the binding is read-only.
                Assert.False(WaitFor(() => bound.Channel.Value == 0.25f, bound.Update, 1));
                Assert.Equal(0.5f, bound.Channel.Value);
            }
        }

        [Fact]
        public void ChannelMissingFromTheHubIsNotPublishedUntilItIsAdded()
        {
            var context = CreateContext();
            using (var bound = new BoundServer(context, "Scene.Hue", AccessValues.ReadWrite))
            {
                // a binding of a channel the hub does not hold publishes nothing
                var other = BindingModel_R.Create(context.CreateSubContext("OSCQuery.Tests", "Other"), default, "", AccessValues.ReadWrite, default, false, "Scene.Other");
                bound.Server.ModifyBinding(null, other);
                bound.Update();
                // The unpublished address answers with a failure status, which Get turns into
                // null.
                Assert.Null(bound.Get("/Scene/Other"));

                // once the channel is added to the hub, the binding publishes it
                VL.Core.Reactive.ChannelHub.Current.TryAddChannel("Scene.Other", typeof(float));
                try
                {
                    Assert.True(WaitFor(() => bound.Get("/Scene/Other") != null, bound.Update));
                    // removing the binding from the model takes the address away
                    bound.Server.ModifyBinding(other, null);
                    // Removing the binding from the model removes its address after the next
                    // updates, while the first binding stays published.
                    Assert.True(WaitFor(() => bound.Get("/Scene/Other") == null, bound.Update));
                    Assert.NotNull(bound.Get("/Scene/Hue"));
                }
                finally
                {
                    // Removes the extra channel even if an assert failed, so the shared hub does
                    // not keep it.
                    VL.Core.Reactive.ChannelHub.Current.TryRemoveChannel("Scene.Other");
                }
            }
        }

        [Fact]
        public void BindToOSCQueryNodePublishesItsChannelAtItsAddress()
        {
            var context = CreateContext();
            int httpPort = FreePort(), oscPort = FreePort(), wsPort = FreePort();
            var server = OSCQueryServer_C.Create(false, context.CreateSubContext("OSCQuery.Tests", "NodeServer"), null);
            var bind = BindToOSCQuery_P.Create(context.CreateSubContext("OSCQuery.Tests", "Bind"));
            // An int channel holding 3; the published node must carry the int type tag "i".
            var dimmer = VL.Lib.Reactive.Channel.Create(3);
            try
            {
                server = server.Update("fenrolio-node", "127.0.0.1", httpPort, "127.0.0.1", oscPort, "127.0.0.1", wsPort, AccessValues.ReadWrite);
                // The node publishes the channel at the explicit address "/Lights/Dimmer" with
                // description "dimmer".
                bind = bind.Update(server, dimmer, "/Lights/Dimmer", "dimmer", AccessValues.ReadOnly, default);
                using (var http = new HttpClient())
                {
                    var node = http.GetStringAsync($"http://127.0.0.1:{httpPort}/Lights/Dimmer").Result;
                    Assert.Contains("dimmer", node);
                    Assert.Contains("\"TYPE\":\"i\"", node.Replace(" ", ""));
                }
            }
            finally
            {
                ((IDisposable)bind).Dispose();
                ((IDisposable)server).Dispose();
            }
        }

        [Fact]
        public void WebSocketClientListeningToAnAddressIsSentItsNewValues()
        {
            using (var bound = new BoundServer(CreateContext(), "Scene.Level", AccessValues.ReadWrite))
            using (var client = new WatsonWebsocket.WatsonWsClient(new Uri($"ws://127.0.0.1:{bound.WsPort}")))
            {
                // A concurrent queue, because the received handler is not called on the test's
                // thread.
                var received = new ConcurrentQueue<(string Address, string TypeTags, byte[] Arguments)>();
                client.MessageReceived += (s, e) =>
                {
                    // Only binary frames carry OSC packets; text frames are skipped.
                    if (e.MessageType == System.Net.WebSockets.WebSocketMessageType.Binary)
                        foreach (var m in VL.OSC.OSCCodec.DecodePacket(e.Data.ToArray()))
                            received.Enqueue(m);
                };
                client.Start();
                // LISTEN is sent only after the server counts the client as connected.
                Assert.True(WaitFor(() => bound.Server.ConnectedClients.Count == 1, bound.Update));

                client.SendAsync("{\"COMMAND\":\"LISTEN\",\"DATA\":\"/Scene/Level\"}").Wait();
                bound.Channel.Value = 0.75f;
                // ReadFloat at offset 0 reads the message's first argument.
                Func<bool> gotNewValue = () => received.Any(m => m.Address == "/Scene/Level" && VL.OSC.OSCCodec.ReadFloat(m.Arguments, 0, out _) == 0.75f);
                Assert.True(WaitFor(gotNewValue, bound.Update));

                // after IGNORE, new values are no longer sent
                client.SendAsync("{\"COMMAND\":\"IGNORE\",\"DATA\":\"/Scene/Level\"}").Wait();
                // The pause and the update let the server handle IGNORE. Draining the queue then
                // discards values sent before it.
                Thread.Sleep(200);
                bound.Update();
                while (received.TryDequeue(out _)) { }
                bound.Channel.Value = 0.125f;
                // A 1 s wait, expected to time out with no message for the address.
                Assert.False(WaitFor(() => received.Any(m => m.Address == "/Scene/Level"), bound.Update, 1));
            }
        }
    }
}
