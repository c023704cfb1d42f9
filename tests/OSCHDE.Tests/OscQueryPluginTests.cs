/*
 * Runs one test of the OSCQuery server with its editor plug-in on a private app host. A float
 * channel starting at 0.5 gets a binding through the view's dialog, and the test then reads the
 * channel over HTTP and writes it with an OSC message. WaitFor polls a condition while stepping
 * the server, and Draw renders the dialog for a few frames before it is confirmed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using Stride.Core.Mathematics;
using VL.Core;
using VL.Core.Reactive;
using VL.Lib.Reactive;
using VRC.OSCQuery.Attributes;
using Xunit;
using PluginTests;
using _VL_IO_OSCQuery_.IO.OSCQuery;

namespace OSCHDE.Tests
{
    /// <summary>
    /// The OSCQuery editor plug-in (033 + 029): its initializer registers the OSCQuery server's view, the view's
    /// binding dialog (drawn with ImGui) adds a binding of a hub channel to the server, which then publishes it on
    /// 127.0.0.1 and takes OSC writes into it.
    /// </summary>
    public class OscQueryPluginTests
    {
        sealed class TestHost : AppHost
        {
        }

        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Checks every 20 ms for up to five seconds, running step between checks, and returns the
        /// last check so that a timeout fails the caller's assert.
        /// </summary>
        static bool WaitFor(Func<bool> condition, Action step)
        {
            var watch = Stopwatch.StartNew();
            while (!condition() && watch.Elapsed < TimeSpan.FromSeconds(5))
            {
                Thread.Sleep(20);
                step();
            }
            return condition();
        }

        static void Draw(NodeContext nodeContext, IPlainProcessNode dialog, int frames = 2)
        {
            using var driver = new DialogDriver(nodeContext, dialog);
            for (int i = 0; i < frames; i++)
                driver.Frame();
        }

        [Fact]
        public void BindingDialogOfTheServersViewPublishesTheChannel()
        {
            using var host = new TestHost();
            using var _ = host.MakeCurrent();
            // As the editor's runtime does for the assemblies in its scope.
            host.InitializeAssembly(typeof(_VL_IO_OSCQuery_HDE_.OXCVfBIOWHQLPXRfcMiCmEInitializer).Assembly);
            var nodeContext = NodeContext.Create(host);
            var gain = (IChannel<float>)ChannelHub.For(host).TryAddChannel("Mixer.Gain", typeof(float));
            gain.Value = 0.5f;
            int httpPort = FreePort(), oscPort = FreePort(), wsPort = FreePort();
            var server = OSCQueryServer_C.Create(true, nodeContext.CreateSubContext("Test", "Server"), null);
            try
            {
                // Update returns the node to keep, so the local function reassigns server. WaitFor
                // calls it as its step so that the server keeps running while the test polls.
                void Update() => server = server.Update("fenrolio-hde", "127.0.0.1", httpPort, "127.0.0.1", oscPort, "127.0.0.1", wsPort, AccessValues.ReadWrite);
                Update();

                var view = host.Factory.CreateServiceSafe<IModuleView>(server);
                Assert.IsType<_VL_IO_OSCQuery_HDE_.Main.OSCQueryModuleView_C>(view);
                var response = Channel.Create<Action>(null);
                var dialog = view.CreateAddBindingDialog("Mixer.Gain", gain, response, null, new Vector2(2, 1));
                Draw(nodeContext, dialog);
                // Ok posts an action into response, and invoking that action applies the binding,
                // as the editor would run it.
                dialog.Ok();
                response.Value();
                ((IDisposable)dialog).Dispose();

                // The binding shows up in the server's model stream once the posted action has
                // run.
                server.ModelStream(out var model);
                Assert.Equal("Mixer.Gain", Assert.Single(model.Value).Channel_Path);

                // Published at the address derived from the channel's path, with its value ...
                string Get() { using var http = new HttpClient(); var r = http.GetAsync($"http://127.0.0.1:{httpPort}/Mixer/Gain").Result; return r.IsSuccessStatusCode ? r.Content.ReadAsStringAsync().Result : null; }
                // Get returns null until the path answers with success; the channel path
                // Mixer.Gain is served at /Mixer/Gain.
                Assert.True(WaitFor(() => Get() != null, Update));
                Assert.Contains("0.5", Get());
                // ... and an OSC message to that address sets the channel.
                var arguments = new List<byte>();
                VL.OSC.OSCCodec.WriteFloat(arguments, 0.25f);
                // A single float 0.25 sent to oscPort must reach the channel; WaitFor keeps
                // updating the server until it does.
                var message = VL.OSC.OSCCodec.EncodeMessage("/Mixer/Gain", "f", arguments);
                using (var udp = new UdpClient())
                    udp.Send(message, message.Length, "127.0.0.1", oscPort);
                Assert.True(WaitFor(() => gain.Value == 0.25f, Update));
            }
            finally
            {
                ((IDisposable)server).Dispose();
            }
        }
    }
}
