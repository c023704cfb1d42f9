namespace VL.AppServices.Hotswap
{
    /// <summary>
    /// What happens to a single instance when the app stops: disposed and forgotten, only
    /// forgotten, or kept.
    /// </summary>
    public enum SingleInstanceBehaviorOnStop
    {
        Dispose,
        Clear,
        Keep,
    }
}
