// Stand-in for Stride.Core.Mathematics.Quaternion (the package is served only for net10): the members callers use.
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
    public struct Quaternion : IEquatable<Quaternion>, IFormattable
    {
        public static readonly Quaternion Zero = new Quaternion();
        public static readonly Quaternion One = new Quaternion(1.0f, 1.0f, 1.0f, 1.0f);
        public static readonly Quaternion Identity = new Quaternion(0.0f, 0.0f, 0.0f, 1.0f);

        public float X;
        public float Y;
        public float Z;
        public float W;

        public Quaternion(float value) { X = value; Y = value; Z = value; W = value; }
        public Quaternion(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }
        public Quaternion(Vector4 value) { X = value.X; Y = value.Y; Z = value.Z; W = value.W; }
        public Quaternion(Vector3 value, float w) { X = value.X; Y = value.Y; Z = value.Z; W = w; }
        public Quaternion(float[] values)
        {
            if (values == null) throw new ArgumentNullException(nameof(values));
            if (values.Length != 4) throw new ArgumentOutOfRangeException(nameof(values), "There must be four and only four input values for Quaternion.");
            X = values[0]; Y = values[1]; Z = values[2]; W = values[3];
        }

        public bool IsIdentity => Equals(Identity);
        public bool IsNormalized => Math.Abs(LengthSquared() - 1f) < MathUtil.ZeroTolerance;

        public float Angle
        {
            get
            {
                float length = (X * X) + (Y * Y) + (Z * Z);
                if (MathUtil.IsZero(length)) return 0.0f;
                return (float)(2.0 * Math.Acos(MathUtil.Clamp(W, -1f, 1f)));
            }
        }

        public Vector3 Axis
        {
            get
            {
                float length = (X * X) + (Y * Y) + (Z * Z);
                if (MathUtil.IsZero(length)) return Vector3.UnitX;
                float inv = 1.0f / (float)Math.Sqrt(length);
                return new Vector3(X * inv, Y * inv, Z * inv);
            }
        }

        public float Length() => (float)Math.Sqrt(LengthSquared());
        public float LengthSquared() => (X * X) + (Y * Y) + (Z * Z) + (W * W);

        public void Normalize()
        {
            float length = Length();
            if (length > MathUtil.ZeroTolerance) { float inv = 1.0f / length; X *= inv; Y *= inv; Z *= inv; W *= inv; }
        }

        public void Conjugate() { X = -X; Y = -Y; Z = -Z; }

        public void Invert()
        {
            float lengthSq = LengthSquared();
            if (lengthSq > MathUtil.ZeroTolerance)
            {
                lengthSq = 1.0f / lengthSq;
                X = -X * lengthSq; Y = -Y * lengthSq; Z = -Z * lengthSq; W = W * lengthSq;
            }
        }

        public float[] ToArray() => new[] { X, Y, Z, W };

        public static void Add(ref Quaternion left, ref Quaternion right, out Quaternion result) => result = new Quaternion(left.X + right.X, left.Y + right.Y, left.Z + right.Z, left.W + right.W);
        public static Quaternion Add(Quaternion left, Quaternion right) { Add(ref left, ref right, out var r); return r; }
        public static void Subtract(ref Quaternion left, ref Quaternion right, out Quaternion result) => result = new Quaternion(left.X - right.X, left.Y - right.Y, left.Z - right.Z, left.W - right.W);
        public static Quaternion Subtract(Quaternion left, Quaternion right) { Subtract(ref left, ref right, out var r); return r; }
        public static void Multiply(ref Quaternion value, float scale, out Quaternion result) => result = new Quaternion(value.X * scale, value.Y * scale, value.Z * scale, value.W * scale);
        public static Quaternion Multiply(Quaternion value, float scale) { Multiply(ref value, scale, out var r); return r; }

        /// <summary>The product left * right: rotating by it rotates by right first, then by left.</summary>
        public static void Multiply(ref Quaternion left, ref Quaternion right, out Quaternion result)
        {
            float lx = left.X, ly = left.Y, lz = left.Z, lw = left.W;
            float rx = right.X, ry = right.Y, rz = right.Z, rw = right.W;
            float a = (ly * rz) - (lz * ry);
            float b = (lz * rx) - (lx * rz);
            float c = (lx * ry) - (ly * rx);
            float d = (lx * rx) + (ly * ry) + (lz * rz);
            result = new Quaternion((lx * rw) + (rx * lw) + a, (ly * rw) + (ry * lw) + b, (lz * rw) + (rz * lw) + c, (lw * rw) - d);
        }
        public static Quaternion Multiply(Quaternion left, Quaternion right) { Multiply(ref left, ref right, out var r); return r; }

        public static void Negate(ref Quaternion value, out Quaternion result) => result = new Quaternion(-value.X, -value.Y, -value.Z, -value.W);
        public static Quaternion Negate(Quaternion value) { Negate(ref value, out var r); return r; }

        public static void Conjugate(ref Quaternion value, out Quaternion result) => result = new Quaternion(-value.X, -value.Y, -value.Z, value.W);
        public static Quaternion Conjugate(Quaternion value) { Conjugate(ref value, out var r); return r; }

        public static void Invert(ref Quaternion value, out Quaternion result) { result = value; result.Invert(); }
        public static Quaternion Invert(Quaternion value) { value.Invert(); return value; }

        public static void Normalize(ref Quaternion value, out Quaternion result) { result = value; result.Normalize(); }
        public static Quaternion Normalize(Quaternion value) { value.Normalize(); return value; }

        public static float Dot(Quaternion left, Quaternion right) => (left.X * right.X) + (left.Y * right.Y) + (left.Z * right.Z) + (left.W * right.W);
        public static void Dot(ref Quaternion left, ref Quaternion right, out float result) => result = Dot(left, right);

        public static void Lerp(ref Quaternion start, ref Quaternion end, float amount, out Quaternion result)
        {
            float inverse = 1.0f - amount;
            if (Dot(start, end) >= 0.0f)
                result = new Quaternion((inverse * start.X) + (amount * end.X), (inverse * start.Y) + (amount * end.Y), (inverse * start.Z) + (amount * end.Z), (inverse * start.W) + (amount * end.W));
            else
                result = new Quaternion((inverse * start.X) - (amount * end.X), (inverse * start.Y) - (amount * end.Y), (inverse * start.Z) - (amount * end.Z), (inverse * start.W) - (amount * end.W));
            result.Normalize();
        }
        public static Quaternion Lerp(Quaternion start, Quaternion end, float amount) { Lerp(ref start, ref end, amount, out var r); return r; }

        public static void Slerp(ref Quaternion start, ref Quaternion end, float amount, out Quaternion result)
        {
            float opposite, inverse;
            float dot = Dot(start, end);
            if (Math.Abs(dot) > 1.0f - MathUtil.ZeroTolerance)
            {
                inverse = 1.0f - amount;
                opposite = amount * Math.Sign(dot);
            }
            else
            {
                float acos = (float)Math.Acos(Math.Abs(dot));
                float invSin = (float)(1.0 / Math.Sin(acos));
                inverse = (float)Math.Sin((1.0f - amount) * acos) * invSin;
                opposite = (float)Math.Sin(amount * acos) * invSin * Math.Sign(dot);
            }
            result = new Quaternion((inverse * start.X) + (opposite * end.X), (inverse * start.Y) + (opposite * end.Y), (inverse * start.Z) + (opposite * end.Z), (inverse * start.W) + (opposite * end.W));
        }
        public static Quaternion Slerp(Quaternion start, Quaternion end, float amount) { Slerp(ref start, ref end, amount, out var r); return r; }

        public static void RotationAxis(ref Vector3 axis, float angle, out Quaternion result)
        {
            var normalized = Vector3.Normalize(axis);
            float half = angle * 0.5f;
            float sin = (float)Math.Sin(half), cos = (float)Math.Cos(half);
            result = new Quaternion(normalized.X * sin, normalized.Y * sin, normalized.Z * sin, cos);
        }
        public static Quaternion RotationAxis(Vector3 axis, float angle) { RotationAxis(ref axis, angle, out var r); return r; }

        public static void RotationX(float angle, out Quaternion result) { float h = angle * 0.5f; result = new Quaternion((float)Math.Sin(h), 0.0f, 0.0f, (float)Math.Cos(h)); }
        public static Quaternion RotationX(float angle) { RotationX(angle, out var r); return r; }
        public static void RotationY(float angle, out Quaternion result) { float h = angle * 0.5f; result = new Quaternion(0.0f, (float)Math.Sin(h), 0.0f, (float)Math.Cos(h)); }
        public static Quaternion RotationY(float angle) { RotationY(angle, out var r); return r; }
        public static void RotationZ(float angle, out Quaternion result) { float h = angle * 0.5f; result = new Quaternion(0.0f, 0.0f, (float)Math.Sin(h), (float)Math.Cos(h)); }
        public static Quaternion RotationZ(float angle) { RotationZ(angle, out var r); return r; }

        public static void RotationYawPitchRoll(float yaw, float pitch, float roll, out Quaternion result)
        {
            var halfRoll = roll * 0.5f; var halfPitch = pitch * 0.5f; var halfYaw = yaw * 0.5f;
            float sinRoll = (float)Math.Sin(halfRoll), cosRoll = (float)Math.Cos(halfRoll);
            float sinPitch = (float)Math.Sin(halfPitch), cosPitch = (float)Math.Cos(halfPitch);
            float sinYaw = (float)Math.Sin(halfYaw), cosYaw = (float)Math.Cos(halfYaw);
            result = new Quaternion(
                (cosYaw * sinPitch * cosRoll) + (sinYaw * cosPitch * sinRoll),
                (sinYaw * cosPitch * cosRoll) - (cosYaw * sinPitch * sinRoll),
                (cosYaw * cosPitch * sinRoll) - (sinYaw * sinPitch * cosRoll),
                (cosYaw * cosPitch * cosRoll) + (sinYaw * sinPitch * sinRoll));
        }
        public static Quaternion RotationYawPitchRoll(float yaw, float pitch, float roll) { RotationYawPitchRoll(yaw, pitch, roll, out var r); return r; }

        public static void RotationMatrix(ref Matrix matrix, out Quaternion result)
        {
            float sqrt, half;
            float scale = matrix.M11 + matrix.M22 + matrix.M33;
            if (scale > 0.0f)
            {
                sqrt = (float)Math.Sqrt(scale + 1.0f);
                half = 0.5f / sqrt;
                result = new Quaternion((matrix.M23 - matrix.M32) * half, (matrix.M31 - matrix.M13) * half, (matrix.M12 - matrix.M21) * half, sqrt * 0.5f);
            }
            else if ((matrix.M11 >= matrix.M22) && (matrix.M11 >= matrix.M33))
            {
                sqrt = (float)Math.Sqrt(1.0f + matrix.M11 - matrix.M22 - matrix.M33);
                half = 0.5f / sqrt;
                result = new Quaternion(0.5f * sqrt, (matrix.M12 + matrix.M21) * half, (matrix.M13 + matrix.M31) * half, (matrix.M23 - matrix.M32) * half);
            }
            else if (matrix.M22 > matrix.M33)
            {
                sqrt = (float)Math.Sqrt(1.0f + matrix.M22 - matrix.M11 - matrix.M33);
                half = 0.5f / sqrt;
                result = new Quaternion((matrix.M21 + matrix.M12) * half, 0.5f * sqrt, (matrix.M32 + matrix.M23) * half, (matrix.M31 - matrix.M13) * half);
            }
            else
            {
                sqrt = (float)Math.Sqrt(1.0f + matrix.M33 - matrix.M11 - matrix.M22);
                half = 0.5f / sqrt;
                result = new Quaternion((matrix.M31 + matrix.M13) * half, (matrix.M32 + matrix.M23) * half, 0.5f * sqrt, (matrix.M12 - matrix.M21) * half);
            }
        }
        public static Quaternion RotationMatrix(Matrix matrix) { RotationMatrix(ref matrix, out var r); return r; }

        public static Quaternion operator +(Quaternion left, Quaternion right) => Add(left, right);
        public static Quaternion operator -(Quaternion left, Quaternion right) => Subtract(left, right);
        public static Quaternion operator -(Quaternion value) => Negate(value);
        public static Quaternion operator *(Quaternion left, Quaternion right) => Multiply(left, right);
        public static Quaternion operator *(Quaternion value, float scale) => Multiply(value, scale);
        public static Quaternion operator *(float scale, Quaternion value) => Multiply(value, scale);
        public static bool operator ==(Quaternion left, Quaternion right) => left.Equals(right);
        public static bool operator !=(Quaternion left, Quaternion right) => !left.Equals(right);

        public override string ToString() => string.Format(CultureInfo.CurrentCulture, "X:{0} Y:{1} Z:{2} W:{3}", X, Y, Z, W);
        public string ToString(string format, IFormatProvider formatProvider)
            => format == null ? string.Format(formatProvider, "X:{0} Y:{1} Z:{2} W:{3}", X, Y, Z, W)
                              : string.Format(formatProvider, "X:{0} Y:{1} Z:{2} W:{3}", X.ToString(format, formatProvider), Y.ToString(format, formatProvider), Z.ToString(format, formatProvider), W.ToString(format, formatProvider));
        public override int GetHashCode() { unchecked { var h = X.GetHashCode(); h = (h * 397) ^ Y.GetHashCode(); h = (h * 397) ^ Z.GetHashCode(); return (h * 397) ^ W.GetHashCode(); } }
        public bool Equals(Quaternion other) => MathUtil.NearEqual(other.X, X) && MathUtil.NearEqual(other.Y, Y) && MathUtil.NearEqual(other.Z, Z) && MathUtil.NearEqual(other.W, W);
        public override bool Equals(object value) => value is Quaternion q && Equals(q);
    }
}
