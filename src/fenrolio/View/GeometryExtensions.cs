using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace VL.Lang.View
{
    /// <summary>
    /// Point and rectangle arithmetic and small sequence helpers of the patch editor's views (canvas units).
    /// Declared in VL.Lang.View so that the views find these before VL.Skia's Plus/Minus.
    /// </summary>
    static class GeometryExtensions
    {
        public static PointF Plus(this PointF a, PointF b) => new PointF(a.X + b.X, a.Y + b.Y);
        public static PointF Minus(this PointF a, PointF b) => new PointF(a.X - b.X, a.Y - b.Y);
        public static PointF Multiply(this PointF a, float f) => new PointF(a.X * f, a.Y * f);
        public static Point Plus(this Point a, Point b) => new Point(a.X + b.X, a.Y + b.Y);
        public static Point Minus(this Point a, Point b) => new Point(a.X - b.X, a.Y - b.Y);

        /// <summary>Rounds to the nearest whole point.</summary>
        public static Point ToPoint(this PointF p) => Point.Round(p);

        /// <summary>Rounds to the nearest whole rectangle (as ToPoint).</summary>
        public static Rectangle ToRectangle(this RectangleF r) => Rectangle.Round(r);

        public static Stride.Core.Mathematics.Vector2 ToVector2(this PointF p) => new Stride.Core.Mathematics.Vector2(p.X, p.Y);
        public static Stride.Core.Mathematics.Vector2 ToVector2(this Point p) => new Stride.Core.Mathematics.Vector2(p.X, p.Y);

        public static RectangleF GetRectangleForCenterAndSize(this PointF center, SizeF size)
            => new RectangleF(center.X - size.Width / 2, center.Y - size.Height / 2, size.Width, size.Height);

        public static RectangleF GetOnePixelRectangleForCenter(this PointF center) => center.GetRectangleForCenterAndSize(new SizeF(1, 1));

        public static float GetSquaredDistanceTo(this PointF a, PointF b)
        {
            var dx = a.X - b.X;
            var dy = a.Y - b.Y;
            return dx * dx + dy * dy;
        }

        public static float GetDistanceTo(this PointF a, PointF b) => (float)Math.Sqrt(a.GetSquaredDistanceTo(b));

        /// <summary>The item whose location is nearest to the point; default when there is none.</summary>
        public static T NearestTo<T>(this IEnumerable<T> items, PointF point, Func<T, PointF> getLocation)
        {
            var found = default(T);
            var best = float.MaxValue;
            foreach (var item in items)
            {
                var d = getLocation(item).GetSquaredDistanceTo(point);
                if (d < best)
                {
                    best = d;
                    found = item;
                }
            }
            return found;
        }

        /// <summary>The largest selected value; defaultValue for an empty sequence.</summary>
        public static TResult MaxOrDefault<T, TResult>(this IEnumerable<T> items, Func<T, TResult> selector, TResult defaultValue = default)
        {
            var values = items.Select(selector).ToList();
            return values.Count > 0 ? values.Max() : defaultValue;
        }

        /// <summary>The item itself as a sequence, or an empty one for null.</summary>
        public static IEnumerable<T> YieldReturnIfNotNull<T>(this T item) where T : class
        {
            if (item != null)
                yield return item;
        }

        /// <summary>
        /// The element at the index after clamping the index into the list (the clamped index is written back);
        /// default for an empty list.
        /// </summary>
        public static T ClampedElementAtOrDefault<T>(this IReadOnlyList<T> list, ref int index)
        {
            if (list.Count == 0)
                return default;
            index = Math.Max(0, Math.Min(index, list.Count - 1));
            return list[index];
        }
    }
}
