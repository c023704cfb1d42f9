/*
 * Keeps a ring of the newest 8192 samples of one signal, filled by Pull once Update has added it
 * as a sink to the engine, and on each Update turns the newest block of that ring into one
 * smoothed level per bin. Update and Pull share the ring and its write position under one lock. A
 * new input clears the ring, and Dispose removes the sink.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.IntegralTransforms;
using VL.Audio;
using VL.Core;
using Complex32 = MathNet.Numerics.Complex32;

namespace _VL_Audio_.Audio.Analysis
{
    /// <summary>
    /// The spectrum of a signal: the engine feeds the signal's samples into a history; each update
    /// takes the latest block of twice the bin count, weights it with the window and gives per bin
    /// its level in dB mapped from [-dB Range, 0] to [0, 1], smoothed over the previous updates.
    /// </summary>
    public sealed class FFT_P : IDisposable
    {
        /// <summary>
        /// This is the largest block the ring holds, so there are at most 4096 bins; a larger bin
        /// count is cut down to that.
        /// </summary>
        const int MaxBlock = 2 * 4096;

        readonly object gate = new object();
        readonly AudioEngine engine;
        readonly float[] history = new float[MaxBlock];
        int written; // the next index of the history to write
        float[] buffer = new float[0];
        IDisposable sink;
        AudioSignal input;
        float[] spectrum = new float[0];

        FFT_P(AudioEngine engine)
        {
            this.engine = engine;
        }

        public static FFT_P Create(NodeContext Node_Context) => new FFT_P(GlobalEngine.Instance.Engine);

        public static FFT_P CreateDefault() => new FFT_P(GlobalEngine.Instance.Engine);

        public FFT_P Update(AudioSignal Input, FFTBinCountEnum Bin_Count, WindowFunction Window_Function, float Smoothing, float DB_Range, out IReadOnlyList<float> Output)
        {
            lock (gate)
            {
                // The engine feeds this node only once it has a signal to analyse.
                if (sink is null && Input is not null)
                    sink = engine.AddSink(Pull);
                if (!ReferenceEquals(Input, input))
                {
                    input = Input;
                    // A new signal clears the ring, so no samples of the old one are analysed
                    // together with it.
                    Array.Clear(history, 0, history.Length);
                    written = 0;
                }

                var bins = Math.Min(Bin_Count?.Tag is int count ? count : 0, MaxBlock / 2);
                var block = 2 * bins;
                var samples = new Complex32[block];
                var window = Window(Window_Function, block);
                for (int i = 0; i < block; i++)
                {
                    // The block is taken backwards from the write position, with wrapping: written
                    // 100 and block 1024 give index 7268 for i = 0, so the block ends just before
                    // index 100.
                    var index = ((written - block + i) % MaxBlock + MaxBlock) % MaxBlock;
                    samples[i] = new Complex32(history[index] * (float)window[i], 0);
                }
                // A bin count of 0 leaves block at 0, so no transform runs and the output is
                // empty.
                if (block > 0)
                    Fourier.Forward(samples, FourierOptions.Matlab);

                var gain = window.Sum();
                var next = new float[bins];
                for (int k = 0; k < bins; k++)
                {
                    // Doubling and dividing by the window sum rescale the raw transform so that a
                    // sine near a bin's centre reads about its amplitude, whichever window is
                    // used.
                    var magnitude = samples[k].Magnitude * 2 / gain;
                    // The tiny offset keeps silence out of log 0; it lands far below any range and
                    // maps to 0.
                    var db = 20 * Math.Log10(magnitude + 1e-12);
                    // With DB Range 60, -30 dB gives 0.5, 0 dB and above give 1, and -60 dB and
                    // below give 0.
                    var level = (float)Math.Max(0, Math.Min(1, (db + DB_Range) / DB_Range));
                    // The previous level is blended in only while the bin count is unchanged;
                    // right after a change the raw levels are given.
                    next[k] = spectrum.Length == bins ? spectrum[k] * Smoothing + level * (1 - Smoothing) : level;
                }
                spectrum = next;
                // This is a fresh array each update, so a list handed out earlier is not changed
                // afterwards.
                Output = spectrum;
            }
            return this;
        }

        void Pull(int frames)
        {
            var signal = input;
            if (signal is null)
                return;
            if (buffer.Length < frames)
                buffer = new float[frames];
            signal.Read(buffer, 0, frames);
            lock (gate)
            {
                // A pull longer than the ring keeps only its last 8192 samples.
                for (int i = 0; i < frames; i++)
                    history[(written + i) % MaxBlock] = buffer[i];
                written = (written + frames) % MaxBlock;
            }
        }

        static double[] Window(WindowFunction function, int width)
        {
            switch (function)
            {
                case WindowFunction.Hann: return MathNet.Numerics.Window.Hann(width);
                case WindowFunction.Hamming: return MathNet.Numerics.Window.Hamming(width);
                case WindowFunction.Blackman: return MathNet.Numerics.Window.Blackman(width);
                default: return Enumerable.Repeat(1.0, width).ToArray();
            }
        }

        public void Dispose()
        {
            sink?.Dispose();
            sink = null;
        }
    }
}
