/*
 * Registers nodes that each build a new Style on top of the incoming one, adding ImGui colors and
 * style variables from their pins, or, in SetDrawList, the draw list to draw into. Styles chain:
 * the Output of one node feeds the Input of the next. A widget node passes the finished style to
 * WidgetNodes.Styled, which calls Set before drawing and Reset afterwards.
 */
using ImGuiNET;
using VL.Core;
using Color4 = Stride.Core.Mathematics.Color4;
using Vector2 = Stride.Core.Mathematics.Vector2;

namespace VL.ImGui.Nodes
{
    /// <summary>
    /// The styling nodes (category ImGui.Styling): each makes a style from the one it gets and the values that
    /// are set (an optional without value leaves ImGui's value).
    /// </summary>
    static class StylingNodes
    {
        const string Category = "ImGui.Styling";

        /// <summary>
        /// Pin 0 of every node here is the incoming style, and the indexes read in each body must
        /// match the order of the In declarations that follow it.
        /// </summary>
        public static void Register(ImGuiNodeFactory factory)
        {
            factory.Node("SetTextStyle", Category, n =>
            {
                // The font name would pick one of the layer's fonts; every caller passes none (the default font).
                n.Out<IStyle>(0, new Style(n.In<IStyle>(0))
                    .Color(ImGuiCol.Text, n.In<Optional<Color4>>(1))
                    .Color(ImGuiCol.TextDisabled, n.In<Optional<Color4>>(2))
                    .Color(ImGuiCol.TextSelectedBg, n.In<Optional<Color4>>(3)));
            }).In<IStyle>("Input").In<Optional<Color4>>("Text").In<Optional<Color4>>("Text Disabled").In<Optional<Color4>>("Text Selected Background")
              .In<string>("Font", "").Out<IStyle>("Output").Add();

            factory.Node("SetButtonStyle", Category, n =>
            {
                // Text Align goes in as a style variable, not a color, because ButtonTextAlign
                // takes a vector; in ImGui (0.5,0.5) centers the label.
                n.Out<IStyle>(0, new Style(n.In<IStyle>(0))
                    .Color(ImGuiCol.Button, n.In<Optional<Color4>>(1))
                    .Color(ImGuiCol.ButtonHovered, n.In<Optional<Color4>>(2))
                    .Color(ImGuiCol.ButtonActive, n.In<Optional<Color4>>(3))
                    .Var(ImGuiStyleVar.ButtonTextAlign, n.In<Optional<Vector2>>(4)));
            }).In<IStyle>("Input").In<Optional<Color4>>("Button").In<Optional<Color4>>("Button Hovered").In<Optional<Color4>>("Button Active")
              .In<Optional<Vector2>>("Text Align").Out<IStyle>("Output").Add();

            factory.Node("SetWindowStyle", Category, n =>
            {
                // Pins 1 to 8 are colors, 9 to 11 vectors and 12 to 13 floats; each Var's Optional
                // type must match what its ImGuiStyleVar expects, a Vector2 for sizes, alignment
                // and padding and a float for rounding and border size.
                n.Out<IStyle>(0, new Style(n.In<IStyle>(0))
                    .Color(ImGuiCol.WindowBg, n.In<Optional<Color4>>(1))
                    .Color(ImGuiCol.ChildBg, n.In<Optional<Color4>>(2))
                    .Color(ImGuiCol.PopupBg, n.In<Optional<Color4>>(3))
                    .Color(ImGuiCol.Border, n.In<Optional<Color4>>(4))
                    .Color(ImGuiCol.BorderShadow, n.In<Optional<Color4>>(5))
                    .Color(ImGuiCol.TitleBg, n.In<Optional<Color4>>(6))
                    .Color(ImGuiCol.TitleBgActive, n.In<Optional<Color4>>(7))
                    .Color(ImGuiCol.TitleBgCollapsed, n.In<Optional<Color4>>(8))
                    .Var(ImGuiStyleVar.WindowMinSize, n.In<Optional<Vector2>>(9))
                    .Var(ImGuiStyleVar.WindowTitleAlign, n.In<Optional<Vector2>>(10))
                    .Var(ImGuiStyleVar.WindowPadding, n.In<Optional<Vector2>>(11))
                    .Var(ImGuiStyleVar.WindowRounding, n.In<Optional<float>>(12))
                    .Var(ImGuiStyleVar.WindowBorderSize, n.In<Optional<float>>(13)));
            }).In<IStyle>("Input").In<Optional<Color4>>("Background").In<Optional<Color4>>("Child Background").In<Optional<Color4>>("Popup Background")
              .In<Optional<Color4>>("Border").In<Optional<Color4>>("Border Shadow").In<Optional<Color4>>("Title Background")
              .In<Optional<Color4>>("Title Background Active").In<Optional<Color4>>("Title Background Collapsed")
              .In<Optional<Vector2>>("Min Size").In<Optional<Vector2>>("Title Align").In<Optional<Vector2>>("Padding")
              .In<Optional<float>>("Rounding").In<Optional<float>>("Border Size").Out<IStyle>("Output").Add();

            factory.Node("SetFrameStyle", Category, n =>
            {
                // The Frame colors are the backgrounds of framed widgets such as inputs and
                // sliders, and Padding, Rounding and Border Size go to the matching Frame style
                // variables.
                n.Out<IStyle>(0, new Style(n.In<IStyle>(0))
                    .Color(ImGuiCol.FrameBg, n.In<Optional<Color4>>(1))
                    .Color(ImGuiCol.FrameBgHovered, n.In<Optional<Color4>>(2))
                    .Color(ImGuiCol.FrameBgActive, n.In<Optional<Color4>>(3))
                    .Var(ImGuiStyleVar.FramePadding, n.In<Optional<Vector2>>(4))
                    .Var(ImGuiStyleVar.FrameRounding, n.In<Optional<float>>(5))
                    .Var(ImGuiStyleVar.FrameBorderSize, n.In<Optional<float>>(6)));
            }).In<IStyle>("Input").In<Optional<Color4>>("Background").In<Optional<Color4>>("Background Hovered").In<Optional<Color4>>("Background Active")
              .In<Optional<Vector2>>("Padding").In<Optional<float>>("Rounding").In<Optional<float>>("Border Size").Out<IStyle>("Output").Add();

            factory.Node("SetPlotStyle", Category, n =>
            {
                // Only colors, no style variables: Lines is for line plots and Histogram for
                // histogram plots such as the PlotHistogram widget node.
                n.Out<IStyle>(0, new Style(n.In<IStyle>(0))
                    .Color(ImGuiCol.PlotLines, n.In<Optional<Color4>>(1))
                    .Color(ImGuiCol.PlotLinesHovered, n.In<Optional<Color4>>(2))
                    .Color(ImGuiCol.PlotHistogram, n.In<Optional<Color4>>(3))
                    .Color(ImGuiCol.PlotHistogramHovered, n.In<Optional<Color4>>(4)));
            }).In<IStyle>("Input").In<Optional<Color4>>("Lines").In<Optional<Color4>>("Lines Hovered").In<Optional<Color4>>("Histogram")
              .In<Optional<Color4>>("Histogram Hovered").Out<IStyle>("Output").Add();

            factory.Node("SetChildWindowStyle", Category, n =>
            {
                // Sets ChildBg, as SetWindowStyle also does, together with the rounding and border
                // size used by child windows such as ChildWindow.
                n.Out<IStyle>(0, new Style(n.In<IStyle>(0))
                    .Color(ImGuiCol.ChildBg, n.In<Optional<Color4>>(1))
                    .Var(ImGuiStyleVar.ChildRounding, n.In<Optional<float>>(2))
                    .Var(ImGuiStyleVar.ChildBorderSize, n.In<Optional<float>>(3)));
            }).In<IStyle>("Input").In<Optional<Color4>>("Background").In<Optional<float>>("Rounding").In<Optional<float>>("Border Size")
              .Out<IStyle>("Output").Add();

            factory.Node("SetSpacingStyle", Category, n =>
            {
                // ItemSpacing is the gap between widgets, and ItemInnerSpacing is the gap inside
                // one, such as between a frame and its label.
                n.Out<IStyle>(0, new Style(n.In<IStyle>(0))
                    .Var(ImGuiStyleVar.ItemSpacing, n.In<Optional<Vector2>>(1))
                    .Var(ImGuiStyleVar.ItemInnerSpacing, n.In<Optional<Vector2>>(2)));
            }).In<IStyle>("Input").In<Optional<Vector2>>("Item Spacing").In<Optional<Vector2>>("Item Inner Spacing").Out<IStyle>("Output").Add();

            factory.Node("SetDrawList", Category, n =>
            {
                // Here the style carries a draw list instead of a color or variable, and the
                // primitive nodes fetch it through GetDrawList while this style is set.
                n.Out<IStyle>(0, new Style(n.In<IStyle>(0)).DrawList(n.In<DrawList>(1)));
            }).In<IStyle>("Input").In<DrawList>("Draw List").Out<IStyle>("Output").Add();
        }
    }
}
