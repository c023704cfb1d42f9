using System;
using System.Globalization;
using VL.Model.Serialization;

namespace VL.Model
{
    /// <summary>
    /// Integer bounds of an element on a canvas: position and size. Stored as "X,Y,Width,Height"
    /// (or "X,Y" where the element has no size).
    /// </summary>
    public readonly struct Rectangle2 : IObjectWriteable, IEquatable<Rectangle2>
    {
        public static readonly Rectangle2 Empty = default;

        public readonly Point2 Position;
        public readonly Size2 Size;

        public Rectangle2(Point2 position, Size2 size)
        {
            Position = position;
            Size = size;
        }

        public Rectangle2(int x, int y, int width, int height)
            : this(new Point2(x, y), new Size2(width, height))
        {
        }

        internal Rectangle2(ObjectReader reader)
        {
            var parts = ParseInts(reader.ReadString(), 4);
            Position = new Point2(parts[0], parts[1]);
            Size = new Size2(parts[2], parts[3]);
        }

        public int X => Position.X;
        public int Y => Position.Y;
        public int Width => Size.Width;
        public int Height => Size.Height;
        public int Left => Position.X;
        public int Top => Position.Y;
        public int Right => Position.X + Size.Width;
        public int Bottom => Position.Y + Size.Height;
        public bool IsEmpty => Equals(Empty);

        /// <summary>
        /// The middle of the rectangle (rounded down): (100,40) sized 80x60 gives (140,70).
        /// </summary>
        public Point2 Center => new Point2(X + Width / 2, Y + Height / 2);

        /// <summary>
        /// The smallest rectangle holding both.
        /// </summary>
        public Rectangle2 Union(Rectangle2 other)
        {
            var left = Math.Min(Left, other.Left);
            var top = Math.Min(Top, other.Top);
            return new Rectangle2(left, top, Math.Max(Right, other.Right) - left, Math.Max(Bottom, other.Bottom) - top);
        }

        public Rectangle2 WithPosition(Point2 position) => new Rectangle2(position, Size);

        public Rectangle2 WithSize(Size2 size) => new Rectangle2(Position, size);

        /// <summary>
        /// Grows (or with negative amounts shrinks) the rectangle by dx/dy at the given edges: at Left/Top the edge
        /// moves outwards (the position moves by -dx/-dy), at Right/Bottom the size changes; No leaves that direction.
        /// </summary>
        public Rectangle2 WithResize(int dx, int dy, ResizeHorizontal horizontal, ResizeVertical vertical)
        {
            int x = X, y = Y, width = Width, height = Height;
            if (horizontal == ResizeHorizontal.Left) { x -= dx; width += dx; }
            else if (horizontal == ResizeHorizontal.Right) width += dx;
            if (vertical == ResizeVertical.Top) { y -= dy; height += dy; }
            else if (vertical == ResizeVertical.Bottom) height += dy;
            return new Rectangle2(x, y, width, height);
        }

        /// <summary>
        /// A rectangle of the given size around the same center.
        /// </summary>
        public Rectangle2 WithCenterResize(System.Drawing.SizeF size)
        {
            var width = (int)Math.Round(size.Width);
            var height = (int)Math.Round(size.Height);
            return new Rectangle2(X + (Width - width) / 2, Y + (Height - height) / 2, width, height);
        }

        void IObjectWriteable.WriteTo(ObjectWriter writer) => writer.Write(ToString());

        public static explicit operator System.Drawing.Rectangle(Rectangle2 r) => new System.Drawing.Rectangle(r.X, r.Y, r.Width, r.Height);
        public static implicit operator System.Drawing.RectangleF(Rectangle2 r) => new System.Drawing.RectangleF(r.X, r.Y, r.Width, r.Height);
        public static implicit operator Rectangle2(System.Drawing.RectangleF r) => new Rectangle2((int)Math.Round(r.X), (int)Math.Round(r.Y), (int)Math.Round(r.Width), (int)Math.Round(r.Height));

        public bool Contains(Point2 p) => X <= p.X && p.X < Right && Y <= p.Y && p.Y < Bottom;
        public bool Contains(System.Drawing.RectangleF r) => X <= r.X && r.Right <= Right && Y <= r.Y && r.Bottom <= Bottom;

        public static bool operator ==(Rectangle2 a, Rectangle2 b) => a.Equals(b);
        public static bool operator !=(Rectangle2 a, Rectangle2 b) => !a.Equals(b);

        public bool Equals(Rectangle2 other) => Position.Equals(other.Position) && Size.Equals(other.Size);
        public override bool Equals(object obj) => obj is Rectangle2 other && Equals(other);
        public override int GetHashCode() => (Position.GetHashCode() * 397) ^ Size.GetHashCode();
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", X, Y, Width, Height);

        /// <summary>
        /// Reads up to count comma separated integers (missing ones are 0; fractions are rounded).
        /// </summary>
        internal static int[] ParseInts(string text, int count)
        {
            var result = new int[count];
            if (string.IsNullOrEmpty(text))
                return result;
            var parts = text.Split(',');
            for (int i = 0; i < count && i < parts.Length; i++)
                result[i] = (int)Math.Round(double.Parse(parts[i].Trim(), CultureInfo.InvariantCulture));
            return result;
        }
    }
}
