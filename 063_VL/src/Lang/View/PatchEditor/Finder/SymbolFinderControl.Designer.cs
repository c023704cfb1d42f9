namespace VL.Lang.View.PatchEditor.Finder
{
    partial class SymbolFinderControl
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
            this.components = new System.ComponentModel.Container();
            this.ResultBox = new System.Windows.Forms.ListBox();
            this.SizePanel = new System.Windows.Forms.Panel();
            this.TopPanel = new System.Windows.Forms.Panel();
            this.SearchField = new System.Windows.Forms.TextBox();
            this.Timer = new System.Windows.Forms.Timer(this.components);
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
            this.ResultBox.Location = new System.Drawing.Point(0, 35);
            this.ResultBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.ResultBox.Name = "ResultBox";
            this.ResultBox.Size = new System.Drawing.Size(495, 57);
            this.ResultBox.TabIndex = 1;
            this.ResultBox.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ResultBox_MouseClick);
            this.ResultBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.ResultBox_DrawItem);
            // 
            // SizePanel
            // 
            this.SizePanel.BackColor = System.Drawing.Color.DimGray;
            this.SizePanel.Cursor = System.Windows.Forms.Cursors.SizeNESW;
            this.SizePanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.SizePanel.Location = new System.Drawing.Point(0, 92);
            this.SizePanel.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.SizePanel.Name = "SizePanel";
            this.SizePanel.Size = new System.Drawing.Size(495, 8);
            this.SizePanel.TabIndex = 2;
            this.SizePanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.SizePanelMouseDown);
            this.SizePanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.SizePanelMouseMove);
            this.SizePanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.SizePanelMouseUp);
            // 
            // TopPanel
            // 
            this.TopPanel.BackColor = System.Drawing.Color.LightGray;
            this.TopPanel.Controls.Add(this.SearchField);
            this.TopPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.TopPanel.Location = new System.Drawing.Point(0, 0);
            this.TopPanel.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.TopPanel.Name = "TopPanel";
            this.TopPanel.Padding = new System.Windows.Forms.Padding(8, 8, 8, 8);
            this.TopPanel.Size = new System.Drawing.Size(495, 35);
            this.TopPanel.TabIndex = 3;
            // 
            // SearchField
            // 
            this.SearchField.BackColor = System.Drawing.Color.LightGray;
            this.SearchField.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.SearchField.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SearchField.Location = new System.Drawing.Point(8, 8);
            this.SearchField.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.SearchField.Name = "SearchField";
            this.SearchField.Size = new System.Drawing.Size(479, 19);
            this.SearchField.TabIndex = 0;
            this.SearchField.TextChanged += new System.EventHandler(this.SearchField_TextChanged);
            this.SearchField.VisibleChanged += new System.EventHandler(this.SearchField_VisibleChanged);
            this.SearchField.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SearchField_KeyDown);
            // 
            // Timer
            // 
            this.Timer.Interval = 500;
            this.Timer.Tick += new System.EventHandler(this.Timer_Tick);
            // 
            // SymbolFinderControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ResultBox);
            this.Controls.Add(this.TopPanel);
            this.Controls.Add(this.SizePanel);
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "SymbolFinderControl";
            this.Size = new System.Drawing.Size(495, 100);
            this.TopPanel.ResumeLayout(false);
            this.TopPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ListBox ResultBox;
        private System.Windows.Forms.Panel SizePanel;
        private System.Windows.Forms.Panel TopPanel;
        private System.Windows.Forms.TextBox SearchField;
        private System.Windows.Forms.Timer Timer;
    }
}
