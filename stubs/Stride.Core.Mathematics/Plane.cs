// Stand-in for Stride.Core.Mathematics.Plane (the package is served only for net10): the members callers use.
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
    /// <summary>A plane a*x + b*y + c*z + d = 0: Normal (a, b, c) and D.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct Plane : IEquatable<Plane>
    {
        public Vector3 Normal;
        public float D;

        public Plane(float value) { Normal = new Vector3(value); D = value; }
        public Plane(float a, float b, float c, float d) { Normal = new Vector3(a, b, c); D = d; }
        public Plane(Vector3 value, float d) { Normal = value; D = d; }
        public Plane(Vector3 point, Vector3 normal) { Normal = normal; D = -Vector3.Dot(normal, point); }

        public void Normalize()
        {
            float magnitude = 1.0f / Normal.Length();
            Normal *= magnitude;
            D *= magnitude;
        }

        public static bool operator ==(Plane left, Plane right) => left.Equals(right);
        public static bool operator !=(Plane left, Plane right) => !left.Equals(right);

        public override string ToString() => string.Format(CultureInfo.CurrentCulture, "A:{0} B:{1} C:{2} D:{3}", Normal.X, Normal.Y, Normal.Z, D);
        public override int GetHashCode() { unchecked { return (Normal.GetHashCode() * 397) ^ D.GetHashCode(); } }
        public bool Equals(Plane other) => Normal == other.Normal && MathUtil.NearEqual(D, other.D);
        public override bool Equals(object value) => value is Plane p && Equals(p);
    }
}
