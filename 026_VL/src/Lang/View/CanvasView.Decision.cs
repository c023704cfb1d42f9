/*
 * Turns a finished mouse gesture on the canvas into an action: ClickMethod handles single clicks,
 * DragMethod chooses a handler once a drag begins, and DoubleClickMethod opens the node browser or
 * inserts a node into a link. Each method returns the next IMouseEventHandler to run, or null to
 * end the chain of actions. They work from the views picked under the cursor, the canvas's
 * selection and MenuFactory.DuplicateInAction, which several branches reset when the selection is
 * replaced. DragMethod calls ClickMethod to start a link from a connector, so ClickMethod's
 * connection branch has to keep returning a ConnectionMouseHandler, alone or paired with the
 * tooltip handler.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Immutable;
using VL.Core.View;
using VL.Core.Viewer;
using VL.HDE.PatchEditor.Editors;
using VL.Model;
using VL.Lang.Menu;
using VL.Lang.Symbols;
using VL.Lang.View;
using VL.Lib.IO;
using VL.Core;
using VL.Lang.PublicAPI;
using VL.UI.Forms;
using MouseButtons = VL.Lib.IO.MouseButtons;

namespace VL.Lang.View
{
    partial class CanvasView : CompoundView, ISelectionProvider
    {
        partial class CanvasDecisionMouseHandler : MouseEnterLeaveHandler
        {
            /// <summary>
            /// Pairs an element to be aligned with a guiding element, recording both positions, the
            /// offset between them and a vertical difference dY.
            /// </summary>
            class SnapCandidate
            {
                public SnapToBeAligned ToBeAlignedElement;
                public PointF ToBeAlignedPosition;
                public object GuidingElement;
                public PointF GuidingPosition;
                public PointF Distance;
                public float dY;
            }

            /// <summary>
            /// Runs when a click completes: downArg is where the press happened and upArg where it
            /// was released. Connection picks are checked before any selection logic, so a click on
            /// a connector starts a link instead of selecting. The middle button also reaches that
            /// connection check, because only the right button skips it.
            /// </summary>
            IMouseEventHandler ClickMethod(VMouseEventArgs downArg, VMouseEventArgs upArg)
            {
                // Tooltip and canvas inspector are dismissed first so they do not stay open over
                // whatever this click triggers.
                ToolTipHandler.Hide();
                ViewHelpers.HideCanvasInspektor(Instance, downArg);

                // Picks are taken at the release location; elementPicks is a lazy filter over them
                // and is re-evaluated on each use below.
                var picks = ViewHelpers.StandardGetPicks(Instance, upArg.Location, PickyReason.Any);
                var elementPicks = picks.OfType<ElementView>();

                // A click on empty canvas commits FutureCursorLocation as the canvas cursor
                // position.
                if (picks.None())
                    Instance.CursorPos = Instance.FutureCursorLocation;

                // Left click
                if (upArg.Button == MouseButtons.Left && !MouseTricks.MiddleButtonPressed(upArg) && Instance.ActiveMasterPatch != null)
                {
                    // Signature views are skipped, each remaining pick is mapped to its code
                    // element view, views without a model are dropped, and each model is
                    // re-resolved in the current solution with GetNewElement so the symbol lookups
                    // below see the latest version; GetTopElement then reduces the candidates to
                    // one.
                    var pickedModel = picks
                        .Where(v => !(v is SignatureView))
                        .Select(GetCodeElementView)
                        .Where(ev => ev != null)
                        .Select(v => v.Model)
                        .Where(m => m != null)
                        .Select(m => Instance.Model.Solution.GetNewElement(m))
                        .GetTopElement();

                    if (pickedModel != null)
                    {
                        var patchSymbol = ((Element)Instance.ActiveMasterPatch).GetSymbol() as IPatchSymbol;
                        if (patchSymbol != null)
                        {
                            var modelSymbol = pickedModel.GetSymbol();
                            if (modelSymbol != null)
                            {
                                // A sub patch named "Update" that is or contains the clicked
                                // element's symbol wins; otherwise any patch that is or contains
                                // it is used. For example, an element found in both a "Create" and
                                // an "Update" patch makes Update active.
                                var subPatch = patchSymbol.Patches.FirstOrDefault(p => p.Name == "Update" && (p == modelSymbol || p.Contains(modelSymbol)))
                                            ?? patchSymbol.Patches.FirstOrDefault(p => p == modelSymbol || p.Contains(modelSymbol));
                                if (subPatch != null)
                                {
                                    // The active sub patch is stored by element identity rather
                                    // than by reference.
                                    Instance.ActiveSubPatchId = subPatch.Element.Identity;
                                }
                            }
                        }
                    }
                }
                

                // Right clicks skip this block so they always fall through to the reset and
                // context-menu branch below.
                if (upArg.Button != MouseButtons.Right)
                {
                    // Connection picks come from the press location, excluding control points that
                    // sit inside links and pins of the patch itself; Memoize keeps the sequence
                    // from being re-evaluated by the repeated Any/OfType/FirstOrDefault calls.
                    var connectionPicks = ViewHelpers.StandardGetPicks(Instance, downArg.Location, PickyReason.Connection)
                        .OfType<IConnectable>()
                        .Where(cv => !IsControlPointViewInLink(cv))
                        .Where(cv => !IsPatchPinView(cv))
                        .Memoize();

                    if (connectionPicks.Any())
                    {
                        // Among picked pins the one whose bounds centre is nearest the snapped
                        // press point wins; when no pin was picked the first other connectable is
                        // used.
                        var hitView = connectionPicks.OfType<PinView>().NearestTo(downArg.WorldLocationSnapped, v => v.Bounds.GetCenter())
                            ?? connectionPicks.FirstOrDefault();

                        // The temporary link points inward when the release point hovers the view
                        // as a sink, and outward otherwise.
                        var tmpLinkDirection = hitView.HoveredAsSink(upArg.WorldLocationSnapped) ? TempLinkDirection.Input : TempLinkDirection.Output;
                        var direction = hitView.GetStartingLinkDirection(upArg.WorldLocationSnapped);

                        // The new connection handler is fed the mouse-down right away. Whether or
                        // not it returns a handler, this method returns here, so the selection
                        // logic below never runs for a click on a connector.
                        var linkHandler = new ConnectionMouseHandler(Instance, upArg, hitView, false, direction, tmpLinkDirection, KeyEventHandler).MouseDown(upArg);
                        if (linkHandler != null) 
                        {
                            // The tooltip handler runs in parallel so tooltips keep updating while
                            // the link is drawn.
                            return Handler.InParallelWith(linkHandler, ToolTipHandler);
                        }
                        return null;
                    }
                }
                // Left click without the middle button: selection changes, and the one
                // FireSelectionChanged below covers every path.
                if ((upArg.Button == MouseButtons.Left && !MouseTricks.MiddleButtonPressed(upArg)))
                {
                    if (elementPicks.Any())
                    {
                        if (upArg.ShiftKey)
                        {
                            // Shift-click changes no selection; it moves the reference popup to
                            // the lower-left corner of the first pick, converting world
                            // coordinates to view space and then to screen space.
                            var r = picks.First().Bounds;
                            PointF location = Instance.ToViewSpace(new PointF(r.X, r.Y + r.Height), false);
                            var v = Instance.ToScreenSpace(location);

                            Instance.EditorControl.ReferencePopup.Location = new PointF(v.X, v.Y).ToPoint();
                        }
                        else
                        {
                            var firstPick = elementPicks.First();
                            // Clicking an element that is not selected resets DuplicateInAction
                            // before the selection changes.
                            if (!firstPick.Selected)
                            {
                                MenuFactory.DuplicateInAction = false;
                            }
                            // Without Ctrl the click replaces the selection; with Ctrl it toggles
                            // the element within the existing selection.
                            if (!upArg.CtrlKey)
                            {
                                Instance.ClearSelection();
                            }
                            // A non-link pick is preferred, so a node lying over a link gets
                            // selected instead of the link; the link is used only when links are
                            // all that was hit.
                            var candidates = elementPicks.Where(pv => !(pv is LinkView));
                            if (candidates.Any())
                            {
                                firstPick = candidates.First();
                            }
                            firstPick.MoveToFront();
                            Instance.ToggleSelection(upArg, firstPick);
                        }
                    }
                    else
                    {
                        // Clicking empty canvas clears the selection and the duplicate state.
                        Instance.ClearSelection();
                        MenuFactory.DuplicateInAction = false;
                    }

                    Instance.FireSelectionChanged();
                }
                else if (MouseTricks.MiddleButtonPressed(upArg))
                {
                    // open sub-canvase

                    var region = (elementPicks.FirstOrDefault() as RegionView)?.Region;
                    // Middle click on a region opens the canvas that region defines; failing that,
                    // a click on a canvas label opens that label's canvas.
                    var canvas = region?.GetDefiningCanvas() ?? (elementPicks.FirstOrDefault() as CanvasLabelView)?.Canvas;
                    if (canvas != null)
                    {
                        Instance.EditorControl.OpenCanvas(canvas, null);
                        // Break the chain of actions
                        return null;
                    }

                    // Otherwise the first data hub, node or region view under the cursor is
                    // opened.
                    var view = elementPicks.Where(pv => pv is DataHubView || pv is NodeOrRegionView).FirstOrDefault();
                    if (view != null)
                    {
                        // Regions not supported
                        if (view is PinView p && p.Pin.Parent is not VL.Model.Patch)
                            return null;

                        // Compound views whose model is a Node trigger the node's "open" menu
                        // entry when it is enabled; compound views with any other model do
                        // nothing, and the remaining views, such as data hubs, open the inspector.
                        view.MoveToFront();

                        bool doOpenInspector = false;
                        if (view is CompoundView compoundView)
                        {
                            if (compoundView.Model is Node node)
                            {
                                var entry = this.MenuFactory.GetOpenMenuEntry(node, Instance);
                                if (entry?.Enabled == true)
                                {
                                    entry.Click();
                                }
                            }
                        }
                        else
                        {
                            doOpenInspector = true;
                        }

                        if (doOpenInspector)
                        {
                            Instance.ShowInspektor(view);
                        }

                        // Break the chain of actions
                        return null;
                    }

                    // A middle click where every pick is a link deletes those links together with
                    // any links already selected; Distinct keeps a link that is both picked and
                    // selected from being removed twice.
                    if (elementPicks.Any())
                    {
                        if (elementPicks.All(v => v is LinkView))
                        {
                            // remove the links
                            var removed = elementPicks.OfType<LinkView>().Concat(Instance.SelectedLinks).Select(link => link.Link).Distinct();
                            // Links are removed from the canvas's parent definition when it has
                            // one, otherwise from the canvas itself; the result gets a temporary
                            // compilation and becomes current with a full update.
                            var parent = (Compound)Instance.Canvas.ParentDefinition ?? Instance.Canvas;
                            var sln = parent
                                .RemoveDescendentsEager(removed)
                                .Solution.WithTempCompilation();
                            sln.MakeCurrent(SolutionUpdateKind.All);
                            return null;
                        }
                    }
                }
                else if (upArg.Button == MouseButtons.Right)
                {
                    if (upArg.AltKey)
                    {
                        
                        // Alt+right click resets values. The update kind starts as
                        // DotNetMethodBody and is raised to All as soon as any affected pin's
                        // symbol is unused.
                        SolutionUpdateKind solutionUpdateKind = SolutionUpdateKind.DotNetMethodBody;
                        // Reset value on the pin
                        var pinView = elementPicks.OfType<PinView>().FirstOrDefault();
                        if (pinView != null)
                        {
                            if (pinView.Pin.GetSymbol().IsUnused)
                                solutionUpdateKind = SolutionUpdateKind.All;
                            // Setting the value to null resets the pin, and the resulting solution
                            // is made current.
                            var newSolution = pinView.Pin.WithValue(null).Solution;
                            newSolution.MakeCurrent(solutionUpdateKind);
                            return null;
                        }

                        // Reset pin inside node
                        var nodeView = elementPicks.OfType<NodeView>().FirstOrDefault();
                        if (nodeView != null)
                        {
                            // Resets are folded into successive solutions: each WithValue returns
                            // a new solution, so every pin is re-resolved with GetNewElement in
                            // the latest one before being changed. For a node with three inputs of
                            // which one is unused, all three are reset and the update kind becomes
                            // All.
                            var sln = Instance.Model.Solution;
                            foreach (var pin in nodeView.Node.Inputs)
                            {
                                if (pin.GetSymbol().IsUnused)
                                    solutionUpdateKind = SolutionUpdateKind.All;
                                sln = sln.GetNewElement(pin).WithValue(null).Solution;
                            }
                            sln.MakeCurrent(solutionUpdateKind);
                            return null;
                        }
                    }
                    else // Open the node context menu
                    {
                        if (elementPicks.Any())
                        {
                            // Right click on an unconnected input pin opens its value editor,
                            // replaying down and up at the press point, instead of showing the
                            // context menu.
                            var pinInput = elementPicks.OfType<PinView>().Where(pv => pv.Pin.IsInput).FirstOrDefault();
                            var ps = pinInput?.Pin.GetSymbol() as IPinSymbol;
                            if (ps != null && !ps.IsConnected)
                            {
                                return new PinEditorMouseHandler(Instance, pinInput, downArg, ps).MouseDown(downArg)?.MouseUp(downArg);
                            }

                            else if (elementPicks.Any(v => !v.Selected))
                            {
                                // If any pick is not selected yet, the old selection is dropped so
                                // the menu acts on what was clicked.
                                Instance.ClearSelection();

                            }

                            // Links are removed from the picks when other views are present, so
                            // the menu targets the node and not a link beneath it.
                            var pvs = elementPicks.Except(elementPicks.OfType<LinkView>());
                            if (pvs.Any())
                            {
                                elementPicks = pvs;
                            }

                            // The top remaining pick is selected if it is not already, so the
                            // context menu always has a target.
                            if (!elementPicks.First().Selected)
                                Instance.ToggleSelection(upArg, elementPicks.First());

                            Instance.FireSelectionChanged();
                        }

                        // The menu appears 5 pixels right of the cursor and is centred vertically
                        // on it; a menu 200 pixels tall is shifted up by 100.
                        var p = Instance.ToScreenSpace(upArg.Location).Plus(new Point(5, -Instance.ContextMenu.Height / 2));
                        Instance.ContextMenu.Show(p);
                    }
                }

                return null;
            }

            /// <summary>
            /// Chooses the handler for a drag. directionX and directionY give the initial drag
            /// direction and are used only to settle a link direction that is still ambiguous.
            /// </summary>
            IMouseEventHandler DragMethod(VMouseEventArgs dragStart, VMouseEventArgs move, float directionX, float directionY)
            {
                // Dragging an element that is not selected replaces the selection with that
                // element alone, so the move or resize applies to it only.
                void CheckSelection(ElementView element)
                {
                    element.MoveToFront();
                    if (!element.Selected)
                    {
                        Instance.ClearSelection();
                        Instance.AddToSelection(element);
                        MenuFactory.DuplicateInAction = false;
                    }
                }
                // Pin views are excluded; the query is lazy and reads the selection when it is
                // enumerated.
                IEnumerable<Element> GetSelectedElements()
                {
                    return Instance.SelectedNodes.Where(n => !(n is PinView)).Select(n => n.Model);
                }

                // A drag that follows a double click produces no handler.
                if (dragStart.Clicks > 1)
                    return null;

                // Panning is forced by a right drag, or by a left drag with Space held when the
                // PressSpaceToPan setting is on.
                bool forcePan = (dragStart.Button == MouseButtons.Right) ||
                                (dragStart.Button == MouseButtons.Left && KeyEventHandler.IsPressed(VL.Lib.IO.Keys.Space) && UI.Core.SettingsManager.Settings.PressSpaceToPan.Value);
                if (dragStart.Button == MouseButtons.Left && !forcePan)
                {
                    // Close the hinting ToolTip
                    ToolTipHandler.Hide();

                    var r = (IReadOnlyList<View>)dragStart.Tag;
                    var picks = ViewHelpers.StandardPicks(dragStart, PickyReason.Any);
                    // A multi-component value editor under the cursor takes the whole drag through
                    // the handler for that position.
                    var multiValueEditing = picks
                        .OfType<IValueEditor>()
                        .Where(v => v.IsMultiComponentEditor)
                        .Cast<View>()
                        .FirstOrDefault()
                        ?.GetHandlerForPosition(dragStart);
                    if (multiValueEditing != null)
                        return multiValueEditing.MouseDown(dragStart);

                    // The view under the tooltip is preferred; otherwise the first picked model
                    // view that is not a patch view.
                    var pick = (ToolTipHandler.CurrentView as ModelView) ?? picks.OfType<ModelView>().Where(ev => !(ev is PatchView)).FirstOrDefault();
                    if (pick != null)
                    {
                        CheckSelection(pick);
                    }
                    // Pins in a signature whose patch does not sort pins by X are dragged with
                    // PinViewMouseHandler.
                    if (pick is PinView p && p.ParentView is SignatureView && !p.Pin.ParentPatch.SortPinsByX)
                    {
                        return new PinViewMouseHandler(Instance, dragStart, p);
                    }
                    // When the setting is enabled, dragging a data hub other than a simple control
                    // point starts a link, but only if the hub is also the first connection pick
                    // at the press point.
                    if (UI.Core.SettingsManager.Settings.DraggingOnConnectorStartsLink.Value && pick is DataHubView dh && dh.DataHub is not ControlPoint { Kind: ElementKind.SimpleControlPoint })
                    {
                        if (ViewHelpers.StandardGetPicks(pick, dragStart.Location, PickyReason.Connection).FirstOrDefault() == pick)
                        {
                            // ClickMethod is reused with the press as both down and up; its result
                            // may be a ConnectionMouseHandler on its own or paired in a parallel
                            // handler, so both sides of the pair are checked.
                            var picksNew = ClickMethod(dragStart, dragStart);
                            var handler = picksNew as ConnectionMouseHandler;
                            var parallelHandler = picksNew as Handler.ParallelMouseHandler;
                            if (parallelHandler != null)
                                handler = parallelHandler.Left as ConnectionMouseHandler ?? parallelHandler.Right as ConnectionMouseHandler;
                            if (handler != null)
                            {
                                handler.StartedDragging = true;
                                // A still-ambiguous direction is resolved only for mostly vertical
                                // drags: directionX 2 and directionY -5 give Input, a positive
                                // directionY gives Output, and mostly horizontal drags keep Both.
                                if (handler.LinkDirection == TempLinkDirection.Both)
                                {
                                    if (Math.Abs(directionY) > Math.Abs(directionX))
                                        handler.LinkDirection = directionY > 0 ? TempLinkDirection.Output : TempLinkDirection.Input;
                                }
                            }
                            return picksNew;
                        }
                    }

                    // Every selected view has to belong to the current solution; otherwise the
                    // views and the model are out of sync and ModelSyncException is thrown.
                    if (!Instance.SelectedNodes.All(n => n.Model.Solution == Instance.Model.Solution))
                        throw new ModelSyncException();

                    var selectedElements = GetSelectedElements();

                    var resizePick = ViewHelpers.ResizePicks(dragStart).FirstOrDefault();

                    // Resizing is chosen only when nothing else was picked or the pick is the
                    // resize handle itself.
                    if (pick == null || pick == resizePick)
                    {
                        if (resizePick != null)
                        {
                            CheckSelection(resizePick);
                            return new ResizeSelectedMouseHandler(Instance, dragStart, resizePick, selectedElements, KeyEventHandler);
                        }
                    }

                    // CheckSelection has already made the pick part of the selection, so the
                    // selection is moved.
                    if (pick != null && selectedElements.Any())
                    {
                        // Dragging a world-space overlay by its grab handle also carries every
                        // element whose bounds lie fully inside one of the dragged overlays.
                        if (pick is OverlayView overlayView &&
                            !overlayView.IsInViewSpace && // don't pull nodes from overlays in view space
                            overlayView.IntersectsWithGrabHandle(dragStart.WorldLocationSnapped)) // don't pull nodes when dragging from inside the overlay
                        {
                            var draggedOverlays = selectedElements.OfType<VL.Model.Overlay>();
                            foreach (var v in Instance.Views.OfType<ElementView>())
                            {
                                if (draggedOverlays.Any(ov => ov.Bounds.Contains(v.Bounds.ToRectangle())))
                                {
                                    selectedElements = selectedElements.Concat(v.Model.YieldReturn());
                                }
                            }
                        }

                        return new MoveSelectedMouseHandler(Instance, dragStart, selectedElements, KeyEventHandler, pick.IsInViewSpace);
                    }
                    else
                    {
                        // On empty canvas a drag over a link inserts a node into it; otherwise a
                        // rubber-band selection starts.
                        MenuFactory.DuplicateInAction = false;
                        var linkView = picks.OfType<LinkView>().FirstOrDefault();
                        if (linkView != null)
                        {
                            return new InsertNodeIntoLinkHandler(Instance, dragStart, false, linkView, false, true).MouseDown(dragStart);
                        }
                        return Instance.CreateSelectionHandler(dragStart, KeyEventHandler);
                    }
                }
                else if (forcePan || dragStart.Button == MouseButtons.Middle)
                {
                    if (forcePan)
                    {
                        // A right or Space drag that starts on an unconnected input pin opens the
                        // pin's value editor instead of panning.
                        var pinView = ViewHelpers.StandardGetPicks(Instance, dragStart.Location, PickyReason.Connection)
                            .OfType<PinView>()
                            .Where(pv => pv.Pin.IsInput)
                            .NearestTo(dragStart.WorldLocationSnapped, v => v.Bounds.GetCenter());
                        var ps = pinView?.Pin.GetSymbol() as IPinSymbol;
                        if (ps != null && !ps.IsConnected)
                        {
                            return new PinEditorMouseHandler(Instance, pinView, dragStart, ps).MouseDown(dragStart);
                        }
                    }
                    if (forcePan || dragStart.Button == MouseButtons.Middle)
                    {

                        ToolTipHandler.Hide();
                        return new PanMouseHandler(Instance, dragStart, 0);
                    }
                }
                return null;
            }

            /// <summary>
            /// Reacts to a left double click, or to a right double click while nothing is selected,
            /// which opens the node menu and hides the context menu shown by the first right click.
            /// </summary>
            IMouseEventHandler DoubleClickMethod(VMouseEventArgs firstClick, VMouseEventArgs click)
            {
                if (click.Button == MouseButtons.Left || (click.Button == MouseButtons.Right && Instance.SelectedNodes.None()))
                {
                    bool isOpenNodeMenu = (click.Button == MouseButtons.Right);
                    if (isOpenNodeMenu)
                        Instance.ContextMenu.Hide();
                    

                    // Elements, excluding links, are picked at the second click, while links are
                    // picked at the first click's location.
                    var elementPicks = Instance.GetPickPath<ElementView>(click.Location, PickyReason.Any).Where(pv => !(pv is LinkView));
                    var linkPicks = Instance.GetPickPath<LinkView>(firstClick.Location, PickyReason.Any);

                    // The node browser opens when an element was hit or when nothing at all was
                    // hit; it stays closed when the hit is a region that is a definition.
                    if (elementPicks.Any() || (elementPicks.None() && linkPicks.None()))
                    {
                        // Open the node browser only if it is not the region that is selected 
                        if ((elementPicks.FirstOrDefault() as RegionView)?.Region.IsAnyDefinition != true)
                            Instance.OpenNodeBrowser(Instance.ParentForm, click, Instance.ToScreenSpace(click.Location), isOpenNodeMenu);
                    }
                    else
                    {
                        // When only links were hit, a node is inserted into the first one,
                        // replaying down and up at once.
                        if (linkPicks.Any())
                        {
                            // Break the chain of MouseUp. Avoids opening the node browser when inserting links
                            return new InsertNodeIntoLinkHandler(Instance, firstClick, false, linkPicks.First(), isOpenNodeMenu, false).MouseDown(click).MouseUp(click);
                        }
                    }
                }
                return null;
            }

            /// <summary>
            /// True only for control point views whose control point lies inside a link.
            /// </summary>
            bool IsControlPointViewInLink(IConnectable cv)
            {
                return cv is ControlPointView c && c.ControlPoint.IsControlPointInLink();
            }

            /// <summary>
            /// True only for pin views whose pin belongs to the patch itself.
            /// </summary>
            bool IsPatchPinView(IConnectable cv)
            {
                return cv is PinView p && p.Pin.IsPinInPatch;
            }
        }
    }
}
