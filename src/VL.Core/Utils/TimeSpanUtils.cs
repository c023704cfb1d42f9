using System;

namespace VL.Core
{
    /// <summary>
    /// TimeSpans at tick precision (TimeSpan.FromSeconds/FromMilliseconds round to whole milliseconds on .NET Framework).
    /// </summary>
    public static class TimeSpanUtils
    {
        public static TimeSpan FromSecondsPrecise(double seconds) => TimeSpan.FromTicks((long)Math.Round(seconds * TimeSpan.TicksPerSecond));

        public static TimeSpan FromMillisecondsPrecise(double milliseconds) => TimeSpan.FromTicks((long)Math.Round(milliseconds * TimeSpan.TicksPerMillisecond));
    }
}
