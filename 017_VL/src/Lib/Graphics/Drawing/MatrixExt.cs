/*
 * Wraps GDI+ matrix operations so they leave the receiver untouched: each helper clones the input,
 * applies the change to the clone and returns it. Every call therefore yields a new disposable
 * matrix, and chained calls never alter the shared Default identity.
 */
using Stride.Core.Mathematics;
using VL.Lang;
using VL.Lang.PublicAPI;
using VL.Skia;

namespace VL.Lib.Graphics.Drawing
{
    public static class MatrixExt
    {
        /// <summary>
        /// Shared identity matrix; because every user sees this same instance, changes should go
        /// through the cloning helpers.
        /// </summary>
        public static readonly System.Drawing.Drawing2D.Matrix Default = new System.Drawing.Drawing2D.Matrix();

        public static System.Drawing.Drawing2D.Matrix Translate(this System.Drawing.Drawing2D.Matrix m, float offsetX, float offsetY)
        {
            var t = m.Clone();
            t.Translate(offsetX, offsetY);
            return t;
        }

        public static System.Drawing.Drawing2D.Matrix Inverse(this System.Drawing.Drawing2D.Matrix m)
        {
            var t = m.Clone();
            t.Invert();
            return t;
        }

        public static System.Drawing.Drawing2D.Matrix Scale(this System.Drawing.Drawing2D.Matrix m, float scaleX, float scaleY)
        {
            var t = m.Clone();
            t.Scale(scaleX, scaleY);
            return t;
        }

        public static System.Drawing.Drawing2D.Matrix Rotate(this System.Drawing.Drawing2D.Matrix m, float angle, System.Drawing.PointF point)
        {
            var t = m.Clone();
            // A pivot of (0,0) counts as "no pivot" and uses a plain rotation, which gives the
            // same result as rotating about the origin.
            if (point != default(System.Drawing.PointF))
            {
                t.RotateAt(angle, point);
            }
            else
            {
                t.Rotate(angle);
            }
            return t;
        }


        public static System.Drawing.PointF TransformPoint(this System.Drawing.Drawing2D.Matrix m, System.Drawing.PointF p)
        {
            // TransformPoints works on arrays in place, so the point is wrapped in a one-element
            // array and read back out.
            System.Drawing.PointF[] pts = { p };
            m.TransformPoints(pts);
            return pts[0];
        }
    }
}
