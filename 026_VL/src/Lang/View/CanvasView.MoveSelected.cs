/*
 * Moves the selected canvas elements while the mouse is dragged. Each drag event adds the
 * world-space delta to a running total, and holding Shift keeps only the dominant axis. The
 * captured elements are then moved by that total, the view is synced with the model, and the
 * canvas is redrawn. Holding Ctrl or Space chooses a drop target region under the pointer from the
 * initial canvas snapshot and reinserts the elements there. At drag end the keyboard events are
 * detached and the result is made current: a full update if structure or signatures changed,
 * otherwise a patch-only update without saving. Snapping and alignment state is then cleared.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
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
        internal partial class MoveSelectedMouseHandler : MouseHandlerBase<CanvasView>
        {
            protected override IMouseEventHandler MouseDrag(VMouseEventArgs arg, PointF delta, PointF worldDelta)
            {
                // ToWorldSpace is only applied to a view-space delta; otherwise the base's world
                // delta is used directly.
                var d = FInViewSpace ? Instance.ToWorldSpace(delta) : worldDelta; //ToWorldSpace works only in view space
                
                // The total is kept instead of the per-event delta because MoveBy below starts
                // from FElements, which the move does not replace, so each event repositions from
                // the same starting state.
                FAccumulatedDelta = FAccumulatedDelta.Plus(d);

                var moveDelta = FAccumulatedDelta;
                //switch off both directions based on dominant one
                if (arg.ShiftKey)
                {
                    // With Shift, a total of (30, -10) becomes (30, 0); when both magnitudes are
                    // equal, X is zeroed.
                    if (Math.Abs(moveDelta.X) > Math.Abs(moveDelta.Y))
                        moveDelta.Y = 0;
                    else moveDelta.X = 0;
                }

                // Without Ctrl or Space the previous target is kept, so the drop target only
                // changes while one of those keys is held.
                FDropCompound =
                    ((arg.CtrlKey || FKeyboardHandler.IsPressed(VL.Lib.IO.Keys.Space))
                    ? GetDropTargetFromInitialSnapshot(arg.WorldLocationSnapped)
                    : FLastDropCompound);

                if (FDropCompound != FLastDropCompound)
                {
                    var overlays = FInitialElements.OfType<Overlay>();
                    // Overlays are left out of the insertion, but their new versions are still
                    // looked up so they keep moving with the rest.
                    FAccumulator = FDropCompound.Insert(FInitialElements.Except(overlays));
                    FElements = FAccumulator.GetNewElements(FInitialElements).Concat(FAccumulator.GetNewElements(overlays)).ToImmutableArray();
                    FLastDropCompound = FDropCompound;
                    // Moving elements into another compound changes structure, so EndMouseDrag
                    // does a full update.
                    FNeedsRecompile = true;
                }

                if (FElements.Any())
                {
                    FAccumulator = FElements.MoveBy(moveDelta, Instance.Canvas); //moving accoiding to canvas scale
                }

                // The synced solution may differ from the accumulator's, so the accumulator is
                // re-resolved in it before the next drag event.
                var solution = Instance.SyncViewAndModel(FAccumulator.Solution, true, false);
                Instance.RequestDraw();
                FAccumulator = solution.GetNewElement(FAccumulator);
                FLastMouseEvent = arg;

                return base.MouseDrag(arg, delta, worldDelta);
            }

            protected override IMouseEventHandler EndMouseDrag(VMouseEventArgs arg)
            {
                if (FKeyboardHandler != null)
                {
                    FKeyboardHandler.KeyUpEvent -= FKeyboardHandler_KeyUpEvent;
                    FKeyboardHandler.KeyDownEvent -= FKeyboardHandler_KeyDownEvent;
                }

                var solution = FAccumulator.Solution;

                // Moving pins or proxy control points of definitions or regions can change a
                // signature, which needs a full recompile.
                if (FElements.Any(SignatureRelevantHub))
                    FNeedsRecompile = true;

                if (FNeedsRecompile)
                    solution.MakeCurrent(SolutionUpdateKind.Everything, FInitialCanvas);
                else
                    solution.MakeCurrent(SolutionUpdateKind.PatchOnly & ~SolutionUpdateKind.Save, FInitialCanvas);
                Instance.SetNothingToBeAligned();
                Instance.dontSnapTowards.Clear();
                Instance.SnapToThoseOnly.Clear();

                return base.EndMouseDrag(arg);
            }

            static bool SignatureRelevantHub(Element x)
            {
                // True for pins and proxy control points whose parent node is a definition or a
                // region.
                return (x is Pin || x is ControlPoint c && c.IsProxy) && (x.ParentNode.IsAnyDefinition || x.ParentNode.IsAnyRegion);
            }

            Compound GetDropTargetFromInitialSnapshot(PointF position)
            {
                // Uses the initial snapshot so the dragged elements themselves cannot become the
                // target; of overlapping regions the last one enumerated wins, and the canvas is
                // used when none contains the point.
                Compound dropRegion = FInitialCanvas.GetVisibleDescendents().OfType<Node>().Where(n => n.IsAnyRegion && ((RectangleF)n.Bounds).Contains(position)).LastOrDefault();
                return dropRegion ?? FInitialCanvas;
            }
        }
    }
}
