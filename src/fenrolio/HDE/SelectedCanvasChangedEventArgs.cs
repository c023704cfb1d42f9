using System;
using VL.Lang.View;

namespace VL.HDE.PatchEditor
{
    /// <summary>
    /// The canvas view that became active in the editor, with the element to focus (may be null).
    /// </summary>
    class SelectedCanvasChangedEventArgs : EventArgs
    {
        public SelectedCanvasChangedEventArgs(CanvasView selectedCanvasView, VL.Model.Element focusedElement)
        {
            SelectedCanvasView = selectedCanvasView;
            FocusedElement = focusedElement;
        }

        public CanvasView SelectedCanvasView { get; }

        public VL.Model.Element FocusedElement { get; }
    }
}
