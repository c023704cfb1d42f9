using System;
using SkiaSharp;

namespace VL.Skia
{
    /// <summary>
    /// Plain stand-in for the GPU (ANGLE/EGL) render context: here there is no GPU surface, so the
    /// context has no GRContext and SkiaControl draws with a CPU raster surface.
    /// </summary>
    public sealed class RenderContext : IDisposable
    {
        public GRContext SkiaContext => null;

        public void Dispose()
        {
        }
    }
}
