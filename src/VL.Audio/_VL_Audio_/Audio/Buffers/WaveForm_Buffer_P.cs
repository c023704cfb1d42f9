using System;
using VL.Core;
using VL.Lib.Collections;

namespace _VL_Audio_.Audio.Buffers
{
    /// <summary>
    /// The wave form of a buffer for drawing: the samples from Start (a share of the buffer, 0..1)
    /// over Length (a share; 0 = to the end) are split into Count columns; each column gives its peak
    /// (largest absolute sample) or, with Peak off, its RMS level.
    /// </summary>
    public sealed class WaveForm_Buffer_P : IDisposable
    {
        public static WaveForm_Buffer_P Create(NodeContext Node_Context) => new WaveForm_Buffer_P();

        public static WaveForm_Buffer_P CreateDefault() => new WaveForm_Buffer_P();

        public WaveForm_Buffer_P Update(IAudioBuffer_I Buffer, float Start, float Length, int Count, bool Peak, out Spread<float> Output)
        {
            var data = Buffer?.Data ?? new float[0];
            var from = (int)(Math.Max(0, Math.Min(1, Start)) * data.Length);
            var to = Length > 0 ? Math.Min(data.Length, from + (int)(Length * data.Length)) : data.Length;
            var columns = Math.Max(0, Count);
            var builder = new SpreadBuilder<float>(columns);
            for (int c = 0; c < columns; c++)
            {
                var a = from + (int)((long)(to - from) * c / columns);
                var b = from + (int)((long)(to - from) * (c + 1) / columns);
                double level = 0;
                for (int i = a; i < b; i++)
                    level = Peak ? Math.Max(level, Math.Abs(data[i])) : level + data[i] * data[i];
                if (!Peak && b > a)
                    level = Math.Sqrt(level / (b - a));
                builder.Add((float)level);
            }
            Output = builder.ToSpread();
            return this;
        }

        public void Dispose()
        {
        }
    }
}
