using System;
using VL.Core;
using VL.Core.Reactive;
using VL.Lib.IO.Midi;

namespace _VL_IO_Midi_.IO.Midi
{
    /// <summary>
    /// How the MIDI module binds a channel of the channel hub: which messages (MIDI channel 1..16, message
    /// type, first data byte) carry its value, and in which direction.
    /// </summary>
    [Serializable]
    public sealed class BindingModel_R
    {
        public Optional<int> MidiChannel { get; private set; }
        public Optional<ChannelMessageType> MessageType { get; private set; }
        public Optional<int> Data1 { get; private set; }
        public Optional<BindingType> BindingType { get; private set; }
        public bool Learn { get; private set; }
        public string ChannelPath { get; private set; } = "";

        public static BindingModel_R Create(NodeContext Node_Context, Optional<int> Midi_Channel, Optional<ChannelMessageType> Message_Type, Optional<int> Data1, Optional<BindingType> Binding_Type, bool Learn, string Channel_Path) =>
            new BindingModel_R { MidiChannel = Midi_Channel, MessageType = Message_Type, Data1 = Data1, BindingType = Binding_Type, Learn = Learn, ChannelPath = Channel_Path ?? "" };

        public static BindingModel_R CreateDefault() => new BindingModel_R();

        public BindingModel_R Split(out Optional<int> Midi_Channel, out Optional<ChannelMessageType> Message_Type, out Optional<int> Data1, out Optional<BindingType> Binding_Type, out bool Learn, out string Channel_Path)
        {
            Midi_Channel = MidiChannel;
            Message_Type = MessageType;
            Data1 = this.Data1;
            Binding_Type = BindingType;
            Learn = this.Learn;
            Channel_Path = ChannelPath;
            return this;
        }

        /// <summary>Whether a received message (status byte, first data byte) is one this binding listens to.</summary>
        public bool Matches(int status, int data1)
        {
            var type = (ChannelMessageType)(status & 0xF0);
            if (MidiChannel.HasValue && MidiChannel.Value != (status & 0x0F) + 1)
                return false;
            if (MessageType.GetValueOrDefault(ChannelMessageType.ControlChange) != type)
                return false;
            return !HasData1(type) || !Data1.HasValue || Data1.Value == data1;
        }

        /// <summary>The message types whose first data byte selects (note, controller) rather than carries the value.</summary>
        public static bool HasData1(ChannelMessageType type) =>
            type == ChannelMessageType.NoteOff || type == ChannelMessageType.NoteOn || type == ChannelMessageType.PolyPressure || type == ChannelMessageType.ControlChange;

        public BindingType Direction => BindingType.GetValueOrDefault(VL.Core.Reactive.BindingType.SendAndReceive);
    }

    /// <summary>A binding of the MIDI module as the editor gets it: the model with the channel it resolved to.</summary>
    [Serializable]
    public sealed class ResolvedBindingModel_R : IBinding
    {
        public ResolvedBindingModel_R(BindingModel_R model, VL.Lib.Reactive.IChannel channel)
        {
            Model = model;
            Channel = channel;
        }

        public BindingModel_R Model { get; }

        public VL.Lib.Reactive.IChannel Channel { get; }

        object IBinding.ResolvedModel => this;

        public ResolvedBindingModel_R Model_(out BindingModel_R Model_Out)
        {
            Model_Out = Model;
            return this;
        }
    }
}
