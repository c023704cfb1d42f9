/*
 * Implements a WinForms navigation bar for a patch editor. It has a main strip of drop-down menus
 * built from a NavigationMenuProvider, a row of tabs for open canvases, and back/forward buttons
 * over a bounded navigation history. The provider's OnUpdate refreshes the document label, the tab
 * labels and the menus. While a drop-down is open, menu rebuilds are deferred through
 * FMenuNeedsUpdate and applied when a top button next opens; menu items are created lazily as each
 * drop-down opens, and Cleanup detaches handlers before items are discarded. Renaming swaps a tab
 * or menu item for one shared text box, commits through DoRename on Enter or focus loss, and
 * ExitRename puts the item back.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using VL.Core;
using VL.Lang;
using VL.Lang.Symbols;
using VL.Model;
using VL.Core.Viewer;
using VL.Core.Properties;
using VL.Lang.Menu;
using FENROLIO.Utils;
using FENROLIO.Utils.Collections;

namespace VL.HDE.PatchEditor
{
    public class NavigationMenuControl : UserControl
    {
        /// <summary>
        /// State of a rename in progress: the strip or drop-down holding the edited item, the item
        /// itself while it is swapped out, and the shared text box that takes its place. A non-null
        /// FRenameItem is what IsRenaming reports.
        /// </summary>
        private ToolStrip FRenameParent;
        private ToolStripItem FRenameItem;
        private ToolStripTextBox FRenameTextBox;

        #region Navigation History
        /// <summary>
        /// Canvas/node pairs visited, oldest first, capped at CNavigationHistoryLength entries.
        /// FNavigationPointer indexes the current entry, and the entries after it are forward
        /// history that a new navigation discards.
        /// </summary>
        private List<NavigationPoint> FNavigationHistory = new List<NavigationPoint>();
        private int FNavigationPointer;
        private const int CNavigationHistoryLength = 10;
        #endregion

        #region Callbacks
        /// <summary>
        /// Set by the host. PatchActivated is invoked without a null check whenever a non-null
        /// canvas is activated, so it has to be assigned first; PatchMiddleClicked is invoked on a
        /// middle click on a tab.
        /// </summary>
        public Action<Canvas, Node> PatchActivated;
        public Action<ElementId> PatchMiddleClicked;
        public Action<ElementId, int> ActivePatchLeftClicked;
        public Action<ElementId, int> ActivePatchRightClicked;
        #endregion

        #region Menu
        /// <summary>
        /// Set when a menu rebuild was postponed or a rename changed names; ButtonDropDownOpening
        /// rebuilds before opening, and UpdateMenu clears the flag.
        /// </summary>
        bool FMenuNeedsUpdate = false;

        NavigationMenuProvider FProvider;
        public NavigationMenuProvider Provider
        {
            get { return FProvider; }
            // The previous provider is unsubscribed and disposed, so the control owns whatever
            // provider is assigned. Assigning null leaves the menus as they are, while a new
            // provider rebuilds them at once.
            set
            {
                if (FProvider!=null)
                {
                    FProvider.OnUpdate -= FProvider_OnUpdate;
                    FProvider.Dispose();
                }

                FProvider = value;

                if (FProvider!=null)
                {
                    FProvider.OnUpdate += FProvider_OnUpdate;
                    UpdateMenu();
                }
            }
        }

        /// <summary>
        /// The document name and tabs are refreshed right away. Rebuilding the menus while one is
        /// open would clear the items being shown, so in that case the rebuild waits until a top
        /// button next opens its drop-down.
        /// </summary>
        private void FProvider_OnUpdate()
        {
            UpdateDocumentName();
            UpdateTabStates();
            if (!DropedDown())
            {
                UpdateMenu();
            }
            else
            {
                FMenuNeedsUpdate = true;
            }
        }
        #endregion

        #region Designer
        private IContainer components = null;
        private ToolStrip MainToolStrip;
        private ToolStripDropDownButton QuadButton;
        private ToolStripDropDownButton DocumentButton;
        private Panel MainPanel;
        private ToolStrip PatchToolStrip;
        private ToolStripLabel Spacer;
        private ToolStripLabel Spacer2;
        private Panel TabPanel;
        private SplitContainer SplitContainer;
        private Panel PrevNextPanel;
        private ToolStrip PrevNextToolStrip;
        private ToolStripSplitButton PreviousButton;
        private ToolStripButton NextButton;
        private ToolStripDropDownButton EditButton;
        private ToolStripDropDownButton CategoryButton;
        private ToolStripDropDownButton NodeButton;
        #endregion

        /// <summary>
        /// Yields the canvas behind each tab button in tab order; a tab whose canvas has left the
        /// solution yields null until UpdateTabStates removes it.
        /// </summary>
        public IEnumerable<Canvas> TabCanvases => PatchToolStrip.Items.OfType<ToolStripButton>().Select(b => GetCanvas(b.Tag));

        /// <summary>
        /// Heights in DIP applied when the pointer leaves or enters the tab strip; both are 24.
        /// </summary>
        private int CCollapsedHeight = 24;
        private int CExpandedHeight = 24;
        private RunMode FMode;

        public NavigationMenuControl()
        {
            InitializeComponent();

            ((ToolStripDropDownMenu)this.QuadButton.DropDown).ShowImageMargin = false;
            ((ToolStripDropDownMenu)this.QuadButton.DropDown).ShowItemToolTips = true;
            ((ToolStripDropDownMenu)this.DocumentButton.DropDown).ShowImageMargin = false;
            ((ToolStripDropDownMenu)this.DocumentButton.DropDown).ShowItemToolTips = true;
            ((ToolStripDropDownMenu)this.CategoryButton.DropDown).ShowImageMargin = false;
            ((ToolStripDropDownMenu)this.CategoryButton.DropDown).ShowItemToolTips = false;
            ((ToolStripDropDownMenu)this.NodeButton.DropDown).ShowImageMargin = false;
            ((ToolStripDropDownMenu)this.NodeButton.DropDown).ShowItemToolTips = false;
            ((ToolStripDropDownMenu)this.PreviousButton.DropDown).ShowImageMargin = false;
            ((ToolStripDropDownMenu)this.PreviousButton.DropDown).ShowItemToolTips = true;

            MainToolStrip.Renderer = new CoolToolStripRenderer(MainToolStrip);
            PatchToolStrip.Renderer = new CoolToolStripRenderer(PatchToolStrip);
            PrevNextToolStrip.Renderer = new CoolToolStripRenderer(PrevNextToolStrip);
            
            // The rename text box is created once and reused for every tab and menu rename; it
            // sits in a strip only while a rename is active.
            this.FRenameTextBox = new ToolStripTextBox();
            FRenameTextBox.AutoSize = false;

            this.BackColor = Styles.Catalog(".patch").Fill.Color;
            SplitContainer.BackColor = this.BackColor;
            MainPanel.BackColor = this.BackColor;
            PrevNextPanel.BackColor = this.BackColor;
            TabPanel.BackColor = this.BackColor;

            // Scales the quad button by the DPI factor, then sizes the back button so it keeps its
            // designed aspect ratio at the new height. With the designed 22x22 and 32x22 sizes and
            // a factor of 1.5, the quad button becomes 33x33 and the back button 33*32/22 = 48
            // wide by 33 high. The forward button copies the quad size.
            QuadButton.Size = new Size((int)(QuadButton.Width*Settings.DIPFactor()), (int)(QuadButton.Height * Settings.DIPFactor()));

            var prevNextRatio = PreviousButton.Size.Width / (float)PreviousButton.Size.Height;
            PreviousButton.Size = new Size((int)(QuadButton.Size.Width * prevNextRatio), QuadButton.Size.Height);
            NextButton.Size = QuadButton.Size;
        }

        /// <summary>
        /// True while any of these five drop-downs is open; FProvider_OnUpdate uses it to postpone
        /// menu rebuilds.
        /// </summary>
        public bool DropedDown()
        {
            return this.QuadButton.DropDown.Visible || this.DocumentButton.DropDown.Visible ||
                   this.CategoryButton.DropDown.Visible || this.NodeButton.DropDown.Visible ||
                   this.PreviousButton.DropDown.Visible;
        }

        public bool IsRenaming => FRenameItem != null;
          
        /// <summary>
        /// Tabs store the canvas ElementId boxed in Tag, so the unboxing cast requires exactly that
        /// type. Lookups go through the provider's current solution and give null for elements no
        /// longer in it.
        /// </summary>
        Canvas GetCanvas(object tag)
        {
            return GetCanvas((ElementId)tag);
        }

        Canvas GetCanvas(ElementId canvasId)
        {
            return FProvider.Solution.GetDescendent<Canvas>(canvasId);
        }

        Node GetNode(ElementId nodeId)
        {
            return FProvider.Solution.GetDescendent<Node>(nodeId);
        }

        /// <summary>
        /// A canvas counts as a type definition's canvas when it has a parent definition and its
        /// direct parent is a Patch. Such tabs and history items are labelled by the definition
        /// instead of the canvas, and renames apply to the definition.
        /// </summary>
        bool IsTypeDefinitionCanvas(Canvas canvas)
        {
            return canvas.ParentDefinition != null && canvas.Parent is VL.Model.Patch;
        }

        /// <summary>
        /// New tabs start with an empty label; UpdateTabStates fills in text, check state, color
        /// and tooltip.
        /// </summary>
        void AddPatchTab(Canvas canvas)
        {
            var tb = new ToolStripButton("");
            tb.TextAlign = ContentAlignment.MiddleLeft;
            tb.Tag = canvas.Identity;
            tb.MouseUp += HandleTabMouseUp;
            tb.MouseDown += HandleTabMouseDown;
            PatchToolStrip.Items.Add(tb);
        }

        /// <summary>
        /// Handlers are detached before the button is disposed. When the removed tab showed the
        /// active canvas, another tab is activated: first one from the same document as the removed
        /// canvas, otherwise the first remaining tab. If no tab remains, nothing is activated.
        /// </summary>
        public void RemovePatchTab(ElementId canvasId)
        {
            var tb = PatchToolStrip.Items.OfType<ToolStripButton>().FirstOrDefault(b => (ElementId)b.Tag == canvasId);
            if (tb != null)
            {
                tb.MouseUp -= HandleTabMouseUp;
                tb.MouseDown -= HandleTabMouseDown;
                PatchToolStrip.Items.Remove(tb);
                tb.Dispose();

                if (canvasId == FProvider.ActiveCanvas?.Identity)
                {
                    var allCanvases = PatchToolStrip.Items.OfType<ToolStripButton>().Select(t => GetCanvas(t.Tag)).Where(c => c != null).Memoize();
                    // GetCanvas(canvasId) is called after the tab was removed and is null when the
                    // canvas has left the solution; then no document is preferred.
                    var toActivateCanvas = allCanvases.FirstOrDefault(c => c.Document == GetCanvas(canvasId)?.Document);

                    if (toActivateCanvas == null)
                    {
                        toActivateCanvas = allCanvases.FirstOrDefault();
                    }

                    if (toActivateCanvas != null)
                    {
                        SetActiveCanvas(toActivateCanvas);
                    }
                    
                }
            }
        }

        /// <summary>
        /// Records a visit the way browser history does. If the entry just after the pointer is
        /// this same point, the pointer steps onto it; if the current entry already is this point,
        /// nothing changes. Otherwise forward entries are dropped, the point is appended and only
        /// the newest 10 are kept. With 6 entries and the pointer at 3, 4 entries remain, the new
        /// point makes 5 and the pointer becomes 4. With 10 entries and the pointer at 9, the 11th
        /// pushes out the oldest and the pointer stays 9. A missing node is stored as node id 0.
        /// </summary>
        internal void SetNavigationPoint(Canvas canvas, Node node)
        {
            if (FNavigationPointer < FNavigationHistory.Count - 1 && FNavigationHistory[FNavigationPointer + 1].Equals(new NavigationPoint(canvas.Identity, node?.Identity ?? (NodeId)0u)))
            {
                FNavigationPointer++;
                return;
            }
            if (FNavigationHistory.Any() && FNavigationHistory[FNavigationPointer].Equals(new NavigationPoint(canvas.Identity, node?.Identity ?? (NodeId)0u)))
            {
                //do not add, if it is equal to the last
            }
            else
            {
                FNavigationHistory = FNavigationHistory.Take(FNavigationPointer + 1).ToList();
                FNavigationHistory.Add(new NavigationPoint(canvas.Identity, node?.Identity ?? (NodeId)0u));
                FNavigationHistory = FNavigationHistory.TakeLast(CNavigationHistoryLength).ToList();
                FNavigationPointer = FNavigationHistory.Count - 1;
            }
        }

        /// <summary>
        /// Adds a tab for the canvas if no live tab shows it and records the visit unless
        /// addToHistory is false, as when moving through the history itself. It then raises
        /// PatchActivated. A null canvas skips all of that but still refreshes the tabs, the
        /// history menu and the tooltip.
        /// </summary>
        public void SetActiveCanvas(Canvas canvas, Node focusedNode = null, bool addToHistory = true)
        {
            // This lookup skips a null canvas and tabs whose canvas has left the solution.
            if (canvas != null && !PatchToolStrip.Items.OfType<ToolStripButton>().Select(t => GetCanvas(t.Tag)).Where(c => c != null).Select(c => c.Identity).Contains(canvas.Identity))
            {
                AddPatchTab(canvas);
            }
            if (canvas != null)
            {
                if (addToHistory)
                {
                    SetNavigationPoint(canvas, focusedNode);
                }

                PatchActivated(canvas, focusedNode);
            }
            UpdateTabStates();
            UpdateNavigationHistory();
            Tooltip.Instance.Recreate();
        }

        /// <summary>
        /// Tabs whose canvas has left the solution are removed first, from last to first;
        /// RemovePatchTab may activate another tab, which calls back into this method. Every
        /// remaining tab then takes its label, check mark, color and tooltip from its canvas and
        /// the provider's active canvas.
        /// </summary>
        public void UpdateTabStates()
        {
            var buttonsToRemove = PatchToolStrip.Items.OfType<ToolStripButton>().Where(item => GetCanvas(item.Tag) == null).ToList();

            for (var i = buttonsToRemove.Count-1; i >= 0; i--)
            {
                RemovePatchTab((ElementId) buttonsToRemove[i].Tag);
            }

            foreach (var item in PatchToolStrip.Items.OfType<ToolStripButton>())
            {
                var canvas = GetCanvas(item.Tag);

                if (IsTypeDefinitionCanvas(canvas))
                {
                    item.Text = canvas.ParentDefinition.Name;
                }
                else
                {
                    switch (canvas.CanvasType)
                    {
                        case CanvasType.Group:
                            item.Text = Icons.Group + canvas.Name;
                            break;
                        case CanvasType.Category:
                            item.Text = Icons.Category + canvas.Name;
                            break;
                        case CanvasType.FullCategory:
                            // A full-category canvas without a name shows its document's file
                            // name, with a leading '*' while the document has unsaved changes,
                            // e.g. '*Main.vl'. Otherwise it shows the category's full name after
                            // the icon.
                            if (canvas.Name == null)
                            {
                                item.Text = canvas.Document.FileName;
                                if (canvas.Document.IsChanged)
                                {
                                    item.Text = "*" + item.Text;
                                }
                            }
                            else
                                item.Text = Icons.FullCategory + canvas.ManualCategory?.FullName;
                            break;
                    }
                }

                if (FProvider.ActiveCanvas != null)
                {
                    item.Checked = canvas.Identity == FProvider.ActiveCanvas.Identity;
                }
                else
                {
                    item.Checked = false;
                }


                // Tabs from the active canvas's document are black; tabs from other documents are
                // gray.
                if (FProvider.ActiveCanvas!=null && canvas.Document.Identity == FProvider.ActiveCanvas.Document.Identity)
                {
                    item.ForeColor = Color.Black;
                }
                else
                {
                    item.ForeColor = Color.Gray;
                }

                item.ToolTipText = $"[{canvas.Category}]\n{Path.GetFileName(canvas.Document.FilePath)}\n{Path.GetDirectoryName(canvas.Document.FilePath)}";
                // The active tab never moves into the overflow menu, so it stays visible when the
                // strip is too narrow.
                item.Overflow = item.Checked ? ToolStripItemOverflow.Never : ToolStripItemOverflow.AsNeeded;
            }
        }

        /// <summary>
        /// A left double-click on a tab starts an inline rename. The tab button is taken out and
        /// the text box is inserted at the same index, prefilled with the label stripped of spaces,
        /// '*' and the leading icon characters. The control is collapsed first, and
        /// PatchToolStrip_MouseEnter does not expand it while the text box is visible.
        /// </summary>
        void HandleTabMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && e.Clicks == 2)
            {
                Height = CCollapsedHeight;
                if (sender is ToolStripButton tb)
                {
                    var clickedCanvas = GetCanvas(tb.Tag);
                    FRenameParent = PatchToolStrip;
                    FRenameItem = tb;
                    // The tag holds the raw id to rename: the document's id when the tab shows the
                    // document's own root canvas, otherwise the canvas's id. DoRename reads it
                    // back as a uint.
                    if (clickedCanvas.Identity == clickedCanvas.Document.Canvas.Identity)
                    {
                        FRenameTextBox.Tag = (uint)clickedCanvas.Document.Identity;
                    }
                    else
                    {
                        FRenameTextBox.Tag = (uint)clickedCanvas.Identity;
                    }
                    var index = PatchToolStrip.Items.IndexOf(FRenameItem);
                    PatchToolStrip.Items.Remove(FRenameItem);
                    var trimChars = new[] { ' ', '*', Icons.Group.ToCharArray()[0], Icons.Category.ToCharArray()[0], Icons.FullCategory.ToCharArray()[0] };
                    FRenameTextBox.Text = FRenameItem.Text.Trim(trimChars);
                    FRenameTextBox.AutoSize = false;
                    // AutoSize is off for tab renames, so the box is made 10 pixels wider than the
                    // tab it replaces.
                    FRenameTextBox.Width = FRenameItem.Width + 10;
                    PatchToolStrip.Items.Insert(index, FRenameTextBox);
                    FRenameTextBox.LostFocus += FRenameTextBox_LostFocus;
                    FRenameTextBox.KeyUp += FRenameTextBox_KeyUp;
                    FRenameTextBox.Focus();
                    FRenameTextBox.SelectAll();
                }
            }
        }

        /// <summary>
        /// Setting the mode picks the quad button's image from the control's resources: one for
        /// stopped, one shared by both paused modes, and the default image for running. Any other
        /// mode keeps the current image.
        /// </summary>
        public RunMode Mode
        {
            get
            {
                return FMode;
            }
            set
            {
                FMode = value;
                var res = new ComponentResourceManager(typeof(NavigationMenuControl));

                switch (FMode)
                {
                    case RunMode.Stopped:
                        QuadButton.Image = ((Image)(res.GetObject("QuadStopped.Image")));
                        break;
                    case RunMode.Paused:
                    case RunMode.PausedFromCurrent:
                        QuadButton.Image = ((Image)(res.GetObject("QuadPaused.Image")));
                        break;
                    case RunMode.Running:
                        QuadButton.Image = ((Image)(res.GetObject("QuadButton.Image")));
                        break;
                }
            }
        }

        /// <summary>
        /// A middle click hands the canvas to PatchMiddleClicked and stops. A single left click
        /// activates the tab only when it is not already checked, so clicking the active tab adds
        /// no history entry.
        /// </summary>
        void HandleTabMouseUp(object sender, MouseEventArgs e)
        {
            if (sender is ToolStripButton tb)
            {
                var canvas = GetCanvas(tb.Tag);

                if (MouseTricks.MiddleButtonPressed(e.ToVMouseEventArgs()))
                {
                    this.PatchMiddleClicked(canvas.Identity);
                    return;
                }

                if (e.Button == MouseButtons.Left && e.Clicks == 1 && !tb.Checked)
                {
                    SetActiveCanvas(canvas);
                }
            }
        }

        /// <summary>
        /// 0x100 is the Win32 WM_KEYDOWN message. Escape on key-down ends a rename without
        /// committing it: both rename handlers are detached first, so losing focus while the box is
        /// removed cannot run DoRename. The key is consumed even when no rename is active, because
        /// ExitRename then simply returns.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (msg.Msg == 0x100 && keyData == Keys.Escape)
            {
                FRenameTextBox.LostFocus -= FRenameTextBox_LostFocus;
                FRenameTextBox.KeyUp -= FRenameTextBox_KeyUp;
                ExitRename();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Enter commits and Escape cancels. LostFocus is detached before anything else, so
        /// removing the box cannot commit a second time through FRenameTextBox_LostFocus. For
        /// renames inside a drop-down, AutoClose is restored, and Escape also closes that
        /// drop-down.
        /// </summary>
        private void FRenameTextBox_KeyUp(object sender, KeyEventArgs e)
        {

            if (e.KeyCode == Keys.Enter)
            {
                this.FRenameTextBox.LostFocus -= FRenameTextBox_LostFocus;
                DoRename();
                ExitRename();
                this.FRenameTextBox.KeyUp -= FRenameTextBox_KeyUp;
                if (this.FRenameParent is ToolStripDropDownMenu)
                {
                    (this.FRenameParent as ToolStripDropDownMenu).AutoClose = true;
                }
            }
            else if (e.KeyCode == Keys.Escape)
            {
                this.FRenameTextBox.LostFocus -= FRenameTextBox_LostFocus;
                ExitRename();
                this.FRenameTextBox.KeyUp -= FRenameTextBox_KeyUp;
                if (this.FRenameParent is ToolStripDropDownMenu)
                {
                    (this.FRenameParent as ToolStripDropDownMenu).AutoClose = true;
                    (this.FRenameParent as ToolStripDropDownMenu).Close();
                }
            }
        }
        /// <summary>
        /// Leaving the box commits the rename. Both handlers are detached before DoRename and
        /// ExitRename run, so this happens once per rename, and a drop-down host gets AutoClose
        /// back.
        /// </summary>
        private void FRenameTextBox_LostFocus(object sender, EventArgs e)
        {
            if (this.FRenameParent is ToolStripDropDownMenu)
            {
                (this.FRenameParent as ToolStripDropDownMenu).AutoClose = true;
            }
            this.FRenameTextBox.LostFocus -= FRenameTextBox_LostFocus;
            this.FRenameTextBox.KeyUp -= FRenameTextBox_KeyUp;
            DoRename();
            this.ExitRename();
        }

        /// <summary>
        /// Resolves the element from the text box tag, checks the new name for that kind of element
        /// and asks the element for a renamed copy. Documents and document dependencies need a
        /// valid file name and get '.vl' appended when it is missing, so 'Foo' becomes 'Foo.vl'. A
        /// type definition's canvas needs a valid identifier with version, and the rename moves to
        /// the definition. Other canvases need valid categories: groups and categories are renamed,
        /// and full categories get the category parsed from the full name. Invalid input returns
        /// with nothing changed.
        /// </summary>
        private void DoRename()
        {
            var newName = this.FRenameTextBox.Text;

            // The tab rename stores a uint in the tag, while the menu double-click stores the
            // element itself, which is looked up again by its identity.
            var element = this.FRenameTextBox.Tag is Element taggedElement
                ? FProvider.Solution.GetDescendent(taggedElement.Identity)
                : FProvider.Solution.GetDescendent((ElementId) (uint) this.FRenameTextBox.Tag);


            if (element is Document || element is DocumentDependency)
            {
                if (!UserInputParsing.IsValidFileName(newName, false))
                    return;

                newName = newName.EndsWith(".vl") ? newName : newName + ".vl";
            }
            else
            {
                if (IsTypeDefinitionCanvas(element as Canvas))
                {
                    if (!UserInputParsing.IsValidIdentifierWithVersion(newName, false))
                        return;

                    element = element.ParentDefinition;
                }
            }

            if (element is IRenameable<Element> r)
            {
                Element newElement = null;
                if (r is Canvas c)
                {
                    if (!UserInputParsing.IsValidCategories(newName, false))
                        return;

                    switch (c.CanvasType)
                    {
                        case CanvasType.Category:
                        case CanvasType.Group:
                            newElement = r.WithName(newName);
                            break;
                        case CanvasType.FullCategory:
                            var category = Category.GetCategoryForFullName(newName, null);
                            newElement = c.WithCategory(category);
                            break;
                    }
                }
                else
                {
                    newElement = r.WithName(newName);
                }
                // The label is replaced only when a different element came back; the renamed
                // element's solution is then made current with a recreate update.
                if (newElement != r)
                    FRenameItem.Text = newName;

                newElement.Solution.MakeCurrent(VLSession.SolutionUpdateKind.Default | VLSession.SolutionUpdateKind.Recreate);
            }

            // Reached on every path that passes validation, so the next top menu that opens is
            // rebuilt with the new names.
            FMenuNeedsUpdate = true;
        }

        /// <summary>
        /// Puts the original item back at the text box's position and clears the rename state. If
        /// the box is no longer in the parent (index -1), the item is not reinserted.
        /// UpdateTabStates then rewrites the tab labels from the model.
        /// </summary>
        private void ExitRename()
        {
            if (!IsRenaming)
                return;

            var index = FRenameParent.Items.IndexOf(this.FRenameTextBox);
            if (index >= 0)
            {
                this.FRenameParent.Items.Remove(this.FRenameTextBox);
                this.FRenameParent.Items.Insert(index, this.FRenameItem);
            }

            this.FRenameParent = null;
            this.FRenameItem = null;
            UpdateTabStates();
        }

        /// <summary>
        /// Rebuilds the back button's drop-down from the history. Entries whose canvas has left the
        /// solution are dropped, and the pointer is clamped to the new last index, which is -1 for
        /// an empty history. Items are inserted at the top, so the newest visit is listed first and
        /// the current one is marked '&gt; '. Forward is enabled only when entries exist after the
        /// pointer: with 4 items, pointer 1 enables it and pointer 3 does not.
        /// </summary>
        void UpdateNavigationHistory()
        {
            Cleanup(PreviousButton);

            var index = 0;
            FNavigationHistory = FNavigationHistory.Where(p => GetCanvas(p.CanvasId) != null).ToList();
            FNavigationPointer = Math.Min(FNavigationPointer, FNavigationHistory.Count-1);

            foreach (var np in FNavigationHistory)
            {
                var c = GetCanvas(np.CanvasId);

                String t = (FNavigationPointer == index) ? "> " : "";

                if (IsTypeDefinitionCanvas(c))
                {
                    t += c.ParentDefinition.NameVersionAndModelCategory();
                }
                else
                {
                    // Canvases are labelled by name or by document file name, plus the focused
                    // node while it still exists. A definition's entry from a document other than
                    // the active one gets that document's file name appended.
                    t += c.Name ?? c.Document.FileName;
                    var n = GetNode(np.NodeId);
                    if (n != null)
                        t += ": " + n.NameVersionAndModelCategory();
                }

                if (FProvider.ActiveCanvas != null && FProvider.ActiveCanvas.Document != c.Document && c.ParentDefinition != null)
                    t += ", " + c.Document.FileName;
                index++;

                var item = new ToolStripMenuItem(t);

                item.Tag = c.Identity;
                item.Click += PrevItemClicked;
                PreviousButton.DropDownItems.Insert(0, item);

            }

            NextButton.Enabled = FNavigationPointer < PreviousButton.DropDownItems.Count - 1;
        }

        /// <summary>
        /// Items are listed newest first, so the clicked position is mirrored back to a history
        /// index: with 5 items, the top item (index 0) maps to 4 and the bottom one to 0. The
        /// lookup takes the pointer by ref, and this jump adds nothing to the history.
        /// </summary>
        void PrevItemClicked(object sender, EventArgs e)
        {
            if (sender is ToolStripMenuItem item)
            {
                FNavigationPointer = PreviousButton.DropDownItems.Count - 1 - PreviousButton.DropDownItems.IndexOf(item);
                NavigationPoint navigationPoint = FNavigationHistory.ClampedElementAtOrDefault(ref FNavigationPointer);
                var clicked = GetCanvas(navigationPoint.CanvasId);
                SetActiveCanvas(GetCanvas(navigationPoint.CanvasId), GetNode(navigationPoint.NodeId), addToHistory:false);
            }
        }

        private void PreviousButtonButtonClick(object sender, EventArgs e)
        {
            NavigateToPreviousHistoryItem();
        }

        private void NextButtonButtonClick(object sender, EventArgs e)
        {
            NavigateToNextHistoryItem();
        }

        /// <summary>
        /// Steps the pointer forward and activates that entry without recording it. The lookup
        /// takes the pointer by ref, and nothing is activated if the entry's canvas or its document
        /// is gone.
        /// </summary>
        public void NavigateToNextHistoryItem()
        {
            if (FNavigationHistory.Count <= 0)
            {
                return;
            }

            FNavigationPointer++;
            NavigationPoint navigationPoint = FNavigationHistory.ClampedElementAtOrDefault(ref FNavigationPointer);
            var clicked = GetCanvas(navigationPoint.CanvasId);
            if (clicked?.Document != null)
            {
                SetActiveCanvas(GetCanvas(navigationPoint.CanvasId), GetNode(navigationPoint.NodeId),
                    addToHistory: false);
            }
        }

        /// <summary>
        /// Steps back with the same lookup and activation rules as NavigateToNextHistoryItem; an
        /// empty history does nothing.
        /// </summary>
        public void NavigateToPreviousHistoryItem()
        {
            if (FNavigationHistory.Count > 0)
            {
                FNavigationPointer--;
                NavigationPoint navigationPoint = FNavigationHistory.ClampedElementAtOrDefault(ref FNavigationPointer);
                var clicked = GetCanvas(navigationPoint.CanvasId);
                if (clicked?.Document != null)
                {
                    SetActiveCanvas(GetCanvas(navigationPoint.CanvasId), GetNode(navigationPoint.NodeId),
                        addToHistory: false);
                }
            }
        }

        /// <summary>
        /// Detaches and clears every top menu, then binds each button to a top-level provider entry
        /// by position. The document comes first, then the node and category entries only when
        /// their settings are on, then edit. With both settings on the indices are 0 to 3; with
        /// both off, the document takes 0 and edit takes 1, so the provider's entry list has to
        /// match the settings. Without entries, the buttons and the history panel are hidden.
        /// </summary>
        void UpdateMenu()
        {
            Cleanup(QuadButton);
            Cleanup(DocumentButton);
            Cleanup(NodeButton);
            Cleanup(CategoryButton);
            Cleanup(EditButton);

            QuadButton.Tag = FProvider.QuadMenu;

            DocumentButton.Visible = true;
            MainToolStrip.MinimumSize = new Size(Width, 0);
            var entries = FProvider.MenuEntries.ToArray();

            var b = false;
            if (entries.Any())
            {
                b = true;
                //document button
                var index = 0;
                DocumentButton.Tag = entries[index++];
                UpdateDocumentName();

                //node button
                if (Settings.Default.NavigationShowNodeDropDown)
                    NodeButton.Tag = entries[index++];
                

                //category button
                if (Settings.Default.NavigationShowCategoryDropDown)
                    CategoryButton.Tag = entries[index++];
                

                //edit button
                EditButton.Tag = entries[index];
            }
            DocumentButton.Visible = b;
            NodeButton.Visible = b && Settings.Default.NavigationShowNodeDropDown;
            CategoryButton.Visible = b && Settings.Default.NavigationShowCategoryDropDown;
            PrevNextPanel.Visible = b;

            FMenuNeedsUpdate = false;
        }

        /// <summary>
        /// Prefixes the document button label with '+' for read-only and '*' for unsaved changes,
        /// then a space, e.g. '+* Main.vl'. The button's menu entry gets a version hint from
        /// comparing the document's loaded version with the HDE version (newer, older or none), and
        /// a hinted label is padded with two leading spaces. The button's Tag must already hold a
        /// MenuEntry while a document is active.
        /// </summary>
        void UpdateDocumentName()
        {
            if (FProvider.ActiveDocument != null)
            {
                var attributes = "";

                if (FProvider.ActiveDocument.IsReadOnly)
                    attributes += "+";
                if (FProvider.ActiveDocument.IsChanged)
                    attributes += "*";
                if (attributes != "")
                    attributes += " ";
                DocumentButton.Text = attributes + FProvider.ActiveDocument.FileName;
                DocumentButton.ToolTipText = FProvider.ActiveDocument.FilePath;
                var me = DocumentButton.Tag as MenuEntry;

                DocumentButton.ForeColor = me.HasError ? Color.Red : Color.Black;

                var documentVersionHint = VersionHint.None;
                var loadedOldVersion = FProvider.ActiveDocument.LoadedOldVersion;
                if (loadedOldVersion > FProvider.HDEVersion)
                {
                    documentVersionHint = VersionHint.New;
                }else if (loadedOldVersion < FProvider.HDEVersion)
                {
                    documentVersionHint = VersionHint.Old;
                }

                me.RenderHints = new RenderHints { VersionHint = documentVersionHint };

                if (documentVersionHint != VersionHint.None)
                {
                    DocumentButton.Text = "  " + DocumentButton.Text;
                }
            }
            else
            {
                DocumentButton.Text = "";
                DocumentButton.ToolTipText = "";
            }

            // The left split panel must fit the spacers, the quad and document buttons, any shown
            // node or category buttons, and 5 more pixels. The splitter is moved out to that width
            // but never pulled back in.
            var minSize = Spacer.Width + QuadButton.Width + Spacer2.Width + DocumentButton.Width + 5;
            if (Settings.Default.NavigationShowNodeDropDown)
                minSize += NodeButton.Width;
            if (Settings.Default.NavigationShowCategoryDropDown)
                minSize += CategoryButton.Width;

            SplitContainer.Panel1MinSize = minSize;
            SplitContainer.SplitterDistance = Math.Max(SplitContainer.SplitterDistance, minSize);

            //refresh
            DocumentButton.Invalidate();
        }

        /// <summary>
        /// Builds one menu item for an entry; its children are created only when its drop-down
        /// opens. Separators become plain separators without handlers.
        /// </summary>
        ToolStripItem CreateMenuItem(IMenuEntry menuEntry)
        {
            if (menuEntry is MenuSeparator)
            {
                return new ToolStripSeparator();
            }

            var btn = new ToolStripMenuItem(menuEntry.Name);
            

            btn.TextAlign = ContentAlignment.MiddleLeft;
            btn.Tag = menuEntry;
            btn.ToolTipText = menuEntry.Tooltip;
            // Keys.ToString lists combined flags as 'S, Control'; splitting, trimming and
            // reversing turns this into 'Control+S'. An entry without a shortcut gives 'None' and
            // shows no shortcut text.
            var shortcut = string.Join("+",menuEntry.ShortcutKeys.ToString().Split(',').Select(s => s.Trim()).Reverse());
            if (shortcut != "None")
                btn.ShortcutKeyDisplayString = shortcut;
            btn.Click += HandleMenuItemClicked;

            btn.MouseUp += HandleMenuMouseUp;
            btn.MouseEnter += HandleMenuMouseEnter;
            btn.MouseLeave += HandleMenuMouseLeave;

            if (menuEntry.Enabled)
                btn.ForeColor = menuEntry.HasError ? Color.Red : Color.Black;
            else
                btn.ForeColor = Color.Gray;

            // Entries tagged with a document or document dependency of the current solution get
            // change marks ('+ ' for read-only, '* ' for unsaved) and can be renamed by
            // double-click. A dependency whose referenced document is null shows just its name.
            if (menuEntry.Tag is Tag tag)
            {
                var objectToRename = Provider.Session.CurrentSolution.GetDescendent(tag.Identity);
                if (objectToRename is Document d)
                {
                    btn.Text = (d.IsReadOnly ? "+ " : "") + (d.IsChanged ? "* " : "") + menuEntry.Name;
                    btn.DoubleClick += HandleMenuDoubleClick;
                    btn.DoubleClickEnabled = true;
                }
                else if (objectToRename is DocumentDependency dep)
                {
                    if (dep.ReferencedDocument == null)
                    {
                        btn.Text = menuEntry.Name;
                    }
                    else
                    {
                        btn.Text = (dep.ReferencedDocument.IsChanged ? "* " : "") + menuEntry.Name;
                    }
                    btn.DoubleClick += HandleMenuDoubleClick;
                    btn.DoubleClickEnabled = true;
                }
            }

            if (menuEntry.Checked != null)
                btn.Checked = menuEntry.Checked.Value;

            // A placeholder child tagged with this control makes the item draw its submenu arrow.
            // Cleanup skips such placeholders, and HandleMenuDropDownOpening replaces them with
            // real items.
            if (menuEntry.Entries.Any() || menuEntry.ShowExpander)
            {
                //empty dummy for showing expander
                btn.DropDownItems.Add(new ToolStripMenuItem { Tag = this });
            }

            btn.DropDownOpening += HandleMenuDropDownOpening;

            btn.Height = Math.Max(btn.Height, btn.GetPreferredSize(Size.Empty).Height);

            return btn;
        }

        /// <summary>
        /// Detaches every handler this control may have attached, so discarded items keep no
        /// references back to it, then handles the item's drop-down children.
        /// </summary>
        void Cleanup(ToolStripItem item)
        {
            item.MouseUp -= HandleMenuMouseUp;
            item.MouseEnter -= HandleMenuMouseEnter;
            item.MouseLeave -= HandleMenuMouseLeave;
            item.DoubleClick -= HandleMenuDoubleClick;
            item.Click -= PrevItemClicked;
            item.Click -= HandleMenuItemClicked;

            var ddi = item as ToolStripDropDownItem;
            if (ddi != null)
            {
                ddi.DropDownOpening -= HandleMenuDropDownOpening;
                Cleanup(ddi);
            }
        }

        /// <summary>
        /// Clears a drop-down only if it holds at least one real item. A drop-down holding only the
        /// expander placeholder is left as it is, so its arrow stays.
        /// </summary>
        void Cleanup(ToolStripDropDownItem dropDownItem)
        {
            var cleanedUp = false;
            foreach (ToolStripItem item in dropDownItem.DropDownItems)
            {
                if (item.Tag != this)
                {
                    Cleanup(item);
                    cleanedUp = true;
                }
            }

            if (cleanedUp)
            {
                dropDownItem.DropDownItems.Clear();
                dropDownItem.HideDropDown();
            }
        }

        /// <summary>
        /// Clicks on disabled entries are ignored.
        /// </summary>
        void HandleMenuItemClicked(object sender, EventArgs e)
        {
            MenuEntry me = (sender as ToolStripMenuItem).Tag as MenuEntry;
            if (me.Enabled)
                me.Click();
        }

        /// <summary>
        /// Double-clicking a document or dependency entry starts an inline rename inside the
        /// drop-down. The box shows the name without its extension, which DoRename adds back, and
        /// the element itself goes into the tag. AutoClose is turned off so the drop-down stays
        /// open while typing; the commit and cancel paths turn it back on.
        /// </summary>
        void HandleMenuDoubleClick(object sender, EventArgs e)
        {
            this.FRenameItem = (sender as ToolStripMenuItem);
            var me = this.FRenameItem.Tag as MenuEntry;
            var objectToRename = me.Tag;
            var isRenameable = objectToRename as IRenameable<Element>;
            if (isRenameable != null) 
            {
                this.FRenameParent = this.FRenameItem.Owner;
                this.FRenameTextBox.AutoSize = true;
                this.FRenameTextBox.Text = (objectToRename as IRenameable<Element>).Name;
                if (objectToRename is Document || objectToRename is DocumentDependency)
                {
                    this.FRenameTextBox.Text = Path.GetFileNameWithoutExtension(FRenameTextBox.Text);
                }
                this.FRenameTextBox.Tag = objectToRename;
                this.FRenameTextBox.LostFocus += FRenameTextBox_LostFocus;
                this.FRenameTextBox.KeyUp += FRenameTextBox_KeyUp;
                (this.FRenameParent as ToolStripDropDownMenu).AutoClose = false;

                var index = this.FRenameItem.Owner.Items.IndexOf(this.FRenameItem);
                this.FRenameParent.Items.RemoveAt(index);
                this.FRenameParent.Items.Insert(index, this.FRenameTextBox);
                this.FRenameTextBox.Focus();
                this.FRenameTextBox.SelectAll();
            }
        }

        /// <summary>
        /// For an enabled entry, a right click toggles a checkable entry and reports the change
        /// through Check. When the entry has context entries, the right click also flips its
        /// drop-down between context entries and normal entries. Any other button except middle
        /// switches an open context view back.
        /// </summary>
        void HandleMenuMouseUp(object sender, MouseEventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            MenuEntry me = item.Tag as MenuEntry;
            if (me.Enabled)
            {
                if (e.Button == MouseButtons.Right)
                {
                    if (me.Checked != null)
                    {
                        me.Checked = !me.Checked;
                        item.Checked = me.Checked.Value;
                        me.Check();
                    }

                    if (me.ContextEntries.Any())
                    {
                        ShowContextMenu(item, !me.ContextShowing);
                    }
                }
                else
                    if (e.Button != MouseButtons.Middle)
                    if (me.ContextShowing)
                        ShowContextMenu(item, false);
            }
        }

        void HandleMenuMouseEnter(object sender, EventArgs e)
        {
        }

        void HandleMenuMouseLeave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Rebuilds the children each time a submenu opens. Old items are cleared, then new items
        /// are created from the entry's context entries while its context view is on, otherwise
        /// from its regular entries. Layout stays suspended during the rebuild and is resumed even
        /// if creating an item throws.
        /// </summary>
        void HandleMenuDropDownOpening(object sender, EventArgs e)
        {
            ToolStripDropDownItem item = sender as ToolStripDropDownItem;
            var ddm = (ToolStripDropDownMenu) item.DropDown;
            ddm.SuspendLayout();
            try
            {
                item.DropDownItems.Clear();
                ddm.ShowImageMargin = false;
                Cleanup(item);

                MenuEntry me = item.Tag as MenuEntry;
                if (me.ContextShowing)
                {
                    var ddItems = me.ContextEntries
                        .Select(entry => CreateMenuItem(entry))
                        .ToArray();
                    item.DropDownItems.AddRange(ddItems);
                }
                else
                {
                    var ddItems = me.Entries
                        .Select(entry => CreateMenuItem(entry))
                        .ToArray();
                    item.DropDownItems.AddRange(ddItems);
                }
            }
            finally
            {
                ddm.ResumeLayout();
            }
        }

        /// <summary>
        /// Switches which set of entries the drop-down shows. Hiding and then showing the drop-down
        /// again raises DropDownOpening, which rebuilds the items for the new ContextShowing state.
        /// Entries without context entries are left alone.
        /// </summary>
        void ShowContextMenu(ToolStripMenuItem menuItem, bool show)
        {
            MenuEntry me = menuItem.Tag as MenuEntry;
            if (!me.ContextEntries.Any())
                return;

            me.ContextShowing = show;

            //somehow it is necessary to hide the dropdown first
            menuItem.HideDropDown();
            menuItem.ShowDropDown();
        }

        void ButtonMouseEnter(object sender, EventArgs e)
        {
            (sender as ToolStripDropDownButton).ShowDropDown();
        }

        void PatchToolStripDoubleClick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Looks through the provider's top-level entries and the quad menu for an entry whose
        /// shortcut equals the pressed keys, and clicks the first match. A temporary root entry
        /// marked ContainsShortcutKeys holds them, so the search descends into each of them.
        /// </summary>
        public bool PerformShortCut(KeyEventArgs ke)
        {
            MenuEntry me = new MenuEntry(String.Empty) { ContainsShortcutKeys = true };
            foreach (IMenuEntry mainEntry in this.FProvider.MenuEntries)
            {
                me.AddEntry(mainEntry);
            }
            me.AddEntry(this.FProvider.QuadMenu);

            return this.PerformShortCutBreadthFirst(me, ke.KeyData);
        }

        /// <summary>
        /// The search is breadth-first, so a shallower entry wins over a deeper one with the same
        /// shortcut. Children are searched only below entries with ContainsShortcutKeys set, and
        /// the match is clicked without checking Enabled. Returns false when nothing matches.
        /// </summary>
        private bool PerformShortCutBreadthFirst(IMenuEntry menuEntry, Keys shortcut)
        {
            Queue<IMenuEntry> menuEntriesToSearch = new Queue<IMenuEntry>();
            menuEntriesToSearch.Enqueue(menuEntry);
            while (menuEntriesToSearch.Count > 0)
            {
                var menuEntryToSearch = menuEntriesToSearch.Dequeue();
                if (menuEntryToSearch.ShortcutKeys == shortcut)
                {
                    menuEntryToSearch.Click();
                    return true;
                }
                if (menuEntryToSearch.ContainsShortcutKeys)
                {
                    foreach (var childEntry in menuEntryToSearch.Entries)
                    {
                        menuEntriesToSearch.Enqueue(childEntry);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Applies a postponed rebuild first, then fills the button's drop-down from its menu entry
        /// only when it is empty. UpdateMenu's cleanup empties it, so items are created once per
        /// rebuild.
        /// </summary>
        void ButtonDropDownOpening(object sender, EventArgs e)
        {
            if (FMenuNeedsUpdate)
                UpdateMenu();

            var item = sender as ToolStripDropDownButton;
            var me = item.Tag as MenuEntry;

            if (item.DropDownItems.Count == 0)
                foreach (var entry in me.Entries)
                    item.DropDownItems.Add(CreateMenuItem(entry));
        }

        /// <summary>
        /// The control keeps its height while the rename text box is visible.
        /// </summary>
        private void PatchToolStrip_MouseEnter(object sender, EventArgs e)
        {
            if (this.FRenameTextBox.Visible)
            {
                return;
            }
            this.Height = Settings.DIPToPixel(CExpandedHeight);
        }

        private void PatchToolStrip_MouseLeave(object sender, EventArgs e)
        {
            this.Height = Settings.DIPToPixel(CCollapsedHeight);
        }

        /// <summary>
        /// The history menu is rebuilt each time it opens, so it reflects canvases removed since
        /// the last navigation.
        /// </summary>
        private void PreviousButton_DropDownOpening(object sender, EventArgs e)
        {
            UpdateNavigationHistory();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: a split container whose fixed left panel holds the main strip
        /// (spacers plus the quad, document, node, category and hidden edit buttons). Its right
        /// panel holds the back/forward strip docked left and the tab strip filling the rest. The
        /// quad, document, node and category buttons share ButtonDropDownOpening. The back split
        /// button navigates from its button part and rebuilds the history when its arrow opens.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(NavigationMenuControl));
            this.SplitContainer = new SplitContainer();
            this.MainPanel = new Panel();
            this.MainToolStrip = new ToolStrip();
            this.Spacer = new ToolStripLabel();
            this.QuadButton = new ToolStripDropDownButton();
            this.Spacer2 = new ToolStripLabel();
            this.DocumentButton = new ToolStripDropDownButton();
            this.NodeButton = new ToolStripDropDownButton();
            this.CategoryButton = new ToolStripDropDownButton();
            this.EditButton = new ToolStripDropDownButton();
            this.TabPanel = new Panel();
            this.PatchToolStrip = new ToolStrip();
            this.PrevNextPanel = new Panel();
            this.PrevNextToolStrip = new ToolStrip();
            this.PreviousButton = new ToolStripSplitButton();
            this.NextButton = new ToolStripButton();
            ((ISupportInitialize)(this.SplitContainer)).BeginInit();
            this.SplitContainer.Panel1.SuspendLayout();
            this.SplitContainer.Panel2.SuspendLayout();
            this.SplitContainer.SuspendLayout();
            this.MainPanel.SuspendLayout();
            this.MainToolStrip.SuspendLayout();
            this.TabPanel.SuspendLayout();
            this.PrevNextPanel.SuspendLayout();
            this.PrevNextToolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // SplitContainer
            // 
            this.SplitContainer.Dock = DockStyle.Fill;
            this.SplitContainer.FixedPanel = FixedPanel.Panel1;
            this.SplitContainer.Location = new Point(0, 0);
            this.SplitContainer.Name = "SplitContainer";
            this.SplitContainer.Panel1.Controls.Add(this.MainPanel);
            this.SplitContainer.Panel1MinSize = 50;
            this.SplitContainer.Panel2.Controls.Add(this.TabPanel);
            this.SplitContainer.Panel2.Controls.Add(this.PrevNextPanel);
            this.SplitContainer.Size = new Size(784, 25);
            this.SplitContainer.SplitterDistance = 50;
            this.SplitContainer.TabIndex = 21;
            this.SplitContainer.TabStop = false;
            // 
            // MainPanel
            // 
            this.MainPanel.Controls.Add(this.MainToolStrip);
            this.MainPanel.Dock = DockStyle.Fill;
            this.MainPanel.Location = new Point(0, 0);
            this.MainPanel.Name = "MainPanel";
            this.MainPanel.Size = new Size(196, 25);
            this.MainPanel.TabIndex = 19;
            // 
            // MainToolStrip
            // 
            this.MainToolStrip.BackColor = SystemColors.Control;
            this.MainToolStrip.CanOverflow = false;
            this.MainToolStrip.Dock = DockStyle.Fill;
            this.MainToolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.MainToolStrip.Items.AddRange(new ToolStripItem[] {
                this.Spacer,
                this.QuadButton,
                this.Spacer2,
                this.DocumentButton,
                this.NodeButton,
                this.CategoryButton,
                this.EditButton});
            this.MainToolStrip.Location = new Point(0, 0);
            this.MainToolStrip.Name = "MainToolStrip";
            this.MainToolStrip.RenderMode = ToolStripRenderMode.System;
            this.MainToolStrip.Size = new Size(196, 25);
            this.MainToolStrip.TabIndex = 18;
            // 
            // Spacer
            // 
            this.Spacer.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Spacer.Name = "Spacer";
            this.Spacer.Size = new Size(10, 22);
            this.Spacer.Text = " ";
            // 
            // QuadButton
            // 
            this.QuadButton.AutoSize = false;
            this.QuadButton.BackColor = Color.Gray;
            this.QuadButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.QuadButton.Image = ((Image)(resources.GetObject("QuadButton.Image")));
            this.QuadButton.ImageTransparentColor = Color.Magenta;
            this.QuadButton.Name = "QuadButton";
            this.QuadButton.ShowDropDownArrow = false;
            this.QuadButton.Size = new Size(22, 22);
            this.QuadButton.DropDownOpening += new EventHandler(this.ButtonDropDownOpening);
            // 
            // Spacer2
            // 
            this.Spacer2.Font = new Font("Segoe UI", 3.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Spacer2.Name = "Spacer2";
            this.Spacer2.Size = new Size(4, 22);
            this.Spacer2.Text = " ";
            // 
            // DocumentButton
            // 
            this.DocumentButton.BackColor = SystemColors.Control;
            this.DocumentButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.DocumentButton.ImageTransparentColor = Color.Magenta;
            this.DocumentButton.Name = "DocumentButton";
            this.DocumentButton.Size = new Size(76, 22);
            this.DocumentButton.Text = "Document";
            this.DocumentButton.DropDownOpening += new EventHandler(this.ButtonDropDownOpening);
            // 
            // NodeButton
            // 
            this.NodeButton.AutoToolTip = false;
            this.NodeButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.NodeButton.ImageTransparentColor = Color.Magenta;
            this.NodeButton.Name = "NodeButton";
            this.NodeButton.Size = new Size(29, 22);
            this.NodeButton.Text = "N";
            this.NodeButton.ToolTipText = "Nodes";
            this.NodeButton.DropDownOpening += new EventHandler(this.ButtonDropDownOpening);
            // 
            // CategoryButton
            // 
            this.CategoryButton.AutoToolTip = false;
            this.CategoryButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.CategoryButton.ImageTransparentColor = Color.Magenta;
            this.CategoryButton.Name = "CategoryButton";
            this.CategoryButton.Size = new Size(28, 22);
            this.CategoryButton.Text = "C";
            this.CategoryButton.ToolTipText = "Categories";
            this.CategoryButton.DropDownOpening += new EventHandler(this.ButtonDropDownOpening);
            // 
            // EditButton
            // 
            this.EditButton.DisplayStyle = ToolStripItemDisplayStyle.None;
            this.EditButton.ImageTransparentColor = Color.Magenta;
            this.EditButton.Name = "EditButton";
            this.EditButton.Size = new Size(13, 22);
            this.EditButton.Text = "toolStripDropDownButton1";
            this.EditButton.Visible = false;
            // 
            // TabPanel
            // 
            this.TabPanel.Controls.Add(this.PatchToolStrip);
            this.TabPanel.Dock = DockStyle.Fill;
            this.TabPanel.Location = new Point(56, 0);
            this.TabPanel.Name = "TabPanel";
            this.TabPanel.Size = new Size(528, 25);
            this.TabPanel.TabIndex = 21;
            // 
            // PatchToolStrip
            // 
            this.PatchToolStrip.Dock = DockStyle.Fill;
            this.PatchToolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.PatchToolStrip.Location = new Point(0, 0);
            this.PatchToolStrip.Name = "PatchToolStrip";
            this.PatchToolStrip.Size = new Size(528, 25);
            this.PatchToolStrip.TabIndex = 0;
            this.PatchToolStrip.Text = "toolStrip1";
            this.PatchToolStrip.MouseEnter += new EventHandler(this.PatchToolStrip_MouseEnter);
            this.PatchToolStrip.MouseLeave += new EventHandler(this.PatchToolStrip_MouseLeave);
            // 
            // PrevNextPanel
            // 
            this.PrevNextPanel.Controls.Add(this.PrevNextToolStrip);
            this.PrevNextPanel.Dock = DockStyle.Left;
            this.PrevNextPanel.Location = new Point(0, 0);
            this.PrevNextPanel.Name = "PrevNextPanel";
            this.PrevNextPanel.Size = new Size(56, 25);
            this.PrevNextPanel.TabIndex = 22;
            // 
            // PrevNextToolStrip
            // 
            this.PrevNextToolStrip.CanOverflow = false;
            this.PrevNextToolStrip.Dock = DockStyle.Fill;
            this.PrevNextToolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.PrevNextToolStrip.Items.AddRange(new ToolStripItem[] {
                this.PreviousButton,
                this.NextButton});
            this.PrevNextToolStrip.Location = new Point(0, 0);
            this.PrevNextToolStrip.Name = "PrevNextToolStrip";
            this.PrevNextToolStrip.ShowItemToolTips = false;
            this.PrevNextToolStrip.Size = new Size(56, 25);
            this.PrevNextToolStrip.TabIndex = 1;
            this.PrevNextToolStrip.Text = "toolStrip1";
            // 
            // PreviousButton
            // 
            this.PreviousButton.AutoSize = false;
            this.PreviousButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.PreviousButton.Image = ((Image)(resources.GetObject("PreviousButton.Image")));
            this.PreviousButton.ImageTransparentColor = Color.Magenta;
            this.PreviousButton.Name = "PreviousButton";
            this.PreviousButton.Overflow = ToolStripItemOverflow.Never;
            this.PreviousButton.Size = new Size(32, 22);
            this.PreviousButton.ButtonClick += new EventHandler(this.PreviousButtonButtonClick);
            this.PreviousButton.DropDownOpening += new EventHandler(this.PreviousButton_DropDownOpening);
            // 
            // NextButton
            // 
            this.NextButton.AutoSize = false;
            this.NextButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.NextButton.Image = ((Image)(resources.GetObject("NextButton.Image")));
            this.NextButton.ImageTransparentColor = Color.Magenta;
            this.NextButton.Name = "NextButton";
            this.NextButton.Size = new Size(23, 22);
            this.NextButton.Text = "toolStripButton1";
            this.NextButton.Click += new EventHandler(this.NextButtonButtonClick);
            // 
            // NavigationMenuControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.SplitContainer);
            this.Name = "NavigationMenuControl";
            this.Size = new Size(784, 25);
            this.SplitContainer.Panel1.ResumeLayout(false);
            this.SplitContainer.Panel2.ResumeLayout(false);
            ((ISupportInitialize)(this.SplitContainer)).EndInit();
            this.SplitContainer.ResumeLayout(false);
            this.MainPanel.ResumeLayout(false);
            this.MainPanel.PerformLayout();
            this.MainToolStrip.ResumeLayout(false);
            this.MainToolStrip.PerformLayout();
            this.TabPanel.ResumeLayout(false);
            this.TabPanel.PerformLayout();
            this.PrevNextPanel.ResumeLayout(false);
            this.PrevNextPanel.PerformLayout();
            this.PrevNextToolStrip.ResumeLayout(false);
            this.PrevNextToolStrip.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
