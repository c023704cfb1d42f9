/*
 * Hosts the patch editor, with one graph editor for each open canvas, of which only the selected
 * one is parented into the editor panel at a time. It also holds an in-canvas finder, a symbol
 * finder, a navigation menu with tabs and history, and screen snapshot and recording tools.
 * Opening a patch runs OpenCanvasOfNode, then OpenCanvas, then NewCanvas when no view exists yet,
 * and then the navigation menu, whose PatchActivated callback is SelectCanvas; that callback swaps
 * the visible editor and the selection provider. The Session setter subscribes to runtime and
 * solution events, and each compilation update remaps every open view to its canvas in the new
 * solution or closes it. Keys are previewed here and routed to the selected canvas, the finders
 * and the menu shortcuts.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using VL.Model;
using VL.Core.Viewer;
using VL.Core.Properties;
using VL.GraphicalEditor.Piccolo;
using VL.HDE.Forms;
using VL.HDE.SymbolBrowsers;
using VL.Lang;
using VL.Lang.Symbols;
using VL.Lang.Utils;
using VL.Lang.View;
using VL.Lang.View.PatchEditor.Finder;

namespace VL.HDE.PatchEditor
{
    public class EditorControl : UserControl, IViewer
    {
        /// <summary>
        /// The editor currently shown inside EditorPanel. It is null when nothing is selected or
        /// the selected editor was closed, and SelectedCanvasView and SelectedCanvas derive from
        /// it.
        /// </summary>
        private GraphEditor FSelectedEditor;
        /// <summary>
        /// One editor per open canvas, each carrying its CanvasView in Tag; CanvasViews,
        /// CloseCanvas and SetSolution all read the view through that Tag, so NewCanvas must set it
        /// before adding the editor.
        /// </summary>
        private readonly List<GraphEditor> FEditors = new List<GraphEditor>();
        /// <summary>
        /// Lazily re-evaluated over the current editors, so it reflects tabs opened or closed after
        /// the enumerable was obtained.
        /// </summary>
        public IEnumerable<Canvas> OpenPatches => CanvasViews.Select(v => v.Canvas);

        private FormManager FFormManager;
        private readonly ISelectionService FSelectionService;
        private readonly IViewerService FViewerService;

        private Ref<NodeBrowser> FNodeBrowserRef;
        private bool FCoordinateSystemVisible;
        public Tooltip Tooltip => Tooltip.Instance;

        public ReferenceForm ReferencePopup = new ReferenceForm();

        /// <summary>
        /// Setting the flag pushes the value to every currently open view; views created later are
        /// not touched by this setter.
        /// </summary>
        public bool CoordinateSystemVisible
        {
            get => FCoordinateSystemVisible;
            set
            {
                FCoordinateSystemVisible = value;
                foreach (var canvasView in CanvasViews)
                {
                    canvasView.CoordinateSystem.Visible = value;
                }
            }
        }

        public void ToggleCoordinateSystem()
        {
            CoordinateSystemVisible = !CoordinateSystemVisible;
        }

        /// <summary>
        /// The area between the navigation menu and the mover panel. For example, with Height 542,
        /// a 24 px menu and a 9 px mover panel, it is Rectangle(0, 24, Width, 509).
        /// </summary>
        public Rectangle ContentRect
        {
            get
            {
                var navHeight = NavigationMenu.Height;
                return new Rectangle(
                    0,
                    navHeight,
                    Width,
                    Height - navHeight - MoverPanel.Height);
            }
        }

        private PatchContextMenu FContextMenu;
        public PatchContextMenu ContextMenu
        {
            get => FContextMenu;
            // Unhooks the backspace handler from the previous menu first, so a replaced menu no
            // longer triggers deletion and the handler is never attached twice.
            set
            {
                if (FContextMenu != null)
                    FContextMenu.OnBackSpaceHit -= HandleContextMenuBackSpaceHit;

                FContextMenu = value;
                FContextMenu.OnBackSpaceHit += HandleContextMenuBackSpaceHit;
            }
        }

        public IEnumerable<Canvas> TabCanvases => FNavigationMenu.TabCanvases;

        public NavigationMenuControl NavigationMenu => FNavigationMenu;

        /// <summary>
        /// Closes only the selected editor; windowIsGone reports true when that left no editors,
        /// which callers can use to close the host window.
        /// </summary>
        public void CloseActiveTab(out bool windowIsGone)
        {
            if (FSelectedEditor != null)
                CloseEditor(FSelectedEditor);

            windowIsGone = FEditors.Count == 0;
        }

        private bool FIsStandalone;

        public bool IsStandalone => FIsStandalone;

        public System.Threading.SynchronizationContext UIContext { get; private set; }

        /// <summary>
        /// Index into FFinderResults of the result currently highlighted as the active search mark.
        /// </summary>
        private int FFinderMarkIndex;

        /// <summary>
        /// Views currently marked by the in-canvas finder, in the spatial order built by
        /// ExecuteSearch.
        /// </summary>
        List<ModelView> FFinderResults = new List<ModelView>();
        private IStyle NormalBackStyle;
        private IStyle StoppedBackStyle;
        private RunMode FMode;
        private RunMode FInitialModel;

        public EditorControl(VLSession session, FormManager formManager, Ref<NodeBrowser> nodeBrowserRef, bool isStandalone)
        {
            InitializeComponent();

            EditorPanel.DragEnter += EditorPanel_DragEnter;
            EditorPanel.DragOver += EditorPanel_DragOver;
            EditorPanel.DragDrop += EditorPanel_DragDrop;

            EditorPanel.AllowDrop = true;

            // The Session setter subscribes to runtime and solution events of this session, so it
            // must run before anything that expects those updates.
            Session = session;
            FSolution = session.CurrentSolution;
            FSelectionService = new SelectionService();
            FViewerService = new ViewerService();
            // This control registers itself as the active viewer of its own viewer service, which
            // SelectCanvas later hands to MenuFactory.
            FViewerService.ActiveViewer = this;
            FFormManager = formManager;
            FIsStandalone = isStandalone;

            // The mover panel is only active when the editor runs as a standalone window.
            MoverPanel.Active = isStandalone;

            // Tab activation routes to SelectCanvas and middle-click routes to CloseCanvas, so the
            // navigation menu drives which editor is shown.
            FNavigationMenu.PatchActivated = SelectCanvas;
            FNavigationMenu.PatchMiddleClicked = CloseCanvas;
            FNavigationMenu.Provider = new NavigationMenuProvider(FSession, formManager, null, this);

            // Gives the mover panel a height of the system frame border plus 5 pixels, so it stays
            // grabbable on any border setting.
            MoverPanel.Height = SystemInformation.FrameBorderSize.Height + 5;
            NormalBackStyle = Styles.Catalog(".patch");
            StoppedBackStyle = Styles.Catalog(".patch-paused");
            MoverPanel.BackColor = NormalBackStyle.Fill.Color;
            BackColor = NormalBackStyle.Fill.Color;

            FNodeBrowserRef = nodeBrowserRef;

            Focus();
            
            DropDownMenuScrollWheelHandler.Enable(true);
            
            CreateControl();

            this.GotFocus += (object sender, EventArgs ea) => {
                this.Tooltip.Recreate();
            };

            // Assigning Mode runs its setter, which also colours the panels and labels from the
            // current run mode, so the initial colours match the runtime state.
            Mode = FInitialModel = Session.RuntimeHost.Mode;

            // The in-canvas search clears the old marks, then matches the search text
            // case-insensitively against pad, control point, node, region and canvas label names
            // in the selected canvas; an empty text leaves no results and a count of zero.
            FinderControl.ExecuteSearch = (f, s) =>
            {
                ClearFinderMarks();
                if (!string.IsNullOrEmpty(s))
                {
                    var canvasElements = this.SelectedCanvasView.ContainedFindableElements();

                    var pads = canvasElements.OfType<PadView>().Where(p => p.Pad.Name.Contains(s, StringComparison.CurrentCultureIgnoreCase));
                    var controlPoints = canvasElements.OfType<ControlPointView>().Where(e => e.ControlPoint.Name.Contains(s, StringComparison.CurrentCultureIgnoreCase));
                    var nodes = canvasElements.OfType<NodeView>().Where(e => e.Node.Name.ToString().Contains(s, StringComparison.CurrentCultureIgnoreCase));
                    var regions = canvasElements.OfType<RegionView>().Where(e => e.Region.Name.ToString().Contains(s, StringComparison.CurrentCultureIgnoreCase));
                    var labels = canvasElements.OfType<CanvasLabelView>().Where(e => e.Canvas.Name.Contains(s, StringComparison.CurrentCultureIgnoreCase));

                    var allMatches = pads.OfType<ModelView>().Concat(controlPoints).Concat(nodes).Concat(regions).Concat(labels);
                    foreach (var match in allMatches)
                        match.ShowSearchMark();

                    // We want to sort the list - wrt spatial X and Y - so that the behaviour of
                    // the search is more predictable.
                    if (allMatches.Any())
                    {
                        // As clusters are fuzzy and whenever we group "similar" elements this introduces
                        // disjointation, we will use groups based on vertical position.
                        var minY = allMatches.Min(r => r.Position.Y);
                        // Orders by X first and then groups by the vertical offset from the
                        // topmost match divided by 100, with groups in key order. For example,
                        // matches at (50,200), (10,200) and (30,100) give minY 100 and keys 1, 1
                        // and 0, so the result order is (30,100), (10,200), (50,200).
                        allMatches = allMatches
                            .OrderBy(r => r.Position.X)
                            .GroupBy(r => (r.Position.Y - minY) / 100f)
                            .OrderBy(g => g.Key)
                            .SelectMany(d => d);
                    }

                    // Materialised once, so the result indices used by ResultSelected stay stable
                    // and the lazy query is not evaluated again.
                    FFinderResults = allMatches.ToList();
                }

                FinderControl.ResultCount = FFinderResults.Count();
            };

            // Moves the active mark from the previous index to index i and pans the view so the
            // result sits at one third of the width and height. Both steps are guarded by the
            // result count, so a stale index after a new search is simply skipped.
            FinderControl.ResultSelected = (int i) => {
                if (FFinderResults.Count() > FFinderMarkIndex)
                    FFinderResults[FFinderMarkIndex].IsActiveSearchMark = false;

                FFinderMarkIndex = i;

                if (FFinderResults.Count() > FFinderMarkIndex)
                {
                    FFinderResults[FFinderMarkIndex].IsActiveSearchMark = true;
                    this.SelectedCanvasView.PanTo(FFinderResults[FFinderMarkIndex].Position,Width/3, Height / 3, true);
                }

                this.SelectedCanvasView.UpdateScene();
            };

            // The symbol search builds lazy queries over the whole current solution for documents,
            // type definitions, operation definitions, patch members and type slots, all matched
            // case-insensitively, and the filter f picks which of them become the results.
            SymbolFinderControl.ExecuteSearch = (f, s) =>
            {
                var documents = from d in FSession.CurrentSolution.Documents where d.Name.Contains(s, StringComparison.CurrentCultureIgnoreCase) select new VL.Lang.View.PatchEditor.Finder.SymbolSearchResult()
                {
                    Type = VL.Lang.View.PatchEditor.Finder.SymbolSearchResultType.Document,
                    Data = d,
                    FirstLine = Path.GetFileName(d.FilePath),
                    SecondLine = Path.GetDirectoryName(d.FilePath),
                };

                // Memoized because both the types and the utilities queries enumerate these
                // definitions; without it the name matching would run twice.
                var typeDefinitions = FSession.CurrentSolution.AllTopLevelDefinitions.Where(d => d.NameVersionAndModelCategory().Contains(s, StringComparison.CurrentCultureIgnoreCase)).Memoize();
                var types = from d in typeDefinitions where d.IsAnyTypeDefinition select new VL.Lang.View.PatchEditor.Finder.SymbolSearchResult()
                {
                    Type = VL.Lang.View.PatchEditor.Finder.SymbolSearchResultType.Patch,
                    Data = d,
                    FirstLine = d.NameVersionAndModelCategory(),
                    SecondLine = Path.GetFileName(d.Document.FilePath),
                };
                // Operation definitions show their parent definition as the second line, or an
                // empty string when there is no parent definition.
                var utilities = from d in typeDefinitions where d.IsOperationDefinition select new VL.Lang.View.PatchEditor.Finder.SymbolSearchResult()
                {
                    Type = VL.Lang.View.PatchEditor.Finder.SymbolSearchResultType.Utility,
                    Data = d,
                    FirstLine = d.NameVersionAndModelCategory(),
                    SecondLine = d.ParentDefinition?.NameVersionAndModelCategory() ?? ""
                };

                // Members are the patches of all top-level definitions; each result carries the
                // patch's parent node, so selecting it opens that node's canvas.
                var members = from d in FSession.CurrentSolution.AllTopLevelDefinitions.SelectMany(t => t.Patches) where d.Name.ToString().Contains(s, StringComparison.CurrentCultureIgnoreCase) select new VL.Lang.View.PatchEditor.Finder.SymbolSearchResult()
                {
                    Type = VL.Lang.View.PatchEditor.Finder.SymbolSearchResultType.Member,
                    Data = d.ParentNode,
                    FirstLine = (string)d.Name,
                    SecondLine = d.ParentDefinition.NameVersionAndModelCategory(),
                };

                // Properties come only from type definitions and use the slots of their own or
                // defining patch; each result carries the slot's parent node.
                var properties = from p in FSession.CurrentSolution.AllTopLevelDefinitions.Where(r => r.IsAnyTypeDefinition).SelectMany(t => t.SelfOrDefinitionPatch.Slots) where p.Name.Contains(s, StringComparison.CurrentCultureIgnoreCase) select new VL.Lang.View.PatchEditor.Finder.SymbolSearchResult()
                {
                    Type = VL.Lang.View.PatchEditor.Finder.SymbolSearchResultType.Property,
                    Data = p.ParentNode,
                    FirstLine = p.Name,
                    SecondLine = p.ParentDefinition.NameVersionAndModelCategory(),
                };

                // A filter value that matches none of these branches leaves the previous results
                // in place.
                if (f == SymbolSearchFilter.All)
                {
                    SymbolFinderControl.Results = documents.Concat(types).Concat(members).Concat(utilities).Concat(properties);
                }
                else if (f == SymbolSearchFilter.Documents)
                {
                    SymbolFinderControl.Results = documents;
                }
                else if (f == SymbolSearchFilter.Patches)
                {
                    SymbolFinderControl.Results = types;
                }
                else if (f == SymbolSearchFilter.Members)
                {
                    SymbolFinderControl.Results = members;
                }
                else if (f == SymbolSearchFilter.Utilities)
                {
                    SymbolFinderControl.Results = utilities;
                }
                else if (f == SymbolSearchFilter.Properties)
                {
                    SymbolFinderControl.Results = properties;
                }
            };

            // Documents are opened through the navigation provider; every other result type
            // carries a Node in Data and is opened through OpenCanvasOfNode, which returns early
            // when the cast gives null.
            SymbolFinderControl.ResultSelected = (VL.Lang.View.PatchEditor.Finder.SymbolSearchResult s) =>
            {
                switch (s.Type)
                {
                    case VL.Lang.View.PatchEditor.Finder.SymbolSearchResultType.Document:
                        var document = s.Data as VL.Model.Document;
                        FNavigationMenu.Provider.DoOpenDocuments(new [] { document.FilePath });
                        break;

                    case VL.Lang.View.PatchEditor.Finder.SymbolSearchResultType.Patch:
                    case VL.Lang.View.PatchEditor.Finder.SymbolSearchResultType.Member:
                    case VL.Lang.View.PatchEditor.Finder.SymbolSearchResultType.Utility:
                    case VL.Lang.View.PatchEditor.Finder.SymbolSearchResultType.Property:
                        var node = s.Data as VL.Model.Node;
                        OpenCanvasOfNode(node);
                        break;
                    default:
                        break;
                }
            };

            // Starts the busy indicator polling, which runs for the whole life of the control and
            // is stopped again in EditorControl_Disposed.
            FBusyIndicatorTimer.Tick += FBusyIndicatorTimer_Tick;
            FBusyIndicatorTimer.Start();

            Disposed += EditorControl_Disposed;
            // MenuFactory keeps a static reference to this control, so its menus act on the most
            // recently constructed editor control.
            MenuFactory.TheEditorControl = this;

            Solution = session.CurrentSolution;
        }

        /// <summary>
        /// Drags over the panel always show the copy effect; the actual file check happens only on
        /// drop.
        /// </summary>
        private void EditorPanel_DragOver(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Copy;
        }

        private void EditorPanel_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Copy;
        }

        /// <summary>
        /// Unless forced, prefers the solution's implicit entry point defined in the same document
        /// (matched by identity) and falls back to the document's own patch.
        /// </summary>
        public void ShowDocument(Document document, bool forceShowDocumentPatch = false)
        {
            if (document != null)
            {
                if (forceShowDocumentPatch)
                {
                    OpenCanvasOfNode(document);
                }
                else
                {
                    var showablePatch = document.Solution.ImplicitEntryPoints.Where(ep => ep.Document.Identity == document.Identity).FirstOrDefault();
                    OpenCanvasOfNode(showablePatch ?? document);
                }
                Show();
            }
        }

        private void Session_FirstRuntimeException(object sender, Node e)
        {
            OpenCanvasOfNode(e, false);
        }

        /// <summary>
        /// FMode must be stored before the colours are read, because PatchColor picks its style
        /// from FMode.
        /// </summary>
        public RunMode Mode
        {
            get => FMode;
            set
            {
                FMode = value;

                MoverPanel.BackColor = PatchColor;
                BackColor = PatchColor;

                NavigationMenu.Mode = value;

                foreach (var cv in CanvasViews)
                    cv.Mode = value;

                FInstanceLabel.Text = value.ToString();
            }
        }

        /// <summary>
        /// Only the Running mode uses the normal background; every other mode uses the paused
        /// style.
        /// </summary>
        internal IStyle PatchStyle
        {
            get
            {
                if (FMode == RunMode.Running)
                    return NormalBackStyle;
                    
                return StoppedBackStyle;
            }
        }

        internal Color PatchColor => PatchStyle.Fill.Color;

        /// <summary>
        /// Closes the editors from the end of the list, because CloseEditor removes each one from
        /// FEditors and a forward loop would skip entries.
        /// </summary>
        private void EditorControl_Disposed(object sender, EventArgs e)
        {
            Disposed -= EditorControl_Disposed;
                       
            for (int i = FEditors.Count - 1; i >= 0; i--)
                CloseEditor(FEditors[i]);

            FNavigationMenu.Provider.Dispose();

            // Setting Session to null unsubscribes every runtime and solution handler, so a
            // disposed control no longer receives events.
            Session = null;

            FBusyIndicatorTimer.Stop();
            FBusyIndicatorTimer.Tick -= FBusyIndicatorTimer_Tick;
        }

        int FBusyAnimationCounter;
        /// <summary>
        /// Ticks every 300 ms on the UI thread to animate the busy indicator.
        /// </summary>
        private readonly Timer FBusyIndicatorTimer = new Timer { Interval = 300 };
        /// <summary>
        /// Used in ProcessKeyPreview to tell whether a key maps to a single printable character.
        /// </summary>
        private readonly KeysConverter FKeysConverter = new KeysConverter();

        /// <summary>
        /// While a compilation is being prepared, the counter cycles 0 to 4 and the width grows 2,
        /// 4, 6, 8, 10 pixels before wrapping; when idle the counter is reset to 0 and the
        /// indicator hidden.
        /// </summary>
        private void FBusyIndicatorTimer_Tick(object sender, EventArgs e)
        {
            if (!Session.IsPreparingCompilation)
                FBusyAnimationCounter = 0;

            BusyIndicator.Width = (FBusyAnimationCounter + 1) * 2;
            FBusyAnimationCounter = (FBusyAnimationCounter + 1) % 5;
            BusyIndicator.Visible = Session.IsPreparingCompilation;
        }

        private void HideFinder()
        {
            FinderControl.Hide();
            SymbolFinderControl.Hide();
            ReferencePopup.Hide();
        }

        /// <summary>
        /// Views whose body has no parent are no longer in the scene and are dropped before hiding;
        /// the list is then emptied, so search marks and indices start fresh.
        /// </summary>
        private void ClearFinderMarks()
        {
            FFinderResults = FFinderResults.Where(v => v.Body.Parent != null).ToList();
            foreach (var r in FFinderResults)
                r.HideSearchMark();

            FFinderResults.Clear();
        }

        private void EditorPanel_SizeChanged(object sender, EventArgs e)
        {
            UpdateSearchControlPosition();
        }

        private void FinderControl_Resize(object sender, EventArgs e)
        {
            UpdateSearchControlPosition();
        }

        /// <summary>
        /// Right-aligns both finders inside the client area just below the navigation menu, clamped
        /// at x = 0 when the control is narrower than the finder.
        /// </summary>
        private void UpdateSearchControlPosition()
        {
            FinderControl.Left = Math.Max(0, ClientSize.Width - FinderControl.Width);
            FinderControl.Top = FNavigationMenu.Height;

            SymbolFinderControl.Left = Math.Max(0, ClientSize.Width - SymbolFinderControl.Width);
            SymbolFinderControl.Top = FNavigationMenu.Height;
        }

        /// <summary>
        /// Converts the optional canvas-space sub-rectangle into view space and offsets it by
        /// rect's origin. For example, rect (0,0,800,600) with a sub-rectangle mapping to
        /// (100,50,200,100) gives (100,50,200,100); without a sub-rectangle rect is returned
        /// unchanged.
        /// </summary>
        private Rectangle SubRectify(Rectangle rect, Rectangle? subRect = null)
        {
            if (subRect != null)
            {
                var viewSubRect = SelectedCanvasView.ToViewSpace(subRect.Value).ToRectangle();
                rect = new Rectangle(rect.Left + viewSubRect.Left, rect.Top + viewSubRect.Top, viewSubRect.Width, viewSubRect.Height);
            }
            return rect;
        }

        public void SnapshotAll()
        {
            // This query is lazy and reads the current views when evaluated, so wasOpen must be
            // computed before OpenCanvas adds a view.
            var openCanvases = CanvasViews.Select(cv => cv.Canvas);
            // Walks every top-level canvas of the selected document plus the document canvas
            // itself, and visits each distinct parent canvas of their overlays once.
            foreach (var canvas in SelectedCanvas.Document.AllTopLevelCanvases.Concat(SelectedCanvas.Document.Canvas.YieldReturn()))
            {
                var children = canvas.Children;
                foreach (var clip in children.OfType<Overlay>().Select(c => c.ParentCanvas).Distinct())
                {
                    var wasOpen = openCanvases.Contains(clip);
                    // Opens without adding to history, pans each overlay into view at a 200 by 100
                    // offset and snaps it, then closes canvases that were not open before so the
                    // tab set ends as it began.
                    OpenCanvas(clip, false);
                    foreach (var overlay in clip.Children.OfType<Overlay>())
                    {
                        SelectedCanvasView.PanTo((PointF)overlay.Bounds.Position, 200, 100, false);
                        (SelectedCanvasView.ModelToViewMap[overlay.Identity] as OverlayView).Snap();
                    }
                    if (!wasOpen)
                        CloseCanvas(clip.Identity);
                }
            }
        }

        /// <summary>
        /// Captures the editor panel, or the given canvas sub-rectangle, to both the clipboard and
        /// a PNG file next to the selected canvas's document, and returns that path.
        /// </summary>
        public string Snapshot(bool includeCursor, Rectangle? subRect = null, string name = "", Point2? cursorPos = null)
        {
            var filepath = GetFilenameFromSelectedCanvas(".png", name);

            var rect = new Rectangle(0, 0, EditorPanel.Width, EditorPanel.Height);

            rect = SubRectify(rect, subRect);

            if (cursorPos != null)
            {
                // Tweak the pointer position
                var factor = SelectedCanvasView.CanvasEditor.ZoomFactor;
                // The cursor position is scaled by the zoom factor to land in view pixels; for
                // example, at factor 2 the point (10,15) becomes (20,30).
                cursorPos = (Point2)new Point((int)(cursorPos.Value.X * factor), (int)(cursorPos.Value.Y * factor));
            }

            using (var bitmap = new FENROLIO.Utils.Win32.ScreenCapture().CaptureWindow(EditorPanel.Handle, false, rect, includeCursor, (Point?)cursorPos))
            {
                Clipboard.SetImage(bitmap);
                bitmap.Save(filepath, System.Drawing.Imaging.ImageFormat.Png);
            }
            return filepath;
        }

        private FENROLIO.Utils.Win32.ScreenRecorder FRecorder;
        /// <summary>
        /// A non-null recorder means a recording is running, so the same call starts and stops it;
        /// the task returned by StopRecording is not awaited here.
        /// </summary>
        public void ToggleRecording(Rectangle subRect)
        {
            if (FRecorder == null)
            {
                StartRecording(subRect);
            }
            else
            {
                StopRecording();
            }
        }

        public void StartRecording(Rectangle? subRect = null)
        {
            FRecorder = new FENROLIO.Utils.Win32.ScreenRecorder();
            
            var rect = new Rectangle(0, 0, EditorPanel.Width, EditorPanel.Height);
            rect = SubRectify(rect, subRect);
            // Records the panel at the frame rate from settings within the computed rectangle.
            FRecorder.Start(EditorPanel.Handle, Settings.Default.RecorderFPS, rect, true);
        }

        /// <summary>
        /// Stops capture, then encodes the GIF on a worker thread so the UI thread is not blocked,
        /// optionally opens the file, and finally disposes and clears the recorder so
        /// ToggleRecording can start a new one.
        /// </summary>
        public async Task<string> StopRecording()
        {
            FRecorder.Stop();

            var filepath = GetFilenameFromSelectedCanvas(".gif");
            await Task.Run(() =>
            {
                return FRecorder.SaveGIFAsync(filepath, 
                    FENROLIO.Utils.Imaging.PaletteType.Optimal, 
                    FENROLIO.Utils.Imaging.DitherType.SierraLite, 
                    256); // Max 256 colors is a GIF limitation
            });
            if (Settings.Default.RecorderAutoOpen)
                System.Diagnostics.Process.Start(filepath);
            FRecorder.Dispose();
            FRecorder = null;

            return filepath;
        }

        /// <summary>
        /// Stops recordings held by the overlay views of the selected canvas; the screen recorder
        /// used by ToggleRecording is not touched here.
        /// </summary>
        public void StopAnyRecording()
        {
            foreach (var perElementData in SelectedCanvasView.OverlayViews)
            {
                perElementData.StopRecording();
            }
        }

        /// <summary>
        /// Builds the path as the document directory, document name, canvas name (or the parent
        /// node's full name when the canvas has none) and then either the sanitised name or a
        /// timestamp. For example, Patch.vl with canvas Main and name "my:shot" gives
        /// Patch-Main-myshot.png.
        /// </summary>
        private string GetFilenameFromSelectedCanvas(string extension, string name = "")
        {
            var path = Path.GetDirectoryName(SelectedCanvas.Document.FilePath);
            var filename = Path.GetFileNameWithoutExtension(SelectedCanvas.Document.FilePath);

            if (SelectedCanvas.Name == null)
            {
                filename += "-" + SelectedCanvas.ParentNode.Name.FullName;
            }
            else if (SelectedCanvas.Name != null)
            {
                filename += "-" + SelectedCanvas.Name;
            }

            var sanitizedName = name;
            
            if (!string.IsNullOrWhiteSpace(sanitizedName))
            {
                // Escapes the invalid file-name characters so they form a literal regex character
                // class; each match is removed from the name.
                string invalidChars = System.Text.RegularExpressions.Regex.Escape(new string(Path.GetInvalidFileNameChars()));
                string invalidRegStr = string.Format(@"[{0}]", invalidChars);

                System.Text.RegularExpressions.Regex replaceChars = new System.Text.RegularExpressions.Regex(invalidRegStr);
                sanitizedName = replaceChars.Replace(sanitizedName, "");
            }

            if (!string.IsNullOrWhiteSpace(sanitizedName))
            {
                filename += "-" + sanitizedName;
            }
            else
            {
                var date = DateTime.Now.ToString("yyyy.MM.dd-HH.mm.ss");
                filename += "_" + date;
            }

            return Path.Combine(path, filename + extension);
        }

        protected override void OnLoad(EventArgs e)
        {
            // Captures the UI synchronization context once the control loads, for callers that
            // need to post work back to the UI thread.
            UIContext = System.Threading.SynchronizationContext.Current;

            base.OnLoad(e);
        }

        public CanvasView SelectedCanvasView => FSelectedEditor?.Tag as CanvasView;
        public event EventHandler<SelectedCanvasChangedEventArgs> SelectedCanvasChanged;
        /// <summary>
        /// Both parameters are accepted, but the event arguments are built from the current
        /// SelectedCanvasView, so callers must switch the selected editor before raising the event.
        /// </summary>
        protected virtual void OnSelectedCanvasChanged(Canvas type, Node focusedNode)
        {
            if (SelectedCanvasChanged != null)
                SelectedCanvasChanged(this, new SelectedCanvasChangedEventArgs(SelectedCanvasView, focusedNode));
        }

        public Canvas SelectedCanvas => SelectedCanvasView?.Canvas;

        public StatusStrip StatusStrip => statusStrip1;

        /// <summary>
        /// Views are matched by canvas identity rather than by reference, because canvases are
        /// replaced by new instances on each solution update.
        /// </summary>
        private CanvasView GetCanvasView(Canvas canvas)
        {
            return CanvasViews.FirstOrDefault(v => v.Canvas.Identity == canvas.Identity);
        }

        /// <summary>
        /// Yes saves each dirty, writable document, threading the solution returned by each save
        /// into the next, and makes the final solution current. No closes without saving, while
        /// Cancel, or closing the dialog, keeps the editor open; the default button is No.
        /// </summary>
        public bool QueryClose()
        {
            var dirtyDocs = FSession.Documents.Where(d => !d.IsSaved && !d.IsReadOnly).ToArray();

            if (dirtyDocs.Any())
            {
                DialogResult result = MessageBox.Show(Dialogs.VLEditorClosing(), 
                    Dialogs.VLEditorClosingTitle, 
                    MessageBoxButtons.YesNoCancel,
                    MessageBoxIcon.None, 
                    MessageBoxDefaultButton.Button2);

                switch (result)
                {
                    case DialogResult.Yes:
                        var solution = Solution;
                        foreach (var document in dirtyDocs)
                        {
                            solution = document.Save(false).Solution;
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

        public void OpenCanvases(IEnumerable<Canvas> canvases)
        {
            foreach (var canvas in canvases)
                OpenCanvas(canvas);
        }

        /// <summary>
        /// Picks the canvas by node kind: applications go to their defining canvas, or to the
        /// parent canvas when toDefinition is false, operation definitions go to their parent
        /// canvas, process definitions to their definition's inner canvas, and anything else to the
        /// first canvas of its first patch.
        /// </summary>
        public void OpenCanvasOfNode(Node node, bool toDefinition = true)
        {
            if (node == null)
                    return;

            Canvas canvas = null;
            if (node.IsAnyApplication)
            {
                if (toDefinition)
                {
                    canvas = node.GetDefiningCanvas();
                }
                else
                {
                    canvas = node.ParentCanvas;
                }
            }
            else if (node.IsOperationDefinition)
            {
                canvas = node.ParentCanvas;
            }
            else if (node.IsProcessDefinition)
            {
                canvas = node.ParentDefinition.InnerCanvas;
            }
            else
            {
                canvas = node.Patches.FirstOrDefault()?.Canvases.FirstOrDefault();
            }

            bool smoothFocusedView = false;
            if (canvas != null)
            {
                //replace node with corresponding nodedefinition node in case of applications
                if (toDefinition && !node.IsOperationDefinition && node.GetSymbol() is INodeSymbol nodeSymbol && nodeSymbol.NodeDefinition is INodeDefinitionSymbol nodeDefSymbol)
                {
                    // Swaps the application node for its definition node by resolving the symbol's
                    // tracing ids in the solution; when that lookup fails, node becomes null and
                    // smoothFocusedView is set.
                    node = node.Solution.GetDocument(nodeDefSymbol.DocSymbols.TracingId).GetDescendent(nodeDefSymbol.TracingId) as Node;
                    smoothFocusedView = node == null;
                }

                // This flag is passed as OpenCanvas's addToHistory argument.
                var openingSameDocument = smoothFocusedView || node is Document || node?.IsProcessDefinition == true;
                OpenCanvas(canvas, openingSameDocument, node);

                // OpenCanvas guarantees a view exists for the canvas, so the lookup here finds
                // one; zoom is reset before panning so the node is centred at the default scale.
                if (toDefinition && node != null)
                { 
                    CanvasView view = GetCanvasView(canvas);
                    view.ResetZoom();
                    view.PanToNode(node);
                }
            }
        }

        /// <summary>
        /// Maps the canvas into the current solution (keeping the given instance if no newer one
        /// exists), creates a view if none is open, and then hands activation to the navigation
        /// menu unless setActiveCanvs is false; the returned canvas is the mapped one.
        /// </summary>
        public Canvas OpenCanvas(Canvas canvas, bool addToHistory = true, Node focusedNode = null, bool setActiveCanvs = true)
        {
            if (canvas != null)
            {
                canvas = Solution?.GetNewElement(canvas) ?? canvas;
                if (GetCanvasView(canvas) == null)
                {
                    canvas = NewCanvas(canvas).Model as Canvas;
                }
                if (setActiveCanvs)
                    FNavigationMenu.SetActiveCanvas(canvas, focusedNode, addToHistory);
            }
            return canvas;
        }

        /// <summary>
        /// Stops after the first match, because CloseEditor removes the editor from FEditors and
        /// continuing the foreach over the changed list would throw.
        /// </summary>
        public void CloseCanvas(ElementId canvasId)
        {
            foreach (var editor in FEditors)
            {
                if ((editor.Tag as CanvasView).Canvas.Identity == canvasId)
                {
                    CloseEditor(editor);
                    break;
                }
            }
        }

        /// <summary>
        /// Detaches the editor from the panel and all its handlers before disposing both view and
        /// editor, removes its tab, and clears the selection if it was the selected editor.
        /// </summary>
        void CloseEditor(GraphEditor editor)
        {
            var model = editor.Tag as CanvasView;

            editor.Parent = null;
            editor.DragDrop -= Editor_DragDrop;
            editor.DragEnter -= Editor_DragEnter;
            editor.DragLeave -= Editor_DragLeave;
            editor.DragOver -= Editor_DragOver;
            editor.MouseDown -= HandleMouseDown;

            model.Dispose();
            editor.Dispose();
            FEditors.Remove(editor);

            FNavigationMenu.RemovePatchTab(model.Canvas.Identity);

            if (FSelectedEditor == editor)
                FSelectedEditor = null;
        }

        /// <summary>
        /// The new editor is not parented anywhere yet; SelectCanvas later places it in
        /// EditorPanel. The initial zoom applies the DIP factor to camera and overlay, so patches
        /// keep their size on high-DPI screens.
        /// </summary>
        CanvasView NewCanvas(Canvas canvas)
        {
            var editor = new GraphEditor { Dock = DockStyle.Fill };
            editor.Color = PatchColor;

            editor.DragDrop += Editor_DragDrop;
            editor.DragEnter += Editor_DragEnter;
            editor.DragOver += Editor_DragOver;
            editor.DragLeave += Editor_DragLeave;
            editor.MouseDown += HandleMouseDown;

            var model = new CanvasView(editor, this, canvas, FNodeBrowserRef);

            model.CanvasEditor.ZoomCamera(Settings.DIPFactor(), new PointF(0, 0));
            model.CanvasEditor.ZoomOverlay(Settings.DIPFactor());

            editor.Tag = model;
            FEditors.Add(editor);
            model.OnActivated();
            model.Invalidate(false);
            // Syncing saves the view state into the solution and makes the result current before
            // the session is told the document was opened.
            SyncWithModel(canvas, model);

            FSession.DocumentOpenedInEditor(canvas.Document);

            return model;
        }

        /// <summary>
        /// Makes the synced solution current, which in turn raises solution updates that this
        /// control itself observes.
        /// </summary>
        void SyncWithModel(Canvas canvas, CanvasView canvasView)
        {
            var solution = canvasView.SyncViewAndModel(canvas.Solution, save: true);
            solution.MakeCurrent();
        }

        /// <summary>
        /// The drag handlers always forward to the selected canvas's handler, whichever editor
        /// raised the event, and do nothing when no canvas is selected.
        /// </summary>
        void Editor_DragEnter(object sender, DragEventArgs e)
        {
            var model = SelectedCanvasView;
            if (model != null)
                model.DragDropHandler.DragEnter(sender, e);
        }

        void Editor_DragOver(object sender, DragEventArgs e)
        {
            var model = SelectedCanvasView;
            if (model != null)
                model.DragDropHandler.DragOver(sender, e);
        }

        void Editor_DragLeave(object sender, EventArgs e)
        {
            var model = SelectedCanvasView;
            if (model != null)
                model.DragDropHandler.DragLeave(sender, e);
        }

        void Editor_DragDrop(object sender, DragEventArgs e)
        {
            var model = SelectedCanvasView;
            if (model != null)
                model.DragDropHandler.DragDrop(sender, e);
        }

        /// <summary>
        /// A canvas without a view only gets one created here, and the method returns without
        /// showing it. For an existing view it syncs with the current solution, redraws, optionally
        /// pans to the focused node, and hides the finder and tooltip.
        /// </summary>
        void SelectCanvas(Canvas canvas, Node focusedNode)
        {
            var model = GetCanvasView(canvas);
            if (model == null) {
                model = NewCanvas(canvas);
                return;
            }

            model.SyncViewAndModel(canvas.Session.CurrentSolution);

            model.OnActivated();

            model.RequestUpdateSceneAndDraw();

            if (focusedNode != null)
                model.PanToNode(focusedNode, false);

            // Hide any visible finder
            ClearFinderMarks();
            FinderControl.Hide();
            Tooltip.Hide();

            // The editor swap only happens when the selection provider really changes, so
            // reselecting the same canvas does not rebuild the provider or raise
            // SelectedCanvasChanged.
            if (FSelectionService.SelectionProvider != model)
            {
                FSelectionService.SelectionProvider = model;

                FNavigationMenu.Provider = new NavigationMenuProvider(FSession, FFormManager, canvas, this);

                // Exactly one editor, the matching one, is parented into EditorPanel and focused;
                // every other view gets OnDeActivated.
                foreach (var editor in FEditors)
                {
                    var viewer = editor.Tag as CanvasView;

                    if (viewer == model)
                    {
                        if (FSelectedEditor != null)
                            FSelectedEditor.Parent = null;

                        FSelectedEditor = editor;

                        MenuFactory.SelectedCanvasView = viewer;
                        MenuFactory.SelectionService = FSelectionService;
                        MenuFactory.ViewerService = FViewerService;
                        
                        FSelectedEditor.Parent = EditorPanel;
                        FSelectedEditor.Focus();
                    }
                    else
                        viewer.OnDeActivated();
                }

                Session = canvas.Session;

                OnSelectedCanvasChanged(canvas, focusedNode);
            }
        }

        void HandleContextMenuBackSpaceHit()
        {
            MenuFactory.DeleteCurrentSelection();
        }

        /// <summary>
        /// Input counts as accepted only when an editor is selected, that editor reports IsEmpty,
        /// and the navigation menu is neither dropped down nor renaming a tab.
        /// </summary>
        public bool AcceptInput()
        {
            return FSelectedEditor != null && 
                FSelectedEditor.IsEmpty && 
                !FNavigationMenu.DropedDown() &&
                !FNavigationMenu.IsRenaming;
        }

        /// <summary>
        /// The mouse back and forward buttons step through the navigation history and are marked
        /// handled; every mouse-down hides both finders and the reference popup.
        /// </summary>
        void HandleMouseDown(object sender, VMouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.XButton1)
            {
                FNavigationMenu.NavigateToPreviousHistoryItem();
            }
            else if (e.Button == System.Windows.Forms.MouseButtons.XButton2)
            {
                FNavigationMenu.NavigateToNextHistoryItem();
            }
            if (e.Button == System.Windows.Forms.MouseButtons.XButton1 || e.Button == System.Windows.Forms.MouseButtons.XButton2)
            {
                e.Handled = true;
            }
            HideFinder();
        }

        // see http://msdn.microsoft.com/en-us/library/system.windows.forms.control.wndproc.aspx
        const int HTTRANSPARENT = (-1);
        const int WM_NCHITTEST = 0x0084;

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_NCHITTEST:
                    // transparent window: tells the window manager that the mouse event
                    // is located at another window instance which is behind this message
                    m.Result = (IntPtr)HTTRANSPARENT;
                    break;

                default:
                    base.WndProc(ref m);
                    break;
            }
        }

        /// <summary>
        /// Wraps WinForms key data into the viewer's own event type, tagged with a fixed source
        /// string.
        /// </summary>
        public static VL.Core.Viewer.VKeyEventArgs ToVKeyEventArgs(KeyEventArgs e)
        {
            return new VL.Core.Viewer.VKeyEventArgs(e.KeyData, e.KeyCode, e.KeyValue, e.Alt, e.Shift, e.Control, "piccolo");
        }

        public static VL.Core.Viewer.VKeyPressEventArgs ToVKeyPressEventArgs(KeyPressEventArgs e)
        {
            return new VL.Core.Viewer.VKeyPressEventArgs(e.KeyChar, "piccolo");
        }

        /// <summary>
        /// Rebuilds the key data from the message's virtual key plus the current modifiers, because
        /// only the raw message is available here; keys whose converted name is a single character
        /// also produce a key press.
        /// </summary>
        protected override bool ProcessKeyPreview(ref Message m) // Ideally override in EditorPanel
        {
            // Click key Button Event by Shortcut
            bool executed = false;

            var keyData = (Keys)(int)m.WParam | ModifierKeys;
            var eventArgs = new KeyEventArgs(keyData);
            var keyString = FKeysConverter.ConvertToString(keyData);
            KeyPressEventArgs keyPressArgs = null;
            if (keyString.Length == 1)
                keyPressArgs = new KeyPressEventArgs(keyString[0]);

            if (SelectedCanvasView != null)
            {
                if (m.Msg == 0x100 || m.Msg == 0x104)  // WM_KEYDOWN || WM_SYSKEYDOWN
                    SelectedCanvasView.KeyEventHandler.KeyDown(SelectedCanvasView, ToVKeyEventArgs(eventArgs));
                else if (m.Msg == 0x101 || m.Msg == 0x105)  // WM_KEYUP || WM_SYSKEYUP
                {
                    // The key press is forwarded on key up, before KeyUp, rather than on key down.
                    if (keyPressArgs != null)
                        SelectedCanvasView.KeyEventHandler.KeyPress(SelectedCanvasView, ToVKeyPressEventArgs(keyPressArgs));
                    SelectedCanvasView.KeyEventHandler.KeyUp(SelectedCanvasView, ToVKeyEventArgs(eventArgs));
                }


                // Editor-level shortcuts only run when the canvas accepts input and its mouse
                // handler is idle or exploring, so a running drag or an open text edit keeps its
                // keys.
                if ((AcceptInput()) && SelectedCanvasView.MouseHandlerIsIdleOrExplorer)
                {
                    if (m.Msg == 0x100)
                    {    // WM_KEYDOWN          

                        // Escape clears search marks, stops overlay recordings and hides all
                        // finders.
                        if (eventArgs.KeyCode == Keys.Escape)
                        {
                            ClearFinderMarks();
                            StopAnyRecording();
                            HideFinder();

                        }
                        else if (eventArgs.KeyData == VL.Core.Viewer.Shortcuts.Finder)
                        {
                            // Prefills the finder with the name of the single selected pad,
                            // control point, node or region, checked in that order; with none or
                            // several selected the search starts empty.
                            var str = "";
                            if (this.SelectedCanvasView.SelectedNodes.OfType<VL.Lang.View.PadView>().Count() == 1)
                                str = this.SelectedCanvasView.SelectedNodes.OfType<VL.Lang.View.PadView>().First().Pad.Name;
                            else if (this.SelectedCanvasView.SelectedNodes.OfType<VL.Lang.View.ControlPointView>().Count() == 1)
                                str = this.SelectedCanvasView.SelectedNodes.OfType<VL.Lang.View.ControlPointView>().First().ControlPoint.Name;
                            else if (this.SelectedCanvasView.SelectedNodes.OfType<VL.Lang.View.NodeView>().Count() == 1)
                                str = this.SelectedCanvasView.SelectedNodes.OfType<VL.Lang.View.NodeView>().First().Node.Name.ToString();
                            else if (this.SelectedCanvasView.SelectedNodes.OfType<VL.Lang.View.RegionView>().Count() == 1)
                                str = this.SelectedCanvasView.SelectedNodes.OfType<VL.Lang.View.RegionView>().First().Region.Name.ToString();

                            FinderControl.SearchFor(str);
                        }
                        else if (eventArgs.KeyData == VL.Core.Viewer.Shortcuts.SymbolFinder)
                        {
                            SymbolFinderControl.Show();
                        }
                        else if (!eventArgs.Control && eventArgs.KeyCode == Keys.F3)
                        {
                            // F3 without Control continues the last search, but only while the
                            // finder is hidden.
                            if (!FinderControl.Visible)
                            {
                                FinderControl.Continue();
                            }
                        }
                        else
                        {
                            // Navigate in search results => don't have the search 
                            if (SymbolFinderControl.Visible || FinderControl.Visible)
                            {
                                // While a finder is open these editing and navigation keys go to
                                // the finder through the base preview instead of the canvas
                                // shortcuts.
                                if (eventArgs.KeyCode == Keys.Up
                                    || eventArgs.KeyCode == Keys.Down
                                    || eventArgs.KeyCode == Keys.Left
                                    || eventArgs.KeyCode == Keys.Right
                                    || eventArgs.KeyCode == Keys.Back
                                    || eventArgs.KeyCode == Keys.Delete)
                                {
                                    return base.ProcessKeyPreview(ref m);
                                }
                            }

                            // Backspace deletes the current selection; an exception is traced and
                            // swallowed so a failed delete does not break key handling.
                            if (eventArgs.KeyCode == Keys.Back) // backspace
                            {
                                try
                                {
                                    MenuFactory.DeleteCurrentSelection();
                                }
                                catch (Exception e)
                                {
                                    System.Diagnostics.Trace.TraceError(e.ToString());
                                }
                            }
                            else
                                executed = true;
                        }
                    }

                    // Shortcut dispatch runs for keys marked executed and also for every system
                    // key down, such as Alt combinations, which skip the branch above.
                    if (executed || m.Msg == 0x104)
                    {
                        // Modifier keys alone never trigger shortcuts and are passed on unchanged.
                        switch (eventArgs.KeyCode)
                        {
                            case Keys.Shift:
                            case Keys.Control:
                            case Keys.ShiftKey:
                            case Keys.LShiftKey:
                            case Keys.RShiftKey:
                            case Keys.ControlKey:
                            case Keys.LControlKey:
                            case Keys.RControlKey:
                            case Keys.Alt:
                                return base.ProcessKeyPreview(ref m);
                        }

                        bool found = false;

                        // The context menu gets the first chance at the shortcut and the
                        // navigation menu the second; returning true consumes the key.
                        if (ContextMenu != null)
                            found = ContextMenu.PerformShortCut(eventArgs);

                        if (!found)
                        {
                            found = FNavigationMenu.PerformShortCut(eventArgs);
                        }

                        if (found)
                            return true;
                    }
                }
            }

            return base.ProcessKeyPreview(ref m);
        }

        /// <summary>
        /// Canvas coordinates are relative to EditorPanel, not to this control, so conversion to
        /// screen space goes through the panel.
        /// </summary>
        public Point CanvasControlToScreen(Point point)
        {
            return EditorPanel.PointToScreen(point);
        }

        public Rectangle CanvasControlToScreen(Rectangle rect)
        {
            return EditorPanel.RectangleToScreen(rect);
        }

        VLSession FSession;
        internal VLSession Session
        {
            get { return FSession; }
            // Re-assigning the same session is ignored, so handlers are never attached twice; a
            // new session's handlers replace the old one's, and null detaches all of them.
            set
            {
                if (value != FSession)
                {
                    if (FSession != null)
                    {
                        FSession.RuntimeHost.FrameCompleted -= RuntimeHost_FrameCompleted;
                        FSession.RuntimeHost.ModeChanged -= RuntimeHost_ModeChanged;
                        FSession.RuntimeHost.OnException -= RuntimeHost_OnException;
                        FSession.SolutionUpdated -= Session_SolutionUpdated;
                        FSession.QueryShowPatchOfNode -= FSession_QueryShowPatchOfNode;
                    }

                    FSession = value;

                    if (FSession != null)
                    {
                        FSession.RuntimeHost.FrameCompleted += RuntimeHost_FrameCompleted;
                        FSession.RuntimeHost.ModeChanged += RuntimeHost_ModeChanged;
                        FSession.RuntimeHost.OnException += RuntimeHost_OnException;
                        FSession.SolutionUpdated += Session_SolutionUpdated;
                        FSession.QueryShowPatchOfNode += FSession_QueryShowPatchOfNode;
                    }
                }
            }
        }

        /// <summary>
        /// Opens the node's enclosing canvas (toDefinition false) when the id resolves in the
        /// current solution, and ignores it otherwise.
        /// </summary>
        private void FSession_QueryShowPatchOfNode(object sender, NodeId nodeId)
        {
            var node = Solution.GetDescendent<Node>(nodeId);
            if (node != null)
                OpenCanvasOfNode(node, false);
        }

        VL.Model.Solution FSolution;
        VL.Model.Solution Solution
        {
            get { return FSolution; }
            set
            {
                FSolution = value; 
            }
        }

        /// <summary>
        /// Re-points each open view to its canvas in the new solution; views whose canvas no longer
        /// exists are collected first and closed afterwards, because CloseEditor removes from
        /// FEditors during the loop.
        /// </summary>
        private void SetSolution(Model.Solution newSolution)
        {
            if (newSolution != FSolution)
            {
                Solution = newSolution;

                //replace new canvases in old CanvasViews
                //close views that cannot be found in the new solution anymore
                var viewsToClose = new List<GraphEditor>();
                foreach (var editor in FEditors)
                {
                    var model = editor.Tag as CanvasView;
                    var newCan = newSolution.GetNewElement<Canvas>(model.Canvas);
                    if (newCan != null)
                    {
                        model.Model = newCan;
                        model.UpdateContextMenu(RectangleF.Empty);
                        // Only the visible view redraws immediately; the others are synced again
                        // when SelectCanvas activates them.
                        if (SelectedCanvasView == model)
                            model.RequestUpdateSceneAndDraw();
                    }
                    else
                        viewsToClose.Add(editor);
                }
                foreach (var editor in viewsToClose)
                    CloseEditor(editor);
            }
        }

        public IEnumerable<CanvasView> CanvasViews
        {
            get
            {
                return FEditors.Select(e => e.Tag as CanvasView);
            }
        }

        /// <summary>
        /// Only updates flagged as a solution compilation are applied, and Invoke marshals
        /// SetSolution onto the UI thread because the event may come from another thread.
        /// </summary>
        void Session_SolutionUpdated(object sender, VLSession.SolutionUpdateEventArgs e)
        {
            if ((e.Kind & VLSession.SolutionUpdateKind.SolutionCompilation) > 0)
            {
                this.Invoke(new Action(() =>
                {
                    SetSolution(e.Solution);
                }));
            }
        }

        void RuntimeHost_ModeChanged(object sender, EventArgs e)
        {
            var host = sender as IRuntimeHost;
            Mode = host.Mode;
        }

        /// <summary>
        /// Jumps to the failing node only when both auto-jump and pause-on-error are enabled; it
        /// takes the first node symbol named in the exception's messages that resolves in the
        /// current solution.
        /// </summary>
        void RuntimeHost_OnException(object sender, Exception e)
        {
            if (Settings.Default.RuntimeAutoJumpToError && 
                Settings.Default.RuntimePauseOnError)
            {
                var node = e.ExtractElementMessages(Solution.Compilation)
                                    .Select(p => p.Key)
                                    .OfType<INodeSymbol>()
                                    .Select(s => Solution.GetElementFromSymbol(s) as Node).FirstOrDefault();

                if (node != null)
                    OpenCanvasOfNode(node, false);
            }
        }

        /// <summary>
        /// Rolling window of the last 60 frame durations used for the average in the status label.
        /// </summary>
        List<TimeSpan> FTimings = new List<TimeSpan>();

        void RuntimeHost_FrameCompleted(object sender, FrameCompletedEventArgs args)
        {
            var host = sender as IRuntimeHost;
            FTimings.Add(args.Elapsed);

            if (FTimings.Count > 60)
                FTimings.RemoveAt(0);

            // Recomputes the label every 16th frame, averaging ticks over the window; for example,
            // 60 frames of 16 ms each show 16 ms.
            if (host.Frame % 16 == 0)
            {
                var averageElapsed = TimeSpan.FromTicks((long)FTimings.Average(e => e.Ticks));
                FInstanceLabel.Text = $"{host.Mode} ({averageElapsed.ToMilliSecondsString()})";
            }

            if (SelectedCanvasView != null)
                SelectedCanvasView.OnFrameCompleted();
        }

        /// <summary>
        /// Creates the documentation form on first use without taking focus, then inspects the
        /// element; a null element does nothing.
        /// </summary>
        public void ShowDocumentation(Element codeElement)
        {
            if (codeElement == null) 
                return;
            
            if (FFormManager.DocumentationForm == null)
                FFormManager.CreateForm<DocumentationForm>(takeFocus: false);
            
            FFormManager.DocumentationForm.InspectByElement(codeElement);
        }

        /// <summary>
        /// Reading gives the selected canvas; writing opens the value as a canvas, and a non-canvas
        /// value becomes null, which OpenCanvas ignores.
        /// </summary>
        object IViewer.Model
        {
            get { return SelectedCanvas; }
            set { OpenCanvas(value as Canvas); }
        }

        private void EditorPanel_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
                DropFile(e, false);
        }

        /// <summary>
        /// All .vl files are opened, or, when dependencies are allowed, a menu offers Open or Add
        /// as dependency. A mix of .vl and .dll files is added as dependencies when allowed,
        /// otherwise only the .vl files are opened; any other extension does nothing.
        /// </summary>
        public void DropFile(DragEventArgs e, bool allowAddDependency)
        {
            // Adding dependencies needs a target, so it is disabled when the provider has no
            // active document.
            if (NavigationMenu.Provider.ActiveDocument == null)
                allowAddDependency = false;

            var files = (string[])e.Data.GetData(DataFormats.FileDrop, false);
            if (files.All(file => Path.GetExtension(file) == ".vl"))
            {
                if (allowAddDependency)
                {
                    var menu = new ContextMenuStrip();
                    var openItem = menu.Items.Add("Open");
                    var addDependencyItem = menu.Items.Add("Add as dependency");
                    openItem.Click += (o, a) => NavigationMenu.Provider.DoOpenDocuments(files);
                    addDependencyItem.Click += (o, a) => NavigationMenu.Provider.ActiveDocument.GetOrAddFileDependencies(files).Solution.MakeCurrent();
                    menu.ShowImageMargin = false;
                    // The menu is offset up and left by DIP-scaled amounts from the drop point.
                    menu.Show(new Point(e.X - Settings.DIP(160), e.Y - Settings.DIP(30)));
                    return;
                }

                NavigationMenu.Provider.DoOpenDocuments(files);
                return;
            }

            if (files.All(file => Path.GetExtension(file) == ".vl" || Path.GetExtension(file) == ".dll"))
            {
                if (allowAddDependency)
                {
                    NavigationMenu.Provider.ActiveDocument.GetOrAddFileDependencies(files).Solution.MakeCurrent();
                    return;
                }

                NavigationMenu.Provider.DoOpenDocuments(files.Where(file => Path.GetExtension(file) == ".vl").ToArray());
            }
        }

        internal void SetNavigationPoint(Canvas canvas, Node node)
        {
            FNavigationMenu.SetNavigationPoint(canvas, node);
        }

        System.ComponentModel.IContainer components;

        /// <summary>
        /// Disposes the designer container, which owns the tooltip component, before the base
        /// control disposes its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the mover panel is docked at the top, the editor panel fills the rest
        /// and hosts the navigation menu, finders and busy indicator, and the status strip stays
        /// hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.FInstanceLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.EditorPanel = new System.Windows.Forms.Panel();
            this.BusyIndicator = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.FinderControl = new VL.Lang.View.PatchEditor.Finder.FinderControl();
            this.SymbolFinderControl = new VL.Lang.View.PatchEditor.Finder.SymbolFinderControl();
            this.FNavigationMenu = new VL.HDE.PatchEditor.NavigationMenuControl();
            this.MoverPanel = new global::BackPanel(this);
            this.statusStrip1.SuspendLayout();
            this.EditorPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.FInstanceLabel});
            this.statusStrip1.Location = new System.Drawing.Point(0, 520);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(611, 22);
            this.statusStrip1.TabIndex = 1;
            this.statusStrip1.Text = "statusStrip1";
            this.statusStrip1.Visible = false;
            // 
            // FInstanceLabel
            // 
            this.FInstanceLabel.Name = "FInstanceLabel";
            this.FInstanceLabel.Size = new System.Drawing.Size(72, 17);
            this.FInstanceLabel.Text = "Not running";
            // 
            // EditorPanel
            // 
            this.EditorPanel.Controls.Add(this.BusyIndicator);
            this.EditorPanel.Controls.Add(this.FinderControl);
            this.EditorPanel.Controls.Add(this.SymbolFinderControl);
            this.EditorPanel.Controls.Add(this.FNavigationMenu);
            this.EditorPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.EditorPanel.Location = new System.Drawing.Point(0, 7);
            this.EditorPanel.Name = "EditorPanel";
            this.EditorPanel.Size = new System.Drawing.Size(611, 535);
            this.EditorPanel.TabIndex = 5;
            this.EditorPanel.SizeChanged += new System.EventHandler(this.EditorPanel_SizeChanged);
            // 
            // BusyIndicator
            // 
            this.BusyIndicator.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(0)))));
            this.BusyIndicator.Location = new System.Drawing.Point(16, 27);
            this.BusyIndicator.Name = "BusyIndicator";
            this.BusyIndicator.Size = new System.Drawing.Size(10, 10);
            this.BusyIndicator.TabIndex = 7;
            this.toolTip1.SetToolTip(this.BusyIndicator, "New compilation in the making...");
            // 
            // FinderControl
            // 
            this.FinderControl.Location = new System.Drawing.Point(444, 111);
            this.FinderControl.Name = "FinderControl";
            this.FinderControl.Size = new System.Drawing.Size(164, 28);
            this.FinderControl.TabIndex = 6;
            this.FinderControl.Visible = false;
            // 
            // SymbolFinderControl
            // 
            this.SymbolFinderControl.Location = new System.Drawing.Point(346, 30);
            this.SymbolFinderControl.Name = "SymbolFinderControl";
            this.SymbolFinderControl.Size = new System.Drawing.Size(262, 28);
            this.SymbolFinderControl.TabIndex = 5;
            this.SymbolFinderControl.Visible = false;
            this.SymbolFinderControl.Resize += new System.EventHandler(this.FinderControl_Resize);
            // 
            // FNavigationMenu
            // 
            this.FNavigationMenu.BackColor = System.Drawing.SystemColors.Control;
            this.FNavigationMenu.Dock = System.Windows.Forms.DockStyle.Top;
            this.FNavigationMenu.Location = new System.Drawing.Point(0, 0);
            this.FNavigationMenu.Name = "FNavigationMenu";
            this.FNavigationMenu.Provider = null;
            this.FNavigationMenu.Size = new System.Drawing.Size(611, 24);
            this.FNavigationMenu.TabIndex = 4;
            // 
            // MoverPanel
            // 
            this.MoverPanel.Active = false;
            this.MoverPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.MoverPanel.Location = new System.Drawing.Point(0, 0);
            this.MoverPanel.Name = "MoverPanel";
            this.MoverPanel.Size = new System.Drawing.Size(611, 7);
            this.MoverPanel.TabIndex = 4;
            // 
            // EditorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.EditorPanel);
            this.Controls.Add(this.MoverPanel);
            this.Name = "EditorControl";
            this.Size = new System.Drawing.Size(611, 542);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.EditorPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.StatusStrip statusStrip1;
        /// <summary>
        /// Top strip whose height, colour and active state are set in the constructor and by Mode.
        /// </summary>
        private global::BackPanel MoverPanel;
        /// <summary>
        /// Shows the run mode, later extended with the average frame time.
        /// </summary>
        private System.Windows.Forms.ToolStripStatusLabel FInstanceLabel;
        private System.Windows.Forms.Panel EditorPanel;
        private NavigationMenuControl FNavigationMenu;
        private VL.Lang.View.PatchEditor.Finder.SymbolFinderControl SymbolFinderControl;
        private VL.Lang.View.PatchEditor.Finder.FinderControl FinderControl;
        private System.Windows.Forms.Label BusyIndicator;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
