/*
 * Holds shared default colors, pen, brush and font for drawing, plus helpers that build grey
 * colors and find a rectangle's center.
 */
using System.Drawing;

namespace VL.Lib.Graphics.Drawing
{
    public static class StyleExt
    {
        public static readonly Color DefaultColor = Color.Black;
        public static readonly Pen DefaultPen = new Pen(Color.Black, 1.0f);
        public static readonly Brush DefaultBrush = new SolidBrush(Color.LightGray);
        public static readonly Font DefaultFont = new Font(FontFamily.GenericSansSerif, 12.0f);
        public static readonly FontStyle DefaultFontStyle = FontStyle.Regular;

        /// <summary>
        /// The same value goes to red, green and blue with full alpha; e.g. 128 gives (128, 128,
        /// 128). `Color.FromArgb` throws for values outside 0–255.
        /// </summary>
        public static Color ToGrey(this int lightness)
        {
            return Color.FromArgb(lightness, lightness, lightness);
        }

        /// <summary>
        /// Same result as `ToGrey`, callable as a plain static method.
        /// </summary>
        public static Color FromLightness(int lightness)
        {
            return Color.FromArgb(lightness, lightness, lightness);
        }

        /// <summary>
        /// E.g. X 10, Y 20, Width 100, Height 50 gives (60, 45).
        /// </summary>
        public static PointF Center(this RectangleF r)
        {
            return new PointF(r.X + r.Width/2, r.Y + r.Height/2);
        }
    }
}
