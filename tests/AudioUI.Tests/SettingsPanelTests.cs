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
                    if (p == SKColors.Magenta)
                        magenta++;
                    else if (p.Red < 100 && p.Green < 100 && p.Blue < 100)
                        text++;
                }
            Assert.Equal(0, magenta);
            Assert.True(text > 500, $"{text} text pixels");
        }
    }
}
