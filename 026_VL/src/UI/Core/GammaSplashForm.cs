/*
 * Shows a borderless splash window with version text, status labels and a thin progress bar
 * painted along its bottom edge. The constructor centers the form on the primary screen and routes
 * the version string and preview flag through their property setters. Pressing and dragging with
 * the left button on the form or any of its labels moves the window, and the raw mouse events are
 * re-raised through MyMouseDown and MyMouseMove. ToProgress returns an IProgress whose reports
 * update the header, the action text and the bar; SetPercentageText stores the value that OnPaint
 * reads.
 */
#region Imports

using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using VL.Core;
using VL.Lang;

#endregion
using VL.Model;
using System.Globalization;

namespace VL.UI.Core
{
    internal class GammaSplashForm : Form
    {
        /// <summary>
        /// Returns false only when some argument equals "--no-splash" exactly, with a
        /// case-sensitive comparison.
        /// </summary>
        public static bool SplashAllowed() => Array.IndexOf(Environment.GetCommandLineArgs(), "--no-splash") < 0;

        public string VersionString { 
            get => versionString;
            set { 
                versionString = value;
                // Only the first two hyphen-separated parts are read. For "2021.4.10-0123" the
                // preview label becomes "preview-0123" and the version label becomes "4.10",
                // because the first dot segment is dropped. Without a hyphen, the preview text is
                // cleared.
                var parts = value.Split(new char[] { '-' });
                if (parts.Length > 1)
                {
                    // A second part starting with "proxies" is shown as it is, except that its
                    // dots become hyphens.
                    if (parts[1].StartsWith("proxies"))
                    {
                        PreviewLabel.Text = parts[1].Replace('.', '-');
                    }
                    else
                    {
                        PreviewLabel.Text = $"preview-{parts[1]}";
                    }
                }
                else
                {
                    PreviewLabel.Text = null;
                }

                VersionLabel.Text = string.Join(".", parts[0].Split(new char[] { '.' }).Skip(1));
            }
        }

        public bool IsPreview
        {
            get => isPreview;
            set
            {
                isPreview = value;
                // Only visibility changes here; the label keeps whatever text the VersionString
                // setter wrote.
                PreviewLabel.Visible = value;
            }
        }
		public event MouseEventHandler MyMouseDown;

		protected void GammaSplashForm_MouseDown(object sender, MouseEventArgs e)
		{
			// The point is in the sender's client coordinates. Each label handles its own press
			// and move, so the later move delta is measured within the same control.
			lastPoint = new Point(e.X, e.Y);
			MyMouseDown?.Invoke(sender, e);
		}

		public event MouseEventHandler MyMouseMove;

		protected void GammaSplashForm_MouseMove(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				// Shifts the form by how far the cursor has moved from the press point, so the
				// grabbed spot stays under the cursor.
				Left += e.X - lastPoint.X;
				Top += e.Y - lastPoint.Y;
			}
			MyMouseMove?.Invoke(sender, e);
		}
        readonly Brush FFiftyOneBrush = new SolidBrush(Color.FromArgb(51, 51, 51));

        public GammaSplashForm(string versionString, bool isPreview)
        {
            DoubleBuffered = true;
            InitializeComponent();

            MouseMove += new System.Windows.Forms.MouseEventHandler(this.GammaSplashForm_MouseMove);
            MouseDown += new System.Windows.Forms.MouseEventHandler(this.GammaSplashForm_MouseDown);

            StartPosition = FormStartPosition.Manual;

            // centering in the primary screen
            var screen = Screen.PrimaryScreen.Bounds;
            // For example, a 768-wide form on a 1920-wide screen gets x = 960 - 384 = 576.
            int x = screen.Width / 2 - Width / 2;
            int y = screen.Height / 2 - Height / 2;
            Location = new Point(x, y);

            VersionString = versionString;
            IsPreview = isPreview;
        }

        public void SetActionText(string text)
        {
            ActionLabel.Text = text;
        }

        double value = 0;

        int progressY;

        public void SetPercentageText(string text)
        {
            // The percentage label is always emptied, so progress shows only through the painted
            // bar.
            PercentageLabel.Text = null;

			if (!string.IsNullOrWhiteSpace(text))
			{
				text = text.Replace("%", "");
				// NumberStyles.Float accepts the trailing space left by the "P" format: "42.00 %"
				// becomes "42.00 " and parses to 42. If the parse fails, value is set to 0.
				double.TryParse(text, System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out value);
			}
			else
			{
				value = 0;
			}
			// Invalidate queues a repaint so that OnPaint draws the bar for the new value.
			Invalidate();
        }

        public string HeaderText { get => HeaderLabel.Text; set => HeaderLabel.Text = value; }
		protected override void OnPaint(PaintEventArgs e)
		{
			var progressX = 0;
			var progressHeight = 2;
			var progressWidth = Width - (2 * progressX);
			progressY = Height - progressHeight;
			// value is a percentage of the form width. For example, value 42 on a 768-wide form
			// gives 322.56, which rounds to 323 pixels.
			var width = (int)Math.Round((value / 100) * progressWidth, MidpointRounding.AwayFromZero);
			var progressRect = new Rectangle(progressX, progressY, width, progressHeight);
			e.Graphics.FillRectangle(Brushes.DimGray, progressRect);
		}

		public IProgress<LoadMessage> ToProgress()
        {
            // Progress<T> runs the callback on the synchronization context captured here, so the
            // labels are updated on the UI thread when this is called from that thread.
            return new Progress<LoadMessage>(m =>
            {
                if (m.Header != null)
                    HeaderText = m.Header;
                if (m.Text != null)
                    SetActionText(m.Text);
                // Progress is a fraction, so 0.42 is formatted as "42.00 %" before being passed to
                // SetPercentageText.
                if (m.Progress != null)
                    SetPercentageText(m.Progress.Value.ToString("P", CultureInfo.InvariantCulture));
            });
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GammaSplashForm));
            HeaderLabel = new System.Windows.Forms.Label();
            PercentageLabel = new System.Windows.Forms.Label();
            label1 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            label3 = new System.Windows.Forms.Label();
            VersionLabel = new System.Windows.Forms.Label();
            PreviewLabel = new System.Windows.Forms.Label();
            label4 = new System.Windows.Forms.Label();
            ActionLabel = new System.Windows.Forms.Label();
            SuspendLayout();
            // 
            // HeaderLabel
            // 
            HeaderLabel.AutoEllipsis = true;
            HeaderLabel.BackColor = System.Drawing.Color.FromArgb(26, 26, 26);
            HeaderLabel.Font = new System.Drawing.Font("Segoe UI", 9.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            HeaderLabel.ForeColor = System.Drawing.Color.White;
            HeaderLabel.Location = new System.Drawing.Point(158, 680);
            HeaderLabel.Margin = new System.Windows.Forms.Padding(0);
            HeaderLabel.Name = "HeaderLabel";
            HeaderLabel.Size = new System.Drawing.Size(586, 34);
            HeaderLabel.TabIndex = 0;
            HeaderLabel.Text = "Initializing";
            HeaderLabel.MouseDown += GammaSplashForm_MouseDown;
            HeaderLabel.MouseMove += GammaSplashForm_MouseMove;
            // 
            // PercentageLabel
            // 
            PercentageLabel.AutoSize = true;
            PercentageLabel.BackColor = System.Drawing.Color.FromArgb(26, 26, 26);
            PercentageLabel.Font = new System.Drawing.Font("Segoe UI", 9.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            PercentageLabel.ForeColor = System.Drawing.Color.DimGray;
            PercentageLabel.Location = new System.Drawing.Point(164, 726);
            PercentageLabel.Margin = new System.Windows.Forms.Padding(0);
            PercentageLabel.Name = "PercentageLabel";
            PercentageLabel.Size = new System.Drawing.Size(0, 32);
            PercentageLabel.TabIndex = 2;
            PercentageLabel.MouseDown += GammaSplashForm_MouseDown;
            PercentageLabel.MouseMove += GammaSplashForm_MouseMove;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.BackColor = System.Drawing.Color.FromArgb(26, 26, 26);
            label1.Font = new System.Drawing.Font("CMU Bright", 42F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            label1.ForeColor = System.Drawing.Color.White;
            label1.Location = new System.Drawing.Point(142, 266);
            label1.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(263, 139);
            label1.TabIndex = 6;
            label1.Text = "fenrolio";
            label1.MouseDown += GammaSplashForm_MouseDown;
            label1.MouseMove += GammaSplashForm_MouseMove;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.BackColor = System.Drawing.Color.FromArgb(26, 26, 26);
            label2.Font = new System.Drawing.Font("Segoe UI", 6.75F);
            label2.ForeColor = System.Drawing.Color.DimGray;
            label2.Location = new System.Drawing.Point(160, 390);
            label2.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(312, 25);
            label2.TabIndex = 7;
            label2.Text = "This software is protected by T.R.U.S.T";
            label2.MouseDown += GammaSplashForm_MouseDown;
            label2.MouseMove += GammaSplashForm_MouseMove;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.BackColor = System.Drawing.Color.FromArgb(26, 26, 26);
            label3.Font = new System.Drawing.Font("Segoe UI", 6.75F);
            label3.ForeColor = System.Drawing.Color.DimGray;
            label3.Location = new System.Drawing.Point(160, 416);
            label3.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(277, 25);
            label3.TabIndex = 8;
            label3.Text = "Commercial use requires a license";
            label3.MouseDown += GammaSplashForm_MouseDown;
            label3.MouseMove += GammaSplashForm_MouseMove;
            // 
            // VersionLabel
            // 
            VersionLabel.AutoSize = true;
            VersionLabel.BackColor = System.Drawing.Color.FromArgb(26, 26, 26);
            VersionLabel.Font = new System.Drawing.Font("Segoe UI", 9.0f);
            VersionLabel.ForeColor = System.Drawing.Color.DimGray;
            VersionLabel.Location = new System.Drawing.Point(490, 344);
            VersionLabel.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            VersionLabel.Name = "VersionLabel";
            VersionLabel.Size = new System.Drawing.Size(103, 32);
            VersionLabel.TabIndex = 9;
            VersionLabel.Text = "2019.1.0";
            VersionLabel.MouseDown += GammaSplashForm_MouseDown;
            VersionLabel.MouseMove += GammaSplashForm_MouseMove;
            // 
            // PreviewLabel
            // 
            PreviewLabel.BackColor = System.Drawing.Color.FromArgb(26, 26, 26);
            PreviewLabel.Font = new System.Drawing.Font("Segoe UI", 9.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            PreviewLabel.ForeColor = System.Drawing.Color.Firebrick;
            PreviewLabel.Location = new System.Drawing.Point(592, 714);
            PreviewLabel.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            PreviewLabel.Name = "PreviewLabel";
            PreviewLabel.Size = new System.Drawing.Size(172, 30);
            PreviewLabel.TabIndex = 10;
            PreviewLabel.Text = "preview-0072";
            PreviewLabel.MouseDown += GammaSplashForm_MouseDown;
            PreviewLabel.MouseMove += GammaSplashForm_MouseMove;
            // 
            // label4
            // 
            label4.BackColor = System.Drawing.Color.FromArgb(26, 26, 26);
            label4.Font = new System.Drawing.Font("Segoe UI", 11.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            label4.ForeColor = System.Drawing.Color.White;
            label4.Location = new System.Drawing.Point(374, 336);
            label4.Margin = new System.Windows.Forms.Padding(0);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(122, 50);
            label4.TabIndex = 11;
            label4.Text = "gamma";
            label4.MouseDown += GammaSplashForm_MouseDown;
            label4.MouseMove += GammaSplashForm_MouseMove;
            // 
            // ActionLabel
            // 
            ActionLabel.AutoEllipsis = true;
            ActionLabel.BackColor = System.Drawing.Color.FromArgb(26, 26, 26);
            ActionLabel.Font = new System.Drawing.Font("Segoe UI", 9.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            ActionLabel.ForeColor = System.Drawing.Color.DimGray;
            ActionLabel.Location = new System.Drawing.Point(158, 714);
            ActionLabel.Margin = new System.Windows.Forms.Padding(0);
            ActionLabel.Name = "ActionLabel";
            ActionLabel.Size = new System.Drawing.Size(430, 34);
            ActionLabel.TabIndex = 12;
            ActionLabel.Text = "Packages";
            ActionLabel.MouseDown += GammaSplashForm_MouseDown;
            ActionLabel.MouseMove += GammaSplashForm_MouseMove;
            // 
            // GammaSplashForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(192.0f, 192.0f);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            BackColor = System.Drawing.Color.FromArgb(26, 26, 26);
            BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            ClientSize = new System.Drawing.Size(768, 768);
            Controls.Add(ActionLabel);
            Controls.Add(label4);
            Controls.Add(PreviewLabel);
            Controls.Add(VersionLabel);
            Controls.Add(label3);
            Controls.Add(label2);
            Controls.Add(label1);
            Controls.Add(PercentageLabel);
            Controls.Add(HeaderLabel);
            DoubleBuffered = true;
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            Margin = new System.Windows.Forms.Padding(6);
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "GammaSplashForm";
            ResumeLayout(false);
            PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Label HeaderLabel;
        private System.Windows.Forms.Label PercentageLabel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label PreviewLabel;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label ActionLabel;

        private string versionString;
        private bool isPreview;

        /// <summary>
        /// Holds the position from the last MouseDown, which serves as the anchor for dragging.
        /// </summary>
        private System.Drawing.Point lastPoint;
        private System.Windows.Forms.Label VersionLabel;
    }
}
