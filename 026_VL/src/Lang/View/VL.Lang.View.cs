/*
 * Builds and drives the editor view for one canvas. The constructor sets up a Skia graph editor
 * with its overlay controls (patch explorer toggle, help flag, name and category label, read-only
 * banner), direction indicators, cursor, crosshair, grid, and mouse and drag handlers, and
 * subscribes to session, runtime and settings events. Activation starts a background symbol check
 * that moves to the main thread, stores the highest compile-time severity on each model view, then
 * tints and redraws. Runtime messages and run-mode changes are posted to the
 * SynchronizationContext, which updates per-view runtime severity and execution coloring.
 * Execution coloring walks patch symbols recursively in execution order, passing an execution
 * state from symbol to symbol. Renaming builds a new solution, syncs it with the view and makes it
 * current only when it should enter history.
 */
#nullable enable

using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.Diagnostics;
using VL.Core.Import;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.Core.View;
using VL.Lang.PublicAPI;
using VL.Lang.Symbols;
using VL.Lib.Basics.Resources;
using VL.Lib.Collections;
using VL.Model;
using VL.Skia;
using WeifenLuo.WinFormsUI.Docking;
using VL.GraphicalEditor.Skia;
using VL.UI.Forms;
using Message = VL.Lang.Message;
using VL.HDE.PatchEditor;
using VL.HDE.PatchEditor.Editors;
using VL.Lang.Platforms;
using VL.UI.Core;

#pragma warning disable CS1591
#pragma warning disable 0067

namespace VL.Lang.View
{
    internal partial class CanvasView : CompoundView, ISelectionProvider
    {
        /// <summary>
        /// The view registers itself in ViewForId under the canvas identity and announces a
        /// StartingUp selection before Model is assigned further down. Model is assigned only after
        /// the overlay controls and context menu exist.
        /// </summary>
        public CanvasView(VLSession session, EditorControl editorControl, VL.HDE.PatchEditor.CanvasWindow canvasWindow, Canvas canvas) 
            : base(null, null)
        {
            Session = session;
            CanvasWindow = canvasWindow;

            // The StartingUp notification carries an empty spread and the canvas itself as its
            // source.
            Selection_ForUI.OnNext(new SelectionNotification(SelectionNotificationType.StartingUp, Lib.Collections.Spread<object>.Empty, canvas));

            ViewForId[(uint)canvas.Identity] = this;
            FPatchHandle = canvas.SelectHandle();
            // A BehaviorSubject replays its latest value, so anyone who subscribes to
            // PatchHandleStream at once receives the starting handle.
            PatchHandleStream = new BehaviorSubject<PatchHandle>(FPatchHandle);

            // Only the death of the entry point that matches the handle's object identity detaches
            // the view. The node path is kept, so PatchTracer_InstanceGotPushed can later refine
            // the handle onto a new instance.
            FSubscriptions.Add(session.EntryPointDied.Subscribe(identity =>
            {
                if (identity == PatchHandle.ObjectIdentity)
                {
                    DetachFromInstanceButKeepNodePath();
                }
            }));

            // Stopping everything detaches without checking identity, but it also keeps the node
            // path.
            FSubscriptions.Add(session.EverythingStopped.Subscribe(_ =>
            {
                DetachFromInstanceButKeepNodePath();
            }));

            EditorControl = editorControl;

            var canvasEditor = new VL.GraphicalEditor.Skia.GraphEditor(session.LoggerFactory, null);
            canvasEditor.RenderContextProvider = session.GetRenderContextProvider();
            canvasEditor.Dock = DockStyle.Fill;
            canvasEditor.BackColor = editorControl.PatchColor;
            GraphEditor = canvasEditor;

            FPatchTypeButton = new VL.HDE.PatchEditor.Editors.StringButton(CanvasView, CanvasView, "");
            FPatchTypeButton.Clicked += FTypeButton_Clicked;
            FPatchTypeButton.LabelPosition = Anchor.TopLeft;
            FPatchTypeButton.ManualSize = new SizeF(VC.QuadHeight, VC.QuadHeight);
            // The tooltip is a lambda, so it is evaluated each time it is shown. Errors take
            // precedence over the toggle state.
            FPatchTypeButton.Tooltip = () => this.Model.HasErrors() ? Tooltips.PatchExplorerError : (FPatchTypeButton.State ? Tooltips.PatchExplorerToggleIsOn : Tooltips.PatchExplorerToggleIsOff);

            canvasEditor.OverlayRoot.Add(FPatchTypeButton.Body);

            // The label is skipped only when the canvas's grandparent is its parent definition and
            // that definition is an app. When ParentDefinition is null, the `is not true` test
            // holds, so the label is created with the DocumentName purpose.
            if (canvas.Parent?.Parent != canvas.ParentDefinition || canvas.ParentDefinition?.IsApp is not true)
            {
                FNameAndCategory = new NameAndCategoryView(
                    this,
                    this,
                    VC.QuadHeight,
                    VC.ExplorerHPadding,
                    VC.ExplorerVPadding,
                    canvas.ParentNode,
                    canvas.ParentDefinition != null ? UserInputPurpose.PatchName : UserInputPurpose.DocumentName);
                FNameAndCategory.NameChanged = HandleNameLabelChanged;
                FNameAndCategory.CategoryChanged = HandleCategoryLabelChanged;
                canvasEditor.OverlayRoot.Add(FNameAndCategory.Body);
            }

            FHelpFlagToggle = new VL.HDE.PatchEditor.Editors.StringButton(CanvasView, CanvasView, "");
            FHelpFlagToggle.Clicked += FHelpFlagToggle_Clicked;
            FHelpFlagToggle.ManualSize = new SizeF(VC.QuadHeight, VC.QuadHeight);
            FHelpFlagToggle.Tooltip = () => FHelpFlagToggle.State ? Tooltips.HelpFlagToggleIsOn : Tooltips.HelpFlagToggleIsOff;

            canvasEditor.OverlayRoot.Add(FHelpFlagToggle.Body);

            FPatchExplorer = new ExplorerView(this);
            CanvasEditor.OverlayRoot.Add(FPatchExplorer.Body);

            ContextMenu = new PatchContextMenu();
            canvasWindow.ContextMenu = ContextMenu;
            // The shared context menu starts with no target element.
            UpdateContextMenu(null);

            this.Model = canvas;
            // Losing focus on the control, losing focus on its form, and deactivating the form all
            // go to one handler. If the control has no parent form yet, only the control's own
            // LostFocus is hooked.
            if (EditorControl != null)
            {
                EditorControl.LostFocus += FEditorControl_LostFocusOrDeactivated;
                var f = EditorControl.ParentForm;
                if (f != null)
                {
                    f.LostFocus += FEditorControl_LostFocusOrDeactivated;
                    f.Deactivate += FEditorControl_LostFocusOrDeactivated;
                }
            }

            Session.EnsureTracked(Canvas);

            CanvasEditor.MouseDown += HandleMouseDown;
            CanvasEditor.MouseMove += HandleMouseMove;
            CanvasEditor.MouseUp += HandleMouseUp;
            CanvasEditor.MouseWheel += HandleMouseWheel;
            CanvasEditor.MouseHWheel += HandleMouseHWheel;

            // These lambdas read DragDropHandler when the event fires, not when they are
            // registered, so assigning the handler further down is enough.
            canvasEditor.DragDrop += (s, e) => DragDropHandler.DragDrop(s, e);
            canvasEditor.DragEnter += (s, e) => DragDropHandler.DragEnter(s, e);
            canvasEditor.DragOver += (s, e) => DragDropHandler.DragOver(s, e);
            canvasEditor.DragLeave += (s, e) => DragDropHandler.DragLeave(s, e);

            // The input and output indicators are triangles of the same size pointing left and
            // right. They are anchored at center-left and center-right and start hidden in
            // SolidRoot.
            FInputIndicator = CanvasEditor.CreatePolygon();
            FInputIndicator.IsClosed = true;
            FInputIndicator.AssignTriangle(new RectangleF(default, VC.DirectionIndicatorSize), TriangleDirection.Left);
            FInputIndicator.Anchor = Anchor.CenterLeft;
            FInputIndicator.Visible = false;
            CanvasEditor.SolidRoot.Add(FInputIndicator);

            FOutputIndicator = CanvasEditor.CreatePolygon();
            FOutputIndicator.IsClosed = true;
            FOutputIndicator.AssignTriangle(new RectangleF(default, VC.DirectionIndicatorSize), TriangleDirection.Right);
            FOutputIndicator.Anchor = Anchor.CenterRight;
            FOutputIndicator.Visible = false;
            CanvasEditor.SolidRoot.Add(FOutputIndicator);

            // The cursor is a vertical line one node height tall, centered on its origin.
            var mouseCursorPosition = FCursor = CanvasEditor.CreatePolyLineDrawing();
            mouseCursorPosition.AssignCommands(
            [
                new PolyLineMoveToCommand(new PointF(0, -VC.NodeHeight / 2)),
                new PolyLineLineToCommand(new PointF(0, VC.NodeHeight / 2))
            ]);
            CanvasEditor.SolidRoot.Add(mouseCursorPosition);
            mouseCursorPosition.Visible = SettingsManager.Settings.ShowCursor.Value;

            CursorPos = new PointF(280, 200);
            mouseCursorPosition.Visible = false;

            // The crosshair lives in OverlayRoot behind the other overlays, and its points are
            // mapped through the camera. Its commands are re-evaluated on every camera change, so
            // it follows pan and zoom.
            var ch = FCrossHair = CanvasEditor.CreatePolyLineDrawing();
            ch.AssignCommands([]);
            ch.Visible = false;
            CanvasEditor.OverlayRoot.Add(ch);
            ch.MoveToBack();

            ch.PositionMapper = p => CanvasEditor.Camera.TransformPoint(p);
            CanvasEditor.CameraChanged += (s, e) => ch.ReviewCommands();

            CoordinateSystem = new CoordinateSystem(CanvasEditor, 0, 0, 2000, 2000, 80);
            // Grid and line visibility take the editor control's flags only when a control was
            // passed; otherwise the constructors' defaults remain.
            if (editorControl != null)
                CoordinateSystem.Visible = editorControl.CoordinateSystemVisible;

            LinesAndGaps = new LinesAndGaps(CanvasEditor);
            if (editorControl != null)
                LinesAndGaps.Visible = editorControl.LinesAndGapsVisible;

            var d = Canvas.Document;
            // A precompiled document gets a clickable banner that opens online help. A document
            // that is only part of an ignored package gets a banner without a click handler. When
            // both flags hold, the precompiled banner wins.
            if (d.IsPreCompiled || d.IsPartOfIgnoredPackage)
            {
                if (d.IsPreCompiled)
                {
                    FWarningBanner = new StringEditor(this, this, "This package is read-only, restrictions apply!", false);
                    FWarningBanner.Tooltip = () => "Click for online help!";
                    FWarningBanner.Clicked += FPrecompiledMessage_Clicked;
                }
                else
                {
                    FWarningBanner = new StringEditor(this, this, "No symbols loaded!", false);
                    FWarningBanner.Tooltip = () => "The package this document is part of has already been loaded in a different version.";
                }
                FWarningBanner.HorizontalValuePadding = 15;
                FWarningBanner.VerticalValuePadding = 3;
                FWarningBanner.Style = Styles.Instance.Catalog(".precompiled");
                FWarningBanner.FontStyle = Styles.Instance.Catalog(".largest-font.precompiled-font");
                CanvasEditor.OverlayRoot.Add(FWarningBanner.Body);
            }

            // The key handler is shared by the tooltip handler and the default mouse handler, and
            // the tooltip handler is wrapped by the default handler. Drag and drop uses its own
            // handler.
            KeyEventHandler = new DefaultKeyEventHandler("Canvas");
            ToolTipHandler = new ToolTipMouseHandler(this, KeyEventHandler);
            DefaultHandler = new CanvasDecisionMouseHandler(this, ToolTipHandler, KeyEventHandler);
            DragDropHandler = new DragDropMouseHandler(this);

            TintPatch();

            FPanTimer.Tick += FPanTimer_Tick;

            var runtime = Session.UserRuntime;
            // Runtime events are hooked only when a user runtime exists. Outside Design mode the
            // graph is colored at once, so an already running session shows its state immediately.
            if (runtime is not null)
            {
                runtime.ModeChanged += RuntimeHost_ModeChanged;
                runtime.OnException += RuntimeHost_OnException;
                PatchTracer.InstanceGotPushed += PatchTracer_InstanceGotPushed;

                if (runtime.Mode != RunMode.Design)
                    ColorGraphBasedOnExecutionOrder();
            }

            // The subscription is kept in FCompositeDisposable. Any change to the link
            // auto-segmentation setting invalidates the view.
            FCompositeDisposable.Add(SettingsManager.Settings.LinkAutoSegmentation.Subscribe((_) =>
            {
                Invalidate(false);
            }));
        }

        public Form? ParentForm => EditorControl.ParentForm;

        private void FPrecompiledMessage_Clicked(object sender, VMouseEventArgs e)
        {
            Process.Start(new ProcessStartInfo(HelpUrls.ReadOnlyPackage) { UseShellExecute = true });
        }

        private void FHelpFlagToggle_Clicked(object sender, VMouseEventArgs e)
        {
            Invalidate(false);

            RequestUpdateSceneAndDraw(false);
        }

        public void RenameCanvas()
        {
            FNameAndCategory?.EditLabel();
        }

        void PatchTracer_InstanceGotPushed(uint patchID, NodePath nodePath, IVLObject obj)
        {
            // GotRefined decides whether the pushed instance refines the current handle. The
            // handle is replaced only when it returns true.
            PatchHandle m = null;
            if (PatchHandle.GotRefined(patchID, nodePath, obj, out m))
            {
                PatchHandle = m;
            }
        }

        /// <summary>
        /// Passing true clears the handle entirely. Passing false behaves like
        /// DetachFromInstanceButKeepNodePath.
        /// </summary>
        internal void DetachFromInstance(bool detachAlsoFromNodePath)
        {
            if (detachAlsoFromNodePath)
            {
                PatchHandle = null;
            }
            else
            {
                PatchHandle = PatchHandle.ForgetObjectIdentity();
            }
        }

        internal void DetachFromInstanceAndNodePath()
        {
            PatchHandle = null;
        }

        internal void DetachFromInstanceButKeepNodePath()
        {
            PatchHandle = PatchHandle.ForgetObjectIdentity();
        }

        void RuntimeHost_OnException(object sender, Exception e)
        {
            // Ignore exceptions during editting
            if ((sender as RuntimeHost).Mode != RunMode.Design)
            {
                // Recoloring is posted to the SynchronizationContext instead of running inside the
                // event handler.
                SynchronizationContext.Post(_ =>
                {
                    ColorGraphBasedOnExecutionOrder();
                }, null);
            }
        }

        void RuntimeHost_ModeChanged(object sender, ModeChangedEventArgs e)
        {
            // Only a switch into Design resets the coloring; every other mode transition leaves
            // the colors as they are.
            if (e.New == RunMode.Design)
            {
                SynchronizationContext.Post(_ =>
                {
                    ResetExecutionGraphColoring();
                }, null);
            }
        }

        public override void OnActivated()
        {
            // symbolsCheckTask guards against overlapping checks. CheckSymbolsAsync clears it at
            // its end, so a later activation starts a fresh check.
            if (symbolsCheckTask == null)
            {
                symbolsCheckTask = TaskFactory.RunAsync(() => CheckSymbolsAsync(((DevEnvHost)EditorControl.Session).LatestCompilation));
            }

            LatestMessagesSubscription.Disposable = RuntimeUtils.LatestMessagesFromAllRuntimes.Subscribe(RenderRuntimeErrors);

            base.OnActivated();

            // The active canvas streams are updated after base activation has run.
            ActiveCanvasStream.Value = (uint)Canvas.Identity;

            ActiveLiveCanvasStream.Value = (ILiveCanvas)LiveElement;
        }

        public override void OnDeActivated()
        {
            LatestMessagesSubscription.Disposable = null;
            base.OnDeActivated();
        }

        async Task CheckSymbolsAsync(PreCompilation compilation)
        {
            // Yielding first makes the rest run as a continuation, so OnActivated returns before
            // any checking starts.
            await Task.Yield();

            // From now on this runs on the mainthread. It is vital not to await resources here.
            await TaskFactory.SwitchToMainThreadAsync();

            // Compile messages are awaited before tinting and invalidating, so the redraw shows
            // the new severities.
            await CheckCompileTimeErrorsAsync();

            //Tint the canvas
            TintPatch();

            //Invalidate the changes
            Invalidate(false);
            RequestUpdateSceneAndDraw(false);

            symbolsCheckTask = null;
        }

        public async Task CheckCompileTimeErrorsAsync()
        {
            var canvas = this.Canvas;
            // Fetching symbols and grouping messages by location happens on the thread pool; the
            // loop below runs back on the awaiting context. A missing symbol source falls back to
            // Dummy.SymbolSource.
            var compilationMessages = await Task.Run(() =>
            {
                var symbols = canvas.GetDocSymbols();
                return (symbols ?? Dummy.SymbolSource).Messages.ToLookup(m => m.Location);
            });

            foreach (var item in this.ModelToViewMap)
            {
                var modelView = item.Value;
                var messages = compilationMessages[modelView.Model.GetUniqueId()];
                // Each view gets the highest severity among messages at its model's id. For
                // example, a warning and an error at the same id yield the error. A view with no
                // messages gets MaxOrDefault's default.
                modelView.CompileMessageSeverity = messages.MaxOrDefault(m => m.Severity);
            }

            FPatchExplorer.CheckCompileTimeErrors();
        }

        public void RenderRuntimeErrors(ImmutableHashSet<Message> messages)
        {
            // While a post is pending, new message sets are dropped rather than queued, and a
            // later emission brings the state up to date. The flag is reset in finally, so an
            // exception in the update does not block every later update.
            if (renderingRuntimeMessages)
                return;

            renderingRuntimeMessages = true;
            SynchronizationContext.Post(_ =>
            {
                try
                {
                    var messageLookup = messages.ToLookup(m => m.Location);

                    foreach (var item in this.ModelToViewMap)
                    {
                        var modelView = item.Value;
                        var msgs = messageLookup[modelView.Model.GetUniqueId()];
                        modelView.RuntimeMessageSeverity = msgs.MaxOrDefault(m => m.Severity);
                    }

                    UpdateScene();
                    CanvasEditor.Draw(
                        false);
                }
                finally
                {
                    renderingRuntimeMessages = false;
                }
            }, null);
        }

        void ResetExecutionGraphColoring()
        {
            // With an empty lookup, no state ever leaves Unkown, so every view is reset.
            this.ColorGraphBasedOnExecutionOrder(Enumerable.Empty<Message>().ToLookup(m => m.Location));
        }

        void ColorGraphBasedOnExecutionOrder()
        {
            this.ColorGraphBasedOnExecutionOrder(Session.UserRuntime.RuntimeMessages.ToLookup(m => m.Location));
        }

        void ColorGraphBasedOnExecutionOrder(ILookup<UniqueId, Message> messageLookup)
        {
            // Set the color of all views to the same state
            foreach (var v in this.ModelToViewMap.Values)
            {
                v.Execution = ExecutionState.Unkown;
            }

            // Coloring starts fresh at the master patch of the canvas's parent definition, and
            // separately at the definition patch of each node on the canvas. Every start uses
            // Unkown.
            var masterPatchOfAppSymbol = this.Model.ParentDefinition?.PatchOfDefinition?.GetSymbol() as IPatchSymbol;
            if (masterPatchOfAppSymbol != null)
            {
                ColorGraphBasedOnExecutionOrder(messageLookup, masterPatchOfAppSymbol, ExecutionState.Unkown);
            }
            foreach (var n in Canvas.Children.OfType<VL.Model.Node>())
            {
                var nodePatch = n.PatchOfDefinition?.GetSymbol() as Lang.Symbols.IPatchSymbol;
                if (nodePatch != null)
                {
                    ColorGraphBasedOnExecutionOrder(messageLookup, nodePatch, ExecutionState.Unkown);
                }
            }
        }

        /// <summary>
        /// The state moves from Unkown to Executed when the patch's own id has a message. It then
        /// moves from Executed to NotExecuted at the first symbol in execution order whose id has a
        /// message, and stays there for the rest. The return value passes the state back to the
        /// caller.
        /// </summary>
        ExecutionState ColorGraphBasedOnExecutionOrder(ILookup<UniqueId, Message> messageLookup, IPatchSymbol patchSymbol, ExecutionState executionState)
        {
            if (PatchAndDataflowHelpers.IsMasterPatch(patchSymbol))
            {
                // In a master patch owned by a node symbol, child patches pass the state from one
                // to the next in order. In any other master patch, each child starts at Unkown and
                // the state passed in is returned unchanged.
                if (patchSymbol.Parent is INodeSymbol)
                {
                    foreach (var patch in patchSymbol.Patches)
                    {
                        executionState = ColorGraphBasedOnExecutionOrder(messageLookup, patch, executionState);
                    }
                }
                else
                {
                    foreach (var patch in patchSymbol.Patches)
                    {
                        ColorGraphBasedOnExecutionOrder(messageLookup, patch, ExecutionState.Unkown);
                    }
                }
                return executionState;
            }

            var id = patchSymbol.UniqueId;
            // Example: patch P has a message, and its symbols A, B (with a message) and C follow
            // in execution order. A is Executed, while B and C are NotExecuted, because B's check
            // runs before B is colored.
            if (executionState == ExecutionState.Unkown && messageLookup.Contains(id))
            {
                executionState = ExecutionState.Executed;
            }

            foreach (var symbol in patchSymbol.Graph.SymbolsInExecutionOrder)
            {
                var id2 = symbol.UniqueId;
                if (executionState == ExecutionState.Executed && messageLookup.Contains(id2))
                {
                    executionState = ExecutionState.NotExecuted;
                }

                // Is the current patch ..
                if (symbol is INodeSymbol nodeSymbol && nodeSymbol.IsRegion)
                {
                    // Is Region
                    var region = nodeSymbol.NodeDefinition.Region;
                    // A synchronous region carries the state through its child patches and out
                    // again. An asynchronous region colors each child patch from Unkown and does
                    // not affect the outer state.
                    if (region != null && region.RegionIsSynchronous)
                    {
                        // ... and Synchronous
                        foreach (var childPatch in nodeSymbol.Symbols.OfType<IPatchSymbol>())
                        {
                            // Execute all patches inside the region
                            executionState = ColorGraphBasedOnExecutionOrder(messageLookup, childPatch, executionState);
                        }
                    }
                    else
                    {
                        //... and Asynchronous
                        foreach (var childPatch in nodeSymbol.Symbols.OfType<IPatchSymbol>())
                        {
                            ColorGraphBasedOnExecutionOrder(messageLookup, childPatch, ExecutionState.Unkown);
                        }
                    }
                }

                // Only symbols whose TracingId maps to a ModelView on this canvas get a color; all
                // others only advance the state.
                if (ModelToViewMap.GetValueOrDefault((ElementId)symbol.TracingId) is ModelView v)
                    v.Execution = executionState;
            }
            return executionState;
        }

        void FTypeButton_Clicked(object sender, VMouseEventArgs e)
        {
            FPatchExplorer.Visible = !FPatchExplorer.Visible;
            // The explorer's scene is rebuilt before drawing so the toggle shows its new contents
            // at once.
            FPatchExplorer.UpdateScene();

            RequestDraw();
        }

        void FAppendButton_Clicked(object sender, VMouseEventArgs e)
        {
        }

        void HandleNameLabelChanged(NameVersionAndTypeParameters newName, Boolean addToHistory)
        {
            Solution newSolution = null;

            // For a type definition, the definition is renamed and the new type parameters are set
            // on its single patch. Otherwise only the canvas name changes.
            if (ParentPatchIsTypeDef)
            {
                var newTypeDef = Canvas.ParentDefinition.WithName(newName.Name);
                newSolution = newTypeDef.WithSinglePatch(newTypeDef.SinglePatch.WithExplicitTypeParameters(newName.TypeParameters)).Solution;
            }
            else
            {
                newSolution = Canvas.WithName((string)newName.Name).Solution;
            }

            // The result of the sync replaces the built solution. When addToHistory is false, the
            // synced solution is not made current.
            newSolution = SyncViewAndModel(newSolution, true, false);

            if (addToHistory)
                newSolution.MakeCurrent();
        }
    }
}
