using System;
using System.Collections.Generic;

namespace VL.Audio
{
    /// <summary>
    /// A mono stream of samples that is pulled: whoever needs samples (a sink, an analysis node,
    /// the output device) asks the signal to fill a buffer, and the signal pulls its own inputs.
    /// The samples of the latest read stay readable (GetInternalReadBuffer) for viewers.
    /// </summary>
    public abstract class AudioSignal
    {
        private float[] readBuffer = new float[0];
        private int readCount;

        /// <summary>Fills buffer[offset .. offset + count) with the next samples of the signal.</summary>
        public void Read(float[] buffer, int offset, int count)
        {
            FillBuffer(buffer, offset, count);
            var copy = readBuffer.Length == count ? readBuffer : new float[count];
            Array.Copy(buffer, offset, copy, 0, count);
            readBuffer = copy;
            readCount = count;
        }

        /// <summary>The samples of the latest read and their count.</summary>
        public void GetInternalReadBuffer(out IReadOnlyList<float> Buffer, out int Count)
        {
            Buffer = readBuffer;
            Count = readCount;
        }

        protected abstract void FillBuffer(float[] buffer, int offset, int count);
    }
}
