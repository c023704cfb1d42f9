/*
 * Provides small conversion helpers, a grey from one lightness value and a rectangle's center,
 * plus shared GDI+ default color, pen, brush, font and font style.
 */
using SkiaSharp;
using System.Drawing;
using VL.Skia;

namespace VL.Lib.Graphics.Drawing
{
    public static class StyleExt
    {
        /// <summary>
        /// Puts one lightness into red, green and blue alike; for example, 128 gives mid grey, and
        /// values outside 0–255 make FromArgb throw.
        /// </summary>
        public static SKColor ToGrey(this int lightness) => Color.FromArgb(lightness, lightness, lightness).ToSKColor();

        public static Color FromLightness(int lightness) => Color.FromArgb(lightness, lightness, lightness);

        public static PointF Center(this RectangleF r) => new PointF(r.X + r.Width / 2, r.Y + r.Height / 2);


        public static readonly Color DefaultColor = Color.Black;
        public static readonly Pen DefaultPen = new Pen(Color.Black, 1);
        public static readonly Brush DefaultBrush = new SolidBrush(Color.LightGray);
        public static readonly Font DefaultFont = new Font(FontFamily.GenericSansSerif, 12f);
        public static readonly FontStyle DefaultFontStyle = FontStyle.Regular;

    }
}
