namespace VL.Lang.Menu
{
	partial class MenuForm
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label FLabel;
		private System.Windows.Forms.Panel FPanel;
		private System.Windows.Forms.MenuStrip FMenuStrip;
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
			this.FPanel = new System.Windows.Forms.Panel();
			this.FMenuStrip = new System.Windows.Forms.MenuStrip();
			this.FLabel = new System.Windows.Forms.Label();
			this.panel1.SuspendLayout();
			this.FPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel1.Controls.Add(this.FPanel);
			this.panel1.Controls.Add(this.FLabel);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(105, 179);
			this.panel1.TabIndex = 4;
			// 
			// FPanel
			// 
			this.FPanel.AutoSize = true;
			this.FPanel.Controls.Add(this.FMenuStrip);
			this.FPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.FPanel.Location = new System.Drawing.Point(0, 14);
			this.FPanel.Name = "FPanel";
			this.FPanel.Size = new System.Drawing.Size(103, 163);
			this.FPanel.TabIndex = 5;
			// 
			// FMenuStrip
			// 
			this.FMenuStrip.Dock = System.Windows.Forms.DockStyle.None;
			this.FMenuStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.VerticalStackWithOverflow;
			this.FMenuStrip.Location = new System.Drawing.Point(0, 0);
			this.FMenuStrip.Name = "FMenuStrip";
			this.FMenuStrip.Size = new System.Drawing.Size(30, 206);
			this.FMenuStrip.TabIndex = 2;
			// 
			// FLabel
			// 
			this.FLabel.BackColor = System.Drawing.SystemColors.ControlDark;
			this.FLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.FLabel.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.FLabel.Location = new System.Drawing.Point(0, 0);
			this.FLabel.Name = "FLabel";
			this.FLabel.Size = new System.Drawing.Size(103, 14);
			this.FLabel.TabIndex = 4;
			this.FLabel.Text = "Tg";
			this.FLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// MenuForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(105, 179);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "MenuForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "MenuForm";
			this.VisibleChanged += new System.EventHandler(this.MenuFormVisibleChanged);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.FPanel.ResumeLayout(false);
			this.FPanel.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
