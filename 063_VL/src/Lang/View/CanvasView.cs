/*
 * Routes mouse input on a patch canvas and turns it into selection changes, immutable model edits
 * or follow-up mouse handlers. CanvasDecisionMouseHandler looks at a finished click, drag or
 * double click, picks the views under the pointer, and either edits or selects right away or
 * returns a specialised handler that takes over the next events (connection, move, resize, pan,
 * pin editing, link insertion, rectangle selection). IdleMouseHandler only forwards raw events to
 * the tooltip and resize-cursor handlers. FinishConnectionWithNodeBrowserHandler finishes a
 * dragged connection: its first mouse up opens the node browser, and the browser's pad callback
 * creates a pad or pin and links it. Each model edit yields a new Solution, and nothing changes
 * until MakeCurrent is called on it.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics.Contracts;
using VL.Core.Viewer;
using VL.Core.View;
using VL.Model;
using VL.Core.AppSettings;
using VL.PatchEditor;
using static VL.Lang.Symbols.PatchAndDataflowHelpers;
using VL.Lang.View.BendPointDragBehavior;
using System.Collections.Immutable;
using VL.Lang.Symbols;
using VL.Core;
using VL.Lang;
using VL.Model.EditActions;
using System.Windows.Input;

namespace VL.Lang.View
{
    public partial class CanvasView : CompoundView, ISelectionProvider
    {
        partial class CanvasDecisionMouseHandler : MouseEnterLeaveHandler
        {
            /// <summary>
            /// Checks run in a fixed order: a plain left click may first activate a subpatch, then
            /// any non-right click on a connectable starts a connection and returns early, and only
            /// after that does selection, middle-button or right-button handling run. The result is
            /// null unless a handler must take over further events. Connectables are picked at the
            /// down location, and everything else at the up location.
            /// </summary>
            IMouseEventHandler ClickMethod(VMouseEventArgs downArg, VMouseEventArgs upArg)
            {
                //Hides Tooltip handler and Inspektor Canvas
                ToolTipHandler.Hide();
                // Hidden first so a stale tooltip or inspektor does not stay over whatever the
                // click opens or selects.
                ViewHelpers.HideCanvasInspektor(Instance, downArg);

                //In Patch Swap check if a subpatch is clicked and open it in edit mode
                if (upArg.Button == MouseButtons.Left && !upArg.MiddleButtonPressed())
                {
                    var clicked = ViewHelpers.StandardGetPicks(Instance, upArg.Location, PickyReason.Hover);
                    //check if a patch on top is clicked
                    if (Instance.ActiveMasterPatch != null)
                    {
                        // Signature views are skipped, and each picked view is mapped to its code
                        // element view's model, dropping nulls. GetTopElement then chooses a
                        // single model from what is left.
                        var topElement = clicked
                            .Where((v) => !(v is SignatureView))
                            .Select(GetCodeElementView)
                            .Where(ev => ev != null)
                            .Select(v => v.Model)
                            .Where(m => m != null)
                            .GetTopElement();

                        if (topElement != null)
                        {
                            // If the active master patch has no patch symbol, subpatch activation
                            // is skipped and the click goes on to the other handling.
                            var patchSymbol = Instance.ActiveMasterPatch.GetSymbol() as IPatchSymbol;
                            if (patchSymbol != null)
                            {
                                ISymbol symbolToFind = topElement.GetSymbol();
                                var processSymbol = symbolToFind as INodeSymbol;

                                //a click on a process is basically a click on the default fragment
                                if (processSymbol != null && processSymbol.IsProcess())
                                {
                                    // A process node is not itself a subpatch, so its default
                                    // fragment is searched for instead. If it has none,
                                    // symbolToFind becomes null and no subpatch is activated.
                                    symbolToFind = processSymbol.GetFragments().FirstOrDefault(f => f.IsDefaultFragment());
                                }

                                if (symbolToFind != null)
                                {
                                    // The first subpatch that either is the clicked symbol or
                                    // contains it wins, so a click on a nested element activates
                                    // an enclosing subpatch.
                                    var clickedSubPatch = patchSymbol.GetSubPatches().FirstOrDefault(s => s == symbolToFind || s.Contains(symbolToFind));
                                    if (clickedSubPatch != null)
                                    {
                                        // This does not return, so the same click still goes on to
                                        // connection and selection handling below.
                                        Instance.ActiveSubPatchId = clickedSubPatch.Element.Identity;
                                    }
                                }
                            }
                        }
                    }
                }


                //If not right click, check where the view was clicked and try to create a ConnectionMouseHandler
                if (upArg.Button != MouseButtons.Right)
                {
                    // Control points inside links and pins that belong to the patch itself are
                    // excluded, so clicking them does not start a connection. Memoize keeps Any
                    // and the two FirstOrDefault calls from running the pick query again.
                    var connectables =
                        ViewHelpers.StandardGetPicks(Instance, downArg.Location, PickyReason.Connection)
                        .OfType<IConnectable>()
                        .Where(cv => !IsControlPointViewInLink(cv) && !IsPatchPinView(cv))
                    .Memoize();


                    if (connectables.Any())
                    {
                        // Pins are preferred: if a pin and another connectable overlap, the pin
                        // becomes the connection start.
                        var clicked = connectables.FirstOrDefault(p => p is PinView) ?? connectables.FirstOrDefault();

                        // Whether the connectable acts as sink or source is decided from where the
                        // mouse was released over it.
                        var clickedIsSink = clicked.HoveredAsSink(upArg.WorldLocation);
                        // The up event is passed in as MouseDown, so the click itself starts the
                        // connection without a second press. A held middle button is passed
                        // through as a mode flag.
                        var newMouseHandler = new ConnectionMouseHandler(Instance, upArg, clicked, upArg.MiddleButtonPressed(), clickedIsSink, KeyEventHandler).MouseDown(upArg);
                        if (newMouseHandler != null)
                        {
                            // The connection handler runs alongside this decision handler and the
                            // tooltip handler, so those two keep receiving events.
                            return Handler.InParallelWith(newMouseHandler, ToolTipHandler);
                        }
                        // A connectable was hit but no connection handler resulted: null ends
                        // handling, and the selection code below is skipped.
                        return null;
                    }
                }



                if (upArg.Button == MouseButtons.Left && !upArg.MiddleButtonPressed())
                {
                    var picked = ViewHelpers.StandardGetPicks(Instance, upArg.Location, PickyReason.Hover);
                    var elements = picked.OfType<ElementView>();
                    if (elements.Any())
                    {
                        // Shift-click only moves the reference popup and leaves the selection as
                        // it is.
                        if (upArg.ShiftKey)
                        {
                            var pick = picked.First();
                            // The anchor is the bottom-left corner of the first picked view (X, Y
                            // + Height), taken to view space and then screen space, so the popup
                            // opens just under the element.
                            var u = Instance.ToViewSpace(new PointF(pick.Bounds.X, pick.Bounds.Y + pick.Bounds.Height));
                            var screenPosUnder = Instance.ToScreenSpace(u);
                            Instance.EditorControl.ReferencePopup.Location = new PointF(screenPosUnder.X, screenPosUnder.Y).ToPoint();
                        }
                        else
                        {
                            var clicked = elements.First();
                            if (!clicked.Selected)
                            {
                                // Clicking an element that is not selected ends duplicate mode,
                                // while clicking an already selected one keeps it.
                                MenuFactory.DuplicateInAction = false;
                            }
                            // Without Ctrl the click replaces the selection, and with Ctrl
                            // ToggleSelection adds or removes the element from the existing one.
                            if (!upArg.CtrlKey)
                            {
                                Instance.ClearSelection();
                            }

                            // Links rank below everything else: when a link overlaps a node or
                            // pad, the non-link element is the one selected.
                            var noLinks = elements.Where(pv => !(pv is LinkView));
                            if (noLinks.Any())
                            {
                                clicked = noLinks.First();
                            }
                            MoveToFront(clicked);

                            Instance.ToggleSelection(upArg, clicked);
                        }
                    }
                    else
                    {
                        //if the top element isn't one handled here or nothing is clicked, just clear the selection
                        Instance.ClearSelection();
                        MenuFactory.DuplicateInAction = false;
                    }

                    // Raised in both branches, so listeners also hear about a selection cleared by
                    // clicking empty space.
                    Instance.FireSelectionChanged();
                }
                else if (upArg.MiddleButtonPressed())
                {
                    var elementViews = ViewHelpers.StandardGetPicks(Instance, upArg.Location, PickyReason.Hover).OfType<ElementView>();
                    // A middle click on a region whose defining canvas exists, or on a canvas
                    // label, opens that canvas, and the node handling below is skipped.
                    if (((elementViews.FirstOrDefault() as RegionView)?.Region.GetDefiningCanvas()) != null
                        || (elementViews.FirstOrDefault() as CanvasLabelView)?.Canvas != null)
                    {
                        var theCanvas = ((elementViews.FirstOrDefault() as RegionView)?.Region.GetDefiningCanvas())
                            ?? (elementViews.FirstOrDefault() as CanvasLabelView)?.Canvas;
                        Instance.EditorControl.OpenCanvases(theCanvas.YieldReturn());
                    }
                    else
                    {
                        // Only data hubs and nodes count as a top element here, and the first of
                        // them in pick order is used.
                        var topElement = elementViews.Where(pv => (pv as DataHubView) != null ||
                                                                  (pv as NodeView) != null).FirstOrDefault();

                        if (elementViews != null)
                        {
                            if (topElement != null)
                            {
                                // Nodes that are compound views open their node's canvas. A
                                // compound view whose model is not a Node does nothing, and any
                                // other top element shows the inspektor.
                                MoveToFront(topElement);
                                var showInspektor = false;
                                var nodeView = (topElement as CompoundView);
                                if (nodeView != null)
                                {
                                    var node = nodeView.Model as VL.Model.Node;
                                    if (node != null)
                                    {
                                        Instance.EditorControl.OpenCanvasOfNode(node);
                                    }
                                }
                                else
                                {
                                    showInspektor = true;
                                }

                                if (showInspektor)
                                {
                                    Instance.ShowInspektor(topElement);
                                }
                            }
                            else if (elementViews.Any())
                            {
                                // Detach links
                                if (elementViews.All((v) => v is LinkView))
                                {
                                    // When only links were hit, the clicked links plus all
                                    // currently selected links are removed together. Distinct
                                    // keeps a link that is both clicked and selected from being
                                    // passed twice.
                                    var linkModels = elementViews.OfType<LinkView>().Concat(Instance.SelectedLinks).Select(l => l.Link).Distinct();
                                    // Links are removed from the canvas's parent definition, or
                                    // from the canvas itself when it has none.
                                    var container = Instance.Canvas.ParentDefinition ?? (Compound)Instance.Canvas;
                                    container.RemoveDescendentsEager(linkModels).Solution.MakeCurrent();
                                }
                            }
                        }
                    }
                }
                else if (upArg.Button == MouseButtons.Right)
                {
                    //Context Menu stuff
                    var elements = ViewHelpers.StandardGetPicks(Instance, upArg.Location, PickyReason.Hover).OfType<ElementView>();
                    //if alt was pressed reset the values of the clicked pin or of the node's inputs
                    if (upArg.AltKey)
                    {
                        // With Alt, a right click resets values instead of opening the menu: the
                        // first picked pin is reset, or else every input of the first picked node.
                        var pinView = elements.OfType<PinView>().FirstOrDefault();
                        if (pinView != null)
                        {
                            pinView.Pin.WithValue(null).Solution.MakeCurrent();
                        }
                        else
                        {
                            var nodeView = elements.OfType<NodeView>().FirstOrDefault();
                            if (nodeView != null)
                            {
                                var sln = Instance.Model.Solution;
                                foreach (var pin in nodeView.Node.Inputs)
                                {
                                    // Each pin is looked up again in the accumulated solution, so
                                    // every reset builds on the previous one. Only the final
                                    // solution is made current, so the whole reset is a single
                                    // change.
                                    sln = sln.GetNewElement(pin).WithValue(null).Solution;
                                }
                                sln.MakeCurrent();
                            }
                        }
                    }
                    else
                    {
                        if (elements.Any())
                        {
                            // Only input pins are considered. A pin whose symbol is not an
                            // IPinSymbol gives null rather than false, so it falls through to the
                            // context menu branch.
                            var clickedUnconnectedPin = elements.OfType<PinView>().Where(pv => pv.Pin.IsInput).FirstOrDefault();
                            if ((clickedUnconnectedPin?.Pin.GetSymbol() as IDataHubSymbol as IPinSymbol)?.IsConnected == false)
                            {
                                // The pin editor is driven through down and up at once, so one
                                // right click opens the editor and whatever handler it returns
                                // takes over.
                                return new PinEditorMouseHandler(Instance, clickedUnconnectedPin, downArg).MouseDown(downArg)?.MouseUp(downArg);
                            }
                            else
                            {
                                //it is crucially important to clear the selection before setting new one,
                                //because the first selected Node indicates where the ContextMenu activates
                                //and must in this case be the clicked element.
                                if (elements.Any(v => !v.Selected))
                                    Instance.ClearSelection();

                                // No right clicking a link right away "links" need to be selected first to be the first n nodes
                                var nonLinks = elements.Except(elements.OfType<LinkView>());
                                // Links are dropped whenever something else was hit, so the first
                                // element, which places the menu, is a node or pad.
                                if (nonLinks.Any())
                                {
                                    elements = nonLinks;
                                }
                                // Toggled only when not yet selected, so right-clicking a member
                                // of a multi-selection keeps the whole selection for the menu.
                                if (!elements.First().Selected)
                                    Instance.ToggleSelection(upArg, elements.First());
                                Instance.FireSelectionChanged();
                            }
                        }


                        // The menu opens 5 px right of the cursor and is centred vertically on it.
                        // It also opens when nothing was hit.
                        var contextmenuPosition = Instance.ToScreenSpace(upArg.Location).Plus(new Point(5, -Instance.ContextMenu.Height / 2));
                        Instance.ContextMenu.Show(contextmenuPosition);
                    }

                }
                return null;
            }

            IMouseEventHandler DragMethod(VMouseEventArgs dragStart)
            {
                // A drag that belongs to a multi-click returns null, so the second press of a
                // double click is not read as a drag.
                if (dragStart.Clicks > 1)
                    //Do not make a drag until the random second phase of the double-clicking nonsense has resolved.
                    return null;

                if (dragStart.Button == MouseButtons.Left)
                {
                    ToolTipHandler.Hide();
                    var pickedViews = ViewHelpers.StandardGetPicks(Instance, dragStart.Location, PickyReason.Any);
                    // The first patch-cast view that is not a PatchView is used. If there is none,
                    // a region whose resize area lies under the pointer is used, so region edges
                    // can be dragged even when no body was hit.
                    var clickedChild = (ElementView)pickedViews.OfType<IPatchCastView>().Where((ev) => !(ev is PatchView)).FirstOrDefault()
                        ?? Instance.ResizePick<RegionView>(dragStart.Location);

                    if (clickedChild != null)
                    {
                        MoveToFront(clickedChild);
                        // Dragging an unselected element replaces the selection with it, while
                        // dragging a selected element moves the whole selection.
                        if (!clickedChild.Selected)
                        {
                            Instance.ClearSelection();
                            Instance.AddToSelection(clickedChild);
                            MenuFactory.DuplicateInAction = false;
                        }
                        var pin = (clickedChild as PinView);
                        // Pins in a patch without SortPinsByX get their own handler, so they are
                        // reordered by dragging and do not move with the selection.
                        if (pin != null && !pin.Pin.ParentPatch.SortPinsByX)
                        {
                            return new PinViewMouseHandler(Instance, dragStart, pin);
                        }

                        // Every selected view must share the view's current model solution.
                        // Otherwise the views are out of sync with the model, and the drag is
                        // refused with an exception.
                        if (!Instance.SelectedNodes.All(n => n.Model.Solution == Instance.Model.Solution))
                        {
                            throw new ModelSyncException();
                        }

                        // Pin views are left out of the set that is moved or resized.
                        var elementsSelected = Instance.SelectedNodes.Where(n => !(n is PinView)).Select(n => n.Model);
                        if (elementsSelected.Any())
                        {
                            // Calculate area in view space that could be hit with 1px mouse stroke - in world space always 1px otherwise zoom factor dependent
                            var pick = dragStart.WorldLocation.GetOnePixelRectangleForCenter();
                            // View-space elements are drawn in view coordinates, so the 1 px world
                            // rectangle must be converted before the hit test.
                            if (clickedChild.IsInViewSpace)
                                pick = Instance.ToViewSpace(pick);

                            // A resize handle takes priority over an overlay's grab handle, which
                            // takes priority over a plain move.
                            if (clickedChild.IntersectsWithResizeArea(pick))
                                return new ResizeSelectedMouseHandler(Instance, dragStart, clickedChild, elementsSelected, KeyEventHandler);
                            else if ((clickedChild as OverlayView)?.IntersectsWithGrabHandle(dragStart.WorldLocation) == true)
                            {
                                // Also move all nodes behind the overlay
                                var rect = Instance.ToViewSpace(clickedChild.Bounds);
                                // Grabbing an overlay by its handle also collects every element
                                // view under its bounds, so the nodes on top of it travel with it.
                                var behindOthers = Instance.GetPickPath<ElementView>(rect, PickyReason.Any).Select(v => v.Model);
                                elementsSelected = elementsSelected.Concat(behindOthers);
                            }
                            return new MoveSelectedMouseHandler(Instance, dragStart, elementsSelected, KeyEventHandler, clickedChild.IsInViewSpace);
                        }
                    }
                    else
                    {
                        // A drag that starts on no element ends duplicate mode before a link
                        // insertion or rectangle selection begins.
                        MenuFactory.DuplicateInAction = false;
                    }

                    // Check for insert between link
                    var clickedLink = pickedViews.OfType<LinkView>().FirstOrDefault();
                    if (clickedLink != null)
                    {
                        // Dragging on a link starts inserting a node into it, with no IO box and
                        // redo allowed.
                        return new InsertNodeIntoLinkHandler(Instance, dragStart, sinkToSource: false, clickedLink: clickedLink, createIOBox: false, canRedo: true).MouseDown(dragStart);
                    }

                    // Created selection handler if nothing else matched
                    return Instance.CreateSelectionHandler(dragStart, KeyEventHandler);
                }
                else if (dragStart.Button == MouseButtons.Right || dragStart.Button == MouseButtons.Middle)
                {
                    // Right and middle drags start the pin editor when they begin on an
                    // unconnected input pin, and pan the canvas otherwise.
                    var unconnectedPin = ViewHelpers.StandardGetPicks(Instance, dragStart.Location, PickyReason.Connection)
                        .OfType<PinView>()
                        .Where(pv => pv.Pin.IsInput)
                        .FirstOrDefault();

                    // Same test as in the click path: a pin whose symbol is not an IPinSymbol does
                    // not count as unconnected.
                    var isUnconnectedSink = (unconnectedPin?.Pin.GetSymbol() as IDataHubSymbol as IPinSymbol)?.IsConnected == false;

                    if (isUnconnectedSink)
                    {
                        return new PinEditorMouseHandler(Instance, unconnectedPin, dragStart).MouseDown(dragStart);
                    }
                    else
                    {
                        ToolTipHandler.Hide();
                        return new PanMouseHandler(Instance, dragStart);
                    }
                }
                return null;
            }

            IMouseEventHandler DoubleClickMethod(VMouseEventArgs firstClick, VMouseEventArgs click)
            {
                // A left double click always counts, but a right one only when nothing is
                // selected.
                if (click.Button == MouseButtons.Left || (click.Button == MouseButtons.Right && Instance.SelectedNodes.None()))
                {
                    var isRightClick = click.Button == MouseButtons.Right;
                    
                    // Hides the context menu that the first right click of the pair opened.
                    if (isRightClick)
                        Instance.ContextMenu.Hide();
                    
                    // Elements are picked at the second click with links excluded, while links are
                    // picked in a small square around the first click.
                    var elems = Instance.GetPickPath<ElementView>(click.Location, PickyReason.Any).Where(pv => !(pv is LinkView));

                    var area = firstClick.Location.GetRectangleForCenterAndSize(CGeneralPickAreaForConnectablesAndLinks);
                    var links = Instance.GetPickPath<LinkView>(area, PickyReason.Any);
                    // The node browser opens over an element or over empty space, but not when the
                    // top element is a definition region. When only links were hit, a node is
                    // inserted into the first one, and the handler is driven through down and up
                    // at once.
                    if (elems.Any() || (elems.None() && links.None()))
                    {
                        if ((elems.FirstOrDefault() as RegionView)?.Region.IsAnyDefinition != true)
                            Instance.OpenNodeBrowser(Instance.EditorControl.ParentForm,
                                                   click,
                                                   Instance.ToScreenSpace(click.Location), isRightClick);
                    }
                    else if (links.Any())
                    {
                        // Insert node into link
                        return new InsertNodeIntoLinkHandler(Instance, firstClick, false, links.First(), isRightClick, false).MouseDown(click).MouseUp(click);
                    }
                }
                return null;
            }
            /// <summary>
            /// Moving the body to the front draws the element above its siblings and makes it the
            /// first candidate in later picks.
            /// </summary>
            void MoveToFront(ElementView elementView)
            {
                // Move to top
                elementView.Body.MoveToFront();
            }

            bool IsControlPointViewInLink(IConnectable cv)
                => (cv as ControlPointView)?.ControlPoint.IsControlPointInLink() == true;

            bool IsPatchPinView(IConnectable cv)
            {
                if (cv is PinView cpv && cpv.Pin.IsPinInPatch)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Each raw event goes to both the tooltip and the resize-cursor handler. Returning this
        /// keeps the idle handler active, and only the tooltip handler's answer is used for view
        /// enter and leave.
        /// </summary>
        class IdleMouseHandler : MouseEnterLeaveHandler
        {
            ToolTipMouseHandler toolTipHandler;
            ResizeCursorMouseHandler resizeHandler;

            public IdleMouseHandler(ToolTipMouseHandler toolTipHandler, ResizeCursorMouseHandler resizeHandler)
            {
                this.toolTipHandler = toolTipHandler;
                this.resizeHandler = resizeHandler;
            }
            public override IMouseEventHandler MouseDown(VMouseEventArgs arg)
            {
                toolTipHandler.MouseDown(arg);
                resizeHandler.MouseDown(arg);
                return this;
            }

            public override IMouseEventHandler MouseMove(VMouseEventArgs arg)
            {
                toolTipHandler.MouseMove(arg);
                resizeHandler.MouseMove(arg);
                return this;
            }

            public override IMouseEventHandler MouseUp(VMouseEventArgs arg)
            {
                toolTipHandler.MouseUp(arg);
                resizeHandler.MouseUp(arg);
                return this;
            }

            public override IMouseEventHandler ViewsEnteredOrLeft(IEnumerable<View> enteredViews, IEnumerable<View> hoveredViews, IEnumerable<View> leftViews, VMouseEventArgs arg)
            {
                return toolTipHandler.ViewsEnteredOrLeft(enteredViews, hoveredViews, leftViews, arg);
            }

        }

        partial class FinishConnectionWithNodeBrowserHandler : MouseHandlerBase<CanvasView>
        {
            /// <summary>
            /// The connectable where the connection drag began, used to look up a name up or down
            /// the stream.
            /// </summary>
            readonly IConnectable FStartHub;
            /// <summary>
            /// The link that the new pad or pin is attached to.
            /// </summary>
            readonly Link FClickedLink;
            readonly Solution FUnchangedSolution;
            readonly bool FSinkToSource;
            readonly bool FCreateIOBox;
            /// <summary>
            /// Starts as the clicked link's solution and is replaced by the synced solution after
            /// insertion.
            /// </summary>
            VL.Model.Solution FCurrentSolution;
            Patch FTargetPatch;
            VMouseEventArgs FUpArgs;
            /// <summary>
            /// Set once the browser is shown. The finished and cancelled flags then end the handler
            /// on its next down or move event.
            /// </summary>
            bool FNodeBrowserCreated;
            bool FNodeBrowserFinished;
            bool FNodeBrowserCancelled;

            public FinishConnectionWithNodeBrowserHandler(CanvasView view, VMouseEventArgs initial, FinishConnectionMouseHandler finishHandler, Patch targetPatch, bool isDown, IConnectable startHub, Link clickedLink, bool sinkToSource, Solution unchangedSolution, bool createIOBox = false)
                : base(view, initial, isDown)
            {
                FStartHub = startHub;
                FClickedLink = clickedLink;
                FUnchangedSolution = unchangedSolution;
                FTargetPatch = targetPatch;
                FCurrentSolution = clickedLink.Solution;
                FSinkToSource = sinkToSource;
                FCreateIOBox = createIOBox;
            }

            /// <summary>
            /// While the browser is open, a press outside its bounds hides it and cancels, and
            /// after finish or cancel null is returned so this handler goes away.
            /// </summary>
            public override IMouseEventHandler MouseDown(VMouseEventArgs arg)
            {
                if (FNodeBrowserCreated)
                {
                    if (FNodeBrowserCancelled || FNodeBrowserFinished)
                        return null;
                    if (!Instance.NodeBrowser.Bounds.Contains(arg.Location.ToPoint()))
                    {
                        Instance.HideNodeBrowser();
                        Cancelled(this, new EventArgs());
                        return null;
                    }
                }
                return base.MouseDown(arg);
            }

            /// <summary>
            /// The first mouse up opens the node browser at the cursor and stores the event, whose
            /// world location later places the new pad. Later ups keep the handler without doing
            /// anything.
            /// </summary>
            public override IMouseEventHandler MouseUp(VMouseEventArgs arg)
            {
                // Do the actual work inside here
                var targetP = FTargetPatch;

                if (!FNodeBrowserCreated)
                {
                    Instance.PrepareNodeBrowser(Instance.EditorControl.ParentForm, Instance.ToScreenSpace(arg.Location), targetP, null, true, true, true, FCreateIOBox, FSinkToSource, !FSinkToSource);
                    FUpArgs = arg;
                    Instance.NodeBrowser.Show(false, PadCreated, ApplicationCreated, Cancelled);
                    FNodeBrowserCreated = true;
                }
                return this;
            }

            public override IMouseEventHandler MouseMove(VMouseEventArgs arg)
            {
                if (FNodeBrowserCancelled || FNodeBrowserFinished)
                    return null;

                return base.MouseMove(arg);
            }
            
            /// <summary>
            /// Pin kinds add a pin with a unique name at the location. If that pin node already has
            /// a reference link, the hub is that link's sink or source, depending on direction.
            /// Other kinds add a pad, tied to a slot named name when one is given, and the pad then
            /// goes into the slot's parent.
            /// </summary>
            void InsertDataHub(PointF worldLocation, Patch patch, VL.Model.Canvas canvas, VL.Model.ElementKind kind, TypeReference type, bool showValueBox = false, string name = null, object value = null, string comment = null, ImmutableDictionary<string, object> valueBoxSettings = null, bool editNameAfterCreation = true)
            {
                DataHub dataHub;
                ControlPoint controlPoint = null;
                string pinName = "Pin";

                if (kind.HasFlag(VL.Model.ElementKind.Pin))
                {
                    // Inputs and outputs use separate name providers, so uniqueness is checked
                    // only among pins of the same direction.
                    var nameProvider = patch.GetNameProviderForPins(kind.HasFlag(VL.Model.ElementKind.Output));
                    pinName = nameProvider.GetUniqueName(name);

                    // The position callback ignores its argument and places the pin at the world
                    // location.
                    var node = patch.GetOrAddPin(pinName, kind.HasFlag(VL.Model.ElementKind.Output), p => (Point2)worldLocation)
                        .WithTypeAnnotation(type);

                    var lastLink = node.Links.Where(l => l.IsReference).FirstOrDefault();
                    if (lastLink != null)
                        dataHub = FSinkToSource ? lastLink.Sink : lastLink.Source;
                    else
                        dataHub = node;
                }
                else
                {
                    var slot = name != null ? patch.GetOrAddSlot(name) : null;

                    dataHub = (slot != null ? patch.GetFrom(slot.Parent) : patch).AddPad((Point2)worldLocation, canvas, type, value, showValueBox)
                        .WithSlot(slot)
                        .WithComment(comment)
                        .WithValueBoxSettings(valueBoxSettings);
                }

                //create a link with the dataHub
                var definingCompound = (Compound)dataHub.ParentDefinition;
                // The link is resolved in the hub's compound, so the new link builds on the
                // solution that already holds the new hub, not on the older one.
                var newLink = FClickedLink.GetFrom(definingCompound).AddHubToLink(dataHub, FSinkToSource, relaxTypes: true);
                newLink = CheckLinkAssignment(newLink);
                // The views are synced before the label lookup below, so ModelToViewMap already
                // holds a view for the new element.
                FCurrentSolution = Instance.SyncViewAndModel(newLink.Solution);

                if (kind.HasFlag(VL.Model.ElementKind.Pin))
                {
                    FCurrentSolution.MakeCurrent();
                    Instance.RequestDraw();

                    if (controlPoint != null & editNameAfterCreation)
                    {
                        (Instance.ModelToViewMap[controlPoint.Identity] as ControlPointView).EditLabel();
                    }
                }
                else
                {
                    FCurrentSolution.MakeCurrent();
                    Instance.RequestDraw();

                    if (dataHub != null & editNameAfterCreation)
                    {
                        (Instance.ModelToViewMap[dataHub.Identity] as PadView).EditLabel();
                    }
                }

            }

            /// <summary>
            /// The pad is placed where the mouse went up to open the browser, not where the browser
            /// was clicked. A blank name from the browser marks the label for editing after
            /// creation.
            /// </summary>
            void PadCreated(object sender, VL.HDE.PadCreationEventArgs args)
            {
                var location = FUpArgs.WorldLocation;
                var name = args.Name;
                var comment = args.Comment;
                var targetPatch = args.Patch;
                var canvas = Instance.Canvas;
                var obj = args.Value;
                var type = args.TypeAnnotation;
                var showValueBox = args.ShowValueBox;
                var valueBoxSettings = args.ValueBoxSettings;
                bool editNameAfterCreation = string.IsNullOrWhiteSpace(name);

                if (args.Kind.HasFlag(VL.Model.ElementKind.Pin))
                {
                    // For pins, the label is also edited afterwards when the browser returned the
                    // generic "Input" or "Output" name; a name the user typed in the browser is
                    // kept as is.
                    editNameAfterCreation = editNameAfterCreation || name == "Input" || name == "Output";

                }

                // Try to find a name up or downstream from the start hub to assign to the new IOBox
                var nameToAssign = FinishConnectionMouseHandler.FindNameUpOrDownStream(FSinkToSource, FStartHub.DataHub);
                // A name found along the connection is used only when the user gave none. For a
                // pad with a value box it becomes the comment, otherwise the name.
                if (!string.IsNullOrWhiteSpace(nameToAssign))
                {
                    if (args.Kind.HasFlag(VL.Model.ElementKind.Pin))
                    {
                        if (editNameAfterCreation)
                            name = nameToAssign;

                    }
                    else
                    {
                        if (editNameAfterCreation)
                        {
                            if (showValueBox)
                                comment = nameToAssign;
                            else
                                name = nameToAssign;
                        }
                            
                    }

                }
                // Marked finished before insertion, so the next mouse down or move ends this
                // handler.
                Instance.HideNodeBrowser();
                FNodeBrowserFinished = true;
                InsertDataHub(location, targetPatch, canvas, args.Kind, type, showValueBox, name, obj, comment, valueBoxSettings, editNameAfterCreation);
            }            
        }
    }
}
