namespace VL.ImGui
{
    /// <summary>
    /// A font for the ImGui layer's font list. The callers pass the empty list: the context uses ImGui's
    /// default font.
    /// </summary>
    public sealed class FontConfig
    {
    }
}
