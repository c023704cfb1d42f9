/*
 * Builds a lazily filled explorer tree of the foreign assemblies that the document on the patch
 * editor's selected canvas depends on. The levels are assemblies, then type categories, then
 * types, then member folders, then members. Each level is filled through LoadLevel and gets a
 * LoadChildrenAction closure that builds the next level from the captured solution, document id
 * and item. Type and member nodes also get tooltips, made by flattening their XML documentation
 * into plain text, and drag callbacks that build model nodes laid out on a grid. PrepareDragData
 * serializes dragged nodes into a string DataObject.
 */
using VL.Lang;
using VL.Lang.Symbols;
using VL.ExplorerTree.ViewModel;
using VL.Lang.Platforms.CIL;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System;
using System.Collections.Immutable;
using System.Windows.Controls.DragNDrop;
using VL.UI.Core;
using ImmutableObjectGraph;
using VL.Model;
using Pin = VL.Model.Internal.Pin;
using Microsoft.Cci;
using System.Xml.Linq;
using System.Text;

namespace VL.HDE
{
    public static class Imports
    {
        /// <summary>
        /// Uses the document behind the editor's selected canvas, so SelectedCanvas and its
        /// Document must be set before this is called.
        /// </summary>
        public static void Filter(VL.Model.Solution solution, ExplorerTreeViewModel tree, PatchEditor.EditorControl patchEditor)
        {
            LoadAssemblies(tree.Children, solution, patchEditor.SelectedCanvas.Document.Identity);
        }

        private static void LoadAssemblies(ObservableCollection<TreeNodeViewModel> children, Solution solution, DocumentId docId)
        {
            // Takes the first document whose Identity matches docId. If there is none, or it
            // yields no doc symbols, the tree is left untouched.
            var documentSymbol = solution.Documents.Where(d => d.Identity == docId).FirstOrDefault()?.GetDocSymbols();
            if (documentSymbol is not null)
            {
                // Lists only dependencies whose remote symbol source is foreign, labeled by file
                // name with extension. The third argument is true at every expandable level and
                // false only at the leaf member levels.
                children.LoadLevel(
                    () => documentSymbol.Dependencies.Where(d => d.RemoteSymbolSource.IsForeign).Select(d => d.RemoteSymbolSource),
                    e => e.FileNameWithExtension,
                    e => true,
                    (e, n) =>
                    {
                        // The closure captures this assembly, so its namespaces are computed only
                        // when the action runs, not while the assembly list is built.
                        n.LoadChildrenAction = childCollection =>
                        {
                            LoadAssemblyNamespaces(childCollection, solution, docId, e);
                        };
                    });
            }
        }
        
        private static void LoadAssemblyNamespaces(ObservableCollection<TreeNodeViewModel> children, Solution solution, DocumentId docId, ISymbolSource assembly)
        {
            // Groups the assembly's concrete types by GetCategory and orders the groups
            // case-insensitively by full category name. Each group is both the node's item and the
            // type list handed to the next level.
            children.LoadLevel(
                () => assembly
                        .GetTypes(null, true)
                        .SelectSymbolsOfType<IConcreteTypeSymbol>()
                        .GroupBy(GetCategory)
                        .OrderBy(g => g.Key.FullName, StringComparer.OrdinalIgnoreCase),
                e => e.Key.FullName,
                e => true,
                (e, n) =>
                {
                    n.LoadChildrenAction = childCollection =>
                    {
                        LoadTypesOfNamespace(childCollection, solution, docId, e);
                    };
                });
        }

        /// <summary>
        /// A nested type whose container is an imported concrete type takes the container's
        /// category, so it is grouped with its outer type. Every other type uses its own
        /// ParentCategory.
        /// </summary>
        static Category GetCategory(IConcreteTypeSymbol t)
        {
            if (t.IsNested)
            {
                if (t.ContainingType is ImportedConcreteTypeSymbol importedConcreteTypeSymbol)
                {
                    return importedConcreteTypeSymbol.ParentCategory;
                }
            }

            return t.ParentCategory;
        }
        
        /// <summary>
        /// Symbols in the group that are not ImportedConcreteTypeSymbol are dropped. The rest are
        /// sorted case-insensitively by name part but labeled with the definition's prefixed name.
        /// </summary>
        private static void LoadTypesOfNamespace(ObservableCollection<TreeNodeViewModel> children, Solution solution, DocumentId docId, IEnumerable<ITypeSymbol> typeSymbols)
        {
            children.LoadLevel(
                () => typeSymbols.OfType<ImportedConcreteTypeSymbol>().OrderBy(t => t.NameAndVersion.NamePart, StringComparer.OrdinalIgnoreCase),
                e => e.Definition.GetNameWithPrefix(),
                e => true,
                (e, n) =>
                {
                    // Drag data is built fresh on each drag from the node's position in the
                    // selection, so several types dropped at once are spread over a grid.
                    n.AllowDrag = true;
                    FillToolTip(e, n); 
                    n.GetDragData = (i, c) => GetTypeDragData(e, solution, docId, i, c);
                    n.LoadChildrenAction = childCollection =>
                    {
                        LoadTypeMembers(childCollection, solution, docId, e);
                    };
                }
            );
        }

        private static void LoadTypeMembers(ObservableCollection<TreeNodeViewModel> children, Solution solution, DocumentId docId, ImportedConcreteTypeSymbol typeSymbol)
        {
            var fields = typeSymbol.Fields;
            var members = typeSymbol.OperationDefinitions;
            // The folder label is also the switch key below. A name from GetTypeFolders must match
            // a case exactly, otherwise its folder expands to nothing.
            children.LoadLevel(
                () => GetTypeFolders(typeSymbol),
                e => e,
                e => true,
                (e, n) =>
                {
                    n.LoadChildrenAction = childCollection =>
                    {
                        switch (e)
                        {
                            case "Static Fields":
                                LoadTypeFields(childCollection, solution, docId, typeSymbol, true);
                                break;
                            case "Static Properties":
                                LoadTypeProperties(childCollection, solution, docId, typeSymbol, true);
                                break;
                            case "Static Operations":
                                LoadTypeOperations(childCollection, solution, docId, typeSymbol, true);
                                break;
                            case "Static Events":
                                LoadTypeEvents(childCollection, solution, docId, typeSymbol, true);
                                break;
                            case "Instance Fields":
                                LoadTypeFields(childCollection, solution, docId, typeSymbol, false);
                                break;
                            case "Instance Properties":
                                LoadTypeProperties(childCollection, solution, docId, typeSymbol, false);
                                break;
                            case "Instance Operations":
                                LoadTypeOperations(childCollection, solution, docId, typeSymbol, false);
                                break;
                            case "Instance Events":
                                LoadTypeEvents(childCollection, solution, docId, typeSymbol, false);
                                break;
                        }
                    };
                });
        }
        
        /// <summary>
        /// Enums get only "Static Operations", even without a check that any exist. For other
        /// types, folders follow a fixed order: the static kinds first, then the instance ones.
        /// Each kind appears only if at least one definition of it exists.
        /// </summary>
        static IEnumerable<string> GetTypeFolders(IConcreteTypeSymbol typeSymbol)
        {
            if (typeSymbol.IsEnum())
            {
                yield return "Static Operations";
                yield break;
            }

            // Splits operation definitions into static and instance groups. A lookup returns an
            // empty sequence for a missing key, so a type with no static or no instance members
            // does not throw below.
            var nonStaticStaticZ = typeSymbol.OperationDefinitions.GroupBy(o => o.IsStatic).ToLookup(g => g.Key);

            // Keys by exact runtime type. The typeof checks below match only that exact class, not
            // subclasses of it.
            var statics = nonStaticStaticZ[true].SelectMany(g => g).GroupBy(o => o.GetType()).ToLookup(g => g.Key);

            var members = nonStaticStaticZ[false].SelectMany(g => g).GroupBy(o => o.GetType()).ToLookup(g => g.Key);

            if (statics[typeof(ImportedFieldGetNodeDefinitionSymbol)].Any())
                yield return "Static Fields";

            if (statics[typeof(ImportedPropertyOperationDefinitionSymbol)].Any())
                yield return "Static Properties";

            if (statics[typeof(ImportedMethodOperationDefinitionSymbol)].Any())
                yield return "Static Operations";

            if (statics[typeof(ImportedEventOperationDefinitionSymbol)].Any())
                yield return "Static Events";

            if (members[typeof(ImportedFieldGetNodeDefinitionSymbol)].Any())
                yield return "Instance Fields";

            if (members[typeof(ImportedPropertyOperationDefinitionSymbol)].Any())
                yield return "Instance Properties";

            if (members[typeof(ImportedMethodOperationDefinitionSymbol)].Any())
                yield return "Instance Operations";

            if (members[typeof(ImportedEventOperationDefinitionSymbol)].Any())
                yield return "Instance Events";
        }

        /// <summary>
        /// Unlike the other member loaders, static-ness is read from the field definition itself
        /// rather than the operation. Leaf nodes get false and an empty LoadChildrenAction.
        /// </summary>
        private static void LoadTypeFields(ObservableCollection<TreeNodeViewModel> children, Solution solution, DocumentId docId, ImportedConcreteTypeSymbol typeSymbol, bool isStatic)
        {
            children.LoadLevel(
                () => typeSymbol.OperationDefinitions.OfType<ImportedFieldGetNodeDefinitionSymbol>().Where(op => op.Definition.IsStatic == isStatic).OrderBy(o => o.Definition.Name.Value, StringComparer.OrdinalIgnoreCase),
                e => e.NameAndVersion.NamePart,
                e => false,
                (e, n) =>
                {
                    n.AllowDrag = true;
                    FillToolTip(e, n);
                    n.GetDragData = (i, c) => GetOperationDragData(e, solution, docId, i, c);
                    n.LoadChildrenAction = childCollection => { };
                });
        }

        private static void LoadTypeProperties(ObservableCollection<TreeNodeViewModel> children, Solution solution, DocumentId docId, ImportedConcreteTypeSymbol typeSymbol, bool isStatic)
        {
            // Sorting on the name with every "get_" and "set_" removed puts a property's getter
            // and setter next to each other, with fewer parameters first. The label drops "get_"
            // and turns "set_" into "> ", so a setter signature starting "set_Width" shows as ">
            // Width".
            children.LoadLevel(
                () => typeSymbol.OperationDefinitions.OfType<ImportedPropertyOperationDefinitionSymbol>().Where(op => op.IsStatic == isStatic).OrderBy(o => o.Definition.Name.Value.Replace("get_","").Replace("set_",""), StringComparer.OrdinalIgnoreCase).ThenBy(o => o.Definition.ParameterCount),
                e => e.Definition.MethodSignature().Replace("get_", "").Replace("set_", "> "),
                e => false,
                (e, n) =>
                {
                    n.AllowDrag = true;
                    FillToolTip(e, n);
                    n.GetDragData = (i, c) => GetOperationDragData(e, solution, docId, i, c);
                    n.LoadChildrenAction = childCollection => { };
                });
        }

        private static void LoadTypeOperations(ObservableCollection<TreeNodeViewModel> children, Solution solution, DocumentId docId, ImportedConcreteTypeSymbol typeSymbol, bool isStatic)
        {
            // Sorted by method name, then parameter count, so overloads of one method sit
            // together, shortest first.
            children.LoadLevel(
                () => typeSymbol.OperationDefinitions.OfType<ImportedMethodOperationDefinitionSymbol>().Where(op => op.IsStatic == isStatic).OrderBy(o => o.Definition.Name.Value, StringComparer.OrdinalIgnoreCase).ThenBy(o => o.Definition.ParameterCount),
                e => e.Definition.MethodSignature(),
                e => false,
                (e, n) =>
                {
                    n.AllowDrag = true;
                    FillToolTip(e, n);
                    n.GetDragData = (i, c) => GetOperationDragData(e, solution, docId, i, c);
                    n.LoadChildrenAction = childCollection => { };
                });
        }

        private static void LoadTypeEvents(ObservableCollection<TreeNodeViewModel> children, Solution solution, DocumentId docId, ImportedConcreteTypeSymbol typeSymbol, bool isStatic)
        {
            // Events are ordered by definition name but labeled with the symbol's Name.
            children.LoadLevel(
                () => typeSymbol.OperationDefinitions.OfType<ImportedEventOperationDefinitionSymbol>().Where(op => op.IsStatic == isStatic).OrderBy(o => o.Definition.Name.Value, StringComparer.OrdinalIgnoreCase),
                e => e.Name,
                e => false,
                (e, n) =>
                {
                    n.AllowDrag = true;
                    FillToolTip(e, n);
                    n.GetDragData = (i, c) => GetOperationDragData(e, solution, docId, i, c);
                    n.LoadChildrenAction = childCollection => { };
                });
        }

        /// <summary>
        /// A tooltip is set only when XML help is found. The dynamic argument picks the ProcessHelp
        /// overload at run time from e's actual type: the type overload for
        /// ImportedConcreteTypeSymbol, the member overload for ImportedNodeDefinitionSymbol.
        /// </summary>
        static void FillToolTip(ImportedCategorizableSymbol e, TreeNodeViewModel n)
        {
            if (e.TryGetXMLHelp(out XElement _help))
            {
                n.HasToolTip = true;
                n.ToolTipHeader = n.Text;
                n.ToolTipContent = ProcessHelp((dynamic)e, _help);
            }
        }

        /// <summary>
        /// Rewrites the passed help element in place, then emits the summary, the typeparam lines
        /// and the remarks, in that order. Type help has no parameter scope, so paramref tags are
        /// left untouched.
        /// </summary>
        static string ProcessHelp(ImportedConcreteTypeSymbol type, XElement xElem)
        {
            var sb = new StringBuilder();

            // Any exception, for example a typeparam without a name attribute, is logged to the
            // console and the method returns null. The tooltip is then flagged but has no content.
            try
            {
                var summary = xElem.Element("summary");
                if (summary != null)
                {
                    ReplaceSeeCrefTags(summary);
                    ReplaceCAndCodeTags(summary);

                    sb.Append(summary.Value.Trim());
                }

                AppendTypeParamHelp(xElem, sb, null);
                ProcessRemarks(xElem, sb);
                return sb.ToString();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Processing XML help text failed for type: " + type.Name);
                Console.WriteLine(ex);
            }

            return null;
        }

        /// <summary>
        /// Differs from the type overload by resolving paramref tags against the member and by
        /// writing the remarks before the typeparam lines.
        /// </summary>
        static string ProcessHelp(ImportedNodeDefinitionSymbol member, XElement xElem)
        {
            var sb = new StringBuilder();

            try
            {
                var summary = xElem.Element("summary");
                if (summary != null)
                {
                    ReplaceSeeCrefTags(summary);
                    ReplaceParamRefs(summary, member);
                    ReplaceCAndCodeTags(summary);

                    sb.Append(summary.Value.Trim());
                }

                ProcessRemarks(xElem, sb, member);

                AppendTypeParamHelp(xElem, sb, member);

                return sb.ToString();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Processing XML help text failed for member: " + member.Name);
                Console.WriteLine(ex);
            }

            return null;
        }

        /// <summary>
        /// Handles a single parameter's help element. A null element yields an empty string, and c
        /// and code tags are not rewritten here.
        /// </summary>
        static string ProcessHelp(ImportedPinDefinitionSymbol param, XElement xElem, ImportedNodeDefinitionSymbol paramScope)
        {
            var sb = new StringBuilder();

            try
            {
                if (xElem != null)
                {
                    ReplaceSeeCrefTags(xElem);
                    ReplaceParamRefs(xElem, paramScope);
                    sb.Append(xElem.Value.Trim());
                }

                return sb.ToString();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Processing XML help text failed for parameter: " + param.Name);
                Console.WriteLine(ex);
            }
            return null;
        }

        /// <summary>
        /// Remarks start on a new line after the text already in sb. The para elements are
        /// flattened last, and ReplaceParamgraphTags rewrites the tags nested inside each para. The
        /// earlier calls reach only direct children of remarks.
        /// </summary>
        private static void ProcessRemarks(XElement xElem, StringBuilder sb, ImportedNodeDefinitionSymbol paramScope = null)
        {
            var remarks = xElem.Element("remarks");
            if (remarks != null)
            {
                // Starts the remarks on a new line so they do not run into the summary.
                sb.AppendLine();

                sb.Append("Remarks: ");
                ReplaceSeeCrefTags(remarks);
                ReplaceParamRefs(remarks, paramScope);
                ReplaceCAndCodeTags(remarks);
                ReplaceParamgraphTags(remarks, paramScope);

                sb.Append(remarks.Value.Trim());
            }
        }

        /// <summary>
        /// Each direct para child is turned into its trimmed text after its own see, paramref and c
        /// or code tags are resolved. Paragraph breaks do not become line breaks.
        /// </summary>
        private static void ReplaceParamgraphTags(XElement xElement, ImportedNodeDefinitionSymbol paramScope)
        {
            // ToArray copies the elements first, because ReplaceWith changes the tree while the
            // loop runs.
            foreach (var paragraph in xElement.Elements("para").ToArray())
            {
                ReplaceSeeCrefTags(paragraph);
                ReplaceParamRefs(paragraph, paramScope);
                ReplaceCAndCodeTags(paragraph);

                paragraph.ReplaceWith(paragraph.Value.Trim());
            }
        }

        static void ReplaceParamRefs(XElement xElement, ImportedNodeDefinitionSymbol paramScope)
        {
            if (paramScope is not null)
                foreach (var paramref in xElement.Elements("paramref").ToArray())
                {
                    var name = "parameter";
                    if (paramref.Attribute("name") is XAttribute attr)
                        name = attr.Value;
                    else if (paramref.Attribute("cref") is XAttribute cattr)
                        name = cattr.Value;

                    // The placeholder is inserted unchanged. A name made only of punctuation
                    // becomes an empty string.
                    if (name != "parameter")
                    {
                        var sb = new StringBuilder();
                        // Set at the first kept character and never reset, so characters after
                        // that point pass the test whatever they are.
                        var first = false;
                        foreach (var c in name)
                        {
                            if (first || c == '_' || char.IsLetterOrDigit(c))
                            {
                                sb.Append(c);
                                first = true;
                            }
                        }
                        name = sb.ToString();
                    }

                    paramref.ReplaceWith(name);
                }
        }

        private static void ReplaceSeeCrefTags(XElement xElement)
        {
            // A see tag with a cref is replaced by the raw cref text, with no prefix stripped. A
            // see tag without cref stays, and only its inner text counts toward Value.
            foreach (var seeCref in xElement.Elements("see").ToArray())
            {
                var crefAttribute = seeCref.Attribute("cref")?.Value;
                if (crefAttribute != null)
                {
                    var value = crefAttribute;
                    seeCref.ReplaceWith(value);
                }
            }
        }

        // inline and block code
        private static void ReplaceCAndCodeTags(XElement xElement)
        {
            // Inline c tags become their trimmed text. Code blocks keep their untrimmed text, set
            // off by line breaks and a "Code: " header.
            foreach (var code in xElement.Elements("c").ToArray())
            {
                code.ReplaceWith(code.Value.Trim());
            }
            foreach (var code in xElement.Elements("code").ToArray())
            {
                var sb = new StringBuilder();
                sb.AppendLine();
                sb.AppendLine("Code: ");
                sb.Append(code.Value);
                sb.AppendLine();
                code.ReplaceWith(sb.ToString());
            }
        }

        /// <summary>
        /// Writes one "name: text" line per typeparam. A typeparam without a name attribute throws
        /// here, and the calling ProcessHelp catches it.
        /// </summary>
        private static void AppendTypeParamHelp(XElement xElement, StringBuilder sb, ImportedNodeDefinitionSymbol paramScope)
        {
            foreach (var typeParamElm in xElement.Elements("typeparam").ToArray())
            {
                var typeParamName = typeParamElm.Attribute("name").Value;

                ReplaceSeeCrefTags(typeParamElm);
                if (paramScope is not null)
                    ReplaceParamRefs(typeParamElm, paramScope);

                sb.AppendLine(typeParamName + ": " + typeParamElm.Value.Trim());
            }
        }
        /// <summary>
        /// Builds a forward-type region node holding a patch with a canvas and a hidden process
        /// definition. Its input type is the type reference, and its name has any generic arity
        /// removed. The node is 100 by 25, placed on a grid with columns 280 and rows 50 apart.
        /// </summary>
        private static object GetTypeDragData(ImportedConcreteTypeSymbol type, Solution solution, DocumentId docId, int index, int selectionCount)
        {
            int indexX, indexY;
            // With 9 items, index 5 gets a row length of 3, so indexY is 1 and indexX is 2. That
            // places the node at x = -100 + 560 = 460, y = 50.
            CalcGridIndices(i: index, count: selectionCount, indexX: out indexX, indexY: out indexY);
            Rectangle2 bounds = new Rectangle2(-100 + indexX * 280, indexY * 50, 100, 25);
            var canvas = VL.Model.Internal.Canvas.Create();
            var importerPatch = VL.Model.Internal.Patch.Create(children:
                ImmutableArray.Create(
                    (VL.Model.Internal.Element)canvas,
                    VL.Model.Internal.ProcessDefinition.Create().WithIsHidden(true).AttachSerializedId())
                , nameAs: default(NameAndVersion));
            var type2 = ReferenceToSymbol.ToTypeReference(type) as VL.Model.TypeReference;
            VL.Model.Element typeNode = VL.Model.Internal.Node.Create(
                children: new List<VL.Model.Internal.Element>() { importerPatch }.ToImmutableArray(),
                nodeReference: VL.Model.ChoiceBasedNodeReference.ForwardTypeRegionRef,
                bounds: new Rectangle2?(bounds),
                inputType: type2,
                nameAs: new NameAndVersion?(GetNameAsForwardedType(type)))
                .AttachSerializedId().CreateRed(null);
            // An enum drag produces a node whose definition kind is Constant instead of the plain
            // type region.
            if (type.IsEnum())
            {
                if (typeNode is VL.Model.Node n)
                {
                    typeNode = n.WithNodeDefinitionKind(NodeDefinitionKind.Constant);
                }
            }
            return typeNode;
        }

        /// <summary>
        /// Cuts the name at the last backtick and keeps the version part, so "List`1" becomes
        /// "List". Names without a backtick are returned unchanged.
        /// </summary>
        private static NameAndVersion GetNameAsForwardedType(IConcreteTypeSymbol type)
        {
            var name = type.Name.NamePart;
            if (name.Contains("`"))
            {
                return new NameAndVersion(name.Substring(0, name.LastIndexOf("`")), type.Name.VersionPart);
            }
            else return type.Name;
        }

        /// <summary>
        /// With up to two items, and also with three because the square root floors to 1, items
        /// stack in one column with indexY = i. Otherwise the row length is floor(sqrt(count)):
        /// with 10 items the row length is 3, so i = 7 gives indexY 2 and indexX 1.
        /// </summary>
        private static void CalcGridIndices(int i, int count, out int indexX, out int indexY)
		{
            indexX = 0;
            indexY = i;
            if (count > 2)
            {
                var rowLength = (int)Math.Sqrt(count);
                indexY = Math.DivRem(i, rowLength, out indexX);
            }
        }

        /// <summary>
        /// Wraps an inner node for the operation in a patch inside an operation-definition node.
        /// The inner node is 10 by 10, in the foreground, at the outer node's position. The outer
        /// node is 100 by 50 on a grid with rows 150 apart.
        /// </summary>
        private static object GetOperationDragData(ImportedNodeDefinitionSymbol e, Solution solution, DocumentId docId, int index, int selectionCount)
        {
            int indexX, indexY;
            CalcGridIndices(i: index, count: selectionCount, indexX: out indexX, indexY: out indexY);
            Rectangle2 bounds = new Rectangle2(-100 + indexX * 280, indexY * 150, 100, 50);

            var _node = new Rectangle2(bounds.Position, new Size2(width: 10, height: 10));
            var _Node = VL.Model.Internal.Node.Create(nodeReference: e.ToNodeReference(), bounds: _node, onFrontGround: true, nameAs: e.NameAndVersion).AttachSerializedId().CreateRed(null) as VL.Model.Node;
            // Only pins whose visibility is Show are recreated, as bare pins carrying just name
            // and kind.
            var sa = e.Scoped<INodeDefinitionSymbol>(DocSymbols.Some, false);
            var pinList = new List<VL.Model.Internal.Pin>();
            foreach (var pin in sa.GetPins())
            {
                if (pin.Visibility == PinVisibility.Show)
                {
                    pinList.Add(VL.Model.Internal.Pin.Create(name: pin.Name, kind: pin.Kind));
                }
            }

            // Replaces the inner node's children with the visible pin list, using the immutable
            // green node and then a new red wrapper.
            _Node = _Node.Green.WithChildren(pinList.ToImmutableArray()).CreateRed(null) as VL.Model.Node;

            // Simplifies pin references using the doc symbols of the latest compilation for this
            // document.
            _Node = VL.Lang.Symbols.PatchedNodeSymbol.TrySimplifyPinRefs(_Node, e, solution.Session.LatestCompilation.GetDocSymbols(solution.Documents.FirstOrDefault(d => d.Identity == docId)), simple: true);
            // The wrapping patch is marked parameterized exactly when the operation's definition
            // is.
            var paramDefPatch = VL.Model.Internal.Patch.Create(children: ImmutableArray.Create((VL.Model.Internal.Element)_Node.Green), isParameterized: e.IsParameterized());
            var node = VL.Model.Internal.Node.Create(nodeReference: ChoiceBasedNodeReference.OperationDefinitionRef, bounds: bounds, children: ImmutableArray.Create((VL.Model.Internal.Element)paramDefPatch), nameAs: e.NameAndVersion).AttachSerializedId().CreateRed(null) as VL.Model.Node;
            
            return node;
        }

        /// <summary>
        /// Only items that are VL.Model.Node are serialized. Other dragged items are ignored, and
        /// the text is offered in string format.
        /// </summary>
        public static System.Windows.DataObject PrepareDragData(DragContent content)
        {
            var nodes = content.Items.OfType<VL.Model.Node>();
            var draggedNodes = new HashSet<VL.Model.Element>();
            var serializationResult = VL.Model.CopyPasteHelper.SerializeSelection(nodes, draggedNodes);
            return new System.Windows.DataObject(System.Windows.DataFormats.StringFormat, serializationResult);
        }

        /// <summary>
        /// Shifts a node down by its index i: 150 per step for operation-definition nodes and 50
        /// otherwise. These match the row spacings the drag-data builders use.
        /// </summary>
        static VL.Model.Node DistributeNode(VL.Model.Node n, int i, VL.Model.Canvas c)
        {
            if (n.NodeReference == ChoiceBasedNodeReference.OperationDefinitionRef)
            {
                return n.YieldReturn().MoveBy(new Point2(0, i * 150), c) as VL.Model.Node;
            }
            else
            {
                return n.YieldReturn().MoveBy(new Point2(0, i * 50), c) as VL.Model.Node;
            }
        }
    }
}
