/*
 * Drives the MIDI editor plug-in through the host, current and initialized, with two module kinds:
 * the controller module and the MIDI module. Each test adds a channel to the host's channel hub,
 * creates a module and its view, and binds the channel. Some go through the view's dialog or its
 * AddOrEdit call, others go straight through ModifyBinding. It then sends control or program
 * changes through output device 0 and checks the channel's value, or, for a send binding, records
 * what device 0 receives. The two module kinds count MIDI channels differently: the controller
 * module stores the ChannelMessage channel as is, while the MIDI module's bindings are 1-based.
 */
using System;
using System.Linq;
using Sanford.Multimedia.Midi;
using Stride.Core.Mathematics;
using VL.Core;
using VL.Core.Reactive;
using VL.Lib.IO.Midi;
using VL.Lib.Reactive;
using Xunit;
using _MIDIControllerModule_.IO.Midi.Modules;
using _VL_IO_Midi_.IO.Midi;
using _VL_IO_Midi_HDE_.IO.Midi.Modules;
using PluginTests;

namespace MidiHDE.Tests
{
    /// <summary>
    /// The MIDI editor plug-in as the editor uses it: the plug-in's initializer registers the module views, the
    /// view of a module makes the binding dialog for a channel, the dialog's OK hands back the action that binds
    /// it, and from then on MIDI received on the port (the stand-in's loopback: what an output port sends, the
    /// input port of the same name receives) drives the channel.
    /// </summary>
    public class MidiPluginTests
    {
        /// <summary>
        /// An empty AppHost subclass gives each test its own host instance.
        /// </summary>
        sealed class TestHost : AppHost
        {
        }

        /// <summary>
        /// The input port name the receive bindings listen on and the send binding writes to.
        /// </summary>
        const string Port = "Loopback A";

        /// <summary>The host, current (as while the editor runs), with the plug-in initialized.</summary>
        static TestHost StartHost(out IDisposable frame)
        {
            var host = new TestHost();
            // The returned frame keeps this host current until it is disposed.
            frame = host.MakeCurrent();
            // As a host starts a library: through the initializer the plug-in's assembly names.
            host.InitializeAssembly(typeof(MidiBindingDialog_C).Assembly);
            return host;
        }

        static void SendCC(int midiChannel, int controller, int value)
        {
            // Opens device 0 just for this message and disposes it straight after. midiChannel is
            // the 0-based channel of ChannelMessage.
            using var output = new OutputDevice(0);
            output.Send(new ChannelMessage(ChannelCommand.Controller, midiChannel, controller, value));
        }

        [Fact]
        public void ControllerDialogBindsChannelToController()
        {
            using var host = StartHost(out var frame);
            // Declared after the host, the frame is disposed first, so the host stops being
            // current before the host itself is disposed.
            using var _ = frame;
            var channel = ChannelHub.For(host).TryAddChannel("Scene.Speed", typeof(float));
            var module = MidiControllerModule_C.Create(NodeContext.Create(host));
            // The view comes from a factory service that the plug-in's initializer registered for
            // this module type.
            var view = host.Factory.CreateServiceSafe<IModuleView>(module);
            var response = Channel.Create<Action>(null);
            var dialog = (AddMidiControllerModuleBindingDialog_C)view.CreateAddBindingDialog("Scene.Speed", channel, response, null, new Vector2(2, 0.2f));
            // What the user picks: the input port, MIDI channel 2, controller 7.
            dialog.Input_Device = new MidiInputDevice(Port);
            // Sets MIDI channel 2 and controller 7, the numbers the binding is expected to hold.
            dialog.Set(2, 7);

            using (var driver = new DialogDriver(NodeContext.Create(host), dialog))
                driver.ClickLastItem();
            Assert.NotNull(response.Value);
            response.Value();

            var binding = Assert.Single(module.Bindings);
            // The controller module stores the channel number as given, so SendCC(2, ...) on the
            // next line matches it.
            Assert.Equal(("Scene.Speed", 2, 7, BindingType.Receive), (binding.ChannelPath, binding.MidiChannel, binding.MidiNumber, binding.BindingType));
            SendCC(2, 7, 127);
            // For a float channel the controller value is scaled down by 127, so 127 gives 1f.
            Assert.Equal(1f, channel.Object);
            module.Dispose();
        }

        [Fact]
        public void MidiDialogLearnsTheControllerAndBindsIt()
        {
            using var host = StartHost(out var frame);
            using var _ = frame;
            var channel = ChannelHub.For(host).TryAddChannel("Scene.Level", typeof(int));
            var module = MIDI_C.Create(NodeContext.Create(host), new MidiInputDevice(Port), new MidiOutputDevice("Loopback B"));
            var view = host.Factory.CreateServiceSafe<IModuleView>(module);
            var response = Channel.Create<Action>(null);
            var dialog = (MidiBindingDialog_C)view.CreateAddBindingDialog("Scene.Level", channel, response, null, new Vector2(2, 0.2f));

            using (var driver = new DialogDriver(NodeContext.Create(host), dialog))
            {
                // The frames around setting Learn and sending give the dialog updates in which to
                // switch to learning and then take the received message. The test runs two frames
                // after the message before calling Ok directly.
                driver.Frame();
                dialog.Learn.Value = true;
                driver.Frame();
                SendCC(3, 21, 5);          // learned: MIDI channel 4 (1-based), control change, controller 21
                driver.Frame();
                driver.Frame();
                ((IPlainProcessNode)dialog).Ok();
            }
            response.Value();

            var binding = Assert.Single(module.Bindings);
            // ChannelMessage channel 3 is learned as 4, since the MIDI module's bindings count
            // channels from 1.
            Assert.Equal((4, ChannelMessageType.ControlChange, 21, "Scene.Level"), (binding.MidiChannel.Value, binding.MessageType.Value, binding.Data1.Value, binding.ChannelPath));
            SendCC(3, 21, 99);
            // An int channel takes the controller value unscaled, so 99 stays 99.
            Assert.Equal(99, channel.Object);
            module.Dispose();
        }

        [Fact]
        public void MidiModuleSetsOnlyChannelsWhoseBindingMatches()
        {
            using var host = StartHost(out var frame);
            using var _ = frame;
            var hub = ChannelHub.For(host);
            var a = hub.TryAddChannel("A", typeof(float));
            var b = hub.TryAddChannel("B", typeof(int));
            var module = MIDI_C.Create(NodeContext.Create(host), new MidiInputDevice(Port), new MidiOutputDevice(""));
            var nc = NodeContext.Create(host);
            // Binds float channel A to controller 10 on MIDI channel 1. In this module's 1-based
            // numbering that is what SendCC(0, ...) sends.
            module.ModifyBinding(null, BindingModel_R.Create(nc, 1, ChannelMessageType.ControlChange, 10, BindingType.Receive, false, "A"));
            // Binds int channel B to program changes on channel 1, with the data number left at
            // its default.
            module.ModifyBinding(null, BindingModel_R.Create(nc, 1, ChannelMessageType.ProgramChange, default, BindingType.Receive, false, "B"));

            SendCC(1, 10, 64);   // MIDI channel 2: no binding
            SendCC(0, 11, 64);   // other controller
            // Neither message above matched, so A still has its initial 0f.
            Assert.Equal(0f, a.Object);
            SendCC(0, 10, 127);
            // 127 on the matching controller scales to 1f.
            Assert.Equal(1f, a.Object);
            using (var output = new OutputDevice(0))
                output.Send(new ChannelMessage(ChannelCommand.ProgramChange, 0, 42));
            Assert.Equal(42, b.Object);   // a program change carries its value in the first data byte
            module.Dispose();
        }

        [Fact]
        public void SendBindingSendsTheChannelsChanges()
        {
            using var host = StartHost(out var frame);
            using var _ = frame;
            var channel = (IChannel<float>)ChannelHub.For(host).TryAddChannel("Out", typeof(float));
            var module = MidiControllerModule_C.Create(NodeContext.Create(host));
            var view = (MidiControllerModuleView_C)host.Factory.CreateServiceSafe<IModuleView>(module);
            // Passing null as the first argument adds a new binding. The arguments 5 and 1 become
            // the MIDI channel and controller of the sent messages, as the assert below shows.
            view.AddOrEdit(null, BindingType.Send, new MidiInputDevice(""), new MidiOutputDevice(Port), 5, 1, "Out");

            var received = new System.Collections.Generic.List<ChannelMessage>();
            using var input = new InputDevice(0);
            input.ChannelMessageReceived += (s, e) => received.Add(e.Message);
            // Recording must start before the value changes, or the message would be missed.
            input.StartRecording();
            channel.Value = 0.5f;
            var m = Assert.Single(received);
            // One value change sends exactly one message: 0.5 times 127 is 63.5, which comes out
            // as data value 64.
            Assert.Equal((ChannelCommand.Controller, 5, 1, 64), (m.Command, m.MidiChannel, m.Data1, m.Data2));
            module.Dispose();
        }

        [Fact]
        public void EditingReplacesTheBindingAndRemovingStopsIt()
        {
            using var host = StartHost(out var frame);
            using var _ = frame;
            var channel = ChannelHub.For(host).TryAddChannel("X", typeof(int));
            var module = MidiControllerModule_C.Create(NodeContext.Create(host));
            var view = (MidiControllerModuleView_C)host.Factory.CreateServiceSafe<IModuleView>(module);
            view.AddOrEdit(null, BindingType.Receive, new MidiInputDevice(Port), new MidiOutputDevice(""), 0, 1, "X");
            // Passing the existing binding edits it, so the module still has one binding, now on
            // controller 2.
            view.AddOrEdit(module.Bindings[0], BindingType.Receive, new MidiInputDevice(Port), new MidiOutputDevice(""), 0, 2, "X");

            var binding = Assert.Single(module.Bindings);
            Assert.Equal(2, binding.MidiNumber);
            SendCC(0, 1, 10);
            // A change on controller 1 leaves X at 0, the value it had before any change arrived.
            Assert.Equal(0, channel.Object);   // the replaced binding no longer listens
            SendCC(0, 2, 20);
            Assert.Equal(20, channel.Object);

            ((IModuleView)view).RemoveBinding(binding);
            Assert.Empty(module.Bindings);
            SendCC(0, 2, 30);
            // After removal, the message on controller 2 is ignored and X keeps 20.
            Assert.Equal(20, channel.Object);
        }
    }
}
