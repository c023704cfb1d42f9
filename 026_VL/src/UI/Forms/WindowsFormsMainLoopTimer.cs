using System;
using System.Diagnostics;
using System.Windows.Forms;
using VL.Core;
using Timer = System.Windows.Forms.Timer;

namespace VL.UI.Forms
{
    class WindowsFormsMainLoopTimer : IMainLoopTimer
    {
        readonly Timer timer;
        // Time since the timer was made: what each tick hands on (RuntimeHost's frame time).
        readonly Stopwatch stopwatch = Stopwatch.StartNew();
        TimeSpan FInterval;

        public WindowsFormsMainLoopTimer()
        {
            timer = new Timer();
            // FInterval starts at zero, so this value always differs and reaches the window timer.
            Interval = TimeSpanUtils.FromSecondsPrecise(1.0 / 30);
            timer.Tick += (s, e) => Tick?.Invoke(this, stopwatch.Elapsed);
        }


        public TimeSpan WaitAccuracy { get; set; } = TimeSpanUtils.FromMillisecondsPrecise(2);

        public event EventHandler<TimeSpan>? Tick;

        // The window timer never ticks twice to catch up (FillGaps); in Manual mode the runtime stops it and steps.
        public TimerMode Mode { get; set; }

        public void Start() => timer.Start();

        public void Stop() => timer.Stop();

        public void Step() => Tick?.Invoke(this, stopwatch.Elapsed);

        /// <summary>
        /// Rounds up so a tick never comes sooner than asked: 1/30 s is 33.33 ms and becomes 34 ms.
        /// </summary>
        static int ToMilliseconds(TimeSpan interval) => (int)Math.Ceiling(interval.TotalMilliseconds);

        public void Dispose()
        {
            timer.Dispose();
        }

        public TimeSpan Interval
        {
            get => FInterval;
            set
            {
                // Only a changed value is passed on to the window timer.
                if (value != FInterval)
                {
                    FInterval = value;
                    timer.Interval = ToMilliseconds(value);
                }
            }
        }

        public bool IsRunning => timer.Enabled;
    }
}
