// Stand-in for Stride.Core.Mathematics.Int2 (the package is served only for net10): the members callers use.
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
    public struct Int2 : IEquatable<Int2>
    {
        public static readonly Int2 Zero = new Int2();
        public static readonly Int2 One = new Int2(1);

        public int X;
        public int Y;

        public Int2(int value) { X = value; Y = value; }
        public Int2(int x, int y) { X = x; Y = y; }
        public Int2(int[] values)
        {
            if (values == null) throw new ArgumentNullException(nameof(values));
            if (values.Length != 2) throw new ArgumentOutOfRangeException(nameof(values), "There must be 2 input values for Int2.");
            X = values[0];
            Y = values[1];
        }

        public int this[int index]
        {
            get { switch (index) { case 0: return X; case 1: return Y; } throw new ArgumentOutOfRangeException(nameof(index)); }
            set { switch (index) { case 0: X = value; break; case 1: Y = value; break; default: throw new ArgumentOutOfRangeException(nameof(index)); } }
        }

        public int[] ToArray() => new[] { X, Y };

        public static Int2 operator +(Int2 left, Int2 right) => new Int2(left.X + right.X, left.Y + right.Y);
        public static Int2 operator -(Int2 left, Int2 right) => new Int2(left.X - right.X, left.Y - right.Y);
        public static Int2 operator -(Int2 value) => new Int2(-value.X, -value.Y);
        public static Int2 operator *(Int2 value, int scale) => new Int2(value.X * scale, value.Y * scale);
        public static Int2 operator *(int scale, Int2 value) => new Int2(value.X * scale, value.Y * scale);
        public static Int2 operator /(Int2 value, int scale) => new Int2(value.X / scale, value.Y / scale);
        public static bool operator ==(Int2 left, Int2 right) => left.Equals(right);
        public static bool operator !=(Int2 left, Int2 right) => !left.Equals(right);

        public static explicit operator Vector2(Int2 value) => new Vector2((float)value.X, (float)value.Y);
        public static explicit operator Int2(Vector2 value) => new Int2((int)value.X, (int)value.Y);

        public override string ToString() => string.Format(CultureInfo.CurrentCulture, "X:{0} Y:{1}", X, Y);
        public override int GetHashCode() { unchecked { var h = 0; h = (h * 397) ^ X; h = (h * 397) ^ Y;  return h; } }
        public bool Equals(Int2 other) => X == other.X && Y == other.Y;
        public override bool Equals(object value) => value is Int2 v && Equals(v);
    }
}
