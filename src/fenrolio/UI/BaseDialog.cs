using System.Windows.Forms;

namespace VL
{
    /// <summary>
    /// The frame of the editor's small dialogs (FileTypeAssociationDialog derives from it and puts its labels above):
    /// a fixed dialog with OK and Cancel at the bottom.
    /// </summary>
    internal class BaseDialog : Form
    {
        public BaseDialog()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
