// Stand-in for Stride.Core.Mathematics.Vector2 (the package is served only for net10): the members callers use.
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
    public struct Vector2 : IEquatable<Vector2>, IFormattable
    {
        public static readonly Vector2 Zero = new Vector2();
        public static readonly Vector2 UnitX = new Vector2(1.0f, 0.0f);
        public static readonly Vector2 UnitY = new Vector2(0.0f, 1.0f);
        public static readonly Vector2 One = new Vector2(1.0f, 1.0f);

        public float X;
        public float Y;

        public Vector2(float value) { X = value; Y = value; }
        public Vector2(float x, float y) { X = x; Y = y; }
        public Vector2(float[] values)
        {
            if (values == null) throw new ArgumentNullException(nameof(values));
            if (values.Length != 2) throw new ArgumentOutOfRangeException(nameof(values), "There must be two and only two input values for Vector2.");
            X = values[0]; Y = values[1];
        }

        public bool IsNormalized => Math.Abs((X * X) + (Y * Y) - 1f) < MathUtil.ZeroTolerance;

        public float this[int index]
        {
            get { switch (index) { case 0: return X; case 1: return Y; } throw new ArgumentOutOfRangeException(nameof(index)); }
            set { switch (index) { case 0: X = value; break; case 1: Y = value; break; default: throw new ArgumentOutOfRangeException(nameof(index)); } }
        }

        public float Length() => (float)Math.Sqrt((X * X) + (Y * Y));
        public float LengthSquared() => (X * X) + (Y * Y);

        public void Normalize()
        {
            float length = Length();
            if (length > MathUtil.ZeroTolerance) { float inv = 1.0f / length; X *= inv; Y *= inv; }
        }

        public float[] ToArray() => new[] { X, Y };

        public static void Add(ref Vector2 left, ref Vector2 right, out Vector2 result) => result = new Vector2(left.X + right.X, left.Y + right.Y);
        public static Vector2 Add(Vector2 left, Vector2 right) => new Vector2(left.X + right.X, left.Y + right.Y);
        public static void Subtract(ref Vector2 left, ref Vector2 right, out Vector2 result) => result = new Vector2(left.X - right.X, left.Y - right.Y);
        public static Vector2 Subtract(Vector2 left, Vector2 right) => new Vector2(left.X - right.X, left.Y - right.Y);
        public static void Multiply(ref Vector2 value, float scale, out Vector2 result) => result = new Vector2(value.X * scale, value.Y * scale);
        public static Vector2 Multiply(Vector2 value, float scale) => new Vector2(value.X * scale, value.Y * scale);
        public static void Modulate(ref Vector2 left, ref Vector2 right, out Vector2 result) => result = new Vector2(left.X * right.X, left.Y * right.Y);
        public static Vector2 Modulate(Vector2 left, Vector2 right) => new Vector2(left.X * right.X, left.Y * right.Y);
        public static void Divide(ref Vector2 value, float scale, out Vector2 result) => result = new Vector2(value.X / scale, value.Y / scale);
        public static Vector2 Divide(Vector2 value, float scale) => new Vector2(value.X / scale, value.Y / scale);
        public static void Negate(ref Vector2 value, out Vector2 result) => result = new Vector2(-value.X, -value.Y);
        public static Vector2 Negate(Vector2 value) => new Vector2(-value.X, -value.Y);

        public static void Clamp(ref Vector2 value, ref Vector2 min, ref Vector2 max, out Vector2 result)
            => result = new Vector2(MathUtil.Clamp(value.X, min.X, max.X), MathUtil.Clamp(value.Y, min.Y, max.Y));
        public static Vector2 Clamp(Vector2 value, Vector2 min, Vector2 max) { Clamp(ref value, ref min, ref max, out var r); return r; }

        public static float Distance(Vector2 value1, Vector2 value2) => (value1 - value2).Length();
        public static float DistanceSquared(Vector2 value1, Vector2 value2) => (value1 - value2).LengthSquared();
        public static void Distance(ref Vector2 value1, ref Vector2 value2, out float result) => result = (value1 - value2).Length();
        public static void DistanceSquared(ref Vector2 value1, ref Vector2 value2, out float result) => result = (value1 - value2).LengthSquared();

        public static float Dot(Vector2 left, Vector2 right) => (left.X * right.X) + (left.Y * right.Y);
        public static void Dot(ref Vector2 left, ref Vector2 right, out float result) => result = (left.X * right.X) + (left.Y * right.Y);

        public static void Normalize(ref Vector2 value, out Vector2 result) { result = value; result.Normalize(); }
        public static Vector2 Normalize(Vector2 value) { value.Normalize(); return value; }

        public static void Lerp(ref Vector2 start, ref Vector2 end, float amount, out Vector2 result)
            => result = new Vector2(MathUtil.Lerp(start.X, end.X, amount), MathUtil.Lerp(start.Y, end.Y, amount));
        public static Vector2 Lerp(Vector2 start, Vector2 end, float amount) { Lerp(ref start, ref end, amount, out var r); return r; }

        public static void SmoothStep(ref Vector2 start, ref Vector2 end, float amount, out Vector2 result) { amount = MathUtil.SmoothStep(amount); Lerp(ref start, ref end, amount, out result); }
        public static Vector2 SmoothStep(Vector2 start, Vector2 end, float amount) { SmoothStep(ref start, ref end, amount, out var r); return r; }

        public static void Max(ref Vector2 left, ref Vector2 right, out Vector2 result) => result = new Vector2(Math.Max(left.X, right.X), Math.Max(left.Y, right.Y));
        public static Vector2 Max(Vector2 left, Vector2 right) => new Vector2(Math.Max(left.X, right.X), Math.Max(left.Y, right.Y));
        public static void Min(ref Vector2 left, ref Vector2 right, out Vector2 result) => result = new Vector2(Math.Min(left.X, right.X), Math.Min(left.Y, right.Y));
        public static Vector2 Min(Vector2 left, Vector2 right) => new Vector2(Math.Min(left.X, right.X), Math.Min(left.Y, right.Y));

        public static void Reflect(ref Vector2 vector, ref Vector2 normal, out Vector2 result)
        {
            float dot = (vector.X * normal.X) + (vector.Y * normal.Y);
            result = new Vector2(vector.X - ((2.0f * dot) * normal.X), vector.Y - ((2.0f * dot) * normal.Y));
        }
        public static Vector2 Reflect(Vector2 vector, Vector2 normal) { Reflect(ref vector, ref normal, out var r); return r; }

        public static void Transform(ref Vector2 vector, ref Quaternion rotation, out Vector2 result)
        {
            var v = new Vector3(vector.X, vector.Y, 0);
            Vector3.Transform(ref v, ref rotation, out var r);
            result = new Vector2(r.X, r.Y);
        }
        public static Vector2 Transform(Vector2 vector, Quaternion rotation) { Transform(ref vector, ref rotation, out Vector2 r); return r; }

        public static void Transform(ref Vector2 vector, ref Matrix transform, out Vector4 result)
            => result = new Vector4(
                (vector.X * transform.M11) + (vector.Y * transform.M21) + transform.M41,
                (vector.X * transform.M12) + (vector.Y * transform.M22) + transform.M42,
                (vector.X * transform.M13) + (vector.Y * transform.M23) + transform.M43,
                (vector.X * transform.M14) + (vector.Y * transform.M24) + transform.M44);
        public static Vector4 Transform(Vector2 vector, Matrix transform) { Transform(ref vector, ref transform, out Vector4 r); return r; }

        public static void TransformCoordinate(ref Vector2 coordinate, ref Matrix transform, out Vector2 result)
        {
            Transform(ref coordinate, ref transform, out Vector4 v);
            float w = 1f / v.W;
            result = new Vector2(v.X * w, v.Y * w);
        }
        public static Vector2 TransformCoordinate(Vector2 coordinate, Matrix transform) { TransformCoordinate(ref coordinate, ref transform, out var r); return r; }

        public static void TransformNormal(ref Vector2 normal, ref Matrix transform, out Vector2 result)
            => result = new Vector2(
                (normal.X * transform.M11) + (normal.Y * transform.M21),
                (normal.X * transform.M12) + (normal.Y * transform.M22));
        public static Vector2 TransformNormal(Vector2 normal, Matrix transform) { TransformNormal(ref normal, ref transform, out var r); return r; }

        public static Vector2 operator +(Vector2 left, Vector2 right) => new Vector2(left.X + right.X, left.Y + right.Y);
        public static Vector2 operator +(Vector2 value) => value;
        public static Vector2 operator -(Vector2 left, Vector2 right) => new Vector2(left.X - right.X, left.Y - right.Y);
        public static Vector2 operator -(Vector2 value) => new Vector2(-value.X, -value.Y);
        public static Vector2 operator *(float scale, Vector2 value) => new Vector2(value.X * scale, value.Y * scale);
        public static Vector2 operator *(Vector2 value, float scale) => new Vector2(value.X * scale, value.Y * scale);
        public static Vector2 operator *(Vector2 left, Vector2 right) => new Vector2(left.X * right.X, left.Y * right.Y);
        public static Vector2 operator +(Vector2 value, float scalar) => new Vector2(value.X + scalar, value.Y + scalar);
        public static Vector2 operator -(Vector2 value, float scalar) => new Vector2(value.X - scalar, value.Y - scalar);
        public static Vector2 operator /(Vector2 value, float scale) => new Vector2(value.X / scale, value.Y / scale);
        public static Vector2 operator /(float numerator, Vector2 value) => new Vector2(numerator / value.X, numerator / value.Y);
        public static Vector2 operator /(Vector2 value, Vector2 by) => new Vector2(value.X / by.X, value.Y / by.Y);
        public static bool operator ==(Vector2 left, Vector2 right) => left.Equals(right);
        public static bool operator !=(Vector2 left, Vector2 right) => !left.Equals(right);

        public static explicit operator Vector3(Vector2 value) => new Vector3(value, 0.0f);
        public static explicit operator Vector4(Vector2 value) => new Vector4(value, 0.0f, 0.0f);
#if XENKO

        /// <summary>
        /// The same vector under the current name of the math (Stride.Core.Mathematics).
        /// </summary>
        public static implicit operator global::Stride.Core.Mathematics.Vector2(Vector2 value) => new global::Stride.Core.Mathematics.Vector2(value.X, value.Y);
#endif

        public override string ToString() => string.Format(CultureInfo.CurrentCulture, "X:{0} Y:{1}", X, Y);
        public string ToString(string format, IFormatProvider formatProvider)
            => format == null ? string.Format(formatProvider, "X:{0} Y:{1}", X, Y)
                              : string.Format(formatProvider, "X:{0} Y:{1}", X.ToString(format, formatProvider), Y.ToString(format, formatProvider));
        public override int GetHashCode() { unchecked { return (X.GetHashCode() * 397) ^ Y.GetHashCode(); } }
        public bool Equals(Vector2 other) => MathUtil.NearEqual(other.X, X) && MathUtil.NearEqual(other.Y, Y);
        public override bool Equals(object value) => value is Vector2 v && Equals(v);
    }
}
