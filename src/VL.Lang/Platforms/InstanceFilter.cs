namespace VL.Lang.Platforms
{
    /// <summary>
    /// Which instances of a patch a tracing query (timings, values per frame) listens to: the default ones the editor
    /// view shows, or all instances.
    /// </summary>
    public enum InstanceFilter
    {
        Default,
        All,
    }
}
