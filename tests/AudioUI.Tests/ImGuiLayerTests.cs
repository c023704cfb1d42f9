using System.Collections.Generic;
using SkiaSharp;
using VL.AppServices;
using VL.AppServices.CompilerServices.CustomRegion;
using VL.Core;
using VL.ImGui;
using VL.Lib.Collections;
using VL.Skia;
using Xunit;

namespace AudioUI.Tests
{
    /// <summary>
    /// The ImGui layer the settings panel is drawn with: widget nodes made by name (as the panel's patches make
    /// them) run inside the layer's region, and ImGui's draw lists come out on a Skia canvas.
    /// </summary>
    public class ImGuiLayerTests
    {
        sealed class TestHost : AppHost
        {
        }

        static CustomRegion Region(RegionPatchUpdator update)
        {
            var region = new CustomRegion();
            region.BeginChanges();
            region.EndChanges();
            region.PatchCreator = (IReadOnlyList<object> inputs, out object state, out Spread<object> outputs) =>
            {
                state = null;
                outputs = Spread<object>.Empty;
            };
            region.PatchUpdator = update;
            region.PatchDisposer = (state, inputs) => { };
            return region;
        }

        static int CountLitPixels(SKBitmap bitmap, SKColor background)
        {
            var count = 0;
            for (int y = 0; y < bitmap.Height; y++)
                for (int x = 0; x < bitmap.Width; x++)
                    if (bitmap.GetPixel(x, y) != background)
                        count++;
            return count;
        }

        [Fact]
        public void TextWidgetIsDrawnOnTheCanvas()
        {
            using var host = new TestHost();
            using var _ = host.MakeCurrent();
            host.Initialize(_VL_ImGui_Skia_.TlT19thZkWBLG3AeB1o51bInitializer.Default);
            var nodeContext = NodeContext.Create(host);
            var text = CompilationHelper.CreateNodeById(nodeContext.CreateSubContext("Test", "Text"), "Text", "ImGui.Widgets");
            var fontSizeNode = CompilationHelper.CreateNodeById(nodeContext.CreateSubContext("Test", "FontSize"), "GetFontSize", "ImGui.Queries");
            var label = "Audio";
            var fontSize = 0f;
            var region = Region((object state, IReadOnlyList<object> inputs, IReadOnlyList<object> links, out object stateOut, out Spread<object> outputs) =>
            {
                CompilationHelper.WritePin(text.Inputs[1], ref label);
                text.Update();
                fontSizeNode.Update();
                CompilationHelper.ReadPin(fontSizeNode.Outputs[1], out fontSize);
                stateOut = state;
                outputs = Spread<object>.Empty;
            });

            var imgui = _VL_ImGui_Skia_.Graphics.Skia.Layer.ImGui_P.Create(nodeContext);
            // No style: ImGui's own dark window background and light text.
            imgui.Update(region, false, Spread<FontConfig>.Empty, true, null, false, out var layer);

            using var bitmap = new SKBitmap(120, 40);
            using (var canvas = new SKCanvas(bitmap))
            {
                canvas.Clear(SKColors.Magenta);
                layer.Render(CallerInfo.InRenderer(120, 40, canvas, null));
            }
            Assert.Equal(13f, fontSize);
            // The full-screen window covers the canvas; the text's glyphs are the light pixels near its top left.
            Assert.Equal(0, CountLitPixels(bitmap, SKColors.Magenta) - bitmap.Width * bitmap.Height);
            var glyphPixels = 0;
            for (int y = 0; y < 25; y++)
                for (int x = 0; x < 60; x++)
                {
                    var p = bitmap.GetPixel(x, y);
                    if (p.Red > 150 && p.Green > 150 && p.Blue > 150)
                        glyphPixels++;
                }
            Assert.InRange(glyphPixels, 20, 1000);
        }
    }
}
