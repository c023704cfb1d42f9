/*
 * A vertical stack widget: Update stores a snapshot of the given widgets and the Stretch flag, and
 * CreateView hands their layout to a vertical StackView.
 */
using System.Collections.Generic;
using System.Linq;
using VL.Core;

namespace _HDE_WidgetsAndViewers_.HDE.TooltipWidgets
{
    /// <summary>Widgets one below the other; with Stretch each gets the column's full width.</summary>
    public sealed class Column_R : Widget<Column_R>
    {
        Column_R(NodeContext context) : base(context)
        {
        }

        public IReadOnlyList<VL.UI.IWidget> Children { get; private set; } = new VL.UI.IWidget[0];

        public bool Stretch { get; private set; }

        public static Column_R Create(NodeContext Node_Context) => new Column_R(Node_Context);

        /// <summary>
        /// No node context is passed here, so NodeContext.CurrentRoot is used.
        /// </summary>
        public static Column_R CreateDefault() => new Column_R(NodeContext.CurrentRoot);

        public Column_R Update(IEnumerable<VL.UI.IWidget> Input, bool Stretch)
        {
            // ToArray copies the input, so later changes to the source leave Children as it is;
            // null input gives an empty list.
            Children = Input?.ToArray() ?? new VL.UI.IWidget[0];
            this.Stretch = Stretch;
            return this;
        }

        public override VL.UI.IWidgetView CreateView() => new StackView(horizontal: false);
    }
}
