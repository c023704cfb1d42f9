/*
 * Fills an explorer tree with the solution's documents, either every document or only the open
 * ones, and lazily adds a nested tree of each document's canvases below them. Both entry points
 * attach the same per-document hooks. Double-clicking a document opens its root canvas in the
 * patch editor. Expanding a document looks it up again by identity and walks its canvases through
 * General.TraverseCompounds. Each canvas node gets its own double-click handler and an icon chosen
 * from the kind of its parent definition.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using VL.ExplorerTree.ViewModel;
using VL.HDE.PatchEditor;
using VL.Model;

namespace VL.HDE
{
    public static class Canvases
    {
        public static void Filter(Solution solution, ExplorerTreeViewModel tree, EditorControl patchEditor)
        {
            Action<Model.Document, TreeNodeViewModel> loadChildrenAction = new Action<Model.Document, TreeNodeViewModel>((d, n) =>
            {
                n.OnDoubleClick = () =>
                {
                    patchEditor.OpenCanvas(d.Canvas, true, null, true);
                };

                // Children are built only when the node asks for them, and only the identity is
                // passed on, so LoadCanvases resolves the document against solution.Documents at
                // that moment.
                n.LoadChildrenAction = (childrenCollection) =>
                {
                    LoadCanvases(childrenCollection, solution, d.Identity, patchEditor);
                };
            });
            General.LoadDocuments(solution, tree, loadChildrenAction);
        }

        public static void FilterOnlyOpenDocuments(Solution solution, ExplorerTreeViewModel tree, EditorControl patchEditor)
        {
            Action<Model.Document, TreeNodeViewModel> loadChildrenAction = new Action<Model.Document, TreeNodeViewModel>((d, n) =>
            {
                n.OnDoubleClick = () =>
                {
                    patchEditor.OpenCanvas(d.Canvas, true, null, true);
                };

                n.LoadChildrenAction = (childrenCollection) =>
                {
                    LoadCanvases(childrenCollection, solution, d.Identity, patchEditor);
                };
            });
            // The hooks are the same as in Filter; only the set of root documents differs, chosen
            // by General.LoadOpenDocuments with the editor's help.
            General.LoadOpenDocuments(solution, patchEditor, tree, loadChildrenAction);
        }

        static void LoadCanvases(ObservableCollection<TreeNodeViewModel> children, Solution solution, DocumentId docId, EditorControl patchEditor)
        {
            var doc = solution.Documents.Where(d => d.Identity == docId).FirstOrDefault();

            // If no document has this identity, nothing is added and the expanded node stays
            // empty.
            if (doc != null)
            {
                // The filter accepts every canvas, so no nested canvas is skipped.
                Func<Model.Canvas, bool> selectChildren = (c) => true;
                Func<Model.Canvas, string> getModelName = General.GetModelName;
                Action<Model.Canvas, TreeNodeViewModel, EditorControl> configureNode = ConfigureCanvasNode;

                General.TraverseCompounds<Model.Canvas>(children, doc.Canvas, selectChildren, getModelName, patchEditor, configureNode, true, null);
            }
        }

        static void ConfigureCanvasNode(Canvas canvas, TreeNodeViewModel newNode, EditorControl patchEditor)
        {
            newNode.OnDoubleClick = () =>
            {
                patchEditor.OpenCanvas(canvas, true, null, true);
            };

            // A canvas with a parent definition takes its icon from that definition's kind.
            // Interface, Forward and unlisted kinds keep Default.png, so a Record definition gives
            // Record.png. A canvas without a definition that sits inside another canvas gets
            // Canvas.png; any other canvas keeps Default.png.
            var cElement = canvas.ParentDefinition;
            string iconFileName = "Default.png";

            if (cElement != null)
                switch (cElement.Kind)
                {
                    case ElementKind.Interface:
                        iconFileName = "Default.png";
                        break;
                    case ElementKind.Operation:
                        iconFileName = "Operation.png";
                        break;
                    case ElementKind.Patch:
                        iconFileName = "Patch.png";
                        break;
                    case ElementKind.Forward:
                        iconFileName = "Default.png";
                        break;
                    case ElementKind.Class:
                        iconFileName = "Class.png";
                        break;
                    case ElementKind.Record:
                        iconFileName = "Record.png";
                        break;
                }
            else if (canvas.Parent is Model.Canvas)
                iconFileName = "Canvas.png";

            newNode.SetIconFileName(iconFileName);
        }
    }
}
