// Stand-in for Stride.Core.Mathematics.Color4 (the package is served only for net10): the members callers use.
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
    public struct Color4 : IEquatable<Color4>, IFormattable
    {
        public static readonly Color4 Black = new Color4(0.0f, 0.0f, 0.0f, 1.0f);
        public static readonly Color4 White = new Color4(1.0f, 1.0f, 1.0f, 1.0f);

        public float R;
        public float G;
        public float B;
        public float A;

        public Color4(float value) { R = G = B = A = value; }
        public Color4(float red, float green, float blue, float alpha = 1.0f) { R = red; G = green; B = blue; A = alpha; }
        public Color4(Vector4 value) { R = value.X; G = value.Y; B = value.Z; A = value.W; }
        public Color4(Vector3 value, float alpha = 1.0f) { R = value.X; G = value.Y; B = value.Z; A = alpha; }
        public Color4(uint rgba)
        {
            A = ((rgba >> 24) & 255) / 255.0f;
            B = ((rgba >> 16) & 255) / 255.0f;
            G = ((rgba >> 8) & 255) / 255.0f;
            R = (rgba & 255) / 255.0f;
        }
        public Color4(int rgba) : this((uint)rgba) { }
        public Color4(float[] values)
        {
            if (values == null) throw new ArgumentNullException(nameof(values));
            if (values.Length != 4) throw new ArgumentOutOfRangeException(nameof(values), "There must be four and only four input values for Color4.");
            R = values[0]; G = values[1]; B = values[2]; A = values[3];
        }
        public Color4(Color color) { R = color.R / 255.0f; G = color.G / 255.0f; B = color.B / 255.0f; A = color.A / 255.0f; }

        public float this[int index]
        {
            get { switch (index) { case 0: return R; case 1: return G; case 2: return B; case 3: return A; } throw new ArgumentOutOfRangeException(nameof(index)); }
            set { switch (index) { case 0: R = value; break; case 1: G = value; break; case 2: B = value; break; case 3: A = value; break; default: throw new ArgumentOutOfRangeException(nameof(index)); } }
        }

        public int ToBgra()
        {
            uint a = (uint)(MathUtil.Clamp(A, 0f, 1f) * 255.0f) & 255;
            uint r = (uint)(MathUtil.Clamp(R, 0f, 1f) * 255.0f) & 255;
            uint g = (uint)(MathUtil.Clamp(G, 0f, 1f) * 255.0f) & 255;
            uint b = (uint)(MathUtil.Clamp(B, 0f, 1f) * 255.0f) & 255;
            return (int)(b | (g << 8) | (r << 16) | (a << 24));
        }

        public int ToRgba()
        {
            uint a = (uint)(MathUtil.Clamp(A, 0f, 1f) * 255.0f) & 255;
            uint r = (uint)(MathUtil.Clamp(R, 0f, 1f) * 255.0f) & 255;
            uint g = (uint)(MathUtil.Clamp(G, 0f, 1f) * 255.0f) & 255;
            uint b = (uint)(MathUtil.Clamp(B, 0f, 1f) * 255.0f) & 255;
            return (int)(r | (g << 8) | (b << 16) | (a << 24));
        }

        public Vector3 ToVector3() => new Vector3(R, G, B);
        public Vector4 ToVector4() => new Vector4(R, G, B, A);
        public float[] ToArray() => new[] { R, G, B, A };

        public static void Add(ref Color4 left, ref Color4 right, out Color4 result) => result = new Color4(left.R + right.R, left.G + right.G, left.B + right.B, left.A + right.A);
        public static Color4 Add(Color4 left, Color4 right) => left + right;
        public static void Subtract(ref Color4 left, ref Color4 right, out Color4 result) => result = new Color4(left.R - right.R, left.G - right.G, left.B - right.B, left.A - right.A);
        public static Color4 Subtract(Color4 left, Color4 right) => left - right;
        public static void Modulate(ref Color4 left, ref Color4 right, out Color4 result) => result = new Color4(left.R * right.R, left.G * right.G, left.B * right.B, left.A * right.A);
        public static Color4 Modulate(Color4 left, Color4 right) => left * right;
        public static void Scale(ref Color4 value, float scale, out Color4 result) => result = new Color4(value.R * scale, value.G * scale, value.B * scale, value.A * scale);
        public static Color4 Scale(Color4 value, float scale) => value * scale;
        /// <summary>The inverse colour: 1 - each component, alpha included.</summary>
        public static void Negate(ref Color4 value, out Color4 result) => result = new Color4(1.0f - value.R, 1.0f - value.G, 1.0f - value.B, 1.0f - value.A);
        public static Color4 Negate(Color4 value) { Negate(ref value, out var r); return r; }

        public static void Clamp(ref Color4 value, ref Color4 min, ref Color4 max, out Color4 result)
            => result = new Color4(MathUtil.Clamp(value.R, min.R, max.R), MathUtil.Clamp(value.G, min.G, max.G), MathUtil.Clamp(value.B, min.B, max.B), MathUtil.Clamp(value.A, min.A, max.A));
        public static Color4 Clamp(Color4 value, Color4 min, Color4 max) { Clamp(ref value, ref min, ref max, out var r); return r; }

        public static void Lerp(ref Color4 start, ref Color4 end, float amount, out Color4 result)
            => result = new Color4(MathUtil.Lerp(start.R, end.R, amount), MathUtil.Lerp(start.G, end.G, amount), MathUtil.Lerp(start.B, end.B, amount), MathUtil.Lerp(start.A, end.A, amount));
        public static Color4 Lerp(Color4 start, Color4 end, float amount) { Lerp(ref start, ref end, amount, out var r); return r; }

        public static void Max(ref Color4 left, ref Color4 right, out Color4 result) => result = new Color4(Math.Max(left.R, right.R), Math.Max(left.G, right.G), Math.Max(left.B, right.B), Math.Max(left.A, right.A));
        public static Color4 Max(Color4 left, Color4 right) { Max(ref left, ref right, out var r); return r; }
        public static void Min(ref Color4 left, ref Color4 right, out Color4 result) => result = new Color4(Math.Min(left.R, right.R), Math.Min(left.G, right.G), Math.Min(left.B, right.B), Math.Min(left.A, right.A));
        public static Color4 Min(Color4 left, Color4 right) { Min(ref left, ref right, out var r); return r; }

        public static Color4 Premultiply(Color4 value) => new Color4(value.R * value.A, value.G * value.A, value.B * value.A, value.A);
        public static void Premultiply(ref Color4 value, out Color4 result) => result = Premultiply(value);

        public static Color4 operator +(Color4 left, Color4 right) => new Color4(left.R + right.R, left.G + right.G, left.B + right.B, left.A + right.A);
        public static Color4 operator +(Color4 value) => value;
        public static Color4 operator -(Color4 left, Color4 right) => new Color4(left.R - right.R, left.G - right.G, left.B - right.B, left.A - right.A);
        public static Color4 operator -(Color4 value) => new Color4(-value.R, -value.G, -value.B, -value.A);
        public static Color4 operator *(float scale, Color4 value) => value * scale;
        public static Color4 operator *(Color4 value, float scale) => new Color4(value.R * scale, value.G * scale, value.B * scale, value.A * scale);
        public static Color4 operator *(Color4 left, Color4 right) => new Color4(left.R * right.R, left.G * right.G, left.B * right.B, left.A * right.A);
        public static bool operator ==(Color4 left, Color4 right) => left.Equals(right);
        public static bool operator !=(Color4 left, Color4 right) => !left.Equals(right);

        public static explicit operator Vector3(Color4 value) => new Vector3(value.R, value.G, value.B);
        public static explicit operator Vector4(Color4 value) => new Vector4(value.R, value.G, value.B, value.A);
        public static explicit operator Color4(Vector3 value) => new Color4(value.X, value.Y, value.Z, 1.0f);
        public static explicit operator Color4(Vector4 value) => new Color4(value.X, value.Y, value.Z, value.W);
        public static explicit operator Color(Color4 value) => new Color(value.R, value.G, value.B, value.A);
        public static explicit operator int(Color4 value) => value.ToRgba();
        public static explicit operator Color4(int value) => new Color4(value);

        public override string ToString() => string.Format(CultureInfo.CurrentCulture, "R:{0} G:{1} B:{2} A:{3}", R, G, B, A);
        public string ToString(string format, IFormatProvider formatProvider)
            => format == null ? string.Format(formatProvider, "R:{0} G:{1} B:{2} A:{3}", R, G, B, A)
                              : string.Format(formatProvider, "R:{0} G:{1} B:{2} A:{3}", R.ToString(format, formatProvider), G.ToString(format, formatProvider), B.ToString(format, formatProvider), A.ToString(format, formatProvider));
        public override int GetHashCode() { unchecked { var h = R.GetHashCode(); h = (h * 397) ^ G.GetHashCode(); h = (h * 397) ^ B.GetHashCode(); return (h * 397) ^ A.GetHashCode(); } }
        public bool Equals(Color4 other) => R == other.R && G == other.G && B == other.B && A == other.A;
        public override bool Equals(object value) => value is Color4 c && Equals(c);
    }
}
