/*
 * Loads the audio editor plug-in's assembly into a bare AppHost and checks what its initializer
 * registers and the nodes it provides. Value viewers are looked up from the host's factory for
 * signals, signal lists, multichannel signals and buffers, and their widgets are drawn to bitmaps
 * by Render. Analysis_P gets sine inputs while the process-wide GlobalEngine is pulled between two
 * Update calls, and its bins are checked for peak position, level and channel choice. The list
 * viewer is checked by its measured height. That test flips the global ShowScopeInTooltip flag and
 * restores it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;
using Stride.Core.Mathematics;
using VL.Audio;
using VL.Core;
using VL.Skia;
using VL.UI;
using Xunit;
using _VL_Audio_HDE_.Audio.HDE;

namespace AudioHDE.Tests
{
    /// <summary>
    /// The audio editor plug-in (002): its initializer registers the value viewers for audio signals, the
    /// viewer shows a signal's samples; the analysis gives the spectrum of a signal.
    /// </summary>
    public class AudioPluginTests
    {
        /// <summary>
        /// A concrete AppHost with nothing added; each test makes one current and initializes the
        /// plug-in assembly into it.
        /// </summary>
        sealed class TestHost : AppHost
        {
        }

        /// <summary>A sine at a frequency, pulled like any signal.</summary>
        sealed class Sine : AudioSignal
        {
            readonly double frequency, sampleRate, amplitude;
            long position;

            public Sine(double frequency, double sampleRate, double amplitude)
            {
                this.frequency = frequency;
                this.sampleRate = sampleRate;
                this.amplitude = amplitude;
            }

            protected override void FillBuffer(float[] buffer, int offset, int count)
            {
                // position advances with i in the loop header, so each sample uses its own index
                // and the phase carries over between reads.
                for (int i = 0; i < count; i++, position++)
                    buffer[offset + i] = (float)(amplitude * Math.Sin(2 * Math.PI * frequency * position / sampleRate));
            }
        }

        /// <summary>
        /// Measures the widget within 10 x 10 units, lays it out at its measured size and takes its
        /// layer. It then draws at 100 px per unit on black; for example, a widget of 2 x 0.5 units
        /// becomes a 200 x 50 px bitmap.
        /// </summary>
        static SKBitmap Render(IWidget widget)
        {
            var view = widget.CreateView();
            view.SetModel(widget);
            view.Measure(Vector2.Zero, new Vector2(10, 10), out var size);
            view.Layout(new RectangleF(0, 0, size.X, size.Y));
            view.Update(out var layer);
            // Ceiling rounds fractional sizes up, so the bitmap never cuts off the widget's last
            // partial pixel row or column.
            var bitmap = new SKBitmap((int)Math.Ceiling(size.X * 100), (int)Math.Ceiling(size.Y * 100));
            using (var canvas = new SKCanvas(bitmap))
            {
                canvas.Clear(SKColors.Black);
                // Scaling the canvas by 100 lets the layer draw in units while the bitmap is in
                // pixels.
                canvas.Scale(100);
                layer.Render(CallerInfo.InRenderer(bitmap.Width, bitmap.Height, canvas, null));
            }
            (view as IDisposable)?.Dispose();
            return bitmap;
        }

        [Fact]
        public void TheInitializerRegistersTheViewerOfAudioSignalsWhichShowsTheSamples()
        {
            using var host = new TestHost();
            using var frame = host.MakeCurrent();
            // As the editor's runtime does for the assemblies of its packages.
            host.InitializeAssembly(typeof(_VL_Audio_HDE_.RSFE1WvlyuUNvRZSB4UdJSInitializer).Assembly);

            var loud = new Sine(441, 44100, 0.9);
            var silent = new Sine(441, 44100, 0);
            var loudViewer = host.Factory.CreateServiceSafe<IValueViewer>(loud);
            var silentViewer = host.Factory.CreateServiceSafe<IValueViewer>(silent);
            Assert.NotNull(loudViewer);
            // Viewers must also exist for a multichannel signal, a read-only list of signals and a
            // buffer node's default instance.
            Assert.NotNull(host.Factory.CreateServiceSafe<IValueViewer>(new MultiChannelSignal(new AudioSignal[] { loud })));
            Assert.NotNull(host.Factory.CreateServiceSafe<IValueViewer>((IReadOnlyList<AudioSignal>)new AudioSignal[] { loud }));
            Assert.NotNull(host.Factory.CreateServiceSafe<IValueViewer>(_VL_Audio_.Audio.Buffers.Buffer_C.CreateDefault()));

            // Whoever plays the signal reads it (the engine's output); the viewer shows what was read.
            var buffer = new float[512];
            // One scratch buffer serves both reads; only the reading matters, because the viewer
            // shows what the signal last produced.
            loud.Read(buffer, 0, buffer.Length);
            silent.Read(buffer, 0, buffer.Length);
            var context = ViewerContext.New(isTooltip: true);
            loudViewer.Update(loud, context, out var loudWidget);
            silentViewer.Update(silent, context, out var silentWidget);

            using var loudImage = Render(loudWidget);
            using var silentImage = Render(silentWidget);
            // Equal widths let the loop compare the two images pixel for pixel.
            Assert.Equal(silentImage.Width, loudImage.Width);
            var differing = 0;
            for (int y = 0; y < loudImage.Height; y++)
                for (int x = 0; x < loudImage.Width; x++)
                    if (loudImage.GetPixel(x, y) != silentImage.GetPixel(x, y))
                        differing++;
            // The loud sine must change more than 50 pixels against the silent one.
            Assert.True(differing > 50, $"the sine and the silence look the same ({differing} pixels differ)");
        }
        [Fact]
        public void TheSpectrumOfASineHasItsPeakInTheBinOfItsFrequency()
        {
            using var host = new TestHost();
            using var frame = host.MakeCurrent();
            host.InitializeAssembly(typeof(_VL_Audio_HDE_.RSFE1WvlyuUNvRZSB4UdJSInitializer).Assembly);

            var engine = GlobalEngine.Instance.Engine;
            // Bin count 1024 (the fifth choice): blocks of 2048 samples, bins sampleRate / 2048 apart.
            const int bin = 100;
            // At 48000 Hz this is 100 * 48000 / 2048 = 2343.75 Hz, exactly the centre of bin 100.
            var frequency = bin * (double)engine.SampleRate / 2048;
            // The settings reach the node through a channel; BinCount_In 4 selects 1024 bins,
            // channel 0 and no smoothing.
            var settings = VL.Lib.Reactive.Channel.Create(VisualizerSettings_R.Create(NodeContext.Create(host),
                AudioChannel_In: 0, BinCount_In: 4, WindowFunction_In: (int)WindowFunction.Hann, Smoothing_In: 0f, DBRange_In: 90f, DisplayMode_In: 0, ScaleMode_In: 0));
            var analysis = Analysis_P.Create(NodeContext.Create(host));
            var input = VL.Lib.Collections.Spread.Create<AudioSignal>(new Sine(frequency, engine.SampleRate, 0.5));

            // This first Update only hands over the settings and input; the spectrum asserted
            // comes from the second one after the pulls.
            analysis.Update(settings, input, out var spectrum, out var frequencies);
            // The engine pulls the signal into the analysis, buffer by buffer.
            for (int i = 0; i < 8; i++)
                engine.Pull(engine.BufferSize);
            analysis.Update(settings, input, out spectrum, out frequencies);

            Assert.Equal(1024, spectrum.Count);
            // Orders bin indices by level and takes the highest; on equal levels the lowest index
            // wins, since the ordering is stable.
            var peak = Enumerable.Range(0, spectrum.Count).OrderByDescending(i => spectrum[i]).First();
            Assert.Equal(bin, peak);
            // The reported frequency must fall within one bin width of the sine, for example
            // ±23.4375 Hz at 48000 Hz.
            Assert.InRange(frequencies[peak], frequency - engine.SampleRate / 2048.0, frequency + engine.SampleRate / 2048.0);
            // Bin 120, twenty bins above, must be below half the peak, so the energy stays
            // concentrated instead of spread.
            Assert.True(spectrum[peak] > 0.5f && spectrum[bin + 20] < spectrum[peak] / 2, "the peak does not stand out");
            analysis.Dispose();
        }
        [Fact]
        public void TheAnalysisTakesTheChosenChannelOnlyAndAllChannelsMixedWithChannelZero()
        {
            using var host = new TestHost();
            using var frame = host.MakeCurrent();
            host.InitializeAssembly(typeof(_VL_Audio_HDE_.RSFE1WvlyuUNvRZSB4UdJSInitializer).Assembly);

            var engine = GlobalEngine.Instance.Engine;
            const int bin = 64;
            // At 48000 Hz this is 64 * 48000 / 2048 = 1500 Hz.
            var frequency = bin * (double)engine.SampleRate / 2048;
            // Channel 1 is silent, channel 2 carries the sine.
            var input = VL.Lib.Collections.Spread.Create<AudioSignal>(new Sine(frequency, engine.SampleRate, 0), new Sine(frequency, engine.SampleRate, 0.5));

            // Each call builds its own settings and analysis node, so one channel choice cannot
            // leave data in the next measurement. The two sines are shared, so their phase simply
            // keeps running.
            float PeakLevel(int audioChannel)
            {
                var settings = VL.Lib.Reactive.Channel.Create(VisualizerSettings_R.Create(NodeContext.Create(host),
                    AudioChannel_In: audioChannel, BinCount_In: 4, WindowFunction_In: (int)WindowFunction.Hann, Smoothing_In: 0f, DBRange_In: 90f, DisplayMode_In: 0, ScaleMode_In: 0));
                var analysis = Analysis_P.Create(NodeContext.Create(host));
                analysis.Update(settings, input, out var spectrum, out var frequencies);
                for (int i = 0; i < 8; i++)
                    engine.Pull(engine.BufferSize);
                analysis.Update(settings, input, out spectrum, out frequencies);
                analysis.Dispose();
                return spectrum[bin];
            }

            // Channel numbers start at 1 for the first signal in the spread; 0 stands for all
            // channels mixed.
            Assert.True(PeakLevel(2) > 0.5f, "channel 2 carries the sine");
            Assert.True(PeakLevel(1) < 0.1f, "channel 1 is silent");
            Assert.True(PeakLevel(0) > 0.5f, "all channels mixed carry the sine");
        }
        [Fact]
        public void TheListViewerShowsAScopePerSignalUpToEightAndOnlyTheCountBeyondOrWhenScopesAreOff()
        {
            using var host = new TestHost();
            using var frame = host.MakeCurrent();
            host.InitializeAssembly(typeof(_VL_Audio_HDE_.RSFE1WvlyuUNvRZSB4UdJSInitializer).Assembly);

            float Height(int count)
            {
                // count sines of amplitude 0.5, presented as a read-only list so the list viewer
                // is chosen rather than a single-signal one.
                var list = (IReadOnlyList<AudioSignal>)Enumerable.Range(0, count).Select(i => (AudioSignal)new Sine(441, 44100, 0.5)).ToArray();
                var viewer = host.Factory.CreateServiceSafe<IValueViewer>(list);
                viewer.Update(list, ViewerContext.New(isTooltip: true), out var widget);
                var view = widget.CreateView();
                view.SetModel(widget);
                // The height is read in units from Measure within a 100 x 100 area.
                view.Measure(Vector2.Zero, new Vector2(100, 100), out var size);
                viewer.Dispose();
                return size.Y;
            }

            var eight = Height(8);
            var nine = Height(9);
            // With eight signals each scope takes more than 0.4 units, so the total passes 3.2.
            Assert.True(eight > 8 * 0.4f, $"eight signals: {eight}");
            // Nine signals exceed the limit, so only the count is shown and the height stays under
            // one unit.
            Assert.True(nine < 1f, $"nine signals: {nine}");
            // The flag belongs to the process-wide engine; the finally block turns it back on so
            // later tests see scopes again.
            GlobalEngine.Instance.ShowScopeInTooltip = false;
            try
            {
                Assert.True(Height(2) < 1f, "scopes are off");
            }
            finally
            {
                GlobalEngine.Instance.ShowScopeInTooltip = true;
            }
        }
    }
}

