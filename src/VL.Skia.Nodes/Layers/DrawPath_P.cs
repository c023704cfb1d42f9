/*
 * Wraps the path, paint and enabled flag in a new PathLayer_C on every Update; that layer does the
 * drawing, and this node keeps no state.
 */
using SkiaSharp;
using VL.Core;

namespace _VL_Skia_.Graphics.Skia.Layers
{
    public sealed class DrawPath_P
    {
        public static DrawPath_P Create(NodeContext Node_Context) => new DrawPath_P();

        public static DrawPath_P CreateDefault() => new DrawPath_P();

        public DrawPath_P Update(SkiaSharp.SKPath Path, SkiaPaint_R Paint, bool Enabled, out PathLayer_C Output)
        {
            Output = new PathLayer_C(Path, Paint, Enabled);
            return this;
        }
    }
}
