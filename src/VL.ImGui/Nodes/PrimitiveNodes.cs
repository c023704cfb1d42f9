/*
 * Registers three drawing nodes that add a circle, a rectangle or a text to an ImGui draw list.
 * Each node reads its pins and converts the color once, then draws inside WidgetNodes.Styled, so
 * the style, which may choose the draw list, is set around the drawing and the context passes on
 * to Output. Positions are offsets from the origin that GetDrawList reports.
 */
using ImGuiNET;
using Color4 = Stride.Core.Mathematics.Color4;
using Vector2 = Stride.Core.Mathematics.Vector2;

namespace VL.ImGui.Nodes
{
    /// <summary>
    /// The primitive nodes (category ImGui.Primitives): draw into the draw list the style chose (SetDrawList),
    /// positions relative to its origin.
    /// </summary>
    static class PrimitiveNodes
    {
        const string Category = "ImGui.Primitives";

        public static void Register(ImGuiNodeFactory factory)
        {
            // Pin indexes in the body follow the order of the In declarations after it: Context is
            // 0 and Style is 6, so adding or moving a pin shifts them.
            factory.Node("Circle", Category, n =>
            {
                var center = n.In<Vector2>(1);
                var radius = n.In<float>(2);
                var color = n.In<Color4>(3).ToImGuiU32();
                var filled = n.In<bool>(4);
                var thickness = n.In<float>(5);
                n.Out(0, WidgetNodes.Styled(n.In<IStyle>(6), n.In<Context>(0), () =>
                {
                    // The draw list and its origin are fetched inside the callback, after the
                    // style is set, so a draw list chosen by SetDrawList applies here.
                    var drawList = Context.Of(n.In<Context>(0)).GetDrawList(out var origin);
                    var c = origin + center.ToImGui();
                    // For the outline a segment count of 0 lets ImGui pick one from the radius,
                    // and Thickness is used only there; the filled circle ignores it.
                    if (filled)
                        drawList.AddCircleFilled(c, radius.ToImGui(), color);
                    else
                        drawList.AddCircle(c, radius.ToImGui(), color, 0, thickness.ToImGui());
                }));
            }).In<Context>("Context").In<Vector2>("Center").In<float>("Radius", 0.5f).In<Color4>("Color", new Color4(1, 1, 1, 1)).In<bool>("Filled")
              .In<float>("Thickness", 0.01f).In<IStyle>("Style").Out<Context>("Output").Add();

            factory.Node("Rect", Category, n =>
            {
                var topLeft = n.In<Vector2>(1);
                var size = n.In<Vector2>(2);
                var rounding = n.In<float>(3);
                var color = n.In<Color4>(4).ToImGuiU32();
                var filled = n.In<bool>(5);
                var thickness = n.In<float>(6);
                var flags = n.In<ImDrawFlags>(7);
                n.Out(0, WidgetNodes.Styled(n.In<IStyle>(8), n.In<Context>(0), () =>
                {
                    var drawList = Context.Of(n.In<Context>(0)).GetDrawList(out var origin);
                    var min = origin + topLeft.ToImGui();
                    // Size is added to the already offset corner: with origin (100,100), a
                    // converted position of (10,20) and size (30,40), the corners are (110,120)
                    // and (140,160).
                    var max = min + size.ToImGui();
                    if (filled)
                        drawList.AddRectFilled(min, max, color, rounding.ToImGui(), flags);
                    else
                        drawList.AddRect(min, max, color, rounding.ToImGui(), flags, thickness.ToImGui());
                }));
            }).In<Context>("Context").In<Vector2>("Position").In<Vector2>("Size").In<float>("Rounding").In<Color4>("Color", new Color4(1, 1, 1, 1))
              .In<bool>("Filled").In<float>("Thickness", 0.01f).In<ImDrawFlags>("Flags").In<IStyle>("Style").Out<Context>("Output").Add();

            factory.Node("Text", Category, n =>
            {
                var position = n.In<Vector2>(1);
                // A missing text becomes an empty string, so AddText never receives null.
                var text = n.In<string>(2) ?? "";
                var color = n.In<Color4>(3).ToImGuiU32();
                n.Out(0, WidgetNodes.Styled(n.In<IStyle>(4), n.In<Context>(0), () =>
                {
                    var drawList = Context.Of(n.In<Context>(0)).GetDrawList(out var origin);
                    drawList.AddText(origin + position.ToImGui(), color, text);
                }));
            }).In<Context>("Context").In<Vector2>("Position").In<string>("Text", "").In<Color4>("Color", new Color4(1, 1, 1, 1)).In<IStyle>("Style")
              .Out<Context>("Output").Add();
        }
    }
}
