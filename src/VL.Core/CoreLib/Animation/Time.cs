namespace VL.Lib.Animation
{
    /// <summary>
    /// A point in time of a clock, in seconds.
    /// </summary>
    [System.Serializable]
    public struct Time
    {
        public readonly double Seconds;

        public Time(double seconds)
        {
            Seconds = seconds;
        }

        public static implicit operator double(Time time) => time.Seconds;

        public static implicit operator Time(double seconds) => new Time(seconds);

        public override string ToString() => Seconds.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }
}
