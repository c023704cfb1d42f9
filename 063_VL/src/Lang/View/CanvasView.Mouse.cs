/*
 * Mouse handlers for the canvas view, each of which takes mouse events and returns the handler
 * that should get the next one: itself to keep handling, another handler to hand off to, or null
 * to stop. The pin editor handler opens a value editor on click or drag and passes the event on to
 * it. Each value change goes straight to the runtime, and committed values are written into the
 * solution. The resize handler applies the drag's accumulated delta to the selected elements,
 * syncs the view on every drag and makes the solution current when the drag ends. The explorer,
 * signature and inspektor handlers chain through ViewsEnteredOrLeft: the explorer hands off to the
 * signature handler, and the signature handler to the inspektor handler. Each of these three drops
 * out once its view is no longer hovered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reactive.Disposables;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.HDE.PatchEditor;
using VL.HDE.PatchEditor.Editors;
using VL.Lang.Symbols;
using VL.Model;
using VL.Model.Serialization;
using System.Windows.Forms;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using System.Collections.Immutable;
using VL.HDE.SymbolBrowsers;
using VL.Lang.View.Utils;

namespace VL.Lang.View
{
    partial class CanvasView
    {
        /// <summary>
        /// Stays active while the inspektor view is hovered. A mouse down goes to a direct editor
        /// inside the view if one is hit; otherwise the handler absorbs it.
        /// </summary>
        private class InspektorMouseHandler : MouseEnterLeaveHandler
        {
            private readonly HDE.PatchEditor.Editors.InspektorView Instance;

            public InspektorMouseHandler(HDE.PatchEditor.Editors.InspektorView view, VMouseEventArgs initial)
            {
                Instance = view;
            }

            public override IMouseEventHandler MouseDown(VMouseEventArgs arg)
            {
                // When an editor inside the inspektor is hit, its handler receives the mouse down
                // and takes over the following events.
                var editor = ViewHelpers.GetEditorHandler(Instance, arg);
                if(editor != null)
                {
                    return editor.MouseDown(arg);
                }
                return this;
            }

            public override IMouseEventHandler MouseUp(VMouseEventArgs arg)
            {
                return this;
            }

            public override IMouseEventHandler ViewsEnteredOrLeft(IEnumerable<View> enteredViews, IEnumerable<View> hoveredViews, IEnumerable<View> leftViews, VMouseEventArgs arg)
            {
                // Returning null once the pointer is off the inspektor ends this handler.
                if (!hoveredViews.Contains(Instance))
                {
                    return null;
                }
                return this;
            }
        }

        /// <summary>
        /// Opens the value editor of a pin and turns the click or drag that opened it into input
        /// for that editor. Once Cancel has run, the handler closes the editor and refuses further
        /// events.
        /// </summary>
        private class PinEditorMouseHandler : MouseHandlerBase<CanvasView>
        {
            /// <summary>
            /// Assigning a new Disposable to a SerialDisposable disposes the previous one, so only
            /// the latest runtime value change stays subscribed.
            /// </summary>
            private readonly SerialDisposable FSetValueSubscription = new SerialDisposable();

            private PinView FPinView;
            private IValueEditor FPinEditor;
            private Type FPinType;
            /// <summary>
            /// Set by Cancel. After that, MouseDown and MouseDrag return null, so the editor is not
            /// reopened.
            /// </summary>
            private bool FCancelled;

            public PinEditorMouseHandler(CanvasView view, PinView pinView, VMouseEventArgs initial)
                : base(view, initial, true)
            {
                FPinView = pinView;
                // Null when the pin's symbol is not an IPinSymbol or its type has no CLR type in
                // the pin's scope. MouseDown then declines the gesture.
                FPinType = (pinView.Pin.GetSymbol() as IPinSymbol)?.Type?.ToClrType(pinView.Pin.GetScope());
            }

            public override void Dispose()
            { }

            public override IMouseEventHandler MouseDown(VMouseEventArgs arg)
            {
                // The gesture is kept only when the pin has a CLR type, an editor exists for that
                // type in the canvas scope, and the handler has not been cancelled.
                if(!(FPinType == null) && EditorFactory.HasEditor(FPinType, Instance.Scope) && !FCancelled)
                {
                    return this;
                }

                return null;
            }

            protected override IMouseEventHandler MouseDrag(VMouseEventArgs arg, PointF delta, PointF worldDelta)
            {
                if (FCancelled) return null;

                LaunchPinEditor(false);

                // For string, char and Path pins the drag is rewritten as a left double click
                // before the editor's handler is fetched. The last branch below also leaves these
                // types without a mouse down.
                if (FPinType == typeof(string) || FPinType == typeof(char) || FPinType == typeof(VL.Lib.IO.Path))
                {
                    arg.Button = MouseButtons.Left;
                    arg.Clicks = 2;
                }

                // If the editor supplies no input handler, the drag is not handled any further.
                IMouseEventHandler h = FPinEditor.GetInputHandler(arg);
                if (h == null) return null;

                //some editors need special treatment on mouse down
                if (FPinType.IsEnum)
                {
                    // Enum editors get a full click, down then up at once, instead of a plain
                    // mouse down.
                    h = h.MouseDown(arg).MouseUp(arg);
                }
                else if (IsVectorEditor())
                {
                    //problem: the local position is sent to the editor, which causes the lower left visible corner of the display on the editor to be at the local position of the mouse
                    //the editor does have an offset, so the mouse position (tip of the mouse cursor) would not be at 0(editor location)
                    //so the offset between the editor and the mousePosition is computed and put into the arguments
                    //I assumes that the tips of the mouse cursor and the top-left corner of the editor are at the same (local) position, in the beginning(before the call of this mouse handler)
                    var editorLocation = FPinEditor.Body.GlobalBounds.Location;
                    var spatialDelta = Instance.ToViewSpace(editorLocation);

                    // Only the two position pairs are replaced; button, clicks, modifier keys,
                    // wheel, handled flag and user ID are copied from the original event.
                    var modifiedArg = new VMouseEventArgs(arg.Button, arg.Clicks, spatialDelta.X, spatialDelta.Y, editorLocation.X, editorLocation.Y, arg.AltKey, arg.ShiftKey, arg.CtrlKey, arg.WheelDelta, arg.Handled, arg.UserID);
                    h = h.MouseDown(modifiedArg);
                }
                else if (!(FPinType == typeof(string) || FPinType == typeof(char) || FPinType == typeof(VL.Lib.IO.Path)))
                {
                    h = h.MouseDown(arg);
                }

                // Whichever handler the editor chain ends with, the callback passed to EndWith
                // runs Cancel, which detaches and disposes the editor.
                return h.EndWith(_ => Cancel());
            }

            /// <summary>
            /// The handler remains active after the drag ends rather than returning null.
            /// </summary>
            protected override IMouseEventHandler EndMouseDrag(VMouseEventArgs arg)
            {
                return this;
            }

            /// <summary>
            /// A click opens the editor and then shapes the event to fit the pin's type before
            /// passing it to the editor's input handler.
            /// </summary>
            protected override IMouseEventHandler MouseClick(VMouseEventArgs arg)
            {
                LaunchPinEditor(true);

                // Real, integer, string, char and Color4 pins treat a single click as a left
                // double click.
                if (FPinType.IsReal() || FPinType.IsInteger() || FPinType == typeof(string) || FPinType == typeof(char) || FPinType == typeof(SharpDX.Color4))
                {
                    arg.Button = MouseButtons.Left;
                    arg.Clicks = 2;
                }

                IMouseEventHandler h = FPinEditor.GetInputHandler(arg);

                // Bool, enum and Path editors get a down then an up on the same event, so one
                // click toggles or opens them.
                if (FPinType == typeof(bool) || FPinType.IsEnum || FPinType == typeof(VL.Lib.IO.Path))
                {
                    //some editors need special treatment on mouse down
                    h = h.MouseDown(arg).MouseUp(arg);
                }

                // The editor's handler is returned so the following events go to the editor.
                return h;
            }

            /// <summary>
            /// The pin's stored value, or its default when it has none, becomes the editor's start
            /// value. The editor's body is added to the pin view and the pin view's grandparent
            /// body is moved to the front. The scene is then redrawn.
            /// </summary>
            private void LaunchPinEditor(bool visible)
            {
                if (EditorFactory.HasEditor(FPinType, Instance.Scope))
                {
                    var factory = Instance.Model.GetFactory();
                    var docSymbols = Instance.Model.GetDocSymbols();

                    var pin = FPinView.Pin;
                    // Falls back to the default when the pin has no stored CLR value.
                    var value = pin.GetClrValue(docSymbols) ?? pin.GetClrDefaultValue(docSymbols);

                    FPinEditor = EditorFactory.GetEditor(Instance, FPinView, FPinType, value);
                    // Both subscriptions are undone in Cancel.
                    FPinEditor.ValueChanged += HandlePinEditorValueChanged;
                    FPinEditor.ValueDiscarded += HandlePinEditorValueDiscarded;
                    FPinEditor.Style = Styles.Catalog(".constant");
                    FPinEditor.FontStyle = Styles.Catalog(".constant-font");
                    var body = FPinEditor.Body;
                    FPinView.Body.Add(body);
                    FPinView.ParentView.ParentView.Body.MoveToFront();
                    FPinView.Editor = FPinEditor;
                    FPinView.Invalidate(recalcLayout: false);

                    Instance.RequestUpdateSceneAndDraw();
                }
            }

            /// <summary>
            /// Every change is pushed to the runtime at once, but the model is updated only when
            /// the editor marks the change for history.
            /// </summary>
            void HandlePinEditorValueChanged(object sender, ValueChangedEventArgs args)
            {
                // Live-update stuff
                FSetValueSubscription.Disposable = FPinView.Pin.Session.RuntimeHost.ChangeValue(FPinView.Pin, args.Value);

                // Visual feedback
                FPinView.Invalidate(false);

                // The new value and the pin's default are compared in serialized form. If they
                // match, the pin gets a null value instead of a stored constant. For example, an
                // int pin with default 0 that is committed as 0 stores null, while committing 5
                // stores a CompileTimeValue of 5.
                if (args.AddToHistory)
                {
                    var pin = FPinView.Pin.GetCurrent();
                    var factory = pin.GetFactory();
                    var docSymbols = pin.GetDocSymbols();
                    var scope = pin.GetScope();

                    // Do "apply history" ...
                    var default_serialized = Values.Serialize(factory, pin.GetClrDefaultValue(docSymbols), false, true);

                    var serialized = Values.Serialize(factory, args.Value, false, true);

                    var value = default_serialized.ToString() != serialized.ToString() ? CompileTimeValue.From(args.Value, scope, factory) : null;

                    // Making the changed solution current records the edit. The following Cancel
                    // then closes the editor for this gesture.
                    pin.WithValue(value).Solution.MakeCurrent();
                    Cancel();
                }

                Instance.RequestUpdateSceneAndDraw();
            }

            bool IsVectorEditor()
            {
                return FPinEditor.Type.IsVector2(Instance.Scope) || FPinEditor.Type.IsVector3(Instance.Scope) || FPinEditor.Type.IsVector4(Instance.Scope);
            }

            void HandlePinEditorValueDiscarded(object sender, EventArgs args)
            {
                Cancel();
            }

            /// <summary>
            /// Repeat calls return at once. This detaches the event handlers, disposes the editor,
            /// clears the pin view's Editor and drops the pin view reference.
            /// </summary>
            public void Cancel()
            {
                if (FCancelled) return;
                if (FPinEditor != null)
                {
                    FPinEditor.ValueChanged -= HandlePinEditorValueChanged;
                    FPinEditor.ValueDiscarded -= HandlePinEditorValueDiscarded;
                    FPinEditor.Dispose();
                    FPinView.Editor = null;
                }
                FPinView = null;
                FCancelled = true;
            }
        }

        /// <summary>
        /// Resizes the selected elements that can be positioned and sized. The edges that move are
        /// the ones GetBorders found at the initial click.
        /// </summary>
        internal class ResizeSelectedMouseHandler : MouseHandlerBase<CanvasView>
        {
            /// <summary>
            /// Minimum width and height in model units; smaller results are clamped up to it.
            /// </summary>
            const int CMinResizeSize = 20;

            private readonly ImmutableArray<Element> FElementsToResize;

            private Compound FCommonAncestor;

            private PointF FAccumulatedDelta;
            private VMouseEventArgs FLastMouseEvent;

            private ElementView FClickedView;
            private ResizeHorizontal FHorizontal;
            private ResizeVertical FVertical;

            public ResizeSelectedMouseHandler(CanvasView view, VMouseEventArgs initial, ElementView clickedView, IEnumerable<Element> elements, IKeyEventHandler keyboardHandler)
                : base(view, initial, true)
            {
                FClickedView = clickedView;
                // Elements that do not implement IPositionAndSizeable are dropped here and never
                // resized.
                FElementsToResize = elements.OfType<IPositionAndSizeable>().Cast<Element>().ToImmutableArray();
                // View-space views use the screen location and the others use the world location.
                // MouseDrag makes the same choice for deltas.
                var loc = FClickedView.IsInViewSpace ? initial.Location : initial.WorldLocation;

                // Fills FHorizontal and FVertical with the border the click landed on, which
                // WithResize uses to decide which sides move.
                FClickedView.GetBorders(loc, out FHorizontal, out FVertical);

                FLastMouseEvent = initial;
            }

            /// <summary>
            /// FElementsToResize keeps the elements from construction. Each drag therefore takes
            /// its elements from the common ancestor of those elements and applies the whole delta
            /// since the drag began, not the step since the last event.
            /// </summary>
            protected override IMouseEventHandler MouseDrag(VMouseEventArgs arg, PointF delta, PointF worldDelta)
            {
                var d = FClickedView.IsInViewSpace ? delta : worldDelta;
                FAccumulatedDelta = FAccumulatedDelta.Plus(d);
                FCommonAncestor = FElementsToResize.GetCommonAncestor();

                IPositionAndSizeable elementToResize;

                foreach (var element in FElementsToResize)
                {
                    elementToResize = element.GetFrom(FCommonAncestor) as IPositionAndSizeable;

                    // Width always follows X. Height follows Y doubled for pads, Y for region
                    // nodes and overlays, and stays 0 for anything else. For example, an
                    // accumulated delta of (10, 15) passes height 30 for a pad and 15 for a
                    // region.
                    var width = (int)FAccumulatedDelta.X;
                    var height = 0;
                    if(element is Pad)
                    {
                        height = (int)FAccumulatedDelta.Y * 2;
                    }
                    // && binds tighter than ||, so this reads as (Node and IsAnyRegion) or
                    // Overlay.
                    if (element is Node && ((Node) element).IsAnyRegion || element is Overlay)
                    {
                        height = (int)FAccumulatedDelta.Y;
                    }

                    var rect = new Rectangle2(elementToResize.Position, elementToResize.Size).WithResize(width, height, FHorizontal, FVertical);

                    // Each side is clamped on its own. For example, a result of 12 by 50 becomes
                    // 20 by 50, and the position returned by WithResize is kept.
                    if (rect.Size.Width < CMinResizeSize || rect.Size.Height < CMinResizeSize)
                    {
                        rect = new Rectangle2(rect.Position, new Size2(Math.Max(rect.Size.Width, CMinResizeSize), Math.Max(rect.Size.Height, CMinResizeSize)));
                    }

                    elementToResize = elementToResize.WithPosition(rect.Position) as IPositionAndSizeable;
                    elementToResize = elementToResize.WithSize(rect.Size) as IPositionAndSizeable;
                    // The ancestor is re-read from the resized element's solution, so the next
                    // element in the loop is read from a solution that already holds the earlier
                    // resizes.
                    FCommonAncestor = FCommonAncestor.GetFrom((elementToResize as Element).Solution);
                }

                // SyncViewAndModel returns the synced solution, and the ancestor is mapped into it
                // for the next event.
                var newSolution = Instance.SyncViewAndModel(FCommonAncestor.Solution);

                Instance.RequestDraw();

                FCommonAncestor = newSolution.GetNewElement(FCommonAncestor);
                FLastMouseEvent = arg;

                return base.MouseDrag(arg, delta, worldDelta);
            }

            protected override IMouseEventHandler EndMouseDrag(VMouseEventArgs arg)
            {
                // The resized solution is made current only here, with DiffOnly. The drag events
                // before this only synced it to the view.
                FCommonAncestor.Solution.MakeCurrent(VLSession.SolutionUpdateKind.DiffOnly);
                return base.EndMouseDrag(arg);
            }
        }

        private partial class FinishConnectionWithNodeBrowserHandler : MouseHandlerBase<CanvasView>
        {
            /// <summary>
            /// Called when the node browser yields a reference. The node is added at the mouse-up
            /// location and inserted into the clicked link. If neither the link nor a new link
            /// results, the canvas syncs back to the unchanged solution. A null reference only
            /// hides the browser and marks it finished.
            /// </summary>
            private void ApplicationCreated(object sender, ReferenceEventArgs args)
            {
                var location = FUpArgs.WorldLocation;
                var patch = args.Patch; // not current because node browser has been canceled before the event has fired
                var canvas = Instance.Canvas;
                Instance.HideNodeBrowser();

                FNodeBrowserFinished = true;

                if (args.NodeReference != null)
                {
                    // Add new node
                    var newNode = patch.AddNode(location, args.NodeReference, null, canvas);
                    FCurrentSolution = newNode.Solution;

                    // Looks the clicked link up in the definition that now contains the new node;
                    // null means it is not present there.
                    var patchFromClickedLink = FClickedLink.GetFrom(newNode.ParentDefinition);
                    if (patchFromClickedLink != null)
                    {
                        VL.Model.Link newLink;
                        // FSinkToSource sets the direction used to splice the node into the link.
                        // newLink stays null when no link results.
                        Commands.AddNodeToLink(patchFromClickedLink, newNode, out newLink, FSinkToSource, true);

                        if (newLink != null)
                        {
                            newLink = CheckLinkAssignment(newLink);
                            FCurrentSolution = Instance.SyncViewAndModel(newLink.Solution);
                            FCurrentSolution.MakeCurrent();
                            return;
                        }
                    }

                    // Syncing back to the unchanged solution discards the added node.
                    FCurrentSolution = Instance.SyncViewAndModel(FUnchangedSolution);
                    FCurrentSolution.MakeCurrent();
                }
            }

            /// <summary>
            /// Moves a link that needs assignment into the sub patch named "Update" when both hubs
            /// share a Patch ancestor and the containing patch's parent node is stateful. In every
            /// other case the link is returned as given.
            /// </summary>
            private VL.Model.Link CheckLinkAssignment(VL.Model.Link newLink)
            {
                var sourcehub = newLink.Source;
                var sinkhub = newLink.Sink;
                if (FinishConnectionMouseHandler.NeedsLinkAssignment(sourcehub, sinkhub))
                {
                    var patch = new DataHub[] { sourcehub, sinkhub }.GetCommonAncestor() as Patch;
                    var isStatefulNode = newLink.ContainingPatch.ParentNode.Kind.HasFlag(ElementKind.Stateful);
                    if (patch != null && isStatefulNode)
                    {
                        // Try to find update patch
                        var updatePatch = patch.SubPatches.Where(sub => sub.Name == "Update").FirstOrDefault();
                        if (updatePatch != null)
                        {
                            updatePatch = updatePatch.AddParticipatingElement(newLink);

                            // The link is re-read from the updated definition so the caller works
                            // with the version that is part of the Update patch.
                            newLink = newLink.GetFrom(updatePatch.ParentDefinition) as VL.Model.Link;
                        }
                    }
                }

                return newLink;
            }

            /// <summary>
            /// Restores the solution from before the browser opened and redraws, then sets the flag
            /// the rest of the handler checks.
            /// </summary>
            private void Cancelled(object sender, EventArgs args)
            {
                Instance.HideNodeBrowser();

                FCurrentSolution = Instance.SyncViewAndModel(FUnchangedSolution);
                FCurrentSolution.MakeCurrent();
                Instance.RequestDraw();

                FNodeBrowserCancelled = true;
            }
        }

        /// <summary>
        /// Tracks at most one current view: the first hovered ElementView that is not a temporary
        /// control point view, mapped through GetCodeElementView. Enter, move and leave calls go
        /// only to that view and can be overridden by subclasses.
        /// </summary>
        private abstract class MouseEnterLeaveHandlerSingle : MouseEnterLeaveHandler
        {
            public readonly CanvasView Instance;
            private View currentView;

            public MouseEnterLeaveHandlerSingle(CanvasView instance)
            {
                Instance = instance;
            }

            public override IMouseEventHandler MouseMove(VMouseEventArgs arg)
            {
                if (currentView != null)
                {
                    MouseMove(currentView, arg);
                }
                return this;
            }

            public override IMouseEventHandler ViewsEnteredOrLeft(IEnumerable<View> enteredViews, IEnumerable<View> hoveredViews, IEnumerable<View> leftViews, VMouseEventArgs arg)
            {
                var hoveredView = hoveredViews.OfType<ElementView>().Where(v => !Instance.IsTempControlPointView(v)).FirstOrDefault();
                if (hoveredView != null)
                {
                    SetCurrentView(GetCodeElementView(hoveredView), arg);
                }
                else
                {
                    SetCurrentView(null, arg);
                }
                return this;
            }

            /// <summary>
            /// Nothing happens when the view is unchanged. Otherwise the old view gets its leave
            /// call before the new view gets its enter call; passing null just leaves the current
            /// view.
            /// </summary>
            protected void SetCurrentView(View view, VMouseEventArgs arg)
            {
                if (currentView != view)
                {
                    if (currentView != null)
                    {
                        MouseLeave(currentView, arg);
                    }
                    currentView = view;
                    if (currentView != null)
                    {
                        MouseEnter(currentView, arg);
                    }
                }
            }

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

        internal partial class ProcessExplorerMouseHandler : MouseHandlerBase<CanvasView>
        {
            private ImmutableArray<IExplorerEntryView> FAllEntries;
            private Solution FCurrentSolution;

            private ExplorerEntryView FPickedEntry;
            private Patch FMasterPatch;

            /// <summary>
            /// FMin and FMax bound the vertical range taken from the entry positions, and FX is a
            /// horizontal position beside the picked entry.
            /// </summary>
            private float FMin;
            private float FMax;
            private float FX;

            public ProcessExplorerMouseHandler(CanvasView view, VMouseEventArgs initial, ExplorerEntryView clickedExplorerEntry)
             : base(view, initial, true)
            {
                FPickedEntry = clickedExplorerEntry;
                FAllEntries = ((ExplorerContainerView)FPickedEntry.ParentView).Entries.ToImmutableArray();
                FMasterPatch = FPickedEntry.Model.SelfOrMasterPatch;

                // Each entry labeled Create or CreateDefault moves the first index on by one, and
                // one labeled Dispose moves the last index back by one. For example, with entries
                // [Create, Update, Foo, Dispose], firstEntry is 1 and lastEntry is 2, so FMin is
                // Update's Y minus 5 and FMax is Foo's Y plus 5.
                int firstEntry = 0;
                if (FAllEntries.Any(v => v.Label == "Create"))
                    firstEntry += 1;
                if (FAllEntries.Any(v => v.Label == "CreateDefault"))
                    firstEntry += 1;

                int lastEntry = FAllEntries.Count() - 1;
                if (FAllEntries.Any(v => v.Label == "Dispose"))
                    lastEntry -= 1;

                FMin = FAllEntries[firstEntry].Position.Y - 5;
                FMax = FAllEntries[lastEntry].Position.Y + 5;

                FX = FPickedEntry.Position.X + 5;

                // The solution as it stands when the gesture starts.
                FCurrentSolution = view.Canvas.Solution;
            }
        }

        /// <summary>
        /// Handles a signature view. A left mouse down selects a picked pin and can hand off to the
        /// pin drag handler. A left mouse up toggles the signature opener, and a middle mouse up
        /// shows the inspektor for a data hub. The Ctrl state comes from keyboard events.
        /// </summary>
        private class SignatureMouseHandler : MouseEnterLeaveHandler
        {
            private readonly SignatureView Instance;
            private IKeyEventHandler FKeyboardHandler;
            private bool FCtrlPressed;

            public SignatureMouseHandler(SignatureView view, VMouseEventArgs initial, IKeyEventHandler keyboardHandler)
            {
                Instance = view;

                FKeyboardHandler = keyboardHandler;
                // The paths that return null unsubscribe from these events before returning.
                if (FKeyboardHandler != null)
                {
                    FKeyboardHandler.KeyDownEvent += FKeyboardHandler_KeyDownEvent;
                    FKeyboardHandler.KeyUpEvent += FKeyboardHandler_KeyUpEvent;
                }
            }

            private void UnsubscribeKeyboardHandler()
            {
                if (FKeyboardHandler != null)
                {
                    FKeyboardHandler.KeyDownEvent -= FKeyboardHandler_KeyDownEvent;
                    FKeyboardHandler.KeyUpEvent -= FKeyboardHandler_KeyUpEvent;
                }
            }

            private void FKeyboardHandler_KeyDownEvent(object sender, VKeyEventArgs e)
            {
                FCtrlPressed = e.CtrlKey;
            }

            private void FKeyboardHandler_KeyUpEvent(object sender, VKeyEventArgs e)
            {
                FCtrlPressed = e.CtrlKey;
            }

            public override IMouseEventHandler MouseDown(VMouseEventArgs arg)
            {
                // Check if we hit one of our direct editors
                var editor = ViewHelpers.GetEditorHandler(Instance, arg);
                if (editor != null)
                {
                    return editor.MouseDown(arg);
                }

                // If event has already been handled de-register us
                if (arg.Handled == true)
                {
                    UnsubscribeKeyboardHandler();
                    return null;
                }

                if (arg.Button == MouseButtons.Left)
                {
                    // The first hit in the pick path that is not a PatchView must be a PinView for
                    // this branch to run.
                    if (Instance.GetPickPath<IPatchCastView>(arg.Location, PickyReason.Any).Where(ev => !(ev is PatchView)).FirstOrDefault() is PinView pinView)
                    {
                        // Ctrl toggles the pin in the selection; without Ctrl the selection is
                        // replaced by this pin.
                        if (FCtrlPressed)
                        {
                            Instance.CanvasView.ToggleSelection(arg, pinView);
                        }
                        else
                        {
                            Instance.CanvasView.ClearSelection();
                            Instance.CanvasView.AddToSelection(pinView);
                        }

                        // Pins can be dragged only when the patch does not sort its pins by X.
                        if (!pinView.Pin.ParentPatch.SortPinsByX)
                        {
                            return new PinViewMouseHandler(Instance.CanvasView, arg, pinView);
                        }
                    }
                    else
                    {
                        // A left click in the signature that hits no pin removes all of its pins
                        // from the selection.
                        Instance.CanvasView.RemoveFromSelection(Instance.PinViews);
                    }

                    Instance.CanvasView.RequestUpdateSceneAndDraw();
                }

                return this;
            }

            public override IMouseEventHandler MouseUp(VMouseEventArgs arg)
            {
                ViewHelpers.HideCanvasInspektor(Instance, arg);

                var hits = ViewHelpers.StandardGetPicks(Instance, arg.Location, PickyReason.Hover);

                if (arg.Button == MouseButtons.Left)
                {
                    CheckSignatureToggles(hits, arg);
                }
                else if (arg.MiddleButtonPressed())
                {
                    var dataHubView = hits.OfType<DataHubView>().FirstOrDefault();
                    if (dataHubView != null)
                    {
                        Instance.CanvasView.ShowInspektor(dataHubView);
                    }
                }

                return this;
            }

            public void CheckSignatureToggles(IEnumerable<View> pickedViews, VMouseEventArgs arg)
            {
                SignatureView evv = pickedViews.OfType<SignatureView>().FirstOrDefault();

                // The pick rectangle is centered on the world location. The result is a nullable
                // bool that is null when no signature view was picked, hence the comparison with
                // true.
                var result = evv?.IntersectsWithOpener(arg.WorldLocation.GetRectangleForCenterAndSize(CGeneralPickAreaForConnectablesAndLinks));
                if (result == true)
                {
                    // Flips whether the signature is shown and invalidates the patch explorer so
                    // it is laid out again.
                    evv.Showing = !evv.Showing;
                    Instance.CanvasView.FPatchExplorer.Invalidate(false);
                }
            }

            public override IMouseEventHandler ViewsEnteredOrLeft(IEnumerable<View> enteredViews, IEnumerable<View> hoveredViews, IEnumerable<View> leftViews, VMouseEventArgs arg)
            {

                // Entering the inspektor hands off to its handler, and this check comes before the
                // hover check. The keyboard subscription is not undone on this path.
                if (enteredViews.Any(v => v is InspektorView))
                {
                    return new InspektorMouseHandler(Instance.CanvasView.FInspektor, arg);
                }

                if (!hoveredViews.Contains(Instance))
                {
                    UnsubscribeKeyboardHandler();
                    return null;
                }

                return this;
            }
        }

        /// <summary>
        /// Handles the explorer view. A mouse down on an entry whose definition is not Create,
        /// Dispose or CreateDefault starts the process explorer handler. Entering a signature view
        /// hands off to the signature handler together with the keyboard handler.
        /// </summary>
        private class ExplorerMouseHandler : MouseEnterLeaveHandler
        {
            private ExplorerView Instance;
            private IKeyEventHandler FKeyEventHandler;

            public ExplorerMouseHandler(ExplorerView view, VMouseEventArgs initial, DefaultKeyEventHandler keyEventHandler)
            {
                Instance = view;
                FKeyEventHandler = keyEventHandler;
            }

            public override IMouseEventHandler MouseDown(VMouseEventArgs arg)
            {
                var editor = ViewHelpers.GetEditorHandler(Instance, arg);
                if (editor != null)
                {
                    return editor.MouseDown(arg);
                }

                var pickedEntry = Instance.GetPickPath<ExplorerEntryView>(arg.Location, PickyReason.Any).FirstOrDefault();
                if (pickedEntry != null)
                {
                    // Null when the entry's model is not a Fragment, in which case the mouse down
                    // stays with this handler.
                    var definition = (pickedEntry.Model as Fragment)?.Operation.PatchOfDefinition;
                    if (definition != null)
                    {
                        var name = definition.Name;
                        if (name != "Create" && name != "Dispose" && name != "CreateDefault")
                        {
                            return new ProcessExplorerMouseHandler(Instance.CanvasView, arg, pickedEntry);
                        }
                    }
                }

                return this;
            }

            public override IMouseEventHandler MouseUp(VMouseEventArgs arg)
            {
                ViewHelpers.HideCanvasInspektor(Instance, arg);
                return this;
            }

            public override IMouseEventHandler ViewsEnteredOrLeft(IEnumerable<View> enteredViews, IEnumerable<View> hoveredViews, IEnumerable<View> leftViews, VMouseEventArgs arg)
            {
                if (enteredViews.Any(v => v is SignatureView))
                {
                    // The keyboard handler is passed on so the signature handler can follow the
                    // Ctrl key.
                    return new SignatureMouseHandler(enteredViews.OfType<SignatureView>().FirstOrDefault(), arg, FKeyEventHandler);
                }

                if (!hoveredViews.Contains(Instance))
                {
                    return null; //do not handle any other mouse events
                }

                return this;
            }
        }

    }
}
