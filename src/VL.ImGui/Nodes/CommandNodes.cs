/*
 * Registers the command nodes with the node factory. Each node calls one ImGui function that lays
 * out the next item or sets up the next window, then passes its Context input to Output, with null
 * resolved to the current context. Lengths and positions arrive in units of 100 DIP and ToImGui
 * scales them to pixels.
 */
using ImGuiNET;
using VL.ImGui.Widgets;
using Vector2 = Stride.Core.Mathematics.Vector2;

namespace VL.ImGui.Nodes
{
    /// <summary>The command nodes (category ImGui.Commands): layout and next-item/window settings.</summary>
    static class CommandNodes
    {
        const string Category = "ImGui.Commands";

        public static void Register(ImGuiNodeFactory factory)
        {
            factory.Node("SameLine", Category, n =>
            {
                // Spacing's default -1 also goes through ToImGui: at a unit scale of 100 it
                // arrives as -100, still negative, which ImGui takes as its default spacing.
                ImGuiNET.ImGui.SameLine(n.In<float>(1).ToImGui(), n.In<float>(2).ToImGui());
                n.Out(0, Context.Of(n.In<Context>(0)));
            }).In<Context>("Context").In<float>("Offset From Start X").In<float>("Spacing", -1f).Out<Context>("Output").Add();

            factory.Node("NewLine", Category, n =>
            {
                ImGuiNET.ImGui.NewLine();
                n.Out(0, Context.Of(n.In<Context>(0)));
            }).In<Context>("Context").Out<Context>("Output").Add();

            factory.Node("AlignTextToFramePadding", Category, n =>
            {
                ImGuiNET.ImGui.AlignTextToFramePadding();
                n.Out(0, Context.Of(n.In<Context>(0)));
            }).In<Context>("Context").Out<Context>("Output").Add();

            factory.Node("SetCursorPosition", Category, n =>
            {
                ImGuiNET.ImGui.SetCursorPos(n.In<Vector2>(1).ToImGui());
                n.Out(0, Context.Of(n.In<Context>(0)));
            }).In<Context>("Context").In<Vector2>("Position").Out<Context>("Output").Add();

            factory.Node("SetNextItemWidth", Category, n =>
            {
                ImGuiNET.ImGui.SetNextItemWidth(n.In<float>(1).ToImGui());
                n.Out(0, Context.Of(n.In<Context>(0)));
            }).In<Context>("Context").In<float>("Width").Out<Context>("Output").Add();

            factory.Node("SetNextWindowSizeConstraints", Category, n =>
            {
                // When Enabled is false, the node sets no constraint but still passes the context
                // on.
                if (n.In<bool>(4))
                {
                    var min = n.In<Vector2>(1).ToImGui();
                    var max = n.In<Vector2>(2).ToImGui();
                    var callback = n.In<WindowSizeCallback>(3);
                    // Without a callback the plain ImGui call is used; with one, SizeCallbacks
                    // receives min, max and the callback.
                    if (callback is null)
                        ImGuiNET.ImGui.SetNextWindowSizeConstraints(min, max);
                    else
                        SizeCallbacks.SetNextWindowSizeConstraints(min, max, callback);
                }
                n.Out(0, Context.Of(n.In<Context>(0)));
            }).In<Context>("Context").In<Vector2>("Min Size").In<Vector2>("Max Size").In<WindowSizeCallback>("Callback").In<bool>("Enabled", true)
              .Out<Context>("Output").Add();
        }
    }
}
