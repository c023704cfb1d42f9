namespace VL.Lib.Animation
{
    /// <summary>
    /// A clock that advances once per frame of the main loop; TimeDifference is the time since the
    /// previous frame in seconds.
    /// </summary>
    public interface IFrameClock : IClock
    {
        double TimeDifference { get; }
    }
}
