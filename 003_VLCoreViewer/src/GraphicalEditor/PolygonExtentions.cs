/*
 * Extension methods that change an IPolygon only by handing a new point sequence to its
 * AssignPoints method. AddPoint keeps the current points and adds one at the end. AssignTriangle
 * discards the current points and assigns three corners taken from a rectangle.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace VL.Core.Viewer.GraphicalEditor
{
    public static class PolygonExtentions
    {
        /// <summary>
        /// Adds a new point to the set of points in this polygon object
        /// </summary>
        public static void AddPoint(this IPolygon polygon, PointF newPoint)
        {
            // The sequence is the current Points with newPoint appended, so the existing order is
            // kept and the new point becomes the last vertex. Adding a point that is already there
            // leaves two equal entries.
            polygon.AssignPoints(polygon.Points.Append(newPoint));
        }

        /// <summary>
        /// Creates a triangle shape that fits into the supplied rectangle
        /// </summary>
        public static void AssignTriangle(this IPolygon polygon, RectangleF containingRect, TriangleDirection direction = TriangleDirection.Up)
        {
            var pts = new List<PointF>();
            // Each case gives three corners, with the tip on one edge of the rectangle at the X or
            // Y returned by GetCenter. For example, Down on a rectangle at (0,0) sized 10x10 gives
            // (0,0), (10,0) and a tip on the bottom edge at y 10.
            switch (direction)
            {
                case TriangleDirection.Up:
                    pts.Add(new PointF(containingRect.GetCenter().X, containingRect.Top));
                    pts.Add(new PointF(containingRect.Left, containingRect.Bottom));
                    pts.Add(new PointF(containingRect.Right, containingRect.Bottom));
                    break;
                case TriangleDirection.Right:
                    pts.Add(containingRect.Location);
                    pts.Add(new PointF(containingRect.Left, containingRect.Bottom));
                    pts.Add(new PointF(containingRect.Right, containingRect.GetCenter().Y));
                    break;
                case TriangleDirection.Down:
                    pts.Add(containingRect.Location);
                    pts.Add(new PointF(containingRect.Right, containingRect.Top));
                    pts.Add(new PointF(containingRect.GetCenter().X, containingRect.Bottom));
                    break;
                case TriangleDirection.Left:
                    pts.Add(new PointF(containingRect.Left, containingRect.GetCenter().Y));
                    pts.Add(new PointF(containingRect.Right, containingRect.Bottom));
                    pts.Add(new PointF(containingRect.Right, containingRect.Top));
                    break;
            }
            // A direction value outside the four cases adds no points, so the polygon is assigned
            // an empty list.
            polygon.AssignPoints(pts);
        }


    }
}
