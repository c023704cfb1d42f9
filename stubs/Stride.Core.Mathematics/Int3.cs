// Stand-in for Stride.Core.Mathematics.Int3 (the package is served only for net10): the members callers use.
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
    public struct Int3 : IEquatable<Int3>
    {
        public static readonly Int3 Zero = new Int3();
        public static readonly Int3 One = new Int3(1);

        public int X;
        public int Y;
        public int Z;

        public Int3(int value) { X = value; Y = value; Z = value; }
        public Int3(int x, int y, int z) { X = x; Y = y; Z = z; }
        public Int3(int[] values)
        {
            if (values == null) throw new ArgumentNullException(nameof(values));
            if (values.Length != 3) throw new ArgumentOutOfRangeException(nameof(values), "There must be 3 input values for Int3.");
            X = values[0];
            Y = values[1];
            Z = values[2];
        }

        public int this[int index]
        {
            get { switch (index) { case 0: return X; case 1: return Y; case 2: return Z; } throw new ArgumentOutOfRangeException(nameof(index)); }
            set { switch (index) { case 0: X = value; break; case 1: Y = value; break; case 2: Z = value; break; default: throw new ArgumentOutOfRangeException(nameof(index)); } }
        }

        public int[] ToArray() => new[] { X, Y, Z };

        public static Int3 operator +(Int3 left, Int3 right) => new Int3(left.X + right.X, left.Y + right.Y, left.Z + right.Z);
        public static Int3 operator -(Int3 left, Int3 right) => new Int3(left.X - right.X, left.Y - right.Y, left.Z - right.Z);
        public static Int3 operator -(Int3 value) => new Int3(-value.X, -value.Y, -value.Z);
        public static Int3 operator *(Int3 value, int scale) => new Int3(value.X * scale, value.Y * scale, value.Z * scale);
        public static Int3 operator *(int scale, Int3 value) => new Int3(value.X * scale, value.Y * scale, value.Z * scale);
        public static Int3 operator /(Int3 value, int scale) => new Int3(value.X / scale, value.Y / scale, value.Z / scale);
        public static bool operator ==(Int3 left, Int3 right) => left.Equals(right);
        public static bool operator !=(Int3 left, Int3 right) => !left.Equals(right);

        public static explicit operator Vector3(Int3 value) => new Vector3((float)value.X, (float)value.Y, (float)value.Z);
        public static explicit operator Int3(Vector3 value) => new Int3((int)value.X, (int)value.Y, (int)value.Z);

        public override string ToString() => string.Format(CultureInfo.CurrentCulture, "X:{0} Y:{1} Z:{2}", X, Y, Z);
        public override int GetHashCode() { unchecked { var h = 0; h = (h * 397) ^ X; h = (h * 397) ^ Y; h = (h * 397) ^ Z;  return h; } }
        public bool Equals(Int3 other) => X == other.X && Y == other.Y && Z == other.Z;
        public override bool Equals(object value) => value is Int3 v && Equals(v);
    }
}
