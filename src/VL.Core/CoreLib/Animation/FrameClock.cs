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
    }
}
