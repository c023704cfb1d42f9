using System;
using System.Diagnostics;
using System.Threading;
using VL.Core;

namespace VL.AppServices.Mainloop
{
    /// <summary>
    /// A main loop timer whose own background thread waits for each interval and hands the tick to the given
    /// synchronization context (the runtime's thread). A late tick does not cause extra ticks to catch up
    /// (TimerMode.FillGaps), and a tick is only posted when the previous one has run. Step ticks at once on the
    /// calling thread (TimerMode.Manual, where the runtime has stopped the timer).
    /// </summary>
    public abstract class ThreadedMainLoopTimer : IMainLoopTimer
    {
        readonly SynchronizationContext context;
        readonly Stopwatch stopwatch = Stopwatch.StartNew();
        object run;
        int tickPending;

        protected ThreadedMainLoopTimer(SynchronizationContext context)
        {
            this.context = context ?? new SynchronizationContext();
        }

        public event EventHandler<TimeSpan> Tick;

        public TimerMode Mode { get; set; }

        public TimeSpan Interval { get; set; } = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);

        public bool IsRunning => run != null;

        /// <summary>
        /// How the thread waits until the given time (stopwatch time) has come.
        /// </summary>
        protected abstract void WaitUntil(Stopwatch stopwatch, TimeSpan time);

        public void Start()
        {
            if (run != null)
                return;
            var thisRun = new object();
            run = thisRun;
            var thread = new Thread(() => Loop(thisRun)) { IsBackground = true, Name = GetType().Name };
            thread.Start();
        }

        public void Stop() => run = null;

        public void Step() => Tick?.Invoke(this, stopwatch.Elapsed);

        void Loop(object thisRun)
        {
            var next = stopwatch.Elapsed + Interval;
            while (run == thisRun)
            {
                WaitUntil(stopwatch, next);
                if (run != thisRun)
                    break;

                next += Interval;
                if (next < stopwatch.Elapsed)
                    next = stopwatch.Elapsed + Interval;

                if (Interlocked.CompareExchange(ref tickPending, 1, 0) == 0)
                {
                    context.Post(_ =>
                    {
                        tickPending = 0;
                        if (run == thisRun)
                            Tick?.Invoke(this, stopwatch.Elapsed);
                    }, null);
                }
            }
        }

        public void Dispose() => Stop();
    }
}
