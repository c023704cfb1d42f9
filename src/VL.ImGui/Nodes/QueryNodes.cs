/*
 * Registers nodes that read values from ImGui's current state: font size, frame height, cursor
 * positions, free content region, mouse position, and whether the window or the last item is
 * hovered. Each node passes the context through on pin 0 and puts the value on pin 1. They report
 * what ImGui has processed so far, so they must run after the window or widget they ask about.
 */
using ImGuiNET;
using Vector2 = Stride.Core.Mathematics.Vector2;

namespace VL.ImGui.Nodes
{
    /// <summary>The query nodes (category ImGui.Queries): read the state of the current window/item.</summary>
    static class QueryNodes
    {
        const string Category = "ImGui.Queries";

        public static void Register(ImGuiNodeFactory factory)
        {
            factory.Node("GetFontSize", Category, n =>
            {
                n.Out(0, Context.Of(n.In<Context>(0)));
                n.Out(1, ImGuiNET.ImGui.GetFontSize().FromImGui());
            }).In<Context>("Context").Out<Context>("Output").Out<float>("Value").Add();

            factory.Node("GetFrameHeightWithSpacing", Category, n =>
            {
                n.Out(0, Context.Of(n.In<Context>(0)));
                n.Out(1, ImGuiNET.ImGui.GetFrameHeightWithSpacing().FromImGui());
            }).In<Context>("Context").Out<Context>("Output").Out<float>("Value").Add();

            // GetCursorPos is relative to the current window, while GetCursorScreenPos below is in
            // screen coordinates.
            factory.Node("GetCursorPos", Category, n =>
            {
                n.Out(0, Context.Of(n.In<Context>(0)));
                n.Out(1, ImGuiNET.ImGui.GetCursorPos().FromImGui());
            }).In<Context>("Context").Out<Context>("Output").Out<Vector2>("Value").Add();

            factory.Node("GetCursorScreenPos", Category, n =>
            {
                n.Out(0, Context.Of(n.In<Context>(0)));
                n.Out(1, ImGuiNET.ImGui.GetCursorScreenPos().FromImGui());
            }).In<Context>("Context").Out<Context>("Output").Out<Vector2>("Value").Add();

            factory.Node("GetContentRegionAvail", Category, n =>
            {
                n.Out(0, Context.Of(n.In<Context>(0)));
                n.Out(1, ImGuiNET.ImGui.GetContentRegionAvail().FromImGui());
            }).In<Context>("Context").Out<Context>("Output").Out<Vector2>("Value").Add();

            factory.Node("GetMousePos", Category, n =>
            {
                n.Out(0, Context.Of(n.In<Context>(0)));
                n.Out(1, ImGuiNET.ImGui.GetMousePos().FromImGui());
            }).In<Context>("Context").Out<Context>("Output").Out<Vector2>("Value").Add();

            factory.Node("IsWindowHovered", Category, n =>
            {
                // hovered is set inside the callback, which Styled runs before it returns, so pin
                // 1 carries this frame's answer, with the style applied during the query.
                var hovered = false;
                n.Out(0, WidgetNodes.Styled(n.In<IStyle>(2), n.In<Context>(0), () => hovered = ImGuiNET.ImGui.IsWindowHovered(n.In<ImGuiHoveredFlags>(1))));
                n.Out(1, hovered);
            }).In<Context>("Context").In<ImGuiHoveredFlags>("Flags").In<IStyle>("Style").Out<Context>("Output").Out<bool>("Value").Add();

            factory.Node("IsItemHovered", Category, n =>
            {
                n.Out(0, Context.Of(n.In<Context>(0)));
                // Unlike IsWindowHovered, no style is applied here, and the flags go straight to
                // ImGui.
                n.Out(1, ImGuiNET.ImGui.IsItemHovered(n.In<ImGuiHoveredFlags>(1)));
            }).In<Context>("Context").In<ImGuiHoveredFlags>("Flags").Out<Context>("Output").Out<bool>("Value").Add();
        }
    }
}
