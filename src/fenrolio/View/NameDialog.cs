using System.Drawing;
using System.Windows.Forms;

namespace VL.Lang.View
{
    /// <summary>
    /// Asks for a name (MenuFactory: the name of a new operation). Opens at Position (screen coordinates);
    /// Enter accepts (DialogResult.OK), Escape cancels; EnteredText holds the text typed.
    /// </summary>
    sealed class NameDialog : Form
    {
        readonly TextBox textBox = new TextBox { Dock = DockStyle.Fill };

        public NameDialog()
        {
            Text = "Name";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            ClientSize = new Size(200, textBox.PreferredHeight);
            KeyPreview = true;
            KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter)
                    DialogResult = DialogResult.OK;
                else if (e.KeyCode == Keys.Escape)
                    DialogResult = DialogResult.Cancel;
            };
            Controls.Add(textBox);
        }

        public Point Position
        {
            get => Location;
            set => Location = value;
        }

        public string EnteredText => textBox.Text;
    }
}
