/*
 * Holds one immutable binding of the MIDI controller module: a binding type, an input device and
 * an output device, a MIDI channel, a controller number and a channel path. The module keys its
 * connections on the instance. No Equals is overridden, so two bindings with equal fields are
 * still different keys.
 */
using System;
using VL.Core;
using VL.Core.Reactive;
using VL.Lib.IO.Midi;

namespace _MIDIControllerModule_.IO.Midi.Modules
{
    /// <summary>
    /// A binding of the MIDI controller module: a channel (by path) follows a controller (MIDI channel 0..15,
    /// controller number) of an input port and/or sends to the same controller on an output port.
    /// </summary>
    [Serializable]
    public sealed class MidiControllerBinding_C : IBinding
    {
        /// <summary>
        /// A null path is stored as an empty string. The channel and controller number are stored
        /// as given, with no range check.
        /// </summary>
        public MidiControllerBinding_C(BindingType bindingType, MidiInputDevice inputDevice, MidiOutputDevice outputDevice, int midiChannel, int midiNumber, string channelPath)
        {
            BindingType = bindingType;
            InputDevice = inputDevice;
            OutputDevice = outputDevice;
            MidiChannel = midiChannel;
            MidiNumber = midiNumber;
            ChannelPath = channelPath ?? "";
        }

        public BindingType BindingType { get; }
        public MidiInputDevice InputDevice { get; }
        public MidiOutputDevice OutputDevice { get; }
        public int MidiChannel { get; }
        public int MidiNumber { get; }
        public string ChannelPath { get; }

        object IBinding.ResolvedModel => this;

        /// <summary>
        /// By default the binding only receives, on channel 0 with controller 0 and an empty path.
        /// </summary>
        public static MidiControllerBinding_C CreateDefault() =>
            new MidiControllerBinding_C(BindingType.Receive, _VL_IO_Midi_.IO.Midi.MidiInputDevice._Operations_.CreateDefault(), _VL_IO_Midi_.IO.Midi.MidiOutputDevice._Operations_.CreateDefault(), 0, 0, "");

        /// <summary>
        /// Hands out every field except ChannelPath and returns the binding itself.
        /// </summary>
        public MidiControllerBinding_C Split(out BindingType BindingType, out MidiInputDevice InputDevice, out MidiOutputDevice OutputDevice, out int MidiChannel, out int MidiNumber)
        {
            BindingType = this.BindingType;
            InputDevice = this.InputDevice;
            OutputDevice = this.OutputDevice;
            MidiChannel = this.MidiChannel;
            MidiNumber = this.MidiNumber;
            return this;
        }

        /// <summary>
        /// For example, path "A", number 7, channel 0 and Receive give "A: CC 7 on channel 0
        /// (Receive)".
        /// </summary>
        public override string ToString() => $"{ChannelPath}: CC {MidiNumber} on channel {MidiChannel} ({BindingType})";
    }
}
