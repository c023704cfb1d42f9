/*
 * A WinForms context menu whose items are built lazily from an IMenuProvider. Assigning a
 * different provider only marks the menu dirty. OnOpening rebuilds the top level then, and cancels
 * the opening when no visible entries remain. Submenus are filled the first time they drop down,
 * clicks are forwarded to the entry's Click, and PerformShortCut walks the entry tree to run a
 * matching shortcut without opening the menu.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using VL.Lang.Menu;
using VL.Core.Viewer;
using System.Reactive.Linq;
using VL.Skia;
using System.Linq;

namespace VL.HDE.PatchEditor
{
    public class PatchContextMenu : ContextMenuStrip
    {
        IMenuProvider FProvider;
        /// <summary>
        /// Set by the Provider setter and cleared by OnOpening, so a rebuild happens at most once
        /// per provider change, when the menu next opens.
        /// </summary>
        bool FNeedsRebuild;

        public Action OnBackSpaceHit;

        public PatchContextMenu()
        {
            base.ShowCheckMargin = false;
            base.ShowImageMargin = false;
            base.Renderer = new CoolToolStripRenderer(this, true);
        }

        public IMenuProvider Provider
        {
            get { return FProvider; }
            set
            {
                // Interfaces have no operator overloads, so this is a reference comparison, and
                // reassigning the same provider does not force a rebuild.
                if (value != FProvider)
                {
                    FProvider = value;
                    FNeedsRebuild = true;
                }
            }
        }

        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            if (e.KeyData == Keys.Back)
            {
                // The menu is hidden before OnBackSpaceHit runs; the key is still passed on to the
                // base handler afterwards.
                base.Hide();

                if (OnBackSpaceHit != null)
                {
                    OnBackSpaceHit();
                }
            }
            base.OnPreviewKeyDown(e);
        }

        ToolStripItem CreateMenuItem(IMenuEntry menuEntry)
        {
            if (menuEntry is MenuSeparator)
            {
                return new ToolStripSeparator();
            }

            var result = new ToolStripMenuItem(menuEntry.Name);
            result.ShortcutKeys = menuEntry.ShortcutKeys.ToNative();
            // The entry is kept in Tag so the click and drop-down handlers can get back to it.
            result.Tag = menuEntry;
            result.Enabled = menuEntry.Enabled;
            // Checked is nullable, and only an explicit true shows a check mark.
            result.Checked = menuEntry.Checked == true;
            ((ToolStripDropDownMenu)result.DropDown).ShowImageMargin = false;
            ((ToolStripDropDownMenu)result.DropDown).ShowCheckMargin = false;
            // Mono's submenus keep the renderer they were created with (.NET's follow their owner's)
            result.DropDown.Renderer = Renderer;
            if (result.Enabled)
            {
                // Enabled items take the node font colour from the style catalog, and disabled
                // ones are grey.
                result.ForeColor = Styles.Instance.Catalog(".font.node-font").Fill.Color.ToDrawingColor();
            }
            else
            {
                result.ForeColor = Color.Gray;
            }

            if (menuEntry.Entries.Any())
            {
                result.DropDownOpening += MenuItem_DropDownOpening;
                // The empty placeholder makes the item show a submenu arrow. BuildUp clears it
                // when the drop-down first opens.
                result.DropDownItems.Add(new ToolStripMenuItem());
            }
            else
            {
                result.Click += HandleMenuItemClick;
            }

            return result;
        }

        void MenuItem_DropDownOpening(object sender, EventArgs e)
        {
            var item = (ToolStripMenuItem)sender;
            // Detaching itself here means each submenu is built only once per created item.
            item.DropDownOpening -= MenuItem_DropDownOpening;
            var menuEntry = (IMenuEntry)item.Tag;

            BuildUp(menuEntry.Entries, item.DropDownItems);
        }

        void HandleMenuItemClick(object sender, EventArgs e)
        {
            var item = (ToolStripMenuItem)sender;
            var menuEntry = (IMenuEntry)item.Tag;
            // The Enabled state is checked again at click time.
            if (!menuEntry.Enabled)
                return;

            // Entries whose Checked is null are treated as not checkable. For the others, the
            // item's check state is copied back to the entry.
            if (menuEntry.Checked.HasValue)
                menuEntry.Checked = item.Checked;
            menuEntry.Click();
        }

        protected override void OnOpening(System.ComponentModel.CancelEventArgs e)
        {
            if (FProvider != null && FNeedsRebuild)
            {
                FNeedsRebuild = false;
                BuildUp(FProvider.MenuEntries, Items);
            }

            // An empty item list cancels the opening, for example when no provider is set or every
            // entry is invisible.
            e.Cancel = Items.Count == 0;
            base.OnOpening(e);
        }

        private void BuildUp(IEnumerable<IMenuEntry> entries, ToolStripItemCollection items)
        {
            // Layout is suspended while the collection is cleared and refilled with one item per
            // visible entry, in provider order.
            SuspendLayout();
            items.Clear();
            var itemsToAdd = entries
                .Where(e => e.Visible)
                .Select(e => CreateMenuItem(e))
                .ToArray();
            items.AddRange(itemsToAdd);

            ResumeLayout(true);
        }

        public bool PerformShortCut(KeyEventArgs ke)
        {
            return FProvider != null && PerformShortCut(FProvider.MenuEntries, ke.KeyData);
        }

        /// <summary>
        /// Depth-first search: the first enabled entry whose shortcut matches is clicked and ends
        /// the search. It only descends into entries whose ContainsShortcutKeys is true, and a
        /// matching but disabled entry does not stop the search.
        /// </summary>
        private bool PerformShortCut(IEnumerable<IMenuEntry> menuEntries, Keys shortcut)
        {
            foreach (var menuEntry in menuEntries)
            {
                if (menuEntry.ShortcutKeys.ToNative() == shortcut && menuEntry.Enabled)
                {
                    menuEntry.Click();
                    return true;
                }

                if (menuEntry.ContainsShortcutKeys && PerformShortCut(menuEntry.Entries, shortcut))
                    return true;
            }
            return false;
        }
    }
}
