/*
 * Keeps a collection value editor expanded and receiving mouse input while the pointer stays over
 * it: the constructor sets ShowMore, and the handler collapses the editor and ends once the
 * pointer moves away. Presses go first to a handler for the exact position, such as a scroll bar,
 * then to an editor handler, while moves and wheel events are forwarded to the view itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using VL.UI.Core;
using VL.HDE.PatchEditor.Editors;
using VL.Lang.Symbols;
using VL.Model;
using VL.Core.View;
using VL.Core.Viewer;

namespace VL.Lang.View
{
    #region Node movement or selection
    partial class CanvasView
    {
        private class CollectionEditorMouseHandler : MouseEnterLeaveHandler
        {
            View Instance;

            public CollectionEditorMouseHandler(IValueEditor view, VMouseEventArgs initial)
            {
                view.ShowMore = true;
                Instance = view as View;
            }

            public override IMouseEventHandler MouseDown(VMouseEventArgs arg)
            {
                // Check if scroll bar is clicked or click on element
                var h = Instance.GetHandlerForPosition(arg);
                if (h != null)
                {
                    // The positional handler gets the press, joined with this handler through
                    // Handler.ContinueWith.
                    return Handler.ContinueWith(h.MouseDown(arg), this);
                }
                var editorHandler = ViewHelpers.GetEditorHandler(Instance, arg);
                if (editorHandler != null)
                {
                    return editorHandler.MouseDown(arg);
                }

                // A press that hits neither keeps this handler active.
                return this;
            }

            public override IMouseEventHandler MouseMove(VMouseEventArgs arg)
            {
                // Set cursor to indicate interaction with scroll bar
                Instance.OnMouseMove(arg);
                return this;
            }

            public override IMouseEventHandler MouseUp(VMouseEventArgs arg)
            {
                return this;
            }

            public override IMouseEventHandler MouseWheel(VMouseEventArgs arg)
            {
                Instance.OnMouseWheel(arg);
                return this;
            }

            public override IMouseEventHandler ViewsEnteredOrLeft(IEnumerable<View> enteredViews, IEnumerable<View> hoveredViews, IEnumerable<View> leftViews, VMouseEventArgs arg)
            {
                // While the editor is still hovered the handler stays; otherwise ShowMore is
                // cleared and returning null ends it.
                if (hoveredViews.Contains(Instance))
                {
                    return this;
                }
                (Instance as IValueEditor).ShowMore = false;
                return null;
            }
        }
        #endregion
    }
}
