/*
 * Completes a link drag on the patch canvas by creating an element at the dragged link's loose
 * end. One handler picks the result from the mouse button and modifier keys. Ctrl adds a border
 * control point or pin and ties it to the temporary control point with a reference link. Shift or
 * the middle button adds a delegate node or a pad in place of the temporary control point. The
 * other handler opens the node browser on mouse up and splices the chosen pad, pin or node into
 * the clicked link, or restores the solution captured before the drag on cancel. After each edit,
 * elements are resolved again in the newest immutable solution with GetFrom, and the result is
 * usually passed through SyncViewAndModel.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Drawing;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.View;
using VL.Core.Viewer;
using VL.HDE.PatchEditor.Editors;
using VL.Lang.Symbols;
using VL.Lib.IO;
using VL.Model;
using VL.UI.Core;

namespace VL.Lang.View
{
    partial class CanvasView : CompoundView, VL.Core.Viewer.ISelectionProvider
    {
        internal partial class FinishConnectionMouseHandler : MouseHandlerBase<CanvasView>
        {
            /// <summary>
            /// Returns the hub the finished link now ends at, or null when the gesture matches no
            /// branch, such as a plain left click without Ctrl or Shift. hubType is the start
            /// symbol's sink type for sink-to-source drags and its source type otherwise; it is
            /// null when the start hub has no symbol.
            /// </summary>
            DataHub FinishLink(VMouseEventArgs arg, IConnectable start, Patch targetPatch, PointF endPoint, bool sinkToSource, ITypeSymbol ioBoxType)
            {
                // The patch passed in may come from an older solution; resolving it in the
                // temporary link's solution bases every later edit on the state that already holds
                // the temporary link.
                targetPatch = targetPatch.GetFrom(FTempLink.Solution);
                var startHub = start.DataHub;
                var symbol = startHub.DataHubSymbol();
                var hubType = sinkToSource ? symbol?.SinkType : symbol?.SourceType;

                DataHub outputHub = null;
                if (arg.Button == VL.Lib.IO.MouseButtons.Left)
                {
                    // Entered whenever Ctrl is held with the left button, with or without Shift;
                    // Shift only chooses the shortcut variant below.
                    if (arg.CtrlKey || (arg.CtrlKey && arg.ShiftKey)) // Create new ControlPoint
                    {
                        DataHub createdControlPoint = null;
                        // Ctrl+Shift on a parent that supports shortcut control points adds one
                        // border control point named after the start hub, on the right edge for
                        // sink-to-source drags and on the left otherwise.
                        if (targetPatch.ParentNode.SupportedBorderControlPoints.HasFlagFast(ControlPointKind.ShortCut) && arg.CtrlKey && arg.ShiftKey)
                        {
                            createdControlPoint = targetPatch.ParentNode.AddControlPoint(endPoint, sinkToSource ? Alignment.Right : Alignment.Left, startHub.Name);
                            FCurrentSolution = createdControlPoint.Solution;
                        }
                        else if (targetPatch.ParentNode.SupportedBorderControlPoints.HasFlag(ControlPointKind.Input))
                        {
                            // For parents supporting input control points a pair is created, one
                            // on the right and one on the left, joined by a feedback link in the
                            // parent's single patch. The right one is used for sink-to-source
                            // drags and the left one otherwise, each resolved in the link's
                            // definition so it reflects the added link.
                            var inputControlPoint = targetPatch.ParentNode.AddControlPoint(endPoint, Alignment.Right, startHub.Name);
                            var outputControlPoint = inputControlPoint.ParentNode.AddControlPoint(endPoint, Alignment.Left, startHub.Name);
                            var link = outputControlPoint.ParentNode.SinglePatch.GetOrAddFeedbackLink(inputControlPoint.GetFrom(outputControlPoint.ParentNode), outputControlPoint);
                            createdControlPoint = sinkToSource ? inputControlPoint.GetFrom(link.ParentDefinition) :outputControlPoint.GetFrom(link.ParentDefinition);
                            FCurrentSolution = link.Solution;
                        }
                        else
                        {
                            // Otherwise a patch pin is used, named after the nearest meaningful
                            // hub name. An existing pin with the same direction and name is looked
                            // up to check whether its type fits.
                            string newName = GetNewPinName(sinkToSource, startHub);
                            var pin = targetPatch.Pins.FirstOrDefault(p => p.IsInput == sinkToSource && p.Name == newName);

                            ITypeSymbol pinType = (pin?.GetSymbol() as IPinSymbol)?.Type;
                            if (pinType != null && hubType != null)
                            {
                                var sourceType = sinkToSource ? pinType : hubType;
                                var sinkType = sinkToSource ? hubType : pinType;

                                // Example: dragging from a Float input while the patch already has
                                // an input pin of that name typed String. String is not assignable
                                // to Float, so Names.GetNewName picks a name that no input pin
                                // uses yet.
                                if (!sourceType.IsAssignableTo(sinkType))
                                {
                                    newName = Names.GetNewName(newName, n => targetPatch.Pins.Any(p => p.IsInput == sinkToSource && p.Name == n));
                                }
                            }

                            createdControlPoint = targetPatch.GetOrAddPin(newName, sinkToSource);
                            FCurrentSolution = createdControlPoint.Solution;
                        }

                        // The reference link goes into the first patch of the new control point's
                        // node that is not named "Create".
                        var patch = createdControlPoint.ParentNode.Patches.FirstOrDefault(p => p.Name != "Create");
                        // FTempControlPointId identifies the temporary control point at the loose
                        // end of the drag; it is looked up in the new control point's definition.
                        var hub = FTempControlPointId.GetFrom(createdControlPoint.ParentDefinition);

                        // In application nodes the temporary hub may not be in that patch. It is
                        // then inserted, and every handle is resolved again in the resulting
                        // definition so the reference link joins elements of the same state.
                        if (patch.Parent is Node node && node.IsAnyApplication && patch.ControlPoints.Contains(hub) == false)
                        {
                            // Import
                            hub = patch.Insert(hub).GetNewElement(hub);
                            patch = patch.GetFrom(hub.ParentDefinition);
                            createdControlPoint = createdControlPoint.GetFrom(hub.ParentDefinition);
                            FCurrentSolution = hub.Solution;
                        }

                        // Rebinding FTempLink keeps the field in step with the current solution.
                        FTempLink = FTempLink.GetFrom(FCurrentSolution);

                        // Direction follows the drag: for sink to source the new control point is
                        // the source feeding the temporary hub, otherwise the hub feeds the
                        // control point.
                        var newLink = sinkToSource ?
                            patch.GetOrAddReferenceLink(createdControlPoint, hub) :
                            patch.GetOrAddReferenceLink(hub, createdControlPoint);

                        // Invalid elements are cleaned from the definition before the view is
                        // synchronized; the synchronized solution becomes the handler's current
                        // one.
                        FCurrentSolution = newLink.ParentDefinition.CleanInvalidElements().Solution;

                        FCurrentSolution = Instance.SyncViewAndModel(FCurrentSolution);
                        // The temporary hub is preferred as the result; the control point is used
                        // only if that lookup gave null.
                        outputHub = (hub ?? createdControlPoint).GetFrom(FCurrentSolution);
                        return outputHub;
                    }
                }

                // Other options (create node / create value box)
                if (arg.ShiftKey || MouseTricks.MiddleButtonPressed(arg))
                {
                    // Dragging from a sink whose type is a delegate creates a delegate node
                    // instead of a pad.
                    if (sinkToSource && hubType != null && hubType.IsDelegate())
                    {
                        // Add a delegate
                        var node = targetPatch.AddDelegate(endPoint, (IConcreteTypeSymbol)hubType, Instance.Canvas);
                        // A delegate node without outputs gets a "Result" output, so Outputs[0]
                        // below exists to take the temporary control point's place in the link.
                        if (node.Outputs.Length == 0)
                            node = node.AddPin("Result", false).ParentNode;

                        // The temporary control point is swapped for the node's first output,
                        // leaving the link attached to the new node.
                        FTempLink = FTempLink.GetFrom(node.Solution).RemoveAndReplaceHubOfLink(FTempControlPointId, node.Outputs[0]);
                        FCurrentSolution = Instance.SyncViewAndModel(FTempLink.Solution);
                        outputHub = node.GetFrom(FCurrentSolution).Outputs.FirstOrDefault();
                    }
                    else
                    {
                        Pad pad;
                        // Shift takes precedence over the middle button and adds an untyped pad
                        // named after the nearest meaningful hub name up- or downstream. The
                        // middle button alone adds an IO box with a type and value.
                        if (arg.ShiftKey)
                        {
                            pad = targetPatch.AddPad(endPoint, Instance.Canvas, null);

                            var n = FindNameUpOrDownStream(sinkToSource, startHub);
                            if (!string.IsNullOrWhiteSpace(n))
                                pad = pad.WithName(n);
                        }
                        else
                        {
                            bool showValueBox;
                            CompileTimeValue cte;
                            // Tests the handler's FSinkToSource field, not the sinkToSource
                            // parameter.
                            if (FSinkToSource)
                            {
                                // Default value from start hub or symbol. Fall back to default spread.
                                cte = startHub.Value ?? symbol.DefaultValue;
                                // Example: for a spread-typed sink whose value is an empty spread,
                                // the value is replaced by the default or a one-element spread of
                                // ioBoxType.
                                if (cte == null || (ioBoxType.IsSpread() && cte.IsEmpty))
                                    cte = Instance.GetDefaultOrSpreadWithOneElement(ioBoxType);

                                // Non-primitve things (e.g. custom types) won't be valuebox-able, rather create IOBoxes showing them
                                showValueBox = EditorFactory.HasEditor(ioBoxType.ToClrType());
                            }
                            else
                            {
                                // Drags from a source get no compile-time value; the pad always
                                // shows a value box and receives the runtime value below.
                                cte = null;
                                showValueBox = true;
                            }
                            var resolver = targetPatch.GetResolver();
                            // Only sink-to-source drags annotate the pad with ioBoxType, resolved
                            // through the target patch's resolver; otherwise the pad stays
                            // untyped. The cast yields null if the reference is not a
                            // TypeReference.
                            var type = sinkToSource ? ioBoxType.ToTypeReference(resolver) as TypeReference : null;

                            pad = targetPatch.AddPad(endPoint, Instance.Canvas, type, cte, showValueBox);
                            // The start hub's name becomes the pad's comment unless
                            // AvoidStandardComments turns it into blank text.
                            pad = ApplyComment(pad, startHub);

                            // FRuntimeValue is stored in the view's TempIOBoxValue map under the
                            // new pad's identity.
                            if (!FSinkToSource)
                                Instance.TempIOBoxValue[pad.Identity] = FRuntimeValue;
                        }

                        // The temporary link is moved to the solution containing the pad before
                        // the temporary control point is replaced by the pad.
                        FTempLink = FTempLink.GetFrom(pad.Solution);
                        FTempLink = FTempLink.RemoveAndReplaceHubOfLink(FTempControlPointId, pad);
                        FCurrentSolution = FTempLink.Solution;

                        // Same rule as CheckLinkAssignment: a link that needs assignment inside a
                        // patch-based node joins the "Update" subpatch of the common ancestor
                        // patch as a participating element. Without a common ancestor patch or an
                        // Update subpatch the link is left as it is.
                        if (NeedsLinkAssignment(startHub, pad))
                        {
                            Patch commonAncestor = new[] { startHub.GetFrom(FCurrentSolution), pad.GetFrom(FCurrentSolution) }.GetCommonAncestor() as Patch;
                            if (commonAncestor is not null && FTempLink.ContainingPatch.ParentNode.Kind.HasFlag(ElementKind.PatchBasedNode))
                            {
                                var updatePatch = commonAncestor.SubPatches.Where(sub => sub.Name == "Update").FirstOrDefault();
                                if (updatePatch is not null)
                                {
                                    FCurrentSolution = updatePatch.GetFrom(FCurrentSolution).AddParticipatingElement(FTempLink).Solution;
                                }
                            }
                        }

                        FCurrentSolution = Instance.SyncViewAndModel(FCurrentSolution);

                        outputHub = pad.GetFrom(FCurrentSolution);

                    }
                }

                // Reached by the Shift or middle-button path, and with null by any gesture that
                // matched no branch.
                return outputHub;
            }
           
            /// <summary>
            /// Uses the inherited up- or downstream name, else "Input" for sink-to-source drags and
            /// "Output" otherwise.
            /// </summary>
            static string GetNewPinName(bool sinkToSource, DataHub linkStartHub)
            {
                var newName = FindNameUpOrDownStream(sinkToSource, linkStartHub);
                if (!string.IsNullOrWhiteSpace(newName))
                    return newName;

                return sinkToSource ? "Input" : "Output";
            }

            /// <summary>
            /// Keeps the start hub's own name unless it is a standard name on a border control
            /// point. Then it walks links upstream when dragging from a source and downstream when
            /// dragging from a sink. It may return null, or the standard name when the hub is not a
            /// border control point.
            /// </summary>
            public static string FindNameUpOrDownStream(bool sinkToSource, DataHub linkStartHub)
            {
                var s = linkStartHub?.Name;
                if (IsStandardHubName(s) && linkStartHub.IsBorderControlPoint())
                    s = FindNameRecursive(linkStartHub, upstream: !sinkToSource);
                return s;
            }

            /// <summary>
            /// First checks the direct neighbours in the chosen direction, returning the first
            /// non-standard name. Only if all of them have standard names does it recurse into each
            /// neighbour in order and return the first non-blank result. A hub without links yields
            /// null.
            /// </summary>
            static string FindNameRecursive(DataHub hub, bool upstream)
            {
                var links = hub.GetLinks(upstream);
                var link = links.FirstOrDefault(l => !IsStandardHubName(l.GetHub(upstream).Name));
                if (link != null)
                    return link.GetHub(upstream).Name;

                if (link == null && links.Any())
                {
                    foreach (var l in links)
                    {
                        var n = FindNameRecursive(l.GetHub(upstream), upstream);
                        if (!string.IsNullOrWhiteSpace(n))
                            return n;
                    }
                }
                return null;
            }

            /// <summary>
            /// Returns the pad unchanged when AvoidStandardComments gives blank text for the source
            /// hub's name; otherwise attaches that text as the comment.
            /// </summary>
            Pad ApplyComment(Pad pad, DataHub commentSource)
            {
                var c = AvoidStandardComments(commentSource.Name);
                if (string.IsNullOrWhiteSpace(c))
                    return pad;
                return pad.WithComment(c);
            }

            /// <summary>
            /// If the start hub is a border control point, the result is whether its ancestors
            /// contain the end hub's parent patch, and the end hub is not checked. Otherwise the
            /// same test runs the other way round, and false is returned when neither hub is a
            /// border control point.
            /// </summary>
            static bool IsLinkFromOutside(DataHub startHub, DataHub endHub)
            {
                if (startHub.IsBorderControlPoint(out var controlPoint))
                    return controlPoint.Ancestors.Contains(endHub.ParentPatch);

                if (endHub.IsBorderControlPoint(out controlPoint))
                    return controlPoint.Ancestors.Contains(startHub.ParentPatch);

                return false;
            }
        }

        /// <summary>
        /// Finishes a link through the node browser. The first mouse up opens the browser, and its
        /// callbacks create the element and mark the handler finished or cancelled. After that,
        /// MouseDown and MouseMove return null to end the handler.
        /// </summary>
        sealed class FinishConnectionWithNodeBrowserHandler : MouseHandlerBase<CanvasView>
        {
            /// <summary>
            /// Optional hook that may replace the type annotation, and through its ref parameter
            /// the value, of a pad chosen in the browser before insertion.
            /// </summary>
            internal TypeReferenceAndValueTweaker TypeReferenceTweaker { get; set; }

            private readonly CanvasView.FinishConnectionMouseHandler finishHandler;
            private readonly IConnectable FStartHub;
            private readonly Link FClickedLink;
            /// <summary>
            /// Solution captured before the drag; restored on cancel and when a chosen node cannot
            /// be linked in.
            /// </summary>
            private readonly Solution FUnchangedSolution;
            private readonly bool FSinkToSource;
            private readonly bool FCreateIOBox;
            private readonly bool FIsShowingSubTypes;
            /// <summary>
            /// Starts as the clicked link's solution and is replaced by each synchronized result.
            /// </summary>
            private Solution FCurrentSolution;
            private Patch FTargetPatch;
            private VMouseEventArgs FUpArgs;
            private IEnumerable<VL.Model.IChoice> FInitialChoices;
            /// <summary>
            /// Lifecycle flags: created is set on the first mouse up, finished once a pad or node
            /// was chosen, and cancelled when the browser was dismissed or clicked outside.
            /// </summary>
            private bool FNodeBrowserCreated;
            private bool FNodeBrowserFinished;
            private bool FNodeBrowserCancelled;

            public FinishConnectionWithNodeBrowserHandler(CanvasView view, VMouseEventArgs initial, CanvasView.FinishConnectionMouseHandler finishHandler, Patch targetPatch, bool isDown, IConnectable startHub, Link clickedLink, bool sinkToSource, Solution unchangedSolution, bool createIOBox = false, IEnumerable<VL.Model.IChoice> initialChoices = null, CanvasView.TypeReferenceAndValueTweaker typeReferenceTweaker = null, bool isShowingSubTypes = false) : base(view, initial, isDown)
            {
                this.finishHandler = finishHandler;
                FStartHub = startHub;
                FClickedLink = clickedLink;
                FUnchangedSolution = unchangedSolution;
                FTargetPatch = targetPatch;
                FCurrentSolution = clickedLink.Solution;
                FSinkToSource = sinkToSource;
                FCreateIOBox = createIOBox;
                // A null set of initial choices becomes an empty sequence, so AddChoices always
                // receives one.
                FInitialChoices = initialChoices ?? Enumerable.Empty<VL.Model.IChoice>();
                TypeReferenceTweaker = typeReferenceTweaker;
                FIsShowingSubTypes = isShowingSubTypes;
            }


            /// <summary>
            /// Creates either a pin with a proxy control point or a pad, splices it into the
            /// clicked link and may start label editing. Both paths synchronize, make the solution
            /// current and redraw; they differ only in the view type whose label is edited.
            /// </summary>
            void InsertDataHub(PointF worldLocation, Patch patch, Canvas canvas, ElementKind kind, TypeReference type, bool showValueBox = false, string name = null, CompileTimeValue value = null, string comment = null, ImmutableDictionary<string, object> valueBoxSettings = null, bool editNameAfterCreation = true)
            {
                DataHub newHub;

                ControlPoint newControlPoint = null;
                if (kind.HasFlag(ElementKind.Pin))
                {
                    bool isInput = kind.HasFlag(ElementKind.InputPin);
                    // Unnamed pins default to "Input" or "Output" by direction; the type
                    // annotation goes on the pin itself.
                    var pin = patch.GetOrAddPin(name ?? (isInput ? "Input" : "Output"), isInput)
                        .WithTypeAnnotation(type);
                    // The patch is resolved again in the state containing the new pin, so the
                    // proxy is added on top of that edit.
                    patch = pin.GetNewAncestor<Patch>(patch);

                    // The proxy control point at the cursor represents the pin inside the patch
                    // and is the hub put into the link.
                    newControlPoint = patch.AddProxy(worldLocation, canvas, pin);
                    newHub = newControlPoint;
                }
                else
                {
                    // A named pad gets a slot of that name, and the pad is created in the patch
                    // resolved from the slot's parent, so it builds on the slot edit.
                    var slot = name != null ? patch.GetOrAddSlot(name) : null;
                    var createPatch = slot != null ? patch.GetFrom(slot.Parent) : patch;

                    // An untyped pad never shows a value box.
                    if (type == null)
                    {
                        showValueBox = false;
                    }

                    newHub = createPatch.AddPad(worldLocation, canvas, type, value, showValueBox)
                        .WithSlot(slot)
                        .WithComment(comment)
                        .WithValueBoxSettings(valueBoxSettings ?? ImmutableDictionary<string, object>.Empty);
                }
                Node node = newHub.ParentDefinition;

                // The clicked link is resolved in the new hub's parent definition; the new hub is
                // attached on the side given by the drag direction, and the hub it replaces is
                // deleted.
                var newLink = FClickedLink.GetFrom(node).AddHubToLink(newHub, sinkToSource: FSinkToSource, deleteReplacedHub: true);
                newLink = CheckLinkAssignment(newLink);
                FCurrentSolution = Instance.SyncViewAndModel(newLink.Solution);

                if (kind.HasFlag(ElementKind.Pin))
                {
                    FCurrentSolution.MakeCurrent();
                    Instance.RequestDraw();

                    // The new control point's view is found through ModelToViewMap after
                    // synchronization; label editing starts only when requested.
                    if (newControlPoint != null && editNameAfterCreation)
                        ((Instance.ModelToViewMap[newControlPoint.Identity]) as ControlPointView).EditLabel();

                    return;
                }

                FCurrentSolution.MakeCurrent();
                Instance.RequestDraw();
                if (newHub != null && editNameAfterCreation)
                    ((Instance.ModelToViewMap[newHub.Identity]) as PadView).EditLabel();
            }

            /// <summary>
            /// Browser callback for a pad or pin choice. The value falls back from the browser's
            /// value to the start hub's value to its symbol's default.
            /// </summary>
            void PadCreated(object sender, VL.HDE.PadCreationEventArgs args)
            {
                var clickLocation = Instance.CursorPos;
                var name = args.Name;
                var comment = args.Comment;
                var patch = args.Patch;
                var canvas = Instance.Canvas;
                var value = args.Value ?? FStartHub.DataHub.Value ?? FStartHub.DataHub.DataHubSymbol()?.GetDefaultValue();
                var type = args.TypeAnnotation;
                var showValueBox = args.ShowValueBox;
                var valueBoxSettings = args.ValueBoxSettings;

                // Computed from the user's own input before any inherited name is applied; it
                // later decides whether label editing opens.
                bool nameIsDefaultOrEmpty = string.IsNullOrWhiteSpace(name);
                // For pins, the default names count as replaceable as well as a blank name.
                if (args.Kind.HasFlag(ElementKind.Pin))
                    nameIsDefaultOrEmpty = nameIsDefaultOrEmpty || name == "Input" || name == "Output";

                // Example: dragging from a hub named "Speed" with the name left blank. A pin is
                // named "Speed". A pad with a value box gets "Speed" as its comment after
                // AvoidStandardComments, and a pad without one is named "Speed".
                var inheritedName = FinishConnectionMouseHandler.FindNameUpOrDownStream(FSinkToSource, FStartHub.DataHub);
                if (!string.IsNullOrWhiteSpace(inheritedName))
                {
                    if (args.Kind.HasFlag(ElementKind.Pin))
                    {
                        if (nameIsDefaultOrEmpty)
                            name = inheritedName;
                    }
                    else if (nameIsDefaultOrEmpty)
                    {
                        if (showValueBox)
                            comment = AvoidStandardComments(inheritedName);
                        else
                            name = inheritedName;
                    }
                }

                // The browser is hidden and the handler marked finished before inserting, so later
                // mouse events end the handler.
                Instance.HideNodeBrowser();
                FNodeBrowserFinished = true;

                if (TypeReferenceTweaker != null)
                    type = TypeReferenceTweaker(type, ref value);

                // Label editing opens only when the user gave no name of their own, even if an
                // inherited name was applied.
                InsertDataHub(clickLocation, patch, canvas, args.Kind, type, showValueBox, name, value, comment, valueBoxSettings, nameIsDefaultOrEmpty);
            }

            /// <summary>
            /// Browser callback for a node choice. It adds the node at the cursor and links it into
            /// the clicked link, restoring the unchanged solution if the link cannot be resolved or
            /// the node cannot be connected. A null node reference makes no model change.
            /// </summary>
            void ApplicationCreated(object sender, VL.HDE.SymbolBrowsers.ReferenceEventArgs args)
            {
                var clickLocation = Instance.CursorPos;
                var patch = args.Patch;
                var canvas = Instance.Canvas;

                Instance.HideNodeBrowser();
                FNodeBrowserFinished = true;

                if (args.NodeReference != null)
                {
                    var node = args.Patch.AddNode(clickLocation, args.NodeReference, args.NodeDefinition, canvas);
                    FCurrentSolution = node.Solution;

                    var parent = node.ParentDefinition;

                    var link = FClickedLink.GetFrom(parent);
                    if (link != null)
                    {
                        link.AddNodeToLink(node, out var newLink, FSinkToSource);
                        if (newLink != null)
                        {
                            newLink = CheckLinkAssignment(newLink);
                            FCurrentSolution = Instance.SyncViewAndModel(newLink.Solution);
                            FCurrentSolution.MakeCurrent();
                            return;
                        }
                    }

                    FCurrentSolution = Instance.SyncViewAndModel(FUnchangedSolution);
                    FCurrentSolution.MakeCurrent();
                }
            }

            /// <summary>
            /// Only inside patch-based nodes, a link that needs assignment joins the "Update"
            /// subpatch of the common ancestor patch of its ends. The link is then returned
            /// resolved in the updated definition; otherwise it is returned unchanged.
            /// </summary>
            Link CheckLinkAssignment(Link newLink)
            {
                var source = newLink.Source;
                var sink = newLink.Sink;
                if (CanvasView.FinishConnectionMouseHandler.NeedsLinkAssignment(source, sink))
                {
                    Patch commonAncestor = new[] { source, sink }.GetCommonAncestor() as Patch;
                    if (commonAncestor is not null && newLink.ContainingPatch.ParentNode.Kind.HasFlag(ElementKind.PatchBasedNode))
                    {
                        var updatePatch = commonAncestor.SubPatches.Where(sub => sub.Name == "Update").FirstOrDefault();
                        if (updatePatch is not null)
                        {
                            updatePatch = updatePatch.AddParticipatingElement(newLink);
                            newLink = newLink.GetFrom(updatePatch.ParentDefinition);
                        }
                    }
                }
                return newLink;
            }

            /// <summary>
            /// Also called from MouseDown for clicks outside the browser. It restores the solution
            /// captured before the drag and marks the handler cancelled.
            /// </summary>
            void Cancelled(object sender, EventArgs args)
            {
                Instance.HideNodeBrowser();
                FCurrentSolution = Instance.SyncViewAndModel(FUnchangedSolution);
                FCurrentSolution.MakeCurrent();

                Instance.RequestDraw();

                FNodeBrowserCancelled = true;
            }

            /// <summary>
            /// Set by the escape callback to the handler that took over; every later mouse event is
            /// forwarded by returning it.
            /// </summary>
            IMouseEventHandler continuation;

            /// <summary>
            /// Once the browser exists, returning null ends this handler when it is done or the
            /// browser is gone, and a click outside the browser's bounds cancels.
            /// </summary>
            public override IMouseEventHandler MouseDown(VMouseEventArgs arg)
            {
                if (continuation != null)
                    return continuation;

                if (FNodeBrowserCreated)
                {
                    var nodeBrowser = Instance.NodeBrowser;
                    if (FNodeBrowserCancelled || FNodeBrowserFinished || nodeBrowser == null)
                        return null;

                    if (!nodeBrowser.Bounds.Contains(arg.Location.ToPoint()))
                    {
                        Instance.HideNodeBrowser();
                        Cancelled(this, new EventArgs());
                        return null;
                    }
                }

                return base.MouseDown(arg);
            }

            /// <summary>
            /// Only the first mouse up opens the browser; returning this keeps the handler active
            /// for the browser's callbacks.
            /// </summary>
            public override IMouseEventHandler MouseUp(VMouseEventArgs arg)
            {
                if (continuation != null)
                    return continuation;

                var patch = FTargetPatch;
                if (!FNodeBrowserCreated)
                {
                    // The browser opens at the release point in screen space; sinks are offered
                    // only when dragging from a source.
                    var nodeBrowser = Instance.PrepareNodeBrowser(Instance.ParentForm, Instance.ToScreenSpace(arg.Location), patch, null, true, true, true, FCreateIOBox, FSinkToSource, allowSinks: !FSinkToSource, false, FIsShowingSubTypes);
                    var symbol = ((Element)FStartHub.DataHub).GetSymbol() as IDataHubSymbol;
                    // Filtering by the start hub's sink or source type narrows the choices to the
                    // type of the open end.
                    if (FSinkToSource)
                        nodeBrowser.FilteredSinkType = symbol?.SinkType;
                    else
                        nodeBrowser.FilteredSourceType = symbol?.SourceType;

                    // Don't use intelligent filter when adding IO/Constant
                    nodeBrowser.IsInConnectableNodesMode = SettingsManager.Settings.NodeBrowserEnableIntelligentFiltering.Value && !FCreateIOBox;

                    FUpArgs = arg;
                    nodeBrowser.SymbolReference.AddChoices(FInitialChoices);

                    // Outside IO-box mode, escaping the browser hides it and replays the release
                    // as a single middle click through the connection handler; the resulting
                    // handler becomes the continuation.
                    EventHandler escaped = null;
                    if (!FCreateIOBox)
                    {
                        escaped = (sender, args) =>
                        {
                            Instance.HideNodeBrowser();
                            arg.Button = VL.Lib.IO.MouseButtons.Middle;
                            arg.Clicks = 1;
                            continuation = finishHandler.ConnectionMouseHandler.MouseDown(arg).MouseUp(arg);
                        };
                    }

                    // Shown non-modally, so the handler stays in the mouse chain while the
                    // callbacks arrive later.
                    nodeBrowser.Show(modal: false, PadCreated, ApplicationCreated, Cancelled, escaped);
                    FNodeBrowserCreated = true;

                }
                return this;
            }

            /// <summary>
            /// Ends the handler once the browser finished or was cancelled; otherwise the base
            /// class handles the move.
            /// </summary>
            public override IMouseEventHandler MouseMove(VMouseEventArgs arg)
            {
                if (continuation != null)
                    return continuation;

                if (FNodeBrowserCancelled || FNodeBrowserFinished)
                    return null;

                return base.MouseMove(arg);
            }
        }

        partial class IdleMouseHandler : MouseEnterLeaveHandler
        {
            ToolTipMouseHandler toolTipHandler;
            CursorMouseHandler resizeHandler;
        }
    }
}
