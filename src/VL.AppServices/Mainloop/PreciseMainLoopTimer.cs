using System;
using System.Diagnostics;
using System.Threading;

namespace VL.AppServices.Mainloop
{
    /// <summary>
    /// Ticks close to the interval: sleeps until shortly before the tick is due, then spins for the rest
    /// (costs a little CPU; the editor's "high precision timer" setting).
    /// </summary>
    public sealed class PreciseMainLoopTimer : ThreadedMainLoopTimer
    {
        public PreciseMainLoopTimer(SynchronizationContext context) : base(context)
        {
        }

        /// <summary>
        /// The part of each wait that is spun instead of slept (Thread.Sleep may wake a few milliseconds late).
        /// </summary>
        public TimeSpan WaitAccuracy { get; set; } = TimeSpan.FromTicks(2 * TimeSpan.TicksPerMillisecond);

        protected override void WaitUntil(Stopwatch stopwatch, TimeSpan time)
        {
            var sleep = time - stopwatch.Elapsed - WaitAccuracy;
            if (sleep > TimeSpan.Zero)
                Thread.Sleep(sleep);
            while (stopwatch.Elapsed < time)
                Thread.SpinWait(20);
        }
    }
}
