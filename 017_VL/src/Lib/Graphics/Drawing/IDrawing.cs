/*
 * Contract for anything that can paint itself using the caller's render context.
 */
using VL.Skia;

namespace VL.Lib.Graphics.Drawing
{
    public interface IDrawing
    {
        void Render(CallerInfo callerInfo);
    }
}
