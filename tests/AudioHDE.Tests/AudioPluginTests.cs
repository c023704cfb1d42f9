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
                for (int i = 0; i < count; i++, position++)
                    buffer[offset + i] = (float)(amplitude * Math.Sin(2 * Math.PI * frequency * position / sampleRate));
            }
        }

        static SKBitmap Render(IWidget widget)
        {
            var view = widget.CreateView();
            view.SetModel(widget);
            view.Measure(Vector2.Zero, new Vector2(10, 10), out var size);
            view.Layout(new RectangleF(0, 0, size.X, size.Y));
            view.Update(out var layer);
            var bitmap = new SKBitmap((int)Math.Ceiling(size.X * 100), (int)Math.Ceiling(size.Y * 100));
            using (var canvas = new SKCanvas(bitmap))
            {
                canvas.Clear(SKColors.Black);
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
            Assert.NotNull(host.Factory.CreateServiceSafe<IValueViewer>(new MultiChannelSignal(new AudioSignal[] { loud })));
            Assert.NotNull(host.Factory.CreateServiceSafe<IValueViewer>((IReadOnlyList<AudioSignal>)new AudioSignal[] { loud }));
            Assert.NotNull(host.Factory.CreateServiceSafe<IValueViewer>(_VL_Audio_.Audio.Buffers.Buffer_C.CreateDefault()));

            // Whoever plays the signal reads it (the engine's output); the viewer shows what was read.
            var buffer = new float[512];
            loud.Read(buffer, 0, buffer.Length);
            silent.Read(buffer, 0, buffer.Length);
            var context = ViewerContext.New(isTooltip: true);
            loudViewer.Update(loud, context, out var loudWidget);
            silentViewer.Update(silent, context, out var silentWidget);

            using var loudImage = Render(loudWidget);
            using var silentImage = Render(silentWidget);
            Assert.Equal(silentImage.Width, loudImage.Width);
            var differing = 0;
            for (int y = 0; y < loudImage.Height; y++)
                for (int x = 0; x < loudImage.Width; x++)
                    if (loudImage.GetPixel(x, y) != silentImage.GetPixel(x, y))
                        differing++;
            Assert.True(differing > 50, $"the sine and the silence look the same ({differing} pixels differ)");
        }
    }
}
