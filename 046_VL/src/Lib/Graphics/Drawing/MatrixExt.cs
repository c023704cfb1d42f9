/*
 * Wraps GDI+ `Matrix` operations so that each one clones its input, changes only the clone and
 * returns it, leaving the caller's matrix as it was.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace VL.Lib.Graphics.Drawing
{
    public static class MatrixExt
    {
        /// <summary>
        /// A parameterless `Matrix` is the identity transform; this one instance is shared.
        /// </summary>
        public static readonly Matrix Default = new Matrix();

        public static Matrix Translate(this Matrix m, float offsetX, float offsetY)
        {
            var clone = m.Clone();
            clone.Translate(offsetX, offsetY);
            return clone;
        }

        public static Matrix Inverse(this Matrix m)
        {
            var clone = m.Clone();
            clone.Invert();
            return clone;
        }

        public static Matrix Scale(this Matrix m, float scaleX, float scaleY)
        {
            var clone = m.Clone();
            clone.Scale(scaleX, scaleY);
            return clone;
        }

        public static Matrix Rotate(this Matrix m, float angle, PointF point)
        {
            var clone = m.Clone();
            // A default point (0, 0) rotates about the origin via `Rotate`; any other point
            // rotates about that point via `RotateAt`.
            if (point != default(PointF))
                clone.RotateAt(angle, point);
            else
                clone.Rotate(angle);
            return clone;
        }

        public static PointF TransformPoint(this Matrix m, PointF p)
        {
            // `TransformPoints` rewrites an array in place, so the single point is wrapped in a
            // one-element array and read back.
            var s = new[] {p};
            m.TransformPoints(s);
            return s[0];
        }
    }
}
