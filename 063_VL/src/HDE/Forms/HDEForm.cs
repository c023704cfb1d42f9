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

        readonly WindowContext windowContext;

        public HDEForm(WindowContext windowContext, PlacementHint placementHint = null)
            : this()
        {
            this.windowContext = windowContext;
            PlacementHint = placementHint;
            if (placementHint != null)
                ShowHint = placementHint.ShowHint;
        }

        public PlacementHint PlacementHint { get; }

        /// <summary>
        /// The dock layout stores each window as its description, which WindowManager.LoadFromStream reads back
        /// (the description's Id makes the string differ for every window, as docking needs).
        /// </summary>
        protected override string GetPersistString() => windowContext is null
            ? base.GetPersistString()
            : VL.Core.Serialization.Serialize(VL.Core.NodeContext.CurrentRoot, windowContext.WindowDescription, lazyParse: false)?.ToString();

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
