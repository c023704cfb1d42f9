using System;

namespace VL.Skia
{
    /// <summary>
    /// Hands out the render context of a thread. Plain stand-in: every context is the CPU one (see
    /// <see cref="RenderContext"/>).
    /// </summary>
    public class RenderContextProvider
    {
        [ThreadStatic]
        static RenderContext s_renderContext;

        public RenderContext GetRenderContext() => s_renderContext ??= new RenderContext();
    }
}
