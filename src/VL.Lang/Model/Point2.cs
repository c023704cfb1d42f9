/*
 * Holds an integer canvas position that is read from and written to documents as invariant-culture
 * "X,Y" text. It also offers arithmetic, value equality and conversions to and from System.Drawing
 * points.
 */
using System;
using System.Globalization;
using VL.Model.Serialization;

namespace VL.Model
{
    /// <summary>
    /// An integer position on a canvas. Stored as "X,Y".
    /// </summary>
    public readonly struct Point2 : IObjectWriteable, IEquatable<Point2>
    {
        public static readonly Point2 Zero = default;

        public readonly int X;
        public readonly int Y;

        public Point2(int x, int y)
        {
            X = x;
            Y = y;
        }

        internal Point2(ObjectReader reader)
        {
            // The stored string is handed to Rectangle2.ParseInts with a count of 2, and X and Y
            // take the first two results.
            var parts = Rectangle2.ParseInts(reader.ReadString(), 2);
            X = parts[0];
            Y = parts[1];
        }

        void IObjectWriteable.WriteTo(ObjectWriter writer) => writer.Write(ToString());

        public Point2 WithX(int x) => new Point2(x, Y);
        public static Point2 operator +(Point2 a, Point2 b) => new Point2(a.X + b.X, a.Y + b.Y);
        public static Point2 operator -(Point2 a, Point2 b) => new Point2(a.X - b.X, a.Y - b.Y);
        /// <summary>
        /// Each coordinate is rounded with Math.Round, which rounds halves to even, so (2.5, 3.5)
        /// becomes (2, 4). The conversion back to PointF is exact.
        /// </summary>
        public static implicit operator Point2(System.Drawing.PointF p) => new Point2((int)Math.Round(p.X), (int)Math.Round(p.Y));
        public static implicit operator System.Drawing.PointF(Point2 p) => new System.Drawing.PointF(p.X, p.Y);
        public static explicit operator Point2(System.Drawing.Point p) => new Point2(p.X, p.Y);
        public static explicit operator System.Drawing.Point(Point2 p) => new System.Drawing.Point(p.X, p.Y);
        public System.Drawing.PointF Minus(System.Drawing.PointF p) => new System.Drawing.PointF(X - p.X, Y - p.Y);
        public static bool operator ==(Point2 a, Point2 b) => a.Equals(b);
        public static bool operator !=(Point2 a, Point2 b) => !a.Equals(b);

        public bool Equals(Point2 other) => X == other.X && Y == other.Y;
        public override bool Equals(object obj) => obj is Point2 other && Equals(other);
        /// <summary>
        /// For (1, 2) the hash is 397 ^ 2 = 399, while (2, 1) gives 794 ^ 1 = 795, so swapped
        /// coordinates usually hash apart.
        /// </summary>
        public override int GetHashCode() => (X * 397) ^ Y;
        /// <summary>
        /// The invariant culture keeps the text the same whatever the user's locale, for example
        /// "-3,5", matching what the reader constructor parses.
        /// </summary>
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0},{1}", X, Y);
    }
}
