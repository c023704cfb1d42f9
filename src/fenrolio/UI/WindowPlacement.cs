namespace VL.UI.Forms
{
    /// <summary>
    /// Where a tool window opens relative to the main window (PlacementHint); Default keeps the screen origin.
    /// </summary>
    public enum WindowPlacement
    {
        Default,
        CenterOfMainWindow,
        RightOfMainWindow,
    }
}
