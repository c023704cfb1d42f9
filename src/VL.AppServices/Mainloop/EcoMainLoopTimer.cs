using System;
using System.Diagnostics;
using System.Threading;

namespace VL.AppServices.Mainloop
{
    /// <summary>
    /// Ticks by sleeping until the tick is due (a tick may come a few milliseconds late; spends no CPU waiting).
    /// </summary>
    public sealed class EcoMainLoopTimer : ThreadedMainLoopTimer
    {
        public EcoMainLoopTimer(SynchronizationContext context) : base(context)
        {
        }

        protected override void WaitUntil(Stopwatch stopwatch, TimeSpan time)
        {
            var sleep = time - stopwatch.Elapsed;
            if (sleep > TimeSpan.Zero)
                Thread.Sleep(sleep);
        }
    }
}
