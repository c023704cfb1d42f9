// Plain stand-in for Sanford.Multimedia.Midi's devices (no MIDI hardware or driver here): a fixed set of
// virtual ports; a message an OutputDevice sends is received by the recording InputDevices of the same port.
using System;
using System.Collections.Generic;

namespace Sanford.Multimedia.Midi
{
    public struct MidiInCaps
    {
        public string name;
    }

    public struct MidiOutCaps
    {
        public string name;
    }

    public abstract class MidiDevice : IDisposable
    {
        /// <summary>The virtual ports of the stand-in.</summary>
        internal static readonly string[] PortNames = { "Loopback A", "Loopback B" };

        /// <summary>
        /// Only checks the ID against the two fixed port names; unlike the real library, which
        /// opens a driver handle here, nothing is opened and no MIDI hardware is touched.
        /// </summary>
        protected MidiDevice(int deviceID)
        {
            if (deviceID < 0 || deviceID >= PortNames.Length)
                throw new ArgumentOutOfRangeException(nameof(deviceID));
            DeviceID = deviceID;
        }

        public int DeviceID { get; }

        public bool IsDisposed { get; private set; }

        public virtual void Close() => Dispose();

        public virtual void Dispose() => IsDisposed = true;
    }

    public sealed class InputDevice : MidiDevice
    {
        static readonly List<InputDevice> recording = new List<InputDevice>();

        public InputDevice(int deviceID) : base(deviceID) { }

        public static int DeviceCount => PortNames.Length;

        public static MidiInCaps GetDeviceCapabilities(int deviceID) => new MidiInCaps { name = PortNames[deviceID] };

        public event EventHandler<ChannelMessageEventArgs> ChannelMessageReceived;
        public event EventHandler<SysExMessageEventArgs> SysExMessageReceived;
        public event EventHandler<SysCommonMessageEventArgs> SysCommonMessageReceived;
        public event EventHandler<SysRealtimeMessageEventArgs> SysRealtimeMessageReceived;

        public void StartRecording()
        {
            lock (recording)
                if (!recording.Contains(this))
                    recording.Add(this);
        }

        public void StopRecording()
        {
            lock (recording)
                recording.Remove(this);
        }

        public override void Dispose()
        {
            StopRecording();
            base.Dispose();
        }

        internal static void Deliver(int port, IMidiMessage message)
        {
            InputDevice[] receivers;
            lock (recording)
                receivers = recording.FindAll(d => d.DeviceID == port).ToArray();
            foreach (var d in receivers)
            {
                switch (message)
                {
                    case ChannelMessage m: d.ChannelMessageReceived?.Invoke(d, new ChannelMessageEventArgs(m)); break;
                    case SysExMessage m: d.SysExMessageReceived?.Invoke(d, new SysExMessageEventArgs(m)); break;
                    case SysCommonMessage m: d.SysCommonMessageReceived?.Invoke(d, new SysCommonMessageEventArgs(m)); break;
                    case SysRealtimeMessage m: d.SysRealtimeMessageReceived?.Invoke(d, new SysRealtimeMessageEventArgs(m)); break;
                }
            }
        }
    }

    public sealed class OutputDevice : MidiDevice
    {
        public OutputDevice(int deviceID) : base(deviceID) { }

        public static int DeviceCount => PortNames.Length;

        public static MidiOutCaps GetDeviceCapabilities(int deviceID) => new MidiOutCaps { name = PortNames[deviceID] };

        /// <summary>
        /// Instead of writing to a device, delivery happens inside this call to every InputDevice
        /// recording on the same port number, so a port with no recording input drops the message.
        /// </summary>
        public void Send(ChannelMessage message) => InputDevice.Deliver(DeviceID, message);

        public void Send(SysExMessage message) => InputDevice.Deliver(DeviceID, message);

        public void Send(SysCommonMessage message) => InputDevice.Deliver(DeviceID, message);

        public void Send(SysRealtimeMessage message) => InputDevice.Deliver(DeviceID, message);
    }
}
