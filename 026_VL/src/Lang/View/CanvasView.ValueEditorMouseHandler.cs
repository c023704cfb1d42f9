/*
 * A canvas mouse handler that only keeps the value editor it was given. All gesture handling uses
 * the MouseHandlerBase defaults.
 */
using VL.Core;
using VL.Core.Viewer;
using VL.Lib.IO;
using VL.Lang.Symbols;
using VL.Model;
using VL.HDE.PatchEditor.Editors;

namespace VL.Lang.View
{
    partial class CanvasView
    {
        internal class ValueEditorMouseHandler : MouseHandlerBase<CanvasView>
        {
            readonly IValueEditor Editor;

            public ValueEditorMouseHandler(CanvasView view, VMouseEventArgs initial, IValueEditor editor)
                : base(view, initial)
            {
                Editor = editor;
            }
        }
    }
}
