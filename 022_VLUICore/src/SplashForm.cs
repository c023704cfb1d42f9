/*
 * Shows a borderless 512x512 splash window with the build version, a header, an action line and a
 * thin progress bar while startup work runs. The constructor builds the designer labels and
 * centres the window on the screen under the cursor. It shows the window unless the command line
 * contains "--no-splash". Each public setter can be called from any thread: it re-enters itself
 * through Invoke when off the UI thread, and it does nothing once the form is disposed.
 * SetPercentageText stores a number, and OnPaint turns it into the width of a bar along the bottom
 * edge.
 */
using System;
using System.Windows.Forms;
using VL.Core;
using System.Globalization;
using System.Drawing;

namespace VL.UI.Core
{
    public class SplashForm : Form, ISplashForm
    {
        private string versionString;
        private bool isPreview;
        
        /// <summary>
        /// Progress in percent, drawn by OnPaint. A failed parse in SetPercentageText sets it to 0,
        /// while null or blank text leaves it unchanged.
        /// </summary>
        private double value;
        int progressY;

        /// <summary>
        /// Returns false only when "--no-splash" is exactly one of the process arguments. The form
        /// is still created in that case but never shown.
        /// </summary>
        static bool SplashAllowed()
        {
            var args = Environment.GetCommandLineArgs();
            return Array.IndexOf(args, "--no-splash") < 0;
        }

        public string VersionString
        {
            get => versionString;
            set
            {
                versionString = value;
                var actual = value;
                // Splits on every hyphen and uses only the first two parts. For example,
                // "5.0-0123" shows "5.0" and "preview-0123", and "5.0-a-b" shows "preview-a".
                // Whether PreviewLabel is visible is set separately by IsPreview.
                var split = value.Split(new[] { '-' });
                if (split.Length > 1)
                {
                    actual = split[0];
                    PreviewLabel.Text = "preview-" + split[1];
                }
                else
                {
                    PreviewLabel.Text = null;
                }

                VersionLabel.Text = actual;
            }
        }
        public bool IsPreview
        {
            get => isPreview;
            set
            {
                isPreview = value;
                PreviewLabel.Visible = value;

            }
        }


        /// <summary>
        /// preSplash is an earlier window that is disposed once this form is disposed. When it is
        /// given, this form is brought to front after Show, and the initial Refresh is skipped.
        /// </summary>
        public SplashForm(Form preSplash = null)
        {
            this.DoubleBuffered = true;

            InitializeComponent();

            StartPosition = FormStartPosition.Manual;

            var rect = Screen.FromPoint(Cursor.Position).Bounds;

            var x = rect.X + (rect.Width / 2) - (this.Width / 2);
            var y = rect.Y + (rect.Height / 2) - (this.Height / 2);
            // Centres the form on the screen under the cursor;
            // e.g. a 1920-wide screen at x 0 and a 512-wide form give centre x 704 and final x
            // 704.
            this.Location = new Point(x, y);
            VersionString = VL.Core.VersionUtils.FullVersionString;

            IsPreview = VL.Core.VersionUtils.IsPreview;

            if (SplashAllowed())
            {
                Show();
                if (preSplash != null) 
                    base.BringToFront();
            }

            Disposed += (s, e) =>
            {
                // Invoke runs the Dispose on the thread that owns preSplash's handle.
                preSplash?.Invoke(new Action(() =>
                {
                    preSplash?.Dispose();
                }));
            };

            Shown += (s, e) => base.BringToFront(); // complicated suspect win10 issue: swapping scenes and this form lost focus
            if (preSplash == null)
                Refresh();
        }

        public void SetActionText(string text)
        {
            // Off the UI thread, this runs the same method synchronously on the UI thread. The
            // IsDisposed checks stop both the Invoke and the label update on a disposed form.
            if (InvokeRequired && !IsDisposed)
            {
                Invoke(new Action(() =>
                {
                    SetActionText(text);
                }));
                return;
            }

            if (!IsDisposed)
                ActionLabel.Text = text;
        }

        public void SetPercentageText(string text)
        {
            if (InvokeRequired && !IsDisposed)
            {
                Invoke(new Action(() =>
                {
                    SetPercentageText(text);
                }));
                return;
            }

            if (!IsDisposed)
            {
                // The label is always cleared, so progress appears only as the bar.
                PercentageLabel.Text = null;
                if (!string.IsNullOrWhiteSpace(text))
                {
                    // For example, "42.5%" becomes "42.5" and is parsed with the invariant
                    // culture, so the decimal separator is always '.'.
                    text = text.Replace("%", "");
                    double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
                }
                // Queues OnPaint so the bar is redrawn at its new width.
                Invalidate();
            }
        }

        public void SetHeaderText(string text)
        {
            if (InvokeRequired && !IsDisposed)
            {
                Invoke(new Action(() =>
                {
                    SetHeaderText(text);
                }));
                return;
            }

            if (!IsDisposed)
                HeaderLabel.Text = text;
        }

        /// <summary>
        /// Hides Form.BringToFront so callers on any thread can use it. It is reached only through
        /// a SplashForm reference, not through a Form reference.
        /// </summary>
        public new void BringToFront()
        {
            if (InvokeRequired && !IsDisposed)
            {
                Invoke(new Action(() =>
                {
                    BringToFront();
                }));
                return;
            }

            if (!IsDisposed)
                base.BringToFront();
        }


        protected override void OnPaint(PaintEventArgs e)
        {
            var height = 2;
            this.progressY = this.Height - height;

            // For example, value 33.3 on a 512-wide form gives 170.496, which rounds to a
            // 170-pixel bar in the bottom 2 rows.
            var width = (int)Math.Round(this.value / 100.0 * this.Width, MidpointRounding.AwayFromZero);
            var rectangle = new Rectangle(0, progressY, width, height);
            e.Graphics.FillRectangle(Brushes.DimGray, rectangle);
        }

        /// <summary>
        /// Explicit implementation that maps ISplashForm.Show to Form.Show.
        /// </summary>
        void ISplashForm.Show() => Show();

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code



        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            HeaderLabel = new Label();
            PercentageLabel = new Label();
            label3 = new Label();
            VersionLabel = new Label();
            PreviewLabel = new Label();
            ActionLabel = new Label();
            label1 = new Label();
            SuspendLayout();
            // 
            // HeaderLabel
            // 
            HeaderLabel.AutoEllipsis = true;
            HeaderLabel.BackColor = Color.FromArgb(26, 26, 26);
            HeaderLabel.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            HeaderLabel.ForeColor = Color.White;
            HeaderLabel.Location = new Point(108, 430);
            HeaderLabel.Margin = new Padding(0);
            HeaderLabel.Name = "HeaderLabel";
            HeaderLabel.Size = new Size(386, 34);
            HeaderLabel.TabIndex = 0;
            HeaderLabel.Text = "Initializing";
            // 
            // PercentageLabel
            // 
            PercentageLabel.AutoSize = true;
            PercentageLabel.BackColor = Color.FromArgb(26, 26, 26);
            PercentageLabel.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            PercentageLabel.ForeColor = Color.DimGray;
            PercentageLabel.Location = new Point(106, 448);
            PercentageLabel.Margin = new Padding(0);
            PercentageLabel.Name = "PercentageLabel";
            PercentageLabel.Size = new Size(0, 32);
            PercentageLabel.TabIndex = 2;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.BackColor = Color.FromArgb(26, 26, 26);
            label3.Font = new Font("Segoe UI", 6.75F);
            label3.ForeColor = Color.DimGray;
            label3.Location = new Point(102, 440);
            label3.Margin = new Padding(6, 0, 6, 0);
            label3.Name = "label3";
            label3.Size = new Size(0, 25);
            label3.TabIndex = 8;
            // 
            // VersionLabel
            // 
            VersionLabel.AutoSize = true;
            VersionLabel.BackColor = Color.FromArgb(26, 26, 26);
            VersionLabel.Font = new Font("Segoe UI", 9F);
            VersionLabel.ForeColor = Color.DimGray;
            VersionLabel.Location = new Point(306, 230);
            VersionLabel.Margin = new Padding(6, 0, 6, 0);
            VersionLabel.Name = "VersionLabel";
            VersionLabel.Size = new Size(103, 32);
            VersionLabel.TabIndex = 9;
            VersionLabel.Text = "2019.1.0";
            // 
            // PreviewLabel
            // 
            PreviewLabel.AutoEllipsis = true;
            PreviewLabel.BackColor = Color.FromArgb(26, 26, 26);
            PreviewLabel.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            PreviewLabel.ForeColor = Color.Firebrick;
            PreviewLabel.Location = new Point(339, 464);
            PreviewLabel.Margin = new Padding(6, 0, 6, 0);
            PreviewLabel.Name = "PreviewLabel";
            PreviewLabel.Size = new Size(173, 34);
            PreviewLabel.TabIndex = 10;
            PreviewLabel.Text = "preview-0072";
            PreviewLabel.Visible = false;
            // 
            // ActionLabel
            // 
            ActionLabel.AutoEllipsis = true;
            ActionLabel.BackColor = Color.FromArgb(26, 26, 26);
            ActionLabel.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            ActionLabel.ForeColor = Color.DimGray;
            ActionLabel.Location = new Point(108, 464);
            ActionLabel.Margin = new Padding(0);
            ActionLabel.Name = "ActionLabel";
            ActionLabel.Size = new Size(220, 34);
            ActionLabel.TabIndex = 12;
            ActionLabel.Text = "Packages";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.BackColor = Color.FromArgb(26, 26, 26);
            label1.Font = new Font("Segoe UI", 11F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label1.ForeColor = Color.White;
            label1.Location = new Point(106, 222);
            label1.Margin = new Padding(6, 0, 6, 0);
            label1.Name = "label1";
            label1.Size = new Size(205, 41);
            label1.TabIndex = 13;
            label1.Text = "VL Integration";
            // 
            // SplashForm
            // 
            AutoScaleDimensions = new SizeF(192F, 192F);
            AutoScaleMode = AutoScaleMode.Dpi;
            BackColor = Color.FromArgb(26, 26, 26);
            BackgroundImageLayout = ImageLayout.Stretch;
            ClientSize = new Size(512, 512);
            Controls.Add(label1);
            Controls.Add(ActionLabel);
            Controls.Add(PreviewLabel);
            Controls.Add(VersionLabel);
            Controls.Add(label3);
            Controls.Add(PercentageLabel);
            Controls.Add(HeaderLabel);
            DoubleBuffered = true;
            FormBorderStyle = FormBorderStyle.None;
            Margin = new Padding(6, 6, 6, 6);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SplashForm";
            ShowInTaskbar = false;
            Text = "SplashForm";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private System.ComponentModel.IContainer components;
        private Label HeaderLabel;
        private Label PercentageLabel;
        private Label label3;
        private Label PreviewLabel;
        private Label ActionLabel;
        private Label label1;
        private Label VersionLabel;
    }
}
