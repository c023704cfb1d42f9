/*
 * Draws a union of rectangles as one shape. AddRects appends rectangles to an SKPath, Reset
 * empties it, and Render simplifies the path before filling and stroking it with the inherited
 * paints. Position and Size are derived from the path's bounding box rather than stored, so
 * setting them has no effect.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using SkiaSharp;
using VL.Skia;

namespace VL.GraphicalEditor.Skia
{
    public class Path : GraphElement, VL.Core.Viewer.GraphicalEditor.IPath
    {
        private SKPath FPath = new SKPath();
        private RectangleF? FBounds;

        public Path(GraphEditor g) : base(g)
        {
            FStrokePaint.IsAntialias = true;
            FFillPaint.IsAntialias = true;
        }

        RectangleF[] FPoints = new RectangleF[0];

        public RectangleF Bounds
        {
            get
            {
                // Bounds is computed from the points once and then cached. AddRects and Reset
                // clear the cache, so the next read reflects the current path.
                if (!FBounds.HasValue)
                    FBounds = FPath.Points.Select(p => p.ToDrawingPoint()).GetBounds();
                return FBounds.Value;
            }
        }

        /// <summary>
        /// Position and Size come from the cached bounds and their setters ignore the value, so the
        /// shape is placed only by the rectangles' own coordinates.
        /// </summary>
        public override PointF Position
        {
            get
            {
                return Bounds.Location;
            }
            set
            {
            }
        }

        public override SizeF Size
        {
            get
            {
                return Bounds.Size;
            }
            set
            {
            }
        }

        /// <summary>
        /// Rectangle selection never hits a path, while point hit tests still use the base
        /// bounding-box check.
        /// </summary>
        public override bool IntersectsWith(RectangleF rect)
        {
            return false;
        }

        protected override void Render(SKCanvas canvas)
        {
            // SKPath.Simplify resolves overlapping contours, so overlapping rectangles are filled
            // and outlined as one region instead of showing their inner edges.
            FPath = FPath.Simplify();

            if (FHasFill)
            {
                canvas.DrawPath(FPath, FFillPaint);
            }
            if (FHasStroke)
            {
                canvas.DrawPath(FPath, FStrokePaint);
            }
        }

        public void AddRects(IEnumerable<RectangleF> rects)
        {
            FBounds = null;
            foreach (var r in rects)
            {
                FPath.AddRect(r.ToSKRect());
            }
        }

        public void Reset()
        {
            FPath.Reset();
            FBounds = null;
        }
    }
}
