/*
 * Handlers for mouse gestures on the canvas. The move handler adds each drag step to a running
 * total, can re-home the dragged elements into another region, syncs view and model every step,
 * and commits the result once when the drag ends. The pan handler turns screen movement into
 * camera panning. The resize-cursor handler turns hover positions over regions, overlays, nodes
 * and pads into resize cursors. The remaining handlers only keep the state their constructors are
 * given.
 */
using System;
using System.Collections.Immutable;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using VL.Core.Viewer;
using VL.Model;
using VL.HDE.PatchEditor.Editors;

namespace VL.Lang.View
{
    public partial class CanvasView : CompoundView, ISelectionProvider
    {
        #region MouseHandlers

        internal partial class MoveSelectedMouseHandler : MouseHandlerBase<CanvasView>
        {
            /// <summary>
            /// Each step combines the running total, the optional axis lock and the drop target,
            /// then moves the tracked elements. It stores the synced solution in FAccumulator,
            /// which EndMouseDrag later commits.
            /// </summary>
            protected override VL.Core.Viewer.IMouseEventHandler MouseDrag(VL.Core.Viewer.VMouseEventArgs arg, PointF delta, PointF worldDelta)
            {
                // Elements shown in view space move by the raw screen delta, all others by the
                // world-space delta.
                var dp = FInViewSpace ? delta : worldDelta;

                // The whole movement since the drag began is applied on every step, not just this
                // event's delta.
                FAccumulatedDelta = FAccumulatedDelta.Plus(dp);

                // Shift locks the drag to the dominant axis of the total movement, not of this
                // event's delta. A total of (30, -10) moves by (30, 0). On a tie the X part is
                // dropped. The total itself is kept, so releasing Shift follows the mouse again.
                var moveDelta = FAccumulatedDelta;
                if (arg.ShiftKey)
                {
                    if (Math.Abs(moveDelta.X) > Math.Abs(moveDelta.Y))
                    {
                        moveDelta.Y = 0;
                    }
                    else
                    {
                        moveDelta.X = 0;
                    }
                }

                // We track drag operations on overlays from world coordinates. The current
                // target is based on that. Just using Instance.TargetCanvas which is based
                // on the mouse position on the screen wouldn't work in cases when modifier keys
                // are pressed. 
                FDropCompound = arg.CtrlKey || FKeyboardHandler.IsPressed(Keys.Space) ? 
                    GetDropTargetFromInitialSnapshot(arg.WorldLocation) : 
                    FLastDropCompound;

                // A new target is only picked while Ctrl or Space is held. Otherwise FDropCompound
                // equals FLastDropCompound, so re-insertion happens at most once per change of
                // target.
                if (FDropCompound != FLastDropCompound)
                {
                    // Overlays are left out of the insert, but their counterparts are still looked
                    // up in the new solution so they keep being dragged.
                    var overlaysInDrag = FInitialElements.OfType<Overlay>();
                    FAccumulator = FDropCompound.Insert(FInitialElements.Except(overlaysInDrag));
                    // FElements becomes the inserted copies, which the following MoveBy calls act
                    // on.
                    FElements = (FAccumulator.GetNewElements(FInitialElements).Concat(FAccumulator.GetNewElements(overlaysInDrag))).ToImmutableArray();
                    FLastDropCompound = FDropCompound;
                    // Moving elements into another compound changes structure, so EndMouseDrag
                    // must run a full update instead of only recording history.
                    FNeedsRecompile = true;
                }

                // Process snapshot updates of moving shapes that change the model of our current compound
                if (FElements.Any())
                {
                    // With nothing tracked, FAccumulator keeps its previous solution for the sync
                    // below.
                    FAccumulator = FElements.MoveBy(moveDelta, Instance.Canvas);
                }

                // We need the new snapshot to update some properties
                var newSolution = Instance.SyncViewAndModel(FAccumulator.Solution, true);
                // Redraws after the sync so the canvas shows the model state of this step.
                Instance.RequestDraw();

                // Get the newly inserted elements from the new solution, we need it in MouseUp!
                FAccumulator = newSolution.GetNewElement(FAccumulator);

                // Keeps the most recent event for later use by the handler.
                FLastMouseEvent = arg;
                return base.MouseDrag(arg, delta, worldDelta);
            }

            /// <summary>
            /// Unsubscribes the keyboard events hooked up for this drag, then commits the
            /// accumulated solution exactly once.
            /// </summary>
            protected override VL.Core.Viewer.IMouseEventHandler EndMouseDrag(VL.Core.Viewer.VMouseEventArgs arg)
            {
                if (FKeyboardHandler != null)
                {
                    FKeyboardHandler.KeyUpEvent -= FKeyboardHandler_KeyUpEvent;
                    FKeyboardHandler.KeyDownEvent -= FKeyboardHandler_KeyDownEvent;
                }

                var lastSolution = FAccumulator.Solution;

                // Moving a pin or a proxy control point of a definition or region can reorder a
                // signature, so it also forces a full update.
                var reorderedSignature = FElements.Any(SignatureRelevantHub);
                if (reorderedSignature)
                {
                    FNeedsRecompile = true;
                }

                if (FNeedsRecompile)
                {
                    // Full update minus the Analyze step, made current against the canvas the drag
                    // began on.
                    lastSolution.MakeCurrent(VLSession.SolutionUpdateKind.All & ~VLSession.SolutionUpdateKind.Analyze, FInitialCanvas);
                }
                else
                {
                    // Just add a mark to the undo history
                    lastSolution.MakeCurrent(VLSession.SolutionUpdateKind.SaveAndAddToHistory, FInitialCanvas);
                }

                return base.EndMouseDrag(arg);
            }

            /// <summary>
            /// True only for pins and proxy control points whose parent node is a definition or a
            /// region.
            /// </summary>
            static bool SignatureRelevantHub(Element x)
            {
                if (!(x is Pin) && !(x is ControlPoint cp && cp.IsProxy))
                    return false;

                return x.ParentNode.IsAnyDefinition || x.ParentNode.IsAnyRegion;
            }

            /// <summary>
            /// Searches the canvas as it was when the drag began, so compounds changed by this drag
            /// don't affect hit-testing. It returns the last region in enumeration order whose
            /// bounds contain the position, or the canvas itself when none does.
            /// </summary>
            private Compound GetDropTargetFromInitialSnapshot(PointF position)
            {
                // find the last region underneath this position
                foreach (var region in ((Compound)FInitialCanvas).GetVisibleDescendents(true).OfType<Node>().Where(n => n.IsAnyRegion && ((RectangleF)n.Bounds).Contains(position)).Cast<Compound>().Reverse())
                    return region;

                return FInitialCanvas;
            }
        }

        /// <summary>
        /// Keeps the clicked node view and an optional data stream subscription that lives as long
        /// as the handler.
        /// </summary>
        internal class NodeInPatchMouseHandler : MouseHandlerBase<CanvasView>
        {
            INodeInPatchView FClickedView;
            IDisposable FDataStreamSubscription;

            public NodeInPatchMouseHandler(CanvasView view, VL.Core.Viewer.VMouseEventArgs initial, INodeInPatchView clickedNodeInPatchView)
                :base(view, initial, true)
            {
                this.FClickedView = clickedNodeInPatchView;
            }

            public override void Dispose()
            {
                // Nulling the field after disposing it means a second Dispose call doesn't dispose
                // the subscription again.
                if (this.FDataStreamSubscription != null)
                {
                    this.FDataStreamSubscription.Dispose();
                    this.FDataStreamSubscription = null;
                }
                base.Dispose();
            }
        }

        /// <summary>
        /// Pans the camera by the mouse movement, scaled so the content follows the pointer.
        /// </summary>
        internal class PanMouseHandler : MouseHandlerBase<CanvasView>
        {
            public PanMouseHandler(CanvasView view, VL.Core.Viewer.VMouseEventArgs initial) : base(view, initial, true)
            {
            }

            private PointF? FLastScreenPos;

            protected override VL.Core.Viewer.IMouseEventHandler MouseDrag(VL.Core.Viewer.VMouseEventArgs arg, PointF delta, PointF worldDelta)
            {
                // From the second event on, the delta is taken from successive screen positions.
                // The first event uses the delta passed in.
                if (FLastScreenPos != null)
                    delta = arg.Location.Minus(FLastScreenPos.Value);

                // Divides by the first camera element. With a value of 2, a 10 pixel drag pans by
                // 5.
                var scale = 1f / Instance.CanvasEditor.Camera.Elements[0];
                delta = delta.Multiply(scale);
                this.Instance.CanvasEditor.PanCamera(delta);
                Instance.CanvasEditor.Draw();
                FLastScreenPos = arg.Location;

                return base.MouseDrag(arg, delta, worldDelta);
            }

            /// <summary>
            /// Returns null without calling the base, so nothing further runs when the pan ends.
            /// </summary>
            protected override VL.Core.Viewer.IMouseEventHandler EndMouseDrag(VL.Core.Viewer.VMouseEventArgs arg)
            {
                return null;
            }
        }

        /// <summary>
        /// Adds no behaviour of its own and relies entirely on the base handler.
        /// </summary>
        internal class PropertyMenuMouseHandler : MouseHandlerBase<CanvasView>
        {
            public PropertyMenuMouseHandler(CanvasView view, VL.Core.Viewer.VMouseEventArgs initial) : base(view, initial, true)
            {
            }
        }

        /// <summary>
        /// Gives resize feedback while the mouse hovers. Nodes and pads switch the cursor at once.
        /// Regions and overlays only store FFutureCursor, which the timer applies after a delay.
        /// </summary>
        private class ResizeCursorMouseHandler : IMouseEventHandler
        {
            private CanvasView Instance;
            private System.Windows.Forms.Timer FTimer;
            private ModelView FResizePick;
            private Cursor FFutureCursor;

            public ResizeCursorMouseHandler(CanvasView instance)
            {
                Instance = instance;

                // Forms timer on the UI thread with a 400 ms delay. It is restarted whenever a
                // different element gets picked.
                FTimer = new System.Windows.Forms.Timer();
                FTimer.Interval = 400;
                FTimer.Tick += FTimer_Tick;
            }

            /// <summary>
            /// Applies the pending cursor only if the current pick is still a region or overlay,
            /// then stops, so the timer fires once per start.
            /// </summary>
            private void FTimer_Tick(object sender, EventArgs e)
            {
                if (FResizePick != null)
                {
                    if (FResizePick is RegionView || FResizePick is OverlayView)
                    {
                        this.Cursor = FFutureCursor;
                    }
                }

                FTimer.Stop();
            }

            /// <summary>
            /// Reads and writes the cursor of the canvas editor, treated as a WinForms control.
            /// </summary>
            Cursor Cursor
            {
                get
                {
                    return ((Control)Instance.CanvasEditor).Cursor;
                }
                set
                {
                    ((Control)this.Instance.CanvasEditor).Cursor = value;
                }
            }

            /// <summary>
            /// The handler never takes over a press. Returning null leaves it to other handlers.
            /// </summary>
            public IMouseEventHandler MouseDown(VL.Core.Viewer.VMouseEventArgs arg) => null;

            /// <summary>
            /// Lists the cursors this handler sets, so MouseMove and MouseMoveReset can tell their
            /// own cursor apart from cursors set elsewhere.
            /// </summary>
            private static bool IsResizeCursor(Cursor cursor)
                => cursor == Cursors.SizeWE || cursor == Cursors.SizeNWSE || cursor == Cursors.SizeAll || cursor == Cursors.SizeNS || cursor == Cursors.SizeNESW;

            public IMouseEventHandler MouseMove(VL.Core.Viewer.VMouseEventArgs arg)
            {
                // Starts from Default if the current cursor is a resize cursor, and keeps any
                // other cursor unchanged.
                Cursor newCursor = IsResizeCursor(Cursor) ? Cursors.Default : Cursor;

                // Draw the cursor with special resize symbols
                var picked = Instance.ResizePick<ModelView>(arg.Location);
                // When something resizable is under the mouse, its kind decides whether the cursor
                // changes now or after the timer.
                if (picked != null)
                {
                    // Mouse just hovered a resizable region?
                    // This will allow a short time interval before handling the mouse-move cursor changes according to the resize features
                    if (picked != FResizePick)
                        FTimer.Start();

                    // Stored for the timer, which checks this field when it fires.
                    FResizePick = picked;

                    // Hit-tests a one pixel rectangle at the mouse, converted to view space for
                    // elements drawn there.
                    RectangleF location = arg.WorldLocation.GetOnePixelRectangleForCenter();
                    if (FResizePick.IsInViewSpace)
                        location = Instance.ToViewSpace(location);

                    if (FResizePick is RegionView || FResizePick is OverlayView)
                    {
                        // The pointer is over the resize band of a region or overlay, so the
                        // cursor is chosen from the nearest edges.
                        if (FResizePick.IntersectsWithResizeArea(location))
                        {
                            ResizeHorizontal horizontalEdge;
                            ResizeVertical verticalEdge;

                            // Determine which edges are closer to the mouse

                            PointF pos = FResizePick.IsInViewSpace ? arg.Location : arg.WorldLocation;

                            // Reports which horizontal and vertical edges are closest to the
                            // position, or None for an axis.
                            FResizePick.GetBorders(pos, out horizontalEdge, out verticalEdge);

                            // A missing horizontal edge means top or bottom, and a missing
                            // vertical edge means left or right. Both present means a corner:
                            // top-left and bottom-right give NWSE, the other two NESW.
                            if (horizontalEdge == ResizeHorizontal.None)
                                // top or bottom
                                FFutureCursor = Cursors.SizeNS;
                            else if (verticalEdge == ResizeVertical.None)
                                // left or right
                                FFutureCursor = Cursors.SizeWE;
                            else if (horizontalEdge == ResizeHorizontal.Left)
                            {
                                if (verticalEdge == ResizeVertical.Top)
                                    // left + top
                                    FFutureCursor = Cursors.SizeNWSE;
                                else
                                    // left + bottom
                                    FFutureCursor = Cursors.SizeNESW;
                            }
                            else
                            if (verticalEdge == ResizeVertical.Top)
                                // right + top
                                FFutureCursor = Cursors.SizeNESW;
                            else
                                // right + bottom
                                FFutureCursor = Cursors.SizeNWSE;

                            // Returns before the immediate cursor update, so for regions and
                            // overlays the timer alone applies the new cursor.
                            return null;
                        }
                    }
                    else if (FResizePick is NodeView && FResizePick.IntersectsWithResizeArea(location))
                    {
                        // Nodes can only be resized horizontally.
                        newCursor = Cursors.SizeWE;
                    }
                    else if (FResizePick is PadView && FResizePick.IntersectsWithResizeArea(location))
                    {
                        // Pads get the diagonal resize cursor.
                        newCursor = Cursors.SizeNWSE;
                    }

                    // Apply only if the cursor changed
                    if (newCursor != Cursor)
                        Cursor = newCursor;
                }
                else
                {
                    // Clears the pick so a pending timer tick leaves the cursor alone.
                    FResizePick = null;

                    // Apply only if the cursor changed
                    if (newCursor != Cursor)
                        this.Cursor = newCursor;
                }

                return null;
            }

            public void MouseMoveReset(VL.Core.Viewer.VMouseEventArgs arg)
            {
                // Same reset as in MouseMove when nothing is picked, without any hit-testing.
                Cursor newCursor = IsResizeCursor(Cursor) ? Cursors.Default : Cursor;

                FResizePick = null;

                // Apply only if the cursor changed
                if (newCursor != Cursor)
                    this.Cursor = newCursor;
            }


            public IMouseEventHandler MouseUp(VL.Core.Viewer.VMouseEventArgs arg)
            {
                return null;
            }

            public IMouseEventHandler MouseWheel(VL.Core.Viewer.VMouseEventArgs arg)
            {
                return null;
            }

            /// <summary>
            /// Leaves the editor with the default cursor, even if the handler set a resize cursor.
            /// </summary>
            public void Dispose()
            {
                this.Cursor = Cursors.Default;
            }
        }
        
        /// <summary>
        /// Keeps the editor it was created for, together with fields for the press point, the
        /// current position and scrolling.
        /// </summary>
        internal class ValueEditorMouseHandler : MouseHandlerBase<CanvasView>
        {
            private readonly IValueEditor Editor;

            private Point FMouseDown;
            private Point FPosition;
            private bool FScrolling = false;
            /// <summary>
            /// Step size is a fixed value of 4 that nothing in this file changes.
            /// </summary>
            private int CScrollStepSize = 4;

            public ValueEditorMouseHandler(CanvasView view, VL.Core.Viewer.VMouseEventArgs initial, IValueEditor editor)
                : base(view, initial, true)
            {
                // The editor is readonly and set only here.
                Editor = editor;
            }
        }

        #endregion
    }
}
