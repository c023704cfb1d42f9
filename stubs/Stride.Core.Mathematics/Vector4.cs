// Stand-in for Stride.Core.Mathematics.Vector4 (the package is served only for net10): the members callers use.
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
    public struct Vector4 : IEquatable<Vector4>, IFormattable
    {
        public static readonly Vector4 Zero = new Vector4();
        public static readonly Vector4 UnitX = new Vector4(1.0f, 0.0f, 0.0f, 0.0f);
        public static readonly Vector4 UnitY = new Vector4(0.0f, 1.0f, 0.0f, 0.0f);
        public static readonly Vector4 UnitZ = new Vector4(0.0f, 0.0f, 1.0f, 0.0f);
        public static readonly Vector4 UnitW = new Vector4(0.0f, 0.0f, 0.0f, 1.0f);
        public static readonly Vector4 One = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);

        public float X;
        public float Y;
        public float Z;
        public float W;

        public Vector4(float value) { X = value; Y = value; Z = value; W = value; }
        public Vector4(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }
        public Vector4(Vector3 value, float w) { X = value.X; Y = value.Y; Z = value.Z; W = w; }
        public Vector4(Vector2 value, float z, float w) { X = value.X; Y = value.Y; Z = z; W = w; }
        public Vector4(float[] values)
        {
            if (values == null) throw new ArgumentNullException(nameof(values));
            if (values.Length != 4) throw new ArgumentOutOfRangeException(nameof(values), "There must be four and only four input values for Vector4.");
            X = values[0]; Y = values[1]; Z = values[2]; W = values[3];
        }

        public bool IsNormalized => Math.Abs(LengthSquared() - 1f) < MathUtil.ZeroTolerance;

        public float this[int index]
        {
            get { switch (index) { case 0: return X; case 1: return Y; case 2: return Z; case 3: return W; } throw new ArgumentOutOfRangeException(nameof(index)); }
            set { switch (index) { case 0: X = value; break; case 1: Y = value; break; case 2: Z = value; break; case 3: W = value; break; default: throw new ArgumentOutOfRangeException(nameof(index)); } }
        }

        public float Length() => (float)Math.Sqrt(LengthSquared());
        public float LengthSquared() => (X * X) + (Y * Y) + (Z * Z) + (W * W);

        public void Normalize()
        {
            float length = Length();
            if (length > MathUtil.ZeroTolerance) { float inv = 1.0f / length; X *= inv; Y *= inv; Z *= inv; W *= inv; }
        }

        public float[] ToArray() => new[] { X, Y, Z, W };

        public static void Add(ref Vector4 left, ref Vector4 right, out Vector4 result) => result = new Vector4(left.X + right.X, left.Y + right.Y, left.Z + right.Z, left.W + right.W);
        public static Vector4 Add(Vector4 left, Vector4 right) => new Vector4(left.X + right.X, left.Y + right.Y, left.Z + right.Z, left.W + right.W);
        public static void Subtract(ref Vector4 left, ref Vector4 right, out Vector4 result) => result = new Vector4(left.X - right.X, left.Y - right.Y, left.Z - right.Z, left.W - right.W);
        public static Vector4 Subtract(Vector4 left, Vector4 right) => new Vector4(left.X - right.X, left.Y - right.Y, left.Z - right.Z, left.W - right.W);
        public static void Multiply(ref Vector4 value, float scale, out Vector4 result) => result = value * scale;
        public static Vector4 Multiply(Vector4 value, float scale) => value * scale;
        public static void Modulate(ref Vector4 left, ref Vector4 right, out Vector4 result) => result = left * right;
        public static Vector4 Modulate(Vector4 left, Vector4 right) => left * right;
        public static void Divide(ref Vector4 value, float scale, out Vector4 result) => result = value / scale;
        public static Vector4 Divide(Vector4 value, float scale) => value / scale;
        public static void Negate(ref Vector4 value, out Vector4 result) => result = -value;
        public static Vector4 Negate(Vector4 value) => -value;

        public static void Clamp(ref Vector4 value, ref Vector4 min, ref Vector4 max, out Vector4 result)
            => result = new Vector4(MathUtil.Clamp(value.X, min.X, max.X), MathUtil.Clamp(value.Y, min.Y, max.Y), MathUtil.Clamp(value.Z, min.Z, max.Z), MathUtil.Clamp(value.W, min.W, max.W));
        public static Vector4 Clamp(Vector4 value, Vector4 min, Vector4 max) { Clamp(ref value, ref min, ref max, out var r); return r; }

        public static float Distance(Vector4 value1, Vector4 value2) => (value1 - value2).Length();
        public static float DistanceSquared(Vector4 value1, Vector4 value2) => (value1 - value2).LengthSquared();

        public static float Dot(Vector4 left, Vector4 right) => (left.X * right.X) + (left.Y * right.Y) + (left.Z * right.Z) + (left.W * right.W);
        public static void Dot(ref Vector4 left, ref Vector4 right, out float result) => result = Dot(left, right);

        public static void Normalize(ref Vector4 value, out Vector4 result) { result = value; result.Normalize(); }
        public static Vector4 Normalize(Vector4 value) { value.Normalize(); return value; }

        public static void Lerp(ref Vector4 start, ref Vector4 end, float amount, out Vector4 result)
            => result = new Vector4(MathUtil.Lerp(start.X, end.X, amount), MathUtil.Lerp(start.Y, end.Y, amount), MathUtil.Lerp(start.Z, end.Z, amount), MathUtil.Lerp(start.W, end.W, amount));
        public static Vector4 Lerp(Vector4 start, Vector4 end, float amount) { Lerp(ref start, ref end, amount, out var r); return r; }

        public static void Max(ref Vector4 left, ref Vector4 right, out Vector4 result) => result = new Vector4(Math.Max(left.X, right.X), Math.Max(left.Y, right.Y), Math.Max(left.Z, right.Z), Math.Max(left.W, right.W));
        public static Vector4 Max(Vector4 left, Vector4 right) { Max(ref left, ref right, out var r); return r; }
        public static void Min(ref Vector4 left, ref Vector4 right, out Vector4 result) => result = new Vector4(Math.Min(left.X, right.X), Math.Min(left.Y, right.Y), Math.Min(left.Z, right.Z), Math.Min(left.W, right.W));
        public static Vector4 Min(Vector4 left, Vector4 right) { Min(ref left, ref right, out var r); return r; }

        public static void Transform(ref Vector4 vector, ref Matrix transform, out Vector4 result)
            => result = new Vector4(
                (vector.X * transform.M11) + (vector.Y * transform.M21) + (vector.Z * transform.M31) + (vector.W * transform.M41),
                (vector.X * transform.M12) + (vector.Y * transform.M22) + (vector.Z * transform.M32) + (vector.W * transform.M42),
                (vector.X * transform.M13) + (vector.Y * transform.M23) + (vector.Z * transform.M33) + (vector.W * transform.M43),
                (vector.X * transform.M14) + (vector.Y * transform.M24) + (vector.Z * transform.M34) + (vector.W * transform.M44));
        public static Vector4 Transform(Vector4 vector, Matrix transform) { Transform(ref vector, ref transform, out var r); return r; }

        public static Vector4 operator +(Vector4 left, Vector4 right) => new Vector4(left.X + right.X, left.Y + right.Y, left.Z + right.Z, left.W + right.W);
        public static Vector4 operator +(Vector4 value) => value;
        public static Vector4 operator -(Vector4 left, Vector4 right) => new Vector4(left.X - right.X, left.Y - right.Y, left.Z - right.Z, left.W - right.W);
        public static Vector4 operator -(Vector4 value) => new Vector4(-value.X, -value.Y, -value.Z, -value.W);
        public static Vector4 operator *(float scale, Vector4 value) => value * scale;
        public static Vector4 operator *(Vector4 value, float scale) => new Vector4(value.X * scale, value.Y * scale, value.Z * scale, value.W * scale);
        public static Vector4 operator *(Vector4 left, Vector4 right) => new Vector4(left.X * right.X, left.Y * right.Y, left.Z * right.Z, left.W * right.W);
        public static Vector4 operator /(Vector4 value, float scale) => new Vector4(value.X / scale, value.Y / scale, value.Z / scale, value.W / scale);
        public static Vector4 operator /(Vector4 value, Vector4 by) => new Vector4(value.X / by.X, value.Y / by.Y, value.Z / by.Z, value.W / by.W);
        public static bool operator ==(Vector4 left, Vector4 right) => left.Equals(right);
        public static bool operator !=(Vector4 left, Vector4 right) => !left.Equals(right);

        public static explicit operator Vector2(Vector4 value) => new Vector2(value.X, value.Y);
        public static explicit operator Vector3(Vector4 value) => new Vector3(value.X, value.Y, value.Z);

        public override string ToString() => string.Format(CultureInfo.CurrentCulture, "X:{0} Y:{1} Z:{2} W:{3}", X, Y, Z, W);
        public string ToString(string format, IFormatProvider formatProvider)
            => format == null ? string.Format(formatProvider, "X:{0} Y:{1} Z:{2} W:{3}", X, Y, Z, W)
                              : string.Format(formatProvider, "X:{0} Y:{1} Z:{2} W:{3}", X.ToString(format, formatProvider), Y.ToString(format, formatProvider), Z.ToString(format, formatProvider), W.ToString(format, formatProvider));
        public override int GetHashCode() { unchecked { var h = X.GetHashCode(); h = (h * 397) ^ Y.GetHashCode(); h = (h * 397) ^ Z.GetHashCode(); return (h * 397) ^ W.GetHashCode(); } }
        public bool Equals(Vector4 other) => MathUtil.NearEqual(other.X, X) && MathUtil.NearEqual(other.Y, Y) && MathUtil.NearEqual(other.Z, Z) && MathUtil.NearEqual(other.W, W);
        public override bool Equals(object value) => value is Vector4 v && Equals(v);
    }
}
