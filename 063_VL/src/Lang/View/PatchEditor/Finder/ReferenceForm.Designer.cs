namespace VL.Lang.View.PatchEditor.Finder
{
    partial class ReferenceForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.ResultBox = new System.Windows.Forms.ListBox();
            this.SizePanel = new System.Windows.Forms.Panel();
            this.TopPanel = new System.Windows.Forms.Panel();
            this.PinCheckbox = new System.Windows.Forms.CheckBox();
            this.TopPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // ResultBox
            // 
            this.ResultBox.BackColor = System.Drawing.Color.LightGray;
            this.ResultBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.ResultBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ResultBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.ResultBox.FormattingEnabled = true;
            this.ResultBox.IntegralHeight = false;
            this.ResultBox.ItemHeight = 20;
            this.ResultBox.Location = new System.Drawing.Point(0, 23);
            this.ResultBox.Name = "ResultBox";
            this.ResultBox.Size = new System.Drawing.Size(314, 75);
            this.ResultBox.TabIndex = 1;
            this.ResultBox.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ResultBox_MouseClick);
            this.ResultBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.ResultBox_DrawItem);
            // 
            // SizePanel
            // 
            this.SizePanel.BackColor = System.Drawing.Color.DimGray;
            this.SizePanel.Cursor = System.Windows.Forms.Cursors.SizeNWSE;
            this.SizePanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.SizePanel.Location = new System.Drawing.Point(0, 98);
            this.SizePanel.Name = "SizePanel";
            this.SizePanel.Size = new System.Drawing.Size(314, 5);
            this.SizePanel.TabIndex = 2;
            this.SizePanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.SizePanelMouseDown);
            this.SizePanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.SizePanelMouseMove);
            this.SizePanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.SizePanelMouseUp);
            // 
            // TopPanel
            // 
            this.TopPanel.BackColor = System.Drawing.Color.LightGray;
            this.TopPanel.Controls.Add(this.PinCheckbox);
            this.TopPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.TopPanel.Location = new System.Drawing.Point(0, 0);
            this.TopPanel.Name = "TopPanel";
            this.TopPanel.Size = new System.Drawing.Size(314, 23);
            this.TopPanel.TabIndex = 3;
            this.TopPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TopPanelMouseDown);
            this.TopPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.TopPanelMouseMove);
            this.TopPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TopPanelMouseUp);
            // 
            // PinCheckbox
            // 
            this.PinCheckbox.AutoSize = true;
            this.PinCheckbox.Dock = System.Windows.Forms.DockStyle.Left;
            this.PinCheckbox.Location = new System.Drawing.Point(0, 0);
            this.PinCheckbox.Name = "PinCheckbox";
            this.PinCheckbox.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.PinCheckbox.Size = new System.Drawing.Size(18, 23);
            this.PinCheckbox.TabIndex = 0;
            this.PinCheckbox.UseVisualStyleBackColor = true;
            this.PinCheckbox.CheckedChanged += new System.EventHandler(this.PinCheckbox_CheckedChanged);
            // 
            // ReferenceForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(314, 103);
            this.Controls.Add(this.ResultBox);
            this.Controls.Add(this.TopPanel);
            this.Controls.Add(this.SizePanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ReferenceForm";
            this.TopMost = true;
            this.TopPanel.ResumeLayout(false);
            this.TopPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ListBox ResultBox;
        private System.Windows.Forms.Panel SizePanel;
        private System.Windows.Forms.Panel TopPanel;
        private System.Windows.Forms.CheckBox PinCheckbox;
    }
}
