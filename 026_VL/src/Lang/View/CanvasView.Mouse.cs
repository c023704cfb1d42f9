/*
 * Three nested mouse handlers of the canvas view: one resizes the selected elements while a border
 * is dragged, one handles clicks inside a signature view, and one shows tooltips for hovered
 * views. The resize handler sets up snapping exclusions and alignment guides in its constructor.
 * Each drag step rebuilds every rectangle from the total drag delta and pushes the edited solution
 * to the view; only the end of the drag makes that solution current and clears the shared snapping
 * and alignment state. The signature handler tracks Ctrl through keyboard events and turns
 * snapping off until it unsubscribes. The tooltip handler picks one hovered view, can delay
 * showing through a WinForms timer, and uses dynamic dispatch to reach type-specific DoMouseEnter
 * overloads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Numerics;
using System.Threading;
using Stride.Core.Mathematics;
using SkiaSharp;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using VL.Core;
using VL.Core.Viewer;
using VL.HDE.PatchEditor;
using VL.HDE.PatchEditor.Editors;
using VL.UI.Forms;
using VL.Lang.Symbols;
using VL.Lib.Basics.Resources;
using VL.Lib.Basics.Imaging;
using VL.Lib.Graphics;
using VL.Model;
using VL.Lib.Collections;
using System.Collections.Immutable;
using Microsoft.VisualStudio.Threading;
using MouseButtons = VL.Lib.IO.MouseButtons;
using static VL.Lib.Graphics.Drawing.StyleExt;

namespace VL.Lang.View
{
    partial class CanvasView
    {
        /// <summary>
        /// Resizes every selected element that implements IPositionAndSizeable while a border of
        /// the clicked view is dragged; other elements in the selection are dropped silently.
        /// </summary>
        internal class ResizeSelectedMouseHandler : MouseHandlerBase<CanvasView>
        {

            readonly ImmutableArray<Element> FElementsToResize;
            /// <summary>
            /// Recomputed from the original elements at the start of each drag step, so rectangles
            /// are always read from the state before the drag; after syncing it is remapped into
            /// the new solution so that EndMouseDrag commits the latest edit.
            /// </summary>
            Compound FCommonAncestor;
            /// <summary>
            /// Total movement since the drag began; because each step starts again from the
            /// original rectangles, the total and not the per-step delta is applied.
            /// </summary>
            PointF FAccumulatedDelta;
            VMouseEventArgs FLastMouseEvent;

            ElementView FClickedView;
            /// <summary>
            /// Which horizontal and vertical borders were grabbed, set by GetBorders from the
            /// initial click; they decide which edges WithResize moves.
            /// </summary>
            ResizeHorizontal FHorizontal;
            ResizeVertical FVertical;

            /// <summary>
            /// Minimum width and height in world units, enforced only for scalable elements.
            /// </summary>
            const int CMinResizeSize = 20;

            public ResizeSelectedMouseHandler(CanvasView view, VMouseEventArgs initial, ElementView clickedView, IEnumerable<Element> elements, IKeyEventHandler keyboardHandler)
                : base(view, initial, true)
            {

                FClickedView = clickedView;

                // Select only positionable elements
                FElementsToResize = elements.OfType<IPositionAndSizeable>().Cast<Element>().ToImmutableArray();

                // World position of the click, converted from view space when the clicked view is
                // drawn in view space.
                PointF worldLocation = Instance.ToWorldSpace(initial.Location, FClickedView.IsInViewSpace);

                FLastMouseEvent = initial;

                // Expand fills this set as a side output; those entries, their ancestors and the
                // elements it returns are all kept out of the snapping targets, so the drag does
                // not snap toward the elements being resized or their containers.
                var resizingAncestors = new HashSet<Element>();

                var ignore = FElementsToResize.Expand(e => !(e is Canvas), null, resizingAncestors);
                // Cleared first so entries left by an earlier handler do not carry over.
                Instance.dontSnapTowards.Clear();
                Instance.dontSnapTowards.AddRange(ignore.Select(e => e.Identity));

                foreach (var element in resizingAncestors.ToArray()) // Create copy because we also add while enumerating
                {
                    resizingAncestors.AddRange(element.Ancestors);
                }
                Instance.dontSnapTowards.AddRange(resizingAncestors.Select(dh => dh.Identity));

                // Finds the borders under the click and an anchor point that serves as the
                // alignment guide.
                FClickedView.GetBorders(worldLocation, out FHorizontal, out FVertical, out var point);
                if (FClickedView.Model is Node)
                    Instance.AddToBeAligned(point, VL.Lang.View.CanvasView.HorizontalAlignment.Right, false, initial.WorldLocationSnapped);


                if (FClickedView.Model is Pad pad)
                {
                    // The guide for a pad sits 7 units right of its right edge at its vertical
                    // centre; a pad at X=100, width 40, Y=50, height 20 gives (147, 60).
                    int ypos = pad.Bounds.Position.Y + pad.Bounds.Size.Height / 2;
                    int offset = 7; // To avoid jiggling
                    Instance.AddToBeAligned(new PointF(pad.Bounds.Position.X + pad.Bounds.Size.Width + offset, ypos), VL.Lang.View.CanvasView.HorizontalAlignment.Right, false, initial.WorldLocationSnapped);
                }


                // Moves the anchor left by 1 plus half the pin width before registering it as a
                // centred guide.
                point = new PointF(point.X - 1f - VC.NodePinSize.Width / 2, point.Y); // node bounds is in the middle of the pin

                if (FClickedView.Model is Node)
                    Instance.AddToBeAligned(point, VL.Lang.View.CanvasView.HorizontalAlignment.Center, false, initial.WorldLocationSnapped, clickedView);

            }

            protected override IMouseEventHandler MouseDrag(VMouseEventArgs arg, PointF delta, PointF worldDelta)
            {
                // Either in view or in world
                PointF posistionDelta = FClickedView.IsInViewSpace ? Instance.ToWorldSpace(delta, true) : worldDelta;

                FAccumulatedDelta = FAccumulatedDelta.Plus(posistionDelta);

                FCommonAncestor = FElementsToResize.GetCommonAncestor();

                foreach (var element in FElementsToResize)
                {
                    // Only the horizontal component is applied by default; any other element gets
                    // a vertical change of 0, so only its width changes.
                    var deltaX = (int)FAccumulatedDelta.X;
                    int deltaY = 0;

                    // Added to prevent undocking overlays when resizing them

                    // Fix for Node + DataHub, only those can resize sideways
                    if (element is Pad || element is Overlay || (element as Node)?.IsAnyRegion == true)
                        deltaY = (int)FAccumulatedDelta.Y;

                    // Reads the element from the ancestor, which after the first loop pass comes
                    // from the edited solution, so each element builds on the edits made earlier
                    // in this step.
                    var positionAble = element.GetFrom(FCommonAncestor) as IPositionAndSizeable;
                    var newRectangle = new Rectangle2(positionAble.Position, positionAble.Size).WithResize(deltaX, deltaY, FHorizontal, FVertical);

                    // Check min size for scalable objects (like groups!), keep inside old rectangle for completely gone spreaded coordinates
                    if (element.Kind.HasFlag(ElementKind.Scalable))
                    {
                        // A scalable element shrunk to 15×80 becomes 20×80; its position stays as
                        // WithResize computed it.
                        if (newRectangle.Size.Width < CMinResizeSize || newRectangle.Size.Height < CMinResizeSize)
                        {
                            newRectangle = new Rectangle2(newRectangle.Position, new Size2(Math.Max(newRectangle.Size.Width, CMinResizeSize), Math.Max(newRectangle.Size.Height, CMinResizeSize)));
                        }
                    }

                    // Each With call returns a new immutable element; the size edit is applied on
                    // top of the position edit.
                    positionAble = positionAble.WithPosition(newRectangle.Position) as IPositionAndSizeable;
                    positionAble = positionAble.WithSize(newRectangle.Size) as IPositionAndSizeable;

                    // Track common ancestor for multiselections (to check if e.g. multiple dhs can be yanked inside an iobox/overlay indicator)
                    FCommonAncestor = FCommonAncestor.GetFrom((Compound)(positionAble as Element).Solution);
                }

                // Pushes the edited solution to the view without making it current, so
                // intermediate steps do not become separate document states.
                var newSolution = Instance.SyncViewAndModel(FCommonAncestor.Solution, true);
                Instance.Inspektor?.Invalidate(false);
                // Remaps the ancestor into the solution the view now holds; later steps recompute
                // it from the original elements anyway.
                FCommonAncestor = newSolution.GetNewElement(FCommonAncestor);

                FLastMouseEvent = arg;

                return base.MouseDrag(arg, delta, worldDelta);
            }

            /// <summary>
            /// Commits the last synced solution once with the DragDrop update kind, then removes
            /// the snapping exclusions and alignment guides that the constructor set up.
            /// </summary>
            protected override IMouseEventHandler EndMouseDrag(VMouseEventArgs arg)
            {
                FCommonAncestor.Solution.MakeCurrent(SolutionUpdateKind.DragDrop, null);
                Instance.dontSnapTowards.Clear();
                Instance.SetNothingToBeAligned();
                return base.EndMouseDrag(arg);
            }

        }

        /// <summary>
        /// Handles the mouse while it is over a signature view: selects pins, toggles the signature
        /// opener and opens the inspector for data hubs.
        /// </summary>
        class SignatureMouseHandler : MouseEnterLeaveHandler
        {
            readonly SignatureView Instance;
            IKeyEventHandler FKeyboardHandler;
            /// <summary>
            /// Set from the CtrlKey flag on both key down and key up, so it holds the modifier
            /// state of the most recent key event.
            /// </summary>
            bool FCtrlPressed;

            public SignatureMouseHandler(SignatureView view, VMouseEventArgs initial, IKeyEventHandler keyboardHandler)
            {
                Instance = view;
                FKeyboardHandler = keyboardHandler;
                if (FKeyboardHandler != null)
                {
                    FKeyboardHandler.KeyDownEvent += FKeyboardHandler_KeyDownEvent;
                    FKeyboardHandler.KeyUpEvent += FKeyboardHandler_KeyUpEvent;
                }

                // Snapping stays off while this handler is active; UnsubscribeKeyboardHandler
                // turns it back on and must run on every exit path, or snapping stays disabled and
                // the key events stay subscribed.
                Instance.CanvasView.DisableSnapping();
            }

            /// <summary>
            /// Runs when this handler hands control away: when an editor took the click or when the
            /// mouse leaves the signature.
            /// </summary>
            void UnsubscribeKeyboardHandler()
            {
                if (FKeyboardHandler != null)
                {
                    FKeyboardHandler.KeyDownEvent -= FKeyboardHandler_KeyDownEvent;
                    FKeyboardHandler.KeyUpEvent -= FKeyboardHandler_KeyUpEvent;
                }
                Instance.CanvasView.ReenableSnapping();
            }

            void FKeyboardHandler_KeyDownEvent(object sender, VKeyEventArgs e)
            {
                FCtrlPressed = e.CtrlKey;
            }

            void FKeyboardHandler_KeyUpEvent(object sender, VKeyEventArgs e)
            {
                FCtrlPressed = e.CtrlKey;
            }

            public override IMouseEventHandler MouseDown(VMouseEventArgs arg)
            {
                // An editor under the cursor takes precedence and receives the mouse down itself.
                var handler = ViewHelpers.GetEditorHandler(Instance, arg);
                if (handler != null)
                    return handler.MouseDown(arg);
                // An editor has handled it. Probably we should not provide a handler then. The subsequent view mysteriously receives a "MouseUp" event event though
                if (arg.Handled)
                {
                    UnsubscribeKeyboardHandler(); // makes sure alignment isn't handled anymore on pins
                    return null;
                }
                if (arg.Button == MouseButtons.Left)
                {
                    // Takes the topmost patch-castable view other than the patch itself; the
                    // result is null unless that view is a pin.
                    var pinView = Instance
                                    .GetPickPath<IPatchCastView>(arg.Location, PickyReason.Any)
                                    .Where(ev => !(ev is PatchView))
                                    .FirstOrDefault() as PinView;
                    if (pinView != null)
                    {
                        // Ctrl toggles the pin in the existing selection; without Ctrl the pin
                        // becomes the only selected item.
                        if (FCtrlPressed) //toggle selection
                            Instance.CanvasView.ToggleSelection(arg, pinView);
                        else
                        {
                            Instance.CanvasView.ClearSelection();
                            Instance.CanvasView.AddToSelection(pinView);
                        }

                        if (!pinView.Pin.ParentPatch.SortPinsByX) // there should not be anything to align, i.e. when an instance inside a loop is resorted
                            return new PinViewMouseHandler(Instance.CanvasView, arg, pinView);
                    }
                    else
                    {
                        // A left click beside the pins deselects only this signature's pins.
                        Instance.CanvasView.RemoveFromSelection(Instance.PinViews);
                    }
                    Instance.CanvasView.RequestUpdateSceneAndDraw();
                }
                return this;
            }

            public override IMouseEventHandler MouseUp(VMouseEventArgs arg)
            {
                // Left release toggles the opener when it is hit; a middle release opens the
                // inspector for the first data hub under the cursor.
                ViewHelpers.HideCanvasInspektor(Instance, arg);

                var pickedViews = ViewHelpers.StandardGetPicks(Instance, arg.Location, PickyReason.Any);

                if (arg.Button == MouseButtons.Left)
                {
                    CheckSignatureToggles(pickedViews, arg);
                }
                else if (MouseTricks.MiddleButtonPressed(arg))
                {
                    var dhView = pickedViews.OfType<DataHubView>().FirstOrDefault();
                    if (dhView != null)
                        Instance.CanvasView.ShowInspektor(dhView);
                }
                return this;
            }

            public void CheckSignatureToggles(IEnumerable<View> pickedViews, VMouseEventArgs arg)
            {
                var signature = pickedViews.OfType<SignatureView>().FirstOrDefault();
                // A pick rectangle of VC.NormalPickArea centred on the cursor, converted to world
                // space, is tested against the opener.
                var rect = arg.Location.GetRectangleForCenterAndSize(VC.NormalPickArea);

                if (signature?.IntersectsWithOpener(Instance.CanvasView.ToWorldSpace(rect, signature.IsInViewSpace)) == true)
                {
                    // Flips whether the signature is shown and repaints the patch explorer.
                    signature.Showing = !signature.Showing;
                    Instance.CanvasView.FPatchExplorer.Invalidate(false);
                }
            }

            public override IMouseEventHandler ViewsEnteredOrLeft(IEnumerable<View> enteredViews, IEnumerable<View> hoveredViews, IEnumerable<View> leftViews, VMouseEventArgs arg)
            {
                // Entering the inspector hands over to its handler; once the signature itself is
                // no longer hovered, this handler unsubscribes and returns null.
                if (enteredViews.Any(v => v is InspektorView))
                {
                    return new InspektorMouseHandler(Instance.CanvasView.Inspektor, arg);
                }
                else if (!hoveredViews.Contains(Instance))
                {
                    UnsubscribeKeyboardHandler();
                    return null;
                }
                return this;
            }
        }

        partial class ToolTipMouseHandler : MouseEnterLeaveHandlerSingle, IDisposable
        {
            /// <summary>
            /// At most one pending delayed tooltip; DiscardTimer stops and disposes it before a new
            /// one is created.
            /// </summary>
            System.Windows.Forms.Timer FTimer;
            /// <summary>
            /// Last sink or source state of a hovered border control point; the tooltip is shown
            /// again only when this state changes.
            /// </summary>
            bool FHoveredAsSink;
            View FActiveView;
            /// <summary>
            /// While set, MouseEnter and MouseMove return early so the candidate's tooltip stays in
            /// place.
            /// </summary>
            VL.Core.View.IConnectable FConnectionCandidate;
            readonly IKeyEventHandler FKeyboardHandler;

            VL.HDE.Tooltip ToolTip => Instance.Tooltip;

            public ToolTipMouseHandler(CanvasView instance, IKeyEventHandler keyboardHandler) : base(instance)
            {
                FKeyboardHandler = keyboardHandler;
            }

            public override void Dispose()
            {
                Hide();
            }

            /// <summary>
            /// Stops any pending timer as well, so a delayed tooltip cannot appear after hiding.
            /// </summary>
            public void Hide()
            {
                var toolTip = ToolTip;
                if (toolTip != null)
                {
                    toolTip.Subscription = null;
                    toolTip.Hide();
                }
                Instance.HideConnectionIndicator();
                DiscardTimer();
            }

            private void FKeyboardHandler_KeyDownEvent(object sender, VKeyEventArgs e)
            {
                // The tooltip-help shortcut opens the active view's help URL through the shell; a
                // missing or blank URL does nothing.
                if (e.KeyCode == Shortcuts.TooltipHelp)
                {
                    if (!string.IsNullOrWhiteSpace(FActiveView?.HelpUrl))
                        System.Diagnostics.Process.Start(new ProcessStartInfo(FActiveView.HelpUrl) { UseShellExecute = true });
                }

            }

            public override IMouseEventHandler ViewsEnteredOrLeft(IEnumerable<View> enteredViews, IEnumerable<View> hoveredViews, IEnumerable<View> leftViews, VMouseEventArgs arg)
            {
                // Overlays and temporary control point views never get a tooltip. Data hubs win
                // first, and of several the one whose centre is nearest the cursor; node or region
                // views come next; then any other view except explorer and name-and-category
                // views; otherwise the tooltip target becomes null.
                var hoistedViews = hoveredViews.OfType<View>().Where(v => !(v is OverlayView) && !Instance.IsTempControlPointView(v as ElementView));

                if (hoistedViews.OfType<DataHubView>().Any())
                    SetCurrentView(hoistedViews.OfType<DataHubView>().Select(GetCodeElementView).NearestTo(arg.WorldLocation, v => v.Bounds.Center()), arg);
                else if (hoistedViews.OfType<NodeOrRegionView>().Any())
                {
                    var nroView = hoistedViews.OfType<NodeOrRegionView>().FirstOrDefault();

                    SetCurrentView(GetCodeElementView(nroView), arg);
                }
                else if (hoistedViews.Any())
                    SetCurrentView(hoistedViews.Where(v => !(v is ExplorerView) && !(v is NameAndCategoryView)).FirstOrDefault(), arg);
                else
                    SetCurrentView(null, arg);

                return this;
            }

            protected override void MouseEnter(View view, VMouseEventArgs arg)
            {
                if (FConnectionCandidate != null)
                    return;

                // Checking the parent for a valid tool tip is a workaround because the Panel has by default a black background
                // When a panel would represent the tooltip the first time we draw it everything looks fine (thats a win32 thing)
                // But when we translate the panel the second time everything looks black.
                // This workaround allows us to create the real tool tip elsewhere (maybe from print nodes)

                var parentView = view;
                // Walks up to the nearest view, the view itself included, that has a tooltip.
                while (parentView != null && parentView.Tooltip == null)
                    parentView = parentView.ParentView;

                // Non-element views show the tooltip of that ancestor, after the configured delay.
                if (!(view is ElementView) && parentView?.Tooltip != null)
                {
                    var tooltipDelay = VL.UI.Core.SettingsManager.Settings.TooltipStdDelayInMilliSeconds.Value;
                    // A delay of 0 or less shows the tooltip at once; 500 shows it once after 500
                    // ms, because the tick handler discards the timer before showing.
                    if (tooltipDelay > 0)
                    {
                        DiscardTimer();
                        FTimer = new System.Windows.Forms.Timer() { Interval = tooltipDelay };
                        FTimer.Start();
                        FTimer.Tick += (s, e) =>
                        {
                            DiscardTimer();
                            // The dynamic cast picks the DoMouseEnter overload by the view's
                            // runtime type: PadView, PinView, or the general View version.
                            DoMouseEnter((dynamic)parentView, arg);
                        };
                    }
                    else
                        DoMouseEnter(parentView, arg);
                }
                else
                {
                    var cView = view as ElementView;
                    // An element view or the element view that directly contains the hovered view
                    // receives the tooltip.
                    if (cView == null)
                        cView = view.ParentView as ElementView;
                    if (cView != null)
                    {
                        if (cView.Model != null)
                        {
                            // Data hubs that are not IO boxes show immediately without delay, but
                            // only when they are neither temporary control points nor control
                            // points inside a link.
                            if (cView is DataHubView && !cView.Model.IsIOBox())
                            {
                                var pad = cView.Model as VL.Model.DataHub;
                                if (!Instance.IsTempControlPointView(cView) && pad != null && !pad.IsControlPointInLink())
                                    DoMouseEnter((dynamic)cView, arg);
                            }
                            else
                            {
                                var tooltipDelay = VL.UI.Core.SettingsManager.Settings.TooltipStdDelayInMilliSeconds.Value;
                                if (tooltipDelay > 0)
                                {
                                    DiscardTimer();
                                    FTimer = new System.Windows.Forms.Timer() { Interval = tooltipDelay };
                                    FTimer.Start();
                                    FTimer.Tick += (s, e) =>
                                    {
                                        DiscardTimer();
                                        DoMouseEnter((dynamic)cView, arg);
                                    };
                                }
                                else
                                    DoMouseEnter((dynamic)cView, arg);
                            }
                        }
                    }
                }

                // The hovered flag is set whether or not a tooltip gets shown.
                view.Hovered = true;
                base.MouseEnter(view, arg);
            }

            protected override void MouseMove(View view, VMouseEventArgs arg)
            {
                if (FConnectionCandidate != null)
                    return;

                // The connection indicator follows the cursor on every move.
                Instance.ShowConnectionIndicator(view, arg.Location);

                var cpView = view as ControlPointView;
                if (cpView != null && cpView.ControlPoint.IsBorderControlPoint)
                {
                    // Border control points report whether the cursor is on their sink side; a
                    // change re-runs DoMouseEnter so the tooltip content follows the side.
                    bool hoveredAsSink = cpView.HoveredAsSink(arg.WorldLocation);
                    if (FHoveredAsSink != hoveredAsSink)
                    {
                        FHoveredAsSink = hoveredAsSink;
                        DoMouseEnter(cpView, arg);
                    }
                }
                base.MouseMove(view, arg);
            }

            void DiscardTimer()
            {
                if (FTimer != null)
                {
                    FTimer.Stop();
                    FTimer.Dispose();
                    FTimer = null;
                }
            }

            void DoMouseEnter(View view, VMouseEventArgs arg)
            {
                // The tooltip is anchored at the bottom-left of the combined bounds of the view
                // and its child views; bounds with X=10, Y=20 and height 30 give (10, 50).
                var bounds = DrawingExtensions.GetBounds(view.Views.Concat(view.YieldReturn()).Select(v => v.Bounds));
                var point = new PointF(bounds.X, bounds.Y + bounds.Height).ToPoint();
                // Invokes the view's tooltip delegate before the tooltip is prepared and shown
                // with the canvas scope.
                view.Tooltip();
                PrepareToolTip(view, point, false, false);
                ToolTip.Subscription = ViewHelpers.ShowTooltip(view, Instance.Scope);
            }

            public void SetConnectionCandidate(VL.Core.View.IConnectable candidate, VMouseEventArgs arg)
            {
                // Re-shows the tooltip only when the candidate changes, using dynamic dispatch on
                // its runtime type.
                if (FConnectionCandidate != candidate)
                {
                    FConnectionCandidate = candidate;
                    DoMouseEnter((dynamic)FConnectionCandidate, arg);
                }
            }


            void DoMouseEnter(PadView view, VMouseEventArgs arg)
            {
                var pad = view.Pad;
                // Comment pads get no tooltip; hyperlink pads are shown with the canvas scope,
                // other pads without it.
                if (pad.IsComment)
                    return;
                PrepareToolTip(view, view.TooltipLocation, false, false);
                if (pad.IsHyperLink)
                {
                    ToolTip.Subscription = ViewHelpers.ShowTooltip(view, Instance.Scope);
                    return;
                }
                ToolTip.Subscription = ViewHelpers.ShowTooltip(view);
            }


            void DoMouseEnter(PinView view, VMouseEventArgs arg)
            {
                // Pin tooltips are placed at the pin's own tooltip location and shown without the
                // canvas scope.
                PrepareToolTip(view, view.TooltipLocation, false, false);
                ToolTip.Subscription = ViewHelpers.ShowTooltip(view);
            }
        }

    }



}
