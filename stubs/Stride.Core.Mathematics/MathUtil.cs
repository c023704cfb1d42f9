// Stand-in for Stride.Core.Mathematics.MathUtil (the package is served only for net10): the scalar helpers callers use.
// Shared source: the Xenko.Core.Mathematics stand-in compiles this file again under its older name (XENKO).
using System;

#if XENKO
namespace Xenko.Core.Mathematics
#else
namespace Stride.Core.Mathematics
#endif
{
    public static class MathUtil
    {
        public const float ZeroTolerance = 1e-6f;
        public const float Pi = (float)Math.PI;
        public const float TwoPi = (float)(2 * Math.PI);
        public const float PiOverTwo = (float)(Math.PI / 2);
        public const float PiOverFour = (float)(Math.PI / 4);

        public static bool NearEqual(float a, float b) => IsZero(a - b) || Math.Abs(a - b) <= ZeroTolerance * Math.Max(Math.Abs(a), Math.Abs(b));
        public static bool IsZero(float a) => Math.Abs(a) < ZeroTolerance;
        public static bool IsOne(float a) => IsZero(a - 1.0f);
        public static bool WithinEpsilon(float a, float b, float epsilon) => Math.Abs(a - b) <= epsilon;

        public static float DegreesToRadians(float degree) => degree * (Pi / 180.0f);
        public static float RadiansToDegrees(float radian) => radian * (180.0f / Pi);
        public static float RevolutionsToRadians(float revolution) => revolution * TwoPi;
        public static float RadiansToRevolutions(float radian) => radian / TwoPi;

        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static double Clamp(double value, double min, double max) => value < min ? min : value > max ? max : value;
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;

        public static float Lerp(float from, float to, float amount) => (1 - amount) * from + amount * to;
        public static double Lerp(double from, double to, double amount) => (1 - amount) * from + amount * to;
        public static byte Lerp(byte from, byte to, float amount) => (byte)Lerp((float)from, (float)to, amount);

        public static float SmoothStep(float amount) => amount <= 0 ? 0 : amount >= 1 ? 1 : amount * amount * (3 - 2 * amount);

        public static float Mod(float value, float modulo) => modulo == 0.0f ? value : value % modulo;
        public static float Mod2PI(float value) => Mod(value, TwoPi);

        public static int Wrap(int value, int min, int max)
        {
            if (min > max) throw new ArgumentException("min must be less than or equal to max", nameof(min));
            var range = max - min + 1;
            if (value < min) value += range * ((min - value) / range + 1);
            return min + (value - min) % range;
        }

        public static float Wrap(float value, float min, float max)
        {
            if (NearEqual(min, max)) return min;
            double mind = min, maxd = max, valued = value;
            var range = maxd - mind;
            return (float)(mind + ((valued - mind) % range + range) % range);
        }
    }
}
