namespace VL.ImGui
{
    /// <summary>
    /// Where the primitive nodes draw: the current window (positions relative to the window), the foreground or
    /// background of the display (absolute positions), or the current window at the cursor (relative to it).
    /// </summary>
    public enum DrawList
    {
        Window,
        Foreground,
        Background,
        AtCursor,
    }
}
