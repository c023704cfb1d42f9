using System.Windows.Forms;

namespace VL.HDE.Forms
{
    public partial class HDEForm : Form
    {
        public HDEForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Ctrl+W closes any HDEForm, which fires FormClosed and so lets the manager drop its
        /// reference.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == (Keys.W | Keys.Control))
            {
                Close();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
