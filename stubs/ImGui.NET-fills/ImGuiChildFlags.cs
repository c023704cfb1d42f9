// Stand-in for ImGui 1.90's ImGuiChildFlags (ImGui.NET 1.90+); the served ImGui.NET 1.89.1 lacks it.
// Values as in ImGui 1.90; ImGui.BeginChild (ImGui.BeginChild.cs) maps them onto 1.89's BeginChild.
namespace ImGuiNET
{
    [System.Flags]
    public enum ImGuiChildFlags
    {
        None = 0,
        Border = 1 << 0,
        AlwaysUseWindowPadding = 1 << 1,
        ResizeX = 1 << 2,
        ResizeY = 1 << 3,
        AutoResizeX = 1 << 4,
        AutoResizeY = 1 << 5,
        AlwaysAutoResize = 1 << 6,
        FrameStyle = 1 << 7,
    }
}
