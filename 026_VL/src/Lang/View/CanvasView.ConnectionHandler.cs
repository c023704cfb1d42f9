/*
 * Part of the mouse handler that builds a new link between connectable hubs on the canvas. It
 * picks the hubs under the cursor, ranks them by distance and hands off to a finishing handler
 * once a target is chosen. CreateFinishConnectionHandler moves the temporary link and its
 * cursor-following control point into the patch chosen by FindSubOrIndyPatch, then builds a
 * FinishConnectionMouseHandler and forwards the mouse-down to it. ResetConnectionState clears the
 * shared state together: the awaiting flags, the candidate, the tooltip and the keyboard
 * subscriptions. MouseUp after a left drag completes the gesture by replaying the event through
 * MouseDown(arg).MouseUp(arg), while a short middle-button press restores the unchanged solution
 * and ends the handler.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using VL.Core.Viewer;
using VL.Core.View;
using VL.Model;
using static VL.Core.Viewer.VC;
using VL.UI.Core;
using MouseButtons = VL.Lib.IO.MouseButtons;

namespace VL.Lang.View
{
    internal partial class CanvasView
    {
        public partial class ConnectionMouseHandler : MouseHandlerBase<CanvasView>
        {
            /// <summary>
            /// Re-homes the temporary link into the patch under the mouse, or into a fallback
            /// patch, so the finishing handler receives a link and a control point resolved against
            /// one current snapshot. The value returned is whatever that new handler's MouseDown
            /// returns.
            /// </summary>
            IMouseEventHandler CreateFinishConnectionHandler(VMouseEventArgs arg, IConnectable hubToConnect)
            {
                var sourcePatch = FindSubOrIndyPatch(arg);
                // The patch is resolved against FCurrentSolution so that its Identity can be
                // compared with the patch the temp link currently lives in.
                var sourcePatchForTempLink = sourcePatch.GetFrom(FCurrentSolution);

                //this if handles the case if the source start hub is a temp link control, we cannot start connection creation on these
                //for this the hovered patch must be the same on which the link was originally started
                if (FCurrentPatchId != sourcePatchForTempLink.Identity)
                {
                    FTempLink = FTempLink.GetFrom(FCurrentSolution);
                    // A fresh control point at the future cursor location becomes the link's
                    // mouse-following end in the new patch. Adding it yields a new definition,
                    // which is why the link is resolved again from newTempCP.ParentDefinition.
                    var newTempCP = sourcePatchForTempLink.AddControlPoint(Instance.FutureCursorLocation, Instance.Canvas);
                    var newDefinition = newTempCP.ParentDefinition;

                    //we need to do this two-steps process as we first need to update the link so we can call Update with the correct current solution
                    FTempLink = FTempLink.GetFrom(newDefinition);
                    // Only the hub whose identity matches the old mouse-position control point is
                    // swapped for the new one; every other hub of the link keeps its place.
                    FTempLink = FTempLink.WithDataHubs(FTempLink.DataHubs.Select(h => h.Identity == FTempMousePosControlPoint.Identity ? newTempCP : h));
                    FTempMousePosControlPoint = newTempCP.GetFrom(FTempLink.ParentDefinition);
                    Update(FTempLink.ParentDefinition, false);

                    // The patch is re-resolved from the same definition as the edited link, so the
                    // link and the patch handed on come from one snapshot.
                    sourcePatchForTempLink = sourcePatchForTempLink.GetFrom(FTempLink.ParentDefinition);
                }
                else
                {
                    // When the patch is unchanged, only the link needs resolving against the
                    // current solution.
                    FTempLink = FTempLink.GetFrom(FCurrentSolution);
                }


                // The link direction is passed as a bool that is true only for
                // TempLinkDirection.Up, and the control point is passed by Identity. The same
                // mouse-down is replayed on the new handler.
                return new FinishConnectionMouseHandler(Instance, this, arg, FKeyboardHandler, FStartView, hubToConnect, UnchangedSolution,
                    FTempLink, CurrentlyIndicatedLinkDirection == TempLinkDirection.Up, FStartNewLinkAfterFinished, sourcePatchForTempLink, FTempMousePosControlPoint.Identity).MouseDown(arg);
            }

            /// <summary>
            /// The mouse down and mouse up for creating a connection do not happen on the same "Patch".
            /// We need to find a suiting patch to create the temp link in.
            /// Either a common ancestor patch or the indies patch as a fallback.
            /// </summary>
            private Patch FindSubOrIndyPatch(VMouseEventArgs arg)
            {
                var patch = Instance.GetPatch(arg.WorldLocationSnapped);

                // definition will be null in indies patch
                if (patch.ParentDefinition == null
                    || patch.ParentDefinition.IsAncestorOf(StartHub.ParentDefinition, Comparers.ByIdentity))
                {
                    // If the hovered patch is the indies patch (no definition) or belongs to an
                    // ancestor of the start hub's definition, the start hub's own patch is used
                    // instead.
                    patch = StartHub.ParentDefinition.SinglePatch;
                }

                // if the patch is a group container -> fall back to containing nodes default patch
                if (patch.PatchTopo == PatchTopology.Master)
                {
                    // If the containing node has no default patch, the Master patch is kept.
                    patch = patch.ParentNode.DefaultPatch ?? patch;
                }
                return patch;
            }



            /// <summary>
            /// Returns the hub's patch depth, counting a border control point one level deeper when
            /// it acts as the source. For example, PatchDepth 2 gives 3 with asSource true and 2
            /// with asSource false.
            /// </summary>
            private int CalcDepth(DataHub dh, bool asSource = true)
            {
                var depth = dh.PatchDepth;
                if (asSource && dh.IsBorderControlPoint())
                {
                    return depth + 1;
                }
                return depth;
            }

            /// <summary>
            /// Passing false leaves this handler active on the canvas and keeps the keyboard events
            /// subscribed; the hub flags, the candidate and the tooltip are cleared in both cases.
            /// </summary>
            private void ResetConnectionState(bool resetActiveConnectionHandler = true)
            {
                if (resetActiveConnectionHandler)
                    Instance.ActiveConnectionHandler = null;

                foreach (var hub in FAllConnectables)
                {
                    hub.AwaitingConnection = false;
                    hub.ForceAwaitingConnection = false;
                }

                Instance.Invalidate(false);
                SetConnectionCandidate(null);
                Instance.ToolTipHandler.RemoveConnectionCandidate();

                ReleaseKeyboardHandler(resetActiveConnectionHandler);
            }

            private void ReleaseKeyboardHandler(bool resetActiveConnectionHandler = true)
            {
                if (FKeyboardHandler != null && resetActiveConnectionHandler)
                {
                    FKeyboardHandler.KeyUpEvent -= FKeyboardHandler_KeyUpEvent;
                    FKeyboardHandler.KeyDownEvent -= FKeyboardHandler_KeyDownEvent;
                }
            }

            /// <summary>
            /// Moves the CommittingToConnection highlight from the previous candidate to the new
            /// one, and does nothing when the candidate is unchanged. With directlyOverForce the
            /// hub becomes the candidate without being flagged.
            /// </summary>
            private void SetConnectionCandidate(IConnectable hub, bool directlyOverForce = false)
            {
                if (FConnectionCandidate != hub)
                {
                    if (FConnectionCandidate != null)
                    {
                        FConnectionCandidate.CommittingToConnection = false;
                    }

                    FConnectionCandidate = hub;

                    if (FConnectionCandidate != null && !directlyOverForce)
                    {
                        FConnectionCandidate.CommittingToConnection = true;
                    }
                }
            }


            /// <summary>
            /// Returns the hubs in the pick path at the given location, with the start view
            /// filtered out so that a link cannot target the hub it started from.
            /// </summary>
            private IEnumerable<IConnectable> GetPickedHubs(PointF location, SizeF? pickSize = null, PickyReason reason = PickyReason.Connection)
            {
                IEnumerable<IConnectable> pinviews;
                // A given pickSize uses the custom-size pick, and null uses the default pick.
                if (pickSize != null)
                    pinviews = Instance.GetPickPathCustomPickSize<IConnectable>(location, pickSize.Value, reason)
                        .Where(c => c != FStartView)
                        .Memoize();
                else
                    pinviews = Instance.GetPickPath<IConnectable>(location, reason)
                        .Where(c => c != FStartView)
                        .Memoize();

                return pinviews;
            }

            /// <summary>
            /// Returns the nearest hub that ViewHelpers.CanConnectTo accepts from the start view
            /// for the current force flag and link direction, or null if none qualifies.
            /// </summary>
            private IConnectable GetHubToBeConnectedTo(IEnumerable<IConnectable> hubs, bool force, PointF mouseWorldLocation)
            {
                return PinsFirstAndFilter(hubs, mouseWorldLocation)
                    .FirstOrDefault(h => ViewHelpers.CanConnectTo(FStartView, h, force, FLinkDirection));
            }

            /// <summary>
            /// Keeps every pin, plus the non-pin hubs that are not control points inside a link,
            /// then sorts them by squared distance. OrderBy is stable, so at equal distance pins
            /// stay ahead of the other hubs.
            /// </summary>
            IEnumerable<IConnectable> PinsFirstAndFilter(IEnumerable<IConnectable> hubs, PointF mouseWorldLocation)
            {
                var pins = hubs.OfType<PinView>();
                var others = hubs
                    .Where(h => !(h is PinView) && !h.DataHub.IsControlPointInLink());
                return pins.Concat(others).OrderBy(h => DistanceToPosition(h, mouseWorldLocation));
            }

            float DistanceToPosition(IConnectable hub, PointF mouseWorldLocation)
            {
                // Uses the anchor on the side that matches the indicated direction. A squared
                // distance is enough because only the ordering is used.
                var linkEndPosition = hub.GetLinkAnchorPosition(CurrentlyIndicatedLinkDirection == TempLinkDirection.Up);
                return linkEndPosition.GetSquaredDistanceTo(mouseWorldLocation);
            }


            public bool StartedDragging { get; internal set; }

            public override IMouseEventHandler MouseUp(VMouseEventArgs arg)
            {
                if (arg.Button == MouseButtons.Left && StartedDragging)
                {
                    StartedDragging = false;

                    // A hovered candidate at release means the drop completes the link, so the
                    // event is replayed as a press and release.
                    if (FConnectionCandidate != null)
                    {
                        // We are done here!
                        return MouseDown(arg).MouseUp(arg);
                    }

                    if (SettingsManager.Settings.DroppingALinkEndsIt.Value)
                    {
                        // A drop on a region bar whose region supports border control points is
                        // replayed as a single click. Otherwise, an unmodified drop becomes a
                        // double click, and with Ctrl, Shift or Alt held the click count is left
                        // as it was.
                        var regionBar = Instance.GetPickPath<RegionBarView>(arg.Location, PickyReason.Connection).FirstOrDefault();
                        if (regionBar != null && regionBar.ParentAsRegionView.Region.SupportedBorderControlPoints != ControlPointKind.None)
                        {
                            arg.Clicks = 1;
                        }
                        else if (!arg.CtrlKey && !arg.ShiftKey && !arg.AltKey)
                        {
                            arg.Clicks = 2;
                        }

                        return MouseDown(arg).MouseUp(arg);
                    }

                }

                // we were panning and did not start dragging
                if (arg.Button == MouseButtons.Middle)
                {
                    // check if we have indeed dragged the canvas
                    if ((panStart.ToVector2() - arg.Location.ToVector2()).Length() < panStartingThreshold)
                    {
                        // A middle-button release within panStartingThreshold of panStart counts
                        // as a click rather than a pan. This cancels the connection: the state is
                        // reset, and the unchanged solution is synced back and made current.
                        ResetConnectionState();
                        Instance.Invalidate(false);

                        Instance.SyncViewAndModel(UnchangedSolution, true, true).MakeCurrent();

                        // Returning null ends this handler.
                        return null;
                    }
                }
                base.MouseUp(arg);

                // Returning this keeps the handler active for the following mouse events.
                return this;
            }

            public Cursor Cursor
            {
                get { return Instance.CanvasEditor.Cursor; }
                set { Instance.CanvasEditor.Cursor = value; }
            }

            public override void Dispose()
            {
                base.Dispose();
                Cursor = Cursors.Default;
            }
        }
    }
}
