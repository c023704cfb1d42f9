// Stand-in for Stride.Rendering.IGraphicsRendererBase (something the engine draws each frame):
// without the engine's render loop, Draw runs when the renderer is scheduled.
namespace Stride.Rendering
{
    public interface IGraphicsRendererBase
    {
        void Draw();
    }
}
