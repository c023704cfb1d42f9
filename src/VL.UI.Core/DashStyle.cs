namespace VL.Core.Viewer
{
    /// <summary>
    /// How a link's line is dashed (see DrawingResourceManager.GetDashPattern).
    /// </summary>
    public enum DashStyle
    {
        Solid,
        Dash,
        Dot,
        DashDot,
        DashDotDot,
        Custom,
    }
}
