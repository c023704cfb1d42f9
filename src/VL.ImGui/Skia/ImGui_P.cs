using System;
using System.Diagnostics;
using ImGuiNET;
using VL.Core;
using VL.Core.PublicAPI;
using VL.ImGui;
using VL.ImGui.Skia;
using VL.Lib.Collections;
using VL.Skia;

namespace _VL_ImGui_Skia_.Graphics.Skia.Layer
{
    /// <summary>
    /// ImGui (Layer): a Skia layer that runs an ImGui frame whenever it renders: the patch of its region draws
    /// the widgets (in one window filling the viewport when Fullscreen Window is on), with the style set;
    /// ImGui's draw lists are then drawn on the caller's canvas.
    /// </summary>
    public sealed class ImGui_P : IDisposable
    {
        readonly ImGuiLayer layer;

        ImGui_P(NodeContext nodeContext) => layer = new ImGuiLayer(nodeContext);

        public static ImGui_P Create(NodeContext Node_Context) => new ImGui_P(Node_Context);

        public static ImGui_P CreateDefault() => new ImGui_P(NodeContext.CurrentRoot);

        /// <param name="Docking_Enabled">ImGui's docking of windows into each other.</param>
        /// <param name="Fonts">The fonts, each at its size in units of 100 DIP; the first is the default font (none: ImGui's own).</param>
        /// <param name="Fullscreen_Window">The widgets are drawn in one undecorated window that fills the viewport.</param>
        /// <param name="Multi_Viewports">Windows dragged outside become OS windows: a layer has none, it stays off.</param>
        public ImGui_P Update(ICustomRegion Region, bool Docking_Enabled, Spread<FontConfig> Fonts, bool Fullscreen_Window, IStyle Style,
            bool Multi_Viewports, out ILayer Output)
        {
            layer.Region = Region;
            layer.DockingEnabled = Docking_Enabled;
            layer.FullscreenWindow = Fullscreen_Window;
            layer.Style = Style;
            layer.Fonts = Fonts;
            Output = layer;
            return this;
        }

        public void Dispose() => layer.Dispose();
    }
}
