/*
 * Fills an explorer tree with document nodes and, on expansion, with the definitions, group
 * canvases, nested patches and dependency or usage entries inside each document. Both entry points
 * give General's level loader a per-document callback that sets the double-click action, a tooltip
 * and a children loader. That loader finds the document by identity and feeds
 * General.TraverseCompounds with the callbacks defined here: a filter for which model elements
 * become nodes, a label function, and a hook that adds the Dependencies, Uses and Used By entries.
 * ConfigureNode then sets icons, tooltips and double-click actions by element kind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls.DragNDrop;
using System.Collections.ObjectModel;
using VL.ExplorerTree.ViewModel;
using VL.Lang;
using VL.Lang.Symbols;
using VL.Model;
using System.IO;
using VL.HDE.PatchEditor;
using VL.Lang.Packages;
using VL.Lang.VisualTree;

namespace VL.HDE
{
    internal static class Definitions
    {
        #region Definitions
        /// <summary>
        /// Lists every document of the solution at the tree root; General.LoadLevel reuses nodes
        /// whose file name already exists, so calling this again refreshes the tree instead of
        /// rebuilding it.
        /// </summary>
        public static void Filter(Solution solution, ExplorerTreeViewModel tree, EditorControl patchEditor)
        {
            General.LoadDocuments(solution, tree, (d,n) =>
            {
                n.OnDoubleClick = () => patchEditor.OpenCanvas(d.Canvas);
                // The loader keeps only the document identity, so when the node is expanded it
                // looks the document up again in solution.Documents as they are at that moment.
                n.LoadChildrenAction = (childrenCollection) => LoadDocumentChildren(childrenCollection, solution, d.Identity, patchEditor);
                ApplyDocumentTooltip(d, n);
            });
        }
        #endregion

        #region OpenDocuments
        /// <summary>
        /// Same wiring as Filter, but the root items are only the documents that own a patch open
        /// in the editor.
        /// </summary>
        public static void FilterOnlyOpenDocuments(Solution solution, ExplorerTreeViewModel tree, EditorControl patchEditor)
        {
            General.LoadOpenDocuments(solution, patchEditor, tree, (d,n) =>
            {
                n.OnDoubleClick = () => patchEditor.OpenCanvas(d.Canvas);
                n.LoadChildrenAction = (childrenCollection) => LoadDocumentChildren(childrenCollection, solution, d.Identity, patchEditor);
                ApplyDocumentTooltip(d, n);
            });
        }
        #endregion

        /// <summary>
        /// The header is the file name; the content has two lines, the version and the directory
        /// that holds the file.
        /// </summary>
        private static void ApplyDocumentTooltip(Document d, TreeNodeViewModel n)
        {
            n.HasToolTip = true;
            n.ToolTipHeader = d.FileName;
            var sb = new StringBuilder();
            sb.AppendLine("Version: " + d.Version.ToString());
            sb.AppendLine("Location: " + Path.GetDirectoryName(d.FilePath));
            n.ToolTipContent = sb.ToString();
        }

        private static void LoadDocumentChildren(ObservableCollection<TreeNodeViewModel> children, Solution solution, DocumentId docId, EditorControl patchEditor)
        {
            // If no document with this identity exists anymore, nothing is loaded and the children
            // collection is left as it was.
            var document = solution.Documents.Where(d => d.Identity == docId).FirstOrDefault();

            if (document != null)
            {
                var compilation = document.Solution.Compilation;

                // The label is the node text and, in General.LoadLevel, the key for reusing
                // existing nodes. The marker entries get fixed labels and unknown types get an
                // empty string.
                Func<object, string> getText = (e) => e.TypeSwitch(
                        (VL.Model.Element elem) => General.GetModelName(elem),
                        (Dependencies dep) => "Dependencies",
                        (Uses u) => "Uses",
                        (UsedBy ub) => "Used By",
                        ""
                    );

                // Receives an element and its filtered, sorted compound children c. For documents,
                // nodes and patches the marker entries come before c. For the markers themselves,
                // the computed lists replace c and are sorted case-insensitively by label. Any
                // other type keeps c unchanged.
                Func<object, IEnumerable<object>, IEnumerable<object>> addChildren = (e, c) => e.TypeSwitch(
                        (VL.Model.Document d) => GetDependenciesChild(d).Concat(c),
                        (VL.Model.Node n) => GetUsesAndUsedBy(n).Concat(c),
                        (Dependencies dep) => GetDependencies(dep.Doc).OrderBy(getText, StringComparer.OrdinalIgnoreCase),
                        (VL.Model.Patch p) => GetUsesAndUsedBy(p).Concat(c),
                        (Uses u) => u.Node.GetUsedDefinitions().Select(i => (object)i).OrderBy(getText, StringComparer.OrdinalIgnoreCase),
                        (UsedBy ub) => ub.Node.GetUsedByDefinitions().Select(i => (object)i).OrderBy(getText, StringComparer.OrdinalIgnoreCase),
                        c
                    );

                // With sortByText set, compound children are ordered by label before addChildren
                // puts the marker entries in front of them.
                General.TraverseCompounds<object>(children, document, ElementCondition, getText, patchEditor, (e, tn, pe) => ConfigureNode(e, tn, pe, compilation), true, addChildren);
            }
        }

        #region PropertyPanel
        /// <summary>
        /// A document dependency whose referenced document is resolved is shown as that document,
        /// so it gets a document label and tooltip; otherwise the dependency object itself is
        /// shown.
        /// </summary>
        private static IEnumerable<object> GetDependencies(Document doc)
        {
            foreach (var d in doc.Dependencies)
            {
                yield return d.TypeSwitch(
                    (DocumentDependency docDep) => docDep.ReferencedDocument != null ? (object)docDep.ReferencedDocument : docDep,
                    (PlatformDependency platDep) => platDep,
                    (NugetDependency nuget) => nuget,
                     (object)d);
            }
        }
        #endregion

        #region PropertyPanel
        /// <summary>
        /// Yields the single Dependencies marker only when the document has at least one
        /// dependency, so an empty list never shows an expandable entry.
        /// </summary>
        private static IEnumerable<object> GetDependenciesChild(Document doc)
        {
            if (doc.Dependencies.Any())
            {
                yield return new Dependencies(doc);
            }
        }
        #endregion

        #region Uses & UsedBy
        /// <summary>
        /// Yields Uses first, then Used By, each only when its list is non-empty.
        /// </summary>
        private static IEnumerable<object> GetUsesAndUsedBy(VL.Model.Element node)
        {
            if (node.GetUsedDefinitions().Any())
            {
                yield return new Uses(node);
            }

            if (node.GetUsedByDefinitions().Any())
            {
                yield return new UsedBy(node);
            }
        }
        #endregion

        /// <summary>
        /// Decides which elements found while walking compounds become tree nodes. A compound that
        /// is rejected is still descended into by General.GetCompoundChildren, so its qualifying
        /// descendants appear one level up. A patch qualifies only when it sits inside a patch
        /// whose parent node is a definition.
        /// </summary>
        private static bool ElementCondition(object element)
        {
            return element.TypeSwitch(
                (VL.Model.Node n) => n.IsAnyDefinition && !n.IsProcessDefinition, // Only for Definitions and not for ProcessDefinition
                (VL.Model.Canvas c) => c.IsGroup, // Only for Group Canvases
                (VL.Model.Patch p) => p.Parent is VL.Model.Patch && ((VL.Model.Patch)p.Parent).ParentNode.IsAnyDefinition, // not for base Patch
                (Uses u) => true,
                (UsedBy ub) => true,
                false);
        }


        /// <summary>
        /// Node double-clicks open the node's canvas asynchronously through the editor session,
        /// while canvas double-clicks open the canvas directly.
        /// </summary>
        private static void ConfigureNode(object element, TreeNodeViewModel newNode, EditorControl patchEditor, PreCompilation compilation)
        {
            element.TypeSwitch(
                (VL.Model.Node n) =>
                {
                    newNode.OnDoubleClick = () => patchEditor.Session.RunAndForget(() => patchEditor.OpenCanvasOfNodeAsync(n));

                    string icon = "Default.png";

                    // Kinds not listed keep Default.png. Process and Region map to it explicitly.
                    switch (n.Kind)
                    {
                        case ElementKind.Operation: icon = "Operation.png"; break;
                        case ElementKind.Process: icon = "Default.png"; break;
                        case ElementKind.Record: icon = "Record.png"; break;
                        case ElementKind.Class: icon = "Class.png"; break;
                        case ElementKind.Region: icon = "Default.png"; break;
                        case ElementKind.Forward: icon = "Forward.png"; break;
                        case ElementKind.Patch: icon = "Patch.png"; break;
                    }
                    newNode.SetIconFileName(icon);

                    // Documents reached here as nodes get the document tooltip, and every other
                    // node gets the definition tooltip.
                    n.TypeSwitch(
                        (VL.Model.Document doc) =>
                        {
                            ApplyDocumentTooltip(doc, newNode);
                            return null;
                        },
                        (VL.Model.Node node) =>
                        {
                            ApplyNodeTooltip(node, newNode);
                            return null;
                        },
                        (object)null);

                    return null;
                },
                (VL.Model.Canvas c) =>
                {
                    newNode.OnDoubleClick = () => patchEditor.OpenCanvas(c);
                    newNode.SetIconFileName("Canvas.png");
                    return null;
                },
                (VL.Model.Dependency dep) =>
                {
                    // NuGet tooltips show the package info followed by the file path; platform
                    // tooltips show the directory. Other dependency types get no tooltip.
                    if (dep is NugetDependency nuget)
                    {
                        newNode.HasToolTip = true;
                        newNode.ToolTipHeader = nuget.PackageId;
                        newNode.ToolTipContent = PackageHelpers.GetInfoString(nuget.Package) + "Location: " + nuget.FilePath;
                    }
                    if (dep is PlatformDependency pdep)
                    {
                        newNode.HasToolTip = true;
                        newNode.ToolTipHeader = pdep.Name;
                        newNode.ToolTipContent = "Location: " + Path.GetDirectoryName(pdep.FilePath);
                    }
                    return null;
                },
                (Dependencies dep) => { newNode.SetIconFileName("Uses.png"); return null; },
                (Uses u) => { newNode.SetIconFileName("Uses.png"); return null; },
                (UsedBy up) => { newNode.SetIconFileName("UsedBy.png"); return null; },
                (object)null
            );
        }

        /// <summary>
        /// For example, a node "Foo" in category "Bar.Baz" in document "Lib" gets the header "Foo
        /// [Bar.Baz] - Lib.vl". The content has a summary, remarks under "Remarks:" and tags under
        /// "Tags: ", and each section is written only when it is not blank.
        /// </summary>
        private static void ApplyNodeTooltip(VL.Model.Node n, TreeNodeViewModel newNode)
        {
            newNode.HasToolTip = true;

            var name = n.DebugInfo; string category = "";

            if (n.IsAnyApplication)
            {
                name = n.Name;
                category = n.Category.FullName;
            }
            else
            {
                name = n.Name;
                category = n.Category.FullName;
            }

            if (!string.IsNullOrWhiteSpace(category))
            {
                name += " [" + category + "]";
            }

            var headerString = name;
            if (n.Document != null)
            {
                headerString += " - " + n.Document.Name + ".vl";
            }

            newNode.ToolTipHeader = headerString;

            var sb = new StringBuilder();
            var summary = n.Summary;
            if (!string.IsNullOrWhiteSpace(summary))
            {
                sb.AppendLine(summary);
            }

            var remarks = n.Remarks;
            if (!string.IsNullOrWhiteSpace(remarks))
            {
                sb.AppendLine("Remarks:");
                sb.AppendLine(remarks);
            }
            // The tags section is written only when at least one tag is non-blank.
            var tags = n.Tags.Where(t => !string.IsNullOrWhiteSpace(t));
            if (tags.Any())
            {
                sb.AppendLine("Tags: ");
                sb.AppendLine(string.Join(" ", (IEnumerable<string>)n.Tags));
            }

            newNode.ToolTipContent = sb.ToString();
        }

        internal static DataObject PrepareDragData(DragContent arg)
        {
            return null;
        }
        /// <summary>
        /// Marker that wraps a document so the tree can show one expandable "Dependencies" entry
        /// whose children are computed from Doc when it is expanded.
        /// </summary>
        private class Dependencies
        {
            public readonly Document Doc;

            public Dependencies(Document doc)
            {
                this.Doc = doc;
            }
        }

        // new for identifying expandable children "Uses" & "Used By"
        private class Uses
        {
            /// <summary>
            /// Element whose used definitions are listed when the entry is expanded.
            /// </summary>
            public readonly VL.Model.Element Node;

            public Uses(VL.Model.Element node)
            {
                this.Node = node;
            }
        }

        // new for identifying expandable children "Uses" & "Used By"
        private class UsedBy
        {
            /// <summary>
            /// Element whose users are listed when the entry is expanded.
            /// </summary>
            public readonly VL.Model.Element Node;

            public UsedBy(VL.Model.Element node)
            {
                this.Node = node;
            }
        }
    }
}
