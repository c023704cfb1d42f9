// Stand-in for Stride.Core.Mathematics.Vector3 (the package is served only for net10): the members callers use.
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
    public struct Vector3 : IEquatable<Vector3>, IFormattable
    {
        public static readonly Vector3 Zero = new Vector3();
        public static readonly Vector3 UnitX = new Vector3(1.0f, 0.0f, 0.0f);
        public static readonly Vector3 UnitY = new Vector3(0.0f, 1.0f, 0.0f);
        public static readonly Vector3 UnitZ = new Vector3(0.0f, 0.0f, 1.0f);
        public static readonly Vector3 One = new Vector3(1.0f, 1.0f, 1.0f);

        public float X;
        public float Y;
        public float Z;

        public Vector3(float value) { X = value; Y = value; Z = value; }
        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }
        public Vector3(Vector2 value, float z) { X = value.X; Y = value.Y; Z = z; }
        public Vector3(float[] values)
        {
            if (values == null) throw new ArgumentNullException(nameof(values));
            if (values.Length != 3) throw new ArgumentOutOfRangeException(nameof(values), "There must be three and only three input values for Vector3.");
            X = values[0]; Y = values[1]; Z = values[2];
        }

        public Vector2 XY() => new Vector2(X, Y);

        public bool IsNormalized => Math.Abs((X * X) + (Y * Y) + (Z * Z) - 1f) < MathUtil.ZeroTolerance;

        public float this[int index]
        {
            get { switch (index) { case 0: return X; case 1: return Y; case 2: return Z; } throw new ArgumentOutOfRangeException(nameof(index)); }
            set { switch (index) { case 0: X = value; break; case 1: Y = value; break; case 2: Z = value; break; default: throw new ArgumentOutOfRangeException(nameof(index)); } }
        }

        public float Length() => (float)Math.Sqrt((X * X) + (Y * Y) + (Z * Z));
        public float LengthSquared() => (X * X) + (Y * Y) + (Z * Z);

        public void Normalize()
        {
            float length = Length();
            if (length > MathUtil.ZeroTolerance) { float inv = 1.0f / length; X *= inv; Y *= inv; Z *= inv; }
        }

        public float[] ToArray() => new[] { X, Y, Z };

        public static void Add(ref Vector3 left, ref Vector3 right, out Vector3 result) => result = new Vector3(left.X + right.X, left.Y + right.Y, left.Z + right.Z);
        public static Vector3 Add(Vector3 left, Vector3 right) => new Vector3(left.X + right.X, left.Y + right.Y, left.Z + right.Z);
        public static void Subtract(ref Vector3 left, ref Vector3 right, out Vector3 result) => result = new Vector3(left.X - right.X, left.Y - right.Y, left.Z - right.Z);
        public static Vector3 Subtract(Vector3 left, Vector3 right) => new Vector3(left.X - right.X, left.Y - right.Y, left.Z - right.Z);
        public static void Multiply(ref Vector3 value, float scale, out Vector3 result) => result = new Vector3(value.X * scale, value.Y * scale, value.Z * scale);
        public static Vector3 Multiply(Vector3 value, float scale) => new Vector3(value.X * scale, value.Y * scale, value.Z * scale);
        public static void Modulate(ref Vector3 left, ref Vector3 right, out Vector3 result) => result = new Vector3(left.X * right.X, left.Y * right.Y, left.Z * right.Z);
        public static Vector3 Modulate(Vector3 left, Vector3 right) => new Vector3(left.X * right.X, left.Y * right.Y, left.Z * right.Z);
        public static void Divide(ref Vector3 value, float scale, out Vector3 result) => result = new Vector3(value.X / scale, value.Y / scale, value.Z / scale);
        public static Vector3 Divide(Vector3 value, float scale) => new Vector3(value.X / scale, value.Y / scale, value.Z / scale);
        public static void Negate(ref Vector3 value, out Vector3 result) => result = new Vector3(-value.X, -value.Y, -value.Z);
        public static Vector3 Negate(Vector3 value) => new Vector3(-value.X, -value.Y, -value.Z);

        public static void Clamp(ref Vector3 value, ref Vector3 min, ref Vector3 max, out Vector3 result)
            => result = new Vector3(MathUtil.Clamp(value.X, min.X, max.X), MathUtil.Clamp(value.Y, min.Y, max.Y), MathUtil.Clamp(value.Z, min.Z, max.Z));
        public static Vector3 Clamp(Vector3 value, Vector3 min, Vector3 max) { Clamp(ref value, ref min, ref max, out var r); return r; }

        public static void Cross(ref Vector3 left, ref Vector3 right, out Vector3 result)
            => result = new Vector3(
                (left.Y * right.Z) - (left.Z * right.Y),
                (left.Z * right.X) - (left.X * right.Z),
                (left.X * right.Y) - (left.Y * right.X));
        public static Vector3 Cross(Vector3 left, Vector3 right) { Cross(ref left, ref right, out var r); return r; }

        public static float Distance(Vector3 value1, Vector3 value2) => (value1 - value2).Length();
        public static float DistanceSquared(Vector3 value1, Vector3 value2) => (value1 - value2).LengthSquared();
        public static void Distance(ref Vector3 value1, ref Vector3 value2, out float result) => result = (value1 - value2).Length();
        public static void DistanceSquared(ref Vector3 value1, ref Vector3 value2, out float result) => result = (value1 - value2).LengthSquared();

        public static float Dot(Vector3 left, Vector3 right) => (left.X * right.X) + (left.Y * right.Y) + (left.Z * right.Z);
        public static void Dot(ref Vector3 left, ref Vector3 right, out float result) => result = (left.X * right.X) + (left.Y * right.Y) + (left.Z * right.Z);

        public static void Normalize(ref Vector3 value, out Vector3 result) { result = value; result.Normalize(); }
        public static Vector3 Normalize(Vector3 value) { value.Normalize(); return value; }

        public static void Lerp(ref Vector3 start, ref Vector3 end, float amount, out Vector3 result)
            => result = new Vector3(MathUtil.Lerp(start.X, end.X, amount), MathUtil.Lerp(start.Y, end.Y, amount), MathUtil.Lerp(start.Z, end.Z, amount));
        public static Vector3 Lerp(Vector3 start, Vector3 end, float amount) { Lerp(ref start, ref end, amount, out var r); return r; }

        public static void SmoothStep(ref Vector3 start, ref Vector3 end, float amount, out Vector3 result) { amount = MathUtil.SmoothStep(amount); Lerp(ref start, ref end, amount, out result); }
        public static Vector3 SmoothStep(Vector3 start, Vector3 end, float amount) { SmoothStep(ref start, ref end, amount, out var r); return r; }

        public static void Max(ref Vector3 left, ref Vector3 right, out Vector3 result) => result = new Vector3(Math.Max(left.X, right.X), Math.Max(left.Y, right.Y), Math.Max(left.Z, right.Z));
        public static Vector3 Max(Vector3 left, Vector3 right) { Max(ref left, ref right, out var r); return r; }
        public static void Min(ref Vector3 left, ref Vector3 right, out Vector3 result) => result = new Vector3(Math.Min(left.X, right.X), Math.Min(left.Y, right.Y), Math.Min(left.Z, right.Z));
        public static Vector3 Min(Vector3 left, Vector3 right) { Min(ref left, ref right, out var r); return r; }

        public static void Reflect(ref Vector3 vector, ref Vector3 normal, out Vector3 result)
        {
            float dot = Dot(vector, normal);
            result = new Vector3(vector.X - ((2.0f * dot) * normal.X), vector.Y - ((2.0f * dot) * normal.Y), vector.Z - ((2.0f * dot) * normal.Z));
        }
        public static Vector3 Reflect(Vector3 vector, Vector3 normal) { Reflect(ref vector, ref normal, out var r); return r; }

        public static void Transform(ref Vector3 vector, ref Quaternion rotation, out Vector3 result)
        {
            float x = rotation.X + rotation.X, y = rotation.Y + rotation.Y, z = rotation.Z + rotation.Z;
            float wx = rotation.W * x, wy = rotation.W * y, wz = rotation.W * z;
            float xx = rotation.X * x, xy = rotation.X * y, xz = rotation.X * z;
            float yy = rotation.Y * y, yz = rotation.Y * z, zz = rotation.Z * z;
            result = new Vector3(
                ((vector.X * ((1.0f - yy) - zz)) + (vector.Y * (xy - wz))) + (vector.Z * (xz + wy)),
                ((vector.X * (xy + wz)) + (vector.Y * ((1.0f - xx) - zz))) + (vector.Z * (yz - wx)),
                ((vector.X * (xz - wy)) + (vector.Y * (yz + wx))) + (vector.Z * ((1.0f - xx) - yy)));
        }
        public static Vector3 Transform(Vector3 vector, Quaternion rotation) { Transform(ref vector, ref rotation, out Vector3 r); return r; }

        public static void Transform(ref Vector3 vector, ref Matrix transform, out Vector4 result)
            => result = new Vector4(
                (vector.X * transform.M11) + (vector.Y * transform.M21) + (vector.Z * transform.M31) + transform.M41,
                (vector.X * transform.M12) + (vector.Y * transform.M22) + (vector.Z * transform.M32) + transform.M42,
                (vector.X * transform.M13) + (vector.Y * transform.M23) + (vector.Z * transform.M33) + transform.M43,
                (vector.X * transform.M14) + (vector.Y * transform.M24) + (vector.Z * transform.M34) + transform.M44);
        public static void Transform(ref Vector3 vector, ref Matrix transform, out Vector3 result)
        {
            Transform(ref vector, ref transform, out Vector4 v);
            result = new Vector3(v.X, v.Y, v.Z);
        }
        public static Vector4 Transform(Vector3 vector, Matrix transform) { Transform(ref vector, ref transform, out Vector4 r); return r; }

        public static void TransformCoordinate(ref Vector3 coordinate, ref Matrix transform, out Vector3 result)
        {
            Transform(ref coordinate, ref transform, out Vector4 v);
            float w = 1f / v.W;
            result = new Vector3(v.X * w, v.Y * w, v.Z * w);
        }
        public static Vector3 TransformCoordinate(Vector3 coordinate, Matrix transform) { TransformCoordinate(ref coordinate, ref transform, out var r); return r; }

        public static void TransformNormal(ref Vector3 normal, ref Matrix transform, out Vector3 result)
            => result = new Vector3(
                (normal.X * transform.M11) + (normal.Y * transform.M21) + (normal.Z * transform.M31),
                (normal.X * transform.M12) + (normal.Y * transform.M22) + (normal.Z * transform.M32),
                (normal.X * transform.M13) + (normal.Y * transform.M23) + (normal.Z * transform.M33));
        public static Vector3 TransformNormal(Vector3 normal, Matrix transform) { TransformNormal(ref normal, ref transform, out var r); return r; }

        public static Vector3 operator +(Vector3 left, Vector3 right) => new Vector3(left.X + right.X, left.Y + right.Y, left.Z + right.Z);
        public static Vector3 operator +(Vector3 value) => value;
        public static Vector3 operator -(Vector3 left, Vector3 right) => new Vector3(left.X - right.X, left.Y - right.Y, left.Z - right.Z);
        public static Vector3 operator -(Vector3 value) => new Vector3(-value.X, -value.Y, -value.Z);
        public static Vector3 operator *(float scale, Vector3 value) => new Vector3(value.X * scale, value.Y * scale, value.Z * scale);
        public static Vector3 operator *(Vector3 value, float scale) => new Vector3(value.X * scale, value.Y * scale, value.Z * scale);
        public static Vector3 operator *(Vector3 left, Vector3 right) => new Vector3(left.X * right.X, left.Y * right.Y, left.Z * right.Z);
        public static Vector3 operator +(Vector3 value, float scalar) => new Vector3(value.X + scalar, value.Y + scalar, value.Z + scalar);
        public static Vector3 operator -(Vector3 value, float scalar) => new Vector3(value.X - scalar, value.Y - scalar, value.Z - scalar);
        public static Vector3 operator /(Vector3 value, float scale) => new Vector3(value.X / scale, value.Y / scale, value.Z / scale);
        public static Vector3 operator /(float numerator, Vector3 value) => new Vector3(numerator / value.X, numerator / value.Y, numerator / value.Z);
        public static Vector3 operator /(Vector3 value, Vector3 by) => new Vector3(value.X / by.X, value.Y / by.Y, value.Z / by.Z);
        public static bool operator ==(Vector3 left, Vector3 right) => left.Equals(right);
        public static bool operator !=(Vector3 left, Vector3 right) => !left.Equals(right);

        public static explicit operator Vector2(Vector3 value) => new Vector2(value.X, value.Y);
        public static explicit operator Vector4(Vector3 value) => new Vector4(value, 0.0f);

        public override string ToString() => string.Format(CultureInfo.CurrentCulture, "X:{0} Y:{1} Z:{2}", X, Y, Z);
        public string ToString(string format, IFormatProvider formatProvider)
            => format == null ? string.Format(formatProvider, "X:{0} Y:{1} Z:{2}", X, Y, Z)
                              : string.Format(formatProvider, "X:{0} Y:{1} Z:{2}", X.ToString(format, formatProvider), Y.ToString(format, formatProvider), Z.ToString(format, formatProvider));
        public override int GetHashCode() { unchecked { var h = X.GetHashCode(); h = (h * 397) ^ Y.GetHashCode(); return (h * 397) ^ Z.GetHashCode(); } }
        public bool Equals(Vector3 other) => MathUtil.NearEqual(other.X, X) && MathUtil.NearEqual(other.Y, Y) && MathUtil.NearEqual(other.Z, Z);
        public override bool Equals(object value) => value is Vector3 v && Equals(v);
    }
}
