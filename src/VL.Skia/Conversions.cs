using SkiaSharp;

namespace VL.Skia
{
    /// <summary>
    /// Conversions from the vector library's (Stride) values to Skia's.
    /// </summary>
    public static class Conversions
    {
        public static SKRect ToSKRect_(Stride.Core.Mathematics.RectangleF rect) => new SKRect(rect.Left, rect.Top, rect.Right, rect.Bottom);
    }
}
