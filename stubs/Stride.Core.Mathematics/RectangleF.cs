// Stand-in for Stride.Core.Mathematics.RectangleF (the package is served only for net10): the members callers use.
// Shared source: the Xenko.Core.Mathematics stand-in compiles this file again under its older name (XENKO).
using System;
using System.Globalization;
using System.Runtime.InteropServices;

#if XENKO
namespace Xenko.Core.Mathematics
#else
namespace Stride.Core.Mathematics
#endif
{
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct RectangleF : IEquatable<RectangleF>
    {
        public static readonly RectangleF Empty;

        public float X;
        public float Y;
        public float Width;
        public float Height;

        public RectangleF(float x, float y, float width, float height) { X = x; Y = y; Width = width; Height = height; }

        public float Left => X;
        public float Top => Y;
        public float Right => X + Width;
        public float Bottom => Y + Height;

        public Vector2 Location { get => new Vector2(X, Y); set { X = value.X; Y = value.Y; } }
        public Vector2 Center => new Vector2(X + (Width / 2), Y + (Height / 2));
        public Size2F Size { get => new Size2F(Width, Height); set { Width = value.Width; Height = value.Height; } }
        public bool IsEmpty => (Width == 0.0f) && (Height == 0.0f) && (X == 0.0f) && (Y == 0.0f);
        public Vector2 TopLeft => new Vector2(X, Y);
        public Vector2 TopRight => new Vector2(Right, Y);
        public Vector2 BottomLeft => new Vector2(X, Bottom);
        public Vector2 BottomRight => new Vector2(Right, Bottom);

        public void Offset(Vector2 amount) => Offset(amount.X, amount.Y);
        public void Offset(float offsetX, float offsetY) { X += offsetX; Y += offsetY; }

        public void Inflate(float horizontalAmount, float verticalAmount)
        {
            X -= horizontalAmount; Y -= verticalAmount;
            Width += horizontalAmount * 2; Height += verticalAmount * 2;
        }

        public bool Contains(float x, float y) => (x >= Left && x <= Right && y >= Top && y <= Bottom);
        public bool Contains(Vector2 vector2D) => Contains(vector2D.X, vector2D.Y);
        public void Contains(ref Vector2 value, out bool result) => result = Contains(value.X, value.Y);
        public bool Contains(RectangleF value) => (X <= value.X) && (value.Right <= Right) && (Y <= value.Y) && (value.Bottom <= Bottom);
        public void Contains(ref RectangleF value, out bool result) => result = Contains(value);

        public bool Intersects(RectangleF value) => (value.X < Right) && (X < value.Right) && (value.Y < Bottom) && (Y < value.Bottom);
        public void Intersects(ref RectangleF value, out bool result) => result = Intersects(value);

        public static RectangleF Intersect(RectangleF value1, RectangleF value2) { Intersect(ref value1, ref value2, out var r); return r; }
        public static void Intersect(ref RectangleF value1, ref RectangleF value2, out RectangleF result)
        {
            float newLeft = Math.Max(value1.X, value2.X);
            float newTop = Math.Max(value1.Y, value2.Y);
            float newRight = Math.Min(value1.Right, value2.Right);
            float newBottom = Math.Min(value1.Bottom, value2.Bottom);
            result = (newRight > newLeft) && (newBottom > newTop) ? new RectangleF(newLeft, newTop, newRight - newLeft, newBottom - newTop) : Empty;
        }

        public static RectangleF Union(RectangleF value1, RectangleF value2) { Union(ref value1, ref value2, out var r); return r; }
        public static void Union(ref RectangleF value1, ref RectangleF value2, out RectangleF result)
        {
            var left = Math.Min(value1.Left, value2.Left);
            var right = Math.Max(value1.Right, value2.Right);
            var top = Math.Min(value1.Top, value2.Top);
            var bottom = Math.Max(value1.Bottom, value2.Bottom);
            result = new RectangleF(left, top, right - left, bottom - top);
        }

        public static explicit operator Rectangle(RectangleF value) => new Rectangle((int)value.X, (int)value.Y, (int)value.Width, (int)value.Height);

        public static bool operator ==(RectangleF left, RectangleF right) => left.Equals(right);
        public static bool operator !=(RectangleF left, RectangleF right) => !left.Equals(right);
#if XENKO

        /// <summary>
        /// The same rectangle under the current name of the math (Stride.Core.Mathematics).
        /// </summary>
        public static implicit operator global::Stride.Core.Mathematics.RectangleF(RectangleF value) => new global::Stride.Core.Mathematics.RectangleF(value.X, value.Y, value.Width, value.Height);
#endif

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "X:{0} Y:{1} Width:{2} Height:{3}", X, Y, Width, Height);
        public override int GetHashCode() { unchecked { var h = X.GetHashCode(); h = (h * 397) ^ Y.GetHashCode(); h = (h * 397) ^ Width.GetHashCode(); return (h * 397) ^ Height.GetHashCode(); } }
        public bool Equals(RectangleF other) => MathUtil.NearEqual(other.X, X) && MathUtil.NearEqual(other.Y, Y) && MathUtil.NearEqual(other.Width, Width) && MathUtil.NearEqual(other.Height, Height);
        public override bool Equals(object obj) => obj is RectangleF r && Equals(r);
    }
}
