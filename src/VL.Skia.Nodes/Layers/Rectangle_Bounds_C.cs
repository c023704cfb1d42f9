/*
 * Keeps the rectangle, paint and enabled flag from the last Update, and hands out the node itself
 * as the layer. Render draws that rectangle edge by edge as an SKRect.
 */
using Stride.Core.Mathematics;
using VL.Core;
using VL.Skia;

namespace _VL_Skia_.Graphics.Skia.Layers
{
    /// <summary>Draws a rectangle given by its bounds with a paint.</summary>
    public sealed class Rectangle_Bounds_C : ILayer
    {
        RectangleF bounds;
        SkiaPaint_R paint;
        bool enabled;

        public static Rectangle_Bounds_C Create(NodeContext Node_Context) => new Rectangle_Bounds_C();

        public static Rectangle_Bounds_C CreateDefault() => new Rectangle_Bounds_C();

        public Rectangle_Bounds_C Update(RectangleF Bounds, SkiaPaint_R Paint, bool Enabled, out ILayer Output)
        {
            bounds = Bounds;
            paint = Paint;
            enabled = Enabled;
            Output = this;
            return this;
        }

        public void Render(CallerInfo caller)
        {
            if (!enabled)
                return;
            // A RectangleF at (10, 20) of size 30x40 becomes the SKRect 10, 20, 40, 60; a null
            // paint uses the default black fill.
            caller.Canvas.DrawRect(new SkiaSharp.SKRect(bounds.Left, bounds.Top, bounds.Right, bounds.Bottom), (paint ?? SkiaPaint_R.CreateDefault()).Paint);
        }
    }
}
