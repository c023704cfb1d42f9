/*
 * Populates an explorer tree with solution documents and, when asked, the canvases nested inside
 * each one. Filter and FilterOnlyOpenDocuments differ only in which General loader picks the
 * documents. Both give every document node a double-click that opens its root canvas, plus a child
 * loader that runs later. When a node is expanded, LoadCanvases finds the document again by
 * identity and walks its canvases through General.TraverseCompounds. That walk calls
 * ConfigureCanvasNode for each new node to attach a double-click handler and an icon.
 */
using System.Linq;
using VL.ExplorerTree.ViewModel;
using VL.HDE.PatchEditor;
using VL.Model;

namespace VL.HDE
{
    static class Canvases
    {
        public static void Filter(Solution solution, ExplorerTreeViewModel tree, EditorControl patchEditor)
        {
            // The callback receives each loaded document and its tree node; d is captured so both
            // handlers below act on that document.
            General.LoadDocuments(solution, tree, (d, n) =>
            {
                n.OnDoubleClick = () =>
                {
                    patchEditor.OpenCanvas(d.Canvas);
                };

                // Children are not built here: the action runs only when the tree asks for this
                // node's children, so each document is walked only on demand.
                n.LoadChildrenAction = childrenCollection =>
                {
                    LoadCanvases(childrenCollection, solution, d.Identity, patchEditor);
                };
            });
        }

        public static void FilterOnlyOpenDocuments(Solution solution, ExplorerTreeViewModel tree, EditorControl patchEditor)
        {
            // Same wiring as Filter, but the document set comes from LoadOpenDocuments, which also
            // takes the patch editor.
            General.LoadOpenDocuments(solution, patchEditor, tree, (d, n) =>
            {
                n.OnDoubleClick = () =>
                {
                    patchEditor.OpenCanvas(d.Canvas);
                };

                n.LoadChildrenAction = childrenCollection =>
                {
                    LoadCanvases(childrenCollection, solution, d.Identity, patchEditor);
                };
            });
        }

        private static void LoadCanvases(System.Collections.ObjectModel.ObservableCollection<TreeNodeViewModel> children, Solution solution, DocumentId docId, EditorControl patchEditor)
        {
            // Only the identity was captured, so the document is looked up again at expansion
            // time; if no document in the solution has that identity, the children collection is
            // left untouched.
            var doc = solution.Documents.Where(d => d.Identity == docId).FirstOrDefault();
            if (doc != null)
            {
                // The predicate accepts every compound, names come from General.GetModelName, and
                // local variables are included in the walk.
                General.TraverseCompounds(
                    children,
                    doc.Canvas, 
                    c => true,
                    General.GetModelName, 
                    patchEditor, 
                    ConfigureCanvasNode, 
                    includeLocalVariables: true);
            }
        }

        private static void ConfigureCanvasNode(Canvas canvas, TreeNodeViewModel newNode, EditorControl patchEditor)
        {
            newNode.OnDoubleClick = () =>
            {
                patchEditor.OpenCanvas(canvas);
            };

            // The icon follows the kind of the canvas's parent definition. A canvas with no
            // definition but nested in another canvas gets Canvas.png, and anything else,
            // including kinds not listed in the switch, keeps Default.png.
            var def = canvas.ParentDefinition;
            var fileName = "Default.png";

            if (def != null)
            {
                switch (def.Kind)
                {
                    case ElementKind.Category:
                    case ElementKind.Region:
                        fileName = "Default.png";
                        break;
                    case ElementKind.Class:
                        fileName = "Class.png";
                        break;
                    case ElementKind.Record:
                        fileName = "Record.png";
                        break;
                    case ElementKind.Patch:
                        fileName = "Patch.png";
                        break;
                    case ElementKind.Node:
                        fileName = "Operation.png";
                        break;
                }
            }
            else if (canvas.Parent is Canvas)
            {
                fileName = "Canvas.png";
            }

            newNode.SetIconFileName(fileName);
        }
    }
}
