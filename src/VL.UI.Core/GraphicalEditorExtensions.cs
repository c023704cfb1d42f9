using System.Drawing;
using System.Linq;
using System.Drawing.Drawing2D;

namespace VL.Core.Viewer.GraphicalEditor
{
    public static class GraphicalEditorExtensions
    {
        /// <summary>
        /// The inverse of the matrix, as a new matrix (the receiver is left as it is).
        /// </summary>
        public static Matrix Inverse(this Matrix matrix)
        {
            var inverse = matrix.Clone();
            inverse.Invert();
            return inverse;
        }

        /// <summary>
        /// The point transformed by the matrix.
        /// </summary>
        public static PointF TransformPoint(this Matrix matrix, PointF point)
        {
            var points = new[] { point };
            matrix.TransformPoints(points);
            return points[0];
        }

        /// <summary>
        /// The bounds of the rectangle's four corners transformed by the matrix.
        /// </summary>
        public static RectangleF TransformRectangle(this Matrix matrix, RectangleF rect)
        {
            var points = rect.GetVertices();
            matrix.TransformPoints(points);
            var left = points.Min(p => p.X);
            var top = points.Min(p => p.Y);
            return RectangleF.FromLTRB(left, top, points.Max(p => p.X), points.Max(p => p.Y));
        }

        /// <summary>
        /// The four corners, clockwise from the top left (y grows downward).
        /// </summary>
        public static PointF[] GetVertices(this RectangleF rect)
        {
            return new[] { new PointF(rect.Left, rect.Top), new PointF(rect.Right, rect.Top), new PointF(rect.Right, rect.Bottom), new PointF(rect.Left, rect.Bottom) };
        }
    }
}
