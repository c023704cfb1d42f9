// Stand-in for Stride.Core.Mathematics.Color (the package is served only for net10): a 32-bit RGBA colour, the members callers use.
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
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    public struct Color : IEquatable<Color>
    {
        public static readonly Color Transparent = new Color(0, 0, 0, 0);
        public static readonly Color Black = new Color(0, 0, 0, 255);
        public static readonly Color White = new Color(255, 255, 255, 255);
        public static readonly Color DarkGray = new Color(169, 169, 169, 255);
        public static readonly Color Gray = new Color(128, 128, 128, 255);
        public static readonly Color LightGray = new Color(211, 211, 211, 255);
        public static readonly Color Red = new Color(255, 0, 0, 255);
        public static readonly Color Green = new Color(0, 128, 0, 255);
        public static readonly Color Blue = new Color(0, 0, 255, 255);

        public byte R;
        public byte G;
        public byte B;
        public byte A;

        public Color(byte r, byte g, byte b, byte a) { R = r; G = g; B = b; A = a; }
        public Color(byte r, byte g, byte b) : this(r, g, b, 255) { }
        public Color(float r, float g, float b, float a) { R = ToByte(r); G = ToByte(g); B = ToByte(b); A = ToByte(a); }
        public Color(float r, float g, float b) : this(r, g, b, 1.0f) { }
        public Color(uint rgba) { A = (byte)((rgba >> 24) & 255); B = (byte)((rgba >> 16) & 255); G = (byte)((rgba >> 8) & 255); R = (byte)(rgba & 255); }
        public Color(int rgba) : this((uint)rgba) { }
        public Color(Vector4 color) : this(color.X, color.Y, color.Z, color.W) { }
        public Color(Vector3 color) : this(color.X, color.Y, color.Z, 1.0f) { }

        static byte ToByte(float component) => (byte)MathUtil.Clamp((int)(component * 255.0f), 0, 255);

        public int ToRgba() => R | (G << 8) | (B << 16) | (A << 24);
        public int ToBgra() => B | (G << 8) | (R << 16) | (A << 24);
        public Color4 ToColor4() => new Color4(this);
        public Vector3 ToVector3() => new Vector3(R / 255.0f, G / 255.0f, B / 255.0f);
        public Vector4 ToVector4() => new Vector4(R / 255.0f, G / 255.0f, B / 255.0f, A / 255.0f);
        public byte[] ToArray() => new[] { R, G, B, A };

        public static implicit operator Color4(Color value) => new Color4(value);
        public static explicit operator Vector4(Color value) => value.ToVector4();
        public static explicit operator Color(Vector4 value) => new Color(value);
        public static explicit operator int(Color value) => value.ToRgba();
        public static explicit operator Color(int value) => new Color(value);

        public static bool operator ==(Color left, Color right) => left.Equals(right);
        public static bool operator !=(Color left, Color right) => !left.Equals(right);

        public override string ToString() => string.Format(CultureInfo.CurrentCulture, "R:{0} G:{1} B:{2} A:{3}", R, G, B, A);
        public override int GetHashCode() => ToRgba();
        public bool Equals(Color other) => R == other.R && G == other.G && B == other.B && A == other.A;
        public override bool Equals(object value) => value is Color c && Equals(c);
    }
}
