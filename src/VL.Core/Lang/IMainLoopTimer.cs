using System;

namespace VL.Core
{
    /// <summary>
    /// The clock that drives a program's frames: each Tick is one frame and carries the time since the
    /// timer started. In Manual mode it only ticks when Step is called.
    /// </summary>
    public interface IMainLoopTimer : IDisposable
    {
        event EventHandler<TimeSpan> Tick;

        TimerMode Mode { get; set; }

        TimeSpan Interval { get; set; }

        bool IsRunning { get; }

        void Start();

        void Stop();

        /// <summary>
        /// One tick now (used in Manual mode).
        /// </summary>
        void Step();
    }

    public enum TimerMode
    {
        /// <summary>
        /// Ticks at the interval; a late tick does not cause extra ticks to catch up.
        /// </summary>
        FillGaps,

        /// <summary>
        /// Ticks only on Step.
        /// </summary>
        Manual
    }
}
