/*
 * A find bar for the patch editor: a text field, a result counter and a thin coloured strip along
 * the bottom. Typing restarts a 500 ms timer, so a search runs only once typing pauses. Each
 * search hands the trimmed text to ExecuteSearch for the current document and then rereads
 * ResultCount. Because of that order, ResultCount must already be updated when ExecuteSearch
 * returns. F3 or Enter steps forwards through the results, Shift steps backwards, and the index
 * wraps around. Each step reports the index through ResultSelected and shows it as "n/count",
 * while Escape calls Exit.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using VL.Core.Viewer;
using System.Windows.Forms;

namespace VL.Lang.View.PatchEditor.Finder
{
    public class FinderControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Set from outside; UpdateSelectedIndex reads it right after ExecuteSearch runs, so it
        /// must hold the count for the latest query by then.
        /// </summary>
        public int ResultCount;

        public Action<SearchScope, string>? ExecuteSearch; // query
        /// <summary>
        /// Receives the zero-based result index after every search and every navigation step.
        /// </summary>
        public Action<int>? ResultSelected;
        public Action? Exit;

        /// <summary>
        /// Zero-based current result, which keeps its value between searches; only
        /// UpdateSelectedIndex wraps it into 0..ResultCount-1.
        /// </summary>
        int FSelectedIndex;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel SizePanel;
        private System.Windows.Forms.Panel TopPanel;
        private System.Windows.Forms.TextBox SearchField;
        private System.Windows.Forms.Timer Timer;
        private System.Windows.Forms.Label CountLabel;

        int GetVisibleResultCount()
        {
            // Never below 1, even when there are no results.
            var visibleResults = Math.Max(ResultCount, 1);
            return visibleResults;
        }

        public FinderControl()
        {
            InitializeComponent();
            // Colours come from the shared style catalog, so the bar matches the canvas theme
            // rather than the designer defaults set in InitializeComponent.
            TopPanel.BackColor = VL.Skia.Extensions.ToDrawingColor(Styles.Instance.Catalog(".control").Fill.Color);
            SizePanel.BackColor = VL.Skia.Extensions.ToDrawingColor(Styles.Instance.Catalog(".control-selected").Fill.Color);

            SearchField.BackColor = TopPanel.BackColor;
            SearchField.ForeColor = VL.Skia.Extensions.ToDrawingColor(Styles.Instance.Catalog(".control-font").Fill.Color);
            
            CountLabel.ForeColor = SizePanel.BackColor;

            DoubleBuffered = true;
        }

        public void SearchFor(string text)
        {
            this.SearchField.Text = text;
            this.Show();
            DoSearch();
            // A new query starts at the first result.
            FSelectedIndex = 0;
            UpdateSelectedIndex();
            SearchField.SelectAll();
            SearchField.Focus();
        }

        /// <summary>
        /// Reruns the current text but keeps FSelectedIndex, which UpdateSelectedIndex then wraps
        /// into the new count.
        /// </summary>
        public void Continue()
        {
            this.Show();
            DoSearch();
            UpdateSelectedIndex();
            SearchField.SelectAll();
            SearchField.Focus();
        }

        void SearchField_TextChanged(object sender, EventArgs e)
        {
            // Stopping and restarting resets the 500 ms interval, so only the last keystroke in a
            // burst leads to a search.
            Timer.Stop();
            Timer.Start();
        }

        void Timer_Tick(object sender, EventArgs e)
        {
            DoSearch();
            FSelectedIndex = 0;
            UpdateSelectedIndex();
            // Disabled after one tick so a paused query is not searched again and again.
            Timer.Enabled = false;
        }

        void DoSearch()
        {
            // Resets the control to its collapsed height of 28 logical units, scaled for the
            // current DPI.
            Height = this.LogicalToDeviceUnits(28);
            var scope = SearchScope.CurrentDocument;
            var query = SearchField.Text;
            ExecuteSearch?.Invoke(scope, query.Trim());
        }

        void SearchField_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.F3 || e.KeyCode == System.Windows.Forms.Keys.Enter)
            {
                if (e.Shift)
                    FSelectedIndex--;
                else
                    FSelectedIndex++;

                UpdateSelectedIndex();
                // Keeps the navigation key from also acting on the text box.
                e.SuppressKeyPress = true;
            }
            else if (e.KeyCode == System.Windows.Forms.Keys.Escape)
            {
                Exit?.Invoke();
                e.SuppressKeyPress = true;
            }
        }

        void UpdateSelectedIndex()
        {
            if (ResultCount > 0)
            {
                // Adds enough whole multiples of ResultCount to make the index non-negative before
                // taking the modulo. With 3 results, -1 gives div 1 and (−1+3)%3 = 2, and 4 gives
                // div 2 and (4+6)%3 = 1.
                var div = (Math.Abs(FSelectedIndex) / ResultCount) + 1;
                FSelectedIndex = (FSelectedIndex + ResultCount * div) % ResultCount;
            }

            // Raised even when there are no results, and then with the index left unwrapped.
            ResultSelected?.Invoke(FSelectedIndex);

            // Shown one-based, e.g. "3/3" for the last of three; with no results the label reads
            // "0/0".
            int resultIndex = ResultCount > 0 ? FSelectedIndex + 1 : 0;
            CountLabel.Text = resultIndex.ToString() + "/" + ResultCount.ToString();
        }

        void SearchField_VisibleChanged(object sender, EventArgs e)
        {
            // Any pending search is dropped whenever the field is shown or hidden.
            Timer.Enabled = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                // The container owns the Timer, so disposing it disposes the timer too.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Docks TopPanel at the top, with the field filling it and the count label on the right,
        /// docks SizePanel as a 5-pixel strip at the bottom, and hooks up the field and timer
        /// events.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.SizePanel = new System.Windows.Forms.Panel();
            this.TopPanel = new System.Windows.Forms.Panel();
            this.SearchField = new System.Windows.Forms.TextBox();
            this.CountLabel = new System.Windows.Forms.Label();
            this.Timer = new System.Windows.Forms.Timer(this.components);
            this.TopPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // SizePanel
            // 
            this.SizePanel.BackColor = System.Drawing.Color.DimGray;
            this.SizePanel.Cursor = System.Windows.Forms.Cursors.Default;
            this.SizePanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.SizePanel.Location = new System.Drawing.Point(0, 23);
            this.SizePanel.Name = "SizePanel";
            this.SizePanel.Size = new System.Drawing.Size(195, 5);
            this.SizePanel.TabIndex = 2;
            // 
            // TopPanel
            // 
            this.TopPanel.BackColor = System.Drawing.Color.LightGray;
            this.TopPanel.Controls.Add(this.SearchField);
            this.TopPanel.Controls.Add(this.CountLabel);
            this.TopPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.TopPanel.Location = new System.Drawing.Point(0, 0);
            this.TopPanel.Name = "TopPanel";
            this.TopPanel.Padding = new System.Windows.Forms.Padding(5);
            this.TopPanel.Size = new System.Drawing.Size(195, 23);
            this.TopPanel.TabIndex = 3;
            // 
            // SearchField
            // 
            this.SearchField.BackColor = System.Drawing.Color.LightGray;
            this.SearchField.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.SearchField.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SearchField.Location = new System.Drawing.Point(5, 5);
            this.SearchField.Name = "SearchField";
            this.SearchField.Size = new System.Drawing.Size(161, 13);
            this.SearchField.TabIndex = 0;
            this.SearchField.TextChanged += new System.EventHandler(this.SearchField_TextChanged);
            this.SearchField.VisibleChanged += new System.EventHandler(this.SearchField_VisibleChanged);
            this.SearchField.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SearchField_KeyDown);
            // 
            // CountLabel
            // 
            this.CountLabel.AutoSize = true;
            this.CountLabel.Dock = System.Windows.Forms.DockStyle.Right;
            this.CountLabel.Location = new System.Drawing.Point(166, 5);
            this.CountLabel.Name = "CountLabel";
            this.CountLabel.Size = new System.Drawing.Size(24, 13);
            this.CountLabel.TabIndex = 1;
            this.CountLabel.Text = "0/0";
            // 
            // Timer
            // 
            this.Timer.Interval = 500;
            this.Timer.Tick += new System.EventHandler(this.Timer_Tick);
            // 
            // FinderControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.TopPanel);
            this.Controls.Add(this.SizePanel);
            this.Name = "FinderControl";
            this.Size = new System.Drawing.Size(195, 28);
            this.TopPanel.ResumeLayout(false);
            this.TopPanel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
