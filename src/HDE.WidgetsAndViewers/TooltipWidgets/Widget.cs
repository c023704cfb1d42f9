using System.Collections.Generic;
using VL.Core;

namespace _HDE_WidgetsAndViewers_.HDE.TooltipWidgets
{
    /// <summary>Base of the tooltip widgets: a patched object whose view is made by CreateView.</summary>
    public abstract class Widget<T> : PatchedObject<T>, VL.UI.IWidget
    {
        protected Widget(NodeContext context) : base(context, NewIdentity())
        {
        }

        public abstract VL.UI.IWidgetView CreateView();

        protected override IVLObject __With__(IReadOnlyDictionary<string, object> values) => this;

        protected override object __ReadProperty__(string key) => null;
    }
}
