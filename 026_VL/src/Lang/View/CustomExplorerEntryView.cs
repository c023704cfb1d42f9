/*
 * Builds an explorer entry of the Custom kind that shows a fixed label, and hides that label when
 * the given text is null or empty.
 */
using VL.Core.Viewer;
using VL.Model;

namespace VL.Lang.View
{
    internal class CustomExplorerEntryView : ExplorerEntryView
    {
        public CustomExplorerEntryView(CanvasView canvasView, VL.Model.Element model, ExplorerContainerView container, string label)
            : base(canvasView, model, container, UserInputPurpose.Default, ExplorerEntryType.Custom)
        {
            FLabel.Value = label;
            if (string.IsNullOrEmpty(label))
                FLabel.Visible = false;
        }
    }
}
