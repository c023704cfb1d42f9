namespace VL.Audio
{
    /// <summary>
    /// A mono stream of samples that is pulled: whoever needs samples (a sink, an analysis node,
    /// the output device) asks the signal to fill a buffer, and the signal pulls its own inputs.
    /// </summary>
    public abstract class AudioSignal
    {
        /// <summary>Fills buffer[offset .. offset + count) with the next samples of the signal.</summary>
        public void Read(float[] buffer, int offset, int count)
        {
            FillBuffer(buffer, offset, count);
        }

        protected abstract void FillBuffer(float[] buffer, int offset, int count);
    }
}
