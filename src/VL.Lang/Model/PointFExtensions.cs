using System.Drawing;

namespace VL.Model
{
    /// <summary>
    /// Missing helper of VL.Lang, written from its caller (ModelExtensions.AddNode): point arithmetic on PointF.
    /// </summary>
    public static class PointFExtensions
    {
        public static PointF Minus(this PointF a, PointF b) => new PointF(a.X - b.X, a.Y - b.Y);
    }
}
