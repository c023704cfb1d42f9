/*
 * Drives the interactive drawing of a link on the canvas. The first mouse-down creates a temporary
 * control point under the mouse and a temporary link between the clicked hub and that point. Later
 * events move the point, turn it into a fixed bend point, or finish the link. State carried
 * between events lives in fields such as the current solution, the temporary link and point, the
 * connection candidate and the current patch id. Every edit yields a new immutable solution, which
 * is synced into the view and then re-read with GetFrom. Finishing is handed to a
 * FinishConnectionMouseHandler, and key events replay MouseMove with updated modifier flags.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using VL.Core;
using VL.Core.View;
using VL.Core.Viewer;
using VL.Lib.Basics.Resources;
using VL.Lib.Collections;
using VL.Model;

namespace VL.Lang.View
{
    partial class CanvasView
    {

        public partial class ConnectionMouseHandler : MouseHandlerBase<CanvasView>
        {
            /// <summary>
            /// Handles every click while linking and returns the handler for later events: this to
            /// keep linking, null to end, a finishing handler, or a fresh ConnectionMouseHandler
            /// that restarts from a hub.
            /// </summary>
            public override IMouseEventHandler MouseDown(VMouseEventArgs arg)
            {
                var handler = base.MouseDown(arg);
                // No current solution yet means this is the first click, which builds the
                // temporary link; a clicked hub without a parent definition ends linking at once.
                if (FCurrentSolution == null)
                { 
                    DataHub clickedDataHub = FClickedConnectableView.DataHub;
                    var patch = clickedDataHub?.ParentDefinition;
                    if (patch != null)
                    {
                        FAllConnectables = Instance.DataHubMap.Values.OfType<IConnectable>();

                        // Targets are highlighted against the model as it was before any temporary
                        // element was added.
                        GatherAndHighlightConnectables(UnchangedSolution);

                        var compound = Instance.GetPatch(arg.WorldLocation);
                        FCurrentPatchId = compound.Identity;

                        var canvas = clickedDataHub.ParentCanvas;
                        // AddControlPoint returns the point inside a new model, so the following
                        // edits must use its ParentPatch rather than the old compound.
                        FTempMousePosControlPoint = compound.AddControlPoint(arg.WorldLocation, canvas, null);

                        compound = FTempMousePosControlPoint.ParentPatch;

                        Link dummyLink = null;
                        // In sink-to-source mode the temporary point is the link's source and the
                        // clicked hub its sink; otherwise it is the other way round.
                        if (FSinkToSource)
                        {
                            dummyLink = compound.GetOrAddLink(true, FTempMousePosControlPoint, clickedDataHub);
                        }
                        else
                        {
                            dummyLink = compound.GetOrAddLink(true, clickedDataHub, FTempMousePosControlPoint);
                        }
                        ConnectionStateHub = ClickedDataHub.GetFrom(dummyLink.ParentDefinition);
                        FCurrentSolution = Instance.SyncViewAndModel(dummyLink.Solution, true);

                        // After syncing, the link, the temporary point and the state hub are
                        // re-read from the synced solution so later edits start from what the view
                        // shows.
                        FTempLink = dummyLink.GetFrom(FCurrentSolution);
                        FTempMousePosControlPoint = FTempMousePosControlPoint.GetFrom(FCurrentSolution);
                        ConnectionStateHub = ClickedDataHub.GetFrom(FTempLink.ParentDefinition);

                        Instance.Invalidate(false);
                        Instance.RequestDraw();

                        return this;
                    }
                    else
                    {
                        ReleaseKeyboardHandler();
                        return null;
                    }
                }

                // A right click cancels linking and restores the solution from before the first
                // click.
                if (arg.Button == MouseButtons.Right)
                { 
                    ResetConnectionState();
                    Instance.Invalidate(false);

                    Instance.SyncViewAndModel(UnchangedSolution).MakeCurrent();
                    return null;
                }

                // The candidate is the hub snapped to by the latest MouseMove.
                var hubToConnect = FConnectionCandidate;
                if (hubToConnect == null)
                {
                    // Without a candidate, a click over a border control point is swallowed, so no
                    // bend point is added on top of it and linking goes on.
                    var hovered = GetPickedHubs(arg.Location, CGeneralPickAreaForConnectablesAndLinks).Select(hv => hv.DataHub);
                    var hovered2 = hovered.Where(hub => hub.IsBorderControlPoint());
                    if (hovered2.Any())
                        return this;
                }

                // The link is finished on a candidate, with Ctrl or Shift, on a double click or
                // with the middle button. For example, a double click in empty space finishes the
                // link at the temporary point.
                bool doOpenAdhocLink = hubToConnect != null || arg.CtrlKey || arg.ShiftKey || arg.Clicks == 2 || arg.MiddleButtonPressed();

                if (doOpenAdhocLink)
                {
                    // The first half of a double click already added a bend point; going back to
                    // the solution saved before that click removes it again, and the temporary
                    // point is looked up in that solution.
                    if (FSolutionBeforeLastLeftClick != null && arg.Clicks >= 2)
                    {
                        FCurrentSolution = Instance.SyncViewAndModel(FSolutionBeforeLastLeftClick);
                        FTempMousePosControlPoint = FCurrentSolution.GetNewElement(FTempControlPointBeforeLastLeftClick);
                    }
                    ResetConnectionState();

                    // Only in source-to-sink mode, and only with the middle button or when a new
                    // link follows the finished one, is the lonely-border-point shortcut below
                    // skipped.
                    bool oneWayConnectionAlreadyEstablished = !FSinkToSource && (arg.MiddleButtonPressed() || FStartNewLinkAfterFinished);
                    if (!oneWayConnectionAlreadyEstablished && IsLonelyBorderControlPoint(hubToConnect, FSinkToSource))
                    {
                        // hub is just a lonely border control point; let's make life easier for our users and change the source of this connection to be this control point
                        // if we don't do this our users have to connect 1. the lonely from a loop's contol point to the to be connected pin 2. the loop's control point to the third pin
                        // that's 3 clicks, which is bad session design
                        // a possible alternative would be to disconnect from the lonely control point (so it's not lonely anymore) and then let our users do what they ever did. my feeling is this will confuse them

                        CreateFinishConnectionHandler(arg, hubToConnect).MouseUp(arg); // ties up the loose ends of the current connection, but keeps the solution and view as it is => no flickering
                        var conHandler = new ConnectionMouseHandler(Instance, arg, hubToConnect, FStartNewLinkAfterFinished, FSinkToSource, FKeyboardHandler); // calls ReleaseKeyboardHandler and disposes current handler
                        return conHandler.MouseDown(arg); // calls Instance.Invalidate(false);
                    }

                    // Normal finish: keys are unsubscribed and the finishing handler takes over.
                    ReleaseKeyboardHandler();
                    return CreateFinishConnectionHandler(arg, hubToConnect);
                }
                else if (arg.Button == MouseButtons.Left)
                {
                    // Snapshot used to undo this click if it turns out to be the first half of a
                    // double click.
                    FSolutionBeforeLastLeftClick = FCurrentSolution;
                    FTempControlPointBeforeLastLeftClick = FTempMousePosControlPoint;

                    // Clicking a region bar that supports border control points creates one there:
                    // bottom-left on a lower bar, top-left otherwise. The link is finished on it
                    // and linking continues from it.
                    var hoveredLowerBar = Instance.GetPickPath<RegionBarView>(arg.Location, PickyReason.Connection).FirstOrDefault();
                    if (hoveredLowerBar != null && hoveredLowerBar.ParentAsRegionView.Region.SupportedBorderControlPoints != ControlPointKind.None)
                    {
                        var region = hoveredLowerBar.ParentAsRegionView.Region;
                        var newControlPoint = region.AddControlPoint(arg.WorldLocation, hoveredLowerBar.IsLower ? Alignment.BottomLeft : Alignment.TopLeft);
                        FCurrentSolution = newControlPoint.Solution; // necessary for the creation of new links that we're going to do in the next line. but doesn't take effect, because: solution's compilation also needed for this
                        // An accumulator bar also gets a second point on the opposite side of the
                        // same node, joined to the first by a feedback link.
                        if (hoveredLowerBar.IsAccumulatorBar)
                        {
                            var newControlPoint2 = newControlPoint.ParentNode.AddControlPoint(arg.WorldLocation, hoveredLowerBar.IsLower ? Alignment.TopLeft : Alignment.BottomLeft);
                            FCurrentSolution = newControlPoint2.ParentNode.SinglePatch.GetOrAddFeedbackLink(newControlPoint.GetFrom(newControlPoint2.Solution), newControlPoint2).Solution;
                        }
                        FCurrentSolution = FCurrentSolution.WithTempCompilation(); // necessary for GetLinkAnchorPosition and for ResetConnectionState

                        ResetConnectionState();
                        FCurrentSolution = Instance.SyncViewAndModel(FCurrentSolution, false);

                        // The new point's view is found by identity after the sync; it is both the
                        // end of the finished link and the start of the next.
                        var newControlPointView = Instance.ModelToViewMap[newControlPoint.Identity] as ControlPointView;

                        CreateFinishConnectionHandler(arg,  newControlPointView).MouseUp(arg); // ties up the loose ends of the current connection, but keeps the solution and view as it is => no flickering
                        var conHandler = new ConnectionMouseHandler(Instance, arg,  newControlPointView, FStartNewLinkAfterFinished, FSinkToSource, FKeyboardHandler); // calls ReleaseKeyboardHandler and disposes current handler
                        return conHandler.MouseDown(arg); // calls Instance.Invalidate(false);
                    }

                    // If the start hub cannot be found in the current solution, the click only
                    // redraws.
                    var clickedDataHub = ClickedDataHub.GetFrom(FCurrentSolution);
                    if (clickedDataHub != null)
                    {
                        var patch = FindSubOrIndyPatch(arg);
                        var canvas = clickedDataHub.ParentCanvas;
                        var tempLink = FTempLink.GetFrom(patch.ParentDefinition);

                        bool newPatchStarted = false;
                        // The mouse is now in a different patch than the one the bend points live
                        // in. Every plain, non-border control point of the link is copied into the
                        // new patch at the same position, the link is rebuilt on the copies, and
                        // the originals are removed.
                        if (FCurrentPatchId != patch.Identity)
                        {
                            FCurrentPatchId = patch.Identity;
                            #region fork hubs
                            newPatchStarted = true;
                            List<DataHub> hubs = tempLink.DataHubs.ToList();
                            var forkList = new List<DataHub>();
                            for (int i = 0; i < hubs.Count; i++)
                            {
                                var currentHub = hubs[i];
                                {
                                    if (currentHub is ControlPoint && !currentHub.IsBorderControlPoint())
                                    {
                                        var forkedHub = patch.AddControlPoint(currentHub.Position, canvas);
                                        forkList.Add(currentHub); 
                                        hubs[i] = forkedHub;

                                        // Each addition yields a new model, so the patch is
                                        // re-read before the next copy is added to the model that
                                        // already holds the previous one.
                                        patch = patch.GetFrom(forkedHub.ParentDefinition);
                                    }
                                }
                            }
                            var patchNode = patch.ParentDefinition;
                            tempLink = tempLink.GetFrom(patchNode);

                            // The list mixes original hubs and copies from different model
                            // versions; GetFrom maps them all into the latest one.
                            var forkedHubsFromPatch = hubs.Select(hub => hub.GetFrom(patchNode));
                            tempLink = tempLink.WithDataHubs(forkedHubsFromPatch);

                            patchNode = tempLink.ParentDefinition;
                            foreach (var cp in forkList)
                            {
                                // The originals are removed by identity only after the link no
                                // longer refers to them.
                                patchNode = patchNode.RemoveDescendent<Node>(cp.Identity);
                            }
                            tempLink = tempLink.GetFrom(patchNode);

                            patch = patch.GetFrom(patchNode);

                            FSolutionBeforeLastLeftClick = tempLink.Solution;
                            // The temporary point is the link's first hub in sink-to-source mode
                            // and its last otherwise.
                            FTempControlPointBeforeLastLeftClick = (ControlPoint)(FSinkToSource ? tempLink.DataHubs.First() : tempLink.DataHubs.Last());
                            #endregion
                        }

                        // Each non-finishing left click adds a fresh temporary point at the mouse,
                        // and the previous one stays as a fixed bend point.
                        FTempMousePosControlPoint = patch.AddControlPoint(arg.WorldLocation, canvas);

                        patch = patch.GetFrom(FTempMousePosControlPoint.ParentDefinition);

                        tempLink = tempLink.GetFrom(FTempMousePosControlPoint.ParentDefinition);
                        var dataHubs = new[] { FTempMousePosControlPoint };
                        // The new point is prepended in sink-to-source mode and appended
                        // otherwise, so it stays at the loose end. Example: link [A, P1] from
                        // source to sink becomes [A, P1, P2].
                        tempLink = tempLink.WithDataHubs((FSinkToSource ? dataHubs.Concat(tempLink.DataHubs) : tempLink.DataHubs.Append(FTempMousePosControlPoint)));

                        FCurrentSolution = Instance.SyncViewAndModel(tempLink.Solution, false);
                        FTempMousePosControlPoint = FTempMousePosControlPoint.GetFrom(FCurrentSolution);
                        lastWorldLocation = arg.WorldLocation;

                        // After crossing into another patch, targets are recomputed for the
                        // current solution and the new temporary point becomes the state hub. Keys
                        // stay subscribed because the false argument skips unsubscribing.
                        if (newPatchStarted)
                        {
                            // this connection handler stays, but a new connection has started
                            ResetConnectionState(resetActiveConnectionHandler: false);
                            GatherAndHighlightConnectables(FCurrentSolution);
                            ConnectionStateHub = FTempMousePosControlPoint;
                        }
                    }
                    Instance.RequestDraw();
                }

                return handler;
            }

            /// <summary>
            /// Splits all connectables into those the clicked view can connect to directly, which
            /// are flagged AwaitingConnection at once, and those reachable only when forced, which
            /// are flagged only while the force key is held. It then invalidates every
            /// non-definition region view so they redraw.
            /// </summary>
            private void GatherAndHighlightConnectables(Model.Solution solution)
            {
                FAcceptingConnectables.Clear();
                FForcableConnectables.Clear();
                foreach (var iConnectable in FAllConnectables)
                {
                    if (ViewHelpers.CanConnectTo(FClickedConnectableView, iConnectable, false, FSinkToSource))
                    {
                        FAcceptingConnectables.Add(iConnectable);
                        iConnectable.AwaitingConnection = true;
                    }
                    else if (ViewHelpers.CanConnectTo(FClickedConnectableView, iConnectable, true, FSinkToSource))
                    {
                        FForcableConnectables.Add(iConnectable);
                    }
                }

                var regionViews = GetRegionViewsRecursive(Instance);

                foreach (var view in regionViews)
                {
                    view.Invalidate(false);
                }
            }

            /// <summary>
            /// Depth-first walk over nested compound views, yielding region views whose region is
            /// not a definition. It descends into every compound view, not only region views.
            /// </summary>
            private static IEnumerable<RegionView> GetRegionViewsRecursive(CompoundView view)
            {
                foreach (var v in view.Views.OfType<CompoundView>())
                {
                    if (v is RegionView r && !r.Region.IsAnyDefinition)
                        yield return r;
                    var regionViews = GetRegionViewsRecursive(v);
                    foreach (var regionView in regionViews)
                    {
                        yield return regionView;
                    }
                }
            }

            /// <summary>
            /// A border control point counts as lonely when it has no ordinary links in the link's
            /// direction: incoming ones in sink-to-source mode, outgoing ones otherwise. Feedback
            /// and reference links are ignored, and a hub that is not a border point is never
            /// lonely.
            /// </summary>
            private static bool IsLonelyBorderControlPoint(IConnectable hubToConnect, bool sinkToSource)
            {
                var dataHub = hubToConnect?.DataHub;
                if (dataHub.IsBorderControlPoint())
                {
                    if (sinkToSource)
                        return !dataHub.IncomingLinks.Where(l => !l.IsFeedback && !l.IsReference).Any();
                    else
                        return !dataHub.OutgoingLinks.Where(l => !l.IsFeedback && !l.IsReference).Any();
                }
                return false;
            }

            /// <summary>
            /// Moves the temporary point and picks the hub it snaps to.
            /// </summary>
            public override IMouseEventHandler MouseMove(VMouseEventArgs arg)
            {
                var pickArea = FPickAreaWhileLinking;
                IConnectable hubToConnect = null;
                // Holding Ctrl or Shift, or Alt in sink-to-source mode, suppresses snapping, so
                // the point follows the mouse freely.
                if (!arg.ShiftKey && !arg.CtrlKey && !(FSinkToSource && arg.AltKey))
                {
                    var hoveredLowerBar = Instance.GetPickPath<RegionBarView>(arg.Location, PickyReason.Connection).FirstOrDefault();
                    if (hoveredLowerBar != null && hoveredLowerBar.ParentAsRegionView.Region.SupportedBorderControlPoints != ControlPointKind.None)
                    {
                        // Over a region bar that can take border control points, the smaller pick
                        // area is used.
                        pickArea = FSmallPickAreaWhileLinking;
                    }
                    hubToConnect = GetHubToBeConnectedTo(GetPickedHubs(arg.Location, pickArea), FKeyboardHandler.IsPressed(FForceKey), arg.WorldLocation);
                }
                var linkAnchorWorldLocation = arg.WorldLocation;
                if (hubToConnect != null)
                {
                    Instance.ToolTipHandler.SetConnectionCandidate(hubToConnect, arg);
                    linkAnchorWorldLocation = ViewHelpers.GetLinkAnchorPosition(hubToConnect, FSinkToSource);
                }
                else
                { 
                    Instance.ToolTipHandler.RemoveConnectionCandidate();
                }
                SetConnectionCandidate(hubToConnect);
                // With a candidate, the point is placed on the candidate's link anchor rather than
                // under the mouse, so the loose end is drawn snapped onto it.
                FCurrentSolution = FTempMousePosControlPoint.WithPosition(linkAnchorWorldLocation, doNotifyEditing: true).Solution; 
                FCurrentSolution = Instance.SyncViewAndModel(FCurrentSolution);
                FTempMousePosControlPoint = FTempMousePosControlPoint.GetFrom(FCurrentSolution);

                Instance.RequestDraw();

                // Kept so key events can replay the last move with new modifier flags.
                FLastMouseEvent = arg;
                return base.MouseMove(arg);
            }

            /// <summary>
            /// On key down, the force key reveals the targets that need forcing. A
            /// snapping-suppressing modifier clears all highlights while keeping this handler
            /// active and the keys subscribed; the last move is then replayed.
            /// </summary>
            private void FKeyboardHandler_KeyDownEvent(object sender, VKeyEventArgs e)
            {
                if (e.KeyCode == FForceKey)
                {
                    foreach (IConnectable forcableHub in FForcableConnectables)
                    {
                        forcableHub.ForceAwaitingConnection = true;
                    }
                }
                if (e.CtrlKey || e.ShiftKey || (FSinkToSource && e.AltKey))
                {
                    ResetConnectionState(false);
                }
                FLastMouseEvent.CtrlKey = e.CtrlKey;
                FLastMouseEvent.ShiftKey = e.ShiftKey;
                FLastMouseEvent.AltKey = e.AltKey;

                MouseMove(FLastMouseEvent);
            }

            /// <summary>
            /// On key up, once no suppressing modifier is held, the direct-target highlights come
            /// back, and the forcable ones too if the force key is still pressed.
            /// </summary>
            private void FKeyboardHandler_KeyUpEvent(object sender, VKeyEventArgs e)
            {
                if (e.KeyCode == FForceKey)
                {
                    foreach (IConnectable forcableHub in FForcableConnectables)
                    {
                        forcableHub.ForceAwaitingConnection = false;
                    }
                }
                if (!e.CtrlKey && !e.ShiftKey && !(FSinkToSource && e.AltKey))
                {
                    foreach (var acceptingHub in FAcceptingConnectables)
                    {
                        acceptingHub.AwaitingConnection = true;
                    }
                    if (FKeyboardHandler.IsPressed(FForceKey))
                    {
                        foreach (IConnectable forcableHub in FForcableConnectables)
                        {
                            forcableHub.ForceAwaitingConnection = true;
                        }
                    }
                }
                FLastMouseEvent.CtrlKey = e.CtrlKey;
                FLastMouseEvent.ShiftKey = e.ShiftKey;
                FLastMouseEvent.AltKey = e.AltKey;

                MouseMove(FLastMouseEvent);
            }

            /// <summary>
            /// Builds the finishing handler and returns the result of its MouseDown. If the mouse
            /// is over a different patch than the current one, a copy of the temporary point is
            /// first added there and swapped into the link by identity.
            /// </summary>
            private IMouseEventHandler CreateFinishConnectionHandler(VMouseEventArgs arg, IConnectable hubToConnect)
            {
                var patch = FindSubOrIndyPatch(arg);
                if (FCurrentPatchId != patch.Identity)
                {
                    patch = patch.GetFrom(FCurrentSolution);
                    FTempLink = FTempLink.GetFrom(FCurrentSolution);

                    var newTempCP = patch.AddControlPoint(FTempMousePosControlPoint.Position, Instance.Canvas);

                    var patchNode = newTempCP.ParentDefinition;
                    FTempLink = FTempLink.GetFrom(patchNode);
                    FTempLink = FTempLink.WithDataHubs(FTempLink.DataHubs.Select(h => h.Identity == FTempMousePosControlPoint.Identity ? newTempCP : h));

                    patch = patch.GetFrom(FTempLink.ParentDefinition);

                    FTempMousePosControlPoint = newTempCP.GetFrom(FTempLink.ParentDefinition);

                    FCurrentSolution = FTempLink.Solution;

                }
                else
                {
                    FTempLink = FTempLink.GetFrom(FCurrentSolution);
                }


                return new FinishConnectionMouseHandler(Instance, arg, FKeyboardHandler, FClickedConnectableView, hubToConnect, UnchangedSolution, FTempLink, FSinkToSource, FStartNewLinkAfterFinished, patch, FTempMousePosControlPoint.Identity).MouseDown(arg);
            }

            /// <summary>
            /// Chooses the patch a new point belongs to, which is the patch under the mouse. If
            /// that patch has no parent definition, or its definition encloses the clicked hub's,
            /// the clicked hub's own patch is used instead; an out-sub-patch is replaced by its
            /// node's default patch when there is one.
            /// </summary>
            private Patch FindSubOrIndyPatch(VMouseEventArgs arg)
            {
                var patch = Instance.GetPatch(arg.WorldLocation);
                if (patch.ParentDefinition == null || patch.ParentDefinition.IsAncestorOf(ClickedDataHub.ParentDefinition, Comparers.ByIdentity))
                    patch = ClickedDataHub.ParentDefinition.SinglePatch;

                if (patch.PatchTopo == PatchTopology.OutSubPatch)
                    patch = patch.ParentNode.DefaultPatch ?? patch;
                return patch;
            }

            /// <summary>
            /// Returns the hub's patch depth, counting a border control point one level deeper when
            /// it is used as a source. Example: a border point at depth 2 gives 3.
            /// </summary>
            private int CalcDepth(DataHub dh, bool asSource = true)
            {
                var d = dh.PatchDepth;
                if (asSource && dh.IsBorderControlPoint())
                    return d + 1;
                return d;
            }


            /// <summary>
            /// Clears every highlight flag, the candidate and its tooltip. With true it also clears
            /// the view's active connection handler and unsubscribes the key events.
            /// </summary>
            private void ResetConnectionState(bool resetActiveConnectionHandler = true)
            {
                if (resetActiveConnectionHandler)
                    Instance.ActiveConnectionHandler = null;
                foreach (IConnectable iConnectable in FAllConnectables)
                {
                    iConnectable.AwaitingConnection = false;
                    iConnectable.ForceAwaitingConnection = false;
                }
                Instance.Invalidate(false);
                SetConnectionCandidate(null);
                Instance.ToolTipHandler.RemoveConnectionCandidate();
                ReleaseKeyboardHandler(resetActiveConnectionHandler);
            }

            /// <summary>
            /// With false this does nothing, so the key events stay subscribed.
            /// </summary>
            private void ReleaseKeyboardHandler(bool resetActiveConnectionHandler = true)
            {
                if (FKeyboardHandler != null && resetActiveConnectionHandler)
                {
                    FKeyboardHandler.KeyUpEvent -= FKeyboardHandler_KeyUpEvent;
                    FKeyboardHandler.KeyDownEvent -= FKeyboardHandler_KeyDownEvent;
                }
            }

            /// <summary>
            /// Keeps at most one hub flagged CommittingToConnection; setting the same hub again
            /// changes nothing.
            /// </summary>
            private void SetConnectionCandidate(IConnectable hub)
            {
                if (FConnectionCandidate != hub)
                {
                    if (FConnectionCandidate != null)
                    {
                        FConnectionCandidate.CommittingToConnection = false;
                    }
                    FConnectionCandidate = hub;
                    if (FConnectionCandidate != null)
                    {
                        FConnectionCandidate.CommittingToConnection = true;
                    }
                }
            }

            /// <summary>
            /// Picks connectables in a rectangle centred on the location, excluding the clicked
            /// view itself. Memoize keeps the several enumerations in PinsFirstAndFilter from
            /// repeating the pick.
            /// </summary>
            private IEnumerable<IConnectable> GetPickedHubs(PointF location, SizeF pickSize)
            {
                RectangleF pickRect = location.GetRectangleForCenterAndSize(pickSize);

                return Instance.GetPickPath<IConnectable>(pickRect, PickyReason.Connection)
                    .Where(c => c != FClickedConnectableView)
                    .Memoize();
            }

            /// <summary>
            /// Returns the nearest picked hub that the clicked view can connect to under the given
            /// force flag, or null.
            /// </summary>
            private IConnectable GetHubToBeConnectedTo(IEnumerable<IConnectable> hubs, bool force, PointF mouseWorldLocation)
            {
                return PinsFirstAndFilter(hubs, mouseWorldLocation)
                    .FirstOrDefault(h => ViewHelpers.CanConnectTo(FClickedConnectableView, h, force, FSinkToSource));
            }

            /// <summary>
            /// Keeps pins and those other hubs that are not control points inside a link, then
            /// sorts them by distance to the mouse. OrderBy is stable, so on a tie a pin stays
            /// ahead.
            /// </summary>
            private IEnumerable<IConnectable> PinsFirstAndFilter(IEnumerable<IConnectable> hubs, PointF mouseWorldLocation)
            {
                IEnumerable<PinView> pinsAtLocation = hubs.OfType<PinView>();
                var otherHubes = hubs.Where(h => !(h is PinView) && !h.DataHub.IsControlPointInLink());
                return pinsAtLocation.Concat(otherHubes).OrderBy(h => DistanceToPosition(h, mouseWorldLocation));
            }

            /// <summary>
            /// The squared distance gives the same order as the true distance without a square
            /// root.
            /// </summary>
            private float DistanceToPosition(IConnectable hub, PointF mouseWorldLocation)
            {
                return ViewHelpers.GetLinkAnchorPosition(hub, FSinkToSource).GetSquaredDistanceTo(mouseWorldLocation);
            }

            /// <summary>
            /// Releasing the button keeps this handler, so linking goes on; links are finished only
            /// by MouseDown.
            /// </summary>
            public override IMouseEventHandler MouseUp(VMouseEventArgs arg)
            {
                base.MouseUp(arg);
                
                return this;
            }
        }
    }

    partial class CanvasView
    {
        /// <summary>
        /// Base for handlers that react to views being entered, hovered or left. Its mouse methods
        /// all keep the handler active, and Dispose does nothing unless overridden.
        /// </summary>
        private abstract class MouseEnterLeaveHandler : IMouseEventHandler, IDisposable
        {
            public virtual IMouseEventHandler MouseDown(VMouseEventArgs arg)
            {
                return this;
            }

            public virtual IMouseEventHandler MouseMove(VMouseEventArgs arg)
            {
                return this;
            }

            public virtual IMouseEventHandler MouseUp(VMouseEventArgs arg)
            {
                return this;
            }

            public virtual IMouseEventHandler MouseWheel(VMouseEventArgs arg)
            {
                return this;
            }

            public abstract IMouseEventHandler ViewsEnteredOrLeft(IEnumerable<View> enteredViews, IEnumerable<View> hoveredViews,
                IEnumerable<View> leftViews, VMouseEventArgs arg);

            public virtual void Dispose()
            {
                // do nothing
            }
        }
    }

    partial class CanvasView
    {
        internal partial class MoveSelectedMouseHandler : MouseHandlerBase<CanvasView>
        {
            /// <summary>
            /// Selection at the start of the drag; FElements starts as the same array.
            /// </summary>
            private readonly ImmutableArray<Element> FInitialElements;
            private readonly IKeyEventHandler FKeyboardHandler;
            private readonly Canvas FInitialCanvas;
            private Compound FDropCompound;
            private Compound FLastDropCompound;
            private Compound FAccumulator;
            private ImmutableArray<Element> FElements;
            private PointF FAccumulatedDelta;
            private VMouseEventArgs FLastMouseEvent;
            private bool FInViewSpace;
            private bool FNeedsRecompile;

            /// <summary>
            /// Subscribes to key events when a keyboard handler is given. The accumulator and both
            /// drop compounds all start at the common ancestor of the moved elements.
            /// </summary>
            public MoveSelectedMouseHandler(CanvasView view, VMouseEventArgs initial, IEnumerable<Element> elements, IKeyEventHandler keyboardHandler, bool inViewSpace = false)
                : base(view, initial, true)
            {
                FInViewSpace = inViewSpace;
                FInitialCanvas = view.Canvas;
                FInitialElements = FElements = elements.ToImmutableArray();
                FKeyboardHandler = keyboardHandler;
                if (FKeyboardHandler != null)
                {
                    FKeyboardHandler.KeyDownEvent += FKeyboardHandler_KeyDownEvent;
                    FKeyboardHandler.KeyUpEvent += FKeyboardHandler_KeyUpEvent;
                }

                FAccumulator = FDropCompound = FLastDropCompound = FInitialElements.GetCommonAncestor();
                FLastMouseEvent = initial;
            }

            /// <summary>
            /// Releasing or pressing Ctrl replays the last move with the new flag, so
            /// Ctrl-dependent behaviour updates without moving the mouse.
            /// </summary>
            private void FKeyboardHandler_KeyUpEvent(object sender, VKeyEventArgs e)
            {
                FLastMouseEvent.CtrlKey = e.CtrlKey;
                MouseMove(FLastMouseEvent);
            }

            private void FKeyboardHandler_KeyDownEvent(object sender, VKeyEventArgs e)
            {
                FLastMouseEvent.CtrlKey = e.CtrlKey;
                MouseMove(FLastMouseEvent);
            }
        }
    }
}
