/*
 * Binds many hub channels to channel messages on one shared input port and one shared output port.
 * Every channel message from the input is first published on the GetMidiData stream and then goes
 * to Receive, which sets each channel whose binding matches it. A change of a bound channel goes
 * through Send to the output port. ModifyBinding keeps the list and one send subscription for each
 * binding that can send. The ports are fixed when the module is created.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Commons.Music.Midi;
using Sanford.Multimedia.Midi;
using VL.Core;
using VL.Core.Reactive;
using VL.Lib.IO.Midi;

namespace _VL_IO_Midi_.IO.Midi
{
    /// <summary>
    /// The MIDI module of the channel hub: binds channels to MIDI channel messages of an input and an output
    /// port. A received message sets the channels whose binding matches it (and is handed on through
    /// GetMidiData); a channel change is sent as the binding's message.
    /// </summary>
    public sealed class MIDI_C : IModule
    {
        /// <summary>
        /// A single input serves all bindings, and Receive does the matching for each message.
        /// </summary>
        readonly global::VL.Lib.IO.Midi.MidiIn midiIn = new global::VL.Lib.IO.Midi.MidiIn();
        readonly Subject<MidiReceivedEventArgs> midiData = new Subject<MidiReceivedEventArgs>();
        /// <summary>
        /// A binding has an entry only if its direction includes Send and its channel existed when
        /// the binding was added.
        /// </summary>
        readonly Dictionary<BindingModel_R, IDisposable> sendSubscriptions = new Dictionary<BindingModel_R, IDisposable>();
        readonly IDisposable subscription;
        readonly IChannelHub hub;
        /// <summary>
        /// This stays null when no output device is given or its name matches no port, and Send
        /// then drops every value.
        /// </summary>
        readonly OutputDevice output;

        MIDI_C(NodeContext nodeContext, global::VL.Lib.IO.Midi.MidiInputDevice inputDevice, global::VL.Lib.IO.Midi.MidiOutputDevice outputDevice)
        {
            NodeContext = nodeContext;
            hub = ChannelHub.For(nodeContext?.AppHost ?? AppHost.CurrentOrGlobal);
            midiIn.Update(inputDevice);
            // Only channel messages reach Receive. System messages are filtered out here.
            subscription = midiIn.Messages.OfType<ChannelMessage>().Subscribe(Receive);
            var outputIndex = outputDevice?.Index ?? -1;
            if (outputIndex >= 0)
                output = new OutputDevice(outputIndex);
        }

        public static MIDI_C Create(NodeContext Node_Context, global::VL.Lib.IO.Midi.MidiInputDevice Input_Device, global::VL.Lib.IO.Midi.MidiOutputDevice Output_Device) =>
            new MIDI_C(Node_Context, Input_Device, Output_Device);

        public static MIDI_C CreateDefault() => new MIDI_C(NodeContext.CurrentRoot, null, null);

        public ImmutableList<BindingModel_R> Bindings { get; private set; } = ImmutableList<BindingModel_R>.Empty;

        /// <summary>Replaces a binding (null: adds one) by another (null: removes it).</summary>
        public MIDI_C ModifyBinding(BindingModel_R Old_Binding, BindingModel_R New_Binding)
        {
            // Bindings compare by reference, since the model type has no Equals. An old binding
            // that is not in the list is ignored, and the new one is still added.
            if (Old_Binding != null && Bindings.Contains(Old_Binding))
            {
                Bindings = Bindings.Remove(Old_Binding);
                if (sendSubscriptions.TryGetValue(Old_Binding, out var s))
                {
                    s.Dispose();
                    sendSubscriptions.Remove(Old_Binding);
                }
            }
            if (New_Binding != null)
            {
                Bindings = Bindings.Add(New_Binding);
                // A binding with no type set counts as SendAndReceive.
                if (New_Binding.Direction.HasFlag(BindingType.Send))
                {
                    var channel = hub.TryGetChannel(New_Binding.ChannelPath);
                    if (channel != null)
                        sendSubscriptions[New_Binding] = channel.ChannelOfObject.Subscribe(v => Send(New_Binding, channel, v));
                }
            }
            return this;
        }

        /// <summary>Every channel message received on the input port.</summary>
        public MIDI_C GetMidiData(out IObservable<MidiReceivedEventArgs> Output)
        {
            Output = midiData;
            return this;
        }

        /// <summary>The bindings as the editor lists them: each with the channel its path names.</summary>
        public IEnumerable<ResolvedBindingModel_R> ResolvedBindings => Bindings.Select(b => new ResolvedBindingModel_R(b, hub.TryGetChannel(b.ChannelPath)));

        void Receive(ChannelMessage message)
        {
            var bytes = message.GetBytes();
            // Every channel message is published here first, whether or not a binding matches it.
            // The timestamp is the local time in ticks.
            midiData.OnNext(new MidiReceivedEventArgs { Data = bytes, Start = 0, Length = bytes.Length, Timestamp = DateTime.Now.Ticks });
            foreach (var binding in Bindings)
            {
                // Matches checks three things. The binding's channel (1 to 16) must equal the
                // status's low nibble plus one. The message type must match, with ControlChange
                // when none is set. For note and controller messages, the first data byte must
                // match as well.
                if (!binding.Direction.HasFlag(BindingType.Receive) || !binding.Matches(message.Status, message.Data1))
                    continue;
                var channel = hub.TryGetChannel(binding.ChannelPath);
                if (channel == null)
                    continue;
                int value, max = 127;
                // Where the value sits depends on the message type. For example, a pitch bend with
                // Data1 0 and Data2 64 gives 0 | 64<<7 = 8192 out of 16383, about 0.5 on a float
                // channel.
                switch ((ChannelMessageType)(message.Status & 0xF0))
                {
                    case ChannelMessageType.ProgramChange:
                    // These two types carry their value in the first data byte.
                    case ChannelMessageType.ChannelPressure: value = message.Data1; break;
                    case ChannelMessageType.PitchBend: value = message.Data1 | (message.Data2 << 7); max = 16383; break;
                    // A note off always sets 0, which a bool channel reads as false.
                    case ChannelMessageType.NoteOff: value = 0; break;
                    // Note on, poly pressure and control change carry their value in the second
                    // data byte.
                    default: value = message.Data2; break;
                }
                // The author tag lets Send recognise this write and skip it.
                channel.SetObject(MidiValues.ToChannelValue(channel.ClrTypeOfValues, value, max), author: Name);
            }
        }

        void Send(BindingModel_R binding, VL.Lib.Reactive.IChannel channel, object value)
        {
            // Skipping values this module just set keeps received messages from being echoed to
            // the output.
            if (output == null || channel.LatestAuthor == Name)
                return;
            // A binding with no message type sends control changes.
            var type = binding.MessageType.GetValueOrDefault(ChannelMessageType.ControlChange);
            // The binding counts MIDI channels from 1 and the message counts from 0. A binding
            // with no channel sends on the first channel.
            var midiChannel = binding.MidiChannel.GetValueOrDefault(1) - 1;
            // The cast passes the status value through unchanged.
            var command = (ChannelCommand)type;
            // Pitch bend sends a 14-bit value. Note and controller messages send the binding's
            // Data1 (0 when unset) followed by the value. Program change and channel pressure send
            // only the value.
            if (type == ChannelMessageType.PitchBend)
            {
                var v = MidiValues.FromChannelValue(value, 16383);
                // The value is split into its low and high seven bits, so 8192 is sent as 0 and
                // 64.
                output.Send(new ChannelMessage(command, midiChannel, v & 0x7F, v >> 7));
            }
            else if (BindingModel_R.HasData1(type))
                output.Send(new ChannelMessage(command, midiChannel, binding.Data1.GetValueOrDefault(0), MidiValues.FromChannelValue(value, 127)));
            else
                output.Send(new ChannelMessage(command, midiChannel, MidiValues.FromChannelValue(value, 127)));
        }

        public bool SupportsType(Type type) => MidiValues.SupportsType(type);

        public string Name => "MIDI";

        public string Description => "Binds channels to MIDI channel messages";

        public string Nickname => "MIDI";

        public string ConfigHint => "";

        public NodeContext NodeContext { get; }

        public float InterfaceVersion => 1;

        public void Dispose()
        {
            // The send subscriptions end first, then the input subscription and the input port,
            // and last the output port.
            foreach (var s in sendSubscriptions.Values)
                s.Dispose();
            sendSubscriptions.Clear();
            subscription.Dispose();
            midiIn.Dispose();
            output?.Dispose();
        }
    }
}
