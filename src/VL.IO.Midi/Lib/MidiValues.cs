using System;

namespace VL.Lib.IO.Midi
{
    /// <summary>
    /// Conversions between a MIDI data value (0..max) and the value of a bound channel: floating point
    /// channels take the value normalized to 0..1, integer channels the raw value, boolean channels
    /// "above zero".
    /// </summary>
    public static class MidiValues
    {
        public static bool SupportsType(Type type) =>
            type == typeof(float) || type == typeof(double) || type == typeof(int) || type == typeof(bool);

        public static object ToChannelValue(Type type, int value, int max)
        {
            if (type == typeof(float))
                return (float)value / max;
            if (type == typeof(double))
                return (double)value / max;
            if (type == typeof(bool))
                return value > 0;
            return value;
        }

        public static int FromChannelValue(object value, int max)
        {
            switch (value)
            {
                case float f: return Clamp((int)Math.Round(f * max), max);
                case double d: return Clamp((int)Math.Round(d * max), max);
                case bool b: return b ? max : 0;
                case int i: return Clamp(i, max);
                default: return 0;
            }
        }

        static int Clamp(int v, int max) => v < 0 ? 0 : v > max ? max : v;
    }
}
