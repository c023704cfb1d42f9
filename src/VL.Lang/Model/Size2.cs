/*
 * Holds an integer width and height for a canvas element, reads and writes them as the text
 * "Width,Height" in the invariant culture, and converts to and from System.Drawing.SizeF by
 * rounding.
 */
using System;
using System.Globalization;
using VL.Model.Serialization;

namespace VL.Model
{
    /// <summary>
    /// An integer size on a canvas. Stored as "Width,Height".
    /// </summary>
    public readonly struct Size2 : IObjectWriteable, IEquatable<Size2>
    {
        public static readonly Size2 Empty = default;

        public readonly int Width;
        public readonly int Height;

        public Size2(int width, int height)
        {
            Width = width;
            Height = height;
        }

        /// <summary>
        /// Uses Rectangle2.ParseInts with a count of 2, so a missing height reads as 0, "80.6,40"
        /// becomes 81x40, and null or empty text gives Empty.
        /// </summary>
        internal Size2(ObjectReader reader)
        {
            var parts = Rectangle2.ParseInts(reader.ReadString(), 2);
            Width = parts[0];
            Height = parts[1];
        }

        public bool IsEmpty => Width == 0 && Height == 0;

        void IObjectWriteable.WriteTo(ObjectWriter writer) => writer.Write(ToString());

        /// <summary>
        /// Rounds rather than truncates, so 79.7x40.2 becomes 80x40; Math.Round sends midpoints to
        /// the even integer, so 2.5 becomes 2.
        /// </summary>
        public static implicit operator Size2(System.Drawing.SizeF s) => new Size2((int)Math.Round(s.Width), (int)Math.Round(s.Height));
        public static implicit operator System.Drawing.SizeF(Size2 s) => new System.Drawing.SizeF(s.Width, s.Height);
        public static bool operator ==(Size2 a, Size2 b) => a.Equals(b);
        public static bool operator !=(Size2 a, Size2 b) => !a.Equals(b);

        public bool Equals(Size2 other) => Width == other.Width && Height == other.Height;
        public override bool Equals(object obj) => obj is Size2 other && Equals(other);
        /// <summary>
        /// Multiplying Width by 397 before the XOR keeps 3x5 and 5x3 from sharing a hash.
        /// </summary>
        public override int GetHashCode() => (Width * 397) ^ Height;
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0},{1}", Width, Height);
    }
}
