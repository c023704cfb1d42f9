/*
 * Tests for SkiaControl: an OnRender handler draws into the control when it is painted to a
 * bitmap, and receives the caller info that the control keeps. TreatAllKeysAsInputKeys makes Tab
 * an input key.
 */
using System.Drawing;
using System.Windows.Forms;
using SkiaSharp;
using VL.Skia;
using Xunit;

namespace Editor.Tests
{
    public class SkiaControlTests
    {
        /// <summary>
        /// The subclass exists only to reach the protected IsInputKey method.
        /// </summary>
        sealed class KeyControl : SkiaControl
        {
            public bool TakesKey(Keys key) => IsInputKey(key);
        }

        [Fact]
        public void OnRenderDrawsIntoTheControl()
        {
            using var control = new SkiaControl() { Size = new Size(64, 48) };
            CallerInfo seen = null;
            control.OnRender += callerInfo =>
            {
                seen = callerInfo;
                callerInfo.Canvas.Clear(SKColors.Magenta);
            };

            using var bitmap = new System.Drawing.Bitmap(64, 48);
            control.DrawToBitmap(bitmap, new Rectangle(0, 0, 64, 48));

            // The centre pixel shows the colour the handler cleared with, and the viewport is the
            // control's 64 pixels wide.
            Assert.Equal(Color.Magenta.ToArgb(), bitmap.GetPixel(32, 24).ToArgb());
            Assert.Equal(64, seen.ViewportBounds.Width);
            Assert.Same(seen, control.CallerInfo);
        }

        [Fact]
        public void TreatAllKeysAsInputKeysTakesTabToo()
        {
            using var control = new KeyControl();
            Assert.False(control.TakesKey(Keys.Tab));

            control.TreatAllKeysAsInputKeys = true;

            // With the flag set, Tab counts as an input key, where by default it does not.
            Assert.True(control.TakesKey(Keys.Tab));
        }
    }
}
