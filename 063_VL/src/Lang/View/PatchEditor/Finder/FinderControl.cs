/*
 * A search bar that sends its trimmed text to the ExecuteSearch callback. F3 or Return moves
 * through the results and Shift+F3 or Shift+Return moves back. Each chosen index is reported
 * through ResultSelected and shown in the label as "n/count". UpdateSelectedIndex reads
 * ResultCount right after each search, so the ExecuteSearch handler has to update it before
 * returning. Typing restarts a timer, so a search runs only after the user pauses.
 */
using System;
using System.Drawing;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows.Forms;
using VL.Core;
using VL.Core.Viewer;
using VL.Model;

namespace VL.Lang.View.PatchEditor.Finder
{
    public partial class FinderControl : UserControl
    {
        public FinderControl()
        {
            InitializeComponent();
            SizePanel.BackColor = Styles.Catalog(".finder-sizer").Fill.Color;
            TopPanel.BackColor = Styles.Catalog(".finder").Fill.Color;
            SearchField.BackColor = TopPanel.BackColor;
            DoubleBuffered = true;
        }

        public int ResultCount;
        public Action<SearchScope, string> ExecuteSearch;
        public Action<int> ResultSelected;

        #region methods
        public void SearchFor(string text)
        {
            SearchField.Text = text;
            Show();
            DoSearch();
            FSelectedIndex = 0;
            UpdateSelectedIndex();
            SearchField.SelectAll();
            SearchField.Focus();
        }

        /// <summary>
        /// Unlike SearchFor, this keeps the current index and only wraps it into the new result
        /// count.
        /// </summary>
        public void Continue()
        {
            Show();
            DoSearch();
            UpdateSelectedIndex();
            SearchField.SelectAll();
            SearchField.Focus();
        }


        #endregion

        #region event handlers
        private void SearchField_TextChanged(object sender, EventArgs e)
        {
            // Stopping and restarting the timer moves the search to one interval after the latest
            // keystroke.
            Timer.Stop();
            Timer.Start();
        }
        private void Timer_Tick(object sender, EventArgs e)
        {
            DoSearch();

            FSelectedIndex = 0;

            UpdateSelectedIndex();

            // The timer fires once per burst of typing; the next text change restarts it.
            Timer.Enabled = false;
        }
        #endregion

        void DoSearch()
        {
            var scope = SearchScope.CurrentDocument;
            var text = SearchField.Text;
            ExecuteSearch?.Invoke(scope, text.Trim());
        }

        int FSelectedIndex;
        private void SearchField_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F3 || e.KeyCode == Keys.Return)
            {
                if (e.Shift)
                    FSelectedIndex--;
                else
                    FSelectedIndex++;

                UpdateSelectedIndex();
            }
        }

        private void UpdateSelectedIndex()
        {
            if (ResultCount > 0)
            {
                // C# % keeps the sign of the left operand, so a multiple of the count larger than
                // |index| is added first. With 3 results, -1 gives (−1+3)%3 = 2 and 4 gives
                // (4+6)%3 = 1.
                var wrapValue = (System.Math.Abs(FSelectedIndex) / ResultCount) + 1;
                FSelectedIndex = (FSelectedIndex + (ResultCount * wrapValue)) % ResultCount;
            }
            // With no results the raw index is passed on unchanged.
            ResultSelected?.Invoke(FSelectedIndex);

            // The label uses a 1-based position and shows "0/count" when there are no results.
            var count = ResultCount > 0 ? FSelectedIndex + 1 : 0;
            CountLabel.Text = count + "/" +ResultCount;
        }

       
        private void SearchField_VisibleChanged(object sender, EventArgs e)
        {
            // Hiding or showing the field cancels any pending debounced search.
            Timer.Enabled = false;
        }
    }

    public class SearchResult
    {
        public SearchResultType Type;
        public object Data;
    }
}
