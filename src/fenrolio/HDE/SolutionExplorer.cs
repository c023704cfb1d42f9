using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using VL.ExplorerTree;
using VL.ExplorerTree.ViewModel;
using VL.HDE.Forms;
using VL.HDE.PatchEditor;
using VL.Model;

namespace VL.HDE
{
    /// <summary>
    /// The solution explorer: 013's WPF ExplorerTree in a dock window, its levels filled by Definitions (documents,
    /// their definitions and canvases) or, for the .NET dependencies, by Imports (the selected document's assemblies).
    /// </summary>
    class SolutionExplorer : HDEForm
    {
        readonly EditorControl patchEditor;
        readonly bool openImports;
        readonly ExplorerTreeControl tree;

        public SolutionExplorer(WindowContext windowContext, EditorControl patchEditor, bool openImports)
            : base(windowContext, null)
        {
            this.patchEditor = patchEditor;
            this.openImports = openImports;
            Text = openImports ? "Solution Explorer .NET Dependencies" : "Solution Explorer";

            tree = new ExplorerTreeControl();
            if (openImports)
                tree.ViewModel.PrepareDragData = Imports.PrepareDragData;
            else
                tree.ViewModel.PrepareDragData = Definitions.PrepareDragData;
            Controls.Add(new ElementHost { Dock = DockStyle.Fill, Child = tree });
        }

        public void BuildSolutionView(Solution solution)
        {
            if (openImports)
                Imports.Filter(solution, tree.ViewModel, patchEditor);
            else
                Definitions.Filter(solution, tree.ViewModel, patchEditor);
        }

        /// <summary>
        /// Expands the tree from the document down to the canvas selected in the editor and selects its node.
        /// </summary>
        public void NavigateToSelectedCanvas()
        {
            var canvas = patchEditor.SelectedCanvas;
            if (canvas == null || openImports)
                return;

            var path = canvas.Ancestors.Cast<IElement>().Append(canvas).ToList();
            var children = tree.ViewModel.Children;
            TreeNodeViewModel node = null;
            foreach (var element in path)
            {
                var next = children.FirstOrDefault(n => n.Tag is IElement e && Comparers.ByIdentity.Equals(e, element));
                if (next == null)
                    continue;
                node = next;
                node.ExpandSynchronous();
                children = node.Children;
            }

            if (node != null)
                tree.FocusAndSelectNode(node);
        }
    }
}
