namespace VL.HDE.Forms
{
    partial class DocumentationForm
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
            FSession.SolutionUpdated -= InspectBySolutionUpdate;
            ActiveCanvasView = null;
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.MainPanel = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.CodeElementPulldown = new System.Windows.Forms.ComboBox();
            this.CanvasPulldown = new System.Windows.Forms.ComboBox();
            this.DocumentPulldown = new System.Windows.Forms.ComboBox();
            this.AttachCheckBox = new System.Windows.Forms.CheckBox();
            this.panel1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainPanel
            // 
            this.MainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainPanel.Location = new System.Drawing.Point(0, 27);
            this.MainPanel.Name = "MainPanel";
            this.MainPanel.Size = new System.Drawing.Size(494, 423);
            this.MainPanel.TabIndex = 2;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.tableLayoutPanel1);
            this.panel1.Controls.Add(this.AttachCheckBox);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(494, 27);
            this.panel1.TabIndex = 3;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.Controls.Add(this.CodeElementPulldown, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.CanvasPulldown, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.DocumentPulldown, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(434, 27);
            this.tableLayoutPanel1.TabIndex = 2;
            // 
            // CodeElementPulldown
            // 
            this.CodeElementPulldown.Dock = System.Windows.Forms.DockStyle.Top;
            this.CodeElementPulldown.FormattingEnabled = true;
            this.CodeElementPulldown.Location = new System.Drawing.Point(291, 3);
            this.CodeElementPulldown.Name = "CodeElementPulldown";
            this.CodeElementPulldown.Size = new System.Drawing.Size(140, 21);
            this.CodeElementPulldown.TabIndex = 2;
            this.CodeElementPulldown.SelectedValueChanged += new System.EventHandler(this.InspectByPulldownChange);
            // 
            // CanvasPulldown
            // 
            this.CanvasPulldown.Dock = System.Windows.Forms.DockStyle.Top;
            this.CanvasPulldown.FormattingEnabled = true;
            this.CanvasPulldown.Location = new System.Drawing.Point(147, 3);
            this.CanvasPulldown.Name = "CanvasPulldown";
            this.CanvasPulldown.Size = new System.Drawing.Size(138, 21);
            this.CanvasPulldown.TabIndex = 1;
            this.CanvasPulldown.SelectedValueChanged += new System.EventHandler(this.InspectByPulldownChange);
            // 
            // DocumentPulldown
            // 
            this.DocumentPulldown.Dock = System.Windows.Forms.DockStyle.Top;
            this.DocumentPulldown.FormattingEnabled = true;
            this.DocumentPulldown.Location = new System.Drawing.Point(3, 3);
            this.DocumentPulldown.Name = "DocumentPulldown";
            this.DocumentPulldown.Size = new System.Drawing.Size(138, 21);
            this.DocumentPulldown.TabIndex = 0;
            this.DocumentPulldown.SelectedValueChanged += new System.EventHandler(this.InspectByPulldownChange);
            // 
            // AttachCheckBox
            // 
            this.AttachCheckBox.AutoSize = true;
            this.AttachCheckBox.Dock = System.Windows.Forms.DockStyle.Right;
            this.AttachCheckBox.Location = new System.Drawing.Point(434, 0);
            this.AttachCheckBox.Name = "AttachCheckBox";
            this.AttachCheckBox.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.AttachCheckBox.Size = new System.Drawing.Size(60, 27);
            this.AttachCheckBox.TabIndex = 3;
            this.AttachCheckBox.Text = "Attach";
            this.AttachCheckBox.UseVisualStyleBackColor = true;
            // 
            // DocumentationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(494, 450);
            this.Controls.Add(this.MainPanel);
            this.Controls.Add(this.panel1);
            this.Name = "DocumentationForm";
            this.Text = "Documentation";
            this.Deactivate += new System.EventHandler(this.DocumentationForm_Deactivate);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DocumentationForm_FormClosing);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel MainPanel;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.ComboBox CodeElementPulldown;
        private System.Windows.Forms.ComboBox CanvasPulldown;
        private System.Windows.Forms.ComboBox DocumentPulldown;
        private System.Windows.Forms.CheckBox AttachCheckBox;
    }
}
