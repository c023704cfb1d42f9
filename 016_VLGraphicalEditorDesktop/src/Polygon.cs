/*
 * A polyline or polygon element whose points are drawn as given, while Position and Size are
 * derived from their bounds for hit testing. AssignPoints and End are the two ways to change
 * points, and both refresh the bounds. IsClosed switches between an outlined and filled polygon
 * with box hit testing and an open line with per-segment hit testing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

using VL.Core.Viewer.GraphicalEditor;

namespace VL.GraphicalEditor.Desktop
{
    public class Polygon : GraphElement, IPolygon
    {
        private PointF[] points = new PointF[0];
        private SizeF size;
        private bool isClosed;

        public Polygon(GraphEditor g)
            : base(g)
        {
        }

        public override SizeF Size
        {
            get { return size; }
        }

        public void AssignPoints(IEnumerable<PointF> points)
        {
            // The input is copied into a new array, so later changes to the caller's collection do
            // not reach this element; bounds are only recomputed when the sequence differs.
            var newPoints = points.ToArray();
            var pointsChanged = !newPoints.SequenceEqual(this.points);
            this.points = newPoints;
            if (pointsChanged)
            {
                CacheBoundsAndInvalidate();
            }
        }

        void CacheBoundsAndInvalidate()
        {
            // Position goes through its setter, which also resets cached global positions; size is
            // kept in the field because Size has no setter.
            var rect = points.GetBounds();
            Position = rect.Location;
            size = rect.Size;
            Invalidate();
        }

        public IEnumerable<PointF> Points
        {
            get { return points; }
        }

        public bool IsClosed
        {
            get { return isClosed; }
            set
            {
                if (isClosed != value)
                {
                    isClosed = value;
                    Invalidate();
                }
            }
        }

        public PointF End
        {
            get
            {
                if (points.Length > 0)
                    return points[points.Length - 1];
                else
                    return PointF.Empty;
            }
            set
            {
                // On an empty polygon the setter does nothing; otherwise the last point is
                // replaced in place and the bounds are refreshed.
                if (points.Length > 0)
                {
                    var index = points.Length - 1;
                    if (value != points[index])
                    {
                        points[index] = value;
                        CacheBoundsAndInvalidate();
                    }
                }
            }
        }

        public override bool IntersectsWith(RectangleF rect)
        {
            // Closed shapes are hit-tested by their bounding box alone.
            if (isClosed)
                return base.IntersectsWith(rect);

            if (base.IntersectsWith(rect))
            {
                // The bounding box check above rejects distant rectangles cheaply; then each
                // consecutive pair is tested, e.g. three points give segments 0–1 and 1–2, and
                // with fewer than two points the loop never runs and the result is false.
                for (int i = 0, j = 1; i < points.Length && j < points.Length; i++, j++)
                {
                    var a = points[i];
                    var b = points[j];
                    if (rect.IntersectsLine(a, b)) 
                        return true;
                }
            }
            return false;
        }

        protected override void Render(Graphics graphics)
        {
            // Fewer than two points draw nothing.
            if (points.Length < 2)
                return;

            GraphicsState state = graphics.Save();
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            if (isClosed)
            {
                if (Pen != null)
                    graphics.DrawPolygon(Pen, points);
                if (Brush != null)
                    graphics.FillPolygon(Brush, points);
            }
            else
            {
                if (Pen != null)
                    graphics.DrawLines(Pen, points);
                // For an open line the Brush adds a 1-pixel line over the Pen's stroke through a
                // temporary pen that is disposed right after drawing.
                if (Brush != null)
                    using (var pen = new Pen(Brush, 1))
                        graphics.DrawLines(pen, points);
            }
            graphics.Restore(state);
        }
    }
}
