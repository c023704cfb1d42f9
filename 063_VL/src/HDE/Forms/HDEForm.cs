using System.Windows.Forms;
using VL.UI.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace VL.HDE.Forms
{
    // The current editor docks its tool windows: an HDEForm is a dock content the window manager creates for a
    // window context; the placement hint says where it floats and which dock state it starts in.
    public partial class HDEForm : DockContent, IWindow
    {
        public HDEForm()
        {
            InitializeComponent();
        }

        public HDEForm(WindowContext windowContext, PlacementHint placementHint = null)
            : this()
        {
            PlacementHint = placementHint;
            if (placementHint != null)
                ShowHint = placementHint.ShowHint;
        }

        public PlacementHint PlacementHint { get; }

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
