namespace VL.Lib.IO.Midi
{
    /// <summary>
    /// The type of a MIDI channel message; each value is the message's status byte with the channel
    /// bits cleared (the binding dialog maps a received status onto it by value).
    /// </summary>
    public enum ChannelMessageType
    {
        NoteOff = 0x80,
        NoteOn = 0x90,
        PolyPressure = 0xA0,
        ControlChange = 0xB0,
        ProgramChange = 0xC0,
        ChannelPressure = 0xD0,
        PitchBend = 0xE0,
    }
}
