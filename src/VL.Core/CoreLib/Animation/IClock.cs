namespace VL.Lib.Animation
{
    /// <summary>
    /// A clock: tells the current time.
    /// </summary>
    public interface IClock
    {
        Time Time { get; }
    }
}
