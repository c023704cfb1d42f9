/*
 * Builds a lazily loaded explorer tree of the foreign assemblies referenced by the document open
 * on the patch editor's selected canvas, going from assembly to namespace, type, member folder and
 * finally single fields, properties, operations and events. Each level is filled by
 * General.LoadLevel from a local source function, a text selector, a flag and a callback that sets
 * the node's LoadChildrenAction, so the next level is built only when that node loads its
 * children. Solution and docId are passed down every level so drag data can resolve against the
 * same document. Type and member nodes are draggable and produce node elements laid out on a grid
 * by selection index. Tooltips are plain text flattened from the Roslyn symbols' XML doc comments.
 */
namespace VL.HDE;
using System;using System.Collections;using System.Collections.Generic;using System.Collections.ObjectModel;using System.Collections.Immutable;using System.ComponentModel;using System.Diagnostics;using System.Drawing;using System.Drawing.Design;using System.IO;using System.IO.Pipes;using System.Text;using System.Text.RegularExpressions;using System.Linq;using System.Windows;using System.Windows.Controls.DragNDrop;using System.Windows.Input;using System.Xml.Linq;using System.Windows.Data;
using VL.ExplorerTree.ViewModel;using VL.Lang.Symbols;using VL.Model;using VL.Lang.Platforms.Roslyn;using VL.AppServices.CompilerServices.CustomRegion;using VL.Core;using VL.ExplorerTree;using VL.HDE.PatchEditor;
using Microsoft.Extensions.Logging;
using static VL.Lang.Symbols.NodeDefinitionExtensions;
using Internal = VL.Model.Internal;
using ISymbol = Microsoft.CodeAnalysis.ISymbol;
using ITypeSymbol = Microsoft.CodeAnalysis.ITypeSymbol;
using IFieldSymbol = Microsoft.CodeAnalysis.IFieldSymbol;
using Solution = VL.Model.Solution;
using DocumentId = VL.Model.DocumentId;
static class Imports
{
    public static void Filter(Solution solution, ExplorerTreeViewModel tree, EditorControl patchEditor)
    {
        // With no selected canvas the id falls back to the default DocumentId; LoadAssemblies then
        // loads nothing unless some document has that identity.
        var docId = patchEditor.SelectedCanvas?.Document.Identity ?? default;
        LoadAssemblies(tree.Children, solution, docId);
    }

    static void LoadAssemblies(
    ObservableCollection<TreeNodeViewModel> children,
    Solution solution, DocumentId docId)
    {
        // If no document matches, or it yields no symbols, the children collection is left
        // untouched.
        var document = solution.Documents.Where(d => d.Identity == docId).FirstOrDefault();
        var documentSymbol = document?.GetDocSymbols();

        if (documentSymbol != null)
        {
            // The fourth argument is true on the assembly, namespace, type and folder levels and
            // false on the field, property, operation and event levels, whose LoadChildrenAction
            // is empty.
            General.LoadLevel(
                children,
                GetAssemblies,
                e => e.FileNameWithExtension,
                e => true,
                (e, n) =>
                {
                    n.LoadChildrenAction = childCollection => LoadAssemblyNamespaces(childCollection, solution, docId, e);
                }
                );
        }

        // Runs only through the LoadLevel call above, so documentSymbol is non-null here.
        // References are not de-duplicated, so an assembly reached through two dependencies
        // appears twice in the sequence.
        IEnumerable<ISymbolSource> GetAssemblies()
            => documentSymbol
            .Dependencies
            .SelectMany(d => d.References)
            .Where(s => s.IsForeign);
    }

    static void LoadAssemblyNamespaces(
    ObservableCollection<TreeNodeViewModel> children,
    Solution solution, DocumentId docId, ISymbolSource assembly)
    {
        General.LoadLevel(
            children,
            GetSymbols,
            e => e.Key.FullName,
            e => true,
            (e, n) =>
            {
                n.LoadChildrenAction = childCollection => LoadTypesOfNamespace(childCollection, solution, docId, e);
            }
            );

        // Flattens the symbol groups and keeps only top-level imported types; nested types are
        // reached through their declaring type's "Nested Types" folder. Types are grouped by their
        // original category and the groups are sorted case-insensitively by its full name.
        IEnumerable<IGrouping<Category, ImportedConcreteTypeSymbol>> GetSymbols()
            => assembly.DefinedSymbols
            .SelectMany(g => g)
            .OfType<ImportedConcreteTypeSymbol>()
            .Where(t => !t.IsNested)
            .GroupBy(t => t.OriginalCategory.Category)
            .OrderBy(g => g.Key.FullName, StringComparer.OrdinalIgnoreCase);
    }

    static void LoadTypesOfNamespace(
    ObservableCollection<TreeNodeViewModel> children,
    Solution solution, DocumentId docId, IEnumerable<ImportedConcreteTypeSymbol> typeSymbols)
    {
        General.LoadLevel(
            children,
            GetSymbols,
            e => e.Symbol.GetNameWithPrefix(),
            e => true,
            (e, n) =>
            {
                n.AllowDrag = true;
                FillToolTip(e.Symbol, n);
                n.GetDragData = (i, c) => GetTypeDragData(e, solution, docId, i, c);
                n.LoadChildrenAction = childCollection => LoadTypeMembers(childCollection, solution, docId, e);
            }
            );

        // OriginalName is cast to string so the case-insensitive comparer can be applied.
        IEnumerable<ImportedConcreteTypeSymbol> GetSymbols()
            => typeSymbols.OrderBy(t => (string)t.OriginalName, StringComparer.OrdinalIgnoreCase);
    }

    static void LoadTypeMembers(
    ObservableCollection<TreeNodeViewModel> children,
    Solution solution, DocumentId docId, ImportedConcreteTypeSymbol typeSymbol)
    {
        // Both reads are discarded; they only make the two properties evaluate here, before
        // GetTypeFolders and the member loaders read OperationDefinitions.
        _ = typeSymbol.Fields;
        _ = typeSymbol.OperationDefinitions;

        General.LoadLevel(
            children,
            GetSymbols,
            e => e,
            e => true,
            (e, n) =>
            {
                n.LoadChildrenAction = childCollection =>
                {
                    // The labels must match the strings yielded by GetTypeFolders exactly; any
                    // other label hits the default case and the folder gets no children.
                    switch (e)
                    {
                        case "Nested Types":
                            LoadTypeNestedTypes(childCollection, solution, docId, typeSymbol);
                            break;
                        // Static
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
                        // Instance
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
                        default:
                            break;
                    }
                };
            }
            );

        IEnumerable<string> GetSymbols() => GetTypeFolders(typeSymbol);
    }

    /// <summary>
    /// Enums always get just "Static Operations", whatever their members are. Other types get the
    /// folders in the fixed order below, each only when it has content; e.g. a type with one static
    /// method and one instance property yields "Static Operations" then "Instance Properties".
    /// </summary>
    static IEnumerable<string> GetTypeFolders(ImportedConcreteTypeSymbol typeSymbol)
    {
        if (typeSymbol.IsEnum())
            yield return "Static Operations";
        else
        {
            // Operations are split by IsStatic and then by exact runtime type, so a symbol counts
            // only under its own class, not a base class. Indexing an ILookup with a missing key
            // returns an empty sequence, so Any() is false instead of throwing.
            var lookupByIsStatic = typeSymbol.OperationDefinitions.GroupBy(o => o.IsStatic).ToLookup(g => g.Key);
            var statics = lookupByIsStatic[true].SelectMany(g => g).GroupBy(o => o.GetType()).ToLookup(g => g.Key);
            var members = lookupByIsStatic[false].SelectMany(g => g).GroupBy(o => o.GetType()).ToLookup(g => g.Key);

            if (typeSymbol.NestedTypes.Any()) yield return "Nested Types";
            if (statics[typeof(ImportedFieldGetNodeDefinitionSymbol)].Any()) yield return "Static Fields";
            if (statics[typeof(ImportedPropertyOperationDefinitionSymbol)].Any()) yield return "Static Properties";
            if (statics[typeof(ImportedMethodOperationDefinitionSymbol)].Any()) yield return "Static Operations";
            if (statics[typeof(ImportedEventOperationDefinitionSymbol)].Any()) yield return "Static Events";
            if (members[typeof(ImportedFieldGetNodeDefinitionSymbol)].Any()) yield return "Instance Fields";
            if (members[typeof(ImportedPropertyOperationDefinitionSymbol)].Any()) yield return "Instance Properties";
            if (members[typeof(ImportedMethodOperationDefinitionSymbol)].Any()) yield return "Instance Operations";
            if (members[typeof(ImportedEventOperationDefinitionSymbol)].Any()) yield return "Instance Events";
        }
    }

    /// <summary>
    /// Nested types are wired exactly like top-level types and load their members through
    /// LoadTypeMembers, so nesting of any depth can be browsed.
    /// </summary>
    static void LoadTypeNestedTypes(
    ObservableCollection<TreeNodeViewModel> children,
    Solution solution, DocumentId docId, ImportedConcreteTypeSymbol typeSymbol)
    {
        General.LoadLevel(
            children,
            GetSymbols,
            e => e.Name,
            e => true,
            (e, n) =>
            {
                n.AllowDrag = true;
                FillToolTip(e.Symbol, n);
                n.GetDragData = (i, c) => GetTypeDragData(e, solution, docId, i, c);
                n.LoadChildrenAction = childCollection => LoadTypeMembers(childCollection, solution, docId, e);
            }
            );

        IEnumerable<ImportedConcreteTypeSymbol> GetSymbols()
            => typeSymbol.NestedTypes.OrderBy(o => o.Symbol.Name, StringComparer.OrdinalIgnoreCase);
    }

    static void LoadTypeFields(
    ObservableCollection<TreeNodeViewModel> children,
    Solution solution, DocumentId docId, ImportedConcreteTypeSymbol typeSymbol, bool isStatic)
    {
        General.LoadLevel(
            children,
            GetSymbols,
            e => e.Name,
            e => false,
            (e, n) =>
            {
                n.AllowDrag = true;
                FillToolTip(e.Symbol, n);
                n.GetDragData = (i, c) => GetOperationDragData(e, solution, docId, i, c);
                n.LoadChildrenAction = childCollection =>
                {
                };
            }
            );

        // Both field getter and setter definitions are included, so a writable field can show up
        // twice under the same name. Static-ness is taken from the underlying Roslyn field symbol.
        IEnumerable<ImportedNodeDefinitionSymbol<IFieldSymbol>> GetSymbols()
            => typeSymbol.OperationDefinitions
            .Where(d => d is ImportedFieldGetNodeDefinitionSymbol || d is ImportedFieldSetNodeDefinitionSymbol)
            .Cast<ImportedNodeDefinitionSymbol<IFieldSymbol>>()
            .Where(op => op.Symbol.IsStatic == isStatic)
            .OrderBy(o => o.Symbol.Name, StringComparer.OrdinalIgnoreCase);
    }

    static void LoadTypeProperties(
    ObservableCollection<TreeNodeViewModel> children,
    Solution solution, DocumentId docId, ImportedConcreteTypeSymbol typeSymbol, bool isStatic)
    {
        General.LoadLevel(
            children,
            GetSymbols,
            e => e.Symbol.MethodSignature().Replace("get_", "").Replace("set_", "> "),
            e => false,
            (e, n) =>
            {
                n.AllowDrag = true;
                FillToolTip(e.Symbol, n);
                n.GetDragData = (i, c) => GetOperationDragData(e, solution, docId, i, c);
                n.LoadChildrenAction = childCollection =>
                {
                };
            }
            );

        // Sorting strips both accessor prefixes so a property's getter and setter sort together;
        // ThenBy on parameter count puts the getter (0 parameters for Width) before the setter (1
        // parameter).
        IEnumerable<ImportedPropertyOperationDefinitionSymbol> GetSymbols()
            => typeSymbol.OperationDefinitions
            .OfType<ImportedPropertyOperationDefinitionSymbol>()
            .Where(op => op.IsStatic == isStatic)
            .OrderBy(o => o.Symbol.Name.Replace("get_", "").Replace("set_", ""), StringComparer.OrdinalIgnoreCase)
            .ThenBy(o => o.Symbol.Parameters.Length);
    }

    static void LoadTypeOperations(
    ObservableCollection<TreeNodeViewModel> children,
    Solution solution, DocumentId docId, ImportedConcreteTypeSymbol typeSymbol, bool isStatic)
    {
        General.LoadLevel(
            children,
            GetSymbols,
            e => e.Symbol.MethodSignature(),
            e => false,
            (e, n) =>
            {
                n.AllowDrag = true;
                FillToolTip(e.Symbol, n);
                n.GetDragData = (i, c) => GetOperationDragData(e, solution, docId, i, c);
                n.LoadChildrenAction = childCollection =>
                {
                };
            }
            );

        // Overloads sort together by name and then from fewest to most parameters.
        IEnumerable<ImportedMethodOperationDefinitionSymbol> GetSymbols()
            => typeSymbol.OperationDefinitions
            .OfType<ImportedMethodOperationDefinitionSymbol>()
            .Where(op => op.IsStatic == isStatic)
            .OrderBy(o => o.Symbol.Name, StringComparer.OrdinalIgnoreCase)
            .ThenBy(o => o.Symbol.Parameters.Length);
    }

    static void LoadTypeEvents(
    ObservableCollection<TreeNodeViewModel> children,
    Solution solution, DocumentId docId, ImportedConcreteTypeSymbol typeSymbol, bool isStatic)
    {
        General.LoadLevel(
            children,
            GetSymbols,
            e => e.Name,
            e => false,
            (e, n) =>
            {
                n.AllowDrag = true;
                FillToolTip(e.Symbol, n);
                n.GetDragData = (i, c) => GetOperationDragData(e, solution, docId, i, c);
                n.LoadChildrenAction = childCollection =>
                {
                };
            }
            );

        IEnumerable<ImportedEventOperationDefinitionSymbol> GetSymbols()
            => typeSymbol.OperationDefinitions
            .OfType<ImportedEventOperationDefinitionSymbol>()
            .Where(op => op.IsStatic == isStatic)
            .OrderBy(o => o.Symbol.Name, StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Types and members without a doc comment get no tooltip.
    /// </summary>
    static void FillToolTip(ISymbol e, TreeNodeViewModel n)
    {
        var docComment = e.GetDocumentationCommentXml();
        if (string.IsNullOrWhiteSpace(docComment))
            return;

        try
        {
            // The doc comment is a fragment with several top-level elements (summary, remarks, …),
            // so it is wrapped in a root element to make it parseable. A parse failure is
            // swallowed before any tooltip property is set, leaving the node without a tooltip.
            var doc = XElement.Parse("<X>" + docComment + "</X>");
            n.HasToolTip = true;
            n.ToolTipHeader = n.Text;
            // The dynamic cast picks the ProcessHelp overload matching e's runtime type, e.g. the
            // ITypeSymbol one for type symbols.
            n.ToolTipContent = ProcessHelp((dynamic)e, doc);
        }
        catch { }
    }

    /// <summary>
    /// Type help is the summary, then the type parameter lines, then remarks. On any exception the
    /// error is logged and null is returned as the tooltip content.
    /// </summary>
    static string ProcessHelp(ITypeSymbol type, XElement xElem)
    {
        var sb = new StringBuilder();
        try
        {
            var summary = xElem.Element("summary");
            if (summary != null)
            {
                ReplaceSeeCrefTags(summary);
                ReplaceCAndCodeTags(summary);

                sb.Append(summary.Value.Trim());
            }

            AppendTypeParamHelp(xElem, sb);
            ProcessRemarks(xElem, sb);

            return sb.ToString();
        }
        catch (Exception e)
        {
            AppHost.Global.DefaultLogger.LogError(e, "Processing XML help text failed for type: " + type.Name);
        }

        return null;
    }

    /// <summary>
    /// Unlike the type overload, paramref tags in the summary are resolved too, and remarks come
    /// before type parameter lines.
    /// </summary>
    static string ProcessHelp(ISymbol member, XElement xElem)
    {
        var sb = new StringBuilder();

        try
        {
            var summaryElem = xElem.Element("summary");
            if (summaryElem != null)
            {
                ReplaceSeeCrefTags(summaryElem);
                ReplaceParamRefs(summaryElem);
                ReplaceCAndCodeTags(summaryElem);

                sb.Append(summaryElem.Value.Trim());
            }

            ProcessRemarks(xElem, sb);

            AppendTypeParamHelp(xElem, sb);

            return sb.ToString();
        }
        catch (Exception e)
        {
            AppHost.Global.DefaultLogger.LogError(e, "Processing XML help text failed for member: " + member.Name);
        }

        return null;
    }

    /// <summary>
    /// Works on the given element itself rather than on a child summary; a null element gives an
    /// empty string. c and code tags are not rewritten here.
    /// </summary>
    static string ProcessHelp(IPinDefinitionSymbol param, XElement xElem)
    {
        var sb = new StringBuilder();

        try
        {
            if (xElem != null)
            {
                ReplaceSeeCrefTags(xElem);
                ReplaceParamRefs(xElem);

                sb.Append(xElem.Value.Trim());
            }

            return sb.ToString();
        }
        catch (Exception e)
        {
            AppHost.Global.DefaultLogger.LogError("Processing XML help text failed for parameter: " + param.Name);
            Console.WriteLine(e);
        }

        return null;
    }

    /// <summary>
    /// Remarks go on a new line prefixed with "Remarks: ". The tags are rewritten in place before
    /// Value flattens the element to text.
    /// </summary>
    static void ProcessRemarks(XElement xElem, StringBuilder sb)
    {
        var remarksElem = xElem.Element("remarks");
        if (remarksElem != null)
        {
            sb.AppendLine();
            sb.Append("Remarks: ");
            ReplaceSeeCrefTags(remarksElem);
            ReplaceParamRefs(remarksElem);
            ReplaceCAndCodeTags(remarksElem);
            ReplaceParamgraphTags(remarksElem);
            sb.Append(remarksElem.Value.Trim());
        }
    }

    /// <summary>
    /// Elements only returns direct children, so tags nested inside each para are rewritten first;
    /// a self-closing see element has no text, and Value would otherwise drop it. ToArray snapshots
    /// the children because ReplaceWith changes the tree during the loop, which every rewrite
    /// helper below relies on too.
    /// </summary>
    static void ReplaceParamgraphTags(XElement xElement)
    {
        foreach (var pElem in xElement.Elements("para").ToArray())
        {
            ReplaceSeeCrefTags(pElem);
            ReplaceParamRefs(pElem);
            ReplaceCAndCodeTags(pElem);
            pElem.ReplaceWith(pElem.Value.Trim());
        }
    }

    /// <summary>
    /// Each paramref becomes plain text: the name attribute, else the cref attribute, else the word
    /// "parameter".
    /// </summary>
    static void ReplaceParamRefs(XElement xElement)
    {
        foreach (var paramRefElem in xElement.Elements("paramref").ToArray())
        {
            var paramName = "parameter";

            // check first name attribute
            var nameAttr = paramRefElem.Attribute("name");
            if (nameAttr != null) paramName = nameAttr.Value;
            else
            {
                // fallback (maybe this is not needed - we got parameters with cref attributes to names in our library - using also name attribute for safety)
                var crefAttr = paramRefElem.Attribute("cref");
                if (crefAttr != null)
                    paramName = crefAttr.Value;
            }

            // Characters before the first letter, digit or underscore are dropped and all later
            // ones kept, e.g. "@value" becomes "value" while "a.b" stays "a.b". A name with no
            // such character becomes an empty string.
            if (paramName != "parameter")
            {
                var sb = new StringBuilder();
                bool inId = false;
                foreach (var c in paramName)
                {
                    if (inId || c == '_' || char.IsLetterOrDigit(c))
                    {
                        sb.Append(c);
                        inId = true;
                    }
                }
                paramName = sb.ToString();
            }

            paramRefElem.ReplaceWith(paramName);
        }
    }

    /// <summary>
    /// A see element with a cref is replaced by the raw cref text, unchanged. See elements without
    /// cref stay in place and contribute only their inner text when Value is read.
    /// </summary>
    static void ReplaceSeeCrefTags(XElement xElement)
    {
        foreach (var seeElem in xElement.Elements("see").ToArray())
        {
            var cref = seeElem.Attribute("cref")?.Value;
            if (cref != null)
            {
                var typeName = cref;
                seeElem.ReplaceWith(typeName);
            }
        }
    }

    /// <summary>
    /// Inline c tags become their trimmed text; code blocks become an untrimmed block framed by a
    /// line break, a "Code: " header line and a trailing line break.
    /// </summary>
    static void ReplaceCAndCodeTags(XElement xElement)
    {
        foreach (var cElem in xElement.Elements("c").ToArray())
            cElem.ReplaceWith(cElem.Value.Trim());

        foreach (var cElem in xElement.Elements("code").ToArray())
        {
            var sb = new StringBuilder();

            sb.AppendLine();
            sb.AppendLine("Code: ");

            sb.Append(cElem.Value);
            sb.AppendLine();

            cElem.ReplaceWith(sb.ToString());
        }
    }

    /// <summary>
    /// Each type parameter becomes a line "Name: description". A typeparam without a name attribute
    /// throws here, which the calling ProcessHelp catches, so the whole tooltip content becomes
    /// null.
    /// </summary>
    static void AppendTypeParamHelp(XElement xElement, StringBuilder sb)
    {
        foreach (var typeParamElem in xElement.Elements("typeparam").ToArray())
        {
            var typeParamName = typeParamElem.Attribute("name").Value;

            ReplaceSeeCrefTags(typeParamElem);
            ReplaceParamRefs(typeParamElem);

            sb.AppendLine(typeParamName + ": " + typeParamElem.Value.Trim());
        }
    }

    /// <summary>
    /// Builds a node for a dragged type: a patch holding a canvas and a hidden process definition,
    /// wrapped in a node referencing the forward type region and annotated with the type. Layout
    /// uses 280-wide columns and rows 50 apart starting at y = -30; e.g. item 4 of 9 gets column 1,
    /// row 1 and bounds (280, 20, 100, 25).
    /// </summary>
    static object GetTypeDragData(ImportedConcreteTypeSymbol type, Solution solution, DocumentId docId, int index, int selectionCount)
    {
        CalcGridIndices(index, selectionCount, out var indexX, out var indexY);
        var bounds = new Rectangle2(indexX * 280, 0 - 30 + indexY * 50, 100, 25);

        var resolver = solution.Documents.FirstOrDefault(d => d.Identity == docId).GetResolver();

        var canvas = Internal.Canvas.Create();
        var importDefinition = Internal.ProcessDefinition.Create()
            .WithIsHidden(true)
            .AttachSerializedId();

        var patch = Internal.Patch.Create(children: ImmutableArray.Create<Internal.Element>(canvas, importDefinition), name: default(NameAndVersion));
        var reference = type.ToTypeReference(resolver) as TypeReference;

        var nodeBuilder = Internal.Node.Create(children: ImmutableArray.Create<Internal.Element>(patch), bounds: bounds, name: type.GetNameAsForwardedType(), nodeReference: ChoiceBasedNodeReference.ForwardTypeRegionRef, typeAnnotation: reference).AttachSerializedId();
        var node = nodeBuilder.CreateRed();

        // Enum types get the static node definition kind.
        if (type.IsEnum())
        {
            if (node is Node n)
                node = n.WithNodeDefinitionKind(NodeDefinitionKind.Static);
        }

        return node;
    }

    /// <summary>
    /// Strips the generic arity suffix after the last backtick, keeping the version part; e.g.
    /// "List`1" becomes "List".
    /// </summary>
    static NameAndVersion GetNameAsForwardedType(this IConcreteTypeSymbol type)
    {
        var typeName = type.Name.NamePart;

        if (typeName.Contains("`"))
        {
            return new NameAndVersion(typeName.Substring(0, typeName.LastIndexOf("`")), type.Name.VersionPart);
        }

        return type.Name;
    }

    /// <summary>
    /// Up to two selected items stack in one column. For more, the value named row is the number of
    /// items per row, floor(sqrt(count)); e.g. count 10 gives 3 per row, and item 7 lands at indexX
    /// 1, indexY 2.
    /// </summary>
    static void CalcGridIndices(int i, int count, out int indexX, out int indexY)
    {
        indexX = 0;
        indexY = i;

        if (count > 2)
        {
            var row = (int)Math.Sqrt(count);
            indexY = Math.DivRem(i, row, out indexX);
        }
    }

    /// <summary>
    /// Builds a node for a dragged member: an operation definition node whose patch holds one node
    /// calling the member, carrying its public pins. Items are placed on a 280 by 150 grid, and the
    /// inner node sits at the same position with a 10 by 10 size.
    /// </summary>
    static object GetOperationDragData(INodeDefinitionSymbol e, Solution solution, DocumentId docId, int index, int selectionCount)
    {
        CalcGridIndices(index, selectionCount, out var indexX, out var indexY);
        var bounds = new Rectangle2(indexX * 280, indexY * 150, 100, 50);
        var pinBounds = new Rectangle2(bounds.Position, new Size2(10, 10));
        var resolver = solution.Documents.FirstOrDefault(d => d.Identity == docId).GetResolver();

        Node node = Internal.Node.Create(bounds: pinBounds, name: e.Name, nodeReference: e.ToNodeReference(resolver)).AttachSerializedId().CreateRed() as Node;
        var pins = new List<Internal.Pin>();
        foreach (var parameter in e.GetPins())
            if (parameter.Visibility == PinVisibility.Public)
                pins.Add(Internal.Pin.Create(parameter.Name, parameter.Kind));
        // WithChildren replaces the node's whole child list with the public pins just created.
        node = node.Green.WithChildren(pins.ToImmutableArray()).CreateRed() as Node;
        node = PatchedNodeSymbol.TrySimplifyPinRefs(node, e, resolver);

        // The wrapping patch is marked generic when the member's definition is parameterized.
        var patch = Internal.Patch.Create(children: ImmutableArray.Create<Internal.Element>(node.Green), isGeneric: e.IsParameterized());
        var nodeBuilder = Internal.Node.Create(children: ImmutableArray.Create<Internal.Element>(patch), bounds: bounds, name: e.Name, nodeReference: ChoiceBasedNodeReference.OperationDefinitionRef).AttachSerializedId();
        return nodeBuilder.CreateRed() as Node;
    }

    /// <summary>
    /// Prepares pasting the nodes and returns them in the corresponding clipboard format.
    /// </summary>
    public static DataObject PrepareDragData(DragContent content)
    {
        // Only Node items of the drag are serialized; any other item is ignored.
        var nodes = content.Items.OfType<Node>();
        var importedElements = new HashSet<Element>();
        var copiedText = CopyPasteHelper.SerializeSelection(nodes, false, markedElements: importedElements);
        return new DataObject(DataFormats.StringFormat, copiedText);
    }

    /// <summary>
    /// Offsets a node downward by its index using the same row spacing as the drag data: 150 per
    /// step for operation definitions, 50 otherwise, so index 2 moves by 300 or 100.
    /// </summary>
    static Node DistributeNode(Node n, int i, Canvas c)
    {
        if (n.NodeReference == ChoiceBasedNodeReference.OperationDefinitionRef)
            return n.YieldReturn().MoveBy(new Point2(0, i * 150), c) as Node;
        else
            return n.YieldReturn().MoveBy(new Point2(0, i * 50), c) as Node;
    }
}
