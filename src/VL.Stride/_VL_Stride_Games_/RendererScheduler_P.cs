using System;
using global::Stride.Rendering;
using VL.Core;

namespace _VL_Stride_Games_.Stride.Utils
{
    /// <summary>
    /// Hands a renderer to the engine's next frame. The engine stand-in has no render loop, so the
    /// renderer draws when it is scheduled.
    /// </summary>
    public sealed class RendererScheduler_P : IDisposable
    {
        public static RendererScheduler_P Create(NodeContext Node_Context) => new RendererScheduler_P();

        public static RendererScheduler_P CreateDefault() => new RendererScheduler_P();

        public RendererScheduler_P Schedule(IGraphicsRendererBase Input)
        {
            Input?.Draw();
            return this;
        }

        public void Dispose()
        {
        }
    }
}
