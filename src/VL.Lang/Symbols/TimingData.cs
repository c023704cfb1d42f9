using System;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// The time a node (or one fragment of it) took in one frame: the whole interval and how often it ran.
    /// </summary>
    public readonly struct TimingData
    {
        public TimingData(string fragment, TimeSpan interval, int count)
        {
            Fragment = fragment;
            Interval = interval;
            Count = count;
        }

        /// <summary>
        /// Null: the timing of the whole node.
        /// </summary>
        public string Fragment { get; }

        public TimeSpan Interval { get; }

        public int Count { get; }

        public TimeSpan AverageInterval => Count > 1 ? TimeSpan.FromTicks(Interval.Ticks / Count) : Interval;
    }
}
