/*
 * Hosts one patch canvas as a dockable editor tab and keeps it in step with the session's
 * solution. The constructor tries to build the canvas view at once, and each later compilation
 * update retries until the document and canvas can be found. Once the view exists,
 * solution-updating events sync the view back into the model, and solution-updated events push the
 * new model into the view. Keyboard messages are first routed to the canvas's key handler and then
 * to the finder, the context menu and the tab menu shortcuts. The window also handles in-canvas
 * search, screen recording, snapshots, and closing the document when no other tab or document
 * still needs it.
 */
using Microsoft.Extensions.Logging;
using Microsoft.VisualStudio.Threading;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using VL.Core;
using VL.Core.Commands;
using VL.Core.Diagnostics;
using VL.Core.Viewer;
using VL.GraphicalEditor.Skia;
using VL.HDE.Forms;
using VL.Lang;
using VL.Lang.Symbols;
using VL.Lang.View;
using VL.Lang.View.PatchEditor.Finder;
using VL.Model;
using VL.Skia;
using VL.UI.Core;
using VL.UI.Core.Viewer;
using VL.UI.Frames;
using WeifenLuo.WinFormsUI.Docking;
using Message = System.Windows.Forms.Message;
using Path = System.IO.Path;

namespace VL.HDE.PatchEditor
{
    using Rectangle = System.Drawing.Rectangle;
    class CanvasWindow : HDEForm, IWindow, ICancelable
    {
        private readonly VLSession session;
        private readonly EditorControl editorControl;

        private CanvasView? canvasView;
        private readonly WindowContext windowContext;
        /// <summary>
        /// Replays the window to subscribers that arrive after initialization; Initialized filters
        /// out null values.
        /// </summary>
        private readonly ReplaySubject<CanvasWindow?> initialized = new();

        /// <summary>
        /// Index into FFinderResults of the result currently shown as the active search mark.
        /// </summary>
        private int FFinderMarkIndex = 0;
        /// <summary>
        /// Search hits in display order; ClearFinderMarks hides their marks and empties the list.
        /// </summary>
        private List<ModelView> FFinderResults = new List<ModelView>();
        private PatchContextMenu? FContextMenu;
        private readonly KeysConverter FKeysConverter = new KeysConverter();


        /// <summary>
        /// Cached path to the canvas inside its document, found once through the GUID and preferred
        /// for later lookups.
        /// </summary>
        private ElementIdentifier? FCanvasIdentifier;
        /// <summary>
        /// Cached serialized id of the document, used to find it again when its file path no longer
        /// matches.
        /// </summary>
        private string? FDocumentId;

        private IContainer? components;
        private FinderControl FinderControl;
        private ContextMenuStrip contextMenuTabPage;
        private ScreenRecorder? FRecorder;


        /// <summary>
        /// Builds the tab from the window context, tries to create the canvas view, and subscribes
        /// to the session events that OnHandleDestroyed unsubscribes.
        /// </summary>
        public CanvasWindow(VLSession session, EditorControl editorControl, WindowContext windowContext) : base(windowContext) 
        {
            InitializeComponent();

            BackColor = Skia.Extensions.ToDrawingColor(CommonStyles.Instance.Patch.Fill.Color);

            // Runs before Canvas can exist, so no Save entry is added yet; UpdateTabName rebuilds
            // the menu once after the canvas is found.
            UpdateContextMenu();

            this.session = session;
            this.editorControl = editorControl;
            this.windowContext = windowContext;
            MenuFactory = new MenuFactory(editorControl, this);

            // Something is needed in the text field as it is not updated afterwards
            Text = "Loading " + Path.GetFileName(ViewModel.Document);
            ToolTipText = ViewModel.Document;

            DockAreas = DockAreas.Float | DockAreas.Document;
            ShowHint = DockState.Document;
           
            // If the document or canvas is not in the current solution yet,
            // Session_CompilationUpdatedAsync retries later.
            TryInit(session.CurrentSolution);

            session.SolutionUpdating += Session_SolutionUpdatingAsync;
            session.SolutionUpdated += Session_SolutionUpdatedAsync;
            session.CompilationUpdated += Session_CompilationUpdatedAsync;
        }

        public CanvasView? CanvasView => canvasView;

        public Canvas? Canvas => canvasView?.Canvas;

        public CanvasViewModel ViewModel => (CanvasViewModel)windowContext.WindowModel;

        /// <summary>
        /// The setter unhooks the backspace handler from the previous menu before hooking the new
        /// one, so only the current menu deletes the selection.
        /// </summary>
        public PatchContextMenu? ContextMenu 
        {
            get => FContextMenu;
            set
            {
                void HandleContextMenuBackSpaceHit()
                {
                    MenuFactory!.DeleteCurrentSelection();
                }

                if (FContextMenu is not null)
                    FContextMenu.OnBackSpaceHit -= HandleContextMenuBackSpaceHit;
                FContextMenu = value;
                if (FContextMenu is not null)
                    FContextMenu.OnBackSpaceHit += HandleContextMenuBackSpaceHit;
            }
        }

        public MenuFactory? MenuFactory { get; }

        /// <summary>
        /// Matches on both the document file path and the canvas's serialized id, because several
        /// canvases can share one document.
        /// </summary>
        public bool IsWindowOf(Canvas canvas)
        {
            return canvas.Document.FilePath == ViewModel.Document && canvas.SerializedId == ViewModel.CanvasId;
        }

        public event EventHandler<VMouseEventArgs>? CanvasMouseDown;

        /// <summary>
        /// Emits this window once its canvas view exists; subscribers that arrive later still
        /// receive it through the replay subject.
        /// </summary>
        public IObservable<CanvasWindow> Initialized => initialized.Where(c => c is not null);

        #region Event Handling
        protected override void OnVisibleChanged(EventArgs e)
        {
            // Hiding the tab deactivates the view, and showing it activates the view again.
            if (Visible)
                canvasView?.OnActivated();
            else
                canvasView?.OnDeActivated();
            base.OnVisibleChanged(e);
        }

        protected override void OnActivated(EventArgs e)
        {
            canvasView?.OnActivated();
            base.OnActivated(e);
        }


        protected override void OnDeactivate(EventArgs e)
        {
            // A floating window keeps its view active when it loses focus; only docked tabs
            // deactivate it.
            if (DockState != DockState.Float)
                canvasView?.OnDeActivated();
            base.OnDeactivate(e);
        }

        /// <summary>
        /// Detaches from the session before disposing the view, so no later update reaches a
        /// disposed view; canvasView is set to null for the null checks elsewhere.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            session.SolutionUpdating -= Session_SolutionUpdatingAsync;
            session.SolutionUpdated -= Session_SolutionUpdatedAsync;
            session.CompilationUpdated -= Session_CompilationUpdatedAsync;

            canvasView?.Dispose();
            canvasView = null;
            base.OnHandleDestroyed(e);
        }
        #endregion

        /// <summary>
        /// Resolves this window's document, first by file path and then by the cached id. When the
        /// id no longer resolves either, the window disposes itself and the method returns null.
        /// </summary>
        private Document? FindDocument(Solution solution)
        {
            // Maybe later search using the identity
            var document = solution.DocumentMap.ValueOrDefault(ViewModel.Document);
            if (document is null)
            {
                // Perhaps the document has been renamed
                if (FDocumentId is not null)
                {
                    document = solution.GetChild(FDocumentId) as Document;
                    if (document is null)
                    {
                        // Document removed from solution
                        FDocumentId = null;
                        Dispose();
                    }
                }
            }
            else if (FDocumentId is null)
            {
                // Remembers the id while the path still matches, so a renamed document can be
                // found again later.
                FDocumentId = document.SerializedId;
            }

            return document;
        }

        /// <summary>
        /// Returns null when a cached identifier no longer resolves, without falling back to the
        /// GUID. Only the first lookup uses the GUID, and it caches the resulting identifier.
        /// </summary>
        private Canvas? FindCanvas(Document document)
        {
            // Preferably look for the element through the identifier
            if (FCanvasIdentifier is not null)
                return document.GetDescendent(FCanvasIdentifier) as Canvas;

            // Otherwise fall back to the id
            var canvas = document.GetElementByGuid(ViewModel.CanvasId) as Canvas;

            var identifier = canvas?.GetElementIdentifier(document);
            FCanvasIdentifier = identifier;

            return canvas;
        }

        /// <summary>
        /// Builds the canvas view and finder wiring once. Later calls return early while canvasView
        /// exists, and a missing document leaves the window waiting for the next call.
        /// </summary>
        private void TryInit(Solution solution)
        {
            if (canvasView != null)
                return;

            var document = FindDocument(solution);
            if (document is null)
                return;

            var canvas = FindCanvas(document);
            if (canvas == null)
            {
                // Close is posted rather than called, so it runs after the current call returns,
                // which for the first call is the constructor.
                SynchronizationContext.Current?.Post(_ => Close(), null);
                return;
            }

            canvasView = new CanvasView(session, editorControl, this, canvas);
            canvasView.CanvasEditor.MouseDown += (s, e) =>
            {
                FinderControl.Hide();
                CanvasMouseDown?.Invoke(s, e);
            };
            // The editor control is added after FinderControl, which InitializeComponent already
            // placed in Controls.
            Controls.Add((Control)canvasView.CanvasEditor);

            UpdateTabName(canvas);
            canvasView.OnActivated();
            canvasView.CanvasView.UpdateScene();


            // Puts the finder at the top right corner; its anchor keeps it there on resize.
            FinderControl.Location = new(ClientSize.Width - FinderControl.Width, 0);
            // Runs a case-insensitive search over the findable views: pads, control points and
            // regions by name, nodes by their node definition text, and canvas labels by canvas
            // name. An empty term only clears the marks and reports zero results.
            FinderControl.ExecuteSearch = (scope, term) =>
            {
                ClearFinderMarks();

                if (!string.IsNullOrEmpty(term))
                {
                  

                    var elements = canvasView.ContainedFindableElements();
                    var pads = elements.OfType<PadView>().Where(p => ContainsIgnoreCase(p.Pad.Name, term));
                    var cps = elements.OfType<ControlPointView>().Where(e => ContainsIgnoreCase(e.ControlPoint.Name, term));
                    var nodes = elements.OfType<NodeView>().Where(e => (e.Node.GetSymbol() as INodeSymbol)?.NodeDefinition.ToString()?.Contains(term, StringComparison.CurrentCultureIgnoreCase) ?? false);
                    var regions = elements.OfType<RegionView>().Where(e => ContainsIgnoreCase(e.Region.Name.ToString(), term));
                    var canvases = elements.OfType<CanvasLabelView>().Where(e => ContainsIgnoreCase(e.Canvas.Name, term));

                    // Casting the pads to ModelView gives Concat a common element type for the
                    // other kinds.
                    IEnumerable<ModelView> results = pads.OfType<ModelView>().Concat(cps).Concat(nodes).Concat(regions).Concat(canvases);

                    foreach (var result in results)
                    {
                        result.ShowSearchMark();
                    }

                    // Sort results into table and go to first
                    if (results.Any())
                    {
                        // Sorts results into rows like reading text: each element's row key is its
                        // vertical distance from the topmost hit divided by 100, rows are ordered
                        // by key, and inside a row the X order from the first OrderBy is kept
                        // because GroupBy keeps source order.
                        var minY = results.Min(r => r.Position.Y);
                        results = results
                            .OrderBy(r => r.Position.X)
                            .GroupBy(r => (r.Position.Y - minY) / 100)
                            .OrderBy(g => g.Key)
                            .SelectMany(d => d);
                    }

                    // Materializing here fixes the order, so ResultSelected indexes the same list
                    // the count was taken from.
                    FFinderResults = results.ToList();
                }
              
                FinderControl.ResultCount = FFinderResults.Count();
            };
            // Moves the active mark from the old index to the selected one and pans the view so
            // the hit sits about a third into the window. Both index checks skip indices past the
            // list end, for example after a new search returned fewer hits.
            FinderControl.ResultSelected = i =>
            {
                if (FFinderResults.Count() > FFinderMarkIndex)
                    FFinderResults[FFinderMarkIndex].IsActiveSearchMark = false;

                FFinderMarkIndex = i;

                if (FFinderResults.Count() > FFinderMarkIndex)
                {
                    FFinderResults[FFinderMarkIndex].IsActiveSearchMark = true;
                    canvasView.PanTo(FFinderResults[FFinderMarkIndex].Position, Width / 3, Height / 3, true);
                }

                canvasView.UpdateScene();
            };
            FinderControl.Exit = () =>
            {
                ClearFinderMarks();
                FinderControl.Hide();
            };

            // Signals initialization before the deferred sync below, once the view and finder are
            // wired.
            initialized.OnNext(this);

            // Deferred to the synchronization context, so the first sync uses the session's
            // solution as it is once the current call has finished.
            SynchronizationContext.Current.Post(_ =>
            {
                var originalDocument = canvasView.Canvas.Document;
                solution = canvasView.SyncViewAndModel(session.CurrentSolution);
                // Carries the document's IsSaved value from before the sync into the new solution,
                // so this opening sync does not change whether the document counts as saved.
                solution = solution.UpdateChildren((Document doc) => doc.Identity == originalDocument.Identity ? doc.WithIsSaved(originalDocument.IsSaved) : doc);
                solution.MakeCurrent(SolutionUpdateKind.All & ~SolutionUpdateKind.CompilationIfNotOlderThanSolution);

                // Selecting a child control gives keyboard shortcuts a target when the form has
                // focus but no active control.
                if (ContainsFocus && ActiveControl is null) // Need to set focus, necessary for shortcuts
                    SelectNextControl(null, true, true, true, true);
            }, null);
        }

        /// <summary>
        /// Set while user-initiated closing runs; nested closing calls and solution-updating
        /// handlers check it and skip their work.
        /// </summary>
        bool isClosing;
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            bool IsOpen(string documentPath)
            {
                // Another tab showing the same document file keeps the document open.
                return editorControl.CanvasWindows.Any(w => w != this && w.ViewModel.Document == documentPath);
            }

            bool IsReferenced(string documentPath)
            {
                // Another document that can reach this file keeps it loaded.
                return session.CurrentSolution.Documents.Any(d => d.FilePath != documentPath && d.ReachableDocuments.Any(a => a.FilePath == documentPath));
            }

            // Only a user close can close the document; other close reasons and re-entrant calls
            // go straight to the base handler.
            if (isClosing || e.CloseReason != CloseReason.UserClosing)
            {
                base.OnFormClosing(e);
                return;
            }

            isClosing = true;
            try
            {
                var filePath = ViewModel.Document;

                // Only close if no open / referenced
                if (!IsOpen(filePath) && !IsReferenced(filePath))
                {
                    var document = session.Documents.FirstOrDefault(d => d.FilePath == filePath);
                    if (document is not null)
                    {
                        var solution = session.CurrentSolution;
                        // May ask the user about unsaved changes; getting back the unchanged
                        // solution means the user cancelled, and then the tab stays open.
                        var newSolution = session.CloseDocument(document.Identity, showDialogIfChanged: true);
                        if (newSolution == solution)
                        {
                            // Cancelled
                            e.Cancel = true;
                        }
                    }
                }

                base.OnFormClosing(e);
            }
            finally
            { 
                // Reset in finally so an exception from CloseDocument cannot leave the window
                // marked as closing.
                isClosing = false;
            }
        }

        public bool IsClosing => isClosing;

        private string? tabName;

        /// <summary>
        /// Sets Text only when the display name changes and refreshes the tooltip on every call.
        /// The first call after the canvas exists rebuilds the tab menu so it includes the Save
        /// entry.
        /// </summary>
        private void UpdateTabName(Canvas canvas)
        {
            var newName = NavigationMenuControl.GetTabDisplayName(canvas);
            if (newName != tabName)
                Text = tabName = newName;

            ToolTipText = NavigationMenuControl.GetToolTipText(canvas);

            if (!contextMenuInitialized)
            {
                contextMenuInitialized = true;
                UpdateContextMenu();
            }
        }

        private bool contextMenuInitialized;

        /// <summary>
        /// Replaces the tab context menu items with a fresh set from GetTabContextMenuEntries;
        /// layout is suspended while the items change.
        /// </summary>
        private void UpdateContextMenu()
        {
            contextMenuTabPage.SuspendLayout();
            contextMenuTabPage.Items.Clear();

            var customEntries = GetTabContextMenuEntries();
            foreach (var entry in customEntries)
                contextMenuTabPage.Items.Add(entry);

            contextMenuTabPage.ResumeLayout(false);
        }

        /// <summary>
        /// Runs before a solution becomes current and can replace args.Solution. It closes the tab
        /// when its canvas is gone, puts the canvas into debug mode if the view was never built,
        /// and otherwise writes the view's state into the incoming solution.
        /// </summary>
        private Task Session_SolutionUpdatingAsync(object sender, SolutionUpdateEventArgs args)
        {
            if (IsClosing)
                return Task.CompletedTask;

            var document = FindDocument(args.Solution);
            if (document is null)
                return Task.CompletedTask;

            var canvas = FindCanvas(document);
            if (canvas is null)
            {
                // The canvas does no longer exist in the solution
                Close();
                return Task.CompletedTask;
            }

            if (canvasView == null)
            {
                // We're about to open this window for the first time ever and certainly are the only showing this document.
                // Make sure it opens in debugging mode!
                canvas = canvas.PutIntoDebugMode();
                // Replaces the incoming solution with the one holding the debug-mode canvas, so
                // that solution becomes current.
                args.Solution = canvas.Solution;
                return Task.CompletedTask;
            }

            args.Solution = canvasView.SyncViewAndModel(args.Solution);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Runs after a solution became current. It maps the view's canvas into the new solution,
        /// follows a move to another file, refreshes the tab name and, for canvas-level updates,
        /// hands the new canvas to the view.
        /// </summary>
        private async Task Session_SolutionUpdatedAsync(object sender, SolutionUpdateEventArgs args)
        {
            if (canvasView == null)
                return;

            var canvas = args.Solution.GetNewElement(canvasView.Canvas);
            if (canvas is null)
                return;

			// If the canvas moved to a new file, update the view model
			if (canvas.Document.FilePath != ViewModel.Document)
            {
				// The view model is a record, so a copy with the new path replaces it on the
				// window context.
				windowContext.WindowModel = ViewModel with { Document = canvas.Document.FilePath };
			}

			UpdateTabName(canvas);

            // Update scene and draw, really only necessary when the canvas changed (did change for tabs as those are not removed on document close)
            // Screen recorder will draw every frame, so it doesn't need the update
            if ((args.Kind & SolutionUpdateKind.Canvas) > 0)
            {
                try
                {
                    // Yields once, so the model swap runs after the current update handler has
                    // returned.
                    await Task.Yield();

                    // canvasView is checked again because the window may have been torn down
                    // during the yield; a busy mouse handler skips the swap, and the message below
                    // is logged instead.
                    if (canvasView != null && canvasView.MouseHandlerIsIdle)
                    {
                        if (canvas != canvasView.Model)
                        {
                            // Model might change by explorer or undo / redo
                            // Outside of mouse handler so Explorer / mouse handler show item they should be showing
                            canvasView.Model = canvas;
                            if (Visible)
                                canvasView.RequestUpdateSceneAndDraw();
                        }
                    }
                    else
                    {
                        session.DefaultLogger.LogDebug("Skipped setting model of {Text} because UI is busy.", Text);
                    }
                }
                catch (OperationCanceledException)
                {
                }
            }
        }

        /// <summary>
        /// Each compilation update retries initialization; TryInit returns at once when the view
        /// already exists.
        /// </summary>
        private Task Session_CompilationUpdatedAsync(object sender, CompilationUpdateEventArgs args)
        {
            TryInit(args.Solution);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Returns true when there is no view yet and false while the graph editor has focus.
        /// Otherwise it returns true only when the graph editor is empty and the finder is hidden.
        /// </summary>
        public bool AcceptInput()
        {
            if (canvasView == null)
                return true;

            if (canvasView.GraphEditor.HasFocus)
                return false;

            return canvasView.GraphEditor.IsEmpty && !FinderControl.Visible;
        }

        /// <summary>
        /// Forwards raw key messages to the canvas's key handler, then handles finder keys, Escape
        /// and menu shortcuts when the canvas accepts input. Keys that are not handled fall through
        /// to the base class.
        /// </summary>
        protected override bool ProcessKeyPreview(ref Message m)
        {
            if (canvasView == null)
            {
                return base.ProcessKeyPreview(ref m);
            }

            bool forwardKey = false;
            // Combines the virtual key from WParam with the currently held modifiers, so shortcuts
            // like Ctrl+S compare equal to menu ShortcutKeys.
            Keys Data = (Keys)(m.WParam.ToInt32() | (int)ModifierKeys);
            KeyEventArgs KeyData = new KeyEventArgs(Data);
            // Only a single-character conversion, such as "A", is treated as a typed character for
            // KeyPress.
            String KeyChar = FKeysConverter.ConvertToString(Data);
            KeyPressEventArgs keyCharEvent = null;
            if (KeyChar != null && KeyChar.Length == 1)
            {
                keyCharEvent = new KeyPressEventArgs(KeyChar[0]);
            }

            // Key-down and system key-down messages, the second sent for Alt combinations.
            if (m.Msg == 0x100 || m.Msg == 0x0104)
            {
                // A key the canvas already holds down is auto-repeat, so it is dropped and the
                // canvas sees one KeyDown per physical press (Mono sets bit 30 of lParam, the
                // key's previous state, on every key down).
                bool repeatedKeyPress = canvasView.KeyEventHandler.IsPressed((VL.Lib.IO.Keys)KeyData.KeyCode);
                if (!repeatedKeyPress)
                {
                    canvasView.KeyEventHandler.KeyDown(canvasView, KeyData.ToVKeyEventArgs());
                }
            }
            else if (m.Msg == 0x101 || m.Msg == 0x105) //KeyUp or Sys dito
            {
                // The character event is raised on key up, before KeyUp, so the canvas gets one
                // KeyPress per released printable key.
                if (keyCharEvent != null)
                {
                    canvasView.KeyEventHandler.KeyPress(canvasView, keyCharEvent.ToVKeyPressEventArgs());
                }
                canvasView.KeyEventHandler.KeyUp(canvasView, KeyData.ToVKeyEventArgs());
            }

            // Shortcut handling also runs while the explorer or a collection editor owns the
            // mouse, not only when it is idle.
            if (AcceptInput() && canvasView.MouseHandlerIsIdleOrExplorerOrCollection)
            {

                if (m.Msg == 0x100)
                {
                    if (KeyData.KeyCode == Keys.Escape)
                    {
                        // Escape hides search marks and stops any overlay recordings without
                        // waiting for them.
                        ClearFinderMarks();
                        // Stop any recording
                        session.RunAndForget(StopAnyRecordingAsync);
                    }
                    else if ((int)KeyData.KeyData == (int)Shortcuts.Finder)
                    {
                        // The finder opens pre-filled with the name of the selected element only
                        // when exactly one element of a kind is selected, checked for pads,
                        // control points, nodes and regions in that order; otherwise it opens
                        // empty.
                        string initString = String.Empty;
                        if (canvasView.SelectedNodes.OfType<PadView>().Count() == 1)
                        {
                            initString = canvasView.SelectedNodes.OfType<PadView>().First().Pad.Name;
                        }
                        else if (canvasView.SelectedNodes.OfType<ControlPointView>().Count() == 1)
                        {
                            initString = canvasView.SelectedNodes.OfType<ControlPointView>().First().ControlPoint.Name;
                        }
                        else if (canvasView.SelectedNodes.OfType<NodeView>().Count() == 1)
                        {
                            initString = canvasView.SelectedNodes.OfType<NodeView>().First().Node.Name.ToString();
                        }
                        else if (canvasView.SelectedNodes.OfType<RegionView>().Count() == 1)
                        {
                            initString = canvasView.SelectedNodes.OfType<RegionView>().First().Region.Name.ToString();
                        }
                        FinderControl.SearchFor(initString);
                    }
                    else if (!KeyData.Control && KeyData.KeyCode == Keys.F3)
                    {
                        if (!FinderControl.Visible)
                        {
                            // F3 without Ctrl repeats the last search when the finder is closed.
                            FinderControl.Continue();
                        }
                    }
					else if (FinderControl.Visible && (KeyData.KeyCode == Keys.Up
						|| KeyData.KeyCode == Keys.Down
                        || KeyData.KeyCode == Keys.Left
                        || KeyData.KeyCode == Keys.Right
						|| KeyData.KeyCode == Keys.Back
						|| KeyData.KeyCode == Keys.Delete))
					{
						// While the finder is open, arrow, Back and Delete keys go to normal
						// processing so the finder can handle them instead of the canvas.
						return base.ProcessKeyPreview(ref m);
					}
					else if (KeyData.KeyCode == Keys.Back)
                    {
                        forwardKey = true;
                    }
                    else
                    {
                        forwardKey = true;
                    }
                }

                // Forwarded key downs and every system key down are tried as shortcuts.
                if (forwardKey || m.Msg == 0x0104)
                {
                    var key = KeyData.KeyCode;
                    switch (key)
                    {
                        case Keys.ControlKey: 
                        case Keys.ShiftKey: 
                        case Keys.Menu:
                        case Keys.LShiftKey:
                        case Keys.RShiftKey: 
                        case Keys.LControlKey:
                        case Keys.RControlKey: 
                        case Keys.LMenu: 
                        case Keys.RMenu:
                        case Keys.Modifiers:
                            // A modifier key pressed alone cannot be a shortcut, so it goes to
                            // normal processing.
                            return base.ProcessKeyPreview(ref m);
                        default:
                            break;
                    }
                    bool shortCutHandled = false;
                    if (ContextMenu is not null)
                    {
                        shortCutHandled = ContextMenu.PerformShortCut(KeyData);
                    }

                    if (!shortCutHandled)
                    {
                        // Falls back to the tab menu and clicks the first enabled item whose
                        // shortcut equals the full key combination, such as Save.
                        foreach (ToolStripMenuItem menuItem in TabPageContextMenuStrip.Items)
                        {
                            if (menuItem.Enabled && menuItem.ShortcutKeys == KeyData.KeyData)
                            {
                                menuItem.PerformClick();
                                return true;
                            }
                        }
                    }

                    if (shortCutHandled)
                    {
                        return true;
                    }
                }
            }

            return base.ProcessKeyPreview(ref m);
        }

        /// <summary>
        /// Offers command keys to the patch context menu first when the canvas accepts input, and
        /// passes them to the base class otherwise.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            bool shortCutHandled = false;

            if (AcceptInput())
            {
                if (ContextMenu is not null)
                {
                    KeyEventArgs KeyData = new KeyEventArgs((Keys)(msg.WParam.ToInt32() | (int)ModifierKeys));
                    shortCutHandled = ContextMenu.PerformShortCut(KeyData);
                }
            }
            

            if (shortCutHandled)
                return true;
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Drops results whose view is no longer in a parent body before hiding the marks, then
        /// empties the list.
        /// </summary>
        private void ClearFinderMarks()
        {
            FFinderResults = FFinderResults.Where(v => v.Body.Parent != null).ToList();
            foreach (var result in FFinderResults)
            {
                result.HideSearchMark();
            }
            FFinderResults.Clear();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates a hidden finder anchored to the top right and the tab context menu that
        /// UpdateContextMenu fills.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            FinderControl = new FinderControl();
            contextMenuTabPage = new ContextMenuStrip(components);
            contextMenuTabPage.SuspendLayout();
            SuspendLayout();
            // 
            // FinderControl
            // 
            FinderControl.Location = new Point(0, 0);
            FinderControl.Name = "FinderControl";
            FinderControl.Size = new Size(164, 28);
            FinderControl.TabIndex = 6;
            FinderControl.Visible = false;
            FinderControl.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            // 
            // contextMenuTabPage
            // 
            contextMenuTabPage.Name = "contextMenuTabPage";
            contextMenuTabPage.Size = new Size(116, 70);
            // 
            // CanvasWindow
            // 
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(800, 450);
            Text = "CanvasWindow";
            Controls.Add(FinderControl);
            TabPageContextMenuStrip = contextMenuTabPage;
            contextMenuTabPage.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Used to return to the UI thread before recorder and overlay work.
        /// </summary>
        private Microsoft.VisualStudio.Threading.JoinableTaskFactory TaskFactory => editorControl.TaskFactory;

        /// <summary>
        /// Starts a recording when none runs, and otherwise stops the running one and saves it.
        /// </summary>
        public async Task ToggleRecordingAsync()
        {
            if (FRecorder is null)
            {
                StartRecording();
            }
            else { 
                await StopRecordingAsync();
            }
        }

        /// <summary>
        /// Records the graph editor window, or a canvas-space sub-area of it, at the frame rate
        /// from the settings.
        /// </summary>
        public void StartRecording(Rectangle? subRect = null)
        {
            if (canvasView == null)
                return;

            FRecorder = new ScreenRecorder();

            var editor = canvasView.GraphEditor;
            var fullRect = new Rectangle(0, 0, editor.Width, editor.Height);
            var rect = SubRectify(fullRect, subRect);
            FRecorder.Start(editor.Handle, SettingsManager.Settings.RecorderFPS.Value, rect, true);
        }

        /// <summary>
        /// Stops recording on the UI thread, writes the GIF next to the document on a pool thread,
        /// opens it through the shell if the setting asks for it, and then releases the recorder so
        /// a new one can start.
        /// </summary>
        public async Task<string> StopRecordingAsync()
        {
            await TaskFactory.SwitchToMainThreadAsync();
            FRecorder!.Stop();
            var filepath = GetFilenameFromSelectedCanvas(".gif");
            await Task.Run(() =>
            {
                FRecorder.SaveGIF(filepath);
            });

            if (SettingsManager.Settings.RecorderAutoOpen.Value)
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(filepath) { UseShellExecute = true });
            }
            FRecorder.Dispose();
            FRecorder = null;

            return filepath;
        }

        /// <summary>
        /// Captures the graph editor, or a sub-area, to the clipboard and to a PNG next to the
        /// document. A capture failure is logged, and the path is still returned.
        /// </summary>
        public string? Snapshot(bool includeCursor, Rectangle? subRect = null, string name = "", Point? cursorPos = null)
        {
            if (canvasView == null)
                return null;

            var filepath = GetFilenameFromSelectedCanvas(".png", name);

            var editor = canvasView.GraphEditor;
            var fullRect = new Rectangle(0, 0, editor.Width, editor.Height);
            var rect = SubRectify(fullRect, subRect);
            if (cursorPos.HasValue)
            {
                var scale = canvasView.CanvasEditor.ZoomFactor;
                // Cursor coordinates are scaled by the zoom factor, so with a factor of 1.5 the
                // position (100, 40) becomes (150, 60).
                cursorPos = new Point((int)(cursorPos.Value.X * scale), (int)(cursorPos.Value.Y * scale));
            }

            try
            {
                var sc = new ScreenCapture();
                using (var image = sc.CaptureWindow(editor.Handle, false, rect, includeCursor, cursorPos))
                {
                    Clipboard.SetImage(image);
                    image.Save(filepath, ImageFormat.Png);
                }
            }
            catch (Exception e)
            {
                AppHost.Global.DefaultLogger.LogWarning(e, "Saving screenshot failed: " + filepath);
            }

            return filepath;
        }

        /// <summary>
        /// Stops the recordings of every overlay view, one after another on the UI thread; this
        /// does not touch the window's own recorder.
        /// </summary>
        public async Task StopAnyRecordingAsync()
        {
            if (canvasView == null)
                return;

            await TaskFactory.SwitchToMainThreadAsync();
            foreach (var o in canvasView.OverlayViews)
            {
                await o.StopRecordingAsync();
            }
        }

        #region CapturingUtils

        /// <summary>
        /// Builds a path in the document's folder from the document file name, the canvas name or,
        /// if it has none, its parent node's full name, then the optional name or a timestamp. For
        /// example, Main.vl with canvas Foo and name "a:b" gives Main-Foo-ab.png, since ':' is an
        /// invalid file name character on Windows.
        /// </summary>
        private string? GetFilenameFromSelectedCanvas(string extension, string? name = "")
        {
            if (Canvas is null)
                return null;

            var basePath = Path.GetDirectoryName(Canvas.Document.FilePath);
            var baseName = Path.GetFileNameWithoutExtension(Canvas.Document.FilePath);

            // append node|pin|tab to the name
            if (Canvas.Name is null)
                baseName = baseName + "-" + Canvas.ParentNode.Name.FullName;
            else if (Canvas.Name is not null)
                baseName = baseName + "-" + Canvas.Name;

            // try to append optional string name, make sure there are no invalid path chars within
            string? suffixname = name;
            if (!string.IsNullOrWhiteSpace(suffixname))
            {
                // Escapes the invalid characters so they can sit inside a regex character class,
                // which then removes every occurrence.
                string invalidChars = System.Text.RegularExpressions.Regex.Escape(new string(Path.GetInvalidFileNameChars()));
                string invalidRegStr = string.Format(@"[{0}]", invalidChars);
                var invalidRegex = new System.Text.RegularExpressions.Regex(invalidRegStr);
                suffixname = invalidRegex.Replace(suffixname, "");
            }
            // If the cleaned name is empty or only whitespace, a timestamp after an underscore is
            // used instead.
            if (!string.IsNullOrWhiteSpace(suffixname))
                baseName = baseName + "-" + suffixname;
            else
            {
                // or fallback to a date
                var date = DateTime.Now.ToString("yyyy.MM.dd-HH.mm.ss");
                baseName = baseName + "_" + date;
            }

            return Path.Combine(basePath, baseName + extension);
        }

       
        /// <summary>
        /// Writes the whole graph editor area as an SVG next to the document.
        /// </summary>
        public void SnapshotToSvg()
        {
            if (canvasView == null)
                return;

            var editor = canvasView.GraphEditor;
            var fullRect = new Rectangle(0, 0, editor.Width, editor.Height);
            editor.PrintToSvg(GetFilenameFromSelectedCanvas(".svg"), fullRect);
        }

        /// <summary>
        /// Returns the intersection between rectInPixel and subRect in the same space
        /// </summary>
        private Rectangle SubRectify(Rectangle rectInPixel, Rectangle? subRect = null)
        {
            if (subRect != null)
            {
                // Converts the canvas-space rectangle to view space and then from logical to
                // device pixels. At 150% scaling, a view rectangle of (10, 20, 100, 50) becomes
                // (15, 30, 150, 75) and is offset by rectInPixel's top left corner.
                var subInView = canvasView.ToViewSpace(subRect.Value).ToRectangle();
                subInView.X = this.LogicalToDeviceUnits(subInView.X);
                subInView.Y = this.LogicalToDeviceUnits(subInView.Y);
                subInView.Size = this.LogicalToDeviceUnits(subInView.Size);
                rectInPixel = new Rectangle(
                    rectInPixel.Left + subInView.Left,
                    rectInPixel.Top + subInView.Top,
                    subInView.Width,
                    subInView.Height);
            }

            return rectInPixel;
        }
        #endregion

        #region Menus
        /// <summary>
        /// Entries are created lazily, so the Save entry appears only if a document is known when
        /// UpdateContextMenu enumerates them.
        /// </summary>
        private IEnumerable<ToolStripMenuItem> GetTabContextMenuEntries()
        {
            if (Canvas?.Document is not null)
            {
                yield return new ToolStripMenuItem($"Save {Canvas.Document.FileName}", null, (s, e) => Save(), Shortcuts.SaveDocument.ToNative());
            }

            yield return new ToolStripMenuItem("Close", null, (s, e) => Close());
            yield return new ToolStripMenuItem("Close All", null, (s, e) => CloseAll());
            yield return new ToolStripMenuItem("Close Other Tabs", null, (s, e) => CloseAllButThis());
            yield return new ToolStripMenuItem("Duplicate", null, (s, e) => Duplicate());
        }

        private void Save()
        {
            var document = Canvas?.Document;
            if (document is not null)
            {
                session.SaveDocument(document);
            }
        }

        void CloseAll()
        {
            // Copies the list before closing, so closing windows does not change the sequence
            // being iterated.
            editorControl.CanvasWindows
             .ToList()
             .ForEach(window => window.Close());
        }

        void CloseAllButThis()
        {
            editorControl.CanvasWindows
               .Where(window => !ReferenceEquals(window, this))
               .ToList()
               .ForEach(window => window.Close());
        }

        private void Duplicate()
        {
            // Opens another window from this window's description.
            var duplicate = editorControl.WindowManager.CreateWindow(windowContext.WindowDescription, true);
        }


        bool ICancelable.IsDisposed => IsDisposed;
        #endregion

        /// <summary>
        /// Null text counts as no match; the comparison uses the current culture and ignores case.
        /// </summary>
        internal static bool ContainsIgnoreCase(string? text, string term)
        {
            return text != null && text.Contains(term, StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
