using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using Stride.Core.Mathematics;
using VL.Core;
using VL.Core.Reactive;
using VL.Lib.Reactive;
using VL.OSC;
using Xunit;
using PluginTests;
using _VL_IO_OSC_.IO.OSC;

namespace OSCHDE.Tests
{
    /// <summary>
    /// The OSC editor plug-in (006): its initializer registers the OSC module's view on the app's factory, the view
    /// makes the binding dialog, the dialog (drawn with ImGui) adds the binding to the module, and the module then
    /// sends and receives the bound channel over UDP on 127.0.0.1.
    /// </summary>
    public class OscPluginTests
    {
        sealed class TestHost : AppHost
        {
        }

        sealed class Fixture : IDisposable
        {
            public readonly TestHost Host = new TestHost();
            readonly AppHost.Frame frame;
            public readonly NodeContext NodeContext;
            public readonly IChannel<float> Speed;
            public readonly OSC_C Module;
            public readonly IModuleView View;

            public Fixture()
            {
                frame = Host.MakeCurrent();
                // As the editor's runtime does for the assemblies in its scope.
                Host.InitializeAssembly(typeof(_VL_IO_OSC_HDE_.D8hgAgQ4xJaMafGZZad20EInitializer).Assembly);
                NodeContext = NodeContext.Create(Host);
                Speed = (IChannel<float>)ChannelHub.For(Host).TryAddChannel("Scene.Speed", typeof(float));
                Module = OSC_C.Create(NodeContext, null);
                View = Host.Factory.CreateServiceSafe<IModuleView>(Module);
            }

            public void Dispose()
            {
                Module.Dispose();
                frame.Dispose();
                Host.Dispose();
            }
        }

        /// <summary>Draws the dialog for some frames in an ImGui layer on a Skia canvas, as the editor's binding UI shows it.</summary>
        static void Draw(NodeContext nodeContext, IPlainProcessNode dialog, int frames = 2)
        {
            using var driver = new DialogDriver(nodeContext, dialog);
            for (int i = 0; i < frames; i++)
                driver.Frame();
        }

        /// <summary>Opens the dialog for the channel, draws it and confirms it; the editor runs the posted action.</summary>
        static void AddBinding(Fixture f, string channelPath, IBinding initialBinding = null)
        {
            var response = Channel.Create<Action>(null);
            var dialog = f.View.CreateAddBindingDialog(channelPath, ChannelHub.For(f.Host).TryGetChannel(channelPath), response, initialBinding, new Vector2(2, 1));
            Draw(f.NodeContext, dialog);
            dialog.Ok();
            response.Value();
            ((IDisposable)dialog).Dispose();
        }

        static T Wait<T>(Func<T> poll, Func<T, bool> done)
        {
            var end = DateTime.UtcNow.AddSeconds(5);
            var value = poll();
            while (!done(value) && DateTime.UtcNow < end)
            {
                Thread.Sleep(20);
                value = poll();
            }
            return value;
        }

        [Fact]
        public void InitializerRegistersTheModuleViewOfTheOscModule()
        {
            using var f = new Fixture();
            Assert.IsType<_VL_IO_OSC_HDE_.IO.OSC.Modules.OSCModuleView2_C>(f.View);
            Assert.Equal(BindingUserEditingCapabilities.OnlyAllowSingle | BindingUserEditingCapabilities.Editable | BindingUserEditingCapabilities.ManuallyRemovable,
                f.View.BindingEditingCapabilities);
            // The module is one of the hub's modules, which the editor lists.
            Assert.Contains(f.Module, ChannelHub.For(f.Host).Modules);
        }

        [Fact]
        public void BindingDialogAddsABindingThatSendsAndReceivesOverUdp()
        {
            using var f = new Fixture();
            AddBinding(f, "Scene.Speed");

            var binding = Assert.Single(f.Module.Resolved_Bindings);
            Assert.Equal("Scene.Speed", binding.Model.Channel_Path);
            Assert.Equal("/Scene/Speed", binding.Address);
            Assert.Equal(BindingType.SendAndReceive, binding.Binding_Type);

            using var peer = new OSCSocket(new IPEndPoint(IPAddress.Loopback, 0));
            var received = new List<(string Address, string TypeTags, byte[] Arguments)>();
            peer.Received += (_, messages) => { lock (received) received.AddRange(messages); };
            var modulePort = FreePort();
            f.Module.Update("127.0.0.1", modulePort, "127.0.0.1", peer.LocalEndPoint.Port, true, out var isOpen);
            Assert.True(isOpen);

            // Send: a new value of the channel goes out to its address.
            f.Speed.Value = 2.5f;
            var sent = Wait(() => { lock (received) return received.ToList(); }, l => l.Count > 0);
            var message = Assert.Single(sent);
            Assert.Equal("/Scene/Speed", message.Address);
            Assert.Equal("f", message.TypeTags);
            Assert.Equal(2.5f, OSCCodec.ReadFloat(message.Arguments, 0, out _));

            // Receive: a message to the address sets the channel.
            var module = new IPEndPoint(IPAddress.Loopback, modulePort);
            var args = new List<byte>();
            OSCCodec.WriteFloat(args, 7f);
            peer.Send(OSCCodec.EncodeMessage("/Scene/Speed", "f", args), module);
            Assert.Equal(7f, Wait(() => f.Speed.Value, v => v == 7f));
        }

        static int FreePort()
        {
            using var probe = new System.Net.Sockets.UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            return ((IPEndPoint)probe.Client.LocalEndPoint).Port;
        }

        static void SendFloat(OSCSocket peer, int port, string address, float value)
        {
            var args = new List<byte>();
            OSCCodec.WriteFloat(args, value);
            peer.Send(OSCCodec.EncodeMessage(address, "f", args), new IPEndPoint(IPAddress.Loopback, port));
        }

        [Fact]
        public void LearnTakesTheAddressOfAnIncomingMessage()
        {
            using var f = new Fixture();
            var modulePort = FreePort();
            f.Module.Update("127.0.0.1", modulePort, "127.0.0.1", FreePort(), true, out _);
            var response = Channel.Create<Action>(null);
            var dialog = (_VL_IO_OSC_HDE_.IO.OSC.Modules.OSCBindingDialog_C)f.View.CreateAddBindingDialog("Scene.Speed", f.Speed, response, null, new Vector2(2, 1));
            // The Learn toggle switched on: the dialog listens to the module's OSC data.
            dialog.Learn.Value = true;
            Draw(f.NodeContext, dialog);
            using var peer = new OSCSocket(new IPEndPoint(IPAddress.Loopback, 0));
            SendFloat(peer, modulePort, "/fader/1", 0.5f);
            var learned = Wait(() => { Draw(f.NodeContext, dialog, 1); return dialog.Address; }, a => a.HasValue);
            Assert.Equal("/fader/1", learned.Value);

            // OK binds the channel to the learned address: a message there now sets it.
            Draw(f.NodeContext, dialog);
            ((IPlainProcessNode)dialog).Ok();
            response.Value();
            Assert.Equal("/fader/1", Assert.Single(f.Module.Resolved_Bindings).Address);
            SendFloat(peer, modulePort, "/fader/1", 0.75f);
            Assert.Equal(0.75f, Wait(() => f.Speed.Value, v => v == 0.75f));
        }

        [Fact]
        public void DirectionDecidesWhatIsSentAndReceived()
        {
            using var f = new Fixture();
            var gain = (IChannel<float>)ChannelHub.For(f.Host).TryAddChannel("Scene.Gain", typeof(float));
            // Speed only sends, Gain only receives (as the dialog's Direction sets them).
            f.Module.ModifyBinding(null, BindingModel_R.Create(f.NodeContext, default, BindingType.Send, false, "Scene.Speed"));
            f.Module.ModifyBinding(null, BindingModel_R.Create(f.NodeContext, default, BindingType.Receive, false, "Scene.Gain"));
            using var peer = new OSCSocket(new IPEndPoint(IPAddress.Loopback, 0));
            var received = new List<string>();
            peer.Received += (_, messages) => { lock (received) received.AddRange(messages.Select(m => m.Address)); };
            var modulePort = FreePort();
            f.Module.Update("127.0.0.1", modulePort, "127.0.0.1", peer.LocalEndPoint.Port, true, out _);

            SendFloat(peer, modulePort, "/Scene/Speed", 3f);
            SendFloat(peer, modulePort, "/Scene/Gain", 0.5f);
            Assert.Equal(0.5f, Wait(() => gain.Value, v => v == 0.5f));
            Assert.Equal(0f, f.Speed.Value);

            gain.Value = 0.25f;
            f.Speed.Value = 1f;
            var sent = Wait(() => { lock (received) return received.ToList(); }, l => l.Count > 0);
            Thread.Sleep(200);
            lock (received)
                Assert.Equal(new[] { "/Scene/Speed" }, received);
        }

        [Fact]
        public void EditingABindingReplacesItAndRemovingTakesItAway()
        {
            using var f = new Fixture();
            AddBinding(f, "Scene.Speed");
            var first = Assert.Single(f.Module.Resolved_Bindings);

            // Opened with the binding the editor hands back, OK replaces that binding instead of adding one.
            AddBinding(f, "Scene.Speed", first);
            var edited = Assert.Single(f.Module.Resolved_Bindings);
            Assert.NotSame(first.Model, edited.Model);
            Assert.Equal("Scene.Speed", edited.Model.Channel_Path);

            f.View.RemoveBinding(edited);
            Assert.Empty(f.Module.Resolved_Bindings);
            Assert.Empty(f.Module.Model_Stream.Value);
        }
    }
}
