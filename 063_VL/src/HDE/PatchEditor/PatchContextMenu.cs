/*
 * Builds a WinForms context menu from an IMenuProvider's entries each time it opens, creating
 * submenu items only when their drop-down first opens. Clicking an item writes back its check
 * state and invokes the entry. Backspace closes the menu and runs an optional callback.
 * PerformShortCut lets the owner trigger entries by key combination without opening the menu.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using VL.Lang.Menu;

namespace VL.HDE.PatchEditor
{
    public class PatchContextMenu : ContextMenuStrip
    {
        #region fields & pins
        private IMenuProvider FProvider;
        public Action OnBackSpaceHit;
        #endregion

        #region construction & destruction
        public PatchContextMenu(IMenuProvider menuProvider)
        {
            FProvider = menuProvider;
            this.ShowCheckMargin = false;
            this.ShowImageMargin = false;
        }
        #endregion

        #region protected overrides
        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            // Backspace hides the menu before the callback runs, and the key is still passed on to
            // the base handler.
            if (e.KeyData == Keys.Back)
            {
                this.Hide();
                if (OnBackSpaceHit != null)
                {
                    OnBackSpaceHit.Invoke();
                }
            }

            base.OnPreviewKeyDown(e);
        }
        #endregion

        private ToolStripItem CreateMenuItem(IMenuEntry menuEntry)
        {
            if (menuEntry is MenuSeparator)
                return new ToolStripSeparator();

            var tsi = new ToolStripMenuItem(menuEntry.Name);

            tsi.ShortcutKeys = menuEntry.ShortcutKeys;
            tsi.Tag = menuEntry;
            tsi.Enabled = menuEntry.Enabled;
            // A null Checked counts as unchecked.
            tsi.Checked = menuEntry.Checked == true;

            // But remove the image margin.
            var menu = tsi.DropDown as ToolStripDropDownMenu;
            if (menu != null)
            {
                menu.ShowImageMargin = false;
                menu.ShowCheckMargin = false;
            }

            // If this item has child items, create a dummy child item,
            // and attach an event - when the drop down of the menu item
            // opens, we'll create the real child items.
            if (menuEntry.Entries.Any())
            {
                // Entries with children get a single empty placeholder item so the submenu arrow
                // shows, and they get no click handler; the real children replace the placeholder
                // on first opening.
                tsi.DropDownOpening += this.MenuItem_DropDownOpening;
                tsi.DropDownItems.Add(new ToolStripMenuItem());
            }
            else
            {
                tsi.Click += HandleMenuItemClick;
            }

            return tsi;
        }

        private void MenuItem_DropDownOpening(object sender, EventArgs e)
        {
            var menuItem = (ToolStripMenuItem)sender;
            // Only run this event once per menu item.
            menuItem.DropDownOpening -= this.MenuItem_DropDownOpening;

            // Get the menu entry that was hidden in Tag.
            var node = menuItem.Tag as IMenuEntry;

            // Build up the menus, and replace the dummy children.
            BuildUp(node.Entries, menuItem.DropDownItems);
        }

        private void HandleMenuItemClick(object sender, EventArgs e)
        {
            var menuItem = sender as ToolStripMenuItem;
            var node = menuItem.Tag as IMenuEntry;
            // Disabled entries are ignored. A checkable entry (Checked not null) takes over the
            // item's check state before Click runs.
            if (node.Enabled)
            {
                if (node.Checked.HasValue)
                    node.Checked = menuItem.Checked;
                node.Click();
            }
        }
        protected override void OnOpening(System.ComponentModel.CancelEventArgs e)
        {
            // Items are rebuilt from the provider on every opening, and opening is cancelled when
            // no visible entry is left.
            BuildUp(FProvider.MenuEntries, this.Items);
            e.Cancel = this.Items.Count == 0;
            base.OnOpening(e);
        }

        private void BuildUp(System.Collections.Generic.IEnumerable<IMenuEntry> entries, ToolStripItemCollection items)
        {
            // Existing items are cleared first, and hidden entries are skipped.
            items.Clear();
            var menuItems = entries.Where(e => e.Visible)
                                   .Select(e => CreateMenuItem(e))
                                   .ToArray();
            items.AddRange(menuItems);
        }

        public bool PerformShortCut(KeyEventArgs ke)
        {
            return PerformShortCut(FProvider.MenuEntries, ke.KeyData);
        }

        bool PerformShortCut(System.Collections.Generic.IEnumerable<IMenuEntry> menuEntries, Keys shortcut)
        {
            foreach (var entry in menuEntries)
            {
                // The search runs depth-first in menu order and stops at the first entry whose
                // keys match exactly, clicking it without consulting Enabled or Visible. Children
                // are searched only when their parent reports ContainsShortcutKeys.
                if (entry.ShortcutKeys == shortcut)
                {
                    entry.Click();
                    return true;
                }

                if (entry.ContainsShortcutKeys && PerformShortCut(entry.Entries, shortcut))
                    return true;
            }

            return false;
        }
    }
}
