/*
 * Holds the state for resizing selected elements: the elements to resize, their common ancestor
 * compound, the accumulated drag delta, the last mouse event, the clicked view, horizontal and
 * vertical resize modes, and a minimum size constant.
 */
using System.Collections.Immutable;
using VL.Core;
using System.Windows.Forms;
using VL.Lib.IO;
using System.Runtime.CompilerServices;
using System.Drawing;
using VL.Model;
using VL.Core.Viewer.GraphicalEditor;
using VL.Core.Viewer;
using VL.HDE.PatchEditor.Editors;
using VL.HDE.PatchEditor;
using VL.Lang.Symbols;
using VL.Lang.View;
using VL.Lang.PublicAPI;
using static VL.Model.ElementExtensions;
using static VL.Model.ModelExtensions;
using static VL.Core.Viewer.Styles;
using WeifenLuo.WinFormsUI.Docking;
using System.Windows.Forms.Design;


namespace VL.Lang.View
{
    partial class CanvasView
    {
        internal partial class ResizeSelectedMouseHandler : MouseHandlerBase<CanvasView>
        {
            /// <summary>
            /// Readonly, so the set of elements stays fixed for the handler's lifetime.
            /// </summary>
            readonly ImmutableArray<Element> FElementsToResize;

            Compound FCommonAncestor;

            PointF FAccumulatedDelta;
            VMouseEventArgs FLastMouseEvent;
            ElementView FClickedView;

            ResizeHorizontal FHorizontal;
            ResizeVertical FVertical;

            const int CMinResizeSize = 20;

        }

    }
}
