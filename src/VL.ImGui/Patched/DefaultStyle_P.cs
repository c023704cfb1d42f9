using System;
using ImGuiNET;
using VL.Core;
using VL.ImGui;
using _VL_Themes_.Graphics.Themes;

namespace _VL_ImGui_.ImGui.Styling
{
    /// <summary>
    /// DefaultStyle: the ImGui style of a colour theme (window, frame, button, header, text and accent colours);
    /// made again only when the theme changes.
    /// </summary>
    public sealed class DefaultStyle_P : IDisposable
    {
        ColorTheme_R lastTheme;
        IStyle style;

        public static DefaultStyle_P Create(NodeContext Node_Context) => new DefaultStyle_P();

        public static DefaultStyle_P CreateDefault() => new DefaultStyle_P();

        public DefaultStyle_P Update(ColorTheme_R Theme, out IStyle Style)
        {
            if (!ReferenceEquals(Theme, lastTheme) || style is null)
            {
                lastTheme = Theme;
                style = Theme is null ? null : Create(Theme);
            }
            Style = style;
            return this;
        }

        static IStyle Create(ColorTheme_R theme)
        {
            theme.Split(out var clear, out var l3, out var l2, out var l1, out var d1, out var d2, out var d3, out var fixedGray, out var crimson, out var lightBlue, out var green);
            theme.Accent(out var accent, out var accent2, out var accent3, out var accent4, out var accent5, out var accent6);
            // Light tones are the surfaces, dark tones the text: the status bar the panel lays on the third tone
            // (GrayL2) then reads like the rest of the window.
            return new VL.ImGui.Style(null)
                .Color(ImGuiCol.Text, d3)
                .Color(ImGuiCol.TextDisabled, d1)
                .Color(ImGuiCol.WindowBg, l3)
                .Color(ImGuiCol.ChildBg, clear)
                .Color(ImGuiCol.PopupBg, l3)
                .Color(ImGuiCol.Border, l1)
                .Color(ImGuiCol.BorderShadow, clear)
                .Color(ImGuiCol.FrameBg, l2)
                .Color(ImGuiCol.FrameBgHovered, l1)
                .Color(ImGuiCol.FrameBgActive, l1)
                .Color(ImGuiCol.Button, l2)
                .Color(ImGuiCol.ButtonHovered, l1)
                .Color(ImGuiCol.ButtonActive, accent)
                .Color(ImGuiCol.Header, l2)
                .Color(ImGuiCol.HeaderHovered, l1)
                .Color(ImGuiCol.HeaderActive, accent)
                .Color(ImGuiCol.CheckMark, accent)
                .Color(ImGuiCol.SliderGrab, d1)
                .Color(ImGuiCol.SliderGrabActive, accent)
                .Color(ImGuiCol.TextSelectedBg, accent5)
                .Color(ImGuiCol.PlotLines, d2)
                .Color(ImGuiCol.PlotHistogram, d2);
        }

        public void Dispose()
        {
        }
    }
}
