using System;
using System.Linq;
using SkiaSharp;
using _VL_Audio_UI_.Audio.Utils;
using Stride.Core.Mathematics;
using VL.Core;
using VL.Lib.Collections;
using VL.Lib.Mathematics;
using VL.Skia;
using Xunit;

namespace AudioUI.Tests
{
    /// <summary>
    /// The piano key utilities: KeyboardLayout lays out an octave of keys, PlayPianoKeys highlights the keys that
    /// play, weighted by their volume.
    /// </summary>
    public class PianoKeysTests : IDisposable
    {
        sealed class TestHost : AppHost
        {
        }

        readonly TestHost host = new TestHost();
        readonly AppHost.Frame frame;

        public PianoKeysTests()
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
        public void PlayingKeyIsHighlighted()
        {
            // One octave from C (pitch 60), 2 x 0.3 units with its top left at the origin.
            var layout = KeyboardLayout_C.Create(NodeContext.Create(host)).Update(new Vector2(0, 0), new Vector2(2f, 0.3f), RectangleAnchor.TopLeft, 60, 12);
            layout.GetRectangles(out var rectangles, out var isBlack);
            Assert.Equal(12, rectangles.Count);
            Assert.Equal(new[] { false, true, false, true, false, false, true, false, true, false, true, false }, isBlack.ToArray());

            // E (pitch 64), the third white key, plays at full volume in pure blue; so does 72, one above the layout,
            // which lights no key. Then C (pitch 60), the layout's lowest pitch, plays.
            var e = rectangles[4];
            var c = rectangles[0];
            using (var bitmap = Play(layout, 64, 72))
            {
                Assert.True(IsBlue(At(bitmap, e)), "E is highlighted");
                Assert.False(IsBlue(At(bitmap, c)), "C is not");
            }
            using (var lowest = Play(layout, 60))
                Assert.True(IsBlue(At(lowest, c)), "C is highlighted");
        }

        SKBitmap Play(KeyboardLayout_C layout, params int[] pitches)
        {
            var keys = PlayPianoKeys_P.Create(NodeContext.Create(host));
            keys.Update(Spread.Create(pitches), Spread.Create(1f), layout, new Color4(0, 0, 1, 1), out var layer);
            var bitmap = new SKBitmap(200, 30);
            using (var canvas = new SKCanvas(bitmap))
            {
                canvas.Clear(SKColors.White);
                canvas.Scale(100f);
                layer.Render(CallerInfo.InRenderer(200, 30, canvas, null));
            }
            return bitmap;
        }

        static SKColor At(SKBitmap bitmap, RectangleF key) => bitmap.GetPixel((int)((key.X + key.Width / 2) * 100), (int)(key.Bottom * 100) - 3);

        static bool IsBlue(SKColor p) => p.Blue > 150 && p.Red < 100 && p.Green < 100;
    }
}
