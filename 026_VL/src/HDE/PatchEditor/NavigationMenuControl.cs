/*
 * Builds the patch editor's navigation toolbar: a run-mode button, a button for the active
 * document, and back/forward buttons with a drop-down of recently visited canvases. The two menu
 * buttons get their entries from the assigned NavigationMenuProvider as MenuEntry trees. Their
 * ToolStrip items are created lazily whenever a drop-down opens, and they are torn down again when
 * the provider signals an update. Navigation history is a list of at most ten canvas/node
 * identifier pairs with a pointer to the current one. It is fed from the EditorControl's
 * canvas-selection and focused-element events, except while this control opens a canvas itself.
 * Provider and EditorControl must be set before the handle is created, since UpdateMenu reads the
 * provider and the editor events are subscribed only in OnHandleCreated.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using VL.Core;
using VL.Core.Viewer;
using VL.Lang;
using VL.Lang.Menu;
using VL.Lang.Symbols;
using VL.Lang.View;
using VL.Model;
using VL.Skia;
using VL.UI.Core.Viewer;

namespace VL.HDE.PatchEditor
{
    class NavigationMenuControl : UserControl
    {
        /// <summary>
        /// True only while SetActiveCanvas is inside EditorControl.OpenCanvas, so Track does not
        /// record a canvas that this control's own history navigation opened.
        /// </summary>
        private bool FIsOpeningCanvas;
        /// <summary>
        /// Index of the current entry in FNavigationHistory. It can become -1 when
        /// UpdateNavigationHistory filters out every entry.
        /// </summary>
        private int FNavigationPointer;
        /// <summary>
        /// Caps the history length; CreateMenuItem also reuses this value as the count of digit
        /// keys 0–9 to rename.
        /// </summary>
        private const int CNavigationHistoryLength = 10;
        /// <summary>
        /// Set when the style changes; ButtonDropDownOpening then rebuilds the menus before showing
        /// them.
        /// </summary>
        bool FMenuNeedsUpdate = false;
        NavigationMenuProvider FProvider;
        /// <summary>
        /// Widest DocumentButton width seen so far; Spacer2 is padded by the difference so the
        /// buttons to its right keep their position when the document name gets shorter.
        /// </summary>
        int FMaxDocumentButtonWidth;
        /// <summary>
        /// Ordered oldest first; the Previous drop-down shows it newest first.
        /// </summary>
        private List<NavigationPoint> FNavigationHistory = new();
        /// <summary>
        /// Spacer2's designer width, the minimum it returns to when no padding is needed.
        /// </summary>
        int FSpacer2BaseWidth;

        public NavigationMenuControl()
        {
            // Must run first, since every toolbar item used below is created here.
            InitializeComponent();

            // AutoSize is turned off so the widths assigned in UpdateDocumentButtonReservedWidth
            // are not overridden by layout.
            Spacer2.AutoSize = false;
            FSpacer2BaseWidth = Spacer2.Width;
            FMaxDocumentButtonWidth = DocumentButton.Width;

            // All three drop-downs hide the image column and show item tooltips.
            var showItemTooltips = true;
            (QuadButton.DropDown as ToolStripDropDownMenu).ShowImageMargin = false;
            (QuadButton.DropDown as ToolStripDropDownMenu).ShowItemToolTips = showItemTooltips;
            (DocumentButton.DropDown as ToolStripDropDownMenu).ShowImageMargin = false;
            (DocumentButton.DropDown as ToolStripDropDownMenu).ShowItemToolTips = showItemTooltips;
            (PreviousButton.DropDown as ToolStripDropDownMenu).ShowImageMargin = false;
            (PreviousButton.DropDown as ToolStripDropDownMenu).ShowItemToolTips = showItemTooltips;
            // The menu colours come from this renderer, since the designer's System render mode
            // would otherwise paint them.
            MainToolStrip.Renderer = new CoolToolStripRenderer(MainToolStrip);
            // Mono's drop downs keep the renderer they were created with (.NET's follow their owner's)
            QuadButton.DropDown.Renderer = DocumentButton.DropDown.Renderer = PreviousButton.DropDown.Renderer = MainToolStrip.Renderer;

            // Converts the designer's logical sizes to device units before the first colouring.
            ResizeControls();
            UpdateColors();
        }

        /// <summary>
        /// Invoked at the end of UpdateMenu, after Spacer2 has been resized, so a host can lay
        /// itself out again using PreferredWidth.
        /// </summary>
        public Action OnDocumentMenuWidthChanged { get; set; }

        private void ResizeControls()
        {
            // LogicalToDeviceUnits scales 96-dpi sizes to the control's DPI; at 144 dpi, for
            // example, 22×22 becomes 33×33.
            QuadButton.Size = this.LogicalToDeviceUnits(new Size(22, 22));

            PreviousButton.Size = this.LogicalToDeviceUnits(new Size(32, 22));
            NextButton.Size = this.LogicalToDeviceUnits(new Size(23, 22));
            DocumentButton.Margin = new Padding(0, this.LogicalToDeviceUnits(1), 0, this.LogicalToDeviceUnits(1));
        }

        // Mono's Control has no OnDpiChangedAfterParent to override (its windows stay at 96 dpi).
        protected void OnDpiChangedAfterParent(EventArgs e)
        {
            // The widest width recorded so far was measured at the old DPI, so it is reset to the
            // current width before the spacer is recomputed.
            ResizeControls();

            FMaxDocumentButtonWidth = DocumentButton.Width;
            UpdateDocumentButtonReservedWidth();
        }

        /// <summary>
        /// Setting a new provider unhooks and disposes the previous one, so this control owns
        /// whatever provider it holds. Assigning null leaves the current menus as they are.
        /// </summary>
        public NavigationMenuProvider Provider
        {
            get => FProvider;
            set 
            { 
                if (FProvider != null)
                {
                    FProvider.OnUpdate -= FProvider_OnUpdate;
                    FProvider.Dispose();
                }
                    
                FProvider = value;

                if (FProvider != null)
                {
                    FProvider.OnUpdate += FProvider_OnUpdate;
                    // UpdateMenu dereferences FProvider, which is why it is only called once a
                    // provider is present.
                    UpdateMenu();
                }
            }
        }

        /// <summary>
        /// Rebuilds the menus straight away whenever the provider reports a change.
        /// </summary>
        private void FProvider_OnUpdate()
        {
            UpdateMenu();
            FMenuNeedsUpdate = true;
        }

        /// <summary>
        /// Read only in OnHandleCreated and OnHandleDestroyed, so assigning it after the handle
        /// exists does not subscribe to its events.
        /// </summary>
        public EditorControl EditorControl { get; set; }

        /// <summary>
        /// A SerialDisposable disposes its previous subscription when a new one is assigned, so
        /// only the most recently tracked canvas feeds focus changes into the history.
        /// </summary>
        private readonly SerialDisposable FFocusedElementSubscription = new();

        protected override void OnHandleCreated(EventArgs e)
        {
            if (EditorControl != null)
            {
                // Subscribing and then tracking the currently selected canvas means the history
                // starts with the canvas that is already open.
                EditorControl.SelectedCanvasChanged += OnCanvasActivated;

                if (EditorControl.SelectedCanvasView is CanvasView canvasView)
                    Track(canvasView);
            }

            // Styles.Instance is shared, so this handler is removed again in OnHandleDestroyed.
            Styles.Instance.OnStyleChanged += Styles_OnStyleChanged;

            base.OnHandleCreated(e);
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            if (EditorControl != null)
                EditorControl.SelectedCanvasChanged -= OnCanvasActivated;

            // Ends the focused-element subscription of the last tracked canvas.
            FFocusedElementSubscription.Dispose();

            Styles.Instance.OnStyleChanged -= Styles_OnStyleChanged;

            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// Recolours immediately, and flags the menus so their items are recreated with the new
        /// colours on the next open.
        /// </summary>
        void Styles_OnStyleChanged(object sender, EventArgs e)
        {
            UpdateColors();
            FMenuNeedsUpdate = true;
        }

        /// <summary>
        /// Gives the control, the strip and each top-level item the patch fill as background and
        /// the control-font colour as foreground. Drop-down items are coloured separately in
        /// CreateMenuItem. DocumentButton's severity colour from UpdateDocumentName is overwritten
        /// here until the next UpdateMenu.
        /// </summary>
        void UpdateColors()
        {
            BackColor = PatchColor;
            ForeColor = CommonStyles.Instance.ControlFont.Fill.Color.ToDrawingColor();

            MainToolStrip.BackColor = BackColor;
            MainToolStrip.ForeColor = ForeColor;

            DocumentButton.BackColor = BackColor;
            DocumentButton.ForeColor = ForeColor;

            foreach (var item in MainToolStrip.Items)
            {
                var toolbarItem = item as ToolStripItem;

                toolbarItem.BackColor = BackColor;
                toolbarItem.ForeColor = ForeColor;
            }

            MainToolStrip.Refresh();
        }

        /// <summary>
        /// True while any of the three drop-downs is open; NextButton has no drop-down.
        /// </summary>
        public bool DropedDown()
        {
            return QuadButton.DropDown.Visible || DocumentButton.DropDown.Visible || PreviousButton.DropDown.Visible;
        }

        /// <summary>
        /// The as-cast yields null when the Tag holds anything other than an ElementIdentifier.
        /// </summary>
        private static ElementIdentifier GetIdentifier(ToolStripButton button)
        {
            return button.Tag as ElementIdentifier;
        }

        /// <summary>
        /// This is a direct cast, so a Tag of another type, such as a MenuEntry, throws
        /// InvalidCastException.
        /// </summary>
        private Element GetAttachedElement(ToolStripItem item)
        {
            return GetDescendent((ElementIdentifier)item.Tag);
        }

        /// <summary>
        /// Identifiers are resolved against the provider's current solution on every call. The
        /// history code treats a null result as a canvas that no longer exists.
        /// </summary>
        private Element GetDescendent(ElementIdentifier identifier)
        {
            //the solution is the root element defined by the project.
            //in the case of vl files there is no solution, but instead only a document.
            //instead of keeping a reference to it, it's easier to just ask the provider to give it to us

            return FProvider.Solution.GetDescendent(identifier);
        }

        /// <summary>
        /// Yields null when the identifier resolves to something other than a Canvas.
        /// </summary>
        private Canvas GetCanvas(ElementIdentifier identifier) => GetDescendent(identifier) as Canvas;

        /// <summary>
        /// History entries without a focused node store a null NodeId, hence the guard.
        /// </summary>
        private Node GetNode(ElementIdentifier identifier)
        {
            if (identifier == null)
                return null;

            return GetDescendent(identifier) as Node;
        }

        /// <summary>
        /// A canvas counts as a type definition when it has a parent definition and sits directly
        /// in a Patch.
        /// </summary>
        private static bool IsTypeDefinitionCanvas(Canvas canvas)
        {
            return canvas.ParentDefinition != null && canvas.Parent is Patch;
        }

        /// <summary>
        /// Records the canvas/element pair. When it equals the entry just after the pointer, which
        /// happens after going back, the pointer simply moves forward. Otherwise the forward part
        /// of the history is cut off and the pair appended. Example: with [A,B,C] and the pointer
        /// at 0, activating B moves the pointer to 1; activating D instead gives [A,D] with the
        /// pointer at 1.
        /// </summary>
        private void SetNavigationPoint(Canvas canvas, Element element)
        {
            var id = canvas.GetElementIdentifier();
            var eid = element?.GetElementIdentifier();

            var cp = new NavigationPoint(id, eid);

            // CollectionsMarshal.AsSpan exposes refs into the list's backing array, so matching
            // entries are updated in place; the list must not change size during this loop.
            if (eid is not null)
            {
                //if a node was added, replace old entries of the same canvas with no node defined
                foreach (ref var navPoint in CollectionsMarshal.AsSpan(FNavigationHistory))
                {
                    if (navPoint.NodeId is null && navPoint.CanvasId == id)
                        navPoint.NodeId = eid;
                }
            }

            // At this point, our current canvas & node is not identical to the one in history at FNavigationPointer

            //first check if the current one is in the list of history items, if it's the next one after FNavigationPointer
            if (FNavigationPointer < FNavigationHistory.Count - 1)
            {
                //in that case, we want to search history from FNavigationPointer onwards                         
                var item = FNavigationHistory[FNavigationPointer + 1];
                // Equality covers both identifiers, so the same canvas with a different node
                // counts as a new step.
                if (item.Equals(cp))
                {
                    FNavigationPointer++;
                    return;
                }
            }

            //otherwise, cut off the history at the current point and add the new one as last index
            if (FNavigationHistory.Count == 0 || !FNavigationHistory[FNavigationPointer].Equals(cp))
            {
                // Runs when the history is empty or the current entry differs. Example: the
                // current entry is (A, null) and node n in A gets focus. The loop above has
                // already turned it into (A, n), which equals cp, so no duplicate is added. Take
                // keeps entries up to and including the pointer.
                FNavigationHistory = FNavigationHistory.Take(FNavigationPointer + 1).ToList();

                FNavigationHistory.Add(cp);

                // Truncate to last items
                FNavigationHistory = FNavigationHistory.TakeLast(CNavigationHistoryLength).ToList();

                // With ten entries and the pointer at 9, adding one gives eleven; TakeLast then
                // drops the oldest, and the pointer stays at 9.
                FNavigationPointer = FNavigationHistory.Count - 1;
            }
        }

        private void OnCanvasActivated(object sender, SelectedCanvasChangedEventArgs args)
        {
            Track(args.SelectedCanvasView);
        }

        /// <summary>
        /// Records the newly shown canvas unless this control opened it, then re-subscribes to
        /// focus changes of that canvas. A null view only disposes the old subscription. UpdateMenu
        /// afterwards requires a provider.
        /// </summary>
        private void Track(CanvasView canvasView)
        {
            if (!FIsOpeningCanvas && canvasView != null) //only update the focused element in the current navigation history if the new canvas was not caused by this class
                SetNavigationPoint(canvasView.Canvas, canvasView.FocusedElement);

            FFocusedElementSubscription.Disposable = canvasView?.FocusedElementChanged.Subscribe(e => SetNavigationPoint(canvasView.Canvas, e));
            UpdateNavigationHistory();
            UpdateMenu();
        }

        /// <summary>
        /// Builds a label for a canvas. A type-definition canvas that is the document's implicit
        /// entry point shows its file name without extension; other type definitions show the
        /// definition name. Group, Category and named FullCategory canvases get an icon prefix
        /// joined by U+202F, a narrow no-break space. An unnamed FullCategory canvas shows the file
        /// name with extension, prefixed by the definitions icon.
        /// </summary>
        public static string GetTabDisplayName(Canvas canvas)
        {
            if (IsTypeDefinitionCanvas(canvas))
            {
                // This is an implicit run if main canvas is of type definition
                if ((ElementId)canvas.Document.ImplicitEntryPointCanvasId == canvas.Identity)
                {
                    return DisplayFileName(canvas, false);
                }
                return canvas.ParentDefinition.Name;
            }
            switch (canvas.CanvasType)
            {
                case CanvasType.Group:
                    return Icons.Group + "\u202F" + canvas.Name;
                case CanvasType.Category:
                    return Icons.Category + "\u202F" + canvas.Name;
                case CanvasType.FullCategory:
                    return canvas.Name is null
                        ? (DisplayFileName(canvas, true, Icons.Definitions))
                        : (Icons.FullCategory + "\u202F" + canvas.ManualCategory?.FullName);
            }

            return canvas.Name;
        }

        /// <summary>
        /// Joins category, file name and directory with commas. A null category leaves the first
        /// field empty; for example, a FilePath of "dir/Main.vl" gives ",Main.vl,dir".
        /// </summary>
        public static string GetToolTipText(Canvas canvas)
        {
            return canvas.Category?.ToString() + "," + Path.GetFileName(canvas.Document.FilePath) + "," + Path.GetDirectoryName(canvas.Document.FilePath);
        }

        /// <summary>
        /// Read from the common style on every access, so it follows style changes.
        /// </summary>
        internal Color PatchColor => CommonStyles.Instance.Patch.Fill.Color.ToDrawingColor();

        RunMode FMode;
        /// <summary>
        /// Each assignment recolours the toolbar and reloads the run-mode image from the control's
        /// resources. CasualPaused and Paused share an image, and any other value keeps the current
        /// image.
        /// </summary>
        public RunMode Mode
        {
            get => FMode;
            set
            {
                FMode = value;
                var resources = new ComponentResourceManager(typeof(NavigationMenuControl));
                UpdateColors();
                switch (FMode)
                {
                    case RunMode.Stopped:
                        QuadButton.Image = (Image)resources.GetObject("QuadStopped.Image");
                        break;
                    case RunMode.CasualPaused:
                    case RunMode.Paused:
                        QuadButton.Image = (Image)resources.GetObject("QuadPaused.Image");
                        break;
                    case RunMode.Running:
                        QuadButton.Image = (Image)resources.GetObject("QuadButton.Image");
                        break;
                }
            }
        }

        /// <summary>
        /// Rebuilds the Previous drop-down from the history. Entries whose canvas no longer
        /// resolves are dropped, and the pointer is clamped to the last remaining index; for
        /// example, a pointer of 5 with three entries left becomes 2.
        /// </summary>
        void UpdateNavigationHistory()
        {
            // Because PreviousButton's static type is a ToolStripDropDownItem, this binds to the
            // drop-down overload. That clears the old history items but keeps the button's own
            // designer handlers.
            Cleanup(PreviousButton);
            int index = 0;

            FNavigationHistory = FNavigationHistory.Where(p => p.CanvasId != null && GetDescendent(p.CanvasId) != null).ToList();
            FNavigationPointer = Math.Min(FNavigationPointer, FNavigationHistory.Count - 1);

            foreach (var item in FNavigationHistory)
            {
                // Resolve identifier to navigation menu item
                var canvas = GetCanvas(item.CanvasId);

                var prefix = "";
                // The "> " prefix marks the current position in the list.
                if (FNavigationPointer == index)
                    prefix = "> ";

                var fileName = prefix;
                if (IsTypeDefinitionCanvas(canvas))
                {
                    // This is a type definition
                    fileName += canvas.ParentDefinition.NameVersionAndModelCategory();
                }
                else
                {
                    // Unnamed canvases fall back to their document's file name.
                    fileName += canvas.Name ?? canvas.Document.FileName;
                }

                var element = GetNode(item.NodeId);
                if (element != null)
                {
                    // This is an operation definition
                    fileName += ": " + element.NameVersionAndModelCategory();
                }

                // Show document
                fileName += ", " + canvas.Document.FileName;

                // Create the menu item
                var menuItem = new ToolStripMenuItem(fileName);
                menuItem.ForeColor = VL.Core.Viewer.Styles.Instance.Catalog(".control-font").Fill.Color.ToDrawingColor();
                // Only the canvas identifier is stored here; PrevItemClicked locates the history
                // entry by the item's position instead.
                menuItem.Tag = canvas.GetElementIdentifier();
                menuItem.Click += PrevItemClicked;
                // Inserting at the top lists newest first, so menu index i matches history index
                // Count-1-i; with three entries, history[2] is menu item 0.
                PreviousButton.DropDownItems.Insert(0, menuItem);
                index += 1;
            }

            // After this rebuild the drop-down count equals the history count, so Next is enabled
            // only when entries lie beyond the pointer.
            NextButton.Enabled = FNavigationPointer < PreviousButton.DropDownItems.Count - 1;
        }

        void PrevItemClicked(object sender, EventArgs e)
        {
            var item = sender as ToolStripMenuItem;

            // Maps the menu position back to a history index; with three items, clicking the top
            // one gives 3-1-0 = 2.
            FNavigationPointer = PreviousButton.DropDownItems.Count - 1 - PreviousButton.DropDownItems.IndexOf(item);

            // The pointer is passed by ref, so the helper may write an adjusted index back into
            // it.
            var current = FNavigationHistory.ClampedElementAtOrDefault(ref FNavigationPointer);

            var canvasIdentifier = current.CanvasId;
            var nodeIdentifier = current.NodeId;

            // Unlike the back and forward buttons, choosing from this list also restores the
            // focused node.
            SetActiveCanvas(GetCanvas(canvasIdentifier), GetNode(nodeIdentifier), false);
        }

        void PreviousButtonButtonClick(object sender, EventArgs e)
        {
            NavigateToPreviousHistoryItem();
        }

        void NextButtonButtonClick(object sender, EventArgs e)
        {
            NavigateToNextHistoryItem();
        }

        /// <summary>
        /// Navigates in the document history by 1 to the next item
        /// </summary>
        public void NavigateToNextHistoryItem()
        {
            // Does nothing on an empty history. The pointer moves even when the target canvas no
            // longer resolves or has no document, in which case nothing is opened.
            if (FNavigationHistory.Count > 0)
            {
                FNavigationPointer++;
                var current = FNavigationHistory.ClampedElementAtOrDefault(ref FNavigationPointer);
                Canvas canvasToOpen = GetCanvas(current.CanvasId);
                if (canvasToOpen?.Document != null)
                    SetActiveCanvas(canvasToOpen, null, false);
            }
        }

        /// <summary>
        /// Navigates in the document history by 1 to the previous item
        /// </summary>
        public void NavigateToPreviousHistoryItem()
        {
            // Mirror of NavigateToNextHistoryItem, stepping back by one instead of forward.
            if (FNavigationHistory.Count > 0)
            {
                FNavigationPointer--;
                var current = FNavigationHistory.ClampedElementAtOrDefault(ref FNavigationPointer);
                Canvas canvasToOpen = GetCanvas(current.CanvasId);
                if (canvasToOpen?.Document != null)
                    SetActiveCanvas(canvasToOpen, null, false);
            }
        }

        /// <summary>
        /// The flag covers only events raised before OpenCanvas returns. The finally block clears
        /// it even when OpenCanvas throws, so later activations are recorded again.
        /// </summary>
        void SetActiveCanvas(Canvas canvas, Element focusedElement, bool x)
        {
            FIsOpeningCanvas = true; //this is necessary so that the next event is not treated as a new navigation step
            try
            {
                EditorControl.OpenCanvas(canvas, focusedElement, true);
            }
            finally
            {
                FIsOpeningCanvas = false;
            }
        }

        /// <summary>
        /// Clears both menu buttons' items so ButtonDropDownOpening recreates them, and stores the
        /// provider's root entries in the Tags. The layout pass runs before the reserved width is
        /// computed, so DocumentButton.Width already reflects the new name.
        /// </summary>
        void UpdateMenu()
        {
            Cleanup(QuadButton);
            Cleanup(DocumentButton);

            // Store identifier as tag
            QuadButton.Tag = FProvider.QuadMenu;
            DocumentButton.Tag = FProvider.ActiveDocumentMenu;

            UpdateDocumentName();

            DocumentButton.Visible = FProvider.ActiveDocumentMenu != null;
            // Back and forward are hidden together whenever the provider has no menu entries.
            PreviousButton.Visible = FProvider.MenuEntries.Any();
            NextButton.Visible = PreviousButton.Visible;
            FMenuNeedsUpdate = false;
            MainToolStrip.PerformLayout();

            UpdateDocumentButtonReservedWidth();
            OnDocumentMenuWidthChanged?.Invoke();
        }

        /// <summary>
        /// Shows the active document's file name with "+" for read-only and "*" for changed, so a
        /// read-only changed "Main.vl" reads "+* Main.vl". The text is coloured by the document
        /// menu's severity. With no active document, the text and tooltip are cleared and the
        /// default font colour is used.
        /// </summary>
        private void UpdateDocumentName()
        {
            if (FProvider.ActiveDocument != null)
            {
                var prefix = "";
                if (FProvider.ActiveDocument.IsReadOnly)
                    prefix += "+";

                if (FProvider.ActiveDocument.IsChanged)
                    prefix += "*";

                if (!string.IsNullOrEmpty(prefix))
                    prefix += " ";

                DocumentButton.Text = prefix + FProvider.ActiveDocument.FileName;
                DocumentButton.ToolTipText = Path.GetDirectoryName(FProvider.ActiveDocument.FilePath);

                var documentMenu = FProvider.ActiveDocumentMenu;

                if (documentMenu != null)
                {
                    switch (documentMenu.MessageSeverity)
                    {
                        case MessageSeverity.Warning:
                            DocumentButton.ForeColor = VL.Core.Viewer.Styles.Instance.Catalog(".warning").Stroke.Color.ToDrawingColor();
                            break;
                        case MessageSeverity.Error:
                            DocumentButton.ForeColor = VL.Core.Viewer.Styles.Instance.Catalog(".error").Stroke.Color.ToDrawingColor();
                            break;
                        default:
                            DocumentButton.ForeColor = VL.Core.Viewer.Styles.Instance.Catalog(".font.node-font").Fill.Color.ToDrawingColor();
                            break;
                    }
                }

                // The hint is DocNewerThanHDE when the document's version exceeds the running one.
                // It is DocOlderThanHDE only when the version is older and a converter has
                // modified the document; otherwise it stays None.
                var hint = VL.Lang.Menu.VersionHint.None;
                var docVersion = FProvider.ActiveDocument.Version;

                // check if document is newer than HDE
                if (docVersion > Core.VersionUtils.Current)
                {
                    hint = VL.Lang.Menu.VersionHint.DocNewerThanHDE;
                }
                // check if document has been converted by the UpgradeProvider, but only show the graphical hint if this is needed to save backwards compatibility
                else if (docVersion < Core.VersionUtils.Current && FProvider.ActiveDocument.ModifiedByConverter)
                {
                    hint = VL.Lang.Menu.VersionHint.DocOlderThanHDE;
                }

                // communicate the actual hint to viewer
                if (documentMenu != null)
                {
                    // The hint travels to the menu renderer through RenderHints, but only when a
                    // document menu exists.
                    documentMenu.RenderHints = new VL.Lang.Menu.RenderHints() { VersionHint = hint };
                }

                // show indicator in view
                if (hint != VL.Lang.Menu.VersionHint.None)
                {
                    // The text is widened by two spaces whenever a version hint applies.
                    DocumentButton.Text = "  " + DocumentButton.Text;
                }
            }
            else
            {
                DocumentButton.Text = "";
                DocumentButton.ToolTipText = "";
                DocumentButton.ForeColor = VL.Core.Viewer.Styles.Instance.Catalog(".font.node-font").Fill.Color.ToDrawingColor();
            }
        }

        /// <summary>
        /// Returns before the button is placed in a strip. The maximum only ever grows. Example:
        /// with a base of 7, a maximum of 120 and a current width of 90, Spacer2 becomes 37, so
        /// DocumentButton plus Spacer2 stays 127 wide.
        /// </summary>
        void UpdateDocumentButtonReservedWidth()
        {
            if (DocumentButton.Owner is null)
            {
                return;
            }

            // get current width
            int currentWidth = DocumentButton.Width;

            // update
            if (currentWidth > FMaxDocumentButtonWidth)
            {
                FMaxDocumentButtonWidth = currentWidth;
            }

            // update spacer
            int unusedDocumentButtonWidth = FMaxDocumentButtonWidth - currentWidth;
            if (unusedDocumentButtonWidth < 0)
            {
                unusedDocumentButtonWidth = 0;
            }
            Spacer2.Width = FSpacer2BaseWidth + unusedDocumentButtonWidth;
        }

        public int PreferredWidth
        {
            get
            {
                // Sums the six items' current widths; through Spacer2's padding, this does not
                // shrink when the document name gets shorter.
                return QuadButton.Width + Spacer.Width + DocumentButton.Width + Spacer2.Width + PreviousButton.Width + NextButton.Width;
            }
        }

        /// <summary>
        /// Turns one MenuEntry into a ToolStrip item that keeps the entry in its Tag. Separators
        /// become ToolStripSeparators without handlers.
        /// </summary>
        ToolStripItem CreateMenuItem(IMenuEntry menuEntry)
        {
            if (menuEntry is MenuSeparator)
                return new ToolStripSeparator();

            // Create a toolstrip menu item which provides actual UI of the menu entry
            var menuItem = new ToolStripMenuItem(menuEntry.Name);
            menuItem.TextAlign = ContentAlignment.MiddleLeft;
            menuItem.Tag = menuEntry;
            menuItem.ToolTipText = menuEntry.Tooltip;

            // Shortcut text is reformatted for display. A key value that prints as "D1, Shift,
            // Control" becomes "1, Shift, Ctrl" after the replacements. Splitting, trimming and
            // reversing then give "Ctrl+Shift+1".
            var keyString = menuEntry.ShortcutKeys.ToNative().ToString().Replace("Control", "Ctrl");
            for (int i = 0; i < CNavigationHistoryLength; i++)
            {
                keyString = keyString.Replace("D" + i, i.ToString());
            }

            //.net displays them in reversed order (e.g. shift+ctrl instead of ctrl+shift) - so we better reverse them again
            var displayKeys = string.Join("+", keyString.Split(',').Select(s => s.Trim()).Reverse().ToArray());
            // "None" means the entry has no shortcut, so no shortcut text is shown.
            if (displayKeys != "None")
                menuItem.ShortcutKeyDisplayString = displayKeys;

            menuItem.Click += HandleMenuItemClicked;
            menuItem.MouseUp += HandleMenuMouseUp;
            menuItem.MouseEnter += HandleMenuMouseEnter;
            menuItem.MouseLeave += HandleMenuMouseLeave;

            // Disabled entries are grey regardless of severity.
            if (menuEntry.Enabled)
            {
                switch (menuEntry.MessageSeverity)
                {
                    case MessageSeverity.Warning:
                        menuItem.ForeColor = VL.Core.Viewer.Styles.Instance.Catalog(".warning").Stroke.Color.ToDrawingColor();
                        break;
                    case MessageSeverity.Error:
                        menuItem.ForeColor = VL.Core.Viewer.Styles.Instance.Catalog(".error").Stroke.Color.ToDrawingColor();
                        break;
                    default:
                        menuItem.ForeColor = VL.Core.Viewer.Styles.Instance.Catalog(".font.node-font").Fill.Color.ToDrawingColor();
                        break;
                }
            }
            else
                menuItem.ForeColor = Color.Gray;

            // Update the name of Document entries when they ret renamed, saved or saved as
            if (menuEntry.Tag is Tag tag
                && Provider.Session.CurrentSolution.GetDescendent(tag.Identity) is Element element)
            {
                // Document names are read from the session's current solution so read-only and
                // changed markers stay current. A dependency shows "*" only when its referenced
                // document has changes.
                if (element is Document doc)
                {
                    menuItem.Text = (doc.IsReadOnly ? "+ " : "") + (doc.IsChanged ? "* " : "") + menuEntry.Name;
                }
                else if (element is DocumentDependency docDependency)
                {
                    if (docDependency.ReferencedDocument == null)
                    {
                        menuItem.Text = menuEntry.Name;
                    }
                    else
                    {
                        menuItem.Text = (docDependency.ReferencedDocument.IsChanged ? "* " : "") + menuEntry.Name;
                    }
                }
            }

            // set check state
            if (menuEntry.Checked.HasValue)
            {
                // A null Checked leaves the item uncheckable.
                menuItem.Checked = menuEntry.Checked.Value;
            }

            // If it's a sub-menu, handle expanding and show the expander button if defined
            if (menuEntry.Entries.Any() || menuEntry.ShowExpander)
            {
                // A ToolStripMenuItem only shows a submenu arrow and raises DropDownOpening when
                // it has drop-down items. This placeholder, tagged with this control, provides one
                // until HandleMenuDropDownOpening fills in the real entries.
                var dropDownButtonItems = menuItem.DropDownItems;

                var expander = new ToolStripMenuItem
                {
                    Tag = this
                };

                dropDownButtonItems.Add(expander);
            }
            
            menuItem.DropDownOpening += HandleMenuDropDownOpening;
            // The height is never reduced below the item's preferred height.
            menuItem.Height = Math.Max(menuItem.Height, menuItem.GetPreferredSize(Size.Empty).Height);
            return menuItem;
        }

        /// <summary>
        /// Unhooks every handler this control may have attached. Removing a delegate that is not
        /// subscribed does nothing, so this works for any item. Drop-down items also get their
        /// children cleaned up recursively.
        /// </summary>
        void Cleanup(ToolStripItem item)
        {
            item.MouseUp -= HandleMenuMouseUp;
            item.MouseEnter -= HandleMenuMouseEnter;
            item.MouseLeave -= HandleMenuMouseLeave;
            item.Click -= PrevItemClicked;
            item.Click -= HandleMenuItemClicked;

            if (item is ToolStripDropDownItem dropDownItem)
            {
                dropDownItem.DropDownOpening -= HandleMenuDropDownOpening;
                Cleanup(dropDownItem);
            }
        }

        /// <summary>
        /// Recursively cleans the children, but clears and closes the drop-down only when some
        /// child was not the placeholder. A submenu that holds just its placeholder keeps it, and
        /// with it the arrow.
        /// </summary>
        void Cleanup(ToolStripDropDownItem dropDownItem)
        {
            bool cleanedUp = false;
            foreach (var item in dropDownItem.DropDownItems)
            {
                if (item is ToolStripItem item2 && item2.Tag != this) //if contextmenu expander
                {
                    Cleanup(item2);
                    cleanedUp = true;
                }
            }

            if (cleanedUp)
            {
                dropDownItem.DropDownItems.Clear();
                dropDownItem.HideDropDown();
            }
        }

        void HandleMenuItemClicked(object sender, EventArgs e)
        {
            // History and separator items never get this handler, so the sender's Tag is expected
            // to hold a MenuEntry.
            MenuEntry menuEntry = (sender as ToolStripMenuItem).Tag as MenuEntry;
            if (menuEntry.Enabled)
                menuEntry.Click();
        }

        /// <summary>
        /// A right click toggles a checkable entry and calls Check, then switches the submenu
        /// between its context entries and its normal entries. A left click (any button other than
        /// middle) switches back to the normal entries; middle clicks do nothing.
        /// </summary>
        void HandleMenuMouseUp(object sender, MouseEventArgs e)
        {
            ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
            MenuEntry menuEntry = menuItem.Tag as MenuEntry;
            if (!menuEntry.Enabled)
                return;

            if (e.Button == MouseButtons.Right)
            {
                if (menuEntry.Checked.HasValue)
                {
                    menuEntry.Checked = !menuEntry.Checked;
                    menuItem.Checked = menuEntry.Checked.Value;
                    menuEntry.Check();
                }

                if (menuEntry.ContextEntries.Any())
                {
                    ShowContextMenu(menuItem, !menuEntry.ContextShowing);
                }
            }
            else if (e.Button != MouseButtons.Middle)
            {
                if (menuEntry.ContextShowing)
                    ShowContextMenu(menuItem, false);
            }
        }

        void HandleMenuMouseEnter(object sender, EventArgs e)
        {
        }

        void HandleMenuMouseLeave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Rebuilds a submenu from scratch on every open, which also removes the placeholder.
        /// Context entries are shown unfiltered. Normal entries are limited to visible ones plus
        /// separators. ResumeLayout in finally also runs on the early return.
        /// </summary>
        void HandleMenuDropDownOpening(object sender, EventArgs e)
        {
            var dropDown = sender as ToolStripDropDownItem;
            var dropDownMenu = dropDown.DropDown as ToolStripDropDownMenu;
            dropDownMenu.SuspendLayout();
            try
            {

                dropDown.DropDownItems.Clear();
                dropDownMenu.ShowImageMargin = false;
                // Mono's submenus keep the renderer they were created with (see the constructor)
                dropDownMenu.Renderer = MainToolStrip.Renderer;

                Cleanup(dropDown);

                var menuEntry = dropDown.Tag as MenuEntry;
                if (menuEntry.ContextShowing)
                {
                    var items = menuEntry.ContextEntries.Select(entry => CreateMenuItem(entry)).ToArray();
                    dropDown.DropDownItems.AddRange(items);
                    return;
                }
                else
                {
                    var items = menuEntry.Entries
                        .Where(n => n.Visible || n is ToolStripSeparator || n is MenuSeparator)
                        .Select(entry => CreateMenuItem(entry))
                        .ToArray();
                    dropDown.DropDownItems.AddRange(items);
                }
            }
            finally
            {
                dropDownMenu.ResumeLayout();
            }
        }

        /// <summary>
        /// Hiding and reshowing the drop-down raises DropDownOpening again, which rebuilds it from
        /// the list selected by ContextShowing. Entries without context entries are left unchanged.
        /// </summary>
        void ShowContextMenu(ToolStripMenuItem menuItem, bool show)
        {
            MenuEntry menuEntry = menuItem.Tag as MenuEntry;
            if (!menuEntry.ContextEntries.Any())
                return;

            menuEntry.ContextShowing = show;
            menuItem.HideDropDown();
            menuItem.ShowDropDown();
        }

        public bool PerformShortCut(KeyEventArgs ke)
        {
            // Converts the key data to the VL key type and returns whether the provider handled
            // the shortcut.
            return Provider.PerformShortCut(ke.KeyData.ToOurs());
        }

        /// <summary>
        /// Shared by QuadButton and DocumentButton. A pending style change first triggers
        /// UpdateMenu, which empties the items. Items are created only when the drop-down is empty,
        /// so reopening reuses them until the next UpdateMenu.
        /// </summary>
        void ButtonDropDownOpening(object sender, EventArgs e)
        {
            if (FMenuNeedsUpdate)
                UpdateMenu();

            if (sender is not ToolStripDropDownButton toolStripDropDownButton)
                return;
            if (toolStripDropDownButton.Tag is not MenuEntry menuEntry)
                return;
            if (toolStripDropDownButton.DropDownItems.Count == 0)
            {
                var items = menuEntry.Entries
                    .Where(n => n.Visible || n is ToolStripSeparator || n is MenuSeparator)
                    .Select(entry => CreateMenuItem(entry))
                    .ToArray();

                foreach (var item in items)
                {
                    toolStripDropDownButton.DropDownItems.Add(item);
                }
            }
        }

        private void PreviousButton_DropDownOpening(object sender, EventArgs e)
        {
            // Rebuilding on every open drops canvases that were deleted since the last time.
            UpdateNavigationHistory();
        }

        protected override void Dispose(bool disposing)
        {
            // Only the designer's component container is disposed here, and only on an explicit
            // Dispose call.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer

        private IContainer components;
        private ToolStrip MainToolStrip;
        /// <summary>
        /// Shows the run-mode image set by Mode and opens the provider's quad menu.
        /// </summary>
        private ToolStripDropDownButton QuadButton;
        private ToolStripLabel Spacer;
        private ToolStripDropDownButton DocumentButton;
        private ToolStripLabel Spacer2;
        /// <summary>
        /// A split button: the button part steps back, and the arrow opens the history list.
        /// </summary>
        private ToolStripSplitButton PreviousButton;
        private ToolStripButton NextButton;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(NavigationMenuControl));
            MainToolStrip = new ToolStrip();
            Spacer = new ToolStripLabel();
            QuadButton = new ToolStripDropDownButton();
            Spacer2 = new ToolStripLabel();
            DocumentButton = new ToolStripDropDownButton();
            PreviousButton = new ToolStripSplitButton();
            NextButton = new ToolStripButton();
            MainToolStrip.SuspendLayout();
            SuspendLayout();
            // 
            // MainToolStrip
            // 
            MainToolStrip.BackColor = SystemColors.Control;
            MainToolStrip.CanOverflow = false;
            MainToolStrip.Dock = DockStyle.Fill;
            MainToolStrip.GripStyle = ToolStripGripStyle.Hidden;
            MainToolStrip.ImageScalingSize = new Size(20, 20);
            MainToolStrip.Items.AddRange(new ToolStripItem[] { QuadButton, Spacer, DocumentButton, Spacer2, PreviousButton, NextButton });
            MainToolStrip.Location = new Point(0, 0);
            MainToolStrip.Name = "MainToolStrip";
            MainToolStrip.Padding = new Padding(0);
            MainToolStrip.RenderMode = ToolStripRenderMode.System;
            MainToolStrip.Size = new Size(69, 32);
            MainToolStrip.TabIndex = 18;
            // 
            // QuadButton
            // 
            QuadButton.AutoSize = false;
            QuadButton.BackColor = Color.Gray;
            QuadButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            QuadButton.Image = (Image)resources.GetObject("QuadButton.Image");
            QuadButton.ImageTransparentColor = Color.Magenta;
            QuadButton.Margin = new Padding(0, 10, 0, 2);
            QuadButton.Name = "QuadButton";
            QuadButton.ShowDropDownArrow = false;
            QuadButton.Size = new Size(22, 22);
            QuadButton.DropDownOpening += ButtonDropDownOpening;
            // 
            // Spacer
            // 
            Spacer.AutoSize = false;
            Spacer.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Spacer.Name = "Spacer";
            Spacer.Size = new Size(7, 26);
            Spacer.Text = " ";
            // 
            // DocumentButton
            // 
            DocumentButton.BackColor = SystemColors.Control;
            DocumentButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            DocumentButton.ImageTransparentColor = Color.Magenta;
            DocumentButton.Margin = new Padding(0, 2, 0, 2);
            DocumentButton.Name = "DocumentButton";
            DocumentButton.Size = new Size(92, 28);
            DocumentButton.Text = "Document";
            DocumentButton.DropDownOpening += ButtonDropDownOpening;
            // 
            // Spacer2
            // 
            Spacer2.Font = new Font("Segoe UI", 3.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Spacer2.Name = "Spacer2";
            Spacer2.Size = new Size(7, 29);
            Spacer2.Text = " ";
            // 
            // PreviousButton
            // 
            PreviousButton.AutoSize = false;
            PreviousButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            PreviousButton.Image = (Image)resources.GetObject("PreviousButton.Image");
            PreviousButton.ImageTransparentColor = Color.Magenta;
            PreviousButton.Name = "PreviousButton";
            PreviousButton.Overflow = ToolStripItemOverflow.Never;
            PreviousButton.Size = new Size(32, 22);
            PreviousButton.ButtonClick += PreviousButtonButtonClick;
            PreviousButton.DropDownOpening += PreviousButton_DropDownOpening;
            // 
            // NextButton
            // 
            NextButton.AutoSize = false;
            NextButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            NextButton.Image = (Image)resources.GetObject("NextButton.Image");
            NextButton.ImageTransparentColor = Color.Magenta;
            NextButton.Name = "NextButton";
            NextButton.Size = new Size(23, 22);
            NextButton.Text = "toolStripButton1";
            NextButton.Click += NextButtonButtonClick;
            // 
            // NavigationMenuControl
            // 
            AutoScaleDimensions = new SizeF(8F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(MainToolStrip);
            Margin = new Padding(5);
            Name = "NavigationMenuControl";
            Size = new Size(1046, 43);
            MainToolStrip.ResumeLayout(false);
            MainToolStrip.PerformLayout();
            ResumeLayout(false);
        }
        #endregion

        #endregion

        /// <summary>
        /// Builds the label from the document file name, with or without extension, adding the
        /// prefix and postfix with U+202F in between. A changed document gets "*" in front.
        /// Example: "Main.vl" without extension, with prefix P and unsaved changes, becomes "*",
        /// U+202F, P, U+202F, "Main".
        /// </summary>
        internal static string DisplayFileName(Canvas canvas, bool includeExtension, string prefix = null, string postfix = null)
        {
            string displayName = includeExtension ? canvas.Document.FileName : Path.GetFileNameWithoutExtension(canvas.Document.FileName);

            if (prefix != null)
                displayName = prefix + "\u202F" + displayName;

            if (postfix != null)
                displayName = displayName + "\u202F" + postfix;

            if (canvas.Document.IsChanged)
                displayName = "*\u202F" + displayName;
            return displayName;
        }
    }
}
