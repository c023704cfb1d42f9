/*
 * Renders the settings panel layer into an offscreen bitmap and inspects what the panel's
 * controller hands to its view. Each test makes its own host current and initializes it. Dispose
 * releases the frame, then the host. PanelIsDrawn judges coverage and labels by counting pixels.
 * The second test compares the offered settings with the global audio engine.
 */
using System;
using SkiaSharp;
using _VL_Audio_UI_.Audio.SettingsUI;
using VL.Core;
using VL.Skia;
using Xunit;

namespace AudioUI.Tests
{
    /// <summary>The settings panel, SettingsUI (Layer), drawn as a Skia layer with a colour theme (three frames).</summary>
    public class SettingsPanelTests : IDisposable
    {
        sealed class TestHost : AppHost
        {
        }

        readonly TestHost host = new TestHost();
        readonly AppHost.Frame frame;

        public SettingsPanelTests()
        {
            frame = host.MakeCurrent();
            host.Initialize(_VL_Audio_UI_.FdvhOQsiIB4NKB1rujALP9Initializer.Default);
        }

        public void Dispose()
        {
            frame.Dispose();
            host.Dispose();
        }

        [Fact]
        public void PanelIsDrawn()
        {
            var theme = _VL_Themes_.Graphics.Themes.ColorTheme_R.CreateDefault();
            var panel = SettingsUI_Layer_P.Create(NodeContext.Create(host));
            using var bitmap = new SKBitmap(480, 320);
            using var canvas = new SKCanvas(bitmap);
            // The panel is updated and rendered three times. Each render starts on a canvas
            // cleared to magenta, so the pixel counts see only the last frame.
            for (int i = 0; i < 3; i++)
            {
                panel = panel.Update(theme, out var layer);
                canvas.Clear(SKColors.Magenta);
                layer.Render(CallerInfo.InRenderer(480, 320, canvas, null));
            }
            // The panel's window covers the layer; its labels (driver, channels, status bar) are dark text on it.
            var magenta = 0;
            var text = 0;
            for (int y = 0; y < bitmap.Height; y++)
                for (int x = 0; x < bitmap.Width; x++)
                {
                    var p = bitmap.GetPixel(x, y);
                    // Exact magenta is the clear colour, so any pixel left in it was not painted
                    // by the layer. Pixels with all channels below 100 count as text.
                    if (p == SKColors.Magenta)
                        magenta++;
                    else if (p.Red < 100 && p.Green < 100 && p.Blue < 100)
                        text++;
                }
            Assert.Equal(0, magenta);
            // The check needs more than 500 dark pixels out of 480 x 320 = 153600, and the message
            // reports the actual count.
            Assert.True(text > 500, $"{text} text pixels");
        }

        [Fact]
        public void PanelOffersTheEnginesOutputAsDriver()
        {
            // The settings the panel's controller hands to its view (Driver combo, sample rate, channel lists).
            var widget = SettingsUI_Widget_P.Create(NodeContext.Create(host));
            widget.__p_NCbwK61LZn3N0OnmdVJuRm.Update(widget.UI_State, out var settings);
            settings.Driver_(out _, out _, out var drivers).SampleRate_(out var sampleRate, out var sampleRates);
            settings.Split(out _, out _, out _, out _, out _, out _, out _, out var inputs, out _, out _, out _, out var outputs, out _, out _, out _, out _);
            Assert.Equal(new[] { "NullAudioDevice" }, drivers);
            // Only one sample rate is offered, the current one, formatted as a string.
            Assert.Equal(new[] { sampleRate.ToString() }, sampleRates);
            Assert.Equal(VL.Audio.GlobalEngine.Instance.Engine.SampleRate, sampleRate);
            Assert.Equal(new[] { "1", "2" }, outputs);
            // The engine offers output channels "1" and "2" and no input channels.
            Assert.Empty(inputs);
        }
    }
}
