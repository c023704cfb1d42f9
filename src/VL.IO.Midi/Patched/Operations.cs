/*
 * Thin node wrappers over the MIDI device, input and message-splitting types. Each Create builds
 * the object. Each Update first passes its inputs into the object's own Update, then returns the
 * same instance with its current outputs, so the outputs reflect the call just made. The
 * device-name lists read the system's ports in index order, the same order the devices' Index
 * property searches.
 */
using System;
using System.Linq;
using Sanford.Multimedia.Midi;
using VL.Core;
using VL.Lib.Collections;

namespace _VL_IO_Midi_.IO.Midi.MidiInputDevice
{
    public static class _Operations_
    {
        /// <summary>
        /// The device's constructor turns a null name into "". Such a device is therefore equal to
        /// the one CreateDefault gives.
        /// </summary>
        public static void Create(NodeContext Node_Context, string Name, out global::VL.Lib.IO.Midi.MidiInputDevice Output) => Output = new global::VL.Lib.IO.Midi.MidiInputDevice(Name);

        /// <summary>No port chosen.</summary>
        public static global::VL.Lib.IO.Midi.MidiInputDevice CreateDefault() => new global::VL.Lib.IO.Midi.MidiInputDevice("");
    }
}

namespace _VL_IO_Midi_.IO.Midi.MidiOutputDevice
{
    public static class _Operations_
    {
        public static void Create(NodeContext Node_Context, string Name, out global::VL.Lib.IO.Midi.MidiOutputDevice Output) => Output = new global::VL.Lib.IO.Midi.MidiOutputDevice(Name);

        public static global::VL.Lib.IO.Midi.MidiOutputDevice CreateDefault() => new global::VL.Lib.IO.Midi.MidiOutputDevice("");
    }
}

namespace _VL_IO_Midi_.IO.Midi.MidiDeviceUtils
{
    public static class _Operations_
    {
        /// <summary>
        /// Position i of the spread is port i. For a name held by several ports,
        /// MidiInputDevice.Index finds only the first. With no ports the spread is empty.
        /// </summary>
        public static void GetInputDeviceNames(out Spread<string> Names) =>
            Names = Enumerable.Range(0, InputDevice.DeviceCount).Select(i => InputDevice.GetDeviceCapabilities(i).name).ToSpread();

        public static void GetOutputDeviceNames(out Spread<string> Names) =>
            Names = Enumerable.Range(0, OutputDevice.DeviceCount).Select(i => OutputDevice.GetDeviceCapabilities(i).name).ToSpread();
    }
}

namespace _VL_IO_Midi_.IO.Midi.MidiIn
{
    public static class _Operations_
    {
        public static void Create(NodeContext Node_Context, out global::VL.Lib.IO.Midi.MidiIn Output) => Output = new global::VL.Lib.IO.Midi.MidiIn();

        public static void Update(global::VL.Lib.IO.Midi.MidiIn Input, global::VL.Lib.IO.Midi.MidiInputDevice Device, out global::VL.Lib.IO.Midi.MidiIn Output, out IObservable<IMidiMessage> Messages, out bool Connected)
        {
            // The device goes in on every call, and the outputs are read only after it. Reading
            // them before would give the values from the previous device.
            Input.Update(Device);
            Output = Input;
            Messages = Input.Messages;
            Connected = Input.Connected;
        }
    }
}

namespace _VL_IO_Midi_.IO.Midi.MessageFilter.MessageSplitter
{
    public static class _Operations_
    {
        public static global::VL.Lib.IO.Midi.MessageSplitter CreateDefault() => new global::VL.Lib.IO.Midi.MessageSplitter();

        public static void Update(global::VL.Lib.IO.Midi.MessageSplitter Input, IObservable<IMidiMessage> Messages, out global::VL.Lib.IO.Midi.MessageSplitter Output,
            out IObservable<ChannelMessage> Channel_Messages, out IObservable<SysCommonMessage> Sys_Common_Messages, out IObservable<SysRealtimeMessage> Sys_Realtime_Messages, out IObservable<SysExMessage> Sys_Ex_Messages)
        {
            // The source is handed over before the four split streams are read off the instance,
            // so each one belongs to this call's source.
            Input.Update(Messages);
            Output = Input;
            Channel_Messages = Input.ChannelMessages;
            Sys_Common_Messages = Input.SysCommonMessages;
            Sys_Realtime_Messages = Input.SysRealtimeMessages;
            Sys_Ex_Messages = Input.SysExMessages;
        }
    }
}

namespace _VL_IO_Midi_.IO.Midi.Messages.ChannelMessage
{
    public static class _Operations_
    {
        /// <summary>The message's command, MIDI channel (0..15) and data bytes.</summary>
        public static void Split(global::Sanford.Multimedia.Midi.ChannelMessage Input, out ChannelCommand Command, out int Channel, out int Data1, out int Data2)
        {
            Command = Input.Command;
            // The MIDI channel is 0-based here. BindingModel_R.Matches adds one to compare it with
            // its 1..16 channel, so channel 0 matches MidiChannel 1.
            Channel = Input.MidiChannel;
            Data1 = Input.Data1;
            Data2 = Input.Data2;
        }
    }
}
