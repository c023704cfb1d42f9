namespace VL.Audio
{
    /// <summary>
    /// One channel of the sound card's input. The input device writes the channel's samples into
    /// <see cref="Samples"/> once per engine buffer; reading the signal hands them on (silence while
    /// no input device feeds it).
    /// </summary>
    public class AudioInSignal : AudioSignal
    {
        public AudioInSignal(int channel)
        {
            Channel = channel;
        }

        public int Channel { get; }

        /// <summary>The latest buffer the input device delivered for this channel.</summary>
        public float[] Samples { get; set; } = new float[0];

        protected override void FillBuffer(float[] buffer, int offset, int count)
        {
            var samples = Samples;
            for (int i = 0; i < count; i++)
                buffer[offset + i] = i < samples.Length ? samples[i] : 0f;
        }
    }
}
