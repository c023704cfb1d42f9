using System.Collections.Generic;
using System.Linq;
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
            // ImGui's own font is 13 px: 0.13 in the unit of the patches (100 DIP).
            Assert.Equal(0.13f, fontSize, 4);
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

        /// <summary>Renders the region's nodes in an ImGui layer (no style) on a canvas cleared to magenta.</summary>
        static SKBitmap Render(AppHost host, RegionPatchUpdator update, Spread<FontConfig> fonts, int width, int height)
        {
            var imgui = _VL_ImGui_Skia_.Graphics.Skia.Layer.ImGui_P.Create(NodeContext.Create(host));
            imgui.Update(Region(update), false, fonts, true, null, false, out var layer);
            var bitmap = new SKBitmap(width, height);
            using (var canvas = new SKCanvas(bitmap))
            {
                canvas.Clear(SKColors.Magenta);
                layer.Render(CallerInfo.InRenderer(width, height, canvas, null));
            }
            imgui.Dispose();
            return bitmap;
        }

        [Fact]
        public void SizesAreInUnitsOf100DIP()
        {
            // As the MIDI dialog and the visualizer do: the next item's width is 1 (100 DIP), then a combo.
            using var host = new TestHost();
            using var _ = host.MakeCurrent();
            host.Initialize(_VL_ImGui_Skia_.TlT19thZkWBLG3AeB1o51bInitializer.Default);
            var nodeContext = NodeContext.Create(host);
            var itemWidth = CompilationHelper.CreateNodeById(nodeContext.CreateSubContext("Test", "Width"), "SetNextItemWidth", "ImGui.Commands");
            var combo = CompilationHelper.CreateNodeById(nodeContext.CreateSubContext("Test", "Combo"), "Combo (String)", "ImGui.Widgets");
            var avail = CompilationHelper.CreateNodeById(nodeContext.CreateSubContext("Test", "Avail"), "GetContentRegionAvail", "ImGui.Queries");
            var width = 1f;
            IEnumerable<string> items = new[] { "A" };
            var available = default(Stride.Core.Mathematics.Vector2);
            using var bitmap = Render(host, (object state, IReadOnlyList<object> inputs, IReadOnlyList<object> links, out object stateOut, out Spread<object> outputs) =>
            {
                avail.Update();
                CompilationHelper.ReadPin(avail.Outputs[1], out available);
                CompilationHelper.WritePin(itemWidth.Inputs[1], ref width);
                itemWidth.Update();
                CompilationHelper.WritePin(combo.Inputs[3], ref items);
                combo.Update();
                stateOut = state;
                outputs = Spread<object>.Empty;
            }, Spread<FontConfig>.Empty, 300, 60);

            // The combo (frame and arrow button) is 100 px wide on the canvas: the pixels of its row that differ
            // from the window's background (inside the window's 1 px border).
            var y = 8 + 10;
            var background = bitmap.GetPixel(2, y);
            var covered = Enumerable.Range(2, bitmap.Width - 4).Where(x => bitmap.GetPixel(x, y) != background).ToArray();
            Assert.Equal(100, covered.Last() - covered.First() + 1);
            // Read back in the same unit: the window (300 px, padding 8 px each side) has 2.84 units free.
            Assert.Equal(2.84f, available.X, 3);
        }

        [Fact]
        public void FontsAreMadeAtTheirSize()
        {
            // As the audio plug-in asks for its font: a family at a size in units of 100 DIP (0.3 = 30 DIP).
            using var host = new TestHost();
            using var _ = host.MakeCurrent();
            host.Initialize(_VL_ImGui_Skia_.TlT19thZkWBLG3AeB1o51bInitializer.Default);
            var nodeContext = NodeContext.Create(host);
            var text = CompilationHelper.CreateNodeById(nodeContext.CreateSubContext("Test", "Text"), "Text", "ImGui.Widgets");
            var fontSizeNode = CompilationHelper.CreateNodeById(nodeContext.CreateSubContext("Test", "FontSize"), "GetFontSize", "ImGui.Queries");
            var label = "H";
            var fontSize = 0f;
            var font = new FontConfig { FamilyName = new VL.Lib.Text.FontList("DejaVu Sans"), Size = 0.3f };
            using var bitmap = Render(host, (object state, IReadOnlyList<object> inputs, IReadOnlyList<object> links, out object stateOut, out Spread<object> outputs) =>
            {
                CompilationHelper.WritePin(text.Inputs[1], ref label);
                text.Update();
                fontSizeNode.Update();
                CompilationHelper.ReadPin(fontSizeNode.Outputs[1], out fontSize);
                stateOut = state;
                outputs = Spread<object>.Empty;
            }, new[] { font }.ToSpread(), 120, 60);

            Assert.Equal(0.3f, fontSize, 4);
            // The light glyph rows of the "H": about 22 px high at 30 px (13 px ImGui font: 7 rows).
            var rows = Enumerable.Range(0, bitmap.Height).Count(y => Enumerable.Range(0, 60).Any(x =>
            {
                var p = bitmap.GetPixel(x, y);
                return p.Red > 150 && p.Green > 150 && p.Blue > 150;
            }));
            Assert.InRange(rows, 18, 30);
        }

        [Fact]
        public void AClickOfTheWindowReachesImGuiThroughItsSpace()
        {
            // As the audio windows hand their mouse on (SkiaWindow -> SetSpaceUpstream2 in DIPTopLeft -> ImGui layer):
            // a press and release over a button (100 x 30 px at 8, 8) clicks it.
            using var host = new TestHost();
            using var _ = host.MakeCurrent();
            host.Initialize(_VL_ImGui_Skia_.TlT19thZkWBLG3AeB1o51bInitializer.Default);
            var nodeContext = NodeContext.Create(host);
            var button = CompilationHelper.CreateNodeById(nodeContext.CreateSubContext("Test", "Button"), "Button", "ImGui.Widgets");
            var size = new Stride.Core.Mathematics.Vector2(1f, 0.3f);
            var clicks = 0;
            var imgui = _VL_ImGui_Skia_.Graphics.Skia.Layer.ImGui_P.Create(nodeContext);
            imgui.Update(Region((object state, IReadOnlyList<object> inputs, IReadOnlyList<object> links, out object stateOut, out Spread<object> outputs) =>
            {
                CompilationHelper.WritePin(button.Inputs[3], ref size);
                button.Update();
                CompilationHelper.ReadPin(button.Outputs[1], out bool bang);
                clicks += bang ? 1 : 0;
                stateOut = state;
                outputs = Spread<object>.Empty;
            }), false, Spread<FontConfig>.Empty, true, null, false, out var layer);
            var window = new SetSpaceUpstream2();
            window.Update(layer, out var output, CommonSpace.DIPTopLeft);

            using var bitmap = new SKBitmap(200, 60);
            using var canvas = new SKCanvas(bitmap);
            var caller = CallerInfo.InRenderer(200, 60, canvas, null);
            var at = new Stride.Core.Mathematics.Vector2(30, 20);
            var area = new Stride.Core.Mathematics.Vector2(200, 60);
            var handled = new List<bool>();
            foreach (VL.Lib.IO.Notifications.INotification n in new VL.Lib.IO.Notifications.MouseNotification[] {
                new VL.Lib.IO.Notifications.MouseMoveNotification(at, area, VL.Lib.IO.Keys.None, this),
                new VL.Lib.IO.Notifications.MouseDownNotification(at, area, VL.Lib.IO.MouseButtons.Left, VL.Lib.IO.Keys.None, this),
                new VL.Lib.IO.Notifications.MouseUpNotification(at, area, VL.Lib.IO.MouseButtons.Left, VL.Lib.IO.Keys.None, this) })
            {
                window.Render(caller);
                handled.Add(window.Notify(n, caller));
            }
            for (int i = 0; i < 3; i++)
                window.Render(caller);
            imgui.Dispose();

            Assert.Equal(1, clicks);
            // Once ImGui has seen the mouse over its window it wants it: press and release count as handled.
            Assert.All(handled.Skip(1), Assert.True);
        }
    }
}
