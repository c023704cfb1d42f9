// Stand-in for managed-midi's MidiReceivedEventArgs (called members only): the raw bytes of one received
// MIDI message.
using System;

namespace Commons.Music.Midi
{
    public class MidiReceivedEventArgs : EventArgs
    {
        public long Timestamp { get; set; }

        public byte[] Data { get; set; }

        public int Start { get; set; }

        public int Length { get; set; }
    }
}
