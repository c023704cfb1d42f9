/*
 * Keeps a list of bindings and, for each one, a live connection that moves values between a hub
 * channel and one control change. ModifyBinding updates the list and builds or tears down
 * connections through Connect. Each connection owns its own ports and subscriptions, so bindings
 * share no port. Dispose ends every connection but leaves Bindings unchanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Sanford.Multimedia.Midi;
using VL.Core;
using VL.Core.Reactive;
using VL.Lib.IO.Midi;

namespace _MIDIControllerModule_.IO.Midi.Modules
{
    /// <summary>
    /// The MIDI controller module of the channel hub: each binding ties a channel to a controller (control
    /// change number on a MIDI channel). A received control change sets the channel (normalized for floating
    /// point channels); a change of the channel is sent as that control change.
    /// </summary>
    public sealed class MidiControllerModule_C : IModule
    {
        /// <summary>
        /// Holds one CompositeDisposable for each binding in Bindings, keyed by the binding
        /// instance.
        /// </summary>
        readonly Dictionary<MidiControllerBinding_C, IDisposable> connections = new Dictionary<MidiControllerBinding_C, IDisposable>();
        readonly IChannelHub hub;

        MidiControllerModule_C(NodeContext nodeContext)
        {
            NodeContext = nodeContext;
            // Without a node context, the module uses the hub of the current or global app host.
            hub = ChannelHub.For(nodeContext?.AppHost ?? AppHost.CurrentOrGlobal);
        }

        public static MidiControllerModule_C Create(NodeContext Node_Context) => new MidiControllerModule_C(Node_Context);

        public static MidiControllerModule_C CreateDefault() => new MidiControllerModule_C(NodeContext.CurrentRoot);

        public ImmutableList<MidiControllerBinding_C> Bindings { get; private set; } = ImmutableList<MidiControllerBinding_C>.Empty;

        /// <summary>Replaces a binding (null: adds one) by another (null: removes it).</summary>
        public MidiControllerModule_C ModifyBinding(MidiControllerBinding_C Old_Binding, MidiControllerBinding_C New_Binding)
        {
            // Contains compares by reference. An old binding that is not in the list is ignored,
            // and the new one is still added.
            if (Old_Binding != null && Bindings.Contains(Old_Binding))
            {
                Bindings = Bindings.Remove(Old_Binding);
                if (connections.TryGetValue(Old_Binding, out var c))
                {
                    c.Dispose();
                    connections.Remove(Old_Binding);
                }
            }
            if (New_Binding != null)
            {
                Bindings = Bindings.Add(New_Binding);
                // The connection is made at once. An output port or send channel missing at this
                // moment is not picked up later.
                connections[New_Binding] = Connect(New_Binding);
            }
            return this;
        }

        IDisposable Connect(MidiControllerBinding_C binding)
        {
            var disposables = new CompositeDisposable();
            if (binding.BindingType.HasFlag(BindingType.Receive))
            {
                var midiIn = new MidiIn();
                midiIn.Update(binding.InputDevice);
                disposables.Add(midiIn);
                // The filter compares the binding's MidiChannel with the message's zero-based
                // channel, so 0 here means the first MIDI channel.
                disposables.Add(midiIn.Messages.OfType<ChannelMessage>()
                    .Where(m => m.Command == ChannelCommand.Controller && m.MidiChannel == binding.MidiChannel && m.Data1 == binding.MidiNumber)
                    .Subscribe(m =>
                    {
                        // The channel is looked up for every message, so a channel created after
                        // the binding still gets values.
                        var channel = hub.TryGetChannel(binding.ChannelPath);
                        // Data2 is scaled against 127. For example, 64 gives about 0.504 on a
                        // float channel, 64 on an int channel and true on a bool channel. The
                        // author tag lets the send side skip this write.
                        channel?.SetObject(MidiValues.ToChannelValue(channel.ClrTypeOfValues, m.Data2, 127), author: Name);
                    }));
            }
            var outputIndex = binding.OutputDevice?.Index ?? -1;
            if (binding.BindingType.HasFlag(BindingType.Send) && outputIndex >= 0)
            {
                // Unlike on the receive side, the channel is looked up only once. If it is
                // missing, no send subscription is made.
                var channel = hub.TryGetChannel(binding.ChannelPath);
                if (channel != null)
                {
                    var output = new OutputDevice(outputIndex);
                    disposables.Add(output);
                    disposables.Add(channel.ChannelOfObject.Subscribe(v =>
                    {
                        // Values this module wrote itself are not sent, so a received change is
                        // not echoed back. A float of 0.5 is sent as Math.Round(63.5), which is
                        // 64.
                        if (channel.LatestAuthor != Name)
                            output.Send(new ChannelMessage(ChannelCommand.Controller, binding.MidiChannel, binding.MidiNumber, MidiValues.FromChannelValue(v, 127)));
                    }));
                }
            }
            return disposables;
        }

        public bool SupportsType(Type type) => MidiValues.SupportsType(type);

        public string Name => "MIDI Controller";

        public string Description => "Binds channels to MIDI controllers";

        public string Nickname => "CC";

        public string ConfigHint => "";

        public NodeContext NodeContext { get; }

        public float InterfaceVersion => 1;

        public void Dispose()
        {
            // Disposing a connection releases its ports and subscriptions together.
            foreach (var c in connections.Values)
                c.Dispose();
            connections.Clear();
        }
    }
}
