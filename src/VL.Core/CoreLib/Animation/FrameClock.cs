using System;

namespace VL.Lib.Animation
{
    /// <summary>
    /// The frame clock the main loop sets once per frame (SetFrameTime with the time since start).
    /// </summary>
    public class FrameClock : IFrameClock
    {
        Time time;
        double timeDifference;
        bool started;

        public Time Time => time;

        public double TimeDifference => timeDifference;

        public void SetFrameTime(Time frameTime)
        {
            timeDifference = started ? frameTime.Seconds - time.Seconds : 0;
            time = frameTime;
            started = true;
        }

        public void SetFrameTime(TimeSpan timeSinceStart) => SetFrameTime(new Time(timeSinceStart.TotalSeconds));

        /// <summary>
        /// The time between two frames the main loop aims at, in seconds (default 1/30 s).
        /// </summary>
        public double DesiredTimeDifference { get; set; } = 1.0 / 30.0;

        /// <summary>
        /// Raised by the main loop once a frame's update is done.
        /// </summary>
        public event EventHandler FrameFinished;

        public void NotifyFrameFinished() => FrameFinished?.Invoke(this, EventArgs.Empty);

        [ThreadStatic]
        static FrameClock current;

        /// <summary>
        /// The frame clock of the program running on this thread (the global one when none runs).
        /// </summary>
        public static FrameClock Current => current ?? Clocks.FrameClock;

        /// <summary>
        /// Makes this the current frame clock on this thread until the result is disposed.
        /// </summary>
        public IDisposable SetCurrentFrameClock()
        {
            var previous = current;
            current = this;
            return System.Reactive.Disposables.Disposable.Create(() => current = previous);
        }

        /// <summary>
        /// The main loop timer that advances this clock.
        /// </summary>
        public VL.Core.IMainLoopTimer MainLoopTimer { get; private set; }

        public void SetCurrentMainloopTimer(VL.Core.IMainLoopTimer timer) => MainLoopTimer = timer;
    }
}
