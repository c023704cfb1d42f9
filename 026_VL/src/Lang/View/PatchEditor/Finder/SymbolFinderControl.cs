/*
 * A search box with a result list: typing at least two characters restarts a 500 ms timer. When
 * the timer fires, an optional one-letter filter word is parsed and ExecuteSearch is called, and
 * the caller returns matches through Results. Results rebinds the owner-drawn list, selects the
 * first row and fits the height. From the text field, Up and Down move the selection, Enter or a
 * click runs ResultSelected through VLSession, and Escape raises Exit. Each show or hide clears
 * the text and the results, and the bottom strip lets the user resize the control.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VL.Core.Viewer;
using VL.Skia;
using System.Drawing;
using VL.Model;
using System.Threading.Tasks;
using System.Threading;
using Extensions = VL.HDE.StyleExtensions;
using System.Linq;
using VL.Core;
using static VL.HDE.StyleExtensions;

namespace VL.Lang.View.PatchEditor.Finder
{
    public partial class SymbolFinderControl : UserControl
    {
        /// <summary>
        /// These values are in logical units; AdaptHeight and the resize handler scale them with
        /// LogicalToDeviceUnits.
        /// </summary>
        private const int CMinWidth = 200;
        private const int CDefaultMaxHeight = 150;
        private const int CMinHeight = 50;

        private bool FIsDraging;

        #region fields
        private Point FLastPosition;
        /// <summary>
        /// Zero means the user has not resized. SearchField_VisibleChanged resets it, so each show
        /// starts again with the default cap.
        /// </summary>
        private int FManualHeight;

        /// <summary>
        /// SelectResultAsync takes the element at ResultBox.SelectedIndex from this sequence, so it
        /// must match the bound list.
        /// </summary>
        private IEnumerable<SymbolSearchResult> FResults;
        #endregion fields

        private BindingSource ResultsBinding = new BindingSource();

        /// <summary>
        /// Receives the filter and the query, with the filter word removed and the text trimmed.
        /// Matches are expected back through Results.
        /// </summary>
        public Action<SymbolSearchFilter, string> ExecuteSearch;

        /// <summary>
        /// Awaited in SelectResultAsync, after which focus returns to the search field.
        /// </summary>
        public Func<SymbolSearchResult, Task> ResultSelected;

        public Action Exit;

        public IEnumerable<SymbolSearchResult> Results
        {
            set
            {
                // An empty input is swapped for Enumerable.Empty, so the later Any() checks and
                // the binding share one empty source.
                this.FResults = value.Any() ? value : Enumerable.Empty<SymbolSearchResult>();
                ResultsBinding.DataSource = FResults;
                ResultBox.SelectedIndex = FResults.Any() ? 0 : -1;
                ResultBox.TopIndex = 0;
                AdaptHeight();
            }
        }

        public SymbolFinderControl()
        {
            InitializeComponent();

            TopPanel.BackColor = Styles.Instance.Catalog(".control").Fill.Color.ToDrawingColor();
            SizePanel.BackColor = Styles.Instance.Catalog(".control-selected").Fill.Color.ToDrawingColor();

            ResultBox.BackColor = TopPanel.BackColor;
            SearchField.BackColor = TopPanel.BackColor;
            SearchField.ForeColor = Styles.Instance.Catalog(".control-font").Fill.Color.ToDrawingColor();

            ResultBox.DataSource = ResultsBinding;

            // Rows are three line heights tall, enough for the title line, the second line and the
            // gaps that ResultBox_DrawItem adds.
            int baseSize = (int)Extensions.DrawingFont(Styles.Instance.Catalog(".control-font")).GetHeight();
            ResultBox.ItemHeight = baseSize * 3;

            DoubleBuffered = true;
        }

        private void SearchField_TextChanged(object sender, EventArgs e)
        {
            // Stopping before restarting resets the 500 ms interval on every keystroke, so a
            // search runs only after typing pauses.
            Timer.Stop();

            var txt = SearchField.Text;
            // For example, "a" or "  " clears the list, "ab" starts the timer, and " a" also
            // starts it and later searches for "a" after trimming.
            if (!string.IsNullOrEmpty(txt.Trim()) && txt.Length >= 2)
                Timer.Start();
            else
                ClearResults();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            var txt = SearchField.Text;

            if (ExecuteSearch != null)
            {
                if (txt.Length >= 2)
                {
                    var filter = SymbolSearchFilter.All;
                    // A filter is a single letter followed by a space, either at the start or as a
                    // separate word. Only the first letter found in the order d, p, i, m, u, f is
                    // used. For example, "bar m baz" becomes MemberOperations with "bar baz".
                    if (txt.Contains(" d ") || txt.StartsWith("d "))
                    {
                        filter = SymbolSearchFilter.Documents;
                        txt = txt.Remove(txt.IndexOf("d "), 2);
                    }
                    else if (txt.Contains(" p ") || txt.StartsWith("p "))
                    {
                        filter = SymbolSearchFilter.Patches;
                        txt = txt.Remove(txt.IndexOf("p "), 2);
                    }
                    else if (txt.Contains(" i ") || txt.StartsWith("i "))
                    {
                        filter = SymbolSearchFilter.Interfaces;
                        txt = txt.Remove(txt.IndexOf("i "), 2);
                    }
                    else if (txt.Contains(" m ") || txt.StartsWith("m "))
                    {
                        filter = SymbolSearchFilter.MemberOperations;
                        txt = txt.Remove(txt.IndexOf("m "), 2);
                    }
                    else if (txt.Contains(" u ") || txt.StartsWith("u "))
                    {
                        filter = SymbolSearchFilter.Utilities;
                        txt = txt.Remove(txt.IndexOf("u "), 2);
                    }
                    else if (txt.Contains(" f ") || txt.StartsWith("f "))
                    {
                        filter = SymbolSearchFilter.Properties;
                        txt = txt.Remove(txt.IndexOf("f "), 2);
                    }
                    // Trim removes the space left behind when the filter word is cut out.
                    ExecuteSearch(filter, txt.Trim());
                }
            }

            // Turning the timer off after one tick makes each typing pause trigger only one
            // search.
            Timer.Enabled = false;
        }

        private void SearchField_KeyDown(object sender, KeyEventArgs e)
        {
            // The old index is kept so the list is repainted only when the selection really moves.
            int oldIndex = ResultBox.SelectedIndex;

            if (ResultBox.Items.Count > 0)
            {
                if (e.KeyCode == Keys.Down)
                {
                    // The selection is clamped at the last row, and Handled keeps the caret from
                    // moving. With 3 rows at index 2, Down stays at 2.
                    ResultBox.SelectedIndex = Math.Min(ResultBox.SelectedIndex + 1, ResultBox.Items.Count - 1);
                    e.Handled = true;
                }

                if (e.KeyCode == Keys.Up)
                {
                    ResultBox.SelectedIndex = Math.Max(ResultBox.SelectedIndex - 1, 0);
                    e.Handled = true;
                }

                // The selection runs without being awaited, and the control hides at once.
                // SuppressKeyPress keeps the Enter from reaching the text box.
                if (e.KeyCode == Keys.Enter)
                {
                    if (FResults.Any())
                    {
                        VLSession.Instance.RunAndForget(SelectResultAsync);
                        Hide();
                    }
                    e.SuppressKeyPress = true;
                }
            }

            if (ResultBox.SelectedIndex != oldIndex)
            {
                ResultBox.Invalidate();
            }

            // Escape is handled even when there are no results.
            if (e.KeyCode == Keys.Escape)
            {
                Exit?.Invoke();
                e.SuppressKeyPress = true;
            }
        }

        /// <summary>
        /// The click has already moved the selection to the clicked row, so the selected result is
        /// the one clicked.
        /// </summary>
        private void ResultBox_MouseClick(object sender, MouseEventArgs e)
        {
            VLSession.Instance.RunAndForget(SelectResultAsync);
        }

        /// <summary>
        /// Nothing happens with no results or no handler. When results exist, the Results setter
        /// has set SelectedIndex to 0 or higher.
        /// </summary>
        private async Task SelectResultAsync()
        {
            if (FResults.Any() && ResultSelected != null)
            {
                await ResultSelected(FResults.ToArray()[ResultBox.SelectedIndex]);
                SearchField.Focus(); // Keep focus for usability
            }
        }

        /// <summary>
        /// Clears input field, allows for faster usage
        /// </summary>
        private void SearchField_VisibleChanged(object sender, EventArgs e)
        {
            // This runs on both show and hide. Setting Text to "" fires TextChanged, which calls
            // ClearResults again.
            ClearResults();

            FManualHeight = 0;
            SearchField.Text = "";
            SearchField.Focus();
        }

        /// <summary>
        /// Stops any pending search and shrinks the control to its strips; the Results setter then
        /// runs AdaptHeight with zero rows, which gives the same height.
        /// </summary>
        private void ClearResults()
        {
            Timer.Enabled = false;
            Height = MinHeight;
            Results = Enumerable.Empty<SymbolSearchResult>();
        }

        /// <summary>
        /// Paints the background for the row's state, then a type letter at the left, with
        /// FirstLine and SecondLine indented by 20 logical pixels. Types outside the listed cases
        /// get no letter. Fonts are created and disposed for each row drawn.
        /// </summary>
        private void ResultBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            var fontsStyle = Styles.Instance.Catalog(".control-font");
            var edfonts2 = Styles.Instance.Catalog(".control-font-light");
            var normalStyle = Styles.Instance.Catalog(".control");
            var selectedStyle = Styles.Instance.Catalog(".control-hovered");

            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected) //Selected State
                e.Graphics.FillRectangle(selectedStyle.Brush(), e.Bounds);
            else
                e.Graphics.FillRectangle(normalStyle.Brush(), e.Bounds);

            if (e.Index < 0) return;
            var result = ResultBox.Items[e.Index] as SymbolSearchResult;
            if (result == null) return;

            using var titleFont = new Font(Extensions.DrawingFont(fontsStyle).FontFamily, Extensions.DrawingFont(fontsStyle).Size);
            // The offset is a third of the font height; for example, a height of 15 puts the title
            // at Y+5 and the second line at Y+25.
            int vOffset = Extensions.DrawingFont(fontsStyle).Height / 3;
            int itemY = e.Bounds.Y + vOffset;
            int itemX = e.Bounds.X + this.LogicalToDeviceUnits(5);

            switch (result.Type)
            {
                case SymbolSearchResultType.Document:
                    e.Graphics.DrawString("D", titleFont, fontsStyle.Brush(), itemX, itemY);
                    break;
                case SymbolSearchResultType.Patch:
                    e.Graphics.DrawString("P", titleFont, fontsStyle.Brush(), itemX, itemY);
                    break;
                case SymbolSearchResultType.Member:
                    e.Graphics.DrawString("M", titleFont, fontsStyle.Brush(), itemX, itemY);
                    break;
                case SymbolSearchResultType.Utility:
                    e.Graphics.DrawString("U", titleFont, fontsStyle.Brush(), itemX, itemY);
                    break;
                case SymbolSearchResultType.Property:
                    e.Graphics.DrawString("F", titleFont, fontsStyle.Brush(), itemX, itemY);
                    break;
                case SymbolSearchResultType.Interface:
                    e.Graphics.DrawString("I", titleFont, fontsStyle.Brush(), itemX, itemY);
                    break;
                default:
                    break;
            }

            e.Graphics.DrawString(result.FirstLine, titleFont, fontsStyle.Brush(), e.Bounds.X + this.LogicalToDeviceUnits(20), itemY);
            using (var subFont = new Font(Extensions.DrawingFont(edfonts2).FontFamily, Extensions.DrawingFont(edfonts2).Size))
            {
                e.Graphics.DrawString(result.SecondLine, subFont, edfonts2.Brush(), e.Bounds.X + this.LogicalToDeviceUnits(20), itemY + Extensions.DrawingFont(fontsStyle).Height + vOffset);
            }
        }
        /// <summary>
        /// With the designer sizes this is 35 + 8 = 43 px.
        /// </summary>
        private int MinHeight => TopPanel.Height + SizePanel.Height;

        /// <summary>
        /// The height is the strips plus all rows, capped at the scaled default or the dragged
        /// height. At 150% scaling the default cap is 225; for example, 43 + 4 × 60 = 283, which is
        /// clamped to 225.
        /// </summary>
        private void AdaptHeight()
        {
            if (FManualHeight == 0)
                Height = Math.Min(this.LogicalToDeviceUnits(CDefaultMaxHeight), MinHeight + ResultBox.ItemHeight * ResultBox.Items.Count);
            else
                Height = Math.Min(FManualHeight, MinHeight + ResultBox.ItemHeight * ResultBox.Items.Count);
        }

        #region Input
        void SizePanelMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                FIsDraging = true;
                SizePanel.Capture = true;

                FLastPosition = Cursor.Position;
            }
        }

        void SizePanelMouseMove(object sender, MouseEventArgs e)
        {
            if (FIsDraging)
            {
                var curPos = Cursor.Position;
                var posDelta = curPos.Minus(FLastPosition);

                // Hack: For some reason the canvas seems to recenter resulting in stable screen space coordinates while the patch grows. 
                // Cancelling out that movement by getting the location everywhere and setting it everytime
                var curLoc = Parent.PointToScreen(Location);

                // Width decreases as the cursor moves right, so dragging left widens the control.
                // Both sizes are clamped at scaled minimums.
                Width = Math.Max(this.LogicalToDeviceUnits(CMinWidth), Width - posDelta.X);
                Height = Math.Max(this.LogicalToDeviceUnits(CMinHeight), Height + posDelta.Y);
              
                // The parent is repainted so the area the control no longer covers is redrawn.
                Parent.Refresh();

                FLastPosition = curPos;
                // This stores the dragged height as the cap for later AdaptHeight calls until the
                // next visibility change.
                FManualHeight = Height;
            }
        }

        /// <summary>
        /// The drag ends on any button release.
        /// </summary>
        void SizePanelMouseUp(object sender, MouseEventArgs e)
        {
            FIsDraging = false;
            SizePanel.Capture = false;
        }
        #endregion
    }

    /// <summary>
    /// One search hit. Type selects the letter drawn in the list, and FirstLine and SecondLine are
    /// the two text rows.
    /// </summary>
    public class SymbolSearchResult
    {
        public SymbolSearchResultType Type;
        public object Data;

        public string FirstLine;
        public string SecondLine;

        public Func<Task> OpenEditorAction;
    }
}
