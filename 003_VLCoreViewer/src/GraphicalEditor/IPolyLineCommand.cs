/*
 * Positions graph elements by their center, and defines polyline commands that map a stored point
 * and add it to a SkiaSharp path.
 */
using SkiaSharp;
using System.Drawing;
using VL.Skia;

namespace VL.Core.Viewer.GraphicalEditor
{
    public static class GraphElementExtensions
    {
        public static void SetCenter(this IGraphElement ge, PointF center)
        {
            // The top-left corner is the center minus half the size, plus half a unit: a 10x6
            // element centered at (5,3) lands at (0.5,0.5).
            ge.Position = new PointF(center.X - ge.Size.Width * 0.5f + 0.5f, center.Y - ge.Size.Height * 0.5f + 0.5f);
        }
    }

    public record PolyLineMoveToCommand(PointF Position) : IPolyLineCommand
    {
        public void Draw(SKPath path, Func<PointF, PointF> mapper)
        {
            path.MoveTo(mapper(Position).ToSKPoint());
        }
    }

    public record PolyLineLineToCommand(PointF Position) : IPolyLineCommand
    {
        public void Draw(SKPath path, Func<PointF, PointF> mapper)
        {
            path.LineTo(mapper(Position).ToSKPoint());
        }
    }
}
