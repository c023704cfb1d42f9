using global::Stride.Core.Mathematics;
using global::VL.Lib.Mathematics;

namespace _CoreLibBasics_._2D.Rectangle
{
    // Current-generation rectangle operations (Stride math) that VL.Audio.UI (009) calls: the default rectangle, Join
    // (a rectangle of the size whose anchor point lies at the position) and FixAspectRatio.
    public static partial class _Operations_
    {
        /// <summary>The default rectangle: size 1 x 1 centred on the origin.</summary>
        public static RectangleF CreateDefault() => new RectangleF(-0.5f, -0.5f, 1f, 1f);

        public static void Rectangle_Join(global::Stride.Core.Mathematics.Vector2 Position, global::Stride.Core.Mathematics.Vector2 Size, global::VL.Lib.Mathematics.RectangleAnchor Anchor, out RectangleF Output)
        {
            var horizontal = (RectangleAnchorHorizontal)((int)Anchor & 7);
            var vertical = (RectangleAnchorVertical)((int)Anchor & ~7);
            var x = horizontal == RectangleAnchorHorizontal.Left ? Position.X : horizontal == RectangleAnchorHorizontal.Right ? Position.X - Size.X : Position.X - Size.X / 2;
            var y = vertical == RectangleAnchorVertical.Top ? Position.Y : vertical == RectangleAnchorVertical.Bottom ? Position.Y - Size.Y : Position.Y - Size.Y / 2;
            Output = new RectangleF(x, y, Size.X, Size.Y);
        }

        /// <summary>
        /// The rectangle reshaped to the aspect ratio of the reference size: FitIn the largest such rectangle inside it,
        /// FitOut the smallest around it (Stretch leaves it), placed at the anchor point of the input rectangle.
        /// </summary>
        public static void FixAspectRatio(RectangleF Input, global::Stride.Core.Mathematics.Vector2 Reference_Size, SizeMode Size_Mode, global::VL.Lib.Mathematics.RectangleAnchor Anchor, out RectangleF Output)
        {
            if (Size_Mode == SizeMode.Stretch || Reference_Size.X <= 0 || Reference_Size.Y <= 0 || Input.Width == 0 || Input.Height == 0)
            {
                Output = Input;
                return;
            }
            var scaleX = Input.Width / Reference_Size.X;
            var scaleY = Input.Height / Reference_Size.Y;
            var scale = Size_Mode == SizeMode.FitIn ? global::System.Math.Min(scaleX, scaleY) : global::System.Math.Max(scaleX, scaleY);
            var size = new global::Stride.Core.Mathematics.Vector2(Reference_Size.X * scale, Reference_Size.Y * scale);
            var horizontal = (RectangleAnchorHorizontal)((int)Anchor & 7);
            var vertical = (RectangleAnchorVertical)((int)Anchor & ~7);
            var anchorX = horizontal == RectangleAnchorHorizontal.Left ? Input.Left : horizontal == RectangleAnchorHorizontal.Right ? Input.Right : Input.X + Input.Width / 2;
            var anchorY = vertical == RectangleAnchorVertical.Top ? Input.Top : vertical == RectangleAnchorVertical.Bottom ? Input.Bottom : Input.Y + Input.Height / 2;
            Rectangle_Join(new global::Stride.Core.Mathematics.Vector2(anchorX, anchorY), size, Anchor, out Output);
        }
    }
}
