/*
 * Each time the selected canvas changes, the tree is rebuilt in full: the canvas becomes the root
 * and every Compound adds its children recursively. Each node keeps its element in Tag. The form
 * subscribes to the editor control's event for as long as it lives and unsubscribes when disposed.
 */
using System.Windows.Forms;
using VL.HDE;
using VL.HDE.Forms;
using VL.HDE.PatchEditor;
using VL.Model;

namespace VL.UI.Forms
{
    /// <summary>
    /// The model debug window: the element tree of the canvas selected in the editor (each element's debug name and
    /// identity), rebuilt when another canvas gets selected.
    /// </summary>
    class ModelDebugForm : HDEForm
    {
        readonly EditorControl editorControl;
        readonly TreeView tree;

        public ModelDebugForm(WindowContext windowContext, EditorControl editorControl)
            : base(windowContext, null)
        {
            this.editorControl = editorControl;
            Text = "Model Debug";
            tree = new TreeView { Dock = DockStyle.Fill, BorderStyle = BorderStyle.None };
            Controls.Add(tree);

            // Subscribing and then showing the current canvas fills the tree at once instead of
            // waiting for the first change.
            editorControl.SelectedCanvasChanged += EditorControl_SelectedCanvasChanged;
            ShowCanvas(editorControl.SelectedCanvas);
        }

        /// <summary>
        /// When no canvas view is selected, null is passed on and the tree stays empty.
        /// </summary>
        void EditorControl_SelectedCanvasChanged(object sender, SelectedCanvasChangedEventArgs e) => ShowCanvas(e.SelectedCanvasView?.Canvas);

        void ShowCanvas(Canvas canvas)
        {
            // Clearing and refilling happen between BeginUpdate and EndUpdate, so the tree
            // repaints once.
            tree.BeginUpdate();
            tree.Nodes.Clear();
            if (canvas != null)
            {
                var root = CreateNode(canvas);
                tree.Nodes.Add(root);
                // Only the root is expanded; deeper levels start collapsed.
                root.Expand();
            }
            tree.EndUpdate();
        }

        /// <summary>
        /// Elements that are not Compound become leaves, so the depth follows the nesting of
        /// compounds.
        /// </summary>
        static TreeNode CreateNode(Element element)
        {
            var node = new TreeNode(element.DebugInfo) { Tag = element };
            if (element is Compound compound)
                foreach (var child in compound.Children)
                    node.Nodes.Add(CreateNode(child));
            return node;
        }

        protected override void Dispose(bool disposing)
        {
            // The event holds a reference to this form; without removing the handler, a disposed
            // form would keep being rebuilt.
            if (disposing)
                editorControl.SelectedCanvasChanged -= EditorControl_SelectedCanvasChanged;
            base.Dispose(disposing);
        }
    }
}
