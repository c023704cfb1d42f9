/*
 * A horizontal stack widget: Update stores a snapshot of the given widgets, and CreateView lays
 * them out left to right with a horizontal StackView.
 */
using System.Collections.Generic;
using System.Linq;
using VL.Core;

namespace _HDE_WidgetsAndViewers_.HDE.TooltipWidgets
{
    /// <summary>Widgets side by side, left to right.</summary>
    public sealed class Row_R : Widget<Row_R>
    {
        Row_R(NodeContext context) : base(context)
        {
        }

        public IReadOnlyList<VL.UI.IWidget> Children { get; private set; } = new VL.UI.IWidget[0];

        public static Row_R Create(NodeContext Node_Context) => new Row_R(Node_Context);

        public static Row_R CreateDefault() => new Row_R(NodeContext.CurrentRoot);

        public Row_R Update(IEnumerable<VL.UI.IWidget> Input)
        {
            // ToArray copies the input, so Children stays fixed until the next Update; null gives
            // an empty list.
            Children = Input?.ToArray() ?? new VL.UI.IWidget[0];
            return this;
        }

        public override VL.UI.IWidgetView CreateView() => new StackView(horizontal: true);
    }
}
