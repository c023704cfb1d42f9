/*
 * Runs a region's patch with ImGui's item width pushed to Width and pops it afterwards. It takes
 * no style, and the context found from Context_In is passed on as the output.
 */
using System;
using VL.Core;
using VL.Core.PublicAPI;
using VL.ImGui;

namespace _VL_ImGui_.ImGui.Commands
{
    /// <summary>
    /// SetItemWidth: the widgets of its region's patch are drawn with that item width (ImGui PushItemWidth/PopItemWidth).
    /// </summary>
    public sealed class SetItemWidth_P : IDisposable
    {
        readonly RegionRunner runner;

        SetItemWidth_P(NodeContext nodeContext) => runner = new RegionRunner(nodeContext);

        public static SetItemWidth_P Create(NodeContext Node_Context) => new SetItemWidth_P(Node_Context);

        public static SetItemWidth_P CreateDefault() => new SetItemWidth_P(NodeContext.CurrentRoot);

        public SetItemWidth_P Update(Context Context_In, ICustomRegion Region, float Width, out Context Context_Out)
        {
            var context = VL.ImGui.Context.Of(Context_In);
            // Width is converted with ToImGui before the push. The push sits outside try, so the
            // pop in finally only runs once the push has happened.
            ImGuiNET.ImGui.PushItemWidth(Width.ToImGui());
            try
            {
                runner.Run(Region);
            }
            finally
            {
                // Popping in finally keeps ImGui's item-width stack balanced even when the region
                // patch throws.
                ImGuiNET.ImGui.PopItemWidth();
            }
            Context_Out = context;
            return this;
        }

        public void Dispose() => runner.Dispose();
    }
}
