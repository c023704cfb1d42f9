namespace VL.ImGui.Widgets
{
    /// <summary>When a Skia layer inside an ImGui window gets the mouse and keyboard events.</summary>
    public enum EventFilter
    {
        ItemHasFocus,
        ItemIsHovered,
        AllEvents,
        NoEvents
    }
}
