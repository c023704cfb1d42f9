using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using VL.Core.View;
using VL.Core.Viewer;
using VL.HDE;
using VL.HDE.PatchEditor.ShapeFactories;
using VL.HDE.PatchEditor.Utils;
using VL.Model;
using System.Collections.Immutable;
using VL.Core;
using System.Drawing;
using System.Reactive.Linq;
using VL.Model.Lang;
using VL.HDE.PatchEditor;
using VL.Lang.Symbols;
using VL.Lang.Symbols.SymbolRendering;
using System.Runtime.CompilerServices;
using System.Collections;
using VL.Model.ModelBuilding;
using VL.Model.VLSession;

namespace VL.Lang.View
{
    public partial class CanvasView : CompoundView, ISelectionProvider
    {
        partial class ToolTipMouseHandler : MouseEnterLeaveHandlerSingle, IDisposable
        {
            private void ShowToolTip(View view, PointF location, string text, bool centered = false, bool showBorder = false)
            {
                // The key handler is subscribed here and unsubscribed in DoMouseLeave. Every show
                // has to be matched by a leave, or the handler stays attached.
                if (FKeyboardHandler != null)
                {
                    FKeyboardHandler.KeyDownEvent += FKeyboardHandler_KeyDownEvent;
                    FActiveView = view;
                }

                PointF positionInGlobalSpace = view.ToViewSpace(location);
                var position = Instance.ToScreenSpace(positionInGlobalSpace);

                // Moves the tooltip 20 pixels below the pointer so it does not cover the hovered
                // element.
                position.Y += 20;
                ContentAlignment aliginment = centered ? ContentAlignment.TopCenter : ContentAlignment.TopLeft;
                Tooltip.Show(Instance.EditorControl.ParentForm, position, text, aliginment, showBorder, 450);
            }

            public void RemoveConnectionCandidate()
            {
                if (FConnectionCandidate != null)
                {
                    // Clearing the candidate after the leave lets the next MouseLeave run the
                    // normal cleanup again.
                    DoMouseLeave();
                    FConnectionCandidate = null;
                }
            }

            protected override void MouseLeave(View view, VMouseEventArgs arg)
            {
                // don't desolve the ConnectionIndicator if it is our connectionCandidate
                if (FConnectionCandidate == null)
                {
                    DoMouseLeave();
                }
                view.Hovered = false;
                base.MouseLeave(view, arg);
            }

            private void DoMouseLeave()
            {
                if (FKeyboardHandler != null)
                {
                    FKeyboardHandler.KeyDownEvent -= FKeyboardHandler_KeyDownEvent;
                    FActiveView = null;
                }
                Instance.HideConnectionIndicator();
                DiscardTimer();
                ToolTip.Subscription = null;
                Instance.Tooltip.Hide();
            }
        }

        class InsertNodeIntoLinkHandler : MouseHandlerBase<CanvasView>
        {
            readonly LinkView FClickedLinkView;
            readonly VL.Model.Solution FUnchangedSolution;
            Solution FCurrentSolution;
            VMouseEventArgs FUpArgs;
            readonly bool FCreateIOBox;
            readonly bool FCreateLinkPoint;


            
            // Choose name, value and other stuff in the NodeBrowser, then add a PatchPad
            public InsertNodeIntoLinkHandler(CanvasView view, VMouseEventArgs initial, bool isDown, LinkView clickedLinkView,
                bool createIOBox = false, bool createLinkPoint = false)
                : base(view, initial, isDown)
            {
                FClickedLinkView = clickedLinkView;
                // This snapshot is what every cancel or failed insert restores.
                FUnchangedSolution = clickedLinkView.Link.Solution;
                FCurrentSolution = FUnchangedSolution;
                FCreateIOBox = createIOBox;
                FCreateLinkPoint = createLinkPoint;
            }

            public override IMouseEventHandler MouseMove(VMouseEventArgs arg)
            {
                if (FCreateLinkPoint)
                {
                    // With link-point creation the first move already inserts the point, and no
                    // node browser is shown.
                    var patch = Instance.GetPatch(arg.WorldLocation);
                    var linkPoint = InsertLinkPoint(arg.WorldLocation, patch, Instance.Canvas);
                    Instance.ContextMenu.Hide();
                    if (linkPoint != null)
                    {
                        Instance.Select(linkPoint);
                        var iHandler = new MoveSelectedMouseHandler(Instance, arg, linkPoint.YieldReturn(), Instance.KeyEventHandler, false);
                        // Control passes to a move handler started with this same event, so the
                        // new link point follows the ongoing drag.
                        return iHandler.MouseDown(arg);
                    }
                    else
                        return null;
                }
                else
                    return base.MouseMove(arg);
            }


            public override IMouseEventHandler MouseUp(VMouseEventArgs arg)
            {
                var patch = Instance.GetPatch(arg.WorldLocation);

                // Without Shift and outside IOBox mode the node browser picks what to insert, and
                // the insert happens later in its callbacks using FUpArgs. Otherwise a pad is
                // inserted immediately, and Shift suppresses its value box.
                if (!FCreateIOBox && !arg.ShiftKey)
                {
                    Instance.PrepareNodeBrowser(
                        Instance.EditorControl.ParentForm,
                        Instance.ToScreenSpace(arg.Location),
                        patch,
                        null,
                        true,
                        true,
                        false,
                        false,
                        true,
                        true);
                    // The callbacks run after this handler has returned null, so the up location
                    // has to be kept for them.
                    FUpArgs = arg;
                    Instance.NodeBrowser.Show(false, PadCreated, ApplicationCreated, Cancelled); // Don't fade to prevent inconsistencies. Later we should solve that differently (also in RegionBoxView)
                    return null;
                }
                else
                {
                    InsertPad(arg.WorldLocation, patch, Instance.Canvas, !arg.ShiftKey); // InsertPad simulates mouseup
                    Instance.ContextMenu.Hide();
                    return null;
                }
            }

            /// <summary>
            /// InsertPad simulates mouseup
            /// </summary>
            /// <param name="worldLocation">Worldlocation</param>
            /// <param name="patch">Patch in which the pad is created</param>
            /// <param name="canvas">Canvas</param>
            /// <param name="showValueBox"></param>
            /// <param name="name"></param>
            /// <param name="value"></param>
            /// <param name="comment"></param>
            /// <param name="valueBoxSettings"></param>
            private ElementId InsertPad(PointF worldLocation, Patch patch, Canvas canvas, bool showValueBox = false, string name = null, object value = null, string comment = null, ImmutableDictionary<string, object> valueBoxSettings = null)
            {
                // Without a name no slot is used and the pad goes directly into the given patch.
                var slot = name == null ? null : patch.GetOrAddSlot(name);
                Patch patchHost = (slot == null ? patch : slot.Parent.GetNewElement(patch)); // Need new patch host if the slot is new
                var newNode = patchHost.AddPad((Point2)worldLocation, canvas, value: value, showValueBox: showValueBox);
                newNode = newNode.WithSlot(slot).WithComment(comment).WithValueBoxSettings(valueBoxSettings);
                Node parentNode = newNode.ParentDefinition;

                // The clicked link is resolved in the solution that already holds the new pad
                // before the pad is inserted into it.
                var newLink = Commands.InsertPadIntoLink(FClickedLinkView.Link.GetFrom(parentNode), newNode);
                FCurrentSolution = Instance.SyncViewAndModel(newLink.Solution);
                FCurrentSolution.MakeCurrent(SolutionUpdateKind.Default);

                Instance.RequestDraw();

                if (newNode != null)
                    (Instance.ModelToViewMap[newNode.Identity] as PadView).EditLabel();
                return newNode.Identity;
            }

            /// <summary>
            /// Inserts a Link Point in the middle of the link that was hit.
            /// </summary>
            /// <param name="worldLocation">The world location on the canvas the user clicked at.</param>
            /// <param name="patch">The (sub-)patch (or more precised the "Host") in which the control point is created.</param>
            /// <param name="canvas">The canvas.</param>
            /// <returns>Returns the generated ControlPoint instance.</returns>
            private ControlPoint InsertLinkPoint(PointF worldLocation, Patch patch, Canvas canvas)
            {
                var cPoint = patch.AddControlPoint((Point2)worldLocation, canvas);

                // Syncing and making current happen only after the control point is actually in
                // the link. The returned point is then looked up again in the updated solution.
                if (InsertControlPointIntoLink(FClickedLinkView, cPoint))
                {
                    FCurrentSolution = Instance.SyncViewAndModel(FCurrentSolution);
                    FCurrentSolution = FCurrentSolution.MakeCurrent(SolutionUpdateKind.Default);

                    Instance.RequestDraw();

                    return cPoint.GetFrom(FCurrentSolution);
                }
                else
                {
                    return null;
                }

            }

            private bool InsertControlPointIntoLink(LinkView linkView, ControlPoint cp)
            {
                var link = linkView.Link.GetFrom(cp.ParentDefinition);


                // The probe starts as a 1x1 square at the control point. Inflating it by 4 on each
                // side makes it 9x9 around the click.
                var cursor = new RectangleF(cp.Position, new SizeF(1, 1));
                cursor.Inflate(4f, 4f); // Make it a little bigger so it's a bit easier to hit

                bool found = false;
                // Each adjacent pair of hubs is tested as one segment, so hubs A, B, C give the
                // segments A-B and B-C. Once a segment is hit, later pairs report false, so the
                // control point goes into the first hit segment only.
                var dataHubTuples = link.DataHubs.Zip(link.DataHubs.Skip(1),
                    (DataHub start, DataHub end) =>
                    {
                        if (!found)
                        {
                            var startPos = Instance.DataHubMap[start].Body.GlobalMiddle;
                            var endPos = Instance.DataHubMap[end].Body.GlobalMiddle;
                            // This is the axis-aligned bounding box of the straight segment
                            // between the two hub centres. The test is against that box, not
                            // against the drawn curve.
                            var lineRect = new RectangleF(Math.Min(startPos.X, endPos.X), Math.Min(startPos.Y, endPos.Y),
                                Math.Abs(startPos.X - endPos.X), Math.Abs(startPos.Y - endPos.Y));

                            found = lineRect.IntersectsWith(cursor);
                            return new Tuple<bool, DataHub>(found, start);
                        }
                        else
                            return new Tuple<bool, DataHub>(false, start);
                    }
                ).ToList();
                // Zip yields one tuple fewer than there are hubs, so the last hub is added here
                // with false to keep every hub in the rebuilt list.
                dataHubTuples.Add(new Tuple<bool, DataHub>(false, link.DataHubs.Last()));

                if (found)
                {
                    // The link is rebuilt from the new hub list, and the resulting solution
                    // becomes the working one, so it has to be synced afterwards.
                    link = link.WithDataHubs(InsertSelector(dataHubTuples, cp));
                    FCurrentSolution = link.Solution;
                    return true;
                }
                else
                {
                    // On a miss the working solution goes back to the snapshot taken when the
                    // handler was created, so nothing partial is kept.
                    FCurrentSolution = FUnchangedSolution;
                    return false;
                }
            }

            /// <summary>
            /// Yields every hub in order and puts the control point right after the start hub of
            /// the hit segment. With A, B, C and a hit on B-C, the result is A, B, cp, C.
            /// </summary>
            private static IEnumerable<DataHub> InsertSelector(IEnumerable<Tuple<bool, DataHub>> intersects, ControlPoint cp)
            {
                foreach (var intersect in intersects)
                {
                    yield return intersect.Item2;
                    if (intersect.Item1)
                        yield return cp;
                }
            }

            
            void PadCreated(object sender, PadCreationEventArgs args)
            {
                var worldLocation = FUpArgs.WorldLocation;
                var patch = args.Patch;
                var canvas = Instance.Canvas;
                var name = args.Name;
                var value = args.Value;
                var showValueBox = args.ShowValueBox;
                var comment = args.Comment;
                var valueBoxSettings = args.ValueBoxSettings;

                Instance.HideNodeBrowser();
                InsertPad(worldLocation, patch, canvas, showValueBox, name, value, comment, valueBoxSettings);
            }

            void ApplicationCreated(object sender, ReferenceEventArgs args)
            {
                var worldLocation = FUpArgs.WorldLocation;
                var canvas = Instance.Canvas;
                Instance.HideNodeBrowser();

                if (args.NodeReference != null)
                {

                    var newNode = args.Patch.AddNode((Point2)worldLocation, args.NodeReference, null, canvas);

                    FCurrentSolution = newNode.Solution;

                    var patch = newNode.ParentDefinition;
                    var link = FClickedLinkView.Link.GetFrom(patch);
                    Link linkA, linkB;
                    // Either out link may be null. Whichever is non-null carries the updated
                    // solution, with linkA preferred.
                    Commands.InsertNodeIntoLink(link, newNode, out linkA, out linkB);

                    if (linkA != null)
                    {
                        FCurrentSolution = Instance.SyncViewAndModel(linkA.Solution);
                        FCurrentSolution.MakeCurrent(SolutionUpdateKind.Default);
                    }
                    else if (linkB != null)
                    {
                        FCurrentSolution = Instance.SyncViewAndModel(linkB.Solution);
                        FCurrentSolution.MakeCurrent(SolutionUpdateKind.Default);
                    }
                    else // That may not be true anymore because of method arguments
                    {
                        // Behavior from fenrolio hde. Dropping a node into the empty canvas adds a node and two pads. 
                        // InsertNodeIntoLink will return null instead of link and in SyncViewAndModel a link will be added in ModelUpRecreator.CreateLinksRecursively.
                        FCurrentSolution = Instance.SyncViewAndModel(FUnchangedSolution);
                        FCurrentSolution.MakeCurrent(SolutionUpdateKind.Default);
                    }
                }
            }

            void Cancelled(object sender, EventArgs args)
            {
                Instance.HideNodeBrowser();
                // Cancelling restores the unchanged solution, so nothing remains of the insert
                // attempt.
                FCurrentSolution = Instance.SyncViewAndModel(FUnchangedSolution);
                FCurrentSolution.MakeCurrent(SolutionUpdateKind.Default);
                Instance.RequestDraw();
            }
        }

        internal partial class FinishConnectionMouseHandler : MouseHandlerBase<CanvasView>
        {
            readonly bool FStartNewLinkAfterFinished;
            readonly bool FSinkToSource;
            bool FOpenNodeBrowser;
            readonly Solution FUnchangedSolution;
            readonly IKeyEventHandler FKeyeventHandler;

            IConnectable FStartView;
            IConnectable FEndView;
            Link FTempLink;
            Solution FCurrentSolution;
            Patch FTargetPatch;
            DataHubId FTempControlPointId;
            IDisposable FRuntimeSubscription;
            object FRuntimeValue; // Assigned on runtime thread!

            public FinishConnectionMouseHandler(CanvasView instance, VMouseEventArgs initial, IKeyEventHandler keyEventHandler,
                IConnectable startView, IConnectable endView, Solution unchangedSolution, Link tempLink,
                bool sinkToSource, bool startNewLinkAfterFinished, Patch targetPatch, DataHubId tempControlPointId)
                : base(instance, initial, true)
            {

                FStartView = startView;
                FEndView = endView;
                FTempLink = tempLink;
                FStartNewLinkAfterFinished = startNewLinkAfterFinished;
                FSinkToSource = sinkToSource;
                FTargetPatch = targetPatch;

                FUnchangedSolution = unchangedSolution;
                FTempControlPointId = tempControlPointId;

                FKeyeventHandler = keyEventHandler;

                // While a connection is being dragged, the latest per-frame runtime value of the
                // start hub is kept. Only the most recent value survives.
                var dataHub = startView.DataHub;
                if (dataHub != null)
                {
                    // start observing the value of whatever we're dragging from
                    var session = unchangedSolution.Session;
                    var runtimeHost = session.RuntimeHost;
                    FRuntimeSubscription = runtimeHost.GetOneValuePerFrame(dataHub)
                        .Do(v =>
                        {
                            FRuntimeValue = v;
                        })
                        .Subscribe();
                }
            }

            public override IMouseEventHandler MouseDown(VMouseEventArgs arg)
            {
                // A multi-click on the drop sets the flag that MouseUp later uses to open the node
                // browser instead of creating a pad.
                if (arg.Clicks > 1) // Double clicking opens nodebrowser
                {
                    FOpenNodeBrowser = true;
                }

                return base.MouseDown(arg);
            }

            public override IMouseEventHandler MouseUp(VMouseEventArgs arg)
            {
                FRuntimeSubscription?.Dispose();

                var startedDrag = false;
                DataHub pin = null;

                if (FEndView != null)
                {
                    if (FStartView != FEndView)
                    {
                        FinishLink(arg, FStartView, FEndView, FTargetPatch);
                    }
                    else // No changes will be made when end == start and Cancel them
                    {
                        FCurrentSolution = Instance.SyncViewAndModel(FUnchangedSolution);
                    }
                }
                else if (FSinkToSource ? FStartView.DataHub.CanBeSink(FTargetPatch) : FStartView.DataHub.CanBeSource(FTargetPatch))
                {
                    var objectSink = false;

                    // A middle click onto object hub will directly create an anonymous pad with a SinkVariable / SourceBroadcastVariable
                    if (MouseTricks.MiddleButtonPressed(arg))
                    {
                        var dataHubSymbol = FStartView.DataHub.DataHubSymbol();
                        if (dataHubSymbol != null)
                        {
                            var objectType = dataHubSymbol.SinkType.PlatformTypes.Object;
                            // if the start hub is a SourceHub then FSinkToSource is true.
                            if (FSinkToSource)
                            {
                                // So we have a SourceHub but the sink type is TypeVariable or Object
                                objectSink = dataHubSymbol.SinkType is ITypeParameterSymbol || dataHubSymbol.SinkType.Equals(objectType);
                            }
                        }
                    }

                    //The user wants to open the node Browser to place a new node
                    if (FOpenNodeBrowser || objectSink)
                    {
                        var nodeBrowserFinisher = new FinishConnectionWithNodeBrowserHandler(Instance, initial, this, FTargetPatch, true, 
                            FStartView, FTempLink, FSinkToSource, FUnchangedSolution, objectSink);
                        // MouseDown and MouseUp are chained at once so the browser opens on this
                        // same release.
                        return nodeBrowserFinisher.MouseDown(arg).MouseUp(arg);
                    }
                    //The user just dropped the link into the empty canvas. Create an anonymous Pad at this location.
                    else
                    {
                        pin = FinishLinkWithNode(arg, FStartView, FTargetPatch, arg.WorldLocation, FSinkToSource);
                        // Marks that a pad was created, which stops a new connection from being
                        // started further down.
                        startedDrag = true;
                        if (pin == null)
                        {
                            FCurrentSolution = Instance.SyncViewAndModel(FUnchangedSolution);
                        }
                    }
                }
                else // End == null => Cancel when no changes will be made (Else there are changes in AddControlPoints)
                {
                    FCurrentSolution = Instance.SyncViewAndModel(FUnchangedSolution);
                }

                // Always redraw because sometimes the preview values are wrong,
                // then even if the solutions are the same the actual value has to be restored
                Instance.RequestDraw();

                // The base handler runs first, and only then is the final working solution made
                // current.
                var mouseUpHandler = base.MouseUp(arg);
                FCurrentSolution.MakeCurrent(SolutionUpdateKind.Default);

                // Label editing is offered only for a newly created pad that is not a pin on a
                // node or region and already has a view.
                if (pin != null && !pin.IsPinOnNodeOrRegion() && Instance.DataHubMap.TryGetValue(pin.Identity, out ElementView view))
                {
                    (view as DataHubView)?.EditLabel();
                }

                // A follow-up connection from the same start is only begun when dragging from
                // source to sink and no pad was dropped.
                if (!FSinkToSource && !startedDrag)
                {
                    if (FStartNewLinkAfterFinished || MouseTricks.MiddleButtonPressed(arg))
                    {
                        var connectionHandler = new ConnectionMouseHandler(Instance, arg, FStartView, FStartNewLinkAfterFinished, FSinkToSource, FKeyeventHandler);
                        return connectionHandler.MouseDown(arg);
                    }
                }
                return mouseUpHandler;
            }

            private void FinishLink(VMouseEventArgs arg, IConnectable start, IConnectable end, Patch targetPatch)
            {
                if (end != start && end != null)
                {
                    var startHub = FStartView.DataHub;
                    var endHub = FEndView.DataHub;

                    if (startHub != null && endHub != null)
                    {
                        var topPatch = GetTopPatch(startHub, endHub);
                        // A question-mark pad is inserted when Shift is held or the two hubs
                        // belong to different member operations. Pad-to-pad links and process-node
                        // links take precedence over it (see the else-if chain below).
                        var createNodeBrowserIfQuestionMark = arg.ShiftKey || AssignedToDifferentMemberOperation(topPatch, startHub, endHub);

                        // Replace hub of link that was the target of this drag operation.
                        FTempLink = Commands.RemoveAndReplaceHubOfLink(FTempLink, FTempControlPointId, endHub);
                        FCurrentSolution = FTempLink.Solution;

                        if (arg.CtrlKey && arg.AltKey)
                        {
                            // Ctrl+Alt over a link with intermediate points that touches a
                            // signature hub, and does not come from outside, turns the signature
                            // connection into a reference link. The remaining hubs stay as the
                            // plain link.
                            if (FTempLink.DataHubs.Length > 2 && LinkIntoBorderOrSiganture(startHub, endHub) && !IsLinkFromOutside(startHub, endHub))
                            {
                                // From signature
                                if (FTempLink.DataHubs.First().IsSignatureHub())
                                {
                                    var signatureHub = FTempLink.DataHubs.First();
                                    // The signature hub is dropped from the link, re-resolved in
                                    // the updated patch, and then paired with the new first hub as
                                    // a reference link.
                                    FTempLink = FTempLink.WithDataHubs(FTempLink.DataHubs.Skip(1)); // Remove signature from temp link
                                    signatureHub = signatureHub.GetFrom(FTempLink.ParentDefinition);
                                    var referenceLink = FTempLink.ParentPatch.GetOrAddReferenceLink(new DataHub[] { signatureHub, FTempLink.DataHubs.First() }); // We know the components are connected
                                    FCurrentSolution = referenceLink.Solution;
                                }
                                // Into signature (into the output hub)
                                else if (FTempLink.DataHubs.Last().IsSignatureHub())
                                {
                                    var signatureHub = FTempLink.DataHubs.Last();
                                    FTempLink = FTempLink.WithDataHubs(FTempLink.DataHubs.SkipLast(1));
                                    signatureHub = signatureHub.GetFrom(FTempLink.ParentDefinition);
                                    var referenceLink = FTempLink.ParentPatch.GetOrAddReferenceLink(new DataHub[] { FTempLink.DataHubs.Last(), signatureHub });
                                    FCurrentSolution = referenceLink.Solution;
                                }
                            }
                        }

                        // Link pads only if in application window
                        if (startHub is Pad && endHub is Pad && Instance.ActiveSubPatch != null)
                        {
                            // The link is registered as a participating element of the active
                            // subpatch, read from the current solution so earlier edits are kept.
                            FCurrentSolution = Instance.ActiveSubPatch.GetFrom(FCurrentSolution).AddParticipatingElement(FTempLink.GetFrom(FCurrentSolution)).Solution;
                        }
                        // Add participating elements for reused process nodes
                        else if (NeedsLinkAssignment(startHub, endHub))
                        {
                            //First find the common Ancestor
                            var patch = new DataHub[] { startHub, endHub }.GetCommonAncestor() as Patch;
                            //Check if the common ancestor is a process node instance
                            if (patch != null && patch.ParentNode.Kind.HasFlag(VL.Model.ElementKind.StatefulNode))
                            {
                                // Inspect patch nodes of type "Update"
                                var updateSubpatch = patch.SubPatches
                                    .Where(sub => sub.Name == "Update")
                                    .FirstOrDefault();
                                if (updateSubpatch != null)
                                {
                                    FCurrentSolution = updateSubpatch.GetFrom(FCurrentSolution).
                                        AddParticipatingElement(FTempLink.GetFrom(FCurrentSolution)).Solution;
                                }
                            }
                        }
                        else if (createNodeBrowserIfQuestionMark)
                        {
                            FCurrentSolution = InsertAnonymousPad(targetPatch);
                        }

                        FCurrentSolution = Instance.SyncViewAndModel(FCurrentSolution);
                    }

                    Instance.RequestDraw();
                }
            }

            /// <summary>
            /// True when each end is either a pad or a pin on a process node. For example, pad to
            /// process-node pin gives true, and pad to a plain node pin gives false.
            /// </summary>
            public static bool NeedsLinkAssignment(DataHub startHub, DataHub endHub)
            {
                var frompad = startHub is Pad;
                var toPad = endHub is Pad;

                //Check if both hubs are pads
                if (frompad && toPad)
                    return true;

                frompad |= startHub.IsPinOnProcessNode();
                toPad |= endHub.IsPinOnProcessNode();

                //Check if one hub is pad and the other is a pin on a node
                if (frompad && toPad)
                    return true;

                return false;
            }

            /// <summary>
            /// Inserts a new <see cref="Pad"/> at the end of <see cref="FTempLink"/> and redirects to the
            /// just created Pad.
            /// </summary>
            /// <remarks>
            /// Note: The reason why we're <b>not</b> creating a IOBox of type <see cref="ObjectIOBox"/> but an anonymous
            /// <see cref="Pad"/> with a SinkHub or SourceHub because the object could have a value but the BrowserNode
            /// for the IO.Sink or IO.Source would override the value.
            /// </remarks>
            /// <param name="targetPatch"></param>
            /// <param name="removeTempLink">If true then FTempLink is removed when FTempLink is not a new link, ~ from TempLink to a PinHub of FStartHub.
            /// This happens when we want to place an IO.Sink/Source directly onto a non-Object Hub. The old Link then starts again from FStartHub</param>
            private VL.Model.Solution InsertAnonymousPad(Patch targetPatch, bool removeTempLink = false)
            {
                // The link is re-read from the working solution because the earlier steps may have
                // produced a newer version.
                FTempLink = FTempLink.GetFrom(FCurrentSolution);
                var finalHub = FTempLink.Sink; // Is a TempPin
                var endView = Instance.DataHubMap[finalHub.Identity];

                // Places the pad above the temp pin and shifted right by half its body width. A
                // 40-wide body gives an offset of (20, -30) from the view's top-left corner.
                var position = (Point2)endView.Bounds.Location;
                int xPad = (int)Math.Round(endView.Body.Size.Width * 0.5f);
                position += new Point2(xPad, -30);

                var newPad = Commands.AddCrossLinkPad(FTempLink, position, Instance.Canvas.GetFrom(FCurrentSolution), targetPatch.GetFrom(FCurrentSolution));

                return newPad.Solution;
            }

            private bool LinkIntoBorderOrSiganture(DataHub startHub, DataHub endHub)
            {
                return startHub.IsSignatureHub() || endHub.IsSignatureHub();
            }

            /// <summary>
            /// Checks whether the user has dragged a link between two hubs that are assigned to two different
            /// member operations (e.g. UpdateDoMyJob and UpdateDoMyJobUnrolled). In such a case we want the
            /// non-PatchNodeModel (NodeModel.IsAssigned = false) to be inserted at the drag point
            /// </summary>
            /// <param name="topPatch">The topPatch is the subpatch, to whose NodeModel the user drags a link</param>
            /// <param name="startHub">The source hub, from which the user drags the link</param>
            /// <param name="endHub">The target hub, to which the user drags the link</param>
            /// <returns></returns>
            private bool AssignedToDifferentMemberOperation(Patch topPatch, DataHub startHub, DataHub endHub)
            {
                // Only synchronous, assigned hubs on both sides can count as different member
                // operations. In every other case no pad is inserted for this reason.
                if (!startHub.IsSynchronous || !endHub.IsSynchronous)
                    return false;

                // Check if either node is a pin node or not assigned (e.g. utility nodes)
                if (!startHub.IsAssigned() || !endHub.IsAssigned())
                    return false;

                var patchSymbol = topPatch.GetSymbol() as IPatchSymbol;
                if (patchSymbol == null)
                    return false;

                var symbol1 = startHub.GetSymbol();
                if (symbol1 == null)
                    return false;

                var symbol2 = endHub.GetSymbol();
                if (symbol2 == null)
                    return false;

                // Memoize lets each sequence be enumerated several times (Any and Intersect) without
                // running the lookup again.
                var symbol1Patches = patchSymbol.GetSubPatchesUsingTheSymbol(symbol1).Memoize();
                var symbol2Patches = patchSymbol.GetSubPatchesUsingTheSymbol(symbol2).Memoize();

                // Check if both nodes belong to a different symbol and if there are any patches using
                // both symbols. Only if those symbols are different and there is not a single matching 
                // patch this means the connection between thoese symbols does not make any sense.
                return symbol1Patches.Any() && symbol2Patches.Any() && !symbol1Patches.Intersect(symbol2Patches).Any();
            }

            private static Patch GetTopPatch(DataHub startHub, DataHub endHub)
            {
                // Finds the nearest patch at or above the topmost of the two hubs, or null if
                // there is none.
                return new DataHub[] { startHub, endHub }.GetTopElement().GetSelfAndAncestors().OfType<Patch>().FirstOrDefault();
            }


        }
    }
}
