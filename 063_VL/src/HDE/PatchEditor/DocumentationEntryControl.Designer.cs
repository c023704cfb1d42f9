namespace VL.HDE.PatchEditor
{
    partial class DocumentationEntryControl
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
            this.Label = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.ResetToXMLDocButton = new System.Windows.Forms.Button();
            this.ResetToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.TextBox = new TextBoxAC();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // Label
            // 
            this.Label.AutoSize = true;
            this.Label.Dock = System.Windows.Forms.DockStyle.Top;
            this.Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Label.Location = new System.Drawing.Point(0, 0);
            this.Label.Name = "Label";
            this.Label.Padding = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.Label.Size = new System.Drawing.Size(27, 18);
            this.Label.TabIndex = 2;
            this.Label.Text = "Label";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.TextBox);
            this.panel1.Controls.Add(this.ResetToXMLDocButton);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 18);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(581, 20);
            this.panel1.TabIndex = 5;
            // 
            // ResetToXMLDocButton
            // 
            this.ResetToXMLDocButton.Dock = System.Windows.Forms.DockStyle.Right;
            this.ResetToXMLDocButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.ResetToXMLDocButton.Location = new System.Drawing.Point(533, 0);
            this.ResetToXMLDocButton.Name = "ResetToXMLDocButton";
            this.ResetToXMLDocButton.Size = new System.Drawing.Size(48, 20);
            this.ResetToXMLDocButton.TabIndex = 5;
            this.ResetToXMLDocButton.Text = "Reset";
            this.ResetToXMLDocButton.UseVisualStyleBackColor = true;
            this.ResetToXMLDocButton.Click += new System.EventHandler(this.ResetToXMLDocButton_Click);
            // 
            // ResetToolTip
            // 
            this.ResetToolTip.AutoPopDelay = 10000;
            this.ResetToolTip.InitialDelay = 500;
            this.ResetToolTip.ReshowDelay = 100;
            // 
            // TextBox
            // 
            this.TextBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.TextBox.Location = new System.Drawing.Point(0, 0);
            this.TextBox.Name = "TextBox";
            this.TextBox.Size = new System.Drawing.Size(533, 20);
            this.TextBox.TabIndex = 4;
            this.TextBox.TextChanged += new System.EventHandler(this.TextBox_TextChanged);
            this.TextBox.Enter += new System.EventHandler(this.Text_Enter);
            this.TextBox.Leave += new System.EventHandler(this.Text_Leave);
            this.TextBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TextBox_MouseUp);
            // 
            // DocumentationEntryControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.Label);
            this.Name = "DocumentationEntryControl";
            this.Size = new System.Drawing.Size(581, 41);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label Label;
        private System.Windows.Forms.Panel panel1;
        private TextBoxAC TextBox;
        private System.Windows.Forms.Button ResetToXMLDocButton;
        private System.Windows.Forms.ToolTip ResetToolTip;
    }
}
