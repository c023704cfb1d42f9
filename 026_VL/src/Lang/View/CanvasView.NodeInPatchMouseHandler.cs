/*
 * Handles mouse input that begins on a node or region view, keeping the clicked view and an
 * optional data stream subscription that is released when the handler is disposed.
 */
using System;
using System.Collections.Immutable;
using System.Reactive;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using VL.Core;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.HDE.PatchEditor;
using VL.HDE.PatchEditor.Editors;
using VL.Lang.Symbols;
using VL.Lib.IO;
using VL.Lang.PublicAPI;
using VL.Model;
using WeifenLuo.WinFormsUI.Docking;
using static VL.Core.Viewer.Styles;
using static VL.Model.ElementExtensions;
using static VL.Model.ModelExtensions;

namespace VL.Lang.View
{
    partial class CanvasView
    {
        internal class NodeInPatchMouseHandler : MouseHandlerBase<CanvasView>
        {
            NodeOrRegionView FClickedView;
            System.IDisposable FDataStreamSubscription;

            public NodeInPatchMouseHandler(CanvasView view, VMouseEventArgs initial, NodeOrRegionView clickedNodeInPatchView)
                : base(view, initial, true)
            {
                this.FClickedView = clickedNodeInPatchView;             
            }

            public override void Dispose()
            {
                // The field is nulled after disposing, so a second Dispose call does not dispose
                // the subscription again before the base cleanup runs.
                if (FDataStreamSubscription != null)
                {
                    FDataStreamSubscription.Dispose();
                    FDataStreamSubscription = null;
                }
                base.Dispose();
            }
        }
    }
}
