/*
 * A dialog that asks whether .vl files should be associated with the executable at the given path.
 * The constructor builds the designer controls first, then fits the path into the filename label,
 * shortening it with ellipses at the start, at the end and by path segments.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace VL
{
    internal class FileTypeAssociationDialog : BaseDialog
    {
        private IContainer components = null;
        private Label label1;
        private Label FFilenameLabel;

        public FileTypeAssociationDialog(string exePath)
        {
            InitializeComponent();

            // Must follow InitializeComponent, because the label's width and font decide how much
            // of the path fits.
            this.FFilenameLabel.Text = Ellipsis.Compact(exePath, this.FFilenameLabel.Width, this.FFilenameLabel.Font, EllipsisFormat.End | EllipsisFormat.Start | EllipsisFormat.Path);
        }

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
            this.label1 = new System.Windows.Forms.Label();
            this.FFilenameLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(12, 46);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(332, 17);
            this.label1.TabIndex = 3;
            this.label1.Text = "Do you want to associate .vl files with this instance?";
            // 
            // FFilenameLabel
            // 
            this.FFilenameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FFilenameLabel.Location = new System.Drawing.Point(12, 20);
            this.FFilenameLabel.Name = "FFilenameLabel";
            this.FFilenameLabel.Size = new System.Drawing.Size(332, 23);
            this.FFilenameLabel.TabIndex = 4;
            this.FFilenameLabel.Text = "filename";
            // 
            // FileTypeAssociationDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(358, 104);
            this.Controls.Add(this.FFilenameLabel);
            this.Controls.Add(this.label1);
            this.Name = "FileTypeAssociationDialog";
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.FFilenameLabel, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
