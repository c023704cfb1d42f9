/*
 * Handles the patch canvas's mouse input through chained handler objects: each mouse method
 * returns the handler for the next event, either `this` to stay active or another handler to pass
 * the gesture on. IdleMouseHandler sends events on to a tooltip handler and a cursor handler.
 * InsertNodeIntoLinkHandler splices a pad, a node or a link point into a clicked link, and
 * restores the solution it captured at construction when the edit is cancelled or fails. The
 * link-point path hands the drag to MoveSelectedMouseHandler, which fills the CanvasView's
 * snapping and alignment sets before a move. MouseEnterLeaveHandler supplies default methods that
 * keep the handler active, and MouseEnterLeaveHandlerSingle tracks one hovered view and sends it
 * enter, move and leave calls.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Drawing;
using System.Linq;
using VL.Core.Viewer;
using VL.Model;
using VL.Lang.Symbols;
using VL.UI.Core;
using Patch = VL.Model.Patch;

namespace VL.Lang.View
{
    /// <summary>
    /// The CanvasView class is responsible for detecting UI events on the canvas.
    /// </summary>
    internal partial class CanvasView
    {
        /// <summary>
        /// Forwards mouse events to the tooltip and resize handlers.
        /// </summary>
        private partial class IdleMouseHandler : MouseEnterLeaveHandler
        {
            /// <summary>
            /// Both handlers are kept for the life of this handler and receive every down, move and
            /// up event in the same order, tooltip first.
            /// </summary>
            public IdleMouseHandler(ToolTipMouseHandler toolTipHandler, CursorMouseHandler resizeHandler)
            {
                this.toolTipHandler = toolTipHandler;
                this.resizeHandler = resizeHandler;
            }

            public override IMouseEventHandler MouseDown(VMouseEventArgs arg)
            {
                // The results of the two inner handlers are ignored, so the idle handler stays in
                // charge for button and move events.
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
            
            /// <summary>
            /// Wheel events reach neither inner handler.
            /// </summary>
            public override IMouseEventHandler MouseWheel(VMouseEventArgs arg)
            {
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
                // Only the tooltip handler sees hover changes, and whatever handler it returns
                // becomes the next one, so a hover change can replace this idle handler.
                return toolTipHandler.ViewsEnteredOrLeft(enteredViews, hoveredViews, leftViews, arg);
            }
        }

        /// <summary>
        /// Works in one of three modes. With FCreateLinkPoint, the first move inserts a control
        /// point and passes the drag on. With FCreateIOBox or Shift held, mouse up inserts a pad
        /// directly. Otherwise mouse up opens the node browser, and its callbacks do the insertion.
        /// </summary>
        private class InsertNodeIntoLinkHandler : MouseHandlerBase<CanvasView>
        {
            readonly LinkView FClickedLinkView;
            /// <summary>
            /// Snapshot of the solution taken before any edit; Cancelled, ApplicationCreated and a
            /// failed control-point insert all go back to it.
            /// </summary>
            readonly Model.Solution FUnchangedSolution;
            /// <summary>
            /// Latest solution produced by an edit of this handler; each insertion path overwrites
            /// it after syncing the view.
            /// </summary>
            Model.Solution FCurrentSolution;
            /// <summary>
            /// Kept from mouse up so that the node browser callbacks, which run later, place the
            /// new element where the button was released.
            /// </summary>
            VMouseEventArgs FUpArgs;
            readonly bool FCreateIOBox;
            readonly bool FCreateLinkPoint;

            public InsertNodeIntoLinkHandler(CanvasView view,
                                             VMouseEventArgs initial,
                                             bool isDown,
                                             LinkView clickedLinkView,
                                             bool createIOBox = false,
                                             bool createLinkPoint = false)
                : base(view, initial, isDown)
            {
                FClickedLinkView = clickedLinkView;
                // The clicked link's solution becomes both the rollback point and the starting
                // current solution.
                FUnchangedSolution = clickedLinkView.Link.Solution;
                FCurrentSolution = FUnchangedSolution;
                FCreateIOBox = createIOBox;
                FCreateLinkPoint = createLinkPoint;
            }

            public override IMouseEventHandler MouseMove(VMouseEventArgs arg)
            {
                // In link-point mode the very first move creates the point, so a drag that starts
                // on a link turns straight into moving that new point.
                if (FCreateLinkPoint)
                {
                    var patch = Instance.GetPatch(arg.WorldLocationSnapped);
                    var cp = InsertLinkPoint(arg.WorldLocationSnapped, patch, Instance.Canvas);
                    Instance.ContextMenu.Hide();
                    if (cp != null)
                    {
                        Instance.Select(cp);
                        // The new point is selected, and a MoveSelectedMouseHandler over just that
                        // point is fed this same event as its mouse down, so the drag continues as
                        // a move of the point.
                        return new MoveSelectedMouseHandler(Instance, arg, cp.YieldReturn(), Instance.KeyEventHandler).MouseDown(arg);
                    }
                    // No segment lay under the cursor, so no point was kept.
                    return null;
                }
                else
                {
                    return base.MouseMove(arg);
                }
            }

            public override IMouseEventHandler MouseUp(VMouseEventArgs arg)
            {
                var patch = Instance.GetPatch(arg.WorldLocationSnapped);
                // Shift forces a pad without the browser, and because showValueBox is !ShiftKey,
                // Shift gives a pad without a value box while FCreateIOBox alone gives one with a
                // value box.
                if (FCreateIOBox || arg.ShiftKey)
                {
                    InsertPad(arg.WorldLocationSnapped, patch, Instance.Canvas, showValueBox: !arg.ShiftKey);
                    Instance.ContextMenu.Hide();
                }
                else
                {
                    // The browser opens at the screen position of the release; pads are allowed
                    // but pins are not.
                    var nodeBrowser = Instance.PrepareNodeBrowser(Instance.ParentForm, Instance.ToScreenSpace(arg.Location), patch, null,
                                                                  allowPadsAndPins: true,
                                                                  allowBuiltinRegion: true,
                                                                  allowPins: false);

                    //bring up NodeBrowser filtered for source and sink datatypes
                    var sourceHub = FClickedLinkView.SourceView.Model.GetSymbol() as Lang.Symbols.IDataHubSymbol;
                    var sinkHub = FClickedLinkView.SinkView.Model.GetSymbol() as Lang.Symbols.IDataHubSymbol;
                    // If an end's symbol is not an IDataHubSymbol, the filter for that side stays
                    // null.
                    nodeBrowser.FilteredSourceType = sourceHub?.SourceType;
                    nodeBrowser.FilteredSinkType = sinkHub?.SinkType;
                    // Connectable-nodes filtering follows the user setting.
                    nodeBrowser.IsInConnectableNodesMode = SettingsManager.Settings.NodeBrowserEnableIntelligentFiltering.Value && !FCreateIOBox;
                    
                    // Must be stored before Show, because every callback reads the release
                    // location from it.
                    FUpArgs = arg;
                    // The filter callback creates a pad typed after the source hub's sink type,
                    // with that type's default value and a visible value box, by going through
                    // PadCreated.
                    EventHandler onFilterEvent = (sender, args) =>
                    {
                        var srcHub = FClickedLinkView.SourceView.Model.GetSymbol() as Lang.Symbols.IDataHubSymbol;
                        PadCreated(sender, new VL.HDE.PadCreationEventArgs("", patch, VL.Model.ElementKind.Pad, "", srcHub.SinkType.ToTypeReference(patch.GetResolver()) as VL.Model.TypeReference, srcHub.SinkType.GetDefaultValue(), true, null));
                    };
                    // Each callback hides the browser itself before acting.
                    nodeBrowser.Show(false, PadCreated, ApplicationCreated, Cancelled, onFilterEvent);
                }
                // The handler ends here in both branches; the browser's callbacks do the rest.
                return null;
            }

            /// <summary>
            /// With a name, the slot is fetched or added and the pad is built in a new element of
            /// the slot's parent; without one it goes straight into the patch. InsertPadIntoLink
            /// then splices the pad into the link, using FetchPosition for positions. The result is
            /// synced, made current and redrawn, and label editing starts on the new pad's view.
            /// </summary>
            private Model.ElementId InsertPad(PointF worldLocation, Patch patch, Model.Canvas canvas, bool showValueBox = false, string name = null, Model.TypeReference typeReference = null, Model.CompileTimeValue value = null, string comment = null, ImmutableDictionary<string, object> valueBoxSettings = null)
            {
                var slot = name != null ? patch.GetOrAddSlot(name) : null;
                var container = slot != null ? slot.Parent.GetNewElement(patch) : patch;
                // A null valueBoxSettings is replaced by an empty dictionary, so the pad always
                // gets a settings object.
                var pad = container.AddPad(worldLocation, canvas, typeReference, value, showValueBox).WithSlot(slot).WithComment(comment).WithValueBoxSettings(valueBoxSettings ?? ImmutableDictionary<string, object>.Empty);
                var parent = pad.ParentDefinition;
                // The clicked link is looked up again from the pad's parent definition so the
                // command works on the model state that already holds the new pad.
                VL.Model.Link editedLink = VL.Model.Commands.InsertPadIntoLink(FClickedLinkView.Link.GetFrom(parent), pad, FetchPosition);
                // After the sync the view map holds the pad's view, which the label-edit lookup
                // below relies on.
                FCurrentSolution = Instance.SyncViewAndModel(editedLink.Solution, true, true);
                FCurrentSolution.MakeCurrent(VL.Model.SolutionUpdateKind.DiagramEvent);
                Instance.RequestDraw();
                if (pad != null)
                {
                    (Instance.ModelToViewMap[pad.Identity] as PadView).EditLabel();
                }
                return pad.Identity;
            }

            /// <summary>
            /// On success the view is synced and redrawn and the point is returned from the synced
            /// solution; on failure null is returned and the solution holding the point is never
            /// synced.
            /// </summary>
            private Model.ControlPoint InsertLinkPoint(PointF worldLocation, Patch patch, Model.Canvas canvas)
            {
                var cp = patch.AddControlPoint(worldLocation, canvas);

                if (InsertControlPointIntoLink(FClickedLinkView, cp))
                {
                    FCurrentSolution = Instance.SyncViewAndModel(FCurrentSolution, true, true);
                    FCurrentSolution.MakeCurrent(VL.Model.SolutionUpdateKind.DiagramEvent);
                    Instance.RequestDraw();
                    return cp.GetFrom(FCurrentSolution);
                }
                return null;
            }

            private bool InsertControlPointIntoLink(LinkView linkView, Model.ControlPoint cp)
            {
                // The link is taken from the control point's parent definition, the model state in
                // which the point already exists.
                var link = linkView.Link.GetFrom(cp.ParentDefinition);

                // A 1×1 rectangle inflated by 4 on every side gives a 9×9 hit area; a point at
                // (100, 50) covers X 96–105 and Y 46–55.
                var cursor = new RectangleF(cp.Position, new SizeF(1, 1));
                cursor.Inflate(4, 4);
                bool found = false;

                // Mark the first pair of DataHubs whose bounds intersect with the cursor
                List<Tuple<bool, Model.DataHub>> intersects = link.DataHubs.Zip(link.DataHubs.Skip(1), (start, end) =>
                {
                    if (!found)
                    {
                        // Each neighbouring pair of hubs is one segment, tested with the
                        // axis-aligned box spanned by the two views' global positions.
                        PointF sourcePos = Instance.ModelToViewMap[start].Body.GlobalPosition;
                        PointF sinkPos = Instance.ModelToViewMap[end].Body.GlobalPosition;
                        RectangleF bounds = new RectangleF(Math.Min(sourcePos.X, sinkPos.X), Math.Min(sourcePos.Y, sinkPos.Y), Math.Abs(sourcePos.X - sinkPos.X), Math.Abs(sourcePos.Y - sinkPos.Y));
                        found = bounds.IntersectsWith(cursor);
                        // Once one segment matches, found stays true and the rest are flagged
                        // false, so at most one hub carries the flag. Zip yields one tuple per
                        // pair, and the appended last hub makes the list hold every hub in order.
                        return Tuple.Create(found, start);
                    }
                    else
                    {
                        return Tuple.Create(false, start);
                    }
                }).Append(Tuple.Create(false, link.DataHubs.Last())).ToList();

                // found is only filled in because ToList above has already run the lazy Zip
                // lambda.
                if (found)
                {
                    // Example: hubs A, B, C with the cursor on segment B–C give (false,A),
                    // (true,B), (false,C), so the new order is A, B, cp, C.
                    link = link.WithDataHubs(InsertSelector(intersects, cp));
                    FCurrentSolution = link.Solution;
                    return true;
                }
                else
                {
                    // On a miss the edit is dropped by returning to the solution captured at
                    // construction.
                    FCurrentSolution = FUnchangedSolution;
                    return false;
                }
            }

            /// <summary>
            /// Yields every hub in order and puts the control point right after a hub flagged true;
            /// since at most one flag is true, the point appears at most once.
            /// </summary>
            private static IEnumerable<Model.DataHub> InsertSelector(IEnumerable<Tuple<bool, Model.DataHub>> intersects, Model.ControlPoint cp)
            {
                foreach (Tuple<bool, Model.DataHub> i in intersects)
                {
                    yield return i.Item2;
                    if (i.Item1)
                    {
                        yield return cp;
                    }
                }
            }

            /// <summary>
            /// The position comes from the stored mouse-up event and everything else from the
            /// browser's arguments; the browser is hidden before the pad is inserted.
            /// </summary>
            private void PadCreated(object sender, VL.HDE.PadCreationEventArgs args)
            {
                var worldLocation = FUpArgs.WorldLocationSnapped;
                var patch = args.Patch;
                var canvas = Instance.Canvas;
                var name = args.Name;
                var value = args.Value;
                var showValueBox = args.ShowValueBox;
                var comment = args.Comment;
                var valueBoxSettings = args.ValueBoxSettings;
                var typeAnnotation = args.TypeAnnotation;

                Instance.HideNodeBrowser();
                InsertPad(worldLocation, patch, canvas, showValueBox, name, typeAnnotation, value, comment, valueBoxSettings);
            }

            /// <summary>
            /// A view's global position is preferred so the insert command works with the on-screen
            /// layout; the model position is used for elements that have no view.
            /// </summary>
            Model.Point2 FetchPosition(Model.Element e)
            {
                ModelView mv;

                if (Instance.ModelToViewMap.TryGetValue(e, out mv))
                    return mv.Body.GlobalPosition;

                return (e as Model.IPositionAndSizeable).Position;
            }
            /// <summary>
            /// When NodeReference is null, only the browser is hidden. Otherwise the node is added
            /// at the release location and spliced into the link, and the solution of whichever
            /// link the command reports is synced, the added link first.
            /// </summary>
            private void ApplicationCreated(object sender, VL.HDE.SymbolBrowsers.ReferenceEventArgs args)
            {
                var worldLocation = FUpArgs.WorldLocationSnapped;
                var canvas = Instance.Canvas;
                Instance.HideNodeBrowser();

                if (args.NodeReference != null)
                {
                    var node = args.Patch.AddNode(worldLocation, args.NodeReference, args.NodeDefinition, canvas);
                    // Set before the splice so the current solution already holds the node.
                    FCurrentSolution = node.Solution;
                    var parent = node.ParentDefinition;
                    VL.Model.Commands.InsertNodeIntoLink(FClickedLinkView.Link.GetFrom(parent), node, FetchPosition, out var addedLink, out var connectedLink);
                    if (addedLink != null)
                    {
                        FCurrentSolution = Instance.SyncViewAndModel(addedLink.Solution, true, true);
                        FCurrentSolution.MakeCurrent(VL.Model.SolutionUpdateKind.DiagramEvent);
                    }
                    else if (connectedLink != null)
                    {
                        FCurrentSolution = Instance.SyncViewAndModel(connectedLink.Solution, true, true);
                        FCurrentSolution.MakeCurrent(VL.Model.SolutionUpdateKind.DiagramEvent);
                    }
                    else
                    {
                        // Neither link was produced, so the solution from before the node is
                        // restored and the added node is not kept.
                        FCurrentSolution = Instance.SyncViewAndModel(FUnchangedSolution, true, true);
                        FCurrentSolution.MakeCurrent(VL.Model.SolutionUpdateKind.DiagramEvent);
                    }
                }
            }
            /// <summary>
            /// Restores and redraws the solution captured at construction, which undoes any change
            /// made while the browser was open.
            /// </summary>
            private void Cancelled(object sender, EventArgs args)
            {
                Instance.HideNodeBrowser();
                FCurrentSolution = Instance.SyncViewAndModel(FUnchangedSolution, true, true);
                FCurrentSolution.MakeCurrent(VL.Model.SolutionUpdateKind.DiagramEvent);
                Instance.RequestDraw();
            }
        }

        /// <summary>
        /// While the pointer stays over an InspektorView, mouse down asks the view for an editor
        /// handler; if it has one, that handler's mouse-down result takes over, otherwise this
        /// handler stays.
        /// </summary>
        private class InspektorMouseHandler : MouseEnterLeaveHandler
        {
            VL.HDE.PatchEditor.Editors.InspektorView Instance;
            public InspektorMouseHandler(VL.HDE.PatchEditor.Editors.InspektorView view, VMouseEventArgs initial)
            {
                Instance = view;
            }

            public override IMouseEventHandler MouseDown(VMouseEventArgs arg)
            {
                IMouseEventHandler handler = Instance.GetEditorHandler(arg);

                if (handler != null)
                {
                    return handler.MouseDown(arg);
                }

                return this;
            }

            public override IMouseEventHandler MouseUp(VMouseEventArgs arg)
            {
                // Releases are taken without any effect.
                return this;
            }

            public override IMouseEventHandler ViewsEnteredOrLeft(IEnumerable<View> enteredViews, IEnumerable<View> hoveredViews, IEnumerable<View> leftViews, VMouseEventArgs arg)
            {
                // Once the inspector is no longer among the hovered views, null is returned
                // instead of this handler.
                if (!hoveredViews.Contains(Instance))
                    return null;

                return this;
            }
        }

        /// <summary>
        /// Base for handlers that must react to hover changes; subclasses supply ViewsEnteredOrLeft
        /// and inherit mouse methods that keep the handler.
        /// </summary>
        private abstract class MouseEnterLeaveHandler : IMouseEventHandler
        {
            /// <summary>
            /// Is called whenever the mouse event handler has changed because the hover views have changed.
            /// Use this method e.g. to change the current mouse cursor.
            /// </summary>
            /// <param name="enteredViews">Views that have been entered since the last mouse event handling step.</param>
            /// <param name="hoveredViews">Views still hovered since the last mouse event handling step. Order of view is from child to parent.</param>
            /// <param name="leftViews">Views left since the last mouse event handling step.</param>
            public abstract IMouseEventHandler ViewsEnteredOrLeft(IEnumerable<View> enteredViews, IEnumerable<View> hoveredViews, IEnumerable<View> leftViews, VMouseEventArgs arg);

            #region default implementations

            /// <summary>
            /// The default methods ignore the event and return this handler, so it stays active.
            /// </summary>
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

            /// <summary>
            /// Has nothing to release by default.
            /// </summary>
            public virtual void Dispose()
            {
            }

            #endregion
        }


        /// <summary>
        /// Keeps track of at most one hovered view and sends it enter, move and leave calls in
        /// order.
        /// </summary>
        private abstract class MouseEnterLeaveHandlerSingle : MouseEnterLeaveHandler
        {
            public readonly CanvasView Instance;
            public MouseEnterLeaveHandlerSingle(CanvasView instance)
            {
                this.Instance = instance;
            }

            /// <summary>
            /// Changed only through SetCurrentView, so every change goes through the leave/enter
            /// pairing.
            /// </summary>
            public View CurrentView { get; private set; }
            public override IMouseEventHandler MouseMove(VMouseEventArgs arg)
            {
                // Moves are passed only to the tracked view; with none, they are dropped.
                if (CurrentView != null)
                    MouseMove(CurrentView, arg);
                return this;
            }

            public override IMouseEventHandler ViewsEnteredOrLeft(IEnumerable<View> enteredViews, IEnumerable<View> hoveredViews, IEnumerable<View> leftViews, VMouseEventArgs arg)
            {
                // Hovered views come ordered from child to parent, so this picks the innermost
                // element view that is not a temporary control-point view and maps it to its code
                // element view.
                var toShow = hoveredViews.OfType<ElementView>().Where(v => !Instance.IsTempControlPointView(v)).FirstOrDefault();
                if (toShow != null)
                {
                    SetCurrentView(CanvasView.GetCodeElementView(toShow), arg);
                }
                else
                {
                    SetCurrentView(null, arg);
                }
                return this;
            }

            /// <summary>
            /// Does nothing when the view is unchanged. Otherwise the old view gets MouseLeave
            /// before the switch and the new one MouseEnter after it; passing null only leaves.
            /// </summary>
            protected void SetCurrentView(View view, VMouseEventArgs arg)
            {
                if (CurrentView != view)
                {
                    if (CurrentView != null)
                        MouseLeave(CurrentView, arg);

                    CurrentView = view;

                    if (CurrentView != null)
                        MouseEnter(CurrentView, arg);
                }
            }

            /// <summary>
            /// Overridable hooks; by default each one passes the event to the matching handler of
            /// the view.
            /// </summary>
            protected virtual void MouseEnter(View view, VMouseEventArgs arg)
            {
                view.OnMouseEnter(arg);
            }

            protected virtual void MouseMove(View view, VMouseEventArgs arg)
            {
                view.OnMouseMove(arg);
            }

            protected virtual void MouseLeave(View view, VMouseEventArgs arg)
            {
                view.OnMouseLeave(arg);
            }
        }




       
        internal partial class MoveSelectedMouseHandler : MouseHandlerBase<CanvasView>
        {
            /// <summary>
            /// Both arrays start as the same snapshot of the elements passed in.
            /// </summary>
            private ImmutableArray<Model.Element> FInitialElements;
            private ImmutableArray<Model.Element> FElements;
            /// <summary>
            /// The drop, last-drop and accumulator compounds all start as the common ancestor of
            /// the moved elements.
            /// </summary>
            private Model.Compound FDropCompound;
            private Model.Compound FLastDropCompound;
            private Model.Compound FAccumulator;

            PointF FAccumulatedDelta;
            private IKeyEventHandler FKeyboardHandler;
            /// <summary>
            /// Last mouse event seen; the key handlers replay it so a Ctrl change takes effect
            /// without mouse motion.
            /// </summary>
            VMouseEventArgs FLastMouseEvent;
            /// <summary>
            /// Canvas that was shown when the move started.
            /// </summary>
            private Model.Canvas FInitialCanvas;

            /// <summary>
            /// Taken from the constructor's inViewSpace flag.
            /// </summary>
            bool FInViewSpace;
            bool FNeedsRecompile;

            /// <summary>
            /// The base is always created in the pressed state, whatever event started the move.
            /// </summary>
            public MoveSelectedMouseHandler(CanvasView view, VMouseEventArgs initial, IEnumerable<Model.Element> elements, IKeyEventHandler keyboardHandler, bool inViewSpace = false) : base(view, initial, true)
            {
                FInViewSpace = inViewSpace;
                FInitialCanvas = view.Canvas;
                FInitialElements = FElements = elements.ToImmutableArray();
                FKeyboardHandler = keyboardHandler;
                // Key events are watched only when a keyboard handler is given.
                if (FKeyboardHandler != null)
                {
                    FKeyboardHandler.KeyDownEvent += FKeyboardHandler_KeyDownEvent;
                    FKeyboardHandler.KeyUpEvent += FKeyboardHandler_KeyUpEvent;
                }
                FAccumulator = FDropCompound = FLastDropCompound = elements.GetCommonAncestor();
                FLastMouseEvent = initial;

                // The CanvasView's shared snapping sets are cleared before they are refilled, so
                // state from an earlier move is not reused.
                Instance.SnapToThoseOnly.Clear();

                //get all DataHubs that are going in and out the selection
                //get all Node and DataHubs parents
                var deps = new HashSet<Model.Element>();
                // deps is filled as a side result of Expand, which does not follow into canvases,
                // and is extended with ancestors below.
                var selection = elements.Expand(e => e is not VL.Model.Canvas, null, deps);


                //only snap to those other than the involved parents and the primary selection
                Instance.dontSnapTowards.Clear();
                Instance.dontSnapTowards.AddRange(selection.Select(dh => dh.Identity));

                // Iterates a copy because deps grows inside the loop; adding to a HashSet while
                // enumerating it throws InvalidOperationException.
                foreach (var p in deps.ToArray())
                    deps.AddRange(p.Ancestors);
                Instance.dontSnapTowards.AddRange(deps.Select(dh => dh.Identity));

                var connectedLinksFrom = new List<Model.Link>();
                var connectedLinksTo = new List<Model.Link>();
                // Links whose sink is in the selection and whose source is not go into the "from"
                // list; the reverse goes into the "to" list. Links wholly inside or wholly outside
                // the selection are not collected.
                foreach (var dh in selection.OfType<Model.DataHub>())
                {
                    foreach (var l in dh.Links)
                    {
                        if (selection.Contains(l.Sink) && !(selection.Contains(l.Source)))
                            connectedLinksFrom.Add(l);
                        if (selection.Contains(l.Source) && !(selection.Contains(l.Sink)))
                            connectedLinksTo.Add(l);
                    }

                }

                // Records every hub of a crossing link, so the fallback alignment below skips hubs
                // that were already handled here.
                var aligned = new HashSet<Model.IDataHub>();

                Instance.toBeAligned.Clear();

                var linkedHubs = connectedLinksFrom.SelectMany(l => l.DataHubs).Concat(connectedLinksTo.SelectMany(l => l.DataHubs));
                foreach (var dh in linkedHubs)
                {
                    aligned.Add(dh);
                    // Crossing-link hubs inside the selection become alignment guides that move
                    // with the drag; those outside become the only snap targets.
                    if (Instance.FetchView(dh) is Core.View.IConnectable icon)
                    {
                        if (selection.Contains(dh))
                        {
                            Instance.AddToBeAligned(icon.Center, CanvasView.HorizontalAlignment.Center, !(icon is PinView), initial.WorldLocationSnapped, icon);
                        }
                        else
                        {
                            Instance.SnapToThoseOnly.Add(icon);
                        }
                    }
                }

                // The bounds cover element positions only, not sizes.
                var bounds = ComputeBoundsOfPOIs(elements);
                var center = bounds.GetCenter();

                // Align the nodes farthest from the center by their left border
                foreach (var e in selection.OfType<Model.IPositionAndSizeable>().Where(ev => ev.Position != default).OrderByDescending(ev => Math.Abs(ev.Position.X - center.X) + Math.Abs(ev.Position.Y - center.Y)).Take(4))
                {
                    // Up to four positioned elements farthest from the center, by Manhattan
                    // distance, are considered, and only the nodes among them get left-border
                    // alignment. Example: with the center at (100, 100), a node at (40, 130)
                    // scores 60 + 30 = 90.
                    if (e is Model.Node node)
                        Instance.AddToBeAlignedLeftBorder(e, node.Bounds, initial.WorldLocationSnapped);
                }

                // Align dataHubs but take dataflow into account
                if (!Instance.toBeAligned.Any())
                    foreach (var hubView in elements.OfType<Model.IDataHub>().Concat(elements.OfType<Model.Node>().SelectMany(n => n.Pins)).Where(dh => !aligned.Contains(dh)).Select(dh => Instance.FetchView((Model.Element)dh)).Where(dhv => dhv != null).OrderByDescending(dhv => Math.Abs(dhv.Body.GlobalPosition.X - center.X) + Math.Abs(dhv.Body.GlobalPosition.Y - center.Y)).Take(4))
                    {
                        // Runs only when nothing was registered above; the four hub or pin views
                        // farthest from the center, by global position, become center-aligned
                        // guides.
                        var icon = hubView as Core.View.IConnectable;
                        Instance.AddToBeAligned(icon.Center, HorizontalAlignment.Center, false, initial.WorldLocationSnapped, icon);
                    }
            }

            /// <summary>
            /// Empty input returns RectangleF.Empty. Otherwise the box spans the positions of the
            /// positioned elements: positions (10, 20) and (50, 5) give X 10, Y 5, width 40 and
            /// height 15, centered at (30, 12.5).
            /// </summary>
            private RectangleF ComputeBoundsOfPOIs(IEnumerable<Model.Element> elements)
            {
                if (!elements.Any())
                    return RectangleF.Empty;

                float minX = float.MaxValue;
                float minY = float.MaxValue;
                float maxX = float.MinValue;
                float maxY = float.MinValue;
                foreach (var element in elements)
                {
                    if (element is Model.IPositionAndSizeable ps)
                    {
                        minX = Math.Min(minX, ps.Position.X);
                        minY = Math.Min(minY, ps.Position.Y);
                        maxX = Math.Max(maxX, ps.Position.X);
                        maxY = Math.Max(maxY, ps.Position.Y);
                    }
                }
                return new RectangleF(minX, minY, maxX - minX, maxY - minY);
            }

            private void FKeyboardHandler_KeyUpEvent(object sender, VKeyEventArgs e)
            {
                // Dirty fix because the key events may arrive first
                FLastMouseEvent.CtrlKey = e.CtrlKey;

                // Running the move again with the stored event applies the new Ctrl state at once,
                // without waiting for the mouse to move.
                MouseMove(FLastMouseEvent);
            }

            private void FKeyboardHandler_KeyDownEvent(object sender, VKeyEventArgs e)
            {
                // Dirty fix because the key events may arrive first
                FLastMouseEvent.CtrlKey = e.CtrlKey;

                // Same replay as on key up, so pressing Ctrl takes effect at once.
                MouseMove(FLastMouseEvent);
            }
        }

    }
}
