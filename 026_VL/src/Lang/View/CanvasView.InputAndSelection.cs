/*
 * Connects the canvas view to its model, its input devices and its selection. Model changes go
 * through SyncViewAndModel, which rebuilds the scene and writes each view's settings back into the
 * returned solution. Mouse events are forwarded to DefaultHandler, each tagged with a rough list
 * of nearby views from QuickPick. Draw and scene updates are coalesced by posting to the
 * SynchronizationContext and are skipped once the view is disposed. Selection lives in two
 * collections, one for links and one for everything else; a selection change rebuilds the context
 * menu and publishes the selection through CurrentSelection and Selection_ForUI.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.HDE.PatchEditor;
using VL.HDE.PatchEditor.Editors;
using VL.Lang.Symbols;
using VL.Lib.Collections;
using VL.Model;
using VL.Skia;
using VL.UI.Forms;
using VL.Core;

namespace VL.Lang.View
{
    partial class CanvasView : CompoundView, ISelectionProvider
    {
        /// <summary>
        /// Writes an edited category back into the model, based on the canvas type, then syncs the
        /// view with the result. When addToHistory is false the view is still synced, but the new
        /// solution is not made current.
        /// </summary>
        void HandleCategoryLabelChanged(Symbols.Category newCategory, bool addToHistory)
        {
            // If the canvas type matches none of the cases, this stays null and nothing is synced.
            VL.Model.Solution propagatedSolution = null;
            if (Canvas?.CanvasType is { } ct)
            {
                // A patch or process canvas takes the category from its parent definition when it
                // has one; otherwise the canvas is renamed to the category's string form.
                if (ct == CanvasType.Patch || ct == CanvasType.Process)
                {
                    if (Canvas.ParentDefinition != null)
                    {
                        // Update the category from the first defined node
                        propagatedSolution = Canvas.ParentDefinition.WithCategory(newCategory).Solution;
                    }
                    else
                    {
                        // Rename the defined type?
                        propagatedSolution = Canvas.WithName(newCategory.ToString()).Solution;
                    }
                }
                else if (ct == CanvasType.Definition)
                {
                    propagatedSolution = Canvas.WithCategory(newCategory).Solution;
                }
            }

            // Canvas types other than patch, process or definition end up here, and nothing
            // changes.
            if (propagatedSolution == null)
                return;

            // Store the settings to model/add renamed partials
            propagatedSolution = CanvasView.SyncViewAndModel(propagatedSolution);
            if (addToHistory)
            {
                // Change the canvas solution
                propagatedSolution.MakeCurrent();
            }
        }

        /// <summary>
        /// A second call returns at the IsDisposed check, so the unsubscribes and disposals below
        /// run once only.
        /// </summary>
        public override void Dispose()
        {
            if (FCompositeDisposable.IsDisposed)
                return;

            // Deactivation runs first, while the subscriptions and editor objects it may use are
            // still alive.
            OnDeActivated();
            
            // Clear up subscriptions
            LatestMessagesSubscription.Dispose();
            FCompositeDisposable.Dispose();
            FSubscriptions.Dispose();

            // PatchTracer static
            VL.Lang.Platforms.PatchTracer.InstanceGotPushed -= PatchTracer_InstanceGotPushed;

            // RuntimeHost events
            var runtimeHost = Session.UserRuntime;
            if (runtimeHost != null)
            {
                runtimeHost.ModeChanged -= RuntimeHost_ModeChanged;
                runtimeHost.OnException -= RuntimeHost_OnException;
            }

            // Remove this canvas as tracking target
            Session.StopTracking(Canvas);

            if (EditorControl != null)
            {
                EditorControl.LostFocus -= FEditorControl_LostFocusOrDeactivated;

                var parentForm = EditorControl.ParentForm;
                if (parentForm != null)
                {
                    parentForm.LostFocus -= FEditorControl_LostFocusOrDeactivated;
                    parentForm.Deactivate -= FEditorControl_LostFocusOrDeactivated;
                }
            }

            ContextMenu.Dispose();
            CanvasEditor.MouseDown -= HandleMouseDown;
            CanvasEditor.MouseMove -= HandleMouseMove;
            CanvasEditor.MouseUp -= HandleMouseUp;
            CanvasEditor.MouseWheel -= HandleMouseWheel;
            CanvasEditor.MouseHWheel -= HandleMouseHWheel;
            FPatchTypeButton.Dispose();
            FNameAndCategory?.Dispose();
            ToolTipHandler.Dispose();
            foreach (var n in ModelToViewMap.Values)
                n.Dispose();

            // The base view is disposed before the patch explorer, and the canvas is removed from
            // the ViewForId registry last, keyed by its identity cast to uint.
            base.Dispose();

            FPatchExplorer.Dispose();
            ViewForId.Remove((uint)Canvas.Identity);
        }

        /// <summary>
        /// Called, when the canvas Model changed and we want to update all views etc.
        /// </summary>
        internal VL.Model.Solution SyncViewAndModel(VL.Model.Solution solution, bool doLayout = true, bool withLocalSymbols = true)
        {
            // If the temporary compilation throws, the exception is reported and syncing continues
            // with the solution that was passed in.
            try
            {
                if (withLocalSymbols)
                {
                    // Add local symbols and the like
                    solution = solution.WithTempCompilation();
                }
            }
            catch (Exception e)
            {
                Session.ReportException(System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e));
            }

            // The layout flag holds the caller's choice while the scene is rebuilt; it is set back
            // to true only on the path where the solution holds no counterpart of this canvas.
            DoLayoutRegions = doLayout;

            if (solution.GetNewElement(Canvas) is Canvas newCanvas)
            {
                // do NOT make current here!
                // this would create other instances of nested patches and possibly infinitize type checking.
                newCanvas = newCanvas.PutIntoDebugMode();
                // Model is assigned twice. The first assignment lets UpdateScene build views for
                // the new canvas, so FetchView can find them when settings are stored below.
                Model = newCanvas;
                UpdateScene();

                // Inside one batch update, each descendant is visited bottom-up and replaced by
                // what its view's StoreSettings returns; elements without a view stay unchanged.
                // The canvas's own settings are stored last.
                this.Model = StoreSettings(newCanvas.BatchUpdate(c => c.UpdateDescendentsBottomUp(e =>
                {
                    var v = FetchView(e);
                    if (v is not null)
                        return v.StoreSettings(e);
                    return e;
                })));
                // The solution returned here already carries the stored view settings, so callers
                // should continue with it and not with the one they passed in.
                return this.Model.Solution;
            }

            DoLayoutRegions = true;
            return solution;
        }
        
        /// <summary>
        /// Returns null when no view is registered for the element's identity.
        /// </summary>
        ModelView FetchView(VL.Model.Element e)
        {
            ModelView result = null;
            ModelToViewMap.TryGetValue(e.Identity, out result);
            return result;
        }

        /// <summary>
        /// Used for losing focus and for the form being deactivated, so tooltips and half-typed key
        /// state don't stay behind.
        /// </summary>
        private void FEditorControl_LostFocusOrDeactivated(object sender, EventArgs e)
        {
            ToolTipHandler.Hide();
            KeyEventHandler.Reset();
        }

        /// <summary>
        /// World-to-view conversion inverts the camera. Views drawn in view space use the overlay
        /// camera, and ordinary scene elements use the main camera.
        /// </summary>
        public PointF ToWorldSpace(PointF viewPoint, bool inOverlay = false) => (inOverlay ? CanvasEditor.OverlayCamera.Inverse() : CanvasEditor.Camera.Inverse()).TransformPoint(viewPoint);
        public RectangleF ToWorldSpace(RectangleF viewRect, bool inOverlay = false) => (inOverlay ? CanvasEditor.OverlayCamera.Inverse() : CanvasEditor.Camera.Inverse()).TransformRectangle(viewRect);

        public PointF ToViewSpace(PointF worldPoint, bool inOverlay = false) => (inOverlay ? CanvasEditor.OverlayCamera : CanvasEditor.Camera).TransformPoint(worldPoint);
        public RectangleF ToViewSpace(RectangleF worldRect, bool inOverlay = false) => (inOverlay ? CanvasEditor.OverlayCamera : CanvasEditor.Camera).TransformRectangle(worldRect);

        /// <summary>
        /// The point is rounded to integers, scaled from logical to device units, then turned into
        /// screen coordinates of the graph editor.
        /// </summary>
        public Point ToScreenSpace(PointF point) => GraphEditor.PointToScreen(EditorControl.LogicalToDeviceUnits(point.ToPoint()));

        /// <summary>
        /// Falls back to the empty scope while no model is set.
        /// </summary>
        public Scope Scope => Model?.GetScope() ?? Scope.Empty;

        /// <summary>
        /// A new context is built on each access from the global app host and the document's unique
        /// id.
        /// </summary>
        public NodeContext NodeContext => NodeContext.Create(AppHost.Global, Model.Document.GetUniqueId());

        /// <summary>
        /// Requests a screen redraw.
        /// </summary>
        public void RequestDraw()
        {
            // Calls made before the posted callback runs merge into one draw.
            if (FDrawRequested)
                return;
            FDrawRequested = true;

            SynchronizationContext.Post(_ =>
            {
                // The flag is cleared before drawing, so a request made during Draw posts another
                // pass.
                FDrawRequested = false;
                if (!FDisposed)
                    CanvasEditor.Draw(true);
            }, null);
        }

        public void RequestUpdateSceneAndDraw(bool force = false)
        {
            // A forced request is OR-ed in, so one forced call among several merged ones makes the
            // single posted draw forced.
            FForceUpdateScene |= force;
            if (FUpdateSceneRequested)
                return;
            FUpdateSceneRequested = true;

            SynchronizationContext.Post(_ =>
            {
                FUpdateSceneRequested = false;
                if (!FDisposed)
                {
                    UpdateScene();
                    CanvasEditor.Draw(FForceUpdateScene);
                }
                // Reset even when the view was disposed in the meantime, so the next request
                // starts unforced.
                FForceUpdateScene = false;
            }, null);
        }

        /// <summary>
        /// Runs at once on the calling thread, with no merging, and forces the draw by default.
        /// </summary>
        public void RequestUpdateSceneAndDrawBlocking(bool force = true)
        {
            UpdateScene();
            CanvasEditor.Draw(force);
        }

        protected override void DoUpdateStyle()
        {
            // The node style key is ".node", or ".node.error" when the model has errors.
            var catalog = new System.Text.StringBuilder(".node");
            if (Model.HasErrors())
                catalog.Append(".error");
            
            var nodeStyle = Styles.Instance.Catalog(catalog.ToString());
            FPatchTypeButton.Style = nodeStyle;
            Styles.Instance.Catalog(".large-font.explorer-font");
            FPatchTypeButton.FontStyle = Styles.Instance.Catalog(".font.region-font");

            if (FInputIndicator != null) FInputIndicator.Style = Styles.Instance.Catalog(".indicator.connector");
            if (FOutputIndicator != null) FOutputIndicator.Style = Styles.Instance.Catalog(".indicator.connector");
            FCrossHair.Style = Styles.Instance.Catalog(".guide");
            FCursor.Style = Styles.Instance.Catalog(".cursor");
            // The background is set here only when the parent patch is not a type definition. With
            // lines and gaps shown, the clear fill is a solid color from the ".lines" style;
            // otherwise the definition background pattern is used.
            if (!ParentPatchIsTypeDef)
            {
                if (VL.UI.Core.SettingsManager.Settings.ShowLinesAndGaps.Value)
                {
                    CanvasEditor.ClearPattern = null;
                    CanvasEditor.ClearPatternColor = Styles.Instance.Catalog(".lines").Fill.Color.ToDrawingColor();
                    CanvasEditor.ClearFill = true;
                }
                else
                {
                    CanvasEditor.ClearPattern = Icons.GetPattern("DefinitionBG");
                    CanvasEditor.ClearPatternColor = VL.UI.Core.Viewer.CommonStyles.Instance.PatchDefinition.Fill.Color.ToDrawingColor();
                    CanvasEditor.ClearFill = false;
                }
            }

            // A pressed help flag toggle uses ".helppriority-high", a released one
            // ".helppriority-high-stroke".
            var state = FHelpFlagToggle.State ? "high" : "high-stroke";
            FHelpFlagToggle.Style = Styles.Instance.Catalog(".helppriority-" + state);
        }

        /// <summary>
        /// The assigned value is not read. Setting it re-reads the editor's patch color and
        /// invalidates the style.
        /// </summary>
        public RunMode Mode { set { CanvasEditor.Color = EditorControl.PatchColor; InvalidateStyle(false); } }

        /// <summary>
        /// Lays out the header left to right from (10, 10) with 4-unit gaps. With a 20-wide type
        /// button, the name and category label starts at x = 34 and the help toggle follows that
        /// label. The patch explorer goes one button height plus 10 below the header.
        /// </summary>
        protected override void DoUpdateShapeAndStructure()
        {
            float padh = 10;
            float x = 10;
            float y = 10;
            float pad = 4f;

            FPatchTypeButton.Position = new PointF(x, y);
            x += FPatchTypeButton.Width + pad;

            if (FNameAndCategory != null)
            {
                FNameAndCategory.ShowName = ParentPatchIsTypeDef || Canvas.CanvasType != CanvasType.Definition;
                FNameAndCategory.Position = new PointF(x, y);
                x += FNameAndCategory.Width + pad;
            }

            if (FWarningBanner != null)
            {
                // The warning banner is centered on the editor width, converted to logical units,
                // and sits one quad height below the type button's top.
                FWarningBanner.Position = new PointF(GraphEditor.DeviceToLogicalUnits(GraphEditor.Width) / 2 - FWarningBanner.Width / 2.0f, FPatchTypeButton.Position.Y + VL.Core.Viewer.VC.QuadHeight);
            }

            FHelpFlagToggle.Visible = FHasHelpFlags;
            FHelpFlagToggle.Position = new PointF(x, y);
            y += FPatchTypeButton.Height + padh;

            FPatchExplorer.Body.Position = new PointF(10f, y);
        }

        /// <summary>
        /// The last press is kept in static fields, so the comparison is shared by every canvas
        /// view. A press with the same button, within VC.DoubleClickTime milliseconds and within
        /// the squared pixel distance of the last press, is marked as two clicks.
        /// </summary>
        static void DoubleCheckForDoubleClick(ref VMouseEventArgs down)
        {
            DateTime currentDownTime = DateTime.Now;
            if (down.Button == FFirstMouseButton &&
               (currentDownTime - FLastDownTime).TotalMilliseconds < VC.DoubleClickTime &&
               (FFirstDownLocation.GetSquaredDistanceTo(down.Location) <= VC.DoubleClickSquaredDistancePixel))
            {
                down.Clicks = 2;
            }

            // Each press becomes the new reference, so in a third quick press the double-click
            // check compares it with the second press, not the first.
            FLastDownTime = currentDownTime;
            FFirstDownLocation = down.Location;
            FFirstMouseButton = down.Button;
        }

        private void HandleMouseDown(object sender, VMouseEventArgs e)
        {
            DoubleCheckForDoubleClick(ref e);

            // Any button except the two extra side buttons stops an animated pan that is still
            // running.
            if (e.Button != VL.Lib.IO.MouseButtons.XButton1 && e.Button != VL.Lib.IO.MouseButtons.XButton2)
            {
                FPanTimer.Stop();
            }

            // The tag carries the rough candidate views, so handlers can hit-test against that
            // list instead of every view.
            e.Tag = QuickPick(e.Location);

            DefaultHandler.MouseDown(e);

            // A press outside the bubble closes it; a press inside leaves it open until mouse up.
            if (FBubble?.IntersectsWith(e, PickyReason.Any) == false)
                ClearBubble();
        }

        private void ClearBubble()
        {
            if (FBubble != null)
            {
                FBubble.Dispose();
                FBubble = null;
            }
        }

        private void HandleMouseMove(object sender, VMouseEventArgs e)
        {
            // Moves are throttled. Any move arriving sooner than FMaxInterval after the last
            // handled move is dropped, not queued.
            var now = FMouseMoveStopWatch.Elapsed;
            if ((now - FLastMouseMoveTime) >= FMaxInterval)
            {
                e.Tag = QuickPick(e.Location);

                DefaultHandler.MouseMove(e);

                FLastMouseMoveTime = now;
            }
        }

        private void HandleMouseUp(object sender, VMouseEventArgs e)
        {
            e.Tag = QuickPick(e.Location);

            DefaultHandler.MouseUp(e);

            ClearBubble();
        }

        /// <summary>
        /// A view is a candidate when the pointer lies within its bounds grown by 50 units on every
        /// side. Views drawn in view space are tested against the overlay-camera position.
        /// </summary>
        IReadOnlyList<View> QuickPick(PointF viewPosition)
        {
            // Roughly narrow down the views there may be picked
            var worldPosition = ToWorldSpace(viewPosition);
            var worldPositionInOverlay = ToWorldSpace(viewPosition, inOverlay: true);

            var found = new List<View>();
            foreach (var v in Views)
            {
                var r = v.Bounds;
                r.Inflate(50, 50);
                // Atypically the link is not inside the bounds of the view
                if (r.Contains(v.IsInViewSpace ? worldPositionInOverlay : worldPosition))
                {
                    found.Add(v);
                    // A node's help flag highlight is added right after its owner, so it can be
                    // picked whenever the node is near.
                    if ((v as NodeOrRegionView)?.HelpFlagHighlight is { } helpHighlight)
                        found.Add(helpHighlight);
                }
            }
            return found;
        }

        private void HandleMouseWheel(object sender, VMouseEventArgs e)
        {
            if (EditorControl.AcceptInput() && !e.ShiftKey)
            {
                // The checks run in order. Enum editors, and multi-component editors with more
                // components than editors, get the wheel first. Next, Ctrl scrolls a visible
                // tooltip. Only after that does the wheel zoom or pan.
                var enumEditor = this.GetPickPath<IEnumEditor>(e.Location, PickyReason.Any).FirstOrDefault();
                var multiEditor = this.GetPickPath<IMulticomponentEditor>(e.Location, PickyReason.Any).FirstOrDefault();
                if (enumEditor != null || (multiEditor != null && multiEditor.ComponentCount > multiEditor.Editors.Count()))
                {
                    DefaultHandler.MouseWheel(e);
                }
                else if (Tooltip != null && Tooltip.Visible && e.CtrlKey)
                {
                    ToolTipHandler.MouseWheel(e);
                }
                else if (VL.UI.Core.SettingsManager.Settings.MouseWheelZooms.Value)
                {
                    // A delta of 120 gives a zoom factor of 1.1, and -120 gives 0.9, anchored at
                    // the mouse location.
                    if (e.AltKey)
                        Pan(new PointF(0, e.WheelDelta));
                    else
                        Zoom(1.0f + e.WheelDelta / 120 / 10f, e.Location);
                }
                else
                {
                    if (e.CtrlKey)
                        Zoom(1.0f + e.WheelDelta / 120 / 10f, e.Location);
                    else
                        Pan(new PointF(0, e.WheelDelta));
                }
            }
        }

        private void HandleMouseHWheel(object sender, VMouseEventArgs e)
        {
            if (EditorControl.AcceptInput())
            {
                Pan(new PointF(e.WheelDelta, 0));
            }
        }

        /// <summary>
        /// Logs which mouse handler is active, under the given prefix; unknown handlers are logged
        /// by their ToString.
        /// </summary>
        void DebugHandler(string prefix)
        {
            if (DefaultHandler.MouseHandler.IsHandlerOfType<InspektorMouseHandler>())
            {
                AppHost.Global.DefaultLogger.LogDebug(prefix + ": Inspektor Handler");
            }
            else if (DefaultHandler.MouseHandler.IsHandlerOfType<SignatureMouseHandler>())
            {
                AppHost.Global.DefaultLogger.LogDebug(prefix + ": Signature Handler");
            }
            else if (DefaultHandler.MouseHandler.IsHandlerOfType<ExplorerMouseHandler>())
            {
                AppHost.Global.DefaultLogger.LogDebug(prefix + ": Explorer Handler");
            }
            else if (DefaultHandler.MouseHandler.IsHandlerOfType<ToolTipMouseHandler>())
            {
                AppHost.Global.DefaultLogger.LogDebug(prefix + ": Tooltip Handler");
            }
            else if (DefaultHandler.IsIdle)
            {
                AppHost.Global.DefaultLogger.LogDebug(prefix + ": Idle Handler");
            }
            else
            {
                AppHost.Global.DefaultLogger.LogDebug(prefix + ": " + DefaultHandler.MouseHandler.ToString());
            }
        }


        public void Zoom(float factor, PointF location)
        {
            CanvasEditor.ZoomCamera(factor, location);
            CanvasEditor.Draw(false);
        }

        void Pan(PointF location)
        {
            CanvasEditor.PanCamera(location);
            CanvasEditor.Draw(false);
        }

        /// <summary>
        /// Elements with no visual representation in this canvas are ignored. Otherwise focus is
        /// set, published, and the camera pans toward the element's position.
        /// </summary>
        public void PanToElement(VL.Model.Element element)
        {
            if (!element.HasVisualRepresentationIn(Canvas))
                return;

            FocusedElement = element;
            if (element != null)
                focusedElementChanged.OnNext(element);

            // A pin with a default position stands in for its parent node's position.
            Func<DataHub, Point2> pinPos = dh => dh.Position == default ? dh.ParentNode.Position : dh.Position;

            var pos = new Point2(0, 0); // What if simple "core" nodes or outside of the range of canvases like Fix.Colors?
            if (element is VL.Model.Node)
                pos = (element as VL.Model.Node).Bounds.Position;
            else if (element is VL.Model.Canvas)
                pos = (element as VL.Model.Canvas).Position;
            else if (element is DataHub)
                pos = pinPos(element as DataHub);
            else if (element is Link)
            {
                var l = element as Link;
                int x = 0;
                int y = 0;
                foreach (var dh in l.DataHubs)
                {
                    var con = pinPos(dh);
                    x += con.X;
                    y += con.Y;
                }
                // A link is placed at the integer average of its pins: pins at (100, 50) and (200,
                // 150) give (150, 100).
                pos = new Point2(x / l.DataHubs.Length, y / l.DataHubs.Length);
            }

            // If a world-space view exists, its current bounds win over the model position.
            if (ModelToViewMap.TryGetValue(element, out ModelView view))
            {
                // Get the actual location, currently also triggered by mouse clicks and we don't want to jerk around then
                if (!view.IsInViewSpace)
                    pos = (Point2)view.Bounds.Location;
            }

            // A position of exactly (0, 0) is treated as unknown, and no pan happens.
            if (!pos.Equals((Point2)Point.Empty))
                PanTo((PointF)pos, GraphEditor.Width / 3, GraphEditor.Height / 3, true);
        }

        public IObservable<VL.Model.Element> FocusedElementChanged => focusedElementChanged;

        /// <param name="target">in world space but relative to the Canvas</param>
        public void PanTo(PointF target, int offsetX, int offsetY, bool animate)
        {
            Tooltip?.Hide();

            // The target is scaled by the zoom factor, truncated to integers, then shifted by the
            // offset. At zoom 2, target (100, 50) with offset (300, 200) gives (-100, -100).
            FPanTarget = ((PointF)new Point2((int)(CanvasEditor.ZoomFactor * target.X), (int)(CanvasEditor.ZoomFactor * target.Y))).Minus(new PointF(offsetX, offsetY));

            var panning = CanvasEditor.Camera;
            // The animation starts from the camera's current pan, read from matrix elements 4 and
            // 5 and negated.
            FCurrentPanPos = new PointF(-panning.Elements[4], -panning.Elements[5]);

            if (animate)
                FPanTimer.Start();
            else
                CanvasEditor.PanTo(FPanTarget);
        }

        public void ResetZoom()
        {
            CanvasEditor.ZoomTo(1, new PointF(0, 0));
        }

        /// <summary>
        /// Each tick moves a third of the remaining distance; a step smaller than 5 on an axis
        /// becomes 0. Remaining 300 moves 100, then about 67, and so on. The timer stops once both
        /// steps are 0, which happens within 15 units of the target.
        /// </summary>
        void FPanTimer_Tick(object sender, EventArgs e)
        {
            var deltaX = (FPanTarget.X - FCurrentPanPos.X) / 3;
            var deltaY = (FPanTarget.Y - FCurrentPanPos.Y) / 3;

            deltaX = Math.Abs(deltaX) >= 5 ? deltaX : 0;
            deltaY = Math.Abs(deltaY) >= 5 ? deltaY : 0;

            FCurrentPanPos = FCurrentPanPos.Plus(new PointF(deltaX, deltaY));

            CanvasEditor.PanTo(FCurrentPanPos);

            if (deltaX == 0 && deltaY == 0)
                FPanTimer.Stop();
        }

        public InspektorView Inspektor { get; private set; }
        public PadView InspectedPad { get; private set; }

        /// <summary>
        /// Only one inspektor exists at a time; while one is shown, further calls do nothing. It
        /// opens for pins and for nodes that are applications or definitions.
        /// </summary>
        public void ShowInspektor(ElementView elementView)
        {
            if (Inspektor != null)
                return;

            bool showInspektor = false;

            var pv = elementView as PadView;
            if (pv != null)
                InspectedPad = pv;

            if (elementView.Model is DataHub)
            {
                showInspektor = true;
            }
            else if (elementView.Model is VL.Model.Node n)
            {
                if (n.IsAnyApplication || n.IsAnyDefinition)
                {
                    showInspektor = true;
                }
            }

            if (showInspektor)
            {
                elementView.Body.MoveToFront();
                Inspektor = new InspektorView(this.CanvasView, this, elementView);
                Inspektor.Invalidate(false);

                // The inspected pad's value editor switches to configure mode while the inspektor
                // is open; HideInspektor switches it back.
                if (InspectedPad?.Editor is { } valueEditor)
                    valueEditor.Configure = true;

                RequestUpdateSceneAndDraw();
            }
        }

        public void HideInspektor()
        {
            if (Inspektor != null)
            {
                if (InspectedPad?.Editor is { } valueEditor)
                    valueEditor.Configure = false;

                InspectedPad = null;
                Inspektor.Dispose();
                Inspektor = null;
            }
        }

        public void ShowAttributeInspektor(VL.Model.Element element)
        {
            // The dialog is modal and is disposed when it closes.
            using (var dialog = new VL.UI.Forms.Attributes.AttributeInspektor(element, Canvas))
            {
                dialog.ShowDialog();
            }
        }

        public IEnumerable<ElementView> SelectedNodes => FSelectedNodes;

        public IEnumerable<LinkView> SelectedLinks => FSelectedLinks;

        public IEnumerable<ElementView> AllSelectedViews => SelectedNodes.Concat(SelectedLinks);
        /// <summary>
        /// Starts as an empty list and receives each new selection from SendSelectionNotification.
        /// </summary>
        public BehaviorSubject<IReadOnlyList<object>> CurrentSelection { get; } = new BehaviorSubject<IReadOnlyList<object>>(new List<object>());

        public void ClearSelection()
        {
            ClearSelectedNodes();
            ClearSelectedLinks();
        }

        public void ClearSelectedNodes()
        {
            // Views are unflagged before the collection is cleared, so no view stays marked as
            // selected.
            SelectedNodes.ForEach(node => node.Selected = false);
            FSelectedNodes.Clear();
        }

        public void ClearSelectedLinks()
        {
            SelectedLinks.ForEach(link => link.Selected = false);
            FSelectedLinks.Clear();
        }

        public void AddToSelection(IEnumerable<ElementView> views)
        {
            foreach (var v in views)
                AddToSelection(v);
        }

        /// <summary>
        /// Views that are not selectable are ignored. Links go into the link collection. Pins and
        /// all other element views go into the node collection, except patch views, which are never
        /// selected.
        /// </summary>
        public void AddToSelection(ElementView view)
        {
            if (!view.Selectable)
                return;

            var link = view as LinkView;
            if (link != null)
            {
                link.Selected = true;
                FSelectedLinks.Add(link);
            }
            else if (view is PinView)
            {
                view.Selected = true;
                FSelectedNodes.Add(view);
            }
            else if (view is PatchView)
            {
                // don't allow to selected patch views, they exist just for rough culling, not for editing
            }
            else
            {
                view.Selected = true;
                FSelectedNodes.Add(view);
            }
        }

        /// <summary>
        /// Throws when the element has no view, so the view must be synced with the model before
        /// this is called.
        /// </summary>
        void Select(Element elementToSelect)
        {
            if (ModelToViewMap.TryGetValue(elementToSelect, out ModelView nv))
                AddToSelection((ElementView)nv);
            else
                throw new Exception("View not found, need to sync model with view first?");
        }

        public void RemoveFromSelection(IEnumerable<ElementView> views)
        {
            foreach (var v in views)
                RemoveFromSelection(v);
        }

        /// <summary>
        /// Any view that is not a link is removed from the node collection, which covers pins as
        /// well.
        /// </summary>
        public void RemoveFromSelection(ElementView view)
        {
            var link = view as LinkView;
            if (link != null)
            {
                link.Selected = false;
                FSelectedLinks.Remove(link);
            }
            else if (view is ElementView v)
            {
                v.Selected = false;
                FSelectedNodes.Remove(v);
            }
        }

        public RectangleF Marquee { get; set; }

        public void FireSelectionChanged()
        {
            // The marquee covers the selected nodes only; selected links don't widen it.
            Marquee = SelectedNodes.Select(n => n.Bounds).GetBounds();

            FireSelectionChanged(null);
        }

        internal void SendSelectionNotification(SelectionNotificationType type)
        {
            // Two streams are fed. CurrentSelection gets the selected views themselves, and
            // Selection_ForUI gets a notification carrying their live elements and this canvas.
            var msg = new SelectionNotification(type, AllSelectedViews.SelectMany(x => GetLiveElements(x)).ToSpread<object>(), Canvas);
            CurrentSelection.OnNext(AllSelectedViews.ToSpread());
            Selection_ForUI.OnNext(msg);
        }

        /// <summary>
        /// The context menu is rebuilt first, so it matches the selection when listeners of the
        /// notification react.
        /// </summary>
        public void FireSelectionChanged(bool? moveUp)
        {
            UpdateContextMenu(moveUp);
            SendSelectionNotification(SelectionNotificationType.SelectionChanged);
            RequestUpdateSceneAndDraw();
        }

        private void UpdateContextMenu(bool? moveUp)
        {
            // The menu provider captures the current marquee and selection, so it must be rebuilt
            // after each change.
            ContextMenu.Provider = new SelectionMenuProvider(this, Marquee, AllSelectedViews, moveUp);
        }
    }
}
