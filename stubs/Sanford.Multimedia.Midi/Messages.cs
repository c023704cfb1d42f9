// Stand-in for Sanford.Multimedia.Midi's message types (called members only): channel messages packed and
// unpacked as on the wire (status byte = command | channel, two 7-bit data bytes), system messages as bytes.
using System;

namespace Sanford.Multimedia.Midi
{
    public enum MessageType { Channel, SystemExclusive, SystemCommon, SystemRealtime, Meta, Short }

    /// <summary>The command of a channel message: the high nibble of its status byte.</summary>
    public enum ChannelCommand
    {
        NoteOff = 0x80,
        NoteOn = 0x90,
        PolyPressure = 0xA0,
        Controller = 0xB0,
        ProgramChange = 0xC0,
        ChannelPressure = 0xD0,
        PitchWheel = 0xE0,
    }

    public interface IMidiMessage
    {
        byte[] GetBytes();

        int Status { get; }

        MessageType MessageType { get; }
    }

    public sealed class ChannelMessage : IMidiMessage
    {
        public ChannelMessage(ChannelCommand command, int midiChannel, int data1, int data2 = 0)
        {
            if (midiChannel < 0 || midiChannel > 15)
                throw new ArgumentOutOfRangeException(nameof(midiChannel));
            if (data1 < 0 || data1 > 127)
                throw new ArgumentOutOfRangeException(nameof(data1));
            if (data2 < 0 || data2 > 127)
                throw new ArgumentOutOfRangeException(nameof(data2));
            Message = (int)command | midiChannel | (data1 << 8) | (data2 << 16);
        }

        /// <summary>A message packed as the driver hands it over: status in the low byte, then data 1 and 2.</summary>
        public ChannelMessage(int message)
        {
            if ((message & 0x80) == 0 || (message & 0xF0) == 0xF0)
                throw new ArgumentException("Not a channel message.", nameof(message));
            Message = message & 0xFFFFFF;
        }

        public int Message { get; }

        public int Status => Message & 0xFF;

        public ChannelCommand Command => (ChannelCommand)(Message & 0xF0);

        public int MidiChannel => Message & 0x0F;

        public int Data1 => (Message >> 8) & 0x7F;

        public int Data2 => (Message >> 16) & 0x7F;

        public MessageType MessageType => MessageType.Channel;

        /// <summary>Program change and channel pressure carry one data byte, the others two.</summary>
        public byte[] GetBytes() => Command == ChannelCommand.ProgramChange || Command == ChannelCommand.ChannelPressure
            ? new[] { (byte)Status, (byte)Data1 }
            : new[] { (byte)Status, (byte)Data1, (byte)Data2 };
    }

    public sealed class SysExMessage : IMidiMessage
    {
        readonly byte[] data;

        public SysExMessage(byte[] data)
        {
            if (data == null || data.Length == 0 || (data[0] != 0xF0 && data[0] != 0xF7))
                throw new ArgumentException("Not a system exclusive message.", nameof(data));
            this.data = (byte[])data.Clone();
        }

        public int Status => data[0];

        public MessageType MessageType => MessageType.SystemExclusive;

        public byte[] GetBytes() => (byte[])data.Clone();
    }

    /// <summary>System common messages (0xF1-0xF6): status and up to two data bytes.</summary>
    public sealed class SysCommonMessage : IMidiMessage
    {
        public SysCommonMessage(int message) => Message = message & 0xFFFFFF;

        public int Message { get; }

        public int Status => Message & 0xFF;

        public MessageType MessageType => MessageType.SystemCommon;

        public byte[] GetBytes() => new[] { (byte)Status, (byte)((Message >> 8) & 0x7F), (byte)((Message >> 16) & 0x7F) };
    }

    /// <summary>System realtime messages (0xF8-0xFF): the status byte alone.</summary>
    public sealed class SysRealtimeMessage : IMidiMessage
    {
        public SysRealtimeMessage(int status) => Status = status & 0xFF;

        public int Status { get; }

        public MessageType MessageType => MessageType.SystemRealtime;

        public byte[] GetBytes() => new[] { (byte)Status };
    }

    public sealed class ChannelMessageEventArgs : EventArgs
    {
        public ChannelMessageEventArgs(ChannelMessage message) => Message = message;

        public ChannelMessage Message { get; }
    }

    public sealed class SysExMessageEventArgs : EventArgs
    {
        public SysExMessageEventArgs(SysExMessage message) => Message = message;

        public SysExMessage Message { get; }
    }

    public sealed class SysCommonMessageEventArgs : EventArgs
    {
        public SysCommonMessageEventArgs(SysCommonMessage message) => Message = message;

        public SysCommonMessage Message { get; }
    }

    public sealed class SysRealtimeMessageEventArgs : EventArgs
    {
        public SysRealtimeMessageEventArgs(SysRealtimeMessage message) => Message = message;

        public SysRealtimeMessage Message { get; }
    }
}
