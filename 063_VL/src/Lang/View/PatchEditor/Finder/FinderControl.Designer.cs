namespace VL.Lang.View.PatchEditor.Finder
{
    partial class FinderControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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

        #endregion
        private System.Windows.Forms.Panel SizePanel;
        private System.Windows.Forms.Panel TopPanel;
        private System.Windows.Forms.TextBox SearchField;
        private System.Windows.Forms.Timer Timer;
        private System.Windows.Forms.Label CountLabel;
    }
}
