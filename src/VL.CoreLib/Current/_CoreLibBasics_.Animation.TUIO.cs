namespace _CoreLibBasics_.Animation
{
    // Current-generation animation operations (out-form).
    public static partial class _Operations_
    {
        /// <summary>The time of the current frame (the frame clock).</summary>
        public static void CurrentFrameTime(out VL.Lib.Animation.Time Time) => Time = VL.Lib.Animation.Clocks.FrameClock.Time;
    }
}

namespace _CoreLibBasics_.Animation.Time
{
    public static partial class _Operations_
    {
        public static void Seconds(VL.Lib.Animation.Time Input, out double Seconds) => Seconds = Input.Seconds;
    }
}
