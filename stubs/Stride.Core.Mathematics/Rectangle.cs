// Stand-in for Stride.Core.Mathematics.Rectangle (the package is served only for net10): an integer rectangle, the members callers use.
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
    public struct Rectangle : IEquatable<Rectangle>
    {
        public static readonly Rectangle Empty;

        public int X;
        public int Y;
        public int Width;
        public int Height;

        public Rectangle(int x, int y, int width, int height) { X = x; Y = y; Width = width; Height = height; }

        public int Left => X;
        public int Top => Y;
        public int Right => X + Width;
        public int Bottom => Y + Height;
        public bool IsEmpty => (Width == 0) && (Height == 0) && (X == 0) && (Y == 0);
        public Vector2 Center => new Vector2(X + (Width / 2), Y + (Height / 2));

        public void Offset(int offsetX, int offsetY) { X += offsetX; Y += offsetY; }
        public void Inflate(int horizontalAmount, int verticalAmount)
        {
            X -= horizontalAmount; Y -= verticalAmount;
            Width += horizontalAmount * 2; Height += verticalAmount * 2;
        }

        public bool Contains(int x, int y) => (X <= x) && (x < Right) && (Y <= y) && (y < Bottom);
        public bool Contains(float x, float y) => (X <= x) && (x < Right) && (Y <= y) && (y < Bottom);
        public bool Contains(Vector2 vector2D) => Contains(vector2D.X, vector2D.Y);
        public bool Contains(Rectangle value) => (X <= value.X) && (value.Right <= Right) && (Y <= value.Y) && (value.Bottom <= Bottom);
        public bool Intersects(Rectangle value) => (value.X < Right) && (X < value.Right) && (value.Y < Bottom) && (Y < value.Bottom);

        public static Rectangle Union(Rectangle value1, Rectangle value2)
        {
            int left = Math.Min(value1.Left, value2.Left), right = Math.Max(value1.Right, value2.Right);
            int top = Math.Min(value1.Top, value2.Top), bottom = Math.Max(value1.Bottom, value2.Bottom);
            return new Rectangle(left, top, right - left, bottom - top);
        }

        public static implicit operator RectangleF(Rectangle value) => new RectangleF(value.X, value.Y, value.Width, value.Height);

        public static bool operator ==(Rectangle left, Rectangle right) => left.Equals(right);
        public static bool operator !=(Rectangle left, Rectangle right) => !left.Equals(right);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "X:{0} Y:{1} Width:{2} Height:{3}", X, Y, Width, Height);
        public override int GetHashCode() { unchecked { var h = X; h = (h * 397) ^ Y; h = (h * 397) ^ Width; return (h * 397) ^ Height; } }
        public bool Equals(Rectangle other) => X == other.X && Y == other.Y && Width == other.Width && Height == other.Height;
        public override bool Equals(object obj) => obj is Rectangle r && Equals(r);
    }
}
