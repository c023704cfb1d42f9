namespace VL.GraphicalEditor.CG
{
    partial class GraphEditor
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ToolTip FToolTip;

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
            this.FToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // FToolTip
            // 
            this.FToolTip.BackColor = System.Drawing.Color.FromArgb(50, 60, 60, 60);
            this.FToolTip.ForeColor = System.Drawing.Color.AliceBlue;
            this.FToolTip.UseAnimation = false;
            this.FToolTip.UseFading = false;
            // 
            // GraphEditor
            // 
            this.Name = "GraphEditor";
            this.Size = new System.Drawing.Size(721, 336);
            this.ParentChanged += new System.EventHandler(this.GraphEditor_ParentChanged);
            this.ResumeLayout(false);
        }
    }
}
