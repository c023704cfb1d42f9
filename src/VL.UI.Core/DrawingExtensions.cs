/*
 * Geometry helpers for RectangleF: the center point of one rectangle and the union of a sequence
 * of rectangles.
 */
using System.Collections.Generic;
using System.Drawing;

namespace VL.Core.Viewer
{
    public static class DrawingExtensions
    {
        public static PointF GetCenter(this RectangleF rect) => new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);

        /// <summary>
        /// The smallest rectangle holding all rectangles; empty for none.
        /// </summary>
        public static RectangleF GetBounds(this IEnumerable<RectangleF> rects)
        {
            var any = false;
            var bounds = RectangleF.Empty;
            foreach (var r in rects)
            {
                // The first rectangle is taken as it is rather than unioned with Empty, which
                // would stretch the bounds to the origin. For example, a single {10,10,5,5} stays
                // {10,10,5,5}.
                bounds = any ? RectangleF.Union(bounds, r) : r;
                any = true;
            }
            return bounds;
        }
    }
}
