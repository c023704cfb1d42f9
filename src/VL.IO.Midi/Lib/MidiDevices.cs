using System;
using System.Linq;
using Sanford.Multimedia.Midi;

namespace VL.Lib.IO.Midi
{
    /// <summary>
    /// A MIDI input port, chosen by name (the binding dialogs pick it from the port names in a combo).
    /// </summary>
    [Serializable]
    public sealed class MidiInputDevice : IEquatable<MidiInputDevice>
    {
        public MidiInputDevice(string name) => Name = name ?? "";

        public string Name { get; }

        /// <summary>The port's index among the system's input ports, -1 if none has this name.</summary>
        public int Index => Enumerable.Range(0, InputDevice.DeviceCount).Where(i => InputDevice.GetDeviceCapabilities(i).name == Name).DefaultIfEmpty(-1).First();

        public override string ToString() => Name;

        public bool Equals(MidiInputDevice other) => other != null && other.Name == Name;

        public override bool Equals(object obj) => Equals(obj as MidiInputDevice);

        public override int GetHashCode() => Name.GetHashCode();
    }

    /// <summary>A MIDI output port, chosen by name.</summary>
    [Serializable]
    public sealed class MidiOutputDevice : IEquatable<MidiOutputDevice>
    {
        public MidiOutputDevice(string name) => Name = name ?? "";

        public string Name { get; }

        public int Index => Enumerable.Range(0, OutputDevice.DeviceCount).Where(i => OutputDevice.GetDeviceCapabilities(i).name == Name).DefaultIfEmpty(-1).First();

        public override string ToString() => Name;

        public bool Equals(MidiOutputDevice other) => other != null && other.Name == Name;

        public override bool Equals(object obj) => Equals(obj as MidiOutputDevice);

        public override int GetHashCode() => Name.GetHashCode();
    }
}
