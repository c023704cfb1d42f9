/*
 * Something that paints itself onto a System.Drawing Graphics surface.
 */
using System.Drawing;
using VL.Lib.Graphics;

namespace VL.Lib.Graphics.Drawing
{
    public interface IDrawing
    {
        void Render(Graphics drawingSession) ;
    }
}
