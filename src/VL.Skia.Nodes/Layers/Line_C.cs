/*
 * Keeps the endpoints, paint and enabled flag from the last Update and draws that line on Render.
 * Update hands out the node itself as the layer, so a later Update changes what an earlier output
 * draws.
 */
using Stride.Core.Mathematics;
using VL.Core;
using VL.Skia;

namespace _VL_Skia_.Graphics.Skia.Layers
{
    /// <summary>Draws a line from one point to another with a paint.</summary>
    public sealed class Line_C : ILayer
    {
        Vector2 from, to;
        SkiaPaint_R paint;
        bool enabled;

        public static Line_C Create(NodeContext Node_Context) => new Line_C();

        public static Line_C CreateDefault() => new Line_C();

        public Line_C Update(Vector2 From, Vector2 To, SkiaPaint_R Paint, bool Enabled, out ILayer Output)
        {
            from = From;
            to = To;
            paint = Paint;
            enabled = Enabled;
            Output = this;
            return this;
        }

        public void Render(CallerInfo caller)
        {
            // A null paint falls back to the default black antialiased fill.
            if (enabled)
                caller.Canvas.DrawLine(from.X, from.Y, to.X, to.Y, (paint ?? SkiaPaint_R.CreateDefault()).Paint);
        }
    }
}
