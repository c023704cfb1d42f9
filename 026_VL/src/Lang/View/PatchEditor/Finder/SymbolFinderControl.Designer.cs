namespace VL.Lang.View.PatchEditor.Finder
{
    partial class SymbolFinderControl
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing == true)
            {
                this.components?.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            ResultBox = new System.Windows.Forms.ListBox();
            SizePanel = new System.Windows.Forms.Panel();
            TopPanel = new System.Windows.Forms.Panel();
            SearchField = new System.Windows.Forms.TextBox();
            Timer = new System.Windows.Forms.Timer(components);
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
            ResultBox.Location = new System.Drawing.Point(0, 35);
            ResultBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            ResultBox.Name = "ResultBox";
            ResultBox.Size = new System.Drawing.Size(495, 57);
            ResultBox.TabIndex = 1;
            ResultBox.MouseClick += ResultBox_MouseClick;
            ResultBox.DrawItem += ResultBox_DrawItem;
            // 
            // SizePanel
            // 
            SizePanel.BackColor = System.Drawing.Color.DimGray;
            SizePanel.Cursor = System.Windows.Forms.Cursors.SizeNESW;
            SizePanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            SizePanel.Location = new System.Drawing.Point(0, 92);
            SizePanel.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            SizePanel.Name = "SizePanel";
            SizePanel.Size = new System.Drawing.Size(495, 8);
            SizePanel.TabIndex = 2;
            SizePanel.MouseDown += SizePanelMouseDown;
            SizePanel.MouseMove += SizePanelMouseMove;
            SizePanel.MouseUp += SizePanelMouseUp;
            // 
            // TopPanel
            // 
            TopPanel.BackColor = System.Drawing.Color.LightGray;
            TopPanel.Controls.Add(SearchField);
            TopPanel.Dock = System.Windows.Forms.DockStyle.Top;
            TopPanel.Location = new System.Drawing.Point(0, 0);
            TopPanel.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            TopPanel.Name = "TopPanel";
            TopPanel.Padding = new System.Windows.Forms.Padding(8);
            TopPanel.Size = new System.Drawing.Size(495, 35);
            TopPanel.TabIndex = 3;
            // 
            // SearchField
            // 
            SearchField.BackColor = System.Drawing.Color.LightGray;
            SearchField.BorderStyle = System.Windows.Forms.BorderStyle.None;
            SearchField.Dock = System.Windows.Forms.DockStyle.Fill;
            SearchField.Location = new System.Drawing.Point(8, 8);
            SearchField.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            SearchField.Name = "SearchField";
            SearchField.Size = new System.Drawing.Size(479, 19);
            SearchField.TabIndex = 0;
            SearchField.TextChanged += SearchField_TextChanged;
            SearchField.VisibleChanged += SearchField_VisibleChanged;
            SearchField.KeyDown += SearchField_KeyDown;
            // 
            // Timer
            // 
            Timer.Interval = 500;
            Timer.Tick += Timer_Tick;
            // 
            // SymbolFinderControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(ResultBox);
            Controls.Add(TopPanel);
            Controls.Add(SizePanel);
            Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            Name = "SymbolFinderControl";
            Size = new System.Drawing.Size(495, 100);
            TopPanel.ResumeLayout(false);
            TopPanel.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.ListBox ResultBox;
        private System.Windows.Forms.Panel SizePanel;
        private System.Windows.Forms.Panel TopPanel;
        private System.Windows.Forms.TextBox SearchField;
        private System.Windows.Forms.Timer Timer;
    }
}
