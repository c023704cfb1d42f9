using System.Drawing;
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
    }
}
