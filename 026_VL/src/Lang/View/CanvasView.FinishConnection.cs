/*
 * Handles two canvas mouse interactions: clicks and hovering in the explorer area, and the mouse
 * release that ends a link drag. ExplorerMouseHandler passes control to an editor,
 * process-explorer or signature handler depending on what lies under the pointer.
 * FinishConnectionMouseHandler receives a temporary link and the unchanged solution from the
 * connection handler. On release it makes the link final between two connectables, drops it on the
 * canvas to create an element or open the node browser, or falls back to the unchanged solution.
 * Every edit produces a new Solution kept in FCurrentSolution, which is synced into the view and,
 * unless the node browser takes over, made current once the release is handled.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using VL.Core;
using VL.Model;
using VL.Core.Viewer;
using VL.Lang.Symbols;
using ImmutableObjectGraph;
using VL.Core.CompilerServices;
using VL.Core.Utils;
using VL.Core.View;
using WeifenLuo.WinFormsUI.Docking;
using System.Numerics;
using VL.Lib.Animation;
using MouseButtons = VL.Lib.IO.MouseButtons;

namespace VL.Lang.View
{
    partial class CanvasView : ISelectionProvider
    {
        partial class ExplorerMouseHandler : MouseEnterLeaveHandler
        {
            public override IMouseEventHandler MouseDown(VMouseEventArgs arg)
            {
                // An editor handler found for this event gets the whole click, so picking below
                // only runs when no in-place editor claims it.
                var editorHandler = ViewHelpers.GetEditorHandler(Instance, arg);
                if (editorHandler != null)
                    return editorHandler.MouseDown(arg);

                // Only the first picked explorer entry is considered; any other hit is ignored.
                var pickedPath = Instance.GetPickPath<ExplorerEntryView>(arg.Location, PickyReason.Any).FirstOrDefault();
                if (pickedPath is not null)
                {
                    var patch = (pickedPath.Model as Fragment)?.Operation.PatchOfDefinition;
                    // Entries whose defining patch is named Create, CreateDefault or Dispose never
                    // start the process-explorer drag; the handler stays as it is and the click
                    // does nothing further.
                    if (patch is { Name.FullName: not "Create" and not "CreateDefault" and not "Dispose" })
                    {
                        return new ProcessExplorerMouseHandler(Instance.CanvasView, arg, pickedPath);
                    }
                }

                // Returning this keeps the same handler active for the next event.
                return this;
            }

            public override IMouseEventHandler MouseUp(VMouseEventArgs arg)
            {
                // Releasing the button in the explorer always hides the canvas inspector and
                // leaves this handler in place.
                ViewHelpers.HideCanvasInspektor(Instance, arg);
                return this;
            }

            public override IMouseEventHandler ViewsEnteredOrLeft(IEnumerable<View> enteredViews, IEnumerable<View> hoveredViews, IEnumerable<View> leftViews, VMouseEventArgs arg)
            {
                // Make link out of input signature
                if (enteredViews.Any(v => v is SignatureView))
                    return new SignatureMouseHandler(enteredViews.OfType<SignatureView>().FirstOrDefault(), arg, FKeyEventHandler);

                // Returning null here, once the canvas itself is no longer hovered, hands control
                // back instead of keeping this handler.
                if (!hoveredViews.Contains(Instance))
                    return null;

                return this;
            }
        }

        internal partial class FinishConnectionMouseHandler : MouseHandlerBase<CanvasView>
        {
            /// <summary>
            /// When set, a successful source-to-sink link at a point is followed straight away by a
            /// new drag from the same start view.
            /// </summary>
            private readonly bool FStartNewLinkAfterFinished;
            /// <summary>
            /// True when the drag started at a sink and runs back toward a source, which flips
            /// which hub side counts as the receiver throughout.
            /// </summary>
            private readonly bool FSinkToSource;
            /// <summary>
            /// Set by a double click during the drag; a drop on empty canvas then opens the node
            /// browser instead of creating an element directly.
            /// </summary>
            public bool FOpenNodeBrowser;
            /// <summary>
            /// Solution from before the drag started; restoring it discards the temporary link when
            /// nothing is connected.
            /// </summary>
            private readonly Solution FUnchangedSolution;
            internal readonly ConnectionMouseHandler ConnectionMouseHandler;
            private readonly IKeyEventHandler FKeyeventHandler;

            private IConnectable FStartView;
            private IConnectable FEndView;
            /// <summary>
            /// Holds the temporary control point hub until FinishLink replaces it with the real end
            /// hub.
            /// </summary>
            private Link FTempLink; // Forward or backward link depending on the user connection direction
            private Solution FCurrentSolution;
            private Patch FTargetPatch;
            private DataHubId FTempControlPointId;
            private IDisposable FRuntimeSubscription;
            /// <summary>
            /// Receives the latest runtime value of the start hub, at most one per frame, while the
            /// drag is in progress.
            /// </summary>
            private object FRuntimeValue;

            public FinishConnectionMouseHandler(CanvasView instance, ConnectionMouseHandler connectionMouseHandler, VMouseEventArgs initial, IKeyEventHandler keyEventHandler, IConnectable startView, IConnectable endView, Solution unchangedSolution, Link tempLink, bool sinkToSource, bool startNewLinkAfterFinished, Patch targetPatch, DataHubId tempControlPointId) : base(instance, initial, true)
            {
                FStartView = startView;
                FEndView = endView;
                FTempLink = tempLink;
                FStartNewLinkAfterFinished = startNewLinkAfterFinished;
                FSinkToSource = sinkToSource;
                FTargetPatch = targetPatch;
                FUnchangedSolution = unchangedSolution;
                FTempControlPointId = tempControlPointId;
                ConnectionMouseHandler = connectionMouseHandler;
                FKeyeventHandler = keyEventHandler;

                // Hubs without a DataHub get no runtime subscription, so FRuntimeSubscription
                // stays null and MouseUp's null-conditional dispose skips it.
                var dataHub = startView.DataHub;
                if (dataHub is not null)
                {
                    // Sink-to-source drags observe the hub's incoming part and source-to-sink
                    // drags its outgoing part, matching the side the drag started from.
                    FRuntimeSubscription = RuntimeUtils.GetOneValuePerFrame(dataHub, instance.PatchHandleStream, sinkToSource ? Symbols.SymbolRendering.ElementPart.IncomingPart : Symbols.SymbolRendering.ElementPart.OutgoingPart).Do(v => FRuntimeValue = v).Subscribe();
                }
            }

            public override IMouseEventHandler MouseDown(VMouseEventArgs arg)
            {
                // A second click while the link is being dragged marks the drop for the node
                // browser; the click is still passed to the base handler.
                if (arg.Clicks > 1)
                {
                    FOpenNodeBrowser = true;
                }
                return base.MouseDown(arg);
            }

            public override IMouseEventHandler MouseUp(VMouseEventArgs arg)
            {
                // The runtime subscription ends as soon as the button is released, whatever the
                // outcome, so FRuntimeValue stops changing.
                FRuntimeSubscription?.Dispose();

                bool addedPin = false;
                DataHub pinOnNodeDataHub = null;

                if (FEndView != null) // From point to point
                {
                    // Releasing over the start view itself connects nothing; syncing the unchanged
                    // solution removes the temporary link again.
                    if (FStartView != FEndView)
                    {
                        FinishLink(arg, FStartView, FEndView, FTargetPatch);
                    }
                    else FCurrentSolution = Instance.SyncViewAndModel(FUnchangedSolution);
                }
                else // From point to canvas
                {
                    // Keep the cursor position if dragged with the right button
                    if (arg.Button != MouseButtons.Right)
                    {
                        // With any button other than the right one, the cursor moves to the drop
                        // point, which becomes the place for the new element.
                        Instance.CursorPos = Instance.FutureCursorLocation;
                    }

                    // A canvas drop only creates something when the start hub can play the needed
                    // role in the target patch: a sink when dragging from a sink, otherwise a
                    // source.
                    if (FSinkToSource ? FStartView.DataHub.CanBeSink(FTargetPatch) : FStartView.DataHub.CanBeSource(FTargetPatch))
                    {
                        var isGeneric = false;
                        var isBoolean = false;

                        var dataHubSymbol = FStartView.DataHub.DataHubSymbol();
                        var ioBoxType = default(ITypeSymbol);
                        TypeReferenceAndValueTweaker typeTweaker = null;

                        // Type inference runs only with the middle button and a hub symbol;
                        // otherwise ioBoxType stays null and isGeneric and isBoolean stay false.
                        if (MouseTricks.MiddleButtonPressed(arg) && dataHubSymbol is not null)
                        {
                            // Let it directly open when middle button was pressed and having generic hub
                            ioBoxType = FSinkToSource ? dataHubSymbol.SinkType : dataHubSymbol.SourceType;

                            var docSymbols = Instance.Model.GetDocSymbols();
                            // A monadic wrapper is stripped so the box works on the inner value
                            // type.
                            if (ioBoxType.IsMonadicType(out var ioBoxValueType))
                                ioBoxType = ioBoxValueType;

                            // Special treatment for Spectral.IOBoxes
                            var platformTypes = docSymbols.PlatformTypes;
                            if (FSinkToSource)
                            {
                                if (ioBoxType is ITypeParameterSymbol typeParameter)
                                {
                                    // A type parameter with exactly one constraint is replaced by
                                    // that constraint's sink type; with zero or several
                                    // constraints it stays generic.
                                    if (typeParameter.TypeConstraints.Length == 1)
                                        ioBoxType = typeParameter.TypeConstraints[0].SinkType;
                                }
                                if (ioBoxType is IConcreteTypeSymbol concreteType)
                                {
                                    if (concreteType.Definition == platformTypes.Sequence ||
                                        concreteType.Definition == platformTypes.IReadOnlyList ||
                                        concreteType.Definition == platformTypes.IReadOnlyCollection)
                                    {
                                        // Sequence, IReadOnlyList and IReadOnlyCollection of T
                                        // become a Spread of the same T, so a Sequence of Float32
                                        // sink gets a Spread of Float32 box.
                                        ioBoxType = platformTypes.Spread.CreateInstance(concreteType.Arguments[0]);
                                    }
                                }

                                // If we can't figure out the type as well as if it's anything simple we let it handle this case
                                isGeneric = ioBoxType is ITypeParameterSymbol || ioBoxType.IsObject();
                            }
                            else
                            {
                                isGeneric = ioBoxType is ITypeParameterSymbol;
                            }
                            if (ioBoxType is IConcreteTypeSymbol)
                            {
                                // tv holds the type variables still inside the concrete type; it
                                // is released with Free before being fetched again and once more
                                // at the end.
                                var tv = ioBoxType.GetAllTypeVars(includeConstraints: false);

                                // Try to build a more concrete type
                                if (FSinkToSource)
                                {
                                    // Try find a concrete type based on the constraints
                                    var substitutions = new Dictionary<ITypeSymbol, ITypeSymbol>();
                                    foreach (var t in tv.Value)
                                    {
                                        // Only single-constraint variables are substituted; others
                                        // remain type variables and keep the type generic in the
                                        // count below.
                                        if (t.TypeConstraints.Length == 1)
                                            substitutions.Add(t, t.TypeConstraints[0].SinkType);
                                    }
                                    ioBoxType = ioBoxType.CreateCloneBySubstitution(substitutions);
                                    tv.Free();
                                    tv = ioBoxType.GetAllTypeVars(includeConstraints: false);

                                    // A type that resolves to Boolean after substitution is routed
                                    // to the node browser with a Boolean choice and no type
                                    // tweaker.
                                    if (ioBoxType.IsBoolean())
                                    {
                                        isBoolean = true;
                                        typeTweaker = null;
                                    }
                                }

                                // If this is still something generic let it handle this case
                                if (tv.Value.Count == 1)
                                {
                                    // Exactly one leftover type variable lets the browser offer an
                                    // IOBox with a tweaker for that variable; zero or several
                                    // variables skip this.
                                    isGeneric = true;
                                    typeTweaker = CreateTypeTweaker(ioBoxType, FTargetPatch);
                                }
                                tv.Free();
                            }
                        }

                        // Any of the three flags hands the drop to the node browser; the other
                        // paths below create the element directly.
                        if (FOpenNodeBrowser || isGeneric || isBoolean)
                        {
                            // We drop here and want to open the node-browser
                            IEnumerable<IChoice> additionalChoices = null;
                            bool offerCreateIOBoxOption = false;

                            if (isGeneric)
                            {
                                offerCreateIOBoxOption = true;
                            }

                            if (isBoolean)
                            {
                                offerCreateIOBoxOption = true;
                                additionalChoices = new IChoice[] { TypeReference.BooleanRef };
                            }

                            // The new handler is fed the same release as a down and up pair so the
                            // browser opens at once; returning early skips the redraw, base
                            // release and MakeCurrent below.
                            return new FinishConnectionWithNodeBrowserHandler(Instance, initial, this, FTargetPatch, true, FStartView, FTempLink, FSinkToSource, FUnchangedSolution, offerCreateIOBoxOption, additionalChoices, typeTweaker, isBoolean)
                                .MouseDown(arg)
                                .MouseUp(arg);
                        }

                        // The drop creates an element at the cursor with the inferred type, which
                        // may be null; a null hub means nothing was created.
                        pinOnNodeDataHub = FinishLink(arg, FStartView, FTargetPatch, Instance.CursorPos, FSinkToSource, ioBoxType);
                        // Marking the pin as added stops the new-link restart further down even
                        // when creation failed.
                        addedPin = true;

                        if (pinOnNodeDataHub is null)
                        {
                            FCurrentSolution = Instance.SyncViewAndModel(FUnchangedSolution);
                        }
                    }
                    else
                    {
                        // The start hub cannot act in the needed role here, so the temporary link
                        // is discarded by restoring the unchanged solution.
                        FCurrentSolution = Instance.SyncViewAndModel(FUnchangedSolution);
                    }
                }

                // Trigger redraw
                Instance.RequestDraw();
                var result = base.MouseUp(arg);

                // Making the final solution current runs after the base release, so the view
                // already reflects FCurrentSolution.
                FCurrentSolution.MakeCurrent();

                // Let the value become editable if this was a node which forces a pin to be created
                if (pinOnNodeDataHub is not null && !pinOnNodeDataHub.IsPinOnNodeOrRegion() && Instance.ModelToViewMap.TryGetValue(pinOnNodeDataHub.Identity, out var view) && view is DataHubView dataHubView)
                {
                    // Only a created hub that is not a pin on a node or region, and that already
                    // has a DataHubView, is put into label editing.
                    dataHubView.EditLabel();
                }

                // start new link after finished
                if (!FSinkToSource && !addedPin && (FStartNewLinkAfterFinished || MouseTricks.MiddleButtonPressed(arg)))
                {
                    // This branch only runs for source-to-sink drags, so direction always resolves
                    // to SourceToSink here.
                    var direction = FSinkToSource ? TempLinkDirection.SinkToSource : TempLinkDirection.SourceToSink;
                    // The new handler starts at once from the same start view, feeding it this
                    // release as its mouse down.
                    return new ConnectionMouseHandler(Instance, arg, FStartView, FStartNewLinkAfterFinished, direction, direction, FKeyeventHandler).MouseDown(arg);
                }

                return result;
            }

            private void FinishLink(VMouseEventArgs arg, IConnectable start, IConnectable end, Patch targetPatch)
            {
                if (end != start && end != null)
                {
                    // Hubs come from the fields FStartView and FEndView, not from the start and
                    // end parameters, so both must match.
                    var startHub = FStartView.DataHub;
                    var endHub = FEndView.DataHub;
                    if (startHub != null && endHub != null)
                    {
                        var topPatch = GetTopPatch(startHub, endHub);
                        // Holding Shift forces the distinct-member treatment, which ends in an
                        // anonymous pad unless a pad branch below applies.
                        var assignToDistinctMemberOperation = arg.ShiftKey || AssignedToDifferentMemberOperation(topPatch, startHub, endHub);

                        FTempLink = Commands.RemoveAndReplaceHubOfLink(FTempLink, FTempControlPointId, endHub);    // Changes FTempLink so that it now has the final hub
                        // From here on each step reads and replaces FCurrentSolution, so the order
                        // of the regions below matters.
                        FCurrentSolution = FTempLink.Solution;

                        #region Forward link from outside?
                        if (arg.CtrlKey && arg.AltKey)
                        {
                            // Ctrl+Alt only rewires links with more than two hubs that touch a
                            // signature hub and are not already coming from outside.
                            if (FTempLink.DataHubs.Length > 2 && LinkIntoBorderOrSiganture(startHub, endHub) && !IsLinkFromOutside(startHub, endHub))
                            {
                                if (FTempLink.DataHubs.First().IsSignatureHub()) // This is a signature hub
                                {
                                    var from = FTempLink.DataHubs.First();
                                    // The signature hub at the front is dropped, and a reference
                                    // link from its copy in the link's parent definition to the
                                    // next hub takes its place.
                                    FTempLink = FTempLink.WithDataHubs(FTempLink.DataHubs.Skip(1)); // Delete link to signature hub

                                    from = from.GetFrom(FTempLink.ParentDefinition);
                                    var newLink = FTempLink.ParentPatch.GetOrAddReferenceLink(from, FTempLink.DataHubs.First()); // Add source to next hub
                                    FCurrentSolution = newLink.Solution;
                                }
                                else if (FTempLink.DataHubs.Last().IsSignatureHub())
                                {
                                    var to = FTempLink.DataHubs.Last();
                                    // Mirror case: the signature hub at the end is dropped and the
                                    // previous hub is linked to its copy in the parent definition.
                                    FTempLink = FTempLink.WithDataHubs(FTempLink.DataHubs.SkipLast(1)); // Delete link to signature hub

                                    to = to.GetFrom(FTempLink.ParentDefinition);
                                    var newLink = FTempLink.ParentPatch.GetOrAddReferenceLink(FTempLink.DataHubs.Last(), to); // Add sink to previous hub
                                    FCurrentSolution = newLink.Solution;
                                }
                            }
                        }
                        #endregion

                        #region Insert anonymous Pad?
                        // Two pads with an active sub-patch make the link part of that sub-patch;
                        // without one, NeedsLinkAssignment below is true for two pads.
                        if (startHub is Pad && endHub is Pad && Instance.ActiveSubPatch is not null)
                        {
                            FCurrentSolution = Instance.ActiveSubPatch.GetFrom(FCurrentSolution).AddParticipatingElement(FTempLink.GetFrom(FCurrentSolution)).Solution;
                        }
                        else if (NeedsLinkAssignment(startHub, endHub)) // Process operations are external, but must stay in the top-level operation
                        {
                            // Adding the link to the corresponding looping sub-patch
                            if (new[] { startHub, endHub }.GetCommonAncestor() is Patch commonAncestor && commonAncestor.ParentNode.Kind.HasFlag(ElementKind.Operation))
                            {
                                // Only a sub-patch named exactly Update receives the link; if the
                                // ancestor has none, the link is left where it is.
                                var updatePatch = commonAncestor.SubPatches.Where(sub => sub.Name == "Update").FirstOrDefault();
                                if (updatePatch is not null)
                                {
                                    FCurrentSolution = updatePatch.GetFrom(FCurrentSolution).AddParticipatingElement(FTempLink.GetFrom(FCurrentSolution)).Solution;
                                }
                            }
                        }
                        else
                        {
                            if (assignToDistinctMemberOperation)
                            {
                                FCurrentSolution = InsertAnonymousPad(targetPatch);
                            }
                        }

                        // Runs on every path through the regions above, so competing pad links are
                        // pruned whichever branch was taken.
                        FCurrentSolution = RemovePadLinksOnSameOperation(FCurrentSolution, startHub, endHub);
                        #endregion

                        FCurrentSolution = Instance.SyncViewAndModel(FCurrentSolution);
                    }
                    Instance.RequestDraw();
                }
            }

            private Solution RemovePadLinksOnSameOperation(Solution currentSolution, DataHub startHub, DataHub endHub)
            {
                // The receiving hub is checked: the start hub when dragging from a sink, otherwise
                // the end hub; non-pad receivers skip pruning.
                var padToCheck = (FSinkToSource ? startHub : endHub) as Pad;
                if (padToCheck is not null)
                {
                    // A temporary compilation is attached so the link symbols and their moments
                    // can be queried.
                    currentSolution = currentSolution.WithTempCompilation();
                    padToCheck = padToCheck.GetFrom(currentSolution);

                    if (padToCheck.IncomingLinks.Count() > 1)
                    {
                        var incomingLinks = padToCheck.IncomingLinks.Select(l => l.GetFrom(currentSolution).GetSymbol()).OfType<ILinkSymbol>().ToList();
                        // The new link is found by the temporary link's identity among the pad's
                        // incoming link symbols.
                        var newLinkSymbol = incomingLinks.First(ls => ls.Element.Identity == FTempLink.Identity);

                        // Other incoming links active at the same moment as the new one conflict
                        // with it; links whose element is not found are dropped.
                        var linksOnSameMoment = incomingLinks.Where(ls => ls != newLinkSymbol && ls.IsOnSameMoment(newLinkSymbol)).Select(ls => padToCheck.IncomingLinks.FirstOrDefault(l => l.Identity == ls.Element.Identity)).Where(l => l is not null);

                        // Remove the links which are mutually exclusive.
                        currentSolution = ((Node)FTempLink.ParentDefinition).GetFrom(currentSolution).RemoveDescendents(linksOnSameMoment).Solution;
                    }
                }

                return currentSolution;
            }

            /// <summary>
            /// True when both hubs are pads, or each hub is a pad or a pin on a process node; a pad
            /// linked to a plain node pin gives false.
            /// </summary>
            public static bool NeedsLinkAssignment(DataHub startHub, DataHub endHub)
            {
                var aPad = startHub is Pad;
                var bPad = endHub is Pad;
                if (aPad && bPad)
                    return true;

                aPad |= startHub.IsPinOnProcessNode();
                bPad |= endHub.IsPinOnProcessNode();

                if (aPad && bPad)
                    return true;

                return false;
            }

            Solution InsertAnonymousPad(Patch targetPatch, bool removeTempLink = false)
            {
                FTempLink = FTempLink.GetFrom(FCurrentSolution);
                // The view of the temporary link's sink must already be in ModelToViewMap; its
                // bounds place the new pad.
                var tempLinkSinkView = Instance.ModelToViewMap[FTempLink.Sink.Identity];
                Point2 padLocation = (Point2)tempLinkSinkView.Bounds.Location;
                int padWidth = (int)Math.Round(tempLinkSinkView.Body.Size.Width * 0.5f);
                // The pad sits half the sink body's width to the right and 30 units up; with
                // bounds at (100,200) and width 81 the offset rounds 40.5 to 40, giving (140,170).
                padLocation += new Point2(padWidth, -30);
                // The pad is added through Commands on the link, with the canvas and target patch
                // taken from the current solution so all parts match.
                return Commands.AddCrossLinkPad(FTempLink, padLocation, Instance.Canvas.GetFrom(FCurrentSolution), targetPatch.GetFrom(FCurrentSolution)).Solution;
            }

            private bool LinkIntoBorderOrSiganture(DataHub startHub, DataHub endHub)
            {
                return startHub.IsSignatureHub() || endHub.IsSignatureHub();
            }

            private bool AssignedToDifferentMemberOperation(Patch topPatch, DataHub startHub, DataHub endHub)
            {
                // Asynchronous or unassigned hubs never count as split between operations, and
                // neither does a missing symbol in the checks after them.
                if (!startHub.IsSynchronous || !endHub.IsSynchronous)
                    return false;

                if (!startHub.IsAssigned() || !endHub.IsAssigned())
                    return false;

                if (topPatch.GetSymbol() is not IPatchSymbol topPatchSymbol)
                    return false;

                if (startHub.GetSymbol() is not ISymbol startSymbol)
                    return false;

                if (endHub.GetSymbol() is not ISymbol endSymbol)
                    return false;

                var startSubPatches = topPatchSymbol.GetSubPatchesUsingTheSymbol(startSymbol).Memoize();
                var endSubPatches = topPatchSymbol.GetSubPatchesUsingTheSymbol(endSymbol).Memoize();

                // True when both hubs are used somewhere and no sub-patch uses both. Memoize keeps
                // each sequence from being computed more than once.
                return startSubPatches.Any() &&
                       endSubPatches.Any() &&
                       !startSubPatches.Intersect(endSubPatches).Any();    // Only if no patch shares them
            }

            private static Patch GetTopPatch(DataHub startHub, DataHub endHub)
            {
                // The hub highest in the element tree is found, then the first Patch among it and
                // its ancestors; this is null if no Patch is found.
                var topElement = new[] { startHub, endHub }.GetTopElement();
                return topElement.GetSelfAndAncestors().OfType<Patch>().FirstOrDefault();
            }
        }
    }
}
