// Stand-in for ImGui 1.90's ImGui.BeginChild(string, Vector2, ImGuiChildFlags, ImGuiWindowFlags), missing in the
// served ImGui.NET 1.89.1: maps the child flags onto 1.89's BeginChild(id, size, border, window flags):
// Border -> border, AlwaysUseWindowPadding -> the 1.89 window flag of that name, auto resize -> AlwaysAutoResize,
// FrameStyle -> the frame colours/padding/rounding for this child.
using System.Numerics;

namespace ImGuiNET
{
    public static class ImGuiFills
    {
        extension(ImGui)
        {
            public static bool BeginChild(string str_id, Vector2 size, ImGuiChildFlags child_flags, ImGuiWindowFlags window_flags)
            {
                if ((child_flags & ImGuiChildFlags.AlwaysUseWindowPadding) != 0)
                    window_flags |= ImGuiWindowFlags.AlwaysUseWindowPadding;
                if ((child_flags & (ImGuiChildFlags.AutoResizeX | ImGuiChildFlags.AutoResizeY | ImGuiChildFlags.AlwaysAutoResize)) != 0)
                    window_flags |= ImGuiWindowFlags.AlwaysAutoResize;
                var border = (child_flags & ImGuiChildFlags.Border) != 0;
                if ((child_flags & ImGuiChildFlags.FrameStyle) != 0)
                {
                    var style = ImGui.GetStyle();
                    ImGui.PushStyleColor(ImGuiCol.ChildBg, style.Colors[(int)ImGuiCol.FrameBg]);
                    ImGui.PushStyleVar(ImGuiStyleVar.ChildRounding, style.FrameRounding);
                    ImGui.PushStyleVar(ImGuiStyleVar.ChildBorderSize, style.FrameBorderSize);
                    ImGui.PushStyleVar(ImGuiStyleVar.WindowPadding, style.FramePadding);
                    var visible = ImGui.BeginChild(str_id, size, border || style.FrameBorderSize > 0, window_flags | ImGuiWindowFlags.AlwaysUseWindowPadding);
                    ImGui.PopStyleVar(3);
                    ImGui.PopStyleColor();
                    return visible;
                }
                return ImGui.BeginChild(str_id, size, border, window_flags);
            }
        }
    }
}
