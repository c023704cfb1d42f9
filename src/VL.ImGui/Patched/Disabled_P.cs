using System;
using VL.Core;
using VL.Core.PublicAPI;
using VL.ImGui;

namespace _VL_ImGui_.ImGui.Widgets
{
    /// <summary>
    /// Disabled: the widgets of its region's patch are drawn disabled (ImGui BeginDisabled/EndDisabled) while
    /// Disabled is true: they look dimmed and take no input.
    /// </summary>
    public sealed class Disabled_P : IDisposable
    {
        readonly RegionRunner runner;

        Disabled_P(NodeContext nodeContext) => runner = new RegionRunner(nodeContext);

        public static Disabled_P Create(NodeContext Node_Context) => new Disabled_P(Node_Context);

        public static Disabled_P CreateDefault() => new Disabled_P(NodeContext.CurrentRoot);

        public Disabled_P Update(ICustomRegion Region, Context Context_In, IStyle Style, bool Disabled, out Context Context_Out)
        {
            var context = VL.ImGui.Context.Of(Context_In);
            Style?.Set(context);
            try
            {
                ImGuiNET.ImGui.BeginDisabled(Disabled);
                runner.Run(Region);
                ImGuiNET.ImGui.EndDisabled();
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
