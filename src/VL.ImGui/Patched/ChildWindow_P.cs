/*
 * Runs a patch region inside an ImGui child window: Update sets the style, opens the child, runs
 * the region only while ImGui reports the child visible, closes the child and resets the style.
 * The RegionRunner is created once per instance and disposed with it.
 */
using System;
using ImGuiNET;
using VL.Core;
using VL.Core.PublicAPI;
using VL.ImGui;
using Vector2 = Stride.Core.Mathematics.Vector2;

namespace _VL_ImGui_.ImGui.Widgets
{
    /// <summary>
    /// ChildWindow: a child window (ImGui BeginChild/EndChild) whose content is the patch of its region; the
    /// region runs only while the child is visible.
    /// </summary>
    public sealed class ChildWindow_P : IDisposable
    {
        readonly RegionRunner runner;
        /// <summary>
        /// One id per instance, appended after "##" below, so ImGui tells apart two children with
        /// the same label while it shows only the label.
        /// </summary>
        readonly int id = Context.NewWidgetId();

        ChildWindow_P(NodeContext nodeContext) => runner = new RegionRunner(nodeContext);

        public static ChildWindow_P Create(NodeContext Node_Context) => new ChildWindow_P(Node_Context);

        public static ChildWindow_P CreateDefault() => new ChildWindow_P(NodeContext.CurrentRoot);

        public ChildWindow_P Update(Context Context_In, ICustomRegion Region, string Label, Vector2 Size, ImGuiChildFlags Child_Flags,
            ImGuiWindowFlags Flags, IStyle Style, out Context Context_Out, out bool Visible)
        {
            var context = VL.ImGui.Context.Of(Context_In);
            Style?.Set(context);
            try
            {
                Visible = ImGuiNET.ImGui.BeginChild((Label ?? "") + "##" + id, Size.ToImGui(), Child_Flags, Flags);
                if (Visible)
                    runner.Run(Region);
                // EndChild follows BeginChild even when it returned false, as ImGui requires for
                // child windows.
                ImGuiNET.ImGui.EndChild();
            }
            finally
            {
                Style?.Reset(context);
            }
            Context_Out = context;
            return this;
        }

        public void Dispose() => runner.Dispose();
    }
}
