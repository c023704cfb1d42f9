/*
 * Runs a region's patch as one ImGui group. The style is set, BeginGroup opens, the region runner
 * updates the patch, EndGroup closes, and the style is reset whether or not the patch throws. The
 * context found from Context_In is passed on as the output.
 */
using System;
using VL.Core;
using VL.Core.PublicAPI;
using VL.ImGui;

namespace _VL_ImGui_.ImGui.Widgets
{
    /// <summary>
    /// Group: the widgets of its region's patch form one item (ImGui BeginGroup/EndGroup), drawn with the style.
    /// </summary>
    public sealed class Group_P : IDisposable
    {
        readonly RegionRunner runner;

        Group_P(NodeContext nodeContext) => runner = new RegionRunner(nodeContext);

        public static Group_P Create(NodeContext Node_Context) => new Group_P(Node_Context);

        public static Group_P CreateDefault() => new Group_P(NodeContext.CurrentRoot);

        public Group_P Update(Context Context_In, IStyle Style, ICustomRegion Region, out Context Context_Out)
        {
            var context = VL.ImGui.Context.Of(Context_In);
            // With a null Style nothing is set here or reset below.
            Style?.Set(context);
            try
            {
                ImGuiNET.ImGui.BeginGroup();
                runner.Run(Region);
                ImGuiNET.ImGui.EndGroup();
            }
            finally
            {
                // Reset sits in finally so it always pairs with the Set above, keeping the style
                // stacks balanced even when Run throws.
                Style?.Reset(context);
            }
            Context_Out = context;
            return this;
        }

        public void Dispose() => runner.Dispose();
    }
}
