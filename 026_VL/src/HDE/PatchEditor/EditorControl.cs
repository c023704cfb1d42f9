/*
 * Hosts the patch editor's docking surface. A dock panel holds one document window per open
 * canvas, a symbol finder floats over it, and a hidden status strip shows the run mode. Canvas
 * windows are never built directly: the control registers itself with the window manager as the
 * "Canvas" window factory, and open canvases are always looked up from the window manager's window
 * list. Navigation requests all end in OpenCanvas, which reuses a matching window or asks the
 * window manager for a new one. These requests include help patches, definitions, parent and
 * calling canvases, search results and the mouse back/forward buttons. Runtime and style
 * notifications that may arrive off the UI thread are posted back through the synchronization
 * context captured in the constructor.
 */
using VL.Lang.View;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualStudio.Threading;
using System.Collections.Immutable;
using System.Reactive.Disposables;

using VL.Core;
using VL.Core.Utils;
using VL.Lang;
using VL.Lang.Platforms;
using VL.Lang.Platforms.Roslyn;
using VL.Lang.PublicAPI;
using VL.Lang.Symbols;
using VL.Lang.View.PatchEditor.Finder;
using VL.Model;
using VL.Skia;
using VL.UI.Core;
using VL.UI.Core.Viewer;

using WeifenLuo.WinFormsUI.Docking;

using Console = System.Console;
using Message = System.Windows.Forms.Message;
using VL.Core.Viewer;

namespace VL.HDE.PatchEditor
{
    /// <summary>
    /// The control to be placed in the patch editor.
    /// Has basic properties available from other parts of the VL.HDE.exe app.
    /// </summary>
    internal class EditorControl : UserControl, IWindowFactory
    {
        /// <summary>
        /// Source of the session, user settings and auxiliary forms; Session is read through it on
        /// every access rather than cached.
        /// </summary>
        readonly VL.UI.Forms.SessionManager FSessionManager;
        /// <summary>
        /// Owns every canvas window; this control keeps no window list of its own and queries this
        /// manager each time.
        /// </summary>
        readonly WindowManager FWindowManager;
        /// <summary>
        /// Holds the subscription to the active window's Initialized stream; assigning a new
        /// Disposable disposes the previous one, so only the most recently activated window can
        /// raise SelectedCanvasChanged.
        /// </summary>
        readonly SerialDisposable FActiveCanvasSubscription = new SerialDisposable();
        /// <summary>
        /// Stays null when the session is a client; otherwise created in the constructor and
        /// disposed when the control is disposed.
        /// </summary>
        VL.Model.AutoBackup FAutoBackup;
        /// <summary>
        /// Backing field; the property setter also pushes the value into every currently open
        /// canvas view.
        /// </summary>
        bool FCoordinateSystemVisible;
        bool FLinesAndGapsVisible;
        /// <summary>
        /// Current run mode; PatchStyle and PatchColor read it, so it decides the editor background
        /// color.
        /// </summary>
        RunMode FMode;

        /// <summary>
        /// Runs once per process before the first instance is created; the flag it clears is static
        /// on PatchController and so affects every controller, not only this editor's.
        /// </summary>
        static EditorControl()
        {
            // Don't try to correct invalid selection indices after lists have changed. This caused a crash at
            // least once: "Cannot call OnSelectionChanged while items collection is being changed."
            PatchController.EnableSelectClosestOnClose = false;
        }

        /// <summary>
        /// Hidden together with the symbol finder in HideFinder, which runs on every canvas mouse
        /// down.
        /// </summary>
        public ReferenceForm ReferencePopup = new ReferenceForm();

        /// <summary>
        /// Setup order matters: the synchronization context is captured first, and later handlers
        /// post work to it. The window factory is registered before any window is requested.
        /// Setting subscriptions are applied after InitializeComponent, because their setters touch
        /// canvas views and controls.
        /// </summary>
        public EditorControl(VL.UI.Forms.SessionManager sessionManager, NavigationMenuControl navigationMenu)
        {
            FSessionManager = sessionManager;
            FWindowManager = sessionManager.WindowManager;
            // Captured here so handlers called from other threads can marshal back with Post; the
            // constructor therefore has to run on the thread that owns the control.
            SynchronizationContext = SynchronizationContext.Current;
            NavigationMenu = navigationMenu;
            // Registers this control under the factory name "Canvas"; the window manager later
            // calls IWindowFactory.Create whenever a canvas window is requested or restored from a
            // layout.
            FWindowManager.RegisterWindowFactory(this);

            InitializeComponent();
            // The same theme assignment is repeated in ReloadTheme whenever the global style
            // changes.
            FDockPanel.Theme = VL.UI.Forms.DockThemes.FromCurrentStyle();

            FDockPanel.ActiveDocumentChanged += FDockPanel_ActiveDocumentChanged;

            // DragEnter and DragOver accept any payload as a copy; the real filtering happens in
            // DockPanel_DragDrop, which only handles file drops.
            DockPanel.DragEnter += DockPanel_DragEnter;
            DockPanel.DragOver += DockPanel_DragOver;
            DockPanel.DragDrop += DockPanel_DragDrop;
            DockPanel.AllowDrop = true;

            // Size used when a document window is undocked into a floating window.
            DockPanel.DefaultFloatWindowSize = new Size(1024, 768);

            // The provider receives this control and is disposed in EditorControl_Disposed.
            NavigationMenu.Provider = new NavigationMenuProvider(sessionManager, FWindowManager, this);
            NavigationMenu.EditorControl = this;

            // Starts with the running-patch fill color; the Mode setter later replaces it with
            // PatchColor, which depends on the actual mode.
            BackColor = CommonStyles.Instance.Patch.Fill.Color.ToDrawingColor();
            FDockPanel.BackColor = BackColor;

            // Enable the mouse wheel for all drop down menues. This makes it easier to select items
            // from menues with lots of elements. Disable it before opening the link list editor menu in
            // Preset.vl by calling `DropDownMenuScrollWheelHandler.Enable(false)` and enable it once the
            // link list editor closes.
            DropDownMenuScrollWheelHandler.Enable(true);
            // Rebuilds the shared tooltip each time the editor regains focus.
            this.GotFocus += (sender, ea) =>
            {
                Tooltip.Recreate();
            };

            // Wires the finder's callbacks: searches are answered by
            // SymbolFinderControl_ExecuteSearch, and results are opened through their stored
            // actions.
            SymbolFinderControl.ExecuteSearch = SymbolFinderControl_ExecuteSearch;
            // A result whose OpenEditorAction is null is ignored; property results can carry a
            // null action when GetOpenCanvasOfNodeAction finds nothing to open.
            SymbolFinderControl.ResultSelected = async s =>
            {
                var openEditorAction = s.OpenEditorAction;
                if (openEditorAction != null)
                    await openEditorAction();
            };
            SymbolFinderControl.Exit = () =>
            {
                SymbolFinderControl.Hide();
            };

            // Detached again in EditorControl_Disposed.
            FWindowManager.SavingStarted += WindowManager_SavingStarted;

            // All teardown of subscriptions and windows happens in this handler rather than in the
            // Dispose override.
            Disposed += EditorControl_Disposed;

            var userSettings = sessionManager.UserSettings;
            // The emitted value is ignored; every open view is invalidated and redrawn so that
            // node rendering picks up the changed setting.
            userSettings.NodeShowAssignmentIcon.Subscribe(a =>
            {
                CanvasViews.ForEach(cv => 
                {
                    cv.Invalidate(false);
                    cv.RequestUpdateSceneAndDraw(false);
                });
            });
            // The subscription keeps the property in sync with later changes; the following
            // assignment applies the current value at once, so the state is right whether or not
            // the subscription emits on subscribe.
            userSettings.ShowOrigin.Subscribe(o =>
            {
                CoordinateSystemVisible = o;
            });
            CoordinateSystemVisible = userSettings.ShowOrigin.Value;
            // Same pattern as for the origin: subscribe for changes, then apply the current value
            // explicitly.
            userSettings.ShowLinesAndGaps.Subscribe(o =>
            {
                LinesAndGapsVisible = o;
            });
            LinesAndGapsVisible = userSettings.ShowLinesAndGaps.Value;

            // Style changes may be raised off the UI thread; UpdateColors posts its work to the
            // captured context.
            VL.Core.Viewer.Styles.Instance.OnStyleChanged += UpdateColors;

            // Re-enable auto-backup
            if (!Session.IsClient)
            {
                // The backup asks for its document list through GetDocumentsToBackup, which
                // switches to the UI thread before reading the open views.
                FAutoBackup = new AutoBackup(VLSession.AutoBackupFolder, userSettings, Session.DefaultLogger, GetDocumentsToBackup);
            }

            // Copies the user runtime's current mode into Mode and hooks mode and exception
            // events.
            SubscribeToSession();

            // Initialize tooltip so that it gets hidden as soon as the dock panel scrolls
            InitTooltipOnActivePane();
        }

        /// <summary>
        /// Re-evaluated on each enumeration, so it always reflects the windows open at that moment.
        /// </summary>
        public IEnumerable<Model.Canvas> OpenPatches => CanvasViews.Select(v => v.Canvas);

        public VL.HDE.Tooltip Tooltip => VL.HDE.Tooltip.Instance;

        public SymbolBrowsers.NodeBrowser NodeBrowser { get; set; }

        /// <summary>
        /// The setter updates only views that are open when it runs.
        /// </summary>
        public bool CoordinateSystemVisible
        {
            get => FCoordinateSystemVisible;
            set
            {
                FCoordinateSystemVisible = value;
                foreach (var canvasView in CanvasViews)
                    canvasView.CoordinateSystem.Visible = value;
            }
        }

        /// <summary>
        /// Flips the ShowOrigin setting through OnNext, e.g. false becomes true, then reads the
        /// setting back into the property so all open views follow.
        /// </summary>
        public void ToggleCoordinateSystem()
        {
            SettingsManager.Settings.ShowOrigin.OnNext(!SettingsManager.Settings.ShowOrigin.Value);
            // this one is not triggered automatically...
            CoordinateSystemVisible = SettingsManager.Settings.ShowOrigin.Value;
        }

        /// <summary>
        /// The setter updates the lines-and-gaps overlay of each view that is open when it runs.
        /// </summary>
        public bool LinesAndGapsVisible
        {
            get => FLinesAndGapsVisible;
            set
            {
                FLinesAndGapsVisible = value;
                foreach (var canvasView in CanvasViews)
                    canvasView.LinesAndGaps.Visible = value;
            }
        }

        public NavigationMenuControl NavigationMenu { get; }

        public JoinableTaskFactory TaskFactory => Session.TaskFactory;

        public SynchronizationContext SynchronizationContext { get; }

        public WindowManager WindowManager => FWindowManager;

        public DockPanel DockPanel => FDockPanel;

        /// <summary>
        /// The editor runs as its own program (fenrolio, 031's Program); no other program hosts it.
        /// </summary>
        public bool IsStandalone => true;

        void WindowManager_SavingStarted(object sender, EventArgs e)
        {
            var selectedCanvas = SelectedCanvas;
        }

        /// <summary>
        /// Accepts any dragged data as a copy; DockPanel_DragDrop decides what is actually done.
        /// </summary>
        private void DockPanel_DragOver(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Copy;
        }

        void DockPanel_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Copy;
        }

        /// <summary>
        /// A null document does nothing, not even Show. App opens the implicit entry-point canvas
        /// if there is one, and Def always opens the document's own canvas. Auto prefers the
        /// entry-point canvas only when it has children or the default canvas is empty, and
        /// otherwise falls back to the document canvas. Example: entry point with no children and a
        /// default canvas holding one node means Auto opens document.Canvas. Any other enum value
        /// opens nothing but still shows the control.
        /// </summary>
        public void ShowDocument(Model.Document document, ShowSpecialPatch showSpecialPatch = ShowSpecialPatch.Auto)
        {
            if (document is not null)
            {
                switch (showSpecialPatch)
                {
                    case ShowSpecialPatch.App:
                        OpenSpecialPatch(askagain: c => true);
                        break;
                    case ShowSpecialPatch.Def:
                        OpenCanvas(document.Canvas, show: true);
                        break;
                    case ShowSpecialPatch.Auto:
                        if (!OpenSpecialPatch(askagain: c => c.Children.Any() || IsDefaultCanvasEmpty()))
                        {
                            OpenCanvas(document.Canvas, show: true);
                        }
                        break;
                }

                Show();
            }

            // Returns true only when the entry-point canvas exists, passes the given test and was
            // opened; for App the test always passes.
            bool OpenSpecialPatch(Func<Canvas, bool> askagain)
            {
                var c = document.ImplicitEntryPointCanvas;
                if (c is not null && askagain(c))
                {
                    OpenCanvas(c, show: true);
                    return true;
                }

                return false;
            }

            // A missing Patch or DefaultCanvas counts as empty, which makes Auto prefer the
            // entry-point canvas.
            bool IsDefaultCanvasEmpty()
            {
                var defaultCanvas = document.Patch?.DefaultCanvas;
                if (defaultCanvas is null)
                    return true; // Doesn't have a default patch - could have one if it's important
                return defaultCanvas.Children.None();
            }
        }

        /// <summary>
        /// If found, opens the help patch of <paramref name="node"/>, preserves it as history path, applies zoom and position from
        /// this node in the previous patch and activates the canvas.
        /// </summary>
        /// <param name="node"></param>
        public async Task ShowHelpPatchOfNodeAsync(Node node)
        {
            // Only the first resolved help patch path is used; the other tuple parts are
            // discarded.
            var (helpPatchPath, _, _) = await new HelpPatchResolver(Session.PackageProvider, node.GetScope()).ResolveAsync(node);
            var file = helpPatchPath.FirstOrDefault();
            if (file is not null)
            {
                await ShowHelpPatchOfNodeAsync(node, file);
            }
            else
            {
                // Without a help patch a bubble is shown next to the node in the active view; if
                // the node has no view there, nothing is shown.
                if (SelectedCanvasView?.ModelToViewMap.ValueOrDefault(node) is not { } nodeView)
                    return;

                // Places the bubble just right of the node at its top edge. Example: a node at
                // x=100 with width 50 gives x = 150 plus the label padding.
                var elementPos = new PointF(nodeView.Position.X + nodeView.Size.Width + VC.LabelHPadding, nodeView.Position.Y);
                var style = Styles.Instance.Catalog(".helpbubble");

                SelectedCanvasView?.ShowBubble(elementPos, Tooltips.NoHelpPatchAvailable, style, node);
            }
        }

        /// <summary>
        /// Same as above, but the help patch of <paramref name="node"/> is already known and not resolved.
        /// </summary>
        /// <param name="node"></param>
        public async Task ShowHelpPatchOfNodeAsync(Node node, string file)
        {
            // A document that fails to load ends the call silently.
            var document = await Session.LoadDocumentAsync(file);
            if (document is null)
                return;

            // Shows the help document with Auto, which activates a window, and the following lines
            // rely on SelectedCanvasView now referring to the help patch.
            ShowDocument(document);

            if (SelectedCanvasView == null)
                return;

            // The node from the original patch is matched to its counterpart in the help patch;
            // the bubble is shown only if that counterpart has a view.
            var nodeInHelpPatch = new HelpPatchResolver(Session.PackageProvider, node.GetScope()).FindEquivalentNodeInPatch(node, SelectedCanvasView.Canvas);
            if (nodeInHelpPatch is null || SelectedCanvasView.ModelToViewMap.ValueOrDefault(nodeInHelpPatch) is not { } helpPatchNodeView)
                return;
            var elementPos = new PointF(helpPatchNodeView.Position.X + helpPatchNodeView.Size.Width + VC.LabelHPadding, helpPatchNodeView.Position.Y);
            var style = Styles.Instance.Catalog(".helpbubble");

            SelectedCanvasView.ShowBubble(elementPos, Tooltips.FocusedNode, style, nodeInHelpPatch);
        }

        /// <summary>
        /// Try to resolve the help patch for <paramref name="node"/> and return its file path if any.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public async Task<string> GetHelpPatchOfNodeAsync(Node node)
        {
            var (helpPatchPath, _, _) = await new HelpPatchResolver(Session.PackageProvider, node.GetScope()).ResolveAsync(node);
            return helpPatchPath.ElementAtOrDefault(0);
        }

        /// <summary>
        /// FMode has to be assigned before PatchColor is read, because PatchColor derives from it;
        /// the status label shows the enum name.
        /// </summary>
        public RunMode Mode
        {
            get => FMode;
            set
            {
                FMode = value;
                NavigationMenu.Mode = value;
                BackColor = PatchColor;
                foreach (var canvas in CanvasViews)
                    canvas.Mode = value;
                FInstanceLabel.Text = value.ToString();
            }
        }

        /// <summary>
        /// Posted to the UI context because style changes can be raised elsewhere; the background
        /// color is updated before all windows are rebuilt.
        /// </summary>
        void UpdateColors(object sender, EventArgs e)
        {
            SynchronizationContext.Post(_ =>
            {
                BackColor = PatchColor;
                ReloadTheme();
            }, null);
        }

        /// <summary>
        /// Serializes the window layout to memory, disposes every window, lets pending messages
        /// run, applies the new dock theme and then restores the layout from the stream. The stream
        /// is rewound before loading, because after the dump its position sits at the end.
        /// </summary>
        void ReloadTheme()
        {
            // It was not possible to update the theme dynamically.
            // Needed to reload all open windows. Was already quite hard to figure out.
            // Might therefore slightly flicker...

            var ms = new MemoryStream();
            FWindowManager.DumpToStream(ms);
            FWindowManager.DisposeAll();

            Application.DoEvents();

            FDockPanel.Theme = VL.UI.Forms.DockThemes.FromCurrentStyle();

            ms.Position = 0;
            FWindowManager.LoadFromStream(ms, true, true);
        }

        /// <summary>
        /// Running uses the normal patch style; every other mode uses the paused style.
        /// </summary>
        internal VL.Core.Viewer.IStyle PatchStyle => FMode == RunMode.Running
            ? CommonStyles.Instance.Patch
            : CommonStyles.Instance.PatchPaused;

        internal Color PatchColor => PatchStyle.Fill.Color.ToDrawingColor();

        /// <summary>
        /// Undoes what the constructor set up: it drops the active-window subscription, detaches
        /// panel, window manager and style events, stops auto-backup, closes every canvas window
        /// and disposes the navigation provider.
        /// </summary>
        void EditorControl_Disposed(object sender, EventArgs e)
        {
            FActiveCanvasSubscription.Dispose();
            FDockPanel.ActiveDocumentChanged -= FDockPanel_ActiveDocumentChanged;
            FWindowManager.SavingStarted -= WindowManager_SavingStarted;
            FAutoBackup?.Dispose();

            // Closes from a copied list, because closing a window can change the window manager's
            // list while it is being enumerated.
            foreach (var window in CanvasWindows.ToList())
            {
                CloseCanvas(window);
            }
            NavigationMenu.Provider.Dispose();

            UnsubscribeFromSession();
            VL.Core.Viewer.Styles.Instance.OnStyleChanged -= UpdateColors;
        }

        /// <summary>
        /// Called on every canvas mouse down, so any click into a patch dismisses the finder and
        /// the reference popup.
        /// </summary>
        void HideFinder()
        {
            SymbolFinderControl.Hide();
            ReferencePopup.Hide();
        }

        /// <summary>
        /// Keeps the finder right-aligned and makes the active view recompute its shape and redraw
        /// after a resize.
        /// </summary>
        private void EditorPanel_SizeChanged(object sender, EventArgs e)
        {
            UpdateSearchControlPosition();

            SelectedCanvasView?.InvalidateShape();
            SelectedCanvasView?.RequestUpdateSceneAndDraw();
        }

        private void FinderControl_Resize(object sender, EventArgs e)
        {
            UpdateSearchControlPosition();
        }

        /// <summary>
        /// Right-aligns the finder, clamped at 0. Example: control width 713 and finder width 306
        /// give Left 407; a control narrower than the finder gives 0.
        /// </summary>
        void UpdateSearchControlPosition()
        {
            SymbolFinderControl.Left = Math.Max(0, Size.Width - SymbolFinderControl.Width);
        }

        /// <summary>
        /// Snaps every overlay in the selected document. It walks all top-level canvases plus the
        /// root canvas, collects the distinct parent canvases of their overlays, and opens each one
        /// without showing it. It then pans to each overlay before calling Snap, and closes the
        /// canvases that were not already open, so the set of visible windows ends up unchanged.
        /// </summary>
        public void SnapshotAll()
        {
            // Recorded first so canvases opened only for snapping can be told apart and closed
            // afterwards.
            var wasOpen = CanvasViews.Select(cv => cv.Canvas).ToArray();
            var documents = SelectedCanvas.Document.AllTopLevelCanvases.Concat(SelectedCanvas.Document.Canvas.YieldReturn());
            foreach (var canvasForSnappingBullshit in documents)
            {
                var overlays = canvasForSnappingBullshit.Children;
                var canvases = overlays.OfType<Overlay>().Select(c => c.ParentCanvas).Distinct();
                foreach (var overlayPatch in canvases)
                {
                    var wasAlreadyOpen = wasOpen.Contains(overlayPatch);
                    var cm = OpenCanvas(overlayPatch, show: false);
                    var view = cm.CanvasView;

                    var overlaysInPatch = overlayPatch.Children.OfType<Overlay>();
                    foreach (var overlay in overlaysInPatch)
                    {
                        // Pans without animation so the view is already at the overlay when Snap
                        // runs.
                        view.PanTo(overlay.Bounds.Position, 200, 100, animate: false);
                        // Looked up by the overlay's identity in the view opened just above.
                        var ov = view.ModelToViewMap[overlay.Identity] as OverlayView;
                        ov.Snap();
                    }

                    if (!wasAlreadyOpen)
                        CloseCanvas(overlayPatch);
                }
            }
        }

        /// <summary>
        /// Null when no document is active or the active document is not a canvas window.
        /// </summary>
        public CanvasWindow ActiveCanvasWindow => FDockPanel.ActiveDocument as CanvasWindow;

        public CanvasView SelectedCanvasView => ActiveCanvasWindow?.CanvasView;

        public event EventHandler<SelectedCanvasChangedEventArgs> SelectedCanvasChanged;

        /// <summary>
        /// The event arguments are built from the currently selected view and the given focused
        /// element.
        /// </summary>
        void OnSelectedCanvasChanged(Canvas type, Model.Element focusedElement)
        {
            SelectedCanvasChanged?.Invoke(this, new SelectedCanvasChangedEventArgs(SelectedCanvasView, focusedElement));
        }

        public Canvas SelectedCanvas => SelectedCanvasView?.Canvas;

        public StatusStrip StatusStrip => statusStrip1;

        /// <summary>
        /// Filters the window manager's windows on each enumeration.
        /// </summary>
        public IEnumerable<CanvasWindow> CanvasWindows => FWindowManager.Windows.OfType<CanvasWindow>();

        CanvasView GetCanvasView(Canvas canvas)
        {
            return GetCanvasWindow(canvas)?.CanvasView;
        }

        /// <summary>
        /// Returns the first window whose IsWindowOf accepts the canvas, or null.
        /// </summary>
        CanvasWindow GetCanvasWindow(Canvas canvas)
        {
            return CanvasWindows.FirstOrDefault(v => v.IsWindowOf(canvas));
        }

        /// <summary>
        /// Asks the user if we should save the current documents.
        /// </summary>
        /// <returns>false, if the main form should not close.</returns>
        public bool QueryClose()
        {
            var documents = Session.Documents
                .Where(d => Session.ShouldBeSaved(d))
                .ToList();

            if (documents.Any())
            {
                var saveAll = MessageBox.Show(
                                  VL.Core.Viewer.Dialogs.VLEditorClosing(documents.Select(d => d.Name + ".vl")),
                                  VL.Core.Viewer.Dialogs.VLEditorClosingTitle,
                                  MessageBoxButtons.YesNoCancel,
                                  MessageBoxIcon.None, MessageBoxDefaultButton.Button2);

                switch (saveAll)
                {
                    case DialogResult.Yes:
                        // Each save returns a new solution; only the one from the last save is
                        // made current, once all documents are saved.
                        var solution = Solution;
                        foreach (var document in documents)
                        {
                            solution = Session.Save(document).Solution;
                        }
                        solution.MakeCurrent();
                        return true;

                    case DialogResult.No:
                        return true;

                    default:
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Opens and shows each canvas in turn, so the last one ends up active.
        /// </summary>
        public void OpenCanvases(IEnumerable<Model.Canvas> canvases)
        {
            foreach (var c in canvases)
                OpenCanvas(c);
        }

        /// <summary>
        /// Does nothing when no open action can be built for the element.
        /// </summary>
        public async Task OpenCanvasOfNodeAsync(Model.Element element, bool toDefinition = true, CanvasView currentCanvas = null)
        {
            var action = GetOpenCanvasOfNodeAction(element, toDefinition, currentCanvas);
            if (action != null)
                await action();
        }

        /// <summary>
        /// Returns an action to open the canvas for the selected definition.
        /// </summary>
        /// <param name="definition">The definition for which we want to open the defining canvas.</param>
        /// <param name="nodeApplication">The node application or null if we target a definition.</param>
        /// <param name="currentCanvas">The current canvas to record the call stack or null if we don't have a call stack.</param>
        /// <returns></returns>
        public Func<Task> GetOpenCanvasOfDefinitionAction(IDefinitionSymbol definition, Node nodeApplication = null, CanvasView currentCanvas = null)
        {
            // Special handling of primitive nodes
            if (definition is INodeDefinitionSymbol nodeDefinition && nodeDefinition.OpenEditorAction != null)
            {
                // Primitive nodes provide their own synchronous editor action, which is wrapped as
                // an already completed task.
                return () =>
                {
                    nodeDefinition.OpenEditorAction();
                    return Task.CompletedTask;
                };
            }

            // Null means the definition's source cannot be located, so no action is offered at
            // all.
            var loadNodeAsync = GetDefiningNodeAction(definition);
            if (loadNodeAsync is null)
                return null;

            return async () =>
            {
                var definingNode = await loadNodeAsync();
                var definingCanvas = definingNode?.GetDefiningCanvas();
                if (definingCanvas is not null)
                {
                    // Passes the defining node as the focused element, so the view pans to it when
                    // it is visible in that canvas.
                    OpenCanvas(definingCanvas, definingNode);

                    // Records the call path: the defining view's PatchHandle becomes the current
                    // view's handle moved into the node application. This is skipped for
                    // precompiled documents.
                    if (currentCanvas != null && nodeApplication != null && !definingCanvas.Document.IsPreCompiled)
                        GetCanvasView(definingCanvas).PatchHandle = currentCanvas.PatchHandle.TryMoveIntoProcessNode(nodeApplication);
                }
            };
        }

        /// <summary>
        /// Like the definition action, but it opens the defining node's parent canvas and sets no
        /// patch handle.
        /// </summary>
        public Func<Task> GetGotoDefinitionAction(Node nodeApplication)
        {
            var definition = (nodeApplication.GetSymbol() as INodeSymbol)?.NodeDefinition;
            if (definition is null)
                return null;

            var loadNodeAsync = GetDefiningNodeAction(definition);
            if (loadNodeAsync is null)
                return null;

            return async () =>
            {
                var definingNode = await loadNodeAsync();
                var definingCanvas = definingNode?.ParentCanvas;
                if (definingCanvas is not null)
                    OpenCanvas(definingCanvas, definingNode);
            };
        }

        /// <summary>
        /// Has three outcomes. A node in the loaded solution gives an action returning it directly.
        /// A package source file that exists, when package browsing is on, gives an action that
        /// loads that file and looks the element up. In every other case, including a default id,
        /// the result is null.
        /// </summary>
        public Func<Task<Node>> GetDefiningNodeAction(IDefinitionSymbol definition)
        {
            // Get the unique id of the definition symbol.
            // Import concrete types from dotNET need special treatment because the "real" id is assigned
            // to a dummy declaration in the defining package.
            var id = IdForGetDefiningNodeAction(definition);

            // Special case for custom types defined through .net imports in "our" documents - we don't want to reload them here...
            if (id.IsDefault)
                return null;

            // If the symbol is declared in one of our documents, return the action to open it.
            var node = Solution.GetDescendent(id)?.SelfOrParentDefinition;
            // The node is captured now, so the action returns the element from the solution
            // current at this call.
            if (node != null)
                return () => Task.FromResult(node);

            if (SettingsManager.Settings.ArePackagesBrowsable.Value)
            {
                // Try to find the matching package
                var cs = Solution.Compilation.CompiledPackages.FirstOrDefault(p => p.Sources.ContainsKey(id.DocumentId));
                if (cs is null)
                    return null;

                var pack = cs.Package;
                var relPath = cs.Sources[id.DocumentId]; // Make sure we don't open linked documents directly but rather the Nuget package.
                var fullPath = Path.Combine(pack.PackagePath, relPath);
                // The file's existence is checked when the action is built; at run time the action
                // yields null if loading fails or the element is not found.
                if (File.Exists(fullPath))
                    return async () => (await Session.LoadDocumentAsync(fullPath))?.GetElementByGuid(id.ElementId)?.SelfOrParentDefinition;
            }

            // No idea where this symbol is coming from - don't allow to open source.
            return null;
        }

        /// <summary>
        /// With toDefinition it goes to the node's definition when its symbol has one, otherwise to
        /// the node's defining canvas, and otherwise returns null. Without toDefinition it opens
        /// the canvas the element sits in. Links, and elements without a parent canvas, go to the
        /// parent patch's default canvas or else to the document canvas.
        /// </summary>
        public Func<Task> GetOpenCanvasOfNodeAction(Model.Element element, bool toDefinition = true, CanvasView currentCanvas = null)
        {
            if (toDefinition)
            {
                if (element.GetSymbol() is INodeSymbol nodeSymbol && nodeSymbol.NodeDefinition is { } def)
                {
                    return GetOpenCanvasOfDefinitionAction(def, element as Node, currentCanvas);
                }

                // No application, try to find a definition/canvas in parent chain
                if (element is Node node && node.GetDefiningCanvas() is { } canvas)
                {
                    return () =>
                    {
                        OpenCanvas(canvas);
                        return Task.CompletedTask;
                    };
                }

                return null;
            }
            else
            {
                return () =>
                {
                    var canvas = element.ParentCanvas;
                    if (canvas is null || element is Link)
                        canvas = element.ParentPatch?.DefaultCanvas ?? element.Document.Canvas;
                    OpenCanvas(canvas, element);
                    return Task.CompletedTask;
                };
            }
        }

        /// <summary>
        /// Goes up one level in the call stack of the active view's patch handle. It returns early
        /// when there is no node path or the path is default. The left canvas is stored on the
        /// caller's view so forward navigation can return to it.
        /// </summary>
        public void OpenCallingCanvas()
        {
            if (SelectedCanvasView?.PatchHandle?.NodePath is not { } lab || lab.IsDefault || SelectedCanvasView?.Canvas is not { } lastCanvas)
                return;

            var newCurrent = OpenCanvasForProcesNodeInstance(lab.Stack);
            if (newCurrent is null)
                return;

            // OpenCanvasForProcesNodeInstance returned a canvas it just opened, so a window for it
            // exists.
            var canvasView = GetCanvasView(newCurrent);
            canvasView.LastVisitedProcessNodeInHere = new NodePathAndCanvasHandle(lab, lastCanvas);
        }

        /// <summary>
        /// Goes to the containing canvas; top-level canvases fall back to the document's
        /// definitions canvas. In both cases the left canvas is remembered on the new view for
        /// forward navigation.
        /// </summary>
        public void OpenParentCanvas()
        {
            var lastCanvas = SelectedCanvasView?.Canvas;

            if (SelectedCanvasView?.Canvas?.ParentCanvas is null)
            {
                OpenFallbackParentCanvas(lastCanvas);
            }
            else
            {
                var newCurrent = OpenCanvas(SelectedCanvasView?.Canvas?.ParentCanvas)?.Canvas;
                if (newCurrent is null)
                    return;

                var canvasView = GetCanvasView(newCurrent);
                if (canvasView is null)
                    return;

                canvasView.LastVisitedChildCanvas = lastCanvas;
            }
        }

        /// <summary>
        /// Shows the document's own canvas through the active view's editor control, then records
        /// the left canvas on whatever view is selected afterwards.
        /// </summary>
        private void OpenFallbackParentCanvas(Canvas lastCanvas)
        {
            SelectedCanvasView?.EditorControl?.ShowDocument(SelectedCanvas?.Document, ShowSpecialPatch.Def);
            if (SelectedCanvasView != null && lastCanvas != null)
                SelectedCanvasView.LastVisitedChildCanvas = lastCanvas;
        }

        /// <summary>
        /// Re-enters the process node recorded by OpenCallingCanvas. A code-path handle moves into
        /// the node whose id is the top of the recorded stack; any other handle is rebuilt from the
        /// whole recorded path.
        /// </summary>
        public void TravelIntoLastVisitedProcessNodeStartingFromCurrentStack()
        {
            if (SelectedCanvasView?.LastVisitedProcessNodeInHere is not { } lojp)
                return;

            var patchHandle = SelectedCanvasView.PatchHandle;
            if (patchHandle != null && patchHandle.IsCodePathHandle)
                patchHandle = patchHandle.TryMoveIntoProcessNodeWithId(lojp.NodePath.Stack.Peek());
            else
                patchHandle = new PatchHandle(lojp.NodePath);

            // OpenCanvas returns null for a null canvas, and the null check keeps the handle
            // assignment from running in that case.
            OpenCanvas(lojp.Canvas);
            if (lojp.Canvas != null)
                GetCanvasView(lojp.Canvas).PatchHandle = patchHandle;
        }

        /// <summary>
        /// Opens the child canvas recorded by OpenParentCanvas; with none recorded, OpenCanvas
        /// receives null and does nothing.
        /// </summary>
        private void TravelIntoLastVisitedChildCanvas()
        {
            var canvasToOpen = SelectedCanvasView?.LastVisitedChildCanvas;

            OpenCanvas(canvasToOpen);
        }

        /// <summary>
        /// Raised when the call stack has a single entry, leaving the host of that instance to
        /// handle the navigation.
        /// </summary>
        public event Action<UniqueId> OpenHostingView;

        /// <summary>
        /// The top of the stack is the process node application to go to. Its parent canvas is
        /// opened, the view's handle is set to the remaining stack, and the application node is
        /// selected. Example: stack [A, B] with A on top opens A's parent canvas with path [B] and
        /// selects A; stack [A] raises OpenHostingView(A) and returns null.
        /// </summary>
        public Canvas OpenCanvasForProcesNodeInstance(ImmutableStack<UniqueId> stack)
        {
            if (stack == null || stack.None())
                return null;

            if (stack.One())
            {
                OpenHostingView?.Invoke(stack.Peek());
                return null;
            }

            if (Solution.GetDescendent(stack.Peek()) is not Node processApp)
                return null;
            if (processApp.ParentCanvas is not Canvas newCanvasToOpen)
                return null;

            var newCurrent = OpenCanvas(newCanvasToOpen)?.Canvas;
            if (newCurrent is null)
                return null;

            var canvasView = GetCanvasView(newCurrent);
            if (canvasView is null)
                return newCurrent;

            canvasView.PatchHandle = new PatchHandle(new NodePath(stack.Pop()));
            canvasView.ClearSelection();
            // Selection stays empty when no view belongs to the process node.
            canvasView.AddToSelection(canvasView.ElementViews.FirstOrDefault(e => e.Model == processApp).YieldReturnIfNotNull());

            return newCurrent;
        }

        /// <summary>
        /// Opens the specified canvas.
        /// </summary>
        /// <param name="canvas"></param>
        public CanvasWindow OpenCanvas(Model.Canvas canvas, Model.Element focusedElement = null, bool show = true)
        {
            if (canvas == null)
                return null;

            // A focus element not drawn in this canvas is dropped, so panning is skipped rather
            // than attempted.
            if (focusedElement != null && !focusedElement.HasVisualRepresentationIn(canvas))
            {
                focusedElement = null;
            }

            // re-use node if possible
            canvas = Solution?.GetNewElement(canvas) ?? canvas;

            var window = GetCanvasWindow(canvas);

            if (window is null)
            {
                // With show false the window is created but not shown or activated, which
                // SnapshotAll relies on.
                window = NewCanvas(canvas, show);
            }

            if (focusedElement != null)
            {
                window.CanvasView.PanToElement(focusedElement);
            }

            if (show)
            {
                // Under Mono DockPanelSuite has no window hooks: its ActiveDocument follows an activation only when
                // focus tracking resumes (a window the layout restored behind another would stay behind it there).
                FDockPanel.SuspendLayout(true);
                window.Activate();
                FDockPanel.ResumeLayout(true, true);
            }

            return window;
        }

        /// <summary>
        /// Every change hides the tooltip. Without a canvas window the subscription is dropped and
        /// SelectedCanvasChanged fires with nulls. Otherwise the event waits for the window's
        /// Initialized signal, so listeners always receive a view that exists.
        /// </summary>
        void FDockPanel_ActiveDocumentChanged(object sender, EventArgs e)
        {
            Tooltip.Hide();

            if (ActiveCanvasWindow == null)
            {
                FActiveCanvasSubscription.Disposable = null;
                OnSelectedCanvasChanged(null, null);
            }
            else
            {
                InitTooltipOnActivePane();

                FActiveCanvasSubscription.Disposable = ActiveCanvasWindow?.Initialized.Subscribe(w =>
                {
                    var view = w.CanvasView;
                    OnSelectedCanvasChanged(view.Canvas, view.FocusedElement);
                });
            }
        }

        /// <summary>
        /// Without an active pane it uses the first document pane. Assigning the callbacks replaces
        /// any set earlier on the same pane.
        /// </summary>
        void InitTooltipOnActivePane()
        {
            var pane = DockPanel.ActivePane;
            if (pane is null)
            {
                pane = DockPanel.Panes.FirstOrDefault(p => p.Appearance == DockPane.AppearanceStyle.Document);
            }

            if (pane is not null)
            {
                // Support showing tooltips for patch tabs
                pane.TabStripControl.OnShowTooltip = (pt, tip) =>
                {
                    VL.HDE.Tooltip.PrepareTooltip(ParentForm, pt);
                    ViewHelpers.ShowTooltip(new TabsTooltipWrapper(tip), scope: null, fallbackString: tip);
                };
                pane.TabStripControl.OnHideTooltip = () =>
                {
                    ViewHelpers.HideTooltip();
                };
            }
        }

        /// <summary>
        /// Windows are matched by document file path and serialized canvas id, the same two keys
        /// NewCanvas stores in the view model.
        /// </summary>
        public void CloseCanvas(Model.Canvas canvas)
        {
            CloseCanvas(canvas.Document.FilePath, canvas.SerializedId);
        }

        /// <summary>
        /// Closes only the first matching window, then stops.
        /// </summary>
        public void CloseCanvas(string filePath, string canvasId)
        {
            foreach (var window in CanvasWindows)
            {
                if (window.ViewModel.Document == filePath && window.ViewModel.CanvasId == canvasId)
                {
                    CloseCanvas(window);
                    return;
                }
            }
        }

        private void CloseCanvas(CanvasWindow window)
        {
            // MDIClient will take care to activate a new child on close
            window.Close();
        }

        /// <summary>
        /// Creates the view model from file path and serialized canvas id. The window manager then
        /// calls back into IWindowFactory.Create under this factory's name, and the cast relies on
        /// that call producing a CanvasWindow.
        /// </summary>
        CanvasWindow NewCanvas(Model.Canvas canvas, bool show)
        {
            var model = new CanvasViewModel(canvas.Document.FilePath, canvas.SerializedId);

            var window = FWindowManager.CreateWindow(((IWindowFactory)this).Name, model, null, show: show);
            return (CanvasWindow)window;
        }

        /// <summary>
        /// The same key is used for registration and in NewCanvas, so the two must stay equal.
        /// </summary>
        string IWindowFactory.Name => "Canvas";

        /// <summary>
        /// Returns null for non-canvas models, and while a layout is loading without documents. A
        /// document missing from the current solution is loaded in the background, but the window
        /// is created immediately anyway. Each window's mouse downs feed HandleMouseDown for
        /// back/forward navigation.
        /// </summary>
        IWindow IWindowFactory.Create(WindowContext context)
        {
            if (context.WindowModel is not CanvasViewModel model)
                return null;

            if (context.WindowManager.IsLoading && !context.WindowManager.LoadDocuments)
                return null;

            if (!Session.CurrentSolution.DocumentMap.ContainsKey(model.Document))
                Session.LoadDocumentInBackground(model.Document);

            var window = new CanvasWindow(Session, this, context);
            window.CanvasMouseDown += HandleMouseDown;
            return window;
        }

        /// <summary>
        /// How does the user want to create a new patch.
        /// </summary>
        public enum TheWayHowtoCreateANewPatch
        {
            // Node.
            NewPatchAndInstanciate,

            // Just the patch.
            NewPatch,

            // Only a new node.
            NewNode
        }

        /// <summary>
        /// Creates a new patch definition as a container node. NewPatchAndInstanciate and NewNode
        /// also place an instance of it at the given position in the active canvas. NewPatch and
        /// NewPatchAndInstanciate open the new patch for renaming. A null document does nothing.
        /// </summary>
        public void AddNewPatch(Document document, Canvas activeCanvas, PointF position, TheWayHowtoCreateANewPatch way,
            NameAndVersion? name, Category category = null)
        {
            if (document != null)
            {
                name ??= "Patch";

                // if we are in change canvas, we want to add a new Patch to the parent patch of the changeCanvas
                // if we are in empty space we want to create a new node in the current patch
                // we have to handle that differently.

                // Find a still unused name.
                var syms = document.AllTopLevelDefinitions.Select(p => p.Name.NamePart);
                // The name defaults to "Patch" and is made unique against the names of the
                // document's top-level definitions.
                name = (NameAndVersion)new UniqueNameProvider("", syms).GetUniqueName((string)name.Value);

                Patch patch;
                Model.Canvas canvas;

                // Outside the entry point, the new definition goes into the active canvas, or into
                // its parent when the active canvas is a definition canvas with a parent. In the
                // entry point it goes into the document's root patch.
                if (activeCanvas != document.ImplicitEntryPointCanvas)
                {
                    var parentCanvas = activeCanvas.IsDefinitionCanvas ? activeCanvas.ParentCanvas ?? activeCanvas : activeCanvas;
                    canvas = parentCanvas;
                    patch = null;
                }
                else
                {
                    var parentPatch = document.Patch;
                    canvas = document.Canvas;
                    patch = parentPatch;
                }

                var p = patch ?? canvas.ParentPatch;
                // Looks for free space for a 200 by 60 block in the target canvas.
                var pos = canvas.FindSpaceInPatchForRect(new Size2(200, 60), VL.Model.ModelExtensions.DefLeftTopExtraPixels);

                var newNode = p.AddNode(pos, ChoiceBasedNodeReference.ContainerRegionRef, canvas: canvas, name: name.Value, category: category);

                if (way == TheWayHowtoCreateANewPatch.NewNode
                    || way == TheWayHowtoCreateANewPatch.NewPatchAndInstanciate)
                {
                    // A fresh compilation is needed before the new definition has a symbol;
                    // GetNewElement maps the node into that solution.
                    newNode = newNode.Solution.WithFreshCompilation().GetNewElement(newNode);
                    var def = newNode.SinglePatch.ProcessDefinition.GetSymbol() as INodeDefinitionSymbol; // Type symbol

                    // Create a node of this patch (Make a node visible at its original position in the new patch)
                    var fixPattern = new ChoiceBasedNodeReference(name ?? newNode.Name, ElementKind.Node);
                    // The active canvas is mapped into the new node's document, so the instance is
                    // added to the current version of that canvas.
                    var definingPatchOfNewNode = newNode.Document.GetNewElement(activeCanvas);
                    var patchNode = definingPatchOfNewNode.ParentNode.AddNode(position, fixPattern, def, definingPatchOfNewNode);
                    // A failed instance placement still commits the new definition.
                    if (patchNode != null)
                        patchNode.Solution.MakeCurrent();
                    else
                        newNode.Solution.MakeCurrent(); // Fallback if something goes wrong
                }
                else
                {
                    newNode.Solution.MakeCurrent(); // Healthy behaviour without instanciation.
                }

                // Open this new patch if the user does not instantiate the patch.
                if (way != TheWayHowtoCreateANewPatch.NewNode)
                {
                    // Single throws unless the new patch has exactly one canvas. After opening,
                    // SelectedCanvasView is the new window, which RenameCanvas acts on.
                    OpenCanvas(newNode.Patches.First().Canvases.Single());

                    SelectedCanvasView.RenameCanvas();
                }
            }
        }

        /// <summary>
        /// This is for generic shortcut keycode patching - the main menu
        /// 
        /// When used from menu, be it context or main, the id is MainMenu.
        /// Otherwise we want to patch, so here we are, sender can still be clicked button.
        /// </summary>
        public bool AcceptInput()
        {
            if (SelectedCanvasView != null
                && SelectedCanvasView.CanvasEditor is VL.GraphicalEditor.Skia.GraphEditor editor
                && editor.IsEmpty
                && !SymbolFinderControl.Visible)
            {
                return !NavigationMenu.DropedDown();
            }

            return false;
        }

        /// <summary>
        /// XButton1 goes back and XButton2 goes forward. Ctrl navigates the call stack, and
        /// Ctrl+Shift navigates the canvas hierarchy. Without modifiers the history menu is
        /// stepped. Only these two buttons are marked handled, but any button hides the finder.
        /// </summary>
        void HandleMouseDown(object sender, VMouseEventArgs e)
        {
            if (WindowsFormsInterop.ToNative(e.Button) == MouseButtons.XButton1)
            {
                // browser like navigation backward
                if (e.CtrlKey)
                {
                    if (e.ShiftKey)
                    {
                        OpenParentCanvas();
                    }
                    else
                    {
                        OpenCallingCanvas();
                    }
                }
                else
                {
                    NavigationMenu.NavigateToPreviousHistoryItem();
                }

            }
            if (WindowsFormsInterop.ToNative(e.Button) == MouseButtons.XButton2)
            {
                // browser like navigation forward
                if (e.CtrlKey)
                {
                    if (e.ShiftKey)
                    {
                        TravelIntoLastVisitedChildCanvas();
                    }
                    else
                    {
                        TravelIntoLastVisitedProcessNodeStartingFromCurrentStack();
                    }
                }
                else
                {
                    NavigationMenu.NavigateToNextHistoryItem();
                }
            }

            if (WindowsFormsInterop.ToNative(e.Button) == MouseButtons.XButton1 
                || WindowsFormsInterop.ToNative(e.Button) == MouseButtons.XButton2)
            {
                e.Handled = true;
            }

            HideFinder();
        }

        /// <summary>
        /// The finder shortcut shows the finder and still passes the key on to base. While the
        /// finder is visible, keys go only to base. Menu shortcuts run when the active content is a
        /// canvas window that accepts input, or when nothing is active, because &amp;&amp; binds
        /// tighter than || in the condition.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            var keyBoardEventArgs = new KeyEventArgs(keyData);

            if (keyData == WindowsFormsInterop.ToNative(VL.Core.Viewer.Shortcuts.SymbolFinder) || keyData == WindowsFormsInterop.ToNative(VL.Core.Viewer.Shortcuts.SymbolFinderVS))
                SymbolFinderControl.Show();
            else if (SymbolFinderControl.Visible)
                return base.ProcessCmdKey(ref msg, keyData);
            else if ((DockPanel.ActiveContent is CanvasWindow canvasWindow && canvasWindow.AcceptInput() || DockPanel.ActiveContent is null)
                        && NavigationMenu.PerformShortCut(keyBoardEventArgs))
                return true;

            return base.ProcessCmdKey(ref msg, keyData);
        }

        internal VLSession Session => FSessionManager.Session;

        /// <summary>
        /// The user runtime's mode is mirrored into Mode. The editor runtime rebuilds the
        /// navigation menus each time it switches to Running.
        /// </summary>
        private void SubscribeToSession()
        {
            if (Session.UserRuntime is { } runtime)
            {
                this.Mode = runtime.Mode;
                runtime.ModeChanged += RuntimeHost_ModeChanged;
                runtime.OnException += RuntimeHost_OnException;
            }

            if (Session.EditorRuntime is { } runtime2)
            {
                runtime2.ModeChanged += (_, e) => 
                {
                    if (e.New == RunMode.Running)
                        NavigationMenu.Provider.RebuildMenues();
                };
            }
        }

        /// <summary>
        /// Detaches mode and exception handlers from every user runtime the session reports.
        /// </summary>
        private void UnsubscribeFromSession()
        {
            foreach (var runtime in Session.GetRuntimes().OfType<VL.UI.Forms.UserRuntime>())
            {
                runtime.ModeChanged -= RuntimeHost_ModeChanged;
                runtime.OnException -= RuntimeHost_OnException;
            }
        }

        public VL.Model.Solution Solution => Session.CurrentSolution;

        /// <summary>
        /// Windows whose view is not created yet are filtered out.
        /// </summary>
        public IEnumerable<CanvasView> CanvasViews => CanvasWindows.Select(w => w.CanvasView).Where(v => v != null);

        /// <summary>
        /// Posted to the UI context because runtime events may be raised on other threads; the mode
        /// is read from the sender when the post runs.
        /// </summary>
        private void RuntimeHost_ModeChanged(object sender, EventArgs e)
        {
            SynchronizationContext.Post(_ =>
            {
                var runtime = sender as RuntimeHost;
                Mode = runtime.Mode;
            }, null);
        }

        /// <summary>
        /// Acts when auto-jump and pause-on-error are both enabled, or for any
        /// InitializationException. The first error message whose location resolves to a node in
        /// the solution wins, and that node's own canvas is opened on the UI thread.
        /// </summary>
        void RuntimeHost_OnException(object sender, Exception e)
        {
            if (SettingsManager.Settings.RuntimeAutoJumpToError.Value && SettingsManager.Settings.RuntimePauseOnError.Value
                || e is InitializationException)
            {
                Node responsibleNode = null;
                foreach (var m in Session.LatestTargetCompilation.ExtractElementMessages(e))
                {
                    responsibleNode = Solution.GetDescendent(m.Location) as Node;
                    if (responsibleNode != null)
                        break;
                }

                if (responsibleNode != null)
                    SynchronizationContext.Post(_ => Session.RunAndForget(() => OpenCanvasOfNodeAsync(responsibleNode, toDefinition: false)), null);
            }
        }

        /// <summary>
        /// Reuses an existing documentation form or creates one, then shows the element in it; null
        /// does nothing.
        /// </summary>
        public void ShowDocumentation(Model.Element codeElement)
        {
            if (codeElement is null)
                return;

            var nd = FSessionManager.GetForm<VL.HDE.Forms.DocumentationForm>() 
                        ?? FSessionManager.CreateForm<VL.HDE.Forms.DocumentationForm>();

            nd.InspectByElement(codeElement);
        }

        void DockPanel_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
                DropFile(e, false);
        }

        /// <summary>
        /// Only .vl files: with dependencies allowed a menu offers open or add-as-dependency,
        /// otherwise they are opened. A mix of .vl and .dll files is added as dependencies when
        /// allowed, otherwise only the .vl files are opened. Any other extension does nothing.
        /// Example: a.vl and b.dll without dependencies allowed opens a.vl only. Dependencies are
        /// never allowed without an active document.
        /// </summary>
        public void DropFile(DragEventArgs e, bool allowAddDependency)
        {
            if (NavigationMenu.Provider.ActiveDocument == null)
                allowAddDependency = false;

            var files = (string[])e.Data.GetData(DataFormats.FileDrop, false);

            //if just .vl OR with Ctrl
            if (files.All(file => Path.GetExtension(file) == ".vl"))
            {
                if (allowAddDependency)
                {
                    var menu = new ContextMenuStrip();
                    var cmdOpen = menu.Items.Add("Open");
                    var cmdAddDeps = menu.Items.Add("Add as dependency");

                    cmdOpen.Click += (o, ea) => NavigationMenu.Provider.DoOpenDocuments(files);
                    cmdAddDeps.Click += (o, ea) => NavigationMenu.Provider.ActiveDocument.GetOrAddFileDependencies(files).Solution.RestoreAndMakeCurrent();

                    menu.ShowImageMargin = false;
                    // The menu is offset up and left from the drop point by logical units scaled
                    // to the control's DPI.
                    menu.Show(new Point(e.X - this.LogicalToDeviceUnits(160), e.Y - this.LogicalToDeviceUnits(30)));

                    return;
                }

                NavigationMenu.Provider.DoOpenDocuments(files);
            }

            //with Ctrl only, dependency to easily reference a dll
            else if (files.All(file => Path.GetExtension(file) == ".vl" || Path.GetExtension(file) == ".dll"))
            {
                if (allowAddDependency)
                    NavigationMenu.Provider.ActiveDocument.GetOrAddFileDependencies(files).Solution.RestoreAndMakeCurrent();
                else
                    NavigationMenu.Provider.DoOpenDocuments(files.Where(file => Path.GetExtension(file) == ".vl").ToArray());
            }
        }

        /// <summary>
        /// Builds document, symbol and property results for the search text. Document and property
        /// results are deferred queries, while symbol results are collected eagerly into a pooled
        /// list. The final ToList materializes everything before the pooled collections are
        /// returned at method end.
        /// </summary>
        void SymbolFinderControl_ExecuteSearch(SymbolSearchFilter filter, string s)
        {
            var documentResults = Session.CurrentSolution.Documents
                .Where(d => IsBrowsable(d) && ContainsIgnoreCase(d.Name, s))
                .Select(d => new SymbolSearchResult
                {
                    Type = SymbolSearchResultType.Document,
                    Data = d,
                    OpenEditorAction = () => NavigationMenu.Provider.DoOpenDocumentsAsync(new[] { d.FilePath }),
                    FirstLine = Path.GetFileName(d.FilePath),
                    SecondLine = Path.GetDirectoryName(d.FilePath)
                });

            // Caches compiled package lookups per document id during this search, so GetSourceInfo
            // does not scan the packages again for every symbol.
            using var compiledSymbolsLookup = Pooled.GetDictionary<string, CompiledSymbols>();
            using var symbolResults = Pooled.GetList<SymbolSearchResult>();
            using var processTypes = Pooled.GetHashSet<IConcreteTypeSymbol>();

            if (filter.HasFlag(SymbolSearchFilter.Types) || filter.HasFlag(SymbolSearchFilter.Operations))
            {
                // Process definitions sort first, because false orders before true. Their target
                // types therefore land in processTypes before the matching concrete type is
                // reached and skipped as a duplicate.
                var resolveResults = Session.CurrentSolution.GlobalScope.GetSymbols<IDefinitionSymbol>(s, true, false, null)
                    .OrderBy(r => r.ResolvedSymbol is not IProcessDefinitionSymbol);

                foreach (var resolveResult in resolveResults)
                {
                    if (!resolveResult.Success)
                        continue;

                    var symbol = resolveResult.ResolvedSymbol;
                    if (!IsBrowsable(symbol.Element ?? (object)symbol))
                        continue;

                    var openEditorAction = GetOpenCanvasOfDefinitionAction(symbol);
                    if (openEditorAction is null)
                        continue;

                    // A process definition is listed as a patch and its target type is remembered,
                    // so the type is not listed a second time.
                    if (symbol is IProcessDefinitionSymbol process && filter.HasFlag(SymbolSearchFilter.Patches))
                    {
                        AddResult(SymbolSearchResultType.Patch, process, openEditorAction);
                        if (process.TargetType is { } targetType)
                            processTypes.Value.Add(targetType);
                        continue;
                    }

                    if (symbol is IConcreteTypeSymbol type && filter.HasFlag(SymbolSearchFilter.Types))
                    {
                        // Concrete non-interface types are also listed as patches unless a process
                        // already covered them.
                        if (!type.IsInterface)
                        {
                            if (!processTypes.Value.Contains(type))
                                AddResult(SymbolSearchResultType.Patch, type, openEditorAction);
                            continue;
                        }

                        // Interfaces are listed only with the Interfaces flag; otherwise they fall
                        // through and match nothing below.
                        if (filter.HasFlag(SymbolSearchFilter.Interfaces))
                        {
                            AddResult(SymbolSearchResultType.Interface, type, openEditorAction);
                            continue;
                        }
                    }

                    // Static operations are listed as utilities and instance operations as
                    // members, each only when its flag is set.
                    if (filter.HasFlag(SymbolSearchFilter.Operations) && symbol is IOperationDefinitionSymbol operation)
                    {
                        if (operation.IsStatic && filter.HasFlag(SymbolSearchFilter.Utilities))
                            AddResult(SymbolSearchResultType.Utility, operation, openEditorAction);
                        else if (!operation.IsStatic && filter.HasFlag(SymbolSearchFilter.MemberOperations))
                            AddResult(SymbolSearchResultType.Member, operation, openEditorAction);
                    }
                }
            }

            // Matches slot names inside the type definitions of every browsable document; opening
            // such a result goes to the slot's parent node.
            var propertyResults = Session.CurrentSolution.Documents
                .Where(d => IsBrowsable(d))
                .SelectMany(d => d.AllTopLevelDefinitions)
                .Where(r => r.IsAnyTypeDefinition)
                .SelectMany(t => t.SelfOrDefinitionPatch.Slots)
                .Where(p => ContainsIgnoreCase(p.Name, s))
                .Select(t => new SymbolSearchResult
                {
                    Type = SymbolSearchResultType.Property,
                    Data = t.ParentNode,
                    OpenEditorAction = GetOpenCanvasOfNodeAction(t.ParentNode),
                    FirstLine = t.Name,
                    SecondLine = t.ParentDefinition.NameVersionAndModelCategory()
                });

            IEnumerable<SymbolSearchResult> results;
            // The filter must equal one listed value exactly; any other value, including
            // combinations other than All, throws.
            switch (filter)
            {
                case SymbolSearchFilter.All:
                    results = documentResults.Concat(propertyResults).Concat(symbolResults.Value);
                    break;
                case SymbolSearchFilter.Documents:
                    results = documentResults;
                    break;
                case SymbolSearchFilter.Patches:
                case SymbolSearchFilter.Interfaces:
                case SymbolSearchFilter.MemberOperations:
                case SymbolSearchFilter.Utilities:
                    results = symbolResults.Value;
                    break;
                case SymbolSearchFilter.Properties:
                    results = propertyResults;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(filter));
            }

            // Prefix matches come first, then the result type, then the earliest match position,
            // then the shorter text. Example: for "add", "Add" precedes "AddRange", which precedes
            // "Padd".
            SymbolFinderControl.Results = results
                .OrderBy(r => !r.FirstLine.StartsWith(s, StringComparison.CurrentCultureIgnoreCase))
                .ThenBy(r => r.Type)
                .ThenBy(r => r.FirstLine.IndexOf(s, StringComparison.CurrentCultureIgnoreCase))
                .ThenBy(r => r.FirstLine.Length)
                .ToList();

            // The first line is the symbol's default info string and the second line its source.
            void AddResult(SymbolSearchResultType resultType, IDefinitionSymbol symbol, Func<Task> openEditorAction)
            {
                symbolResults.Value.Add(new SymbolSearchResult
                {
                    Type = resultType,
                    Data = symbol,
                    OpenEditorAction = openEditorAction,
                    FirstLine = symbol.GetInfoString(SymbolRendering.DefaultRendering),
                    SecondLine = GetSourceInfo(symbol)
                });
            }

            // A null document id gives null. A loaded document gives its file name. Otherwise the
            // compiled package is taken from the symbol, the cache or the package list, and
            // reported as package name plus relative file path. Null is returned when nothing
            // matches.
            string GetSourceInfo(ICategorizableSymbol symbol)
            {
                var docId = symbol.UniqueId.DocumentId;
                if (docId == null)
                    return null;

                var document = Solution.Documents.FirstOrDefault(d => d.SerializedId == docId);
                if (document is not null)
                    return document.FileName;

                var compiledSymbols = symbol.SymbolSource as CompiledSymbols;
                if (compiledSymbols is null)
                    compiledSymbolsLookup.Value.TryGetValue(docId, out compiledSymbols);
                if (compiledSymbols is null)
                    compiledSymbols = Solution.Compilation.CompiledPackages.FirstOrDefault(p => p.Sources.ContainsKey(docId));

                if (compiledSymbols is not null)
                {
                    compiledSymbolsLookup.Value[docId] = compiledSymbols;
                    return "package: " + Path.GetFileNameWithoutExtension(compiledSymbols.FileNameWithExtension)
                        + "  file: " + ((IReadOnlyDictionary<string, string>)compiledSymbols.Sources).ValueOrDefault(docId);
                }

                return null;
            }
        }

        /// <summary>
        /// Returns true for any non-null handle; a null handle counts only when package browsing is
        /// enabled.
        /// </summary>
        internal static bool IsBrowsable(object handle)
        {
            return handle != null || SettingsManager.Settings.ArePackagesBrowsable.Value;
        }

        /// <summary>
        /// A null text never matches; comparison uses the current culture and ignores case.
        /// </summary>
        internal static bool ContainsIgnoreCase(string text, string value)
        {
            return text != null && text.Contains(value, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Awaits the captured context to switch to the UI thread before reading the views, then
        /// returns each open document once, deduplicated by identity.
        /// </summary>
        async Task<ImmutableArray<Document>> GetDocumentsToBackup()
        {
            await SynchronizationContext;
            return CanvasViews
                .Select(c => c.Canvas.Document)
                .DistinctBy(doc => doc.Identity)
                .ToImmutableArray();
        }

        /// <summary>
        /// Falls back through the forwarder of imported types and the containing type of type-bound
        /// node definitions, recursing as needed. It returns default when no id is found, which
        /// GetDefiningNodeAction treats as not openable.
        /// </summary>
        internal static UniqueId IdForGetDefiningNodeAction(IDefinitionSymbol definition)
        {
            var id = definition.UniqueId;
            if (!id.IsDefault)
                return id;

            if (definition is ImportedConcreteTypeSymbol importedType)
                return importedType._lastForwarder;

            if (definition is INodeDefinitionSymbol nodeDefinition && nodeDefinition.IsBoundToType)
                return IdForGetDefiningNodeAction(nodeDefinition.ContainingType);

            return default;
        }

        private System.ComponentModel.IContainer components = null;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel FInstanceLabel;
        private VL.Lang.View.PatchEditor.Finder.SymbolFinderControl SymbolFinderControl;
        private WeifenLuo.WinFormsUI.Docking.DockPanel FDockPanel;

        /// <summary>
        /// Disposes designer components; the rest of the teardown runs in EditorControl_Disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The finder is added to Controls first, which keeps it in front of the filling dock
        /// panel. The status strip starts hidden.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            statusStrip1 = new StatusStrip();
            FInstanceLabel = new ToolStripStatusLabel();
            FDockPanel = new WeifenLuo.WinFormsUI.Docking.DockPanel();
            SymbolFinderControl = new VL.Lang.View.PatchEditor.Finder.SymbolFinderControl();
            statusStrip1.SuspendLayout();
            SuspendLayout();
            // 
            // statusStrip1
            // 
            statusStrip1.Items.AddRange(new ToolStripItem[] { FInstanceLabel });
            statusStrip1.Location = new Point(0, 600);
            statusStrip1.Name = "statusStrip1";
            statusStrip1.Padding = new Padding(1, 0, 16, 0);
            statusStrip1.Size = new Size(713, 25);
            statusStrip1.TabIndex = 1;
            statusStrip1.Text = "statusStrip1";
            statusStrip1.Visible = false;
            // 
            // FInstanceLabel
            // 
            FInstanceLabel.Name = "FInstanceLabel";
            FInstanceLabel.Size = new Size(72, 20);
            FInstanceLabel.Text = "Not running";
            // 
            // FDockPanel
            // 
            FDockPanel.Dock = DockStyle.Fill;
            FDockPanel.Location = new Point(0, 0);
            FDockPanel.Margin = new Padding(4, 3, 4, 3);
            FDockPanel.Name = "FDockPanel";
            FDockPanel.Size = new Size(713, 625);
            FDockPanel.TabIndex = 6;
            // 
            // SymbolFinderControl
            // 
            SymbolFinderControl.Location = new Point(404, 0);
            SymbolFinderControl.Margin = new Padding(4, 5, 4, 5);
            SymbolFinderControl.Name = "SymbolFinderControl";
            SymbolFinderControl.Size = new Size(306, 65);
            SymbolFinderControl.TabIndex = 5;
            SymbolFinderControl.Visible = false;
            SymbolFinderControl.Resize += FinderControl_Resize;
            // 
            // EditorControl
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(SymbolFinderControl);
            Controls.Add(statusStrip1);
            Controls.Add(FDockPanel);
            Margin = new Padding(4, 3, 4, 3);
            Name = "EditorControl";
            Size = new Size(713, 625);
            statusStrip1.ResumeLayout(false);
            statusStrip1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
