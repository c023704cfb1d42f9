namespace VL.Audio
{
    /// <summary>
    /// The engine's clock: counts the samples the engine has processed and gives the time in
    /// seconds and in beats at the tempo.
    /// </summary>
    public class AudioEngineTimer
    {
        public AudioEngineTimer(int sampleRate)
        {
            SampleRate = sampleRate;
        }

        public int SampleRate { get; set; }

        public double BPM { get; set; } = 120;

        public long TimeInSamples { get; private set; }

        /// <summary>Seconds since the engine started.</summary>
        public double Time => (double)TimeInSamples / SampleRate;

        /// <summary>Beats since the engine started, at <see cref="BPM"/>.</summary>
        public double Beat => Time * BPM / 60.0;

        public void Progress(int samples)
        {
            TimeInSamples += samples;
        }
    }
}
