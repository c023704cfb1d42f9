/*
 * Drives the gesture of drawing a link from a connectable: a temporary link runs from the start
 * hub to a temporary control point that follows the mouse, and clicks either finish it, bend it or
 * route it through a region border. The constructor snapshots the unchanged solution and
 * subscribes to key events. The first MouseDown builds the temporary control point and link.
 * MouseMove then snaps the free end to a candidate or to the cursor and may flip the direction,
 * and later MouseDowns finish, add bend points, or add a border control point and continue with a
 * fresh handler. Model edits return new definitions, so every step re-fetches the temporary
 * elements through Update and resyncs the view, while key events replay the last mouse event.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using VL.Core.View;
using VL.Core.Viewer;
using VL.HDE.PatchEditor.Editors;
using VL.Lang.Symbols;
using VL.Lib.IO;
using VL.Lib.Collections;
using VL.Model;
using VL.UI.Core;

//This is currently broken in many ways, so don't bother giving it docs before a full rework was done.
#nullable disable
//IMPORTANT: By deactivating NRT we give up a few small guarantees about data validity, 
//but I deem this preferable over the many potential *false* positive warning that the compiler gives for no apparent reason in many of the classes and methods.
namespace VL.Lang.View
{
    partial class CanvasView
    {
        /// <summary>
        /// while linking from SourcePad
        /// </summary>
        public partial class ConnectionMouseHandler : MouseHandlerBase<CanvasView>
        {
            private readonly VL.Core.Viewer.IKeyEventHandler FKeyboardHandler;
            /// <summary>
            /// Last mouse event seen; key handlers copy the current modifier state into it and
            /// replay it through MouseMove so highlights update without the mouse moving.
            /// </summary>
            private VL.Core.Viewer.VMouseEventArgs FLastMouseEvent;

            /// <summary>
            /// The connectable the link starts from; it is fixed for this instance, so continuing
            /// from another hub means constructing a new handler.
            /// </summary>
            private readonly IConnectable FStartView;
            private readonly bool FStartNewLinkAfterFinished;
            /// <summary>
            /// Solution captured at construction; Escape restores it and the first gathering of
            /// connectables is computed against it.
            /// </summary>
            private readonly Solution UnchangedSolution;
            /// <summary>
            /// Temporary link whose hub order encodes the indicated direction: the start hub first
            /// for Down, the cursor control point first for Up.
            /// </summary>
            private Link FTempLink;
            private ControlPoint FTempMousePosControlPoint;
            /// <summary>
            /// Stays null until the first MouseDown has built the temporary link, so MouseDown uses
            /// it to tell the initial click from later ones.
            /// </summary>
            private Solution FCurrentSolution;
            /// <summary>
            /// Pick sizes in device independent pixels: the normal snapping area, a smaller one
            /// used over region bars, and a 1x1 area for direct hits on forcible targets.
            /// </summary>
            private readonly SizeF FPickAreaWhileLinkingDIP;
            private readonly SizeF FSmallPickAreaWhileLinkingDIP;
            private readonly SizeF FPickAreaForForcedConnectionsDIP;
            /// <summary>
            /// Assigned on the first MouseDown; GatherAndHighlightConnectables enumerates it, so
            /// that method and the LinkDirection setter depend on the first MouseDown having run.
            /// </summary>
            private IEnumerable<IConnectable> FAllConnectables;
            //used to do a Ctrl-Z, if the user clicks on another controlpoint to connect the current link
            private Node FParentDefitionBeforeLastLeftClick;
            /// <summary>
            /// Paired with FParentDefitionBeforeLastLeftClick; RollbackLastLeftClick restores both
            /// to undo the bend point added by the first click of a double click.
            /// </summary>
            private ControlPoint FTempControlPointBeforeLastLeftClick;
            private ElementId FCurrentPatchId; //used to check, if we target another patch than the one we were just targeting, so we create a new controlpoint
            /// <summary>
            /// Connectables that accept the link as it is; they are flagged AwaitingConnection.
            /// </summary>
            private readonly List<IConnectable> FAcceptingConnectables = new List<IConnectable>();
            /// <summary>
            /// Connectables that only accept the link when forced; they are flagged only while the
            /// force key is held.
            /// </summary>
            private readonly List<IConnectable> FForcableConnectables = new List<IConnectable>();
            /// <summary>
            /// Movement threshold handed to the PanMouseHandler started on right click or Space
            /// plus left click.
            /// </summary>
            private readonly float panStartingThreshold = 40;
            private PointF panStart;
            /// <summary>
            /// Direction the link is committed to; Both means not decided yet, and MouseMove and
            /// clicks narrow it to Up or Down.
            /// </summary>
            private TempLinkDirection FLinkDirection;
            /// <summary>
            /// Direction given at construction; MouseMove restores it when the cursor returns
            /// within two pad radii of the start.
            /// </summary>
            private readonly TempLinkDirection FInitialLinkDirection;
            /// <summary>
            /// Up or Down orientation currently shown by the temporary link, which can differ from
            /// FLinkDirection while that is still Both.
            /// </summary>
            private TempLinkDirection FCurrentlyIndicatedLinkDirection;
            private IConnectable FConnectionCandidate;
            /// <summary>
            /// Holding this key (Space) allows connections that are otherwise rejected.
            /// </summary>
            private Keys FForceKey = Keys.Space;
            private float y;

            /// <summary>
            /// The base is told the button is not down, so the handler keeps tracking moves between
            /// clicks until a click finishes or cancels it.
            /// </summary>
            public ConnectionMouseHandler(
                CanvasView view, 
                VL.Core.Viewer.VMouseEventArgs click, 
                IConnectable startView, 
                bool startNewLinkAfterFinished, 
                TempLinkDirection linkDirection, 
                TempLinkDirection currentlyIndicatedLinkDirection,
                VL.Core.Viewer.IKeyEventHandler keyEventHandler) 
                : base(view, click, isDown: false)
            {
                FStartView = startView;
                // Publishes this instance as the canvas's active connection handler.
                Instance.ActiveConnectionHandler = this;
                FStartNewLinkAfterFinished = startNewLinkAfterFinished;
                UnchangedSolution = view.Canvas.Solution;
                FLinkDirection = linkDirection;
                FInitialLinkDirection = linkDirection;
                FCurrentlyIndicatedLinkDirection = currentlyIndicatedLinkDirection;
                FKeyboardHandler = keyEventHandler;
                FLastMouseEvent = click;
                // Without a keyboard handler no key events are subscribed.
                if (FKeyboardHandler != null)
                {
                    FKeyboardHandler.KeyDownEvent += FKeyboardHandler_KeyDownEvent;
                    FKeyboardHandler.KeyUpEvent += FKeyboardHandler_KeyUpEvent;
                }

                // Clamped to at least 5, so a configured snapping size of 3 still gives a 5x5 pick
                // area.
                var linkingPickArea = Math.Max(SettingsManager.Settings.LinkSnappingAreaSize.Value, 5);
                FPickAreaWhileLinkingDIP = new SizeF(linkingPickArea, linkingPickArea);
                var linkingPickAreaSmall = Math.Max(SettingsManager.Settings.LinkSnappingAreaSizeSmall.Value, 5);
                FSmallPickAreaWhileLinkingDIP = new SizeF(linkingPickAreaSmall, linkingPickAreaSmall);
                // A 1x1 area makes forced connections pick only what lies directly under the
                // cursor.
                FPickAreaForForcedConnectionsDIP = new SizeF(1, 1);
            }

            public IConnectable StartView => FStartView;

            public DataHub StartHub => FStartView.DataHub;

            /// <summary>
            /// Setting it resets the connection state and re-highlights connectables for the new
            /// direction against the temporary link's solution, so FTempLink and FAllConnectables
            /// must already exist.
            /// </summary>
            public TempLinkDirection LinkDirection
            {
                get => FLinkDirection;
                set
                {
                    FLinkDirection = value;
                    //make sure to update indication when user decides for up/down directly
                    if (value != TempLinkDirection.Both)
                        CurrentlyIndicatedLinkDirection = value;
                    ResetConnectionState(false);
                    GatherAndHighlightConnectables(FTempLink.Solution);
                }
            }

            /// <summary>
            /// Hub whose connection state is tracked: the start hub in the temporary link's
            /// definition, replaced by the new cursor control point after the link moves to another
            /// patch.
            /// </summary>
            public DataHub ConnectionStateHub { get; private set; }

            /// <summary>
            /// Compares by identity, so a view holding an older model version of the temporary
            /// control point still matches.
            /// </summary>
            public bool IsTempControlPoint(Element e)
            {
                var cp = e as ControlPoint;
                return cp != null && FTempMousePosControlPoint != null && cp.Identity == FTempMousePosControlPoint.Identity;
            }

            /// <summary>
            /// Same identity comparison as IsTempControlPoint, for the temporary link.
            /// </summary>
            public bool IsTempLink(Element e)
            {
                var l = e as Link;
                return l != null && FTempLink != null && l.Identity == FTempLink.Identity;
            }

            /// <summary>
            /// The first call builds the temporary link; later calls pan, finish onto a candidate
            /// or an inspector click, add a border control point on a region bar, or add a bend
            /// point.
            /// </summary>
            public override VL.Core.Viewer.IMouseEventHandler MouseDown(VL.Core.Viewer.VMouseEventArgs arg)
            {
                // Taken before base.MouseDown runs and used for every control point placed during
                // this click.
                var initialCursorLocation = Instance.FutureCursorLocation;
                VL.Core.Viewer.IMouseEventHandler result = base.MouseDown(arg);

                if (FCurrentSolution == null)
                {
                    var startDataHub = FStartView.DataHub;
                    // If the start hub has no parent definition, the keyboard handler is released
                    // and null is returned, which cancels the handoff to this handler.
                    if (startDataHub?.ParentDefinition != null)
                    {
                        FAllConnectables = Instance.ModelToViewMap.Values.OfType<IConnectable>();
                        GatherAndHighlightConnectables(UnchangedSolution);

                        // Picks the patch under the snapped cursor, and the temporary control
                        // point is added there.
                        var p = Instance.GetPatch(arg.WorldLocationSnapped);

                        FCurrentPatchId = p.Identity;

                        FTempMousePosControlPoint = p.AddControlPoint(initialCursorLocation, startDataHub.ParentCanvas);

                        // Adding the control point produces an updated patch, so the patch is
                        // taken from the new control point instead of reusing p.
                        p = FTempMousePosControlPoint.ParentPatch;

                        FTempLink = null;
                        // For Up the cursor point is the source, so the hubs are ordered cursor
                        // first; feedback-switched links are only allowed while the direction is
                        // still Both.
                        if (FCurrentlyIndicatedLinkDirection == TempLinkDirection.Up)
                        {
                            FTempLink = p.GetOrAddLink(allowDups: true, includeFeedbackSwitched: LinkDirection == TempLinkDirection.Both,
                                dataHubs: new DataHub[] { FTempMousePosControlPoint, startDataHub });
                        }
                        else
                        {
                            FTempLink = p.GetOrAddLink(allowDups: true, dataHubs: new DataHub[] { startDataHub, FTempMousePosControlPoint });
                        }
                        ConnectionStateHub = StartHub.GetFrom(FTempLink.ParentDefinition);

                        // Re-fetches all temporary elements in the definition that now contains
                        // the link and syncs the view to it.
                        Update(FTempLink.ParentDefinition);

                        Instance.Invalidate();
                        Instance.RequestDraw();
                        // Returning this keeps the handler active for the following moves and
                        // clicks.
                        return this;
                    }
                    ReleaseKeyboardHandler(true);
                    return null; //cancel mouse handler handoff
                }

                // Candidate chosen during the last MouseMove through SetConnectionCandidate.
                var hubOfCandidate = FConnectionCandidate;
                // Right click, or left click with Space held while pan-on-space is enabled and
                // nothing is snapped, starts a pan that runs in parallel while this handler stays
                // active.
                if (arg.Button == VL.Lib.IO.MouseButtons.Right ||
                    (arg.Button == VL.Lib.IO.MouseButtons.Left && Instance.KeyEventHandler.IsPressed(Keys.Space)
                    && SettingsManager.Settings.PressSpaceToPan.Value
                    && hubOfCandidate == null))
                {
                    panStart = arg.Location;
                    return VL.Core.Viewer.Handler.InParallelWith(this, new PanMouseHandler(Instance, arg, panStartingThreshold));
                }
                else if (hubOfCandidate == null)
                {
                    // A click on a border control point without a snapped candidate is swallowed
                    // and the link stays open.
                    if(GetPickedHubs(arg.Location, null, PickyReason.Connection)
                        .Select(hv => hv.DataHub)
                        .Where(hub => hub.IsBorderControlPoint()).Any())
                    { 
                        return this;
                    }
                }

                var regionBar = Instance.GetPickPath<RegionBarView>(arg.Location, PickyReason.Connection).FirstOrDefault();

                // Ctrl, Shift, a double click or the middle button count as an inspector click,
                // which finishes the link even without a candidate.
                bool isInspectorClicked = arg.CtrlKey || arg.ShiftKey || arg.Clicks == 2 || arg.MiddleButtonPressed();
                bool isRegionBarClickedWhileLinking = regionBar != null && !isInspectorClicked && hubOfCandidate == null;
                // Finishes when there is a candidate, or on an inspector click that is not a plain
                // region bar click made while nothing is snapped.
                if (hubOfCandidate != null || isInspectorClicked && !isRegionBarClickedWhileLinking)
                {
                    if (hubOfCandidate != null)
                    {
                        //if hubOfCandidate is a borderControlPoint, make sure link doesn't change anymmore
                        if ((Instance.ModelToViewMap[hubOfCandidate.DataHub.Identity] as ControlPointView)
                            ?.ParentAsRegionView != null)
                        {
                            FLinkDirection = CurrentlyIndicatedLinkDirection;
                        }

                    }
                    //user clicked on something after fiddling around with the direction as BorderControlPoint --> revert
                    if (FParentDefitionBeforeLastLeftClick != null && arg.Clicks >= 2)
                    {
                        RollbackLastLeftClick();
                    }
                    ResetConnectionState(true);

                    // Chains only when starting a new link is not configured, the click is not
                    // middle-button with Down, and the candidate is a border control point with no
                    // plain links on the relevant side; the link is then finished onto it and a
                    // new handler starts from it.
                    if (!(FStartNewLinkAfterFinished || (arg.MiddleButtonPressed() && CurrentlyIndicatedLinkDirection == TempLinkDirection.Down)) && IsLonelyBorderControlPoint(hubOfCandidate, CurrentlyIndicatedLinkDirection == TempLinkDirection.Up))
                    {
                        // Finish link
                        CreateFinishConnectionHandler(arg, hubOfCandidate).MouseUp(arg);

                        // Start new link
                        return new ConnectionMouseHandler(Instance, arg, hubOfCandidate, FStartNewLinkAfterFinished, FLinkDirection, FCurrentlyIndicatedLinkDirection, FKeyboardHandler).MouseDown(arg);
                    }
                    else
                    {
                        // The finish handler takes over, so key events no longer reach this
                        // handler.
                        ReleaseKeyboardHandler(true);
                        return CreateFinishConnectionHandler(arg, hubOfCandidate);
                    }
                }

                // A plain left click with nothing snapped adds a border control point on a region
                // bar or a bend point in a patch.
                if (arg.Button == VL.Lib.IO.MouseButtons.Left)
                {
                    //save this Node, if the user wants to click again somewhere else before finishing the link
                    FParentDefitionBeforeLastLeftClick = FCurrentSolution;
                    FTempControlPointBeforeLastLeftClick = FTempMousePosControlPoint;

                    //user added a borderControlPoint
                    if (regionBar != null && regionBar.ParentAsRegionView.Region.SupportedBorderControlPoints != ControlPointKind.Default)
                    {
                        // Add control point to region
                        var borderCP = FixLinkToRegionBar(regionBar, commitToCurrentLinkDirection: true)
                            .AddControlPoint(initialCursorLocation, alignment: regionBar.IsLower ? Alignment.Bottom : Alignment.Top);

                        FCurrentSolution = borderCP.Solution;

                        // Add "dynamic outer cp" feedback link in the accumulator
                        if (regionBar.IsAccumulatorBar)
                        {
                            var dynamicOuterCp = borderCP.ParentNode
                                .AddControlPoint(initialCursorLocation, alignment: regionBar.IsLower ? Alignment.Top : Alignment.Bottom);

                            FCurrentSolution = dynamicOuterCp.ParentNode.SinglePatch.GetOrAddFeedbackLink(borderCP.GetFrom(dynamicOuterCp.Solution), dynamicOuterCp).Solution;
                        }

                        // The temporary compilation is set before resyncing so that the view for
                        // the new border point can be looked up next.
                        FCurrentSolution = FCurrentSolution.WithTempCompilation();
                        ResetConnectionState(true);
                        FCurrentSolution = Instance.SyncViewAndModel(FCurrentSolution);
                        var borderCPView = Instance.ModelToViewMap[borderCP.Identity] as ControlPointView;

                        // Finish link
                        CreateFinishConnectionHandler(arg, borderCPView).MouseUp(arg);

                        FCurrentSolution = Instance.Canvas.Solution.WithTempCompilation();
                        // Make sure we sync the links so the punkt can assume that link parents are in sync
                        Instance.SyncViewAndModel(FCurrentSolution, true);

                        // Start new link
                        return new ConnectionMouseHandler(Instance, arg, borderCPView, FStartNewLinkAfterFinished, FLinkDirection, FCurrentlyIndicatedLinkDirection, FKeyboardHandler).MouseDown(arg);
                    }
                    //user added a normal controlpoint
                    else
                    {
                        // Start hub as present in the current solution; without it nothing is
                        // added, but a redraw is still requested.
                        var dataHubInModel = StartHub.GetFrom(FCurrentSolution);

                        if (dataHubInModel != null)
                        {
                            var patchInModel = FindSubOrIndyPatch(arg).GetFrom(dataHubInModel.ParentCanvas);
                            var canvasInModel = dataHubInModel.ParentCanvas;

                            Link linkInModel = FTempLink.GetFrom(patchInModel.ParentDefinition);

                            //if link was in both directions and the user moves it to another Patch, we need to decide for a direction
                            bool patchHasChanged = false;
                            // While the direction is Both and the link has only the start hub and
                            // the cursor point, the first bend point fixes the direction to the
                            // indicated one.
                            if (FLinkDirection == TempLinkDirection.Both)
                            {
                                if (linkInModel.DataHubs.Length == 2)
                                {
                                    FLinkDirection = CurrentlyIndicatedLinkDirection;

                                    ResetConnectionState(false);
                                    GatherAndHighlightConnectables(canvasInModel.Solution);
                                }
                            }
                            //Unlink the actual cp from their new place on a differnt cp
                            if (FCurrentPatchId != patchInModel.Identity)
                            {
                                FCurrentPatchId = patchInModel.Identity;
                                patchHasChanged = true;

                                var beforeDataHubs = linkInModel.DataHubs.ToList();
                                var afterDataHubs = new List<DataHub>();
                                for (int i = 0; i < beforeDataHubs.Count; i++)
                                {
                                    DataHub hub = beforeDataHubs[i];
                                    if (hub is ControlPoint cp && !hub.IsBorderControlPoint())
                                    {
                                        var cpInPatchInModel = patchInModel.AddControlPoint(hub.Position, canvasInModel);
                                        afterDataHubs.Add(hub);
                                        beforeDataHubs[i] = cpInPatchInModel;
                                        // Each AddControlPoint yields a new definition, so the
                                        // patch is re-fetched before the next copy.
                                        patchInModel = patchInModel.GetFrom(cpInPatchInModel.ParentDefinition);
                                    }
                                }

                                var nodeInModel = patchInModel.ParentDefinition;

                                linkInModel = linkInModel.GetFrom(nodeInModel);
                                //do this in a bulk, otherwise wrong connections can be created in between
                                var applied = beforeDataHubs.Select(hub => hub.GetFrom(nodeInModel)).ToSpread();
                                linkInModel = linkInModel.WithDataHubs(applied);
                                nodeInModel = linkInModel.ParentDefinition;

                                //remove here, so the links in each datahub don't get modified multiple times
                                foreach (var originalCP in afterDataHubs)
                                    nodeInModel = nodeInModel.RemoveDescendent(originalCP.Identity);
                                linkInModel = linkInModel.GetFrom(nodeInModel);
                                patchInModel = patchInModel.GetFrom(nodeInModel);

                                // The moved link becomes the rollback point, with its cursor-side
                                // end (the first hub for Up, the last for Down) as the control
                                // point to restore.
                                FParentDefitionBeforeLastLeftClick = linkInModel.ParentDefinition;
                                FTempControlPointBeforeLastLeftClick = (ControlPoint)(CurrentlyIndicatedLinkDirection == TempLinkDirection.Up ? linkInModel.DataHubs.First() : linkInModel.DataHubs.Last());

                            }

                            // New cursor point for the next segment.
                            FTempMousePosControlPoint = patchInModel.AddControlPoint(initialCursorLocation, canvasInModel);
                            patchInModel = patchInModel.GetFrom(FTempMousePosControlPoint.ParentDefinition);
                            linkInModel = linkInModel.GetFrom(FTempMousePosControlPoint.ParentDefinition);

                            //if user moves ControlPoint onto the first or last ControlPoint of the link, they want to connect so disconnect
                            var lastConnectedControlPoint = ((ControlPoint)((CurrentlyIndicatedLinkDirection == TempLinkDirection.Up)
                            ? linkInModel.DataHubs[0]
                            : linkInModel.DataHubs.Last())).WithPosition(initialCursorLocation, true);

                            patchInModel = patchInModel.GetFrom(lastConnectedControlPoint.ParentDefinition);
                            linkInModel = linkInModel.GetFrom(lastConnectedControlPoint.ParentDefinition);


                            linkInModel = linkInModel.WithDataHubs(CurrentlyIndicatedLinkDirection == TempLinkDirection.Up ? linkInModel.DataHubs.Prepend(FTempMousePosControlPoint) : (linkInModel.DataHubs.Append(FTempMousePosControlPoint)));
                            // Syncing the view returns the solution used from here on.
                            FCurrentSolution = Instance.SyncViewAndModel(linkInModel.Solution);

                            FTempMousePosControlPoint = FTempMousePosControlPoint.GetFrom(FCurrentSolution);

                            lastWorldLocation = initialCursorLocation;

                            // After a patch change, highlighting is recomputed and connection
                            // state is tracked on the new cursor point.
                            if (patchHasChanged)
                            {
                                ResetConnectionState(false);
                                GatherAndHighlightConnectables(FCurrentSolution);

                                ConnectionStateHub = FTempMousePosControlPoint;
                            }
                        }
                        Instance.RequestDraw();
                    }
                }

                // Result of base.MouseDown when no earlier branch returned.
                return result;

            }
            /// <summary>
            /// Returns the node a border control point should be added to. While the direction is
            /// Both, the region view is asked through AcceptBCPs, passing true for an upper bar. If
            /// it supplies a setter, invoking it sets the indicated direction, and the resulting
            /// link reversal creates a new model, so the region node is re-fetched from the
            /// temporary link's definition. Clicks commit the direction; hovering does not.
            /// </summary>
            private Node FixLinkToRegionBar(RegionBarView regionBar, bool commitToCurrentLinkDirection)
            {
                Node borderControlPointParent = regionBar.ParentAsRegionView.Region;

                if (FLinkDirection == TempLinkDirection.Both)
                {
                    var parentRegionView = regionBar.ParentAsRegionView;

                    parentRegionView.AcceptBCPs(this, !regionBar.IsLower, out var linkDirectionSetter);
                    if (linkDirectionSetter is not null)
                    {
                        CurrentlyIndicatedLinkDirection = linkDirectionSetter.Invoke();
                        borderControlPointParent = FTempLink.ParentDefinition.GetNewElement(borderControlPointParent);
                        ResetConnectionState(false);
                        GatherAndHighlightConnectables(FTempLink.Solution);
                    }
                }

                if (commitToCurrentLinkDirection)
                {
                    FLinkDirection = CurrentlyIndicatedLinkDirection;
                }
                return borderControlPointParent;
            }
            /// <summary>
            /// Splits all connectables into ones that accept the link directly (flagged
            /// AwaitingConnection) and ones that only accept when forced, based on the current
            /// FLinkDirection.
            /// </summary>
            private void GatherAndHighlightConnectables(Solution solution)
            {
                FAcceptingConnectables.Clear();
                FForcableConnectables.Clear();

                foreach (var c in FAllConnectables)
                {
                    if (ViewHelpers.CanConnectTo(FStartView, c, forceConnection: false, FLinkDirection))
                    {
                        FAcceptingConnectables.Add(c);
                        c.AwaitingConnection = true;
                    }
                    else if (ViewHelpers.CanConnectTo(FStartView, c, forceConnection: true, FLinkDirection))
                    {
                        FForcableConnectables.Add(c);
                    }
                }

                // Make sure region bars are accepting pins (invalidate them)
                foreach (var rv in GetRegionViewsRecursive(Instance))
                {
                    rv.Invalidate();
                }
            }

            /// <summary>
            /// Depth-first over compound views: yields each region view whose region is not a
            /// definition, and descends into every compound child, regions included.
            /// </summary>
            static IEnumerable<RegionView> GetRegionViewsRecursive(CompoundView view)
            {
                foreach (var childCompoundView in view.Views.OfType<CompoundView>())
                {
                    if (childCompoundView is RegionView rv && !rv.Region.IsAnyDefinition)
                        yield return rv;

                    foreach (var childRegionView in GetRegionViewsRecursive(childCompoundView))
                        yield return childRegionView;
                }
            }

            /// <summary>
            /// True only for a border control point that has no incoming links (sinkToSource) or no
            /// outgoing links, not counting feedback or reference links; any other hub yields
            /// false.
            /// </summary>
            private static bool IsLonelyBorderControlPoint(IConnectable hubToConnect, bool sinkToSource)
            {
                if ((hubToConnect?.DataHub).IsBorderControlPoint(out var cp))
                {
                    if (sinkToSource)
                    {
                        return cp.IncomingLinks
                        .Where(l => !l.IsFeedback && !l.IsReference)
                        .None();
                    }
                    else return cp.OutgoingLinks
                        .Where(l => !l.IsFeedback && !l.IsReference)
                        .None();
                }
                return false;
            }

            /// <summary>
            /// A change reverses the temporary link's hub order, so Down [start, cursorCp] becomes
            /// Up [cursorCp, start], and then Update resyncs the view; setting the same value does
            /// nothing.
            /// </summary>
            public TempLinkDirection CurrentlyIndicatedLinkDirection
            {
                get => FCurrentlyIndicatedLinkDirection;
                set
                {
                    if (value != FCurrentlyIndicatedLinkDirection)
                    {
                        FTempLink = FTempLink.WithDataHubs(FTempLink.DataHubs.Reverse());
                        FCurrentlyIndicatedLinkDirection = value;
                        Update(FTempLink.Solution);
                    }
                }
            }

            /// <summary>
            /// Anything other than Up, including Both, switches to Up.
            /// </summary>
            private void SwitchCurrentlyIndicatedLinkDirection()
            {
                if (FCurrentlyIndicatedLinkDirection == TempLinkDirection.Up)
                {
                    CurrentlyIndicatedLinkDirection = TempLinkDirection.Down;
                }
                else
                {
                    CurrentlyIndicatedLinkDirection = TempLinkDirection.Up;
                }
            }

            /// <summary>
            /// Re-fetches the temporary link, the cursor point, the rollback control point and the
            /// connection state hub from parentDefinition. It then syncs the view to that
            /// definition's solution and stores the result as FCurrentSolution. Every model edit is
            /// followed by this call so that later steps work on current elements.
            /// </summary>
            private void Update(Node parentDefinition, bool withLocalSymbols = false)
            {
                FTempLink = FTempLink.GetFrom(parentDefinition);
                FTempMousePosControlPoint = FTempMousePosControlPoint.GetFrom(parentDefinition);
                FTempControlPointBeforeLastLeftClick = FTempControlPointBeforeLastLeftClick.GetFrom(parentDefinition);
                ConnectionStateHub = ConnectionStateHub.GetFrom(parentDefinition);

                FCurrentSolution = Instance.SyncViewAndModel(parentDefinition.Solution, true, withLocalSymbols);
            }

            /// <summary>
            /// Returns to the definition saved before the last left click and restores the cursor
            /// point from that time, so the bend point that click added disappears.
            /// </summary>
            private void RollbackLastLeftClick()
            {
                Update(FParentDefitionBeforeLastLeftClick);
                FTempMousePosControlPoint = FTempControlPointBeforeLastLeftClick;
                FTempControlPointBeforeLastLeftClick = null;
            }

            /// <summary>
            /// Picks a snapping candidate, settles the direction, moves the free end of the
            /// temporary link to the candidate's anchor or the cursor, and redraws.
            /// </summary>
            public override VL.Core.Viewer.IMouseEventHandler MouseMove(VL.Core.Viewer.VMouseEventArgs arg)
            {
                bool releaseKeyboardHandlerInChildHandoffHandler = false;
                var pickSize = FPickAreaWhileLinkingDIP;
                IConnectable connectionCandidate = null;

                //If ctrl or shift are pressed, the mousehandler triggers computing the link's symbol.
                //we don't want to trigger this every time we hover a regionBar with the mouse,
                //because then the VLObject hovered while being dragged would turn red every time,
                //which is distracting. So we set the pickSize to a lower value for regionbar ONLY if
                //link symbol is NOT computed. if it IS, we don't want to make connecting to regionbar harder
                if (!(arg.ShiftKey || arg.CtrlKey))
                {
                    var regionBar = Instance.GetPickPath<RegionBarView>(arg.Location, PickyReason.Connection).FirstOrDefault();
                    if (regionBar != null && regionBar.ParentAsRegionView.Region.SupportedBorderControlPoints != ControlPointKind.Default )
                    {
                        // Over a region bar that supports border control points, the smaller pick
                        // area is used and the bar's direction is applied without committing it.
                        pickSize = FSmallPickAreaWhileLinkingDIP;
                        FixLinkToRegionBar(regionBar, commitToCurrentLinkDirection: false);
                    }
                    // Normal pick; forcing applies only while the force key is held.
                    connectionCandidate = GetHubToBeConnectedTo(GetPickedHubs(arg.Location, pickSize, PickyReason.Connection), 
                        FKeyboardHandler.IsPressed(FForceKey), arg.WorldLocationSnapped);
                    // With no normal candidate, a forced pick directly under the cursor is tried,
                    // and a child handoff handler is flagged to release the keyboard.
                    if (connectionCandidate == null)
                    {
                        releaseKeyboardHandlerInChildHandoffHandler = true;
                        var enumerable = GetPickedHubs(arg.Location, FPickAreaForForcedConnectionsDIP, PickyReason.DirectlyOverForcedConnection);
                        connectionCandidate = GetHubToBeConnectedTo(enumerable, true, arg.WorldLocationSnapped);
                    }
                }

                var cursorPositionInWorld = arg.WorldLocationSnapped;

                var startCenter = StartView.Center;
                var distanceToStart = cursorPositionInWorld.GetDistanceTo(startCenter);


                if (connectionCandidate != null)
                {
                    // While undecided, a pad candidate sets the direction by anchor height: a
                    // start anchor Y of 100 and a candidate at 140 gives Down. If the candidate
                    // cannot connect in the chosen direction, the direction is flipped.
                    if (FLinkDirection == TempLinkDirection.Both)
                    {
                        //kind of a hack: if connectable is a pad, and you want both links, the user wants to choose a direction
                        //depending only on the mouse-position at first
                        if (connectionCandidate is PadView)
                        {
                            float startCenterY = StartView.GetLinkAnchorPosition(true).Y;
                            float centerY = connectionCandidate.GetLinkAnchorPosition(true).Y;
                            CurrentlyIndicatedLinkDirection = (centerY > startCenterY) ? TempLinkDirection.Down : TempLinkDirection.Up;
                        }

                        if (!ViewHelpers.CanConnectTo(FStartView, connectionCandidate, FKeyboardHandler.IsPressed(FForceKey), FCurrentlyIndicatedLinkDirection)) 
                            SwitchCurrentlyIndicatedLinkDirection();
                    }

                    // The free end snaps to the candidate's anchor on the side matching the
                    // indicated direction.
                    cursorPositionInWorld = connectionCandidate.GetLinkAnchorPosition(FCurrentlyIndicatedLinkDirection == TempLinkDirection.Up);
                    cursorPositionInWorld.X -= 0.5f; // because of minor rounding errors in PinCount of numbersliderNode when snapped to its first row, this is a fix that imitates the rowHitting that would normally occur with no snapping.
                                                     // The pin would never be hit otherwise, rounding down to the node above, and the link wouldn't connect properly.

                    Instance.ToolTipHandler.SetConnectionCandidate(connectionCandidate, arg);
                }
                else
                {
                    // With no candidate, an undecided link points toward the cursor side,
                    // vertically, of the start's center.
                    Instance.ToolTipHandler.RemoveConnectionCandidate();
                    if (FLinkDirection == TempLinkDirection.Both)
                        CurrentlyIndicatedLinkDirection = cursorPositionInWorld.Y > startCenter.Y ? TempLinkDirection.Down : TempLinkDirection.Up;
                    // Within two pad radii of the start the initial direction is restored, so the
                    // user can choose again; farther away a Both link commits to the cursor's
                    // vertical side, and each set re-gathers highlights.
                    if (distanceToStart <= VC.PadRadius * 2)
                        LinkDirection = FInitialLinkDirection;
                    else if (LinkDirection == TempLinkDirection.Both)
                        LinkDirection = cursorPositionInWorld.Y > startCenter.Y ? TempLinkDirection.Down : TempLinkDirection.Up;
                }

                y = cursorPositionInWorld.Y;
                SetConnectionCandidate(connectionCandidate, releaseKeyboardHandlerInChildHandoffHandler);

                // Moves the cursor point, then re-fetches everything from the definition that
                // holds the moved point.
                Update(FTempMousePosControlPoint.WithPosition(cursorPositionInWorld, true).ParentDefinition);

                Instance.RequestDraw();

                // Kept so key handlers can replay this event.
                FLastMouseEvent = arg;
                return base.MouseMove(arg);
            }

            /// <summary>
            /// Escape cancels, and Tab or node-creating keys finish the link by simulating a double
            /// click. The force key and modifiers update the highlights, and the last mouse event
            /// is then replayed.
            /// </summary>
            private void FKeyboardHandler_KeyDownEvent(object sender, VL.Core.Viewer.VKeyEventArgs e)
            {
                if (e.KeyCode == Keys.Escape)
                {
                    ResetConnectionState(true);
                    Instance.Invalidate();
                    // Restores the solution from construction and makes it current, then stops
                    // this handler so the canvas goes idle.
                    Instance.SyncViewAndModel(UnchangedSolution, true).MakeCurrent(SolutionUpdateKind.All);
                    Instance.DefaultHandler.StopHandlerGoIdle();
                    return;
                }

                bool sendKey = false;
                char pressedChar = '\0';
                if (e.KeyCode == Keys.Tab || CreateNodeKey(e, out sendKey, out pressedChar))
                {
                    // A double click at the last mouse position is an inspector click in
                    // MouseDown, which finishes the link and opens the node browser.
                    FLastMouseEvent.Clicks = 2;
                    Instance.HandleMouseDown(this, FLastMouseEvent);
                    Instance.HandleMouseUp(this, FLastMouseEvent);

                    var nbv = Instance.NodeBrowser;
                    
                    // The typed key is passed to the node browser through nbv.Invoke so the
                    // browser receives it as its first input.
                    if (sendKey && nbv != null)
                    {
                        nbv.Invoke(new Action(() =>
                        {
                            nbv.SendKeyDown(System.Windows.Forms.WindowsFormsInterop.ToNative(e.KeyData));
                            nbv.SendKeyPress(pressedChar);
                            nbv.SendKeyUp(System.Windows.Forms.WindowsFormsInterop.ToNative(e.KeyData));
                        }));
                    }

                    return;
                }

                // Holding the force key flags forcible connectables as awaiting a forced
                // connection.
                if (e.KeyCode == FForceKey)
                    foreach (IConnectable cv in FForcableConnectables)
                    {
                        cv.ForceAwaitingConnection = true;
                    }
                if (e.CtrlKey || e.ShiftKey) ResetConnectionState(false);
                // Copies the modifier state into the stored event and replays MouseMove so the
                // candidate and highlights follow the keys.
                FLastMouseEvent.CtrlKey = e.CtrlKey;
                FLastMouseEvent.ShiftKey = e.ShiftKey;
                FLastMouseEvent.AltKey = e.AltKey;
                MouseMove(FLastMouseEvent);
            }

            /// <summary>
            /// Returns true for Enter and comma (not forwarded), for period (forwarded), and for
            /// any other key mapping to a non-whitespace character (forwarded). The character is
            /// lowercased unless Caps Lock or Shift is active, so an A key without either yields
            /// 'a'. Every other key returns false.
            /// </summary>
            static bool CreateNodeKey(VL.Core.Viewer.VKeyEventArgs e, out bool sendKey, out char keyChar)
            {
                var keyCode = e.KeyCode;
                bool result = false;

                sendKey = false;

                keyChar = VL.Core.Viewer.Shortcuts.KeyDataToChar(e.KeyData);
                var capslock = System.Windows.Forms.Control.IsKeyLocked(System.Windows.Forms.WindowsFormsInterop.ToNative(Keys.CapsLock));
                var shift = e.ShiftKey;
                if (!capslock && !shift)
                    keyChar = char.ToLower(keyChar);

                if (keyCode == Keys.Enter)
                {
                    sendKey = false;
                    return true;
                }

                if (keyCode == Keys.OemPeriod)
                {
                    sendKey = true;
                    return true;
                }

                if (keyCode == Keys.Oemcomma)
                {
                    // Comma opens the node browser without forwarding the character.
                    sendKey = false; //otherwise, the textbox would be filled with "\"   ,   \"node\" so we need to check this
                    return true;
                }

                if (keyChar != '\0' && !string.IsNullOrWhiteSpace(keyChar.ToString()))

                {
                    sendKey = true;
                    return true;
                }
                return result;
            }

            /// <summary>
            /// Releasing the force key clears the forced flags. When no modifier is held, accepting
            /// connectables are flagged again, and forcible ones too while the force key is still
            /// down. The last mouse event is then replayed with the new modifier state.
            /// </summary>
            private void FKeyboardHandler_KeyUpEvent(object sender, VL.Core.Viewer.VKeyEventArgs e)
            {
                if (e.KeyCode == FForceKey) 
                    foreach (IConnectable cv in FForcableConnectables)
                    {
                        cv.ForceAwaitingConnection = false;
                    }
                
                if (!e.CtrlKey && !e.ShiftKey && !e.AltKey)
                {
                    foreach (IConnectable cv in FAcceptingConnectables)
                    {
                        cv.AwaitingConnection = true;
                    }

                    if (FKeyboardHandler.IsPressed(FForceKey))
                        foreach (IConnectable cv in FForcableConnectables)
                        {
                            cv.ForceAwaitingConnection = true;
                        }
                }

                FLastMouseEvent.CtrlKey = e.CtrlKey;
                FLastMouseEvent.ShiftKey = e.ShiftKey;
                FLastMouseEvent.AltKey = e.AltKey;
                MouseMove(FLastMouseEvent);
            }
        }
    }

}
