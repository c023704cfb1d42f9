/*
 * Explorer entry that shows a fixed caller-supplied label. It passes the Custom type, so the base
 * never wires label edits to renaming.
 */
using VL.Core.Viewer;
using VL.HDE.PatchEditor.Editors;
using VL.Model;

namespace VL.Lang.View
{
    public class CustomExplorerEntryView : ExplorerEntryView
    {
        public CustomExplorerEntryView(CanvasView canvasView, Element model, ExplorerContainerView container, string label)
            : base(canvasView, model, container, UserInputPurpose.Unspecified, ExplorerEntryType.Custom)
        {
            FLabel.Value = label;
        }
    }
}
