using System.Drawing;
using SkiaSharp;

namespace VL.Skia
{
    /// <summary>
    /// Conversions between System.Drawing and Skia values.
    /// </summary>
    public static class Extensions
    {
        public static Color ToDrawingColor(this SKColor color) => Color.FromArgb(color.Alpha, color.Red, color.Green, color.Blue);

        public static SKColor ToSKColor(this Color color) => new SKColor(color.R, color.G, color.B, color.A);

        public static SKPoint ToSKPoint(this PointF point) => new SKPoint(point.X, point.Y);

        public static PointF ToDrawingPoint(this SKPoint point) => new PointF(point.X, point.Y);

        public static SKRect ToSKRect(this RectangleF rect) => new SKRect(rect.Left, rect.Top, rect.Right, rect.Bottom);

        public static SKRect ToSKRect(this Rectangle rect) => new SKRect(rect.Left, rect.Top, rect.Right, rect.Bottom);

        public static RectangleF ToDrawingRect(this SKRect rect) => RectangleF.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom);

        public static SizeF ToDrawingSize(this SKSize size) => new SizeF(size.Width, size.Height);
    }
}
