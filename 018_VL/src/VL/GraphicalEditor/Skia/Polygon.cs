/*
 * Draws an open polyline or a closed polygon from points given relative to its top-left corner.
 * UpdatePath rebuilds the SKPath whenever the points, Position, Anchor or IsClosed change,
 * offsetting each point by the top-left that GetTopLeft derives from Position and the points'
 * bounding size. Render only draws that cached path. Hit testing uses the built path's tight
 * bounds, with an extra per-segment check for open shapes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Drawing;
using System.Linq;
using SkiaSharp;
using VL.Skia;

namespace VL.GraphicalEditor.Skia
{
    public class Polygon : GraphElement, VL.Core.Viewer.GraphicalEditor.IPolygon
    {
        private ImmutableArray<PointF> FPoints;
        private PointF FPosition;
        private bool FIsClosed;
        private SKPath FPath = new SKPath();

        public Polygon(GraphEditor g) : base(g)
        {
            FPoints = ImmutableArray<PointF>.Empty;
            FStrokePaint.IsAntialias = true;
            FStrokePaint.StrokeJoin = SKStrokeJoin.Miter;
            FFillPaint.IsAntialias = true;
        }

        /// <summary>
        /// Bounds of the raw points in local coordinates. Size is taken from it and drives the
        /// anchor offset.
        /// </summary>
        public RectangleF Bounds => FPoints.GetBounds();

        /// <summary>
        /// Taken from the built path, so it already includes the Position and the anchor offset.
        /// </summary>
        public override RectangleF GlobalBounds => FPath.TightBounds.ToDrawingRect();

        public override PointF Position
        {
            get => FPosition;
            set
            {
                if (FPosition != value)
                {
                    FPosition = value;
                    InvalidateGlobalPosition();
                    UpdatePath();
                }
            }
        }

        public override SizeF Size
        {
            get => Bounds.Size;
            set
            {
            }
        }

        public override VL.Core.Viewer.GraphicalEditor.Anchor Anchor
        {
            get
            {
                return FAnchor;
            }
            set
            {
                FAnchor = value;
                UpdatePath();
            }
        }

        public void AssignPoints(IEnumerable<PointF> points)
        {
            // An equal point sequence skips the rebuild; otherwise the points are copied into an
            // immutable array.
            if (!FPoints.SequenceEqual(points))
            {
                FPoints = points.ToImmutableArray();
                UpdatePath();
            }
        }

        void UpdatePath()
        {
            FPath.Rewind();

            if (FPoints.Any())
            {
                // Example: points spanning 20 x 10 with Anchor Center and Position (50, 50) give
                // top-left (40, 45). The point (0, 0) is then drawn at (40, 45) and (20, 10) at
                // (60, 55).
                var topLeft = GetTopLeft(Position);
                FPath.Offset(topLeft.ToSKPoint());
                FPath.MoveTo(topLeft.Plus(FPoints.First()).ToSKPoint());
                foreach (var p in FPoints.Skip(1))
                {
                    FPath.LineTo(topLeft.Plus(p).ToSKPoint());
                }

                // Closing adds the segment from the last point back to the first, and both fill
                // and stroke include it.
                if (IsClosed)
                    FPath.Close();
            }

            Invalidate();
        }

        public IEnumerable<PointF> Points => FPoints;

        public bool IsClosed
        {
            get => FIsClosed;
            set
            {
                if (FIsClosed != value)
                {
                    FIsClosed = value;
                    UpdatePath();
                }
            }
        }

        public override bool IntersectsWith(RectangleF rect)
        {
            // A closed polygon counts as hit when its bounding box meets rect.
            if (FIsClosed)
                return base.IntersectsWith(rect);
            else
            {
                // An open line is hit only if one of its segments crosses rect. The bounding-box
                // test runs first so the segment loop is skipped for distant rectangles. Segments
                // join consecutive path points, so n points need n - 1 checks.
                if (base.IntersectsWith(rect))
                {
                    var points = FPath.Points.Select(p => p.ToDrawingPoint()).ToArray();
                    for (int i = 0, j = 1; i < points.Length && j < points.Length; i++, j++)
                    {
                        var p0 = points[i];
                        var p1 = points[j];

                        if (rect.IntersectsLine(p0, p1))
                            return true;
                    }
                }

                return false;
            }
        }

        protected override void Render(SKCanvas canvas)
        {
            // Nothing is drawn for an empty point list.
            if (FPath.IsEmpty)
                return;

            if (FHasFill)
            {
                canvas.DrawPath(FPath, FFillPaint);
            }
            if (FHasStroke)
            {
                canvas.DrawPath(FPath, FStrokePaint);
            }
        }
    }
}
