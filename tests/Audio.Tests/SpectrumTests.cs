/*
 * Runs the FFT node on sine signals while the process-wide GlobalEngine is pulled. Spectrum calls
 * Update once to hand over the signal, pulls the engine so samples flow, then calls Update again
 * and copies out the bins. It makes a fresh node per call and disposes it, so smoothing only spans
 * the two updates of one call.
 */
using System;
using System.Linq;
using VL.Audio;
using Xunit;

namespace Audio.Tests
{
    /// <summary>The FFT node of VL.Audio on signals the global engine pulls.</summary>
    public class SpectrumTests
    {
        sealed class Sine : AudioSignal
        {
            readonly double frequency, sampleRate;
            /// <summary>
            /// Sample counter that keeps running across FillBuffer calls, so the sine's phase stays
            /// continuous from one buffer to the next.
            /// </summary>
            long position;

            public Sine(double frequency, double sampleRate) { this.frequency = frequency; this.sampleRate = sampleRate; }

            protected override void FillBuffer(float[] buffer, int offset, int count)
            {
                for (int i = 0; i < count; i++)
                    buffer[offset + i] = (float)Math.Sin(2 * Math.PI * frequency * position++ / sampleRate);
            }
        }

        /// <summary>
        /// The spectrum depends on the pulls between the two Update calls: the first Update only
        /// connects the signal, and the second reports what the node analysed meanwhile.
        /// </summary>
        static float[] Spectrum(AudioSignal signal, WindowFunction window, float smoothing = 0)
        {
            var engine = GlobalEngine.Instance.Engine;
            var fft = _VL_Audio_.Audio.Analysis.FFT_P.CreateDefault();
            try
            {
                // The bin count is passed as an enum entry named by its string; "512" gives the
                // 512 bins asserted below.
                var bins = new FFTBinCountEnum("512");
                fft.Update(signal, bins, window, smoothing, 100, out var output);
                // Each Pull asks for one engine buffer, which runs the signal's FillBuffer and
                // feeds the FFT.
                for (int i = 0; i < 4; i++)
                    engine.Pull(engine.BufferSize);
                fft.Update(signal, bins, window, smoothing, 100, out output);
                return output.ToArray();
            }
            finally
            {
                // Runs even when an Update throws, so the FFT node is released either way.
                fft.Dispose();
            }
        }

        [Fact]
        public void SineHasItsPeakInItsBin()
        {
            var engine = GlobalEngine.Instance.Engine;
            // 512 bins over 0 .. Nyquist: bin 40 is 40 * SampleRate / 1024
            var spectrum = Spectrum(new Sine(40.0 * engine.SampleRate / 1024, engine.SampleRate), WindowFunction.Hann);

            Assert.Equal(512, spectrum.Length);
            // The index of the largest bin must be the sine's bin; a window or bin mapping off by
            // one bin fails here.
            Assert.Equal(40, Array.IndexOf(spectrum, spectrum.Max()));
            // a full scale sine reads about 0 dB: the top of the range
            Assert.InRange(spectrum[40], 0.9f, 1f);
            // Bin 200 lies far from the sine at bin 40, so it has to stay near the bottom of the
            // range.
            Assert.InRange(spectrum[200], 0f, 0.2f);
        }

        [Fact]
        public void SmoothingKeepsPartOfThePreviousSpectrum()
        {
            var engine = GlobalEngine.Instance.Engine;
            var unsmoothed = Spectrum(new Sine(40.0 * engine.SampleRate / 1024, engine.SampleRate), WindowFunction.Hann);
            // the first update saw silence, the second the sine: with smoothing 0.5 the peak rises half way
            var smoothed = Spectrum(new Sine(40.0 * engine.SampleRate / 1024, engine.SampleRate), WindowFunction.Hann, smoothing: 0.5f);

            // For example, an unsmoothed peak of 0.95 must give 0.475 here, compared to three
            // decimals.
            Assert.Equal(unsmoothed[40] / 2, smoothed[40], 3);
        }
    }
}
