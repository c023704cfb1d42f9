using global::Stride.Core.Mathematics;
using global::VL.Lib.Mathematics;

namespace _CoreLibBasics_._2D.Rectangle
{
    // Current-generation rectangle operations (Stride math) that VL.Audio.UI (009) calls: the default rectangle and
    // Join (a rectangle of the size whose anchor point lies at the position).
    public static partial class _Operations_
    {
        /// <summary>The default rectangle: size 1 x 1 centred on the origin.</summary>
        public static RectangleF CreateDefault() => new RectangleF(-0.5f, -0.5f, 1f, 1f);

        public static void Rectangle_Join(global::Stride.Core.Mathematics.Vector2 Position, global::Stride.Core.Mathematics.Vector2 Size, RectangleAnchor Anchor, out RectangleF Output)
        {
            var horizontal = (RectangleAnchorHorizontal)((int)Anchor & 7);
            var vertical = (RectangleAnchorVertical)((int)Anchor & ~7);
            var x = horizontal == RectangleAnchorHorizontal.Left ? Position.X : horizontal == RectangleAnchorHorizontal.Right ? Position.X - Size.X : Position.X - Size.X / 2;
            var y = vertical == RectangleAnchorVertical.Top ? Position.Y : vertical == RectangleAnchorVertical.Bottom ? Position.Y - Size.Y : Position.Y - Size.Y / 2;
            Output = new RectangleF(x, y, Size.X, Size.Y);
        }
    }
}
