using System;

namespace VL.Core
{
    /// <summary>
    /// How Map treats input outside the input range: Float extrapolates, Clamp stops at the output bounds, Wrap
    /// starts over at the other end, Mirror runs back.
    /// </summary>
    public enum MapMode
    {
        Float,
        Clamp,
        Wrap,
        Mirror,
    }

    /// <summary>
    /// Number helpers of the value editors.
    /// </summary>
    public static class VLMath
    {
        public static long Clamp(long value, long min, long max) => value < min ? min : value > max ? max : value;
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static double Clamp(double value, double min, double max) => value < min ? min : value > max ? max : value;

        /// <summary>
        /// Maps x from [inMin, inMax] to [outMin, outMax].
        /// </summary>
        public static float Map(float x, float inMin, float inMax, float outMin, float outMax, MapMode mode)
        {
            var range = inMax - inMin;
            var t = range == 0 ? 0 : (x - inMin) / range;
            switch (mode)
            {
                case MapMode.Clamp:
                    t = Clamp(t, 0f, 1f);
                    break;
                case MapMode.Wrap:
                    t -= (float)Math.Floor(t);
                    break;
                case MapMode.Mirror:
                    t = Math.Abs(t) % 2f;
                    if (t > 1f)
                        t = 2f - t;
                    break;
            }
            return outMin + t * (outMax - outMin);
        }
    }
}
