/*
 * Handles mouse interaction on the canvas: dragging process-explorer entries and signature pins to
 * reorder them, and showing tooltips for the views under the cursor. Each drag handler moves the
 * grabbed item within a clamped range and re-sorts its group by position. When that order differs
 * from the stored one, it rebuilds the patch model in the new order and syncs view and model; on
 * release it rebuilds once more and makes that solution current. The tooltip handler picks one
 * hovered view, may wait on a timer, then shows its text through a `DoMouseEnter` overload chosen
 * by runtime type. Those overloads can keep a live data subscription in `ToolTip.Subscription`,
 * which `Hide` clears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Collections.Immutable;
using System.Runtime.CompilerServices;

using Keys = System.Windows.Forms.Keys;
using Timer = System.Windows.Forms.Timer;

using VL.HDE;
using VL.Core;
using VL.Core.View;
using VL.Core.Viewer;
using VL.Core.Properties;
using VL.Lang.Symbols;
using VL.Lang.Symbols.SymbolRendering;
using VL.Model;
using VL.Model.Serialization;
using VL.Core.CompilerServices;
using VL.Core.Utils;
using FENROLIO.Utils.VMath;
using VL.Lib.Reactive;

using Path = VL.Model.Path;
using System.Reactive.Subjects;
using System.Reactive;
using System.Reactive.Disposables;
using System.Diagnostics;
using VL.Lang.View.ControlSkinning;
using SharpDX;
using VL.Core.Viewer.CreateBoxMouseHandler;
using VL.Lang.View.Skins;
using VL.Lang.PublicAPI;
using System.Threading;
using VL.ExplorerTree;


namespace VL.Lang.View
{
    public partial class CanvasView : CompoundView, ISelectionProvider
    {
        internal partial class ProcessExplorerMouseHandler : MouseHandlerBase<CanvasView>
        {
            protected override IMouseEventHandler MouseDrag(VMouseEventArgs arg, PointF delta, PointF worldDelta)
            {
                // X stays pinned to FX and Y is clamped into [FMin, FMax]; e.g. with FMin 0, FMax
                // 100, a Y of 95 dragged by 10 ends at 100.
                FPickedEntry.Position = new PointF(this.FX, Math.Min(Math.Max(FMin, FPickedEntry.Position.Y + worldDelta.Y), FMax));

                // Sorting by the new Y positions gives the order the entries should have after
                // this drag step.
                var orderEntries = FAllEntries.OrderBy(ev => ev.Position.Y);
                var changed = false;
                var i = 0;
                // Walks the sorted entries alongside the stored order and stops at the first index
                // whose identities differ; e.g. A at 10 and B at 20, with A dragged to 25, sort to
                // B, A, so index 0 compares B with A and marks a change.
                foreach (var entry in orderEntries)
                {
                    // Compares model identities rather than object references.
                    if ((entry.EntryModel as Element).Identity != (this.FAllEntries[i++].EntryModel as Element).Identity)
                    {
                        changed = true;
                        break;
                    }
                }
                // Only a real reorder rebuilds the model, so plain movement within the same slot
                // does no model work.
                if (changed)
                {
                    // Stores the new order so the next drag step compares against it.
                    FAllEntries = orderEntries.ToImmutableArray();
                    // The fragments go into the process definition in the dragged order; each
                    // entry model is cast to Fragment.
                    var pd = this.FMasterPatch.ProcessDefinition.WithFragments(FAllEntries.Select(e => e.EntryModel as Fragment));
                    var p = this.FMasterPatch.WithProcessDefinition(pd);
                    // Syncs view and model but does not make the solution current; that happens
                    // only when the drag ends.
                    FCurrentSolution = Instance.SyncViewAndModel(p.Solution, true);
                }
                
                return base.MouseDrag(arg, delta, worldDelta);
            }

            /// <summary>
            /// On release the definition is rebuilt from the final order even if nothing moved,
            /// then made current with a full update.
            /// </summary>
            protected override IMouseEventHandler EndMouseDrag(VMouseEventArgs arg)
            {
                var pd = this.FMasterPatch.ProcessDefinition.WithFragments(FAllEntries.Select(e => e.EntryModel as Fragment));
                var p = this.FMasterPatch.WithProcessDefinition(pd);
                var sol = Instance.SyncViewAndModel(p.Solution, true);
                sol.MakeCurrent(VLSession.SolutionUpdateKind.All, null);
                return base.EndMouseDrag(arg);
            }
        }



       /// <summary>
       /// Reorders the pins on one side of a signature by dragging a pin view horizontally.
       /// </summary>
       internal class PinViewMouseHandler : MouseHandlerBase<CanvasView>
        {
            ImmutableArray<PinView> FAffectedPinViews;
            readonly ImmutableArray<Pin> FOtherPins;
            ImmutableArray<PinView> FPinViewsToMove;
            Solution FCurrentSolution;
            Patch FPatch;
            SignatureView FSignatureView;

            public PinViewMouseHandler(CanvasView view, VMouseEventArgs initial, PinView clickedPin) : 
                base(view, initial, true)
            {
                // Every selected node must belong to the same solution as this view's model;
                // otherwise a ModelSyncException is thrown before any handler state is set.
                if (!Instance.SelectedNodes.All((n) => n.Model.Solution == view.Model.Solution))
                {
                    throw new ModelSyncException();
                }

                clickedPin.Body.MoveToFront();
                // Collects every pin view in the signature that shows the clicked pin's identity,
                // so all of them move together.
                FPinViewsToMove = (clickedPin.ParentView as SignatureView).PinViews.Where(pv => pv.Pin.Identity == clickedPin.Pin.Identity).ToImmutableArray();
                FSignatureView = clickedPin.ParentView as SignatureView;

                FPatch = FSignatureView.Patch;
                // Only pins on the same side as the clicked one (inputs or outputs) take part in
                // the reorder.
                FAffectedPinViews = FSignatureView.PinViews.Where(p => p.Pin.IsInput == clickedPin.Pin.IsInput).ToImmutableArray();
                // The remaining pins of the patch are kept aside and appended after the reordered
                // side whenever the pin list is rebuilt.
                this.FOtherPins = clickedPin.Pin.ParentPatch.Pins.Except(FAffectedPinViews.Select(pv => pv.Pin)).ToImmutableArray();
                this.FCurrentSolution = view.Canvas.Solution;
            }

            protected override IMouseEventHandler MouseDrag(VMouseEventArgs arg, PointF delta, PointF worldDelta)
            {
                // With no matching pin views the drag changes nothing and only the base handling
                // runs.
                if (FPinViewsToMove.Any())
                {
                    // X is clamped between 0 and the signature width minus the width of the last
                    // affected pin view; e.g. width 200 and a last pin 20 wide allow X up to 180.
                    foreach (var p in FPinViewsToMove)
                        p.Position = new PointF(Math.Min(Math.Max(0f, p.Position.X + worldDelta.X), this.FSignatureView.Size.Width - FAffectedPinViews.Last().Bounds.Width), p.Position.Y);

                    var orderPins = FAffectedPinViews.OrderBy(pv => pv.Position.X);
                    var changed = false;
                    var i = 0;
                    // Same first-mismatch check as the explorer drag, here on pin identities
                    // ordered by X.
                    foreach (var cp in orderPins)
                    {
                        if (cp.Pin.Identity != this.FAffectedPinViews[i++].Pin.Identity)
                        {
                            changed = true;
                            break;
                        }
                    }
                    if (changed)
                    {
                        FAffectedPinViews = orderPins.ToImmutableArray();

                        // Pins of the dragged side come first in their new order, followed by the
                        // untouched pins.
                        var p = this.FPatch.WithPins(orderPins.Select(pv => pv.Pin).Concat(this.FOtherPins));
                        FCurrentSolution = Instance.SyncViewAndModel(p.Solution, true);
                    }
                }
                return base.MouseDrag(arg, delta, worldDelta);
            }

            protected override IMouseEventHandler EndMouseDrag(VMouseEventArgs arg)
            {
                // Commits the final order on release, whether or not it changed, and makes the
                // resulting solution current.
                var p = this.FPatch.WithPins(this.FAffectedPinViews.Select(pv => pv.Pin).Concat(this.FOtherPins));
                var sol = Instance.SyncViewAndModel(p.Solution, true);

                sol.MakeCurrent(VLSession.SolutionUpdateKind.All, null);
                return base.EndMouseDrag(arg);
            }
        }

        partial class ToolTipMouseHandler : MouseEnterLeaveHandlerSingle, IDisposable
        {
            /// <summary>
            /// Delay timer for a pending tooltip; at most one exists, because a new one is created
            /// only after `DiscardTimer`.
            /// </summary>
            private Timer FTimer;
            /// <summary>
            /// Which side of a border control point the cursor was last over; `MouseMove` compares
            /// against it to refresh only when the side flips.
            /// </summary>
            private bool FHoveredAsSink;
            private View FActiveView;
            private readonly IKeyEventHandler FKeyboardHandler;
            /// <summary>
            /// While set, `MouseEnter` and `MouseMove` return early so hovering does not replace
            /// the tooltip of the drag-connect target.
            /// </summary>
            private IConnectable FConnectionCandidate;

            private Tooltip ToolTip
            {
                get { return Instance.Tooltip; }
            }

            public ToolTipMouseHandler(CanvasView instance, IKeyEventHandler keyboardHandler)
                : base(instance)
            {
                this.FKeyboardHandler = keyboardHandler;
            }

            /// <summary>
            /// Disposing only hides, which also drops the live subscription and any pending timer.
            /// </summary>
            public override void Dispose()
            {
                Hide();
            }

            public void Hide()
            {
                // Clearing the subscription first stops live value updates from writing into a
                // tooltip that is being hidden.
                ToolTip.Subscription = null;
                
                // Stopping the timer keeps a delayed tooltip from popping up after the hide.
                DiscardTimer();
                Instance.Tooltip.Hide();
                Instance.HideConnectionIndicator();
            }

            void FKeyboardHandler_KeyDownEvent(object sender, VKeyEventArgs e)
            { 
                // F1 opens the active view's help URL; a null, empty or whitespace URL does
                // nothing.
                if (e.KeyCode == Keys.F1)
                {
                    var helpUrl = FActiveView?.HelpUrl;
                    if (!string.IsNullOrWhiteSpace(helpUrl))
                    {
                        Process.Start(helpUrl);
                    }
                }
            }

            /// <summary>
            /// Chooses one view by precedence: a data hub, then a node in a patch, then the last
            /// other hovered view that is neither an explorer nor a name-and-category view, else
            /// null. Returning this keeps the handler active.
            /// </summary>
            public override IMouseEventHandler ViewsEnteredOrLeft(IEnumerable<View> enteredViews, IEnumerable<View> hoveredViews, IEnumerable<View> leftViews, VMouseEventArgs arg)
            {
                // Overlay views and temporary control-point views are dropped up front so they
                // never take the tooltip.
                var viewsToBeConsidered = hoveredViews.OfType<View>().Where(v => !(v is OverlayView)
                    && !Instance.IsTempControlPointView(v as ElementView));
                
                if (viewsToBeConsidered.OfType<DataHubView>().Any())
                {
                    SetCurrentView(CanvasView.GetCodeElementView(viewsToBeConsidered.OfType<DataHubView>().FirstOrDefault()), arg);
                }
                else if (viewsToBeConsidered.OfType<INodeInPatchView>().Any())
                {
                    var nipv = viewsToBeConsidered.OfType<INodeInPatchView>().FirstOrDefault() as View;
                    SetCurrentView(CanvasView.GetCodeElementView(nipv), arg);
                }
                else if (viewsToBeConsidered.Any())
                {
                    // Can be null when only explorer or name views remain, which clears the
                    // current view.
                    var currentView = viewsToBeConsidered.Where(v => !(v is ExplorerView) && !(v is NameAndCategoryView)).LastOrDefault();
                    SetCurrentView(currentView, arg);
                }
                else
                {
                    SetCurrentView(null, arg);
                }
                return this;
            }

            protected override void MouseEnter(View view, VMouseEventArgs arg)
            {
                // Don't update tooltips while drag-connecting
                if (FConnectionCandidate != null)
                    return;
                
                // A view with its own tooltip delegate uses the generic overload; others go
                // through their element view.
                if (view.Tooltip != null)
                {
                    var delay = Settings.Default.TooltipStdDelayInMilliSeconds;
                    // A delay of zero or less shows the tooltip at once instead of starting a
                    // timer.
                    if (delay > 0)
                    {
                        // An earlier timer is discarded first, and DiscardTimer in the tick handler
                        // stops this one, so it fires only once.
                        DiscardTimer();
                        FTimer = new Timer() { Interval = delay };
                        FTimer.Start();
                        FTimer.Tick += (s, e) =>
                        {
                            // The tick handler discards the timer first, so each delayed tooltip
                            // fires only once.
                            DiscardTimer();
                            DoMouseEnter(view, arg);
                        };
                    }
                    else
                        DoMouseEnter(view, arg);
                }
                else
                {
                    // Falls back to the parent so hovering a child part of an element still finds
                    // the element view.
                    var codeView = view as ElementView ?? view.ParentView as ElementView;
                    if (codeView != null && codeView.Model != null)
                    {
                        // Data hubs that are not IO boxes show at once, without the delay, unless
                        // they are temporary or control points inside a link.
                        if (codeView is DataHubView && !codeView.Model.IsIOBox())
                        {
                            var dataHub = codeView.Model as DataHub;
                            if (!Instance.IsTempControlPointView(codeView) && dataHub != null && !dataHub.IsControlPointInLink())
                            {
                                // The dynamic cast picks the `DoMouseEnter` overload by runtime
                                // type, so, for example, a PinView reaches the pin overload.
                                DoMouseEnter((dynamic)codeView, arg);
                            }
                        }
                        else
                        {
                            var delay = Settings.Default.TooltipStdDelayInMilliSeconds;
                            if (delay > 0)
                            {
                                DiscardTimer();
                                FTimer = new Timer() { Interval = delay };
                                FTimer.Start();
                                FTimer.Tick += (s, e) =>
                                {
                                    DiscardTimer();
                                    DoMouseEnter((dynamic)codeView, arg);
                                };
                            }
                            else
                            {
                                DoMouseEnter((dynamic)codeView, arg);
                            }
                        }
                    }
                }
                // Marks the view hovered whichever tooltip branch ran; the early return above
                // skips this while drag-connecting.
                view.Hovered = true;

                base.MouseEnter(view, arg);
            }

            protected override void MouseMove(View view, VMouseEventArgs arg)
            {
                // Don't update tooltips while drag-connecting
                if (FConnectionCandidate != null)
                    return;
                
                // The connection indicator follows the cursor on every move.
                Instance.ShowConnectionIndicator(view, arg.WorldLocation);

                var controlPointView = view as ControlPointView;
                if (controlPointView != null && controlPointView.ControlPoint.IsBorderControlPoint)
                {
                    // Border control points report a different part depending on the side under
                    // the cursor, so the tooltip is rebuilt when that side changes.
                    var hoveredAsSink = controlPointView.HoveredAsSink(arg.WorldLocation);
                    if (this.FHoveredAsSink != hoveredAsSink)
                    {
                        DoMouseEnter(controlPointView, arg);
                    }
                }

                var linkView = view as LinkView;
                if (linkView != null)
                {
                    // Link tooltips are rebuilt on each move because they sit at the cursor
                    // position and react to Ctrl.
                    DoMouseEnter(linkView, arg);
                }

                base.MouseMove(view, arg);
            }

            /// <summary>
            /// Safe to call repeatedly; it does nothing when no timer is pending.
            /// </summary>
            void DiscardTimer()
            {
                if (this.FTimer != null)
                {
                    this.FTimer.Stop();
                    this.FTimer.Dispose();
                    this.FTimer = null;
                }
            }

            void DoMouseEnter(View view, VMouseEventArgs arg)
            {
                //show the tooltip at the lower left corner of the node
                var bounds = view.Views.Concat(view.YieldReturn()).Select(v => v.Bounds).GetBounds();
                // The tooltip is anchored at the bottom-left corner of those bounds.
                var location = new PointF(bounds.X, bounds.Y + bounds.Height).ToPoint();

                // With hints turned off the text starts empty, but the F1 hint can still be
                // appended.
                var toolTip = Settings.Default.TooltipShowHints ? view.Tooltip() : "";
                if (!string.IsNullOrEmpty(view.HelpUrl))
                    toolTip += " [F1]";
                ShowToolTip(view, location, toolTip, false, false);
            }

            public void SetConnectionCandidate(IConnectable candidate, VMouseEventArgs arg)
            {
                // Only a changed candidate refreshes the tooltip, so repeated calls with the same
                // target do nothing.
                if (FConnectionCandidate != candidate)
                {
                    FConnectionCandidate = candidate;
                    DoMouseEnter((dynamic)FConnectionCandidate, arg);
                }
            }

            void DoMouseEnter(PadView view, VMouseEventArgs arg)
            {
                var pad = view.Pad;

                if (pad.IsComment)
                    return; // No tooltip for comments. They are special.

                // Shows the general element tooltip first; the live value subscription below then
                // attaches to it.
                DoMouseEnter(view as ElementView, arg);
                
                if (!view.CompileTimeError)
                {
                    string liveValue = null;
                    var s = pad.GetSymbol() as IPadSymbol;
                    // A static value is rendered only when the pad has a symbol, no incoming
                    // links, no slot and a closed type; a null CLR value falls back to the type's
                    // default.
                    if (s != null && s.IncomingLinks.None() && pad.Slot == null && s.Type.IsClosed())
                        liveValue = Values.Render(s.GetClrValue() ?? Values.Default(s.Type), 128, 2);
                    ToolTip.Subscription = ViewHelpers.SubscribeToDataStreamAndUpdateToolTip(pad, Instance, ElementPart.None, liveValue);
                }
            }

            void DoMouseEnter(PinView view, VMouseEventArgs arg)
            {
                var pin = view.Pin;

                var info = pin.GetTooltip();
                // The fourth argument is true only when the pin belongs to a Node.
                ShowToolTip(view, view.TooltipLocation, info, pin.Parent is Node, false);

                if (!view.CompileTimeError)
                {
                    string liveValue = null;
                    var s = pin.GetSymbol() as IPinSymbol;
                    if (s != null)
                    {
                        // An unused pin shows a fixed note; an unconnected input with a closed
                        // type shows its current or default value.
                        if (s.IsUnused)
                            liveValue = "Pin not in use!";
                        else if (s.IsInput && !s.IsConnected && s.Type.IsClosed())
                            liveValue = Values.Render(s.GetClrValue() ?? Values.Default(s.Type), 128, 2);
                    }
                    ToolTip.Subscription = ViewHelpers.SubscribeToDataStreamAndUpdateToolTip(pin, Instance, ElementPart.None, liveValue);
                }
            }

            void DoMouseEnter(ControlPointView view, VMouseEventArgs arg)
            {
                var cp = view.ControlPoint;
                var part = ElementPart.None;

                // Only border control points distinguish sides: hovered as sink maps to
                // HighlightControlPointInSource, otherwise to HighlightControlPointInTarget.
                if (view.ControlPoint.IsBorderControlPoint)
                {
                    // Stored so `MouseMove` can detect the next side change.
                    FHoveredAsSink = view.HoveredAsSink(arg.WorldLocation);
                    part = FHoveredAsSink ? ElementPart.HighlightControlPointInSource : ElementPart.HighlightControlPointInTarget;
                }

                var info = cp.GetTooltip(part);
                
                ShowToolTip(view, view.TooltipLocation, info, true, false);

                if (!view.CompileTimeError)
                {
                    ToolTip.Subscription = ViewHelpers.SubscribeToDataStreamAndUpdateToolTip(cp, Instance, part);
                }
            }

            void DoMouseEnter(LinkView view, VMouseEventArgs arg)
            {
                var link = view.Link;
                // Links without errors or warnings get no tooltip unless Ctrl is held; any earlier
                // tooltip is hidden.
                if (!link.HasErrors() && !link.HasWarnings() && !arg.CtrlKey)
                {
                    Instance.Tooltip.Hide();
                    return;
                }

                var part = ElementPart.None;
                var linkModel = view.Model as Link;
                // Temporary links return without showing or hiding anything.
                if (linkModel != null && Instance.IsTempLink(linkModel))
                    return;

                var info = view.Model.GetTooltip(part);
                ShowToolTip(view, arg.WorldLocation, info, false, false);

            }

            void DoMouseEnter(ElementView view, VMouseEventArgs arg)
            {
                var part = ElementPart.None;

                // Don't display no tooltips on overlay patches and temporary control points
                if (view.Model is Canvas && view is CanvasView)
                    return;

                var cp = view.Model as ControlPoint;
                if (cp != null)
                {
                    if (cp.IsControlPointInLink() || Instance.IsTempControlPoint(cp))
                        return;
                }
                // Control points inside links, temporary control points and overlays get no
                // tooltip.
                if (view.Model is VL.Model.Overlay)
                    return;

                var info = view.Model.GetTooltip(part);
                if (view.Tooltip != null)
                    info += "\r\n" + view.Tooltip();
                if (!string.IsNullOrWhiteSpace(info))
                {
                    // Whitespace-only text shows nothing; compound views and canvas labels pass
                    // true as the last argument.
                    ShowToolTip(view, view.TooltipLocation, info, false, view is CompoundView || view is CanvasLabelView);
                }

                //show timings
                if (view is INodeInPatchView)
                {
                    var node = view.Model as Node;
                    // Timings are subscribed only for node-in-patch views whose model is a Node,
                    // and only while timing display is enabled.
                    if (ElementView.TooltipShowTimings && node != null)
                    {
                        ToolTip.Subscription = ViewHelpers.SubscribeToTimingValuesAndUpdateToolTip(node, Instance, part);
                    }
                }
            }
        }
    }
}
