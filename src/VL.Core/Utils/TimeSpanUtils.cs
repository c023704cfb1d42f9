using System;

namespace VL.Core
{
    /// <summary>
    /// TimeSpans at tick precision (TimeSpan.FromSeconds/FromMilliseconds round to whole milliseconds on .NET Framework),
    /// and their display in microseconds.
    /// </summary>
    public static class TimeSpanUtils
    {
        public static TimeSpan FromSecondsPrecise(double seconds) => TimeSpan.FromTicks((long)Math.Round(seconds * TimeSpan.TicksPerSecond));

        public static TimeSpan FromMillisecondsPrecise(double milliseconds) => TimeSpan.FromTicks((long)Math.Round(milliseconds * TimeSpan.TicksPerMillisecond));

        /// <summary>
        /// The time span in microseconds, e.g. "1234.5µs" (the editor's timing tooltips).
        /// </summary>
        public static string ToMicroSecondsString(this TimeSpan timeSpan) => (timeSpan.Ticks / 10.0).ToString("0.0", System.Globalization.CultureInfo.InvariantCulture) + "µs";
    }
}
