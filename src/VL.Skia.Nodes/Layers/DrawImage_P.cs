/*
 * Keeps the image, the computed bounds, the paint and the enabled flag from each Update, and draws
 * them on Render. Because of this, the drawn image and the reported Actual_Bounds always come from
 * the same rectangle.
 */
using SkiaSharp;
using Stride.Core.Mathematics;
using VL.Core;
using VL.Lib.Mathematics;
using VL.Skia;

namespace _VL_Skia_.Graphics.Skia.Layers
{
    /// <summary>
    /// Draws an image into the rectangle given by position, size and anchor (Size mode: the given
    /// size; otherwise the image's own pixel size).
    /// </summary>
    public sealed class DrawImage_P : ILayer
    {
        SKImage image;
        RectangleF bounds;
        SkiaPaint_R paint;
        bool enabled;

        public static DrawImage_P Create(NodeContext Node_Context) => new DrawImage_P();

        public static DrawImage_P CreateDefault() => new DrawImage_P();

        public DrawImage_P Update(SKImage Image, Vector2 Position, Vector2 Size, SizeMode Size_Mode, RectangleAnchor Anchor, SkiaPaint_R Paint, bool Enabled, ref ILayer Output, ref RectangleF Actual_Bounds)
        {
            image = Image;
            // Without an image, the given Size is used whatever the mode, so the bounds can still
            // be built; in any other mode a 640x480 image gives a size of (640, 480).
            var size = Size_Mode == SizeMode.Size || image is null ? Size : new Vector2(image.Width, image.Height);
            global::_CoreLibBasics_._2D.Rectangle._Operations_.Rectangle_Join(Position, size, Anchor, out bounds);
            paint = Paint;
            enabled = Enabled;
            Output = this;
            Actual_Bounds = bounds;
            return this;
        }

        public void Render(CallerInfo caller)
        {
            // A null paint falls back to the default paint, a black antialiased fill.
            if (enabled && image != null)
                caller.Canvas.DrawImage(image, new SKRect(bounds.Left, bounds.Top, bounds.Right, bounds.Bottom), (paint ?? SkiaPaint_R.CreateDefault()).Paint);
        }
    }
}
