using System.Diagnostics;

namespace VL.Lib.Animation
{
    /// <summary>
    /// The shared clocks: the frame clock of the main loop and a real-time clock.
    /// </summary>
    public static class Clocks
    {
        sealed class StopwatchClock : IClock
        {
            readonly Stopwatch stopwatch = Stopwatch.StartNew();

            public Time Time => new Time(stopwatch.Elapsed.TotalSeconds);
        }

        /// <summary>
        /// The frame clock the main loop advances.
        /// </summary>
        public static readonly FrameClock FrameClock = new FrameClock();

        /// <summary>
        /// A clock that runs in real time from the start of the program.
        /// </summary>
        public static readonly IClock RealTimeClock = new StopwatchClock();

        public static IClock DefaultClock => VL.Lib.Animation.FrameClock.Current;

        public static double Seconds(IClock clock) => clock.Time.Seconds;
    }
}
