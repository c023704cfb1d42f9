/*
 * Manages the canvas editor's connection indicators, hit-testing and node browser. It finds the
 * deepest region under a world point and picks the patch that new elements go into. It records
 * newly created views so they can become the selection, and takes snapshots and screen recordings
 * of the canvas. A double-click opens the node browser: on empty space it creates pads, pins,
 * canvases, overlays, patches or nodes; on a node or region it changes that element's node
 * reference. Each model change is synchronized with the views before it becomes current. The
 * nested mouse handler falls back to an idle handler and refreshes the model once the UI is no
 * longer busy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reactive;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using VL.Core;
using VL.Core.View;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.Lang.PublicAPI;
using VL.Lang.Symbols;
using VL.Model;
using VL.UI.Core.Viewer;
using VL.HDE;
using VL.HDE.PatchEditor;
using VL.HDE.PatchEditor.Editors;
using VL.HDE.SymbolBrowsers;
using VL.Lib.Collections;

namespace VL.Lang.View
{
    partial class CanvasView : CompoundView, ISelectionProvider
    {
        /// <summary>
        /// Shows input/output arrows for a data hub only when the point is over a connectable part
        /// of it, the hub is not a temporary control point, is not a control point already in a
        /// link, and is not a pin in a patch. In every other case, including views that are not
        /// data hubs, both arrows are hidden.
        /// </summary>
        public void ShowConnectionIndicator(View view, System.Drawing.PointF viewLocation)
        {
            if (view is DataHubView datahub)
            {
                // The pin is null for hubs that are not PinViews, so `pin?.IsPinInPatch != true`
                // is true and such hubs pass that check.
                var pin = (datahub as PinView)?.Pin;

                if (!IsTempControlPointView(datahub)
                    && datahub.DataHub.IsControlPointInLink() is false
                    && pin?.IsPinInPatch != true 
                    && datahub.GetPickPath<IConnectable>(viewLocation, PickyReason.Connection).Any())
                {
                    // Show the direction the user can drag to create a new link
                    var direction = ((IConnectable)datahub).GetStartingLinkDirection(ToWorldSpace(viewLocation, false));
                    // Both arrows are reset first, so a direction flag that has gone away since
                    // the last call does not leave its arrow showing. The flags combine: Up and
                    // Down together show both arrows.
                    FInputIndicator.Visible = false;
                    FOutputIndicator.Visible = false;
                    if (direction.HasFlag(TempLinkDirection.Up))
                    {
                        // The Up direction uses the anchor requested with false and the Down
                        // direction the one requested with true. MoveToFront keeps the arrow drawn
                        // above the hub.
                        FInputIndicator.Position = datahub.GetLinkAnchorPosition(false);
                        FInputIndicator.Visible = true;
                        FInputIndicator.MoveToFront();
                    }
                    if (direction.HasFlag(TempLinkDirection.Down))
                    {
                        FOutputIndicator.Position = datahub.GetLinkAnchorPosition(true);
                        FOutputIndicator.Visible = true;
                        FOutputIndicator.MoveToFront();
                    }
                    // Returning here skips the final hide that every other path ends in.
                    return;
                }
            }
            HideConnectionIndicator();
        }

        public void HideConnectionIndicator() 
        {
            FInputIndicator.Visible = false;
            FOutputIndicator.Visible = false;
        }

        public void ShowDocumentation(Element codeElement)
        {
            EditorControl.ShowDocumentation(codeElement);
        }

        /// <summary>
        /// Descends one nesting level per pass, checking the current view's own regions and the
        /// regions of its patch views, and stops when none contains the point. Example: a point
        /// inside region B, which sits in region A on the canvas, gives A on the first pass, B on
        /// the second and no hit on the third, so B is returned. A point on empty canvas returns
        /// this.
        /// </summary>
        public CompoundView GetRegionOrCanvasView(PointF worldPosition)
        {
            CompoundView res = this;
            while (true)
            {
                var region = res.RegionViews.Concat(res.PatchViews.SelectMany(p => p.RegionViews)).FirstOrDefault(r => r.HitArea.Contains(worldPosition));
                if (region is null)
                    return res;
                res = region;
            }
        }

        public Patch GetPatch(PointF worldposition)
        {
            // check if the user clicked in a patch or the canvas
            var view = GetRegionOrCanvasView(worldposition);
            // At canvas level the active sub-patch wins only if it belongs to the parent node.
            // Otherwise the node's default patch is used, then the canvas's parent patch.
            if (view == this)
            {
                var p = ActiveSubPatch;
                if (p != null && Canvas.ParentNode.Patches.Contains(p))
                    return p;
                return Canvas.ParentNode.DefaultPatch ?? Canvas.ParentPatch;
            }
            else
            {
                // Inside a region, the target is the region node's default patch, or its single
                // patch when there is no default.
                var region = view as RegionView;
                return region.Node.DefaultPatch ?? region.Node.SinglePatch;
            }
        }

        public IEnumerable<CompoundView> GetPatchOrCanvasViews(IEnumerable<PointF> positions)
        {
            // Lazy: each position is walked on its own and yields one view, in input order.
            foreach (var p in positions)
                yield return GetRegionOrCanvasView(p);
        }

        static IEnumerable<Element> GetPatchCastsFromSelection(IEnumerable<ElementView> selection) => selection.Select(v => v.Model);
        /// <summary>
        /// Maps the selected views to their model elements and hands them to the extension of the
        /// same name for the given compound.
        /// </summary>
        static IEnumerable<Link> GetInvalidLinksInPatch(IEnumerable<ElementView> selection, Compound patch)
            => GetPatchCastsFromSelection(selection).GetInvalidLinksInPatch(patch);

        // find the view to a given view, can be almost any subtype
        static ElementView GetCodeElementView(View view)
        {
            // Returns the view itself if it is an ElementView. Otherwise it recurses up the parent
            // chain and returns null when the root is reached without finding one.
            if (view is ElementView elementView)
                return elementView;

            var parent = view.ParentView;
            if (parent != null)
                return GetCodeElementView(parent);

            return null;
        }

        public T AddViewToMapAndRecording<T>(T view) where T : ElementView
        {
            // Every view passes through unchanged. It is collected only between
            // StartRecordNewViews and EndRecordNewViews.
            if (FRecording)
                FViewRecording.Add(view);
            return view;
        }

        public void StartRecordNewViews()
        {
            FRecording = true;
            // Clearing here makes each recording start empty. Each call must be paired with
            // EndRecordNewViews.
            FViewRecording.Clear();
        }

        public void EndRecordNewViews()
        {
            FRecording = false;
            // Replaces the current selection with exactly the recorded views, then fires a single
            // selection-changed notification after all of them are added.
            ClearSelection();
            FViewRecording.ForEach(view => AddToSelection(view));
            FireSelectionChanged();
        }

        public string Snapshot(Rectangle2 rect, string name = "", Point2? cursorPos = null)
        {
            var editor = EditorControl;
            // The tooltip is hidden and the canvas redrawn before capturing, so the image holds
            // the current scene without the tooltip. The Rectangle2 and Point2 arguments are cast
            // to their System.Drawing counterparts.
            editor.Tooltip.Hide();
            this.CanvasEditor.Draw(true);
            return CanvasWindow.Snapshot(true, (System.Drawing.Rectangle)rect, name, (System.Drawing.Point?)cursorPos);
        }

        public void StartRecording(Rectangle2 rect)
        {
            // Control.Invoke runs this on the editor control's thread and blocks the caller until
            // it finishes. Recording starts before the forced redraw, so that redraw is already
            // part of the recording.
            EditorControl.Invoke(new Action(() =>
            {
                EditorControl.Tooltip.Hide();
                CanvasWindow.StartRecording((System.Drawing.Rectangle)rect);
                this.CanvasEditor.Draw(true);
            }));
        }

        public Task<string> StopRecordingAsync()
        {
            return CanvasWindow.StopRecordingAsync();
        }

        void TintPatch()
        {
            // A view whose model symbol is a patch symbol takes its style from that symbol. A view
            // whose symbol is not a patch symbol takes it from the patch the symbol is AssignedTo.
            // Views with neither get the SUpdate style.
            foreach (var kv in this.ModelToViewMap)
            {
                var view = kv.Value;
                var patchOrPart = view.Model.GetSymbol();
                var symbol = (patchOrPart as IPatchSymbol) ?? patchOrPart?.AssignedTo;
                if (symbol != null)
                {
                    view.Tint = symbol.StyleFromPatch();
                    continue;
                }
                view.Tint = CommonStyles.SUpdate;
            }
        }

        internal override VL.Model.Element StoreSettings(VL.Model.Element e)
        {
            // The element is expected to be a Canvas; the stored form is the one
            // WithBordersCheckecked returns.
            var canvas = e as VL.Model.Canvas;
            return canvas.WithBordersCheckecked();
        }

        public T ResizePick<T>(PointF p) where T : class
        {
            // Returns the first element of type T on the resize pick path, or null when nothing of
            // that type is hit.
            return this.GetPickPath<T>(p, PickyReason.Resize).FirstOrDefault();
        }
        
        public void ShowBubble(System.Drawing.PointF position, string caption, IStyle style, Node node = null)
        {
            // Only one bubble exists at a time: any previous bubble is disposed before its
            // replacement is created.
            if (FBubble != null)
                FBubble.Dispose();

            FBubble = new BubbleView(this, caption, style, node);
            FBubble.Body.Position = position;
            FBubble.Invalidate(false);
            RequestUpdateSceneAndDraw(false);
        }

        public void HideNodeBrowser()
        {
            // Closes, disposes and forgets the browser, so the next PrepareNodeBrowser builds a
            // new one. The null checks make a call with no browser open do nothing but clear the
            // field.
            Tooltip?.Dispose();
            NodeBrowser?.Close();
            NodeBrowser?.Dispose();
            NodeBrowser = null;
        }

        public NodeBrowser PrepareNodeBrowser(Form owner, Point screenPoint, Patch patch, ChoiceBasedNodeReference nodeRef, 
            bool allowPadsAndPins, bool allowBuiltinRegion, bool allowPins, bool createIOBox = false, 
            bool allowSources = true, bool allowSinks = true, 
            bool allowNewNode = false,
            bool isShowingSubTypes = false)
        {
            // Reuses the stored browser or creates one and stores it. The start position is
            // computed from the owner form and the screen point.
            var nodeBrowser = NodeBrowser ?? (NodeBrowser = new NodeBrowser());
            nodeBrowser.Owner = owner;
            nodeBrowser.Patch = patch;
            nodeBrowser.Location = nodeBrowser.ComputeStartPosition(owner, screenPoint);
            nodeBrowser.AllowBuiltinRegions = allowBuiltinRegion;
            nodeBrowser.AllowPins = allowPins;
            nodeBrowser.AllowSources = allowSources;
            nodeBrowser.AllowSinks = allowSinks;
            nodeBrowser.AllowNewNode = allowNewNode;
            // A null reference puts the browser into node-creation mode. Otherwise it edits an
            // existing reference.
            nodeBrowser.NodeCreation = nodeRef == null;
            nodeBrowser.IsCreatingIOBox = createIOBox;
            nodeBrowser.IsShowingSubTypes = isShowingSubTypes;

            if (nodeRef != null)
            {
                // The browser works on a new ChoiceBasedNodeReference constructed from the given
                // one, with the last category and dependency cleared.
                nodeBrowser.SymbolReference = new ChoiceBasedNodeReference(nodeRef);
                nodeBrowser.NodeReference.LastCategoryFullName = null;
                nodeBrowser.NodeReference.LastDependency = null;
            } 
            else
            {
                nodeBrowser.SymbolReference = new ChoiceBasedNodeReference();
                // The list of made choices is emptied, so a reused browser does not show choices
                // left over from an earlier session.
                nodeBrowser.ListBoxOfMadeChoices.AssignItems(new ChoiceButton[0]);
            }

            return nodeBrowser;
        }

        private void NodeBrowser_Canceled(object sender, EventArgs e)
        {
            HideNodeBrowser();
        }

        /// <summary>
        /// Opens the node browser after a double-click. The target patch comes from the cursor's
        /// world position, while picking uses the double-click location. Empty space opens a
        /// creation browser, and a node or region opens a browser that changes its reference. Any
        /// other pick does nothing.
        /// </summary>
        public void OpenNodeBrowser(Form owner, VMouseEventArgs doubleClick, Point screenPoint , bool createIOBox)
        {
            // don't show if IOBox is wanted and something is picked
            var worldLocation = CursorPos; // the worldLocation where the mouse was at the beginning of the dragging
            var patch = GetPatch(worldLocation);
            var picks = this.GetPickPath<ElementView>(doubleClick.Location, PickyReason.Any);

            if (createIOBox)
            {
                // When an IOBox is wanted, any picked view cancels the browser entirely.
                if (picks.Any())
                    return;
            }

            var localFirstPick = picks.FirstOrDefault();

            var canvas = Canvas;
            if (localFirstPick == null) // doubleclick on background => create a browser to create a new pad, control point or node
            {
                ChoiceBasedNodeReference noNodeRef = null;
                var nodeBrowser = PrepareNodeBrowser(owner, screenPoint, patch, noNodeRef, 
                    allowPadsAndPins: true, 
                    allowBuiltinRegion: true, 
                    allowPins: true, 
                    createIOBox,
                    allowNewNode: true);
                // Overlays are offered only in this creation branch.
                nodeBrowser.AllowOverlay = true;
                // Show receives three callbacks: one for pads and pins, one for nodes, canvases,
                // patches and overlays, and one for cancel. The first two close the browser before
                // changing the model.
                nodeBrowser.Show(false,
                    (_, args) => {
                        HideNodeBrowser();
                        var name = args.Name?.Trim();
                        if (args.Kind.HasFlag(ElementKind.Pad))
                        {
                            if (name.IsNullOrWhitespace())
                            {
                                // A blank pad name falls back to "Input" or "Output", depending on
                                // the InputPad flag.
                                name = args.Kind.HasFlag(ElementKind.InputPad) ? "Input" : "Output";
                            }
                            // The Model Transaction would not be in order, that's why we need to commit the current one
                            var cp = args.Patch.AddPinAndProxy(name, args.Kind.HasFlag(ElementKind.InputPad), (Point2)worldLocation);
                            // SyncViewAndModel runs before MakeCurrent, so the view map already
                            // holds the new control point when its label editor is looked up
                            // below.
                            SyncViewAndModel(cp.Solution, true, true).MakeCurrent();
                            // right after the creation open the InplaceInput - However, only if the name wasnt defined
                            // this means, that only empty label pads will get the automatic input widget after insertion
                            if (cp is not null && (string.IsNullOrEmpty(name) || name == "Input" || name == "Output"))
                                (CanvasView.ModelToViewMap.ValueOrDefault(cp.Identity, null) as ControlPointView)?.EditLabel();
                        }
                        else
                        {
                            // A name creates or finds a slot, and the pad then goes into the
                            // slot's parent as it exists in args.Patch's solution. Without a name
                            // the pad goes straight into args.Patch.
                            var slot = name is null ? null : args.Patch.GetOrAddSlot(name);
                            var parent = slot is null ? args.Patch : slot.Parent.GetNewElement<Patch>(args.Patch);

                            var typeAnnotation = args.TypeAnnotation;
                            var type = typeAnnotation is null ? null : TypeReferenceHelpers.Resolve(typeAnnotation, Model.GetDocSymbols().Resolver, true, false).ResolvedSymbol;
                            // A default value is generated only when there is no slot, no value
                            // was given and the resolved type is a spread. It is then a spread
                            // holding one default element; otherwise args.Value is used, which may
                            // be null.
                            var defaultValue = slot is null && args.Value is null && type is not null && type.IsSpread() ?
                                GetDefaultOrSpreadWithOneElement(type, false) : args.Value;
                            var p = parent.AddPad((Point2)worldLocation, canvas, args.TypeAnnotation, defaultValue, args.ShowValueBox)
                                .WithSlot(slot)
                                .WithComment(args.Comment)
                                .WithValueBoxSettings(args.ValueBoxSettings);
                            // The Model Transaction would not be in order, that's why we need to commit the current one first
                            SyncViewAndModel(p.Solution, true, true).MakeCurrent();

                            // right after the creation open the InplaceInput - However, only if the name wasnt defined
                            // this means, that only empty label pads will get the automatic input widget after insertion
                            if (!args.ShowValueBox && string.IsNullOrEmpty(name))
                                (CanvasView.ModelToViewMap[p.Identity] as DataHubView).EditLabel();
                        }
                    },
                    (_, args) =>
                    {
                        HideNodeBrowser();
                        // The canvas is fetched again from the current solution, so new elements
                        // are added to its latest version rather than the instance captured when
                        // the browser opened.
                        canvas = Session.CurrentSolution.GetNewElement(Canvas);
                        // Only the first choice decides whether a special kind is created. Any
                        // other choice, or none, falls through to adding a node.
                        var choice = args.NodeReference.Choices.FirstOrDefault();
                        if (choice != null 
                            && (choice.Kind.HasFlag(ElementKind.Region) || choice.Kind == ElementKind.Patch || choice.Kind == NodeBrowser.NewProcessApplicationKind))
                        {
                            if (choice.Kind == NodeBrowser.NewProcessApplicationKind)
                            {
                                // A new process application becomes a new patch created at the
                                // cursor position under the given name.
                                CanvasView.EditorControl.AddNewPatch(canvas.Document, canvas, CursorPos, EditorControl.TheWayHowtoCreateANewPatch.NewNode, args.Name);
                            }
                            else if (choice.Kind.HasFlag(ElementKind.Region))
                            {
                                Canvas newCanvas;
                                // The exact kind picks the canvas type. Region gives a group named
                                // "Group" by default, Category a category canvas, and
                                // HiddenCategory a hidden canvas whose category is looked up by
                                // name. Any other kind carrying the Region flag throws.
                                switch (choice.Kind)
                                {
                                    case ElementKind.Region:
                                        newCanvas = args.Patch.AddCanvas((Point2)worldLocation, args.Name ?? "Group", canvas, default(ImmutableObjectGraph.Optional<Category>), CanvasType.Group);
                                        break;
                                    case ElementKind.Category:
                                        newCanvas = args.Patch.AddCanvas((Point2)worldLocation, args.Name ?? "Category", canvas, default(ImmutableObjectGraph.Optional<Category>), CanvasType.Category);
                                        break;
                                    case ElementKind.HiddenCategory:
                                        newCanvas = args.Patch.AddCanvas((Point2)worldLocation, args.Name ?? "Category", canvas, Category.GetCategoryForFullName(args.Name ?? "Category"), CanvasType.Hidden);
                                        break;
                                    default:
                                        throw new NotImplementedException();
                                }
                                // After syncing, the new canvas's label editor opens so it can be
                                // renamed right away.
                                SyncViewAndModel(newCanvas.Solution, true, true).MakeCurrent();
                                (CanvasView.ModelToViewMap[newCanvas.Identity] as CanvasLabelView).EditLabel();
                            }
                            else
                            {
                                // A choice that passes the outer test but neither inner test
                                // becomes an overlay. The overlay is a square of 200 by 200 world
                                // units whose corner is at the click location.
                                int defaultSize = 200;
                                var overlay = args.Patch.AddOverlay(new Rectangle2((Point2)worldLocation, new Size2(defaultSize, defaultSize)), canvas, false, args.Name);
                                // Like the other branches, the overlay's solution is synchronized
                                // with the views before it becomes current. The label edit below
                                // expects its view to be in the map.
                                SyncViewAndModel(overlay.Solution, true, true).MakeCurrent();
                                (CanvasView.ModelToViewMap[overlay.Identity] as OverlayView).EditLabel();
                            }
                        }
                        else
                        {
                            // Adds a node for the chosen reference and definition at the click
                            // location, on the refreshed canvas.
                            var node = args.Patch.AddNode(worldLocation, args.NodeReference, args.NodeDefinition, canvas, args.Name);
                            // The Model Transaction would not be in order, that's why we need to commit the current one
                            SyncViewAndModel(node.Solution, true, true).MakeCurrent();
                            // Only definition nodes open a label editor, and their view is a
                            // RegionView.
                            if (node.IsAnyDefinition)
                                (CanvasView.ModelToViewMap[node.Identity] as RegionView).EditLabel();
                        }
                    },
                    NodeBrowser_Canceled);
            }
            else
            {
                if (localFirstPick is NodeView nodeView)
                {
                    Node node = nodeView.Node;
                    patch = node.ParentPatch;
                    canvas = node.ParentCanvas;
                    // The node's reference is normalized before it seeds the browser. Pins, pads,
                    // regions and new nodes are all disallowed here.
                    NodeRefHelpers.NormalizeNodeReference(node.NodeReference, false);
                    var nodeBrowser = PrepareNodeBrowser(owner, screenPoint, patch, node.NodeReference, 
                        allowPadsAndPins: false, 
                        allowBuiltinRegion: false, 
                        allowPins: false, 
                        createIOBox: false, 
                        allowSources: true, 
                        allowSinks: true, 
                        allowNewNode: false,
                        isShowingSubTypes: false);
                    // The pad callback does nothing because this browser offers no pads or pins.
                    nodeBrowser.Show(false,
                        (_, pargs) => { },
                        (_, nargs) =>
                        {
                            HideNodeBrowser();
                            // The node is fetched again from the current solution and may be null
                            // if it was removed in the meantime.
                            node = Session.CurrentSolution.GetNewElement(node);
                            if (node != null && nargs.NodeReference != null)
                            {
                                var newNode = node.WithNodeReference(nargs.NodeReference);
                                // When the new reference does not resolve to the chosen
                                // definition, pins that the definition lacks are removed. Example:
                                // old pins A, B and C with a definition that has only A and C
                                // leave the node with A and C.
                                if (node.GetResolver().ResolveNode(newNode).ResolvedSymbol != nargs.NodeDefinition)
                                    newNode = newNode.RemoveChildren(newNode.Pins.Where(p => !PatchAndDataflowHelpers.HasPin(nargs.NodeDefinition, p)));
                                // A single MakeCurrent commits both the reference change and any
                                // pin removal.
                                newNode.Solution.MakeCurrent();
                            }
                        },
                        (_,__) => HideNodeBrowser()
                        );
                }
                else if (localFirstPick is RegionView regionView)
                {
                    Node region = regionView.Region;
                    patch = region.ParentPatch;
                    // A region without a reference starts from an empty one. It is normalized with
                    // true, and built-in regions stay selectable.
                    ChoiceBasedNodeReference nodeRef = region.NodeReference ?? new ChoiceBasedNodeReference();
                    NodeRefHelpers.NormalizeNodeReference(nodeRef, true);
                    var nodeBrowser = PrepareNodeBrowser(owner, screenPoint, patch, nodeRef, 
                        allowPadsAndPins: false, 
                        allowBuiltinRegion: true, 
                        allowPins: false, 
                        createIOBox: false, 
                        allowSources: true, 
                        allowSinks: true, 
                        allowNewNode: false,
                        isShowingSubTypes: false);
                    nodeBrowser.Show(false,
                        (_, pargs) => { },
                        (_, nargs) =>
                        {
                            HideNodeBrowser();
                            // Unlike the node case, only the reference is replaced here and pins
                            // are left as they are.
                            region = Session.CurrentSolution.GetNewElement(region);
                            if (region != null)
                                region.WithNodeReference(nargs.NodeReference).Solution.MakeCurrent();
                        },
                        (_,__) => HideNodeBrowser()
                        );
                }
            }
        }

        /// <summary>
        /// Returns null for non-concrete types and for types that have no editor. Spread types get
        /// a value holding a spread with one default element; every other type gets its plain
        /// default.
        /// </summary>
        public CompileTimeValue GetDefaultOrSpreadWithOneElement(ITypeSymbol type, bool viewOnly = false)
        {
            // The recursion fills nested spreads too. Example: for a spread of spreads of floats,
            // the outer spread gets one inner spread, which itself gets one default float. It
            // stops when a type's default value is not a spread.
            object GetDefaultOrSpreadWithOneElement(Type t, bool viewOnly)
            {
                var defaultVal = Session.GetDefaultValue(t);
                if (defaultVal is ISpread spread)
                {
                    var b = spread.ToBuilder();
                    b.Add(GetDefaultOrSpreadWithOneElement(spread.ElementType, viewOnly));
                    return b.ToSpread();
                }
                return defaultVal;
            }

            if (!(type is IConcreteTypeSymbol concreteType))
                return null;

            var t = type.ToClrType();
            if (!EditorFactory.HasEditor(t, viewOnly))
                return null;

            if (concreteType.IsSpread())
                return CompileTimeValue.From(GetDefaultOrSpreadWithOneElement(t, viewOnly), false, Canvas.Document.UniqueId, t);
            else
                return CompileTimeValue.Default(concreteType);
        }

        void OnInstanceRemoved(uint identity) 
        {
            // Only removal of the instance this patch handle points at causes a detach, and the
            // node path is kept.
            if (identity == PatchHandle.ObjectIdentity)
                DetachFromInstanceButKeepNodePath();
        }

        void OnDetachRequested(Unit _) 
        {
            DetachFromInstanceButKeepNodePath();
        }

        /// <summary>
        /// The error tooltip takes precedence over the toggle state.
        /// </summary>
        string GetPatchTypeButtonTooltip() => Model.HasErrors() ? Tooltips.PatchExplorerError : (FPatchTypeButton.State ? Tooltips.PatchExplorerToggleIsOn : Tooltips.PatchExplorerToggleIsOff);

        string GetHelpFlagToggleTooltip() => FHelpFlagToggle.State ? Tooltips.HelpFlagToggleIsOn : Tooltips.HelpFlagToggleIsOff;

        private void OnDragDrop(object s, VMouseEventArgs e) 
        {
            // All four drag handlers forward their events unchanged to DragDropHandler.
            DragDropHandler.DragDrop(s, e); 
        }

        private void OnDragEnter(object s, VMouseEventArgs e) 
        {
            DragDropHandler.DragEnter(s, e);
        }

        private void OnDragOver(object s, VMouseEventArgs e) 
        {
            DragDropHandler.DragOver(s, e);
        }

        private void OnDragLeave(object s, EventArgs e) 
        {
            DragDropHandler.DragLeave(s, e);
        }

        /// <summary>
        /// Maps a point through the canvas editor's camera transform.
        /// </summary>
        System.Drawing.PointF ApplyCameraTransform(System.Drawing.PointF p) => CanvasEditor.Camera.TransformPoint(p);

        private void ReviewCrossHairCommands(object s, EventArgs e) 
        {
            FCrossHair.ReviewCommands();
        }

        void InvalidateOnChange(bool value)
        {
            Invalidate(false);
        }

        internal static IEnumerable<PublicAPI.ILiveElement> GetLiveElements(ElementView v)
        {
            // Yields at most one element, and only when the live element is the concrete
            // LiveElement type.
            if (v.LiveElement is PublicAPI.LiveElement e)
                yield return e;
        }

        partial class CanvasDecisionMouseHandler : MouseEnterLeaveHandler
        {
            /// <summary>
            /// Holds the canvas, the handlers this class switches between and the handler that is
            /// currently active.
            /// </summary>
            CanvasView Instance;
            CursorMouseHandler ResizeCursorHandler;
            ToolTipMouseHandler ToolTipHandler;
            IdleMouseHandler IdleHandler;
            DefaultKeyEventHandler KeyEventHandler;
            IMouseEventHandler FMouseHandler;
            public IMouseEventHandler MouseHandler
            {
                get
                {
                    // Null, the tooltip handler and the resize-cursor handler all count as idle.
                    // Reading the property resets the field to IdleHandler in those cases.
                    if (FMouseHandler == null || FMouseHandler == ToolTipHandler || FMouseHandler == ResizeCursorHandler)
                        FMouseHandler = IdleHandler;
                    return FMouseHandler;
                }
                set
                {
                    // Only a real change takes effect: the previous handler is disposed, so it
                    // must not be reused. Entering idle, explorer, signature or collection mode
                    // pulls the latest model from the editor's solution and logs when it differs.
                    if (FMouseHandler != value)
                    {
                        FMouseHandler?.Dispose();
                        FMouseHandler = value;
                        if (IsIdleOrExplorerOrSignatureOrCollection)
                        {
                            // Refresh the model to make sure we work on the latest version.
                            var updatedModel = Instance.EditorControl.Solution.GetNewElement(Instance.Model);
                            if (updatedModel != Instance.Model)
                            {
                                Instance.Model = updatedModel;
                                Instance.Session.DefaultLogger.LogDebug("Updating {Text} now that UI is no longer busy.", Instance.CanvasWindow.Text);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// An inactive canvas counts as idle whatever handler is set. Otherwise the check reads
            /// MouseHandler, which can reset the field to IdleHandler.
            /// </summary>
            public bool IsIdle => !Instance.IsActive || MouseHandler == IdleHandler;

            public bool IsIdleOrExplorerOrSignatureOrCollection => IsIdle || FMouseHandler.IsHandlerOfType<CanvasView.ExplorerMouseHandler>() || FMouseHandler.IsHandlerOfType<CanvasView.SignatureMouseHandler>() || FMouseHandler.IsHandlerOfType<CanvasView.CollectionEditorMouseHandler>();

            MenuFactory MenuFactory => Instance.CanvasWindow.MenuFactory;
        }
    }
}
