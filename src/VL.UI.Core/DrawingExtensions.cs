using System.Drawing;

namespace VL.Core.Viewer
{
    public static class DrawingExtensions
    {
        public static PointF GetCenter(this RectangleF rect) => new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
    }
}
