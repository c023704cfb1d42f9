/*
 * Builds the explorer tree's definitions view: a top level of documents, either all of a
 * solution's or only those with open patches, each expanding on demand into its definition nodes
 * and group canvases plus synthetic Dependencies, Uses and Used By entries. Filter and
 * FilterOnlyOpenDocuments pass a per-document configurator to General, which attaches a
 * double-click that opens the document's canvas, a tooltip and a LoadChildrenAction.
 * LoadDocumentChildren then drives General.TraverseCompounds with four callbacks defined here: a
 * label function, a filter, a node configurator and a child injector, each choosing its behaviour
 * by the element's runtime type. The three private wrapper classes give those synthetic entries a
 * distinct type to switch on.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using VL.Core;
using VL.ExplorerTree.ViewModel;
using VL.HDE.PatchEditor;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.HDE
{
    public static class Definitions
    {
        public static void Filter(
          Solution solution,
          ExplorerTreeViewModel tree,
          EditorControl patchEditor)
        {
            // Each document node only gets handlers here; its children are built later, when its
            // LoadChildrenAction is run.
            General.LoadDocuments(solution, tree, (Action<Document, TreeNodeViewModel>)((d, n) =>
            {
                n.OnDoubleClick = (Action)(() => patchEditor.OpenCanvas(d.Canvas, true, (VisualPatch)null, true));
                // Captures the document's identity rather than the document and resolves it again
                // in LoadDocumentChildren, so if no document with that identity is found the node
                // gets no children.
                n.LoadChildrenAction = (Action<ObservableCollection<TreeNodeViewModel>>)(childrenCollection => LoadDocumentChildren(childrenCollection, solution, d.Identity, patchEditor));
                ApplyDocumentTooltip(d, n);
            }));
        }

        public static void FilterOnlyOpenDocuments(
          Solution solution,
          ExplorerTreeViewModel tree,
          EditorControl patchEditor)
        {
            // Same per-node configuration as Filter; only the set of top-level documents differs.
            General.LoadOpenDocuments(solution, patchEditor, tree, (Action<Document, TreeNodeViewModel>)((d, n) =>
            {
                n.OnDoubleClick = (Action)(() => patchEditor.OpenCanvas(d.Canvas, true, (VisualPatch)null, true));
                n.LoadChildrenAction = (Action<ObservableCollection<TreeNodeViewModel>>)(childrenCollection => Definitions.LoadDocumentChildren(childrenCollection, solution, d.Identity, patchEditor));
                ApplyDocumentTooltip(d, n);
            }));
        }

        /// <summary>
        /// Header is the file name; content is the normalized version and the containing directory,
        /// each on its own line.
        /// </summary>
        private static void ApplyDocumentTooltip(VL.Model.Document d, TreeNodeViewModel n)
        {
            n.HasToolTip = true;
            n.ToolTipHeader = d.FileName;
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendLine("Version: " + d.Version.ToNormalizedString());
            stringBuilder.AppendLine("Location: " + System.IO.Path.GetDirectoryName(d.FilePath));
            n.ToolTipContent = stringBuilder.ToString();
        }

        private static void LoadDocumentChildren(
          ObservableCollection<TreeNodeViewModel> children,
          Solution solution,
          DocumentId docId,
          EditorControl patchEditor)
        {
            // The first document with a matching identity is used; if none matches, the children
            // collection is left as it is.
            Document document = solution.Documents.Where<Document>((Func<Document, bool>)(d => d.Identity == docId)).FirstOrDefault<Document>();
            if (document == null)
                return;

            PreCompilation compilation = document.Solution.Compilation;
            // Top-level definitions of every document in the compilation, flattened and memoized
            // once per expansion so that every Used By test and listing in this subtree reuses the
            // same buffered sequence instead of re-running the SelectMany.
            IBuffer<IDefinitionSymbol> allDefinitions = ((IEnumerable<IDefinitionSymbol>)compilation.DocumentSymbols.SelectMany<DocSymbols, IDefinitionSymbol>((Func<DocSymbols, IEnumerable<IDefinitionSymbol>>)(d => d.TopLevelDefinitions))).Memoize<IDefinitionSymbol>();
            // Model elements are labelled through GetModelName and the three wrappers get fixed
            // labels; any other object gets an empty string, which LoadLevel then uses as its
            // matching text.
            Func<object, string> getText = (Func<object, string>)(e => VL.Lang.TypeSwitches.TypeSwitch4<VL.Model.Element, Dependencies, Uses, UsedBy, string>(e, (Func<VL.Model.Element, string>)(elem => General.GetModelName(elem)), (Func<Dependencies, string>)(dep => "Dependencies"), (Func<Uses, string>)(u => "Uses"), (Func<UsedBy, string>)(ub => "Used By"), string.Empty));
            // Model children are filtered by ElementCondition; the injector then puts a
            // Dependencies entry ahead of a document's children and Uses/Used By entries ahead of
            // a node's, while for the three wrappers it drops the model children and returns their
            // own lists sorted case-insensitively by label. Any other type keeps its model
            // children unchanged.
            General.TraverseCompounds<object>(children, (object)document, (Func<object, bool>)(e => ElementCondition(e)), getText, patchEditor, (Action<object, TreeNodeViewModel, EditorControl>)((e, tn, pe) => ConfigureNode(e, tn, pe, compilation)), true, (Func<object, IEnumerable<object>, IEnumerable<object>>)((e, c) => VL.Lang.TypeSwitches.TypeSwitch5<VL.Model.Document, VL.Model.Node, Dependencies, Uses, UsedBy, IEnumerable<object>>(e, (Func<VL.Model.Document, IEnumerable<object>>)(d => GetDependenciesChild(d).Concat<object>(c)), (Func<VL.Model.Node, IEnumerable<object>>)(n => GetUsesAndUsedBy(n, allDefinitions).Concat<object>(c)), (Func<Dependencies, IEnumerable<object>>)(dep => GetDependencies(dep.Doc).OrderBy<object, string>(getText, (IComparer<string>)StringComparer.OrdinalIgnoreCase)), (Func<Uses, IEnumerable<object>>)(u => UsesAndUsedBy.GetUsedDefinitions(u.Node).OrderBy<object, string>(getText, (IComparer<string>)StringComparer.OrdinalIgnoreCase)), (Func<UsedBy, IEnumerable<object>>)(ub => UsesAndUsedBy.GetUsedByDefinitions(ub.Node, allDefinitions).OrderBy<object, string>(getText, (IComparer<string>)StringComparer.OrdinalIgnoreCase)), c)));
        }

        /// <summary>
        /// A document dependency whose referenced document is resolved is replaced by that
        /// document; unresolved document dependencies, platform and NuGet dependencies, and any
        /// other dependency type through the fallback, are yielded as they are, in declaration
        /// order.
        /// </summary>
        private static IEnumerable<object> GetDependencies(Document doc)
        {
            foreach (Dependency item in doc.Dependencies)
            {
                yield return VL.Lang.TypeSwitches.TypeSwitch3<DocumentDependency, PlatformDependency, NugetDependency, object>((object)item, (Func<DocumentDependency, object>)(docDep =>
                {
                    if (((Dependency)docDep).ReferencedDocument != null)
                        return (object)((Dependency)docDep).ReferencedDocument;
                    return (object)docDep;
                }), (Func<PlatformDependency, object>)(platDep => (object)platDep), (Func<NugetDependency, object>)(nuget => (object)nuget), (object)item);
            }
        }

        /// <summary>
        /// Yields the wrapper only when the document has at least one dependency, so no empty
        /// Dependencies entry appears.
        /// </summary>
        private static IEnumerable<object> GetDependenciesChild(Document doc)
        {
            if (doc.Dependencies.Any<Dependency>())
                yield return (object)new Dependencies(doc);
        }

        /// <summary>
        /// Each entry is yielded only when its list is non-empty; the Used By test scans
        /// allDefinitions, so it costs a pass over all top-level definitions per node.
        /// </summary>
        private static IEnumerable<object> GetUsesAndUsedBy(Node node, IEnumerable<IDefinitionSymbol> allDefinitions)
        {
            if (UsesAndUsedBy.GetUsedDefinitions(node).Any<Node>())
                yield return (object)new Uses(node);
            if (UsesAndUsedBy.GetUsedByDefinitions(node, allDefinitions).Any<Node>())
                yield return (object)new UsedBy(node);
        }

        /// <summary>
        /// Decides which model children appear as tree items: definition nodes and group canvases.
        /// A non-matching compound is not shown itself but searched through by GetCompoundChildren;
        /// documents and other types are rejected.
        /// </summary>
        private static bool ElementCondition(object element)
        {
            return VL.Lang.TypeSwitches.TypeSwitch4<Node, Canvas, Uses, UsedBy, bool>(element, (Func<Node, bool>)(n => n.IsAnyDefinition), (Func<Canvas, bool>)(c => c.IsGroup), (Func<Uses, bool>)(u => true), (Func<UsedBy, bool>)(ub => true), false);
        }

        /// <summary>
        /// Sets icon, tooltip and double-click by element type; types without a case here,
        /// documents included, fall to the null default and are left as LoadLevel created them.
        /// </summary>
        private static void ConfigureNode(
          object element,
          TreeNodeViewModel newNode,
          EditorControl patchEditor,
          PreCompilation compilation)
        {
            VL.Lang.TypeSwitches.TypeSwitch6<VL.Model.Node, VL.Model.Canvas, Dependency, Dependencies, Uses, UsedBy, object>(element, (Func<VL.Model.Node, object>)(n =>
           {
               newNode.OnDoubleClick = (Action)(() => patchEditor.OpenCanvasOfNode(n, true));
               string fileName = "Default.png";
               // Icon by node kind, e.g. a ProcessNode gets Operation.png and a RecordNode
               // Record.png; any kind not listed keeps Default.png.
               switch (n.Kind)
               {
                   case ElementKind.PatchNode:
                   case ElementKind.PatchProcessNode:
                   case ElementKind.ClassPatchNode:
                       fileName = "Patch.png";
                       break;
                   case ElementKind.ProcessNode:
                       fileName = "Operation.png";
                       break;
                   case ElementKind.ClassInterfaceNode:
                       fileName = "Class.png";
                       break;
                   case ElementKind.RecordNode:
                       fileName = "Record.png";
                       break;
               }
               newNode.SetIconFileName(fileName);
               // Applies the document tooltip if the node is also a Document, otherwise the node
               // tooltip.
               VL.Lang.TypeSwitches.TypeSwitch2<VL.Model.Document, VL.Model.Node, object>((object)n, (Func<VL.Model.Document, object>)(doc =>
              {
                  ApplyDocumentTooltip((VL.Model.Document)doc, newNode);
                  return (object)null;
              }), (Func<VL.Model.Node, object>)(node =>
              {
                  ApplyNodeTooltip(node, newNode);
                  return (object)null;
              }), (object)null);

               return (object)null;
           }), (Func<VL.Model.Canvas, object>)(c =>
          {
              newNode.OnDoubleClick = (Action)(() => patchEditor.OpenCanvas(c, true, (VisualPatch)null, true));
              newNode.SetIconFileName("Canvas.png");
              return (object)null;
          }), (Func<Dependency, object>)(dep =>
          {
              // A NuGet dependency shows its package info and the full file path, while a platform
              // dependency shows only the directory; other dependencies get no tooltip.
              if (dep is NugetDependency nugetDependency)
              {
                  newNode.HasToolTip = true;
                  newNode.ToolTipHeader = nugetDependency.PackageId;
                  newNode.ToolTipContent = VL.UI.Core.PackageHelpers.GetInfoString(nugetDependency.Package) + "Location: " + ((Dependency)nugetDependency).FilePath;
              }
              if (dep is PlatformDependency pd)
              {
                  newNode.HasToolTip = true;
                  newNode.ToolTipHeader = ((Dependency)pd).Name;
                  newNode.ToolTipContent = "Location: " + System.IO.Path.GetDirectoryName(((Dependency)pd).FilePath);
              }
              return (object)null;
          }), (Func<Dependencies, object>)(dep =>
          {
              newNode.SetIconFileName("Uses.png");
              return (object)null;
          }), (Func<Uses, object>)(u =>
          {
              newNode.SetIconFileName("Uses.png");
              return (object)null;
          }), (Func<UsedBy, object>)(up =>
          {
              newNode.SetIconFileName("UsedBy.png");
              return (object)null;
          }), (object)null);

        }

        /// <summary>
        /// Header is the node name plus its document, e.g. node Foo in document Bar gives "Foo -
        /// Bar.vl"; content holds summary, remarks and tags, each section added only when
        /// non-blank.
        /// </summary>
        private static void ApplyNodeTooltip(VL.Model.Node n, TreeNodeViewModel newNode)
        {
            newNode.HasToolTip = true;
            string str = n.Name.ToString();
            if (n.Document != null)
                str = str + " - " + n.Document.Name + ".vl";
            newNode.ToolTipHeader = str;
            StringBuilder stringBuilder = new StringBuilder();
            string summary = ((NodeOrPatch)n).Summary;
            if (!string.IsNullOrWhiteSpace(summary))
                stringBuilder.AppendLine(summary);
            string remarks = ((NodeOrPatch)n).Remarks;
            if (!string.IsNullOrWhiteSpace(remarks))
            {
                stringBuilder.AppendLine("Remarks:");
                stringBuilder.AppendLine(remarks);
            }
            // The Tags section is added only if at least one tag is non-blank.
            if (n.Tags.Where<string>((Func<string, bool>)(t => !string.IsNullOrWhiteSpace(t))).Any<string>())
            {
                stringBuilder.AppendLine("Tags: ");
                stringBuilder.AppendLine(string.Join(" ", (IEnumerable<string>)((NodeOrPatch)n).Tags));
            }
            newNode.ToolTipContent = stringBuilder.ToString();
        }

        internal static System.Windows.DataObject PrepareDragData(System.Windows.Controls.DragNDrop.DragContent arg)
        {
            return null;
        }

        /// <summary>
        /// Wraps the document whose dependencies it lists, so the injector can switch on it; it is
        /// only created when the document has at least one dependency.
        /// </summary>
        private class Dependencies
        {
            public readonly VL.Model.Document Doc;

            public Dependencies(VL.Model.Document doc)
            {
                this.Doc = doc;
            }
        }

        /// <summary>
        /// Wraps a node to stand for the list of definitions it uses; created only when that list
        /// is non-empty.
        /// </summary>
        private class Uses
        {
            public readonly VL.Model.Node Node;

            public Uses(VL.Model.Node node)
            {
                this.Node = node;
            }
        }

        /// <summary>
        /// Wraps a node to stand for the list of definitions that use it, searched in
        /// allDefinitions; created only when that list is non-empty.
        /// </summary>
        private class UsedBy
        {
            public readonly VL.Model.Node Node;

            public UsedBy(VL.Model.Node node)
            {
                this.Node = node;
            }
        }
    }
}
