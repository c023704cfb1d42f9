namespace VL.Lang.View.PatchEditor.Finder
{
    partial class ReferenceForm
    {
        /// <summary>
        /// Designer container of the form.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Releases the resources in use.
        /// </summary>
        /// <param name="disposing">True if managed resources should be released; otherwise false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer layout

        private void InitializeComponent()
        {
            ResultBox = new System.Windows.Forms.ListBox();
            SizePanel = new System.Windows.Forms.Panel();
            TopPanel = new System.Windows.Forms.Panel();
            PinCheckbox = new System.Windows.Forms.CheckBox();
            TopPanel.SuspendLayout();
            SuspendLayout();
            // 
            // ResultBox
            // 
            ResultBox.BackColor = System.Drawing.Color.LightGray;
            ResultBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            ResultBox.Dock = System.Windows.Forms.DockStyle.Fill;
            ResultBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            ResultBox.FormattingEnabled = true;
            ResultBox.IntegralHeight = false;
            ResultBox.ItemHeight = 20;
            ResultBox.Location = new System.Drawing.Point(0, 23);
            ResultBox.Name = "ResultBox";
            ResultBox.Size = new System.Drawing.Size(314, 75);
            ResultBox.TabIndex = 1;
            ResultBox.MouseClick += ResultBox_MouseClick;
            ResultBox.DrawItem += ResultBox_DrawItem;
            // 
            // SizePanel
            // 
            SizePanel.BackColor = System.Drawing.Color.DimGray;
            SizePanel.Cursor = System.Windows.Forms.Cursors.SizeNWSE;
            SizePanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            SizePanel.Location = new System.Drawing.Point(0, 98);
            SizePanel.Name = "SizePanel";
            SizePanel.Size = new System.Drawing.Size(314, 5);
            SizePanel.TabIndex = 2;
            SizePanel.MouseDown += SizePanelMouseDown;
            SizePanel.MouseMove += SizePanelMouseMove;
            SizePanel.MouseUp += SizePanelMouseUp;
            // 
            // TopPanel
            // 
            TopPanel.BackColor = System.Drawing.Color.LightGray;
            TopPanel.Controls.Add(PinCheckbox);
            TopPanel.Dock = System.Windows.Forms.DockStyle.Top;
            TopPanel.Location = new System.Drawing.Point(0, 0);
            TopPanel.Name = "TopPanel";
            TopPanel.Size = new System.Drawing.Size(314, 23);
            TopPanel.TabIndex = 3;
            TopPanel.MouseDown += TopPanelMouseDown;
            TopPanel.MouseMove += TopPanelMouseMove;
            TopPanel.MouseUp += TopPanelMouseUp;
            // 
            // PinCheckbox
            // 
            PinCheckbox.AutoSize = true;
            PinCheckbox.Dock = System.Windows.Forms.DockStyle.Left;
            PinCheckbox.Location = new System.Drawing.Point(0, 0);
            PinCheckbox.Name = "PinCheckbox";
            PinCheckbox.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            PinCheckbox.Size = new System.Drawing.Size(18, 23);
            PinCheckbox.TabIndex = 0;
            PinCheckbox.UseVisualStyleBackColor = true;
            PinCheckbox.CheckedChanged += PinCheckbox_CheckedChanged;
            // 
            // ReferenceForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(314, 103);
            Controls.Add(ResultBox);
            Controls.Add(TopPanel);
            Controls.Add(SizePanel);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            Name = "ReferenceForm";
            TopMost = true;
            TopPanel.ResumeLayout(false);
            TopPanel.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.ListBox ResultBox;
        private System.Windows.Forms.Panel SizePanel;
        private System.Windows.Forms.Panel TopPanel;
        private System.Windows.Forms.CheckBox PinCheckbox;
    }
}
