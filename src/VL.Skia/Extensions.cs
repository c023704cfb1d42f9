/*
 * Converts colours, points, rectangles and sizes between System.Drawing, Stride and Skia. It also
 * adds point arithmetic, a bounding box over points, and a test for whether a line meets a
 * rectangle, built on strict segment crossings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using SkiaSharp;

namespace VL.Skia
{
    /// <summary>
    /// Conversions between System.Drawing and Skia values, and point/rectangle helpers.
    /// </summary>
    public static class Extensions
    {
        public static Color ToDrawingColor(this SKColor color) => Color.FromArgb(color.Alpha, color.Red, color.Green, color.Blue);

        public static SKColor ToSKColor(this Color color) => new SKColor(color.R, color.G, color.B, color.A);

        /// <summary>The colour fully opaque (its alpha dropped).</summary>
        public static SKColor RGBOnly(this SKColor color) => color.WithAlpha(255);

        public static SKColor ToSKColor(this Stride.Core.Mathematics.Color4 color) => new SKColor(ToByte(color.R), ToByte(color.G), ToByte(color.B), ToByte(color.A));

        /// <summary>
        /// Clamping to 0..1 before scaling keeps every result within 0..255; 0.5 gives 127.5, which
        /// Math.Round rounds to even as 128, and 1.2 gives 255.
        /// </summary>
        static byte ToByte(float value) => (byte)Math.Round(Math.Min(Math.Max(value, 0f), 1f) * 255f);

        public static SKPoint ToSKPoint(this PointF point) => new SKPoint(point.X, point.Y);

        public static PointF ToDrawingPoint(this SKPoint point) => new PointF(point.X, point.Y);

        public static SKRect ToSKRect(this RectangleF rect) => new SKRect(rect.Left, rect.Top, rect.Right, rect.Bottom);

        public static SKRect ToSKRect(this Rectangle rect) => new SKRect(rect.Left, rect.Top, rect.Right, rect.Bottom);

        public static RectangleF ToDrawingRect(this SKRect rect) => RectangleF.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom);

        public static SizeF ToDrawingSize(this SKSize size) => new SizeF(size.Width, size.Height);

        public static PointF Plus(this PointF a, PointF b) => new PointF(a.X + b.X, a.Y + b.Y);

        public static PointF Minus(this PointF a, PointF b) => new PointF(a.X - b.X, a.Y - b.Y);

        /// <summary>
        /// The smallest rectangle holding all points; empty for no points.
        /// </summary>
        public static RectangleF GetBounds(this IEnumerable<PointF> points)
        {
            // The first point seeds all four edges, so the origin only counts when a point lies
            // there; the points (2,3) and (5,1) give left 2, top 1, right 5, bottom 3.
            var any = false;
            float left = 0, top = 0, right = 0, bottom = 0;
            foreach (var p in points)
            {
                if (!any)
                {
                    left = right = p.X;
                    top = bottom = p.Y;
                    any = true;
                }
                else
                {
                    left = Math.Min(left, p.X);
                    right = Math.Max(right, p.X);
                    top = Math.Min(top, p.Y);
                    bottom = Math.Max(bottom, p.Y);
                }
            }
            return any ? RectangleF.FromLTRB(left, top, right, bottom) : RectangleF.Empty;
        }

        /// <summary>
        /// Whether the line from p0 to p1 crosses or lies in the rectangle.
        /// </summary>
        public static bool IntersectsLine(this RectangleF rect, PointF p0, PointF p1)
        {
            // An endpoint inside the rectangle is enough; otherwise the segment has to cross one
            // of the four edges properly.
            if (rect.Contains(p0) || rect.Contains(p1))
                return true;
            var tl = new PointF(rect.Left, rect.Top);
            var tr = new PointF(rect.Right, rect.Top);
            var bl = new PointF(rect.Left, rect.Bottom);
            var br = new PointF(rect.Right, rect.Bottom);
            // The edges are checked top, right, bottom, left. A segment that only touches a corner
            // or runs along an edge from outside is not counted, because SegmentsIntersect needs
            // strict sign changes.
            return SegmentsIntersect(p0, p1, tl, tr) || SegmentsIntersect(p0, p1, tr, br)
                || SegmentsIntersect(p0, p1, br, bl) || SegmentsIntersect(p0, p1, bl, tl);
        }

        /// <summary>
        /// Returns true only when a and b lie strictly on opposite sides of line cd, and c and d
        /// strictly on opposite sides of line ab; collinear or touching segments give false.
        /// </summary>
        static bool SegmentsIntersect(PointF a, PointF b, PointF c, PointF d)
        {
            // The sign tells which side of the line o→p the point q lies on: o (0,0), p (1,0) and
            // q (0,1) give 1, while q (0,-1) gives -1.
            static float Cross(PointF o, PointF p, PointF q) => (p.X - o.X) * (q.Y - o.Y) - (p.Y - o.Y) * (q.X - o.X);
            var d1 = Cross(c, d, a);
            var d2 = Cross(c, d, b);
            var d3 = Cross(a, b, c);
            var d4 = Cross(a, b, d);
            return ((d1 > 0 && d2 < 0) || (d1 < 0 && d2 > 0)) && ((d3 > 0 && d4 < 0) || (d3 < 0 && d4 > 0));
        }
    }
}
