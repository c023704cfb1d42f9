/*
 * A rectangle behind a node or region that marks its help priority. It is styled high or low from
 * the node's HelpFocus, added to the parent body's container and sent to the back. Its tooltip
 * lambda reads Text on each call, so later changes to Text show up.
 */
using System.Collections.Immutable;

using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.Diagnostics;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.Model;
using VL.UI.Core;

namespace VL.Lang.View
{
    class HelpFlagView : View
    {
        ModelView FParentView;

        public string Text { get; set; }

        public HelpFlagView(CanvasView canvasView, NodeOrRegionView parentView) : base(canvasView, parentView)
        {
            FParentView = parentView;
            Body = canvasView.CanvasEditor.CreateRectangle();
            Tooltip = () => { return Text; };
            parentView.Body.Parent.Add(Body);
            string helpFocus = parentView.Node.HelpFocus == VL.Model.HelpPriority.High ? "high" : "low";
            Body.Style = Styles.Instance.Catalog(".helppriority-" + helpFocus);
            Body.MoveToBack();
        }
    }
}
