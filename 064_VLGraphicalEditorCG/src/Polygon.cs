/*
 * A line element that draws its points as either a closed, filled shape or an open polyline.
 * AssignPoints replaces the point list and sets Position and Size from the points' bounding
 * rectangle, which hit testing uses as its first check. The points themselves are drawn where they
 * are, not offset by Position, and open polylines are hit-tested segment by segment.
 */
using System.Collections.Generic;
using System.Drawing;
using CrossGraphics;
using System.Linq;
using VL.Core.Viewer.GraphicalEditor;

namespace VL.GraphicalEditor.CG
{
    public class Polygon : GraphElement, IPolygon
    {
        /// <summary>
        /// Bounding size from the last AssignPoints call.
        /// </summary>
        SizeF size;
        CrossGraphics.Polygon polygon;
        bool isClosed;

        public Polygon(GraphEditor g) : base(g)
        {
            polygon = new CrossGraphics.Polygon();
        }

        public override SizeF Size => size;

        public void AssignPoints(IEnumerable<PointF> points)
        {
            polygon = new CrossGraphics.Polygon();
            polygon.Points.AddRange(points);

            var bounds = polygon.Points.GetBounds();
            // Position becomes the bounding rectangle's top-left. For example, points (2, 3) and
            // (10, 7) give Position (2, 3) and a size of 8 by 4.
            this.Position = bounds.Location;
            // The Position setter already invalidates when the corner moves; this branch covers a
            // size change with the same corner.
            if (bounds.Size != size)
            {
                size = bounds.Size;
                Invalidate();
            }
        }

        public IEnumerable<PointF> Points => polygon.Points;

        public bool IsClosed
        {
            get
            {
                return isClosed;
            }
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
                // An empty polygon reports PointF.Empty as its end.
                if (polygon.Count > 0)
                    return polygon.Points.Last();
                else
                    return PointF.Empty;
            }
            set
            {
                if (polygon.Count > 0)
                {
                    // Only the last point changes; Position and Size keep the values from the last
                    // AssignPoints call.
                    polygon.Points[polygon.Count - 1] = value;
                    Invalidate();
                }
            }
        }

        public override bool IntersectsWith(RectangleF rect)
        {
            // Closed shapes are hit-tested by their bounding box alone.
            if (isClosed)
                return base.IntersectsWith(rect);

            // The bounding box serves as a quick reject before each segment from point j to point
            // j+1 is tested. With fewer than two points there is no segment, and the result is
            // false.
            if (base.IntersectsWith(rect))
            {
                for (int j = 0, i = 1; j < polygon.Count && i < polygon.Count; j++, i++)
                {
                    var a = polygon.Points[j];
                    var b = polygon.Points[i];
                    if (rect.IntersectsLine(a, b))
                        return true;
                }
            }

            return false;
        }

        protected override void Render(IGraphics graphics)
        {
            if (isClosed && polygon.Count > 0)
            {
                graphics.SaveState();
                try
                {
                    // The stroke is drawn first and the fill painted over it, with the graphics
                    // state restored even if drawing throws.
                    if (penColor != null)
                    {
                        graphics.SetColor(penColor);
                        graphics.DrawPolygon(polygon, Pen.Width);
                    }
                    if (brushColor != null)
                    {
                        graphics.SetColor(brushColor);
                        graphics.FillPolygon(polygon);
                    }
                }
                finally
                {
                    graphics.RestoreState();
                }
            }
            else
            {
                if (penColor != null)
                {
                    graphics.SetColor(penColor);
                    graphics.BeginLines(false);
                    for (int j = 0, i = 1; j < polygon.Count && i < polygon.Count; j++, i++)
                    {
                        var a = polygon.Points[j];
                        var b = polygon.Points[i];
                        graphics.DrawLine(a, b, Pen.Width);
                    }
                    graphics.EndLines();
                }
                // With a brush, an open polyline is drawn again as 1-pixel lines in the brush
                // color over the pen strokes; nothing is filled.
                if (brushColor != null)
                {
                    graphics.SetColor(brushColor);
                    graphics.BeginLines(false);
                    for (int j = 0, i = 1; j < polygon.Count && i < polygon.Count; j++, i++)
                    {
                        var a = polygon.Points[j];
                        var b = polygon.Points[i];
                        graphics.DrawLine(a, b, 1);
                    }
                    graphics.EndLines();
                }
            }
        }
    }
}
