/*
 * Stores the explorer view and the key event handler given at construction for the explorer's
 * enter and leave handling; the initial mouse arguments are not kept.
 */
using System.Windows.Forms;
using VL.Core.Viewer;
using VL.Lib.IO;
using VL.Model;

namespace VL.Lang.View
{
    internal partial class CanvasView
    {
        partial class ExplorerMouseHandler : MouseEnterLeaveHandler
        {
            private ExplorerView Instance;
            private IKeyEventHandler FKeyEventHandler;
            public ExplorerMouseHandler(ExplorerView view, VMouseEventArgs initial, DefaultKeyEventHandler keyEventHandler)
            {
                this.Instance = view;
                this.FKeyEventHandler = keyEventHandler;
            }
        }
    }
}
