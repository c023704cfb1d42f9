// Stand-in for Stride.Core.Mathematics.Int4 (the package is served only for net10): the members callers use.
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
    public struct Int4 : IEquatable<Int4>
    {
        public static readonly Int4 Zero = new Int4();
        public static readonly Int4 One = new Int4(1);

        public int X;
        public int Y;
        public int Z;
        public int W;

        public Int4(int value) { X = value; Y = value; Z = value; W = value; }
        public Int4(int x, int y, int z, int w) { X = x; Y = y; Z = z; W = w; }
        public Int4(int[] values)
        {
            if (values == null) throw new ArgumentNullException(nameof(values));
            if (values.Length != 4) throw new ArgumentOutOfRangeException(nameof(values), "There must be 4 input values for Int4.");
            X = values[0];
            Y = values[1];
            Z = values[2];
            W = values[3];
        }

        public int this[int index]
        {
            get { switch (index) { case 0: return X; case 1: return Y; case 2: return Z; case 3: return W; } throw new ArgumentOutOfRangeException(nameof(index)); }
            set { switch (index) { case 0: X = value; break; case 1: Y = value; break; case 2: Z = value; break; case 3: W = value; break; default: throw new ArgumentOutOfRangeException(nameof(index)); } }
        }

        public int[] ToArray() => new[] { X, Y, Z, W };

        public static Int4 operator +(Int4 left, Int4 right) => new Int4(left.X + right.X, left.Y + right.Y, left.Z + right.Z, left.W + right.W);
        public static Int4 operator -(Int4 left, Int4 right) => new Int4(left.X - right.X, left.Y - right.Y, left.Z - right.Z, left.W - right.W);
        public static Int4 operator -(Int4 value) => new Int4(-value.X, -value.Y, -value.Z, -value.W);
        public static Int4 operator *(Int4 value, int scale) => new Int4(value.X * scale, value.Y * scale, value.Z * scale, value.W * scale);
        public static Int4 operator *(int scale, Int4 value) => new Int4(value.X * scale, value.Y * scale, value.Z * scale, value.W * scale);
        public static Int4 operator /(Int4 value, int scale) => new Int4(value.X / scale, value.Y / scale, value.Z / scale, value.W / scale);
        public static bool operator ==(Int4 left, Int4 right) => left.Equals(right);
        public static bool operator !=(Int4 left, Int4 right) => !left.Equals(right);

        public static explicit operator Vector4(Int4 value) => new Vector4((float)value.X, (float)value.Y, (float)value.Z, (float)value.W);
        public static explicit operator Int4(Vector4 value) => new Int4((int)value.X, (int)value.Y, (int)value.Z, (int)value.W);

        public override string ToString() => string.Format(CultureInfo.CurrentCulture, "X:{0} Y:{1} Z:{2} W:{3}", X, Y, Z, W);
        public override int GetHashCode() { unchecked { var h = 0; h = (h * 397) ^ X; h = (h * 397) ^ Y; h = (h * 397) ^ Z; h = (h * 397) ^ W;  return h; } }
        public bool Equals(Int4 other) => X == other.X && Y == other.Y && Z == other.Z && W == other.W;
        public override bool Equals(object value) => value is Int4 v && Equals(v);
    }
}
