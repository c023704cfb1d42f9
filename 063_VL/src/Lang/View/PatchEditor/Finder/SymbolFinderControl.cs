/*
 * Hosts a search box whose edits are debounced by a timer, parsed for a one-letter category token
 * and handed to ExecuteSearch. Whatever is later assigned to Results is bound into an owner-drawn
 * list. Arrow keys in the search box move the list selection, and Enter or a click passes the
 * selected result to ResultSelected. Emptying the search box or a visibility change clears the
 * results and shrinks the control to its strips. A height set by dragging the bottom strip limits
 * later automatic resizing until the next visibility change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

using VL.Core;

namespace VL.Lang.View.PatchEditor.Finder
{
    public partial class SymbolFinderControl : UserControl
    {
        bool FIsDraging;
        private Point FLastPosition;
        /// <summary>
        /// These limits are in pixels, converted from DIP values in the constructor so they scale
        /// with the display.
        /// </summary>
        private int CMinWidth;
        private int CDefaultMaxHeight;
        private int CMinHeight;
        /// <summary>
        /// Zero means no manual resize has happened since the last visibility change.
        /// </summary>
        private int FManualHeight = 0;

        private IEnumerable<SymbolSearchResult> FResults;
        public IEnumerable<SymbolSearchResult> Results
        {
            set
            {
                FResults = value.Any() ? value : Enumerable.Empty<SymbolSearchResult>();
                ResultsBinding.DataSource = FResults;
                // FResults and the list share their order, so SelectResult can use SelectedIndex
                // as an index into FResults.
                ResultBox.SelectedIndex = FResults.Any() ? 0 : -1;
                ResultBox.TopIndex = 0;
                AdaptHeight();
            }
        }

        /// <summary>
        /// Invoked from the timer with the parsed category and the remaining term; no results are
        /// produced here, they arrive through the Results setter.
        /// </summary>
        public Action<SymbolSearchFilter, string> ExecuteSearch;
        public Action<SymbolSearchResult> ResultSelected;
        private BindingSource ResultsBinding = new BindingSource();
        public SymbolFinderControl()
        {
            InitializeComponent();

            SizePanel.BackColor = Core.Viewer.Styles.Catalog(".finder-sizer").Fill.Color;
            TopPanel.BackColor = Core.Viewer.Styles.Catalog(".finder").Fill.Color;
            ResultBox.BackColor = TopPanel.BackColor;
            SearchField.BackColor = TopPanel.BackColor;

            ResultBox.DataSource = ResultsBinding;

            var rowHeight = Core.Viewer.Styles.Catalog(".finder-font1").Font.Height;
            // Rows are three first-font heights tall to hold the two text lines and their vertical
            // offsets drawn in ResultBox_DrawItem.
            ResultBox.ItemHeight = 3 * rowHeight;

            CMinWidth = Core.Properties.Settings.DIPToPixel(200);
            CDefaultMaxHeight = Core.Properties.Settings.DIPToPixel(150);
            CMinHeight = Core.Properties.Settings.DIPToPixel(50);

            DoubleBuffered = true;
        }

        /// <summary>
        /// Restarting the timer on every edit means a search runs only once typing pauses for the
        /// timer interval, 500 ms in the designer. A blank or whitespace-only entry clears the list
        /// at once instead.
        /// </summary>
        private void SearchField_TextChanged(object sender, EventArgs e)
        {
            Timer.Stop();
            if (string.IsNullOrEmpty(SearchField.Text.Trim()))
                ClearResults();
            else
                Timer.Start();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // first parse search string
            if (ExecuteSearch != null)
            {
                // A one-letter token followed by a space picks a category when it appears at the
                // start or between spaces; that token is then cut out of the term. The letters d,
                // p, m, u and f are tested in that order, and only the first match applies. For
                // example "p foo" becomes Patches with term "foo", and "abc m xyz" becomes Members
                // with "abc xyz" after trimming.
                var filter = SymbolSearchFilter.All;
                var term = SearchField.Text;
                if (term.Contains(" d ") || term.StartsWith("d "))
                {
                    filter = SymbolSearchFilter.Documents;
                    term = term.Remove(term.IndexOf("d "), 2);
                }
                else if (term.Contains(" p ") || term.StartsWith("p "))
                {
                    filter = SymbolSearchFilter.Patches;
                    term = term.Remove(term.IndexOf("p "), 2);
                }
                else if (term.Contains(" m ") || term.StartsWith("m "))
                {
                    filter = SymbolSearchFilter.Members;
                    term = term.Remove(term.IndexOf("m "), 2);
                }
                else if (term.Contains(" u ") || term.StartsWith("u "))
                {
                    filter = SymbolSearchFilter.Utilities;
                    term = term.Remove(term.IndexOf("u "), 2);
                }
                else if (term.Contains(" f ") || term.StartsWith("f "))
                {
                    filter = SymbolSearchFilter.Properties;
                    term = term.Remove(term.IndexOf("f "), 2);
                }

                ExecuteSearch(filter, term.Trim());
            }

            // Disabling the timer after a tick means each pause in typing triggers one search.
            Timer.Enabled = false;
        }

        private void SearchField_KeyDown(object sender, KeyEventArgs e)
        {
            var selectedBefore = ResultBox.SelectedIndex;
            if (ResultBox.Items.Count > 0)
            {
                if (e.KeyCode == Keys.Down)
                {
                    // Up and Down stop at the first and last row, and the key is marked handled.
                    ResultBox.SelectedIndex = Math.Min(ResultBox.SelectedIndex + 1, ResultBox.Items.Count - 1);
                    e.Handled = true;
                }
                else if (e.KeyCode == Keys.Up)
                {
                    ResultBox.SelectedIndex = Math.Max(ResultBox.SelectedIndex - 1, 0);
                    e.Handled = true;
                }
                else if (e.KeyCode == Keys.Return && FResults.Any())
                {
                    // Enter passes the current result on and then hides the whole control.
                    SelectResult();
                    this.Hide();
                }
            }

            // The owner-drawn highlight is repainted only when the selection actually changed.
            if (ResultBox.SelectedIndex != selectedBefore)
                ResultBox.Invalidate();
        }

        private void ResultBox_MouseClick(object sender, MouseEventArgs e)
        {
            SelectResult();
        }

        /// <summary>
        /// Returns without doing anything when there are no results or no selection. Focus goes
        /// back to the search box so typing can continue after a click.
        /// </summary>
        private void SelectResult()
        {
            if (FResults == null || ResultBox.SelectedIndex < 0)
                return;
            var selected = FResults.ToArray()[ResultBox.SelectedIndex];
            ResultSelected?.Invoke(selected);
            SearchField.Focus();
        }

        /// <summary>
        /// Every show or hide starts with an empty search and forgets the manual height, so the
        /// next AdaptHeight uses the default maximum again.
        /// </summary>
        private void SearchField_VisibleChanged(object sender, EventArgs e)
        {
            ClearResults();
            FManualHeight = 0;
            SearchField.Focus();
        }

        private void ClearResults()
        {
            SearchField.Text = "";
            Timer.Enabled = false;
            // Sets the strip-only height directly; assigning an empty sequence then rebinds the
            // list and runs AdaptHeight for zero items.
            Height = MinHeight;
            Results = Enumerable.Empty<SymbolSearchResult>();
        }

        private void ResultBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            var font1 = VL.Core.Viewer.Styles.Catalog(".finder-font1");
            var font2 = VL.Core.Viewer.Styles.Catalog(".finder-font2");
            var finder = VL.Core.Viewer.Styles.Catalog(".finder");
            var selection = VL.Core.Viewer.Styles.Catalog(".finder-selection");

            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                e.Graphics.FillRectangle(selection.Fill, e.Bounds);
            else
                e.Graphics.FillRectangle(finder.Fill, e.Bounds);

            // Rows with index -1 get only the background.
            if (e.Index < 0) return;
            var item = (SymbolSearchResult)ResultBox.Items[e.Index];
            // For each row, fonts are rebuilt at pixel sizes from the style's DIP sizes and
            // disposed after drawing.
            using (var font = new Font(font1.Font.FontFamily, Core.Properties.Settings.DIPToPixel(font1.Font.Size)))
            {
                var vOffset = font1.Font.Height/3;
                var y = e.Bounds.Y + vOffset;
                var hOffset = e.Bounds.X + Core.Properties.Settings.DIPToPixel(5);
                // A one-letter marker for the result type is drawn 5 DIP from the left edge; both
                // text lines start 20 DIP in.
                switch (item.Type)
                {
                    case SymbolSearchResultType.Document:
                        e.Graphics.DrawString("D", font, font1.Fill, hOffset, y);
                        break;
                    case SymbolSearchResultType.Patch:
                        e.Graphics.DrawString("P", font, font1.Fill, hOffset, y);
                        break;
                    case SymbolSearchResultType.Member:
                        e.Graphics.DrawString("M", font, font1.Fill, hOffset, y);
                        break;
                    case SymbolSearchResultType.Utility:
                        e.Graphics.DrawString("U", font, font1.Fill, hOffset, y);
                        break;
                    case SymbolSearchResultType.Property:
                        e.Graphics.DrawString("F", font, font1.Fill, hOffset, y);
                        break;
                }

                e.Graphics.DrawString(item.FirstLine, font, font1.Fill, e.Bounds.X + Core.Properties.Settings.DIPToPixel(20), y);
                // The second line sits one first-font height plus the same offset below the first
                // line.
                using (var font2_ = new Font(font2.Font.FontFamily, Core.Properties.Settings.DIPToPixel(font2.Font.Size)))
                    e.Graphics.DrawString(item.SecondLine, font2_, font2.Fill, e.Bounds.X + Core.Properties.Settings.DIPToPixel(20), y + font1.Font.Height + vOffset);
            }
            
        }

        private int MinHeight => TopPanel.Height + SizePanel.Height;

        private void AdaptHeight()
        {
            if (FManualHeight == 0)
                Height = Math.Min(CDefaultMaxHeight, MinHeight + ResultBox.ItemHeight * ResultBox.Items.Count);
            else
                Height = Math.Min(FManualHeight, MinHeight + ResultBox.ItemHeight * ResultBox.Items.Count);
        }

        private void SizePanelMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                FIsDraging = true;
                SizePanel.Capture = true;
                FLastPosition = Cursor.Position;
            }
        }

        /// <summary>
        /// Rightward cursor movement narrows the control and downward movement makes it taller,
        /// matching the SizeNESW cursor on the strip. The parent is refreshed after each step, and
        /// the new height is stored as the manual height.
        /// </summary>
        private void SizePanelMouseMove(object sender, MouseEventArgs e)
        {
            if (FIsDraging)
            {
                var mouse = Cursor.Position;
                var mouseMoved = mouse.Minus(FLastPosition);
                Parent.PointToScreen(Location);
                Width = Math.Max(CMinWidth, Width - mouseMoved.X);
                Height = Math.Max(CMinHeight, Height + mouseMoved.Y);

                Parent.Refresh();
                FLastPosition = mouse;
                FManualHeight = this.Height;
            }
        }

        private void SizePanelMouseUp(object sender, MouseEventArgs e)
        {
            FIsDraging = false;
            SizePanel.Capture = false;
        }
    }

    /// <summary>
    /// Holds one hit: its category, which selects the drawn letter, an untyped payload, and the two
    /// text lines drawn for each row.
    /// </summary>
    public class SymbolSearchResult
    {
        public SymbolSearchResultType Type;
        public object Data;
        public string FirstLine;
        public string SecondLine;
    }
}
