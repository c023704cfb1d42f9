/*
 * Shows the suggestion list below an OverlayEditor. Setting Items keeps the non-null entries and
 * sizes the width to the widest one. Setting Selection filters the list by a case-insensitive
 * prefix and selects a match; reading it returns the selected text or an empty string. Arrow keys
 * and the mouse wheel are passed in by the overlay through the move and scroll methods. A click
 * reports the item through SelectionChanged. The height follows the item count, up to 200 pixels.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace VL.HDE.PatchEditor.Editors
{
    public class OverlayEditorDropDown : UserControl
    {
        private string[] FItems;
        private bool FAllowNewEntries;

        public string[] Items
        {
            set
            {
                // Null entries are dropped, so the later filtering and measuring never see null.
                FItems = value.Where(v => v != null).ToArray();
                ListBox.Items.Clear();
                ListBox.Items.AddRange(FItems);
                var width = 0;
                using (var g = ListBox.CreateGraphics())
                {
                    foreach (var item in FItems)
                    {
                        width = Math.Max(width, (int)g.MeasureString(item, Font).Width);
                    }
                }
                // Adds the scroll bar width so the widest item is not hidden behind the scroll
                // bar.
                Width = width + SystemInformation.VerticalScrollBarWidth;
                AdaptHeight();
            }
        }

        public string Selection
        {
            get 
            { 
                if (ListBox.SelectedItem != null) 
                {
                    var item = ListBox.SelectedItem.ToString();
                    return item;
                }
                else return "";
            }
            
            set
            {
                ListBox.SuspendLayout();
                ListBox.Items.Clear();
                if (string.IsNullOrEmpty(value))
                {
                    // An empty filter restores the full list.
                    ListBox.Items.AddRange(FItems);
                }
                else
                {
                    foreach (var item in FItems)
                    {
                        // A case-insensitive prefix match, so "fl" keeps "Float" but drops
                        // "Reflect".
                        if (item.StartsWith(value, StringComparison.InvariantCultureIgnoreCase))
                        {
                            ListBox.Items.Add(item);
                        }
                    }
                    
                    var index = 0;
                    // When new entries are allowed, only an exact, case-insensitive match is
                    // selected; otherwise the first item starting with the value is selected. With
                    // no match the index is -1, nothing is selected, and the overlay then takes
                    // the typed text.
                    if (FAllowNewEntries) {
                        index = ListBox.FindStringExact(value);
                    } else {
                        index = ListBox.FindString(value);
                    }
                    ListBox.SelectedIndex = index;
                }
                AdaptHeight();
                ListBox.ResumeLayout();
            }
        }
        
        public Action<string> SelectionChanged;

        public OverlayEditorDropDown(bool allowNewEntries) 
        {
            InitializeComponent();
            FAllowNewEntries = allowNewEntries;
        }

        private void AdaptHeight()
        {
            // With a 13-pixel item height, 5 items give 65 pixels and 20 items are capped at 200.
            Height = Math.Min(200, ListBox.Items.Count * ListBox.ItemHeight);
        }

        public void MoveSelectionUp()
        {
            if (ListBox.Items.Count == 0) return;
            // Stops at the first item instead of wrapping around.
            ListBox.SelectedIndex = Math.Max(0, ListBox.SelectedIndex - 1);
        }

        public void MoveSelectionDown()
        {
            // Stops at the last item instead of wrapping around.
            ListBox.SelectedIndex = Math.Min(ListBox.Items.Count - 1, ListBox.SelectedIndex + 1);
        }

        public void ScrollUpDown(int delta)
        {
            // A positive wheel delta scrolls one item up, and a negative one scrolls one item
            // down.
            if (delta > 0)
            {
                ListBox.TopIndex = Math.Max(0, ListBox.TopIndex - 1);
            }
            else
            {
                ListBox.TopIndex = Math.Min(ListBox.Items.Count - 1, ListBox.TopIndex + 1);
            }
        }

        private void ListBoxClick(object sender, EventArgs e)
        {
            var mouseEvent = e as MouseEventArgs;
            if (mouseEvent != null && SelectionChanged != null)
            {
                // Selects the item under the cursor and reports its text.
                var index = ListBox.IndexFromPoint(mouseEvent.Location);
                ListBox.SelectedIndex = index;
                SelectionChanged(ListBox.Items[index].ToString());
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private IContainer components;
        private ListBox ListBox;

        private void InitializeComponent()
        {
            ListBox = new ListBox();
            SuspendLayout();
            ListBox.BorderStyle = BorderStyle.None;
            ListBox.Dock = DockStyle.Fill;
            ListBox.FormattingEnabled = true;
            ListBox.Location = new Point(0, 0);
            ListBox.Name = "ListBox";
            ListBox.Size = new Size(184, 136);
            ListBox.TabIndex = 0;
            ListBox.Click += ListBoxClick;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(ListBox);
            Name = "OverlayEditorDropDown";
            Size = new Size(184, 136);
            ResumeLayout(false);
        }
    }
}
