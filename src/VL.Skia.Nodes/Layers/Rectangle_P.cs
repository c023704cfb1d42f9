/*
 * Turns position, size and anchor into bounds through Rectangle_Join once per Update, then draws
 * those bounds on every Render with the paint or the default black fill. Update hands out the node
 * itself as the layer.
 */
using Stride.Core.Mathematics;
using VL.Core;
using VL.Lib.Mathematics;
using VL.Skia;

namespace _VL_Skia_.Graphics.Skia.Layers
{
    /// <summary>Draws a rectangle given by position, size and the anchor the position stands for.</summary>
    public sealed class Rectangle_P : ILayer
    {
        RectangleF bounds;
        SkiaPaint_R paint;
        bool enabled;

        public static Rectangle_P Create(NodeContext Node_Context) => new Rectangle_P();

        public static Rectangle_P CreateDefault() => new Rectangle_P();

        public Rectangle_P Update(Vector2 Position, Vector2 Size, RectangleAnchor Anchor, SkiaPaint_R Paint, bool Enabled, ref ILayer Output)
        {
            // Render only reads the stored bounds, so repeated renders draw the rectangle as of
            // the last Update.
            global::_CoreLibBasics_._2D.Rectangle._Operations_.Rectangle_Join(Position, Size, Anchor, out bounds);
            paint = Paint;
            enabled = Enabled;
            Output = this;
            return this;
        }

        public void Render(CallerInfo caller)
        {
            if (enabled)
                caller.Canvas.DrawRect(new SkiaSharp.SKRect(bounds.Left, bounds.Top, bounds.Right, bounds.Bottom), (paint ?? SkiaPaint_R.CreateDefault()).Paint);
        }
    }
}
