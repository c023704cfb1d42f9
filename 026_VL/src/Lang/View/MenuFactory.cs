using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using VL.Core;
using VL.Core.Viewer;
using VL.HDE.PatchEditor;
using VL.HDE.PatchEditor.Editors;
using VL.Lang.Menu;
using VL.Lang.Platforms;
using VL.Lang.Symbols;
using VL.Model;
using VL.Skia;
using VL.UI.Forms.PatchEditor.Commands;
using static VL.Lang.Symbols.PatchAndDataflowHelpers;
using Keys = VL.Lib.IO.Keys;

namespace VL.Lang.View
{
    internal class MenuFactory
    {
        public EditorControl TheEditorControl { get; }

        public CanvasWindow CanvasWindow { get; }
        public CanvasView SelectedCanvasView => CanvasWindow.CanvasView;

        static VL.Model.Point2 FDuplicateOrigPosition = new VL.Model.Point2(0, 0);
        static VL.Model.Point2 FDuplicateDirection = new VL.Model.Point2(0, 0);
        public bool DuplicateInAction = false;

        public MenuFactory(EditorControl editorControl, CanvasWindow canvasWindow)
        {
            TheEditorControl = editorControl;
            this.CanvasWindow = canvasWindow;
        }

        internal static IEnumerable<Canvas> TryGetDefiningCanvas(IEnumerable<Node> nodes)
        {
            foreach (var node in nodes)
            {
                var definingCanvas = node.GetDefiningCanvas();
                if (definingCanvas != null)
                    yield return definingCanvas;
            }
        }

        class LazyMenuEntry : IMenuEntry
        {
            public LazyMenuEntry(string name, bool containsShortcutKeys, Func<IEnumerable<IMenuEntry>> entryFactory)
            {
                this.Name = name;
                this.ContainsShortcutKeys = containsShortcutKeys;
                this.Entries = EnumerableEx.Defer(entryFactory);
            }

            public bool? Checked { get; set; }

            public bool ContainsShortcutKeys { get; }

            public IReadOnlyList<IMenuEntry> ContextEntries { get; } = Array.Empty<IMenuEntry>();

            public bool Enabled => true;

            public IEnumerable<IMenuEntry> Entries { get; }

            public MessageSeverity MessageSeverity => Entries.Aggregate(MessageSeverity.None, (acc, entry) => acc.MaxSeverity(entry.MessageSeverity));

            public string Name { get; }

            public Keys ShortcutKeys => Keys.None;

            public bool ShowExpander => false;

            public object Tag { get; set; }

            public string Tooltip => String.Empty;

            public bool Visible => true;

            public void Click()
            {
            }
        }

        public IMenuEntry GetDefinitionMenu(Node node, CanvasView canvasView)
        {
            return new LazyMenuEntry("Definition", true, GetDefinitionMenuEntries);

            IEnumerable<IMenuEntry> GetDefinitionMenuEntries()
            {
                yield return GetOpenMenuEntry(node, canvasView);
                yield return GetGoToMenuEntry(node, canvasView);

                if (TryGetEditableDefinitionId(node, out var definitionId))
                {
                    yield return GetCutDefinitionMenuEntry(node, definitionId, canvasView);
                    yield return GetRenameDefinitionMenuEntry(node, definitionId, canvasView);
                }
            }
        }

        public IMenuEntry GetOpenMenuEntry(Node node, CanvasView canvasView)
        {
            var openAction = TheEditorControl.GetOpenCanvasOfNodeAction(node, true, canvasView);
            return new MenuEntry("Open", action: _ => TheEditorControl.Session.RunAndForget(openAction), enabled: () => openAction != null);
        }

        public IMenuEntry GetGoToMenuEntry(Node node, CanvasView canvasView)
        {
            var gotoAction = TheEditorControl.GetGotoDefinitionAction(node);
            return new MenuEntry("Goto", action: _ => TheEditorControl.Session.RunAndForget(gotoAction), enabled: () => gotoAction != null);
        }

        IMenuEntry GetRenameDefinitionMenuEntry(Node node, UniqueId definitionId, CanvasView canvasView)
        {
            return new MenuEntry("Rename", Shortcuts.RenameDefinition, action: e =>
            {
                var definition = ((DevEnvHost)canvasView.Session).CurrentSolution.GetDescendent(definitionId);
                if (definition == null)
                    return;

                if (canvasView.ModelToViewMap.TryGetValue(node.Identity, out var modelView))
                {
                    if (modelView is NodeView nodeView)
                    {
                        // Start editing the name in the UI
                        nodeView.EditMainText = true;

                        System.IDisposable? subscription = null;
                        subscription = nodeView.MainTextChanged.Subscribe(newName =>
                        {
                            subscription?.Dispose();

                            if (newName == null)
                                return; // aborted

                            var nameAndVersion = (VL.Model.NameAndVersion)newName;

                            Model.Solution newSolution;
                            if (definition is VL.Model.Patch patch)
                            {
                                newSolution = patch.WithName(nameAndVersion).Solution;
                            }
                            else
                            {
                                var definitionNode = definition.SelfOrParentDefinition;
                                newSolution = definitionNode.WithName(nameAndVersion).Solution;
                            }

                            newSolution = canvasView.SyncViewAndModel(newSolution, true, true);

                            newSolution.MakeCurrent();
                        });
                    }
                }
            });
        }

        IMenuEntry GetCutDefinitionMenuEntry(Node node, UniqueId definitionId, CanvasView canvasView)
        {
            return new MenuEntry("Cut", Shortcuts.CutDefinition, action: e =>
            {
                var definitionElement = ((DevEnvHost)canvasView.Session).CurrentSolution.GetDescendent(definitionId);
                if (definitionElement == null)
                    return;

                var definitionNode = definitionElement is ProcessDefinition p 
                    ? p.ParentDefinition 
                    : definitionElement.SelfOrParentDefinition;

                CopyElements([definitionNode]);
                DeleteElements([definitionNode]);
            });
        }

        bool TryGetEditableDefinitionId(Node node, out UniqueId id)
        {
            if (node.GetSymbol() is INodeSymbol nodeSymbol &&
                nodeSymbol.NodeDefinition is ISymbol definition &&
                definition.SymbolSource is DocSymbols docSymbols && 
                !docSymbols.IsPreCompiled)
            {
                id = definition.UniqueId;
                return true;
            }
            id = default;
            return false;
        }

        public IEnumerable<IMenuEntry> GetInstanceSpecifcMenuEntries(NodeOrRegionView nodeView)
        {
            var patchHandle = nodeView.CanvasView.PatchHandle;
            var nodeHandle = patchHandle.TryMoveIntoProcessNode(nodeView.Node);

            if (nodeHandle is null)
                yield break;

            var nodes = TheEditorControl.Session.GetRegisteredNodes();
            foreach (var candidate in nodes)
            {
                if (candidate is VL.Core.Commands.IHasCommands hasCommands && nodeHandle.NodePath == candidate.Context.Path)
                {
                    foreach ((var name, var command) in hasCommands.Commands)
                    {
                        yield return new MenuEntry(name,
                            action: _ => command.Execute(),
                            enabled: () => command.IsEnabled);
                    }
                }
            }
        }

        public IMenuEntry GetShowMenuEntry(Node node, CanvasView canvasView)
        {
            if (node.IsAnyDefinition)
                return null;

            var nodePath = (node.GetSymbol() as INodeSymbol)?.NodeDefinition.FilePath?.Replace('/', System.IO.Path.DirectorySeparatorChar);
            if (nodePath != null)
                return new MenuEntry("Show in Explorer",
                    action: _ => Process.Start("explorer.exe", "/select, \"" + nodePath + "\""));
            return null;
        }

        public IEnumerable<IMenuEntry> GetContextMenu(CanvasView canvasView, IEnumerable<ElementView> selection, RectangleF bounds, bool? moveUp)
        {
            var currentSelection = selection.Select(v => v.Model).Where(e => e is Node or Pad or Canvas or Link or ControlPoint).Memoize();
            var nodes = currentSelection.OfType<Node>();

            if (nodes.One())
            {
                var node = nodes.First();

                yield return GetDefinitionMenu(node, canvasView);

                foreach (var entry in GetInstanceSpecifcMenuEntries(selection.OfType<NodeOrRegionView>().First()))
                    yield return entry;
            }
            else
            {
                var canvasesToOpen = TryGetDefiningCanvas(currentSelection.OfType<Node>());
                canvasesToOpen = canvasesToOpen.Concat(currentSelection.OfType<Canvas>());
                if (canvasesToOpen.Any())
                {
                    yield return new MenuEntry("Open", action: e => TheEditorControl.OpenCanvases(canvasesToOpen));
                }
            }

            var roots = currentSelection.Reduce();
            var topElement = roots.Select(e => e is Link l ? l.Source.SourcePatch : e).GetTopElement();
            if (topElement is ControlPoint controlPoint && controlPoint.Parent is Node controlPointNode)
                topElement = controlPointNode.Patches.FirstOrDefault() ?? topElement;

            var masterPatch = topElement?.SelfOrImmediateMasterPatch;
            if (masterPatch != null)
            {
                var assignableElements =
                    masterPatch.ActualChildren
                        .Where(roots.Contains)
                        .Concat(roots.OfType<Link>())
                        .ToArray();

                if (assignableElements.Any())
                    yield return new LazyMenuEntry("Assign", false, () => GetAssignMenu(masterPatch, assignableElements));
            }

            {
                var parentDefinition = topElement?.ParentNode;
                if (parentDefinition != null)
                {
                    var canvases = parentDefinition.Children;
                    var subPatches = canvases.OfType<VL.Model.Patch>();

                    if (subPatches.Many())
                    {
                        var moveableElements = subPatches.SelectMany(p => p.ActualChildren.Where(roots.Contains)).ToArray();
                        if (moveableElements.Any())
                            yield return new LazyMenuEntry("Assign", false, () => GetInsertMenu(subPatches, moveableElements));
                    }
                }
            }

            var singleElement = currentSelection.SingleOrDefaultIfNoneOrMany();
            if (singleElement != null)
            {
                if (singleElement is Pad p)
                    yield return new LazyMenuEntry("Replace", false, () => GetReplacePadMenu(p));

                if (singleElement is DataHub || singleElement is Node)
                {
                    var elementView = canvasView.ModelToViewMap[singleElement.Identity];
                    yield return new MenuEntry("Configure", action: e => canvasView.ShowInspektor(elementView));
                }

                if (canvasView.Session.SessionConfiguration.EnableAttributesEditor && TryGetAttributeableElement(singleElement, out var attributeableElement))
                {
                    yield return new MenuEntry("Configure Attributes", action: _ => canvasView.ShowAttributeInspektor(attributeableElement));
                }
            }

            NodeOrPatch nodeOrPatch;
            if (currentSelection.None())
                nodeOrPatch = canvasView.GetPatch(bounds.Location);
            else
                nodeOrPatch = currentSelection.GetCommonAncestor().GetSelfAndAncestors().OfType<NodeOrPatch>().FirstOrDefault();

            if (nodeOrPatch != null && nodeOrPatch.ParentDefinition != null)
            {
                var elementsWithoutLinks = currentSelection.Where(e => !(e is Link));
                if (elementsWithoutLinks.Any())
                    yield return new LazyMenuEntry("Surround", false, () => GetSurroundMenu(elementsWithoutLinks, bounds, nodeOrPatch, canvasView.Canvas));
            }

            // Edit Submenu
            yield return new LazyMenuEntry("Edit", true, () => GetEditMenu(canvasView.Canvas));

            if (nodes.One())
            {
                var showMenuEntry = GetShowMenuEntry(nodes.First(), canvasView);
                if (showMenuEntry != null)
                    yield return showMenuEntry;
            }

            yield return new MenuSeparator();

            // Layout Submenu
            var layoutEntries = GetLayoutMenu(canvasView.GetPatch(bounds.Location), currentSelection, bounds, moveUp);
            if (layoutEntries.Any())
                yield return new LazyMenuEntry("Layout", true, () => layoutEntries);

            // Link select submenu
            if (selection.OfType<LinkView>().One())
            {
                yield return new LazyMenuEntry("Select", true, () => GetLinkSelectMenu(canvasView));
            }

            yield return new MenuEntry("Compile", Shortcuts.Compile, action: e => canvasView.Canvas.Touch().UpdateChildren((Node n) => n.IsAnyDefinition ? n.Touch() : n).Solution.MakeCurrent())
            {
                Tooltip = "Trigger a local recompile. This also happens after each patch change.",
            };
            yield return new MenuEntry("Recompile", action: e => canvasView.EditorControl.Session.Recompile())
            {
                Tooltip = "Recompiles the whole solution. Reduces overall memory usage.",
            };

            yield return new MenuEntry("Search MSDN", Shortcuts.SearchMSDN, action: SearchMSDN, enabled: () => CurrentSelection.OfType<Node>().Any())
            {
                Visible = false,
            };

            yield return new MenuEntry("Help", Shortcuts.Help, action: OpenHelpPatch, enabled: () => CurrentSelection.OfType<Node>().Any())
            {
                Visible = false,
            };
        }

        static bool TryGetAttributeableElement(Model.Element element, out Element targetElement)
        {
            switch (element)
            {
                case ControlPoint cp:
                    if (cp.ReferencedHub is Pin pin)
                    {
                        targetElement = pin;
                        return true;
                    }
                    break;

                case Pad pad when pad.Slot is not null:
                    targetElement = pad.Slot;
                    return true;

                case Slot slot:
                    targetElement = slot;
                    return true;

                case Node node when node.IsAnyDefinition:
                    targetElement = node;
                    return true;

                case Patch patch:
                    if (patch.Parent is Patch { ParentNode.IsAnyDefinition: true })
                    {
                        targetElement = patch;
                        return true;
                    }
                    break;
            }

            targetElement = null;
            return false;
        }

        public IEnumerable<IMenuEntry> GetEditMenu(Canvas canvas)
        {
            var session = ((DevEnvHost)canvas.Session);
            yield return new MenuEntry("Undo", Shortcuts.Undo, action: _ => session.Undo(canvas), enabled: () => session.CanUndo(canvas));
            yield return new MenuEntry("Redo", Shortcuts.Redo, action: _ => session.Redo(canvas), enabled: () => session.CanRedo(canvas));
            
            // This is an alias so that ctrl+shift+Z works for redo as well.
            yield return new MenuEntry("Redo", Keys.Control | Keys.Shift | Keys.Z, _ => session.Redo(canvas), enabled: () => session.CanRedo(canvas)) 
            { 
                Visible = false,
            };

            yield return new MenuEntry("Cut", Shortcuts.Cut, Cut, () => CurrentSelection.Any());
            yield return new MenuEntry("Copy", Shortcuts.Copy, Copy, () => CurrentSelection.Any());
            yield return new MenuEntry("Paste", Shortcuts.Paste, Paste);
            yield return new MenuEntry("Duplicate", Shortcuts.Duplicate, (e) => Duplicate(false), enabled: () => CurrentSelection.Any());
            yield return new MenuEntry("Duplicate with context", Shortcuts.DuplicateWithContext, (e) => Duplicate(true), enabled: () => CurrentSelection.Any());
            yield return new MenuEntry("Pack", Shortcuts.Pack, _ => PackCommand.Run(CanvasWindow.CanvasView, canvas, CurrentSelection.OfType<Element>(), false, false), enabled: () => CurrentSelection.OfType<Element>().Any());
            yield return new MenuEntry("Packell", Shortcuts.Packell, _ => PackCommand.Run(CanvasWindow.CanvasView, canvas, CurrentSelection.OfType<Element>(), true, false), enabled: () => CurrentSelection.OfType<Element>().Any());
            yield return new MenuEntry("Unpack", Shortcuts.Unpack, _ => PackCommand.Run(CanvasWindow.CanvasView, canvas, CurrentSelection.OfType<Element>(), false, true), enabled: () => CurrentSelection.OfType<Element>().Any());
            yield return new MenuEntry("Unpackell", Shortcuts.Unpackell, _ => PackCommand.Run(CanvasWindow.CanvasView, canvas, CurrentSelection.OfType<Element>(), true, true), enabled: () => CurrentSelection.OfType<Element>().Any());
            yield return new MenuEntry("Delete", Shortcuts.Delete, action: Delete, enabled: () => CurrentSelection.OfType<Element>().Any());
            yield return new MenuEntry("Select All", Shortcuts.SelectAll, SelectAll) { Visible = false };
            yield return new MenuEntry("Deselect All", Shortcuts.DeselectAll, DeselectAll) { Visible = false };

            var datahubs = CurrentSelection.OfType<DataHub>();
            if (datahubs.Any())
            {
                yield return new MenuEntry("Bake Annotation", action: _ => BakeAnnotation(datahubs), enabled: () => datahubs.Any());
                yield return new MenuEntry("Clear Annotation", action: _ => ClearAnnotation(datahubs), enabled: () => datahubs.Any());
            }

            var nodes = CurrentSelection.OfType<Node>().ToArray();

            foreach (var entry in CurrentSelection.CreateMenuEntries(canvas?.Document))
                yield return entry;

            if (nodes.Any())
            {
                yield return new MenuEntry("Expose Pins", action: _ => ExposePins(nodes).MakeCurrent());
                yield return new MenuEntry("Reorder pins by links", action: _ => ReorderPinsByLinks(nodes).MakeCurrent());
            }

            {
                Lazy<Solution> cleared = new(() => ClearDynamicPins(nodes));
                Solution solution = CurrentSelection.GetSolution();

                yield return new MenuEntry("Clear dynamic pins", action: _ => cleared.Value.MakeCurrent(), enabled: () => solution != cleared.Value);

                if (CurrentSelection.OfType<Node>().Any())
                {
                    foreach (var entry in MenuWithVisibility("Add Input Pin" , Shortcuts.AddInput , Shortcuts.AddInputAlt , true , 0))
                        yield return entry;

                    foreach (var entry in MenuWithVisibility("Remove Input Pin", Shortcuts.RemoveInput, Shortcuts.RemoveInputAlt, false, 0))
                        yield return entry;

                    foreach (var entry in MenuWithVisibility("Add Output Pin", Shortcuts.AddOutput, Shortcuts.AddOutputAlt, true, -1))
                        yield return entry;

                    foreach (var entry in MenuWithVisibility("Remove Output Pin", Shortcuts.RemoveOutput, Shortcuts.RemoveOutputAlt, false, -1))
                        yield return entry;
                }

                IEnumerable<MenuEntry> MenuWithVisibility(string name, Keys shortCut, Keys alternativeShortCut, bool increase, int pinGroupIndex)
                {
                    yield return GetMenu(name, shortCut, increase, pinGroupIndex, visible: false);
                    yield return GetMenu(name, alternativeShortCut, increase, pinGroupIndex, visible: true);
                }

                MenuEntry GetMenu(string name, Keys shortCut, bool increase, int pinGroupIndex, bool visible = true)
                {
                    Lazy<Solution> changedPinsSolution = new(() => ChangePinCount(nodes, increase, pinGroupIndex));

                    MenuEntry entry = new(name, shortCut, action: _ => changedPinsSolution.Value.MakeCurrent(), enabled: () => solution != changedPinsSolution.Value)
                    {
                        Visible = visible,
                    };

                    return entry;
                }
            }

            if (CurrentSelection.OfType<Pad>().Any())
            {
                var pads = CurrentSelection.OfType<Pad>().ToArray();
                yield return new MenuEntry("Expose Pins", action: _ => ExposePinsFromPads(pads).MakeCurrent());
                yield return new MenuEntry("Create Property Accessors", action: _ => CreatePropertyAccessors(pads).MakeCurrent());
            }

            yield return new MenuSeparator();

            yield return new MenuEntry("Coordinate System", Shortcuts.CoordinateSystem, action: e => TheEditorControl.ToggleCoordinateSystem());
        }

        private static void AssignToNewOperationAction(Patch masterPatch, HashSet<Element> roots, IEnumerable<Element> rootsAndLinks)
        {
            var nameDialog = new NameDialog()
            {
                Position = System.Windows.Forms.Cursor.Position,
            };
            if (nameDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (UserInputParsing.IsValidIdentifierWithVersion(nameDialog.EnteredText))
                {
                    UserInputParsing.GetNameAndVersion(nameDialog.EnteredText, out var name, out var version);
                    AssignToNewOperationWithName(masterPatch, roots, rootsAndLinks, name, version);
                }
            }
        }

        private static void AssignToNewOperationWithName(Patch masterPatch, HashSet<Element> roots, IEnumerable<Element> rootsAndLinks, string name, string? version = null)
        {
            var subpatch = masterPatch.GetOrAddSubPatch(new VL.Model.NameAndVersion(name, version));
            AssignTo(subpatch.MasterPatch, roots, rootsAndLinks, subpatch).Solution.MakeCurrent();
        }

        static Patch AssignTo(Patch masterPatch, HashSet<Element> roots, IEnumerable<Element> rootsAndLinks, Patch subpatch)
        {
            var all = roots.GetSelectionForDeletion();
            var pinsToMove = all.OfType<Pin>().Where(p => p.IsPinInPatch).ToHashSet();
            var proxiesToMove = roots
                .OfType<ControlPoint>()
                .Where(cp => cp.IsProxy && !pinsToMove.Contains(cp.ReferencedHub));

            masterPatch = masterPatch
                .UpdateActualChildren(
                    (Patch sp) => sp.RemoveChildren(
                        pinsToMove
                            .Where(p => p.ParentPatch.Identity != subpatch.Identity)
                            .Cast<Element>()))
                .UpdateActualChildren((Patch sp) => sp.Identity != subpatch.Identity ? sp.RemoveParticipatingElements(rootsAndLinks) : sp.AddParticipatingElements(roots));

            // Add new pins to the target subpatch and move the links which use the pin
            var dataHubMap = new Dictionary<DataHubId, DataHubId>();
            var newSubpatch = masterPatch.GetNewElement(subpatch);
            foreach (var pin in pinsToMove)
            {
                var newPin = newSubpatch.GetOrAddPin(pin.Name, pin.IsInput).WithTypeAnnotation(pin.TypeAnnotation).WithValue(pin.Value);
                dataHubMap.Add(pin.Identity, newPin.Identity);
                newSubpatch = newPin.GetNewAncestor(masterPatch).GetNewElement(subpatch);
            }
            masterPatch = newSubpatch
                .GetNewAncestor(masterPatch.SelfOrDefinitionOrDocumentPatch)
                .UpdateChildrenBatched((Link l) =>
                        l.WithDataHubIds(l.DataHubIds.Select(h => dataHubMap.ValueOrDefault(h, h))))
                .GetNewElement(masterPatch);

            // Add new proxies to the target subpatch and move the links which use the proxy
            foreach (var proxy in proxiesToMove)
            {
                if (proxy.ReferencedHub is Pin pinFromProxy)
                {
                    var newProxyReferenceHub = masterPatch.GetNewElement(subpatch).GetOrAddPin(pinFromProxy.Name, pinFromProxy.IsInput);
                    masterPatch = newProxyReferenceHub.Parent.GetNewElement(proxy).ConnectProxyToNewHub(newProxyReferenceHub).GetNewAncestor(masterPatch);
                }
            }

            return masterPatch;
        }

        static Patch PopElements(Patch masterPatch, IEnumerable<Element> rootsAndLinks)
        {
            return masterPatch.UpdateChildren((Patch sp) => sp.RemoveParticipatingElements(rootsAndLinks));
        }

        public IEnumerable<IMenuEntry> GetAssignMenu(Patch masterPatch, IEnumerable<Element> elements)
        {
            var solution = masterPatch.Solution;

            IEnumerable<Patch> patches = masterPatch.SubPatches;

            var roots = elements.Reduce();
            var rootsAndLinks = roots.Concat(roots.GetLinks(LinkFilter.Deep));
            var viewMap = SelectedCanvasView?.ModelToViewMap;

            foreach (var patch in patches
                .OrderBy(
                    p => p.Name.NamePart == "Create" ? 0
                        : p.Name.NamePart == "Dispose" ? 2
                                                           : 1)
                .ThenBy(p => p.Name.NamePart, StringComparer.OrdinalIgnoreCase))
            {
                var newMasterPatch = AssignTo(masterPatch, roots, rootsAndLinks, patch);
                Color? overrideColor = null;
                if (viewMap is not null)
                {
                    if (viewMap.TryGetValue(patch.Identity, out var view))
                    {
                        var viewStyle = VL.Core.Viewer.Styles.Instance.Catalog(view.Tint);
                        overrideColor = viewStyle?.Fill.Color.ToDrawingColor();
                    }
                }

                yield return new MenuEntry((string)patch.Name, action: e => newMasterPatch.Solution.MakeCurrent(), enabled: () => newMasterPatch.ChangedSince(masterPatch))
                {
                    RenderHints = new RenderHints()
                    {
                        OperationColor = overrideColor
                    }
                };
            }

            if (masterPatch.SubPatches.Any())
                yield return new MenuSeparator();

            if (masterPatch.ParentNode.IsAnyTypeDefinition)
            {
                var dummyMaster = masterPatch.AddSubPatch(Patch.Dummy);
                var dummyPatch = dummyMaster.GetNewElement(Patch.Dummy);
                var newDummyMaster = AssignTo(dummyMaster, roots, rootsAndLinks, dummyPatch);

                if (!masterPatch.ParentNode.IsApp)
                {
                    yield return new MenuEntry($"New Operation ...", action: _ => AssignToNewOperationAction(masterPatch, roots, rootsAndLinks), enabled: () => newDummyMaster.ChangedSince(dummyMaster));
                } 
                // Also offer "Dispose" in apps
                else if (!masterPatch.SubPatches.Any(p => (string)p.Name == "Dispose"))
                {
                    yield return new MenuEntry($"Dispose", action: _ => AssignToNewOperationWithName(masterPatch, roots, rootsAndLinks, "Dispose"), enabled: () => newDummyMaster.ChangedSince(dummyMaster));
                }
            }

            {
                var newMasterPatch = PopElements(masterPatch, rootsAndLinks);
                yield return new MenuEntry("Clear assignment", action: _ => newMasterPatch.Solution.MakeCurrent(), enabled: () => newMasterPatch.ChangedSince(masterPatch));
            }
        }

        public IEnumerable<IMenuEntry> GetInsertMenu(IEnumerable<Patch> patches, IEnumerable<Element> elements)
        {
            var viewMap = SelectedCanvasView?.ModelToViewMap;

            foreach (var patch in patches)
            {
                var newPatch = patch.Insert(elements);

                Color? overrideColor = null;
                if (viewMap is not null)
                {
                    if (viewMap.TryGetValue(patch.Identity, out var view))
                    {
                        var viewStyle = VL.Core.Viewer.Styles.Instance.Catalog(view.Tint);
                        overrideColor = viewStyle?.Fill.Color.ToDrawingColor();
                    }
                }
                yield return new MenuEntry((string)patch.Name, action: e => newPatch.Solution.MakeCurrent(), enabled: () => newPatch.ChangedSince(patch))
                {
                    RenderHints = new RenderHints()
                    {
                        OperationColor = overrideColor
                    }
                };
            }
        }

        public static IEnumerable<IMenuEntry> GetSurroundMenu(IEnumerable<Element> elements, RectangleF bounds, NodeOrPatch nodeOrPatch, Canvas canvas)
        {
            var nodeRefs = new ChoiceBasedNodeReference[] 
            { 
                ChoiceBasedNodeReference.ForEachRegionRef,
                ChoiceBasedNodeReference.ForEachMaxLoopRegionRef,
                ChoiceBasedNodeReference.ForLoopRegionRef,
                ChoiceBasedNodeReference.IfRegionRef,
                ChoiceBasedNodeReference.CacheRegionRef,
                ChoiceBasedNodeReference.DoRegionRef,
                ChoiceBasedNodeReference.CommentRegionRef,
                ChoiceBasedNodeReference.ManageProcessRegionRef,
                ChoiceBasedNodeReference.DelegateRegionRef,
                ChoiceBasedNodeReference.UsingRegionRef,
                ChoiceBasedNodeReference.TryRegionRef,
            };

            foreach (var nodeRef in nodeRefs)
            {
                var menuEntry = SurroundEntry(elements, bounds, nodeOrPatch, canvas, nodeRef);

                if(menuEntry != null)
                    yield return menuEntry;
            }

            if (nodeOrPatch is Patch)
                yield return new MenuEntry("Frame", action: _ => SurroundWithFrameAction(bounds, nodeOrPatch as Patch, canvas));
        }

        private static MenuEntry SurroundEntry(IEnumerable<Element> elements, RectangleF bounds, 
            NodeOrPatch nodeOrPatch, Canvas canvas,
            ChoiceBasedNodeReference nodeReference)
        {
            return new MenuEntry((string)nodeReference.Name, action: e => SurroundEntryAction(elements, bounds, nodeOrPatch, canvas, nodeReference));
        }

        private static void SurroundEntryAction(IEnumerable<Element> elements, RectangleF bounds,
            NodeOrPatch nodeOrPatch, Canvas canvas, 
            ChoiceBasedNodeReference nodeReference)
        {
            var region = nodeOrPatch
                .AddNode(bounds.Location, nodeReference: nodeReference, nodeDef: null, canvas: canvas)
                .WithBounds((Rectangle2)bounds, true);

            var elementsWithLinks = elements.Select(e => e.GetFrom(region.ParentDefinition));
            region.Insert(elementsWithLinks)
                .Solution.MakeCurrent();
        }

        private static void SurroundWithFrameAction(System.Drawing.RectangleF bounds, Patch patch, Canvas canvas)
        {
            bounds.Inflate(50, 50);

            patch.AddOverlay((Rectangle2)bounds, canvas, false)
                .Solution.MakeCurrent();
        }

        public static IEnumerable<IMenuEntry> GetReplacePadMenu(Pad pad)
        {
            foreach (var newPad in pad.ConvertToFieldAccessor())
                yield return new MenuEntry("Pad", action: e => newPad.Solution.MakeCurrent());

            foreach (var newPad in pad.ConvertToIOBox())
                yield return new MenuEntry("IOBox", action: e => newPad.Solution.MakeCurrent());

            if (pad.CanReplaceWithDelegate(out var delType))
                yield return new MenuEntry("Delegate", action: e => VL.Model.Commands.ReplaceWithDelegate(pad, delType).MakeCurrent());
        }

        public static IEnumerable<IMenuEntry> GetCodeElementCommentMenu(CanvasView activePatch, Element codeElement)
        {
            yield return new MenuEntry("Comment...", action: e => activePatch.ShowDocumentation(codeElement));
        }

        public IEnumerable<IMenuEntry> GetLayoutMenu(Patch patch, IEnumerable<Element> elements
            , RectangleF bounds, bool? moveUp)
        {
            if (elements.Many())
            {
                yield return new MenuEntry("Align", Shortcuts.Align, (e) => Align(elements));
                yield return new MenuEntry("Distribute", Shortcuts.Distribute, (e) => Distribute(elements));
                yield return new MenuEntry("Distribute 2", Shortcuts.Distribute2, (e) => Distribute(elements, true));

                yield return new MenuEntry("Line Up", Shortcuts.LineUp, e => LineUpElements(elements).MakeCurrent());
            }

            if (elements.Any())
            {
                yield return new MenuEntry("Frame", Shortcuts.CreateFrame, CreateFrame, enabled: () => CurrentSelection.Cast<object>().Any()) { Tag = false };
                yield return new MenuEntry("Frame in Viewspace", Shortcuts.CreateFrameInViewspace, CreateFrame, enabled: () => CurrentSelection.Cast<object>().Any()) { Tag = true };
            }

            if (moveUp != null)
                yield return new MenuEntry("Free Space", action: e => FreeSpace(patch, bounds, moveUp.Value));

            yield return new MenuSeparator();
            yield return new MenuEntry("Coordinate System", action: e => TheEditorControl.ToggleCoordinateSystem());
        }

        private void SearchMSDN(MenuEntry entry)
        {
            var msdn = "https://docs.microsoft.com/en-us/dotnet/api/?term=";

            foreach (var node in CurrentSelection.OfType<Node>())
            {
                var searchTerm = node.Name.NamePart;
                Process.Start(new ProcessStartInfo(msdn + searchTerm) { UseShellExecute = true });
            }
        }

        private void OpenHelpPatch(MenuEntry entry)
        {
            var selectedNodes = CurrentSelection.OfType<Node>();
            if (selectedNodes.Count() == 1)
            {
                // Start showing help patch
                TheEditorControl.Session.TaskFactory.Run(() => TheEditorControl.ShowHelpPatchOfNodeAsync(selectedNodes.First()));
            }
            else
            {
                // Start showing help browser
                var ok = VL.UI.Forms.SessionManager.Instance.Commands.FindByName("Help Browser");
                if (ok.IsAssigned)
                    ok.Execute();
            }
        }

        private void Align(IEnumerable<Element> elements)
        {
            var neededElements = elements.Where(e =>
                !(e is Canvas && e.Parent is Patch)) // Exclude root canvas
                .OfType<IPositionAndSizeable>();

            if (neededElements.Count() < 2)
                return;

            var xMins = neededElements.Select(n => n.Position.X - (n is IHasXOffset ofs ? ofs.XOffset : 0));
            var xMaxs = neededElements.Select(n => n.Position.X - (n is IHasXOffset ofs ? ofs.XOffset : 0));
            var yMins = neededElements.Select(n => n.Position.Y - (n is IHasYOffset ofs ? ofs.YOffset : 0));
            var yMaxs = neededElements.Select(n => n.Position.Y - (n is IHasYOffset ofs ? ofs.YOffset : 0));

            var xMin = xMins.Min();
            var xMax = xMaxs.Max();
            var yMin = yMins.Min();
            var yMax = yMaxs.Max();
            var xDiff = Math.Abs(xMin - xMax);
            var yDiff = Math.Abs(yMin - yMax);

            IEnumerable<VL.Model.Point2> newPositions;  //need that, because we need the original bounds to calculate the new positions

            if (xDiff < yDiff)
                newPositions = neededElements.Select(n => new VL.Model.Point2(n is IHasXOffset ofs ? xMin + ofs.XOffset : xMin, n.Position.Y)); // Align on X
            else
                newPositions = neededElements.Select(n => new VL.Model.Point2(n.Position.X, n is IHasYOffset ofs ? yMin + ofs.YOffset : yMin)); // Align on Y

            neededElements.Cast<Element>().MoveTo(newPositions).Solution.MakeCurrent();
        }

        private static void Distribute(IEnumerable<Element> elements, bool byFirst2Elements = false)
        {
            var neededElements = elements.Where(e =>
                !(e is Canvas && e.Parent is Patch)) // Exclude root canvas
                .OfType<IPositionAndSizeable>();

            if (neededElements.Count() < 3)
                return;

            var xMins = neededElements.Select(n => n.Position.X);
            var yMins = neededElements.Select(n => n.Position.Y);

            var xMin = xMins.Min();
            var xMax = xMins.Max();
            var yMin = yMins.Min();
            var yMax = yMins.Max();
            var xDiff = Math.Abs(xMin - xMax);
            var yDiff = Math.Abs(yMin - yMax);

            IEnumerable<IPositionAndSizeable> orderedNodes;
            List<VL.Model.Point2> newPositions = new List<VL.Model.Point2>();
            if (xDiff > yDiff)
            {
                // Space elements horizontally
                var nodesOrdered = neededElements.OrderBy(n => n.Position.X);
                orderedNodes = nodesOrdered;

                var newDistance = 0;
                if (byFirst2Elements)
                {
                    // Use the gap between the first two elements
                    var first = nodesOrdered.First();
                    var second = nodesOrdered.Skip(1).First();
                    newDistance = second.Position.X - (first.Position.X + first.Size.Width);
                }
                else
                {
                    // Spread the free space between the first and last element
                    var distancesArray = nodesOrdered.SkipLast(1).Sum(n => n.Size.Width);   // we don't want the width of the last element
                    newDistance = ((xDiff - distancesArray) / (neededElements.Count() - 1));
                }

                var nxpos = nodesOrdered.First().Position.X;
                foreach (var node in orderedNodes)
                {
                    newPositions.Add(new VL.Model.Point2(nxpos, node.Position.Y));
                    nxpos += node.Size.Width + newDistance;
                }
            }
            else
            {
                // Space elements vertically
                var nodesOrdered = neededElements.OrderBy(n => n.Position.Y);
                orderedNodes = nodesOrdered;

                var newDistance = 0;
                if (byFirst2Elements)
                {
                    // Use the gap between the first two elements
                    var first = nodesOrdered.First();
                    var second = nodesOrdered.Skip(1).First();
                    newDistance = second.Position.Y - (first.Position.Y + first.Size.Height);
                }
                else
                {
                    // Spread the free space between the first and last element
                    var distancesArray = nodesOrdered.SkipLast(1).Sum(n => n.Size.Height);   // we don't want the height of the last element
                    newDistance = ((yDiff - distancesArray) / (neededElements.Count() - 1));
                }

                var nypos = nodesOrdered.First().Position.Y;
                foreach (var node in orderedNodes)
                {
                    newPositions.Add(new VL.Model.Point2(node.Position.X, nypos));
                    nypos += node.Size.Height + newDistance;
                }
            }

            if (orderedNodes.Any())
                orderedNodes.Cast<Element>().MoveTo(newPositions).Solution.MakeCurrent();
        }

        private void FreeSpace(Patch patch, RectangleF bounds, bool moveUp)
        {
            if (patch == null)
                return;

            var extents = (
                patch.PatchTopo == PatchTopology.Master
                ? patch.Nodes
                : patch.MasterPatch.Canvases.First().Nodes
            ).ToList();
            List<DataHub> pads = (
                patch.PatchTopo == PatchTopology.Master
                ? patch.Children.OfType<DataHub>()
                : patch.MasterPatch.Canvases.First().Children.OfType<DataHub>()
            ).ToList();

            IEnumerable<Element> concatenated;
            System.Drawing.PointF offset;
            if (moveUp)
            {
                extents = extents.Where(e => e.Position.Y < bounds.Bottom).ToList();
                pads = pads.Where(e => e.Position.Y < bounds.Bottom).ToList();
                concatenated = extents.Cast<Element>().Concat(pads.Cast<Element>());
                offset = new PointF(0, -bounds.Height);
            }
            else
            {
                extents = extents.Where(e => e.Position.Y > bounds.Top).ToList();
                pads = pads.Where(e => e.Position.Y > bounds.Top).ToList();
                concatenated = extents.Cast<Element>().Concat(pads.Cast<Element>());
                offset = new PointF(0, bounds.Height);
            }

            if (concatenated.Any())
            {
                concatenated.MoveBy((Point2)offset, SelectedCanvasView.Canvas).Solution.MakeCurrent();
            }
        }

        static TCompound CompoundWithoutDefinitions<TCompound>(TCompound compound)
            where TCompound : Compound
        {
            var filteredChildren = compound.Children.Where(c => !c.Kind.IsAnyTypeDefinition() && !c.Kind.IsAnyOperationDefinition());
            return compound.WithChildren(filteredChildren);
        }

        public Document RestructureDocument(Document doc)
        {
            // Open all nested canvases
            foreach (var nestedCanvas in doc.GetDescendents().OfType<Canvas>())
            {
                doc = TheEditorControl.OpenCanvas(nestedCanvas).Canvas.Document;
            }

            var compounds = doc.GetDescendents().OfType<Compound>().ToArray();

            var nodesWithoutDefinitions = compounds.OfType<Node>()
                .Select(n => n.UpdateDescendents((Compound c) => CompoundWithoutDefinitions(c))) // Remove all definitions
                .OrderBy(n => n.CategoryForNestedDefinitions.FullName)
                .ToArray();

            var masterTypes = nodesWithoutDefinitions.Where(n => n.IsAnyTypeDefinition);
            var masterOperations = nodesWithoutDefinitions.Where(n => n.IsAnyOperationDefinition);

            var oldCanvases = new Dictionary<Category, Canvas>();
            foreach (var canvas in compounds.OfType<Canvas>())
            {
                var category = canvas.CategoryForNestedDefinitions;
                if (canvas.Name == category.Name)
                {
                    oldCanvases[category] = canvas.WithChildren(new List<Element>());
                }
            }
            doc = doc.Canvas.WithChildren(new List<Element>()).Document;

            var categories = masterOperations.Concat(masterTypes)
                .Select(n => n.Category)
                .ToHashSet();

            foreach (var masterType in masterTypes)
            {
                categories.Remove(masterType.CategoryForNestedDefinitions);
            }

            foreach (var category in categories.OrderBy(a => a.FullName))
            {
                doc = doc.Canvas.GetOrAddCanvasForCategory(category, oldCanvases).Document;
            }

            foreach (var masterType in masterTypes)
            {
                doc = PlugNodeIntoDocument(doc, masterType, masterType.Category, oldCanvases);
            }

            foreach (var operations in masterOperations)
            {
                doc = PlugNodeIntoDocument(doc, operations, operations.Category, oldCanvases);
            }

            return doc;
        }

        static Document PlugNodeIntoDocument(Document doc, Node node, Category cat, Dictionary<Category, Canvas> oldCanvases)
        {
            var canvas = doc.Canvas.GetOrAddCanvasForCategory(cat, oldCanvases);

            var nodeSize = new Size2(Math.Max(250, node.Bounds.Size.Width), Math.Max(50, node.Bounds.Size.Height));
            var nodeLocation = canvas.FindSpaceInPatchForRect(nodeSize, ModelExtensions.DefLeftTopExtraPixels);

            nodeLocation = new Point2(nodeLocation.X, nodeLocation.Y);
            canvas = canvas.AddChild(node);
            node = canvas.GetNewElement(node);

            return MoveNode(node, nodeLocation, canvas).Document;
        }
        
        static Node MoveNode(Node node, VL.Model.Point2 pos, Canvas canvas)
        {
            var oldNodePosition = node.Position;
            var delta = pos - oldNodePosition;
            node = EnumerableExtensions.YieldReturn(node).MoveBy(delta, canvas).GetNewElement(node);

            return node;
        }

        public IEnumerable<IMenuEntry> GetLinkSelectMenu(CanvasView activeCanvas)
        {
            var selectedLinks = CurrentSelection.OfType<Link>();

            yield return new MenuEntry("Upstream Links", action: _ =>
            {
                var linkSymbol = selectedLinks.FirstOrDefault()?.GetSymbol() as ILinkSymbol;
                var datahubs = new HashSet<IDataHubSymbol>();
                GetAllUpStreamDataHubs(linkSymbol.DataSource, datahubs, true);
                var connections = datahubs.SelectMany(dh => (IEnumerable<ILinkSymbol>)dh.IncomingLinks).Distinct().ToList();

                //link views
                var linksEnum = activeCanvas.LinkViews.Where(l => connections.Contains(l.Link.GetSymbol()));

                activeCanvas.AddToSelection(linksEnum);
                activeCanvas.FireSelectionChanged();
            });

            yield return new MenuEntry("Upstream", action: _ =>
            {
                var linkSymbol = selectedLinks.FirstOrDefault()?.GetSymbol() as ILinkSymbol;
                var datahubs = new HashSet<IDataHubSymbol>();
                GetAllUpStreamDataHubs(linkSymbol.DataSource, datahubs, true);
                var connections = datahubs.SelectMany(dh => (IEnumerable<ILinkSymbol>)dh.IncomingLinks).Distinct().ToList();
                var pads = datahubs.OfType<IPadSymbol>().ToList();
                var nodes = datahubs.OfType<IPinSymbol>().Where(p => p.IsOutput).Select(o => o.Parent).ToList();

                //link views
                var linksEnum = activeCanvas.LinkViews.Where(l => connections.Contains(l.Link.GetSymbol()));
                var nodesEnum = activeCanvas.ModelToViewMap.Values.OfType<NodeView>().Where(node => nodes.Contains(node.Node.GetSymbol()));
                var padsEnum = activeCanvas.ModelToViewMap.Values.OfType<PadView>().Where(p => pads.Contains(p.Pad.GetSymbol()));

                activeCanvas.AddToSelection(linksEnum.Cast<ElementView>().Concat(padsEnum).Concat(nodesEnum));
                activeCanvas.FireSelectionChanged();
            });

            yield return new MenuEntry("Downstream", action: _ => { }, enabled: () => false);
        }

        private void BakeAnnotation(IEnumerable<DataHub> datahubs)
        {
            var parent = datahubs.First().ParentDefinition;
            var resolver = parent.GetResolver();
            foreach (var dataHub in datahubs)
            {
                if (dataHub.GetSymbol() is IDataHubSymbol dataHubSymbol)
                {
                    parent = parent.GetNewElement(dataHub)
                        .WithTypeAnnotation(ReferenceToSymbol.ToTypeReference(dataHubSymbol.SourceType, resolver)).GetNewAncestor(parent);
                }
            }

            SelectedCanvasView.SyncViewAndModel(parent.Solution).MakeCurrent();
        }

        void ClearAnnotation(IEnumerable<DataHub> datahubs)
        {
            var parent = datahubs.First().ParentDefinition;

            foreach (var dataHub in datahubs)
            {
                parent = parent.GetNewElement(dataHub).WithTypeAnnotation(null).GetNewAncestor(parent);
            }

            SelectedCanvasView.SyncViewAndModel(parent.Solution).MakeCurrent();
        }

        static Action<MenuEntry> ReplaceWithNewPad(Pad oldPad, ElementKind type, PointF newPosition, string newName = null)
        {
            return (entry) => { };
        }

        IEnumerable<Element> CurrentSelection
        {
            get
            {
                return CurrentSelectionViews?.Select(v => v.Model) ?? Enumerable.Empty<Element>();
            }
        }

        IEnumerable<ElementView> CurrentSelectionViews
        {
            get => CanvasWindow.CanvasView?.CurrentSelection.Value?.OfType<ElementView>();
        }

        //// Actions

        void Cut(MenuEntry entry)
        {
            CopyCurrentSelection();
            DeleteCurrentSelection();
        }

        void Copy(MenuEntry entry)
        {
            CopyCurrentSelection();
        }

        void CopyCurrentSelection()
        {
            CopyElements(CurrentSelection);
        }

        void CopyElements(IEnumerable<Element> elements)
        {
            CopyElements(elements, copyToClipBoard: true, includeIncomingLinksOfNodes: false, out _);
        }

        IEnumerable<Element> CopyElements(IEnumerable<Element> elements, bool copyToClipBoard, bool includeIncomingLinksOfNodes, out string? serializedSelection)
        {
            var selection = elements.GetSelectionForDuplication(includeIncomingLinksOfNodes, out var markedElements);

            var canvasView = CanvasWindow.CanvasView;
            var r = selection
                .PackIntoContainer(includeDependencies: false, markedElements)
                .DetachFromParent()
                .UpdateDescendentsBatched<Compound, Pad>(p =>
                {
                    if (canvasView.ModelToViewMap.TryGetValue(p.Identity, out var modelView) && modelView is PadView pv && pv.HasEditor && p.IsConstant)
                        return pv.BakeCurrentRuntimeValueIntoPad()(p);          // bake the runtime value into the model
                    return p;
                }, true);

            serializedSelection = CopyPasteHelper.Serialize(r);

            if (copyToClipBoard)
            {
                //Some apps call the clipboard from both a worker and a UI thread. 
                //That's why we access the clipboard on the UI thread and don't fail when it didn't work.
                //We skip that logging if the debugger is attached to minimize side effects.
#if !DEBUG
                try
                {
#endif
                    if (!string.IsNullOrWhiteSpace(serializedSelection))
                    {
                        System.Windows.Forms.Clipboard.SetText(serializedSelection);
                    }
                    else 
                    {
                        System.Windows.Forms.Clipboard.Clear();
                    }
#if !DEBUG
                }
                catch (Exception e)
                {
                    TheEditorControl.Session.DefaultLogger.LogDebug("Failed to set clipboard content. " + e.Message);
                }
#endif
            }

            return selection.Where(e => !markedElements.Contains(e));
        }

        internal void Paste(MenuEntry entry)
        {
            // Get clipboard
            var clipBoard = System.Windows.Forms.Clipboard.GetText();

            // Paste at cursor position
            var position = SelectedCanvasView.FutureCursorLocation;
            Paste(clipBoard, position);
        }

        internal void Paste(string modelSnippet)
        {
            // Paste at cursor position
            var position = SelectedCanvasView.FutureCursorLocation;
            Paste(modelSnippet, position);
        }

        public void Paste(string modelSnippet, PointF location)
        {
            var view = SelectedCanvasView;
            var topPatch = view.Canvas;
            Paste(modelSnippet, location, view, topPatch);
        }

        public void Paste(string modelSnippet, PointF location, CanvasView targetCanvasView, Canvas targetCanvas)
        {
            if (targetCanvasView is not null && !modelSnippet.IsNullOrWhitespace())
            {
                var copy = CopyPasteHelper.DeserializeSelection(modelSnippet);
                if (copy is not null)
                {
                    Compound node = targetCanvas
                        .GetDescendentsBottomUp((Compound e) => e is not Canvas)
                        .OfType<Node>()
                        .FirstOrDefault(n => n.IsAnyRegion && n.Bounds.Contains((Point2)location));
                    // Paste to canvas if no node to paste into is found
                    if (node is null)
                        node = targetCanvas;

                    Paste(node, copy, (Point2)location, false);
                }
            }
        }

        void Paste(Compound targetCompound, Compound pasteCompound, VL.Model.Point2 offset, bool keepTopology)
        {
            SelectedCanvasView.StartRecordNewViews();
            var links = pasteCompound.Green.Children.OfType<VL.Model.Internal.Dependency>().ToList();
            pasteCompound = (Compound)pasteCompound.Green.RemoveChildren(links).CreateRed(null);
            var mergedPatch = targetCompound.Merge(pasteCompound, keepTopology);
            var lookup = mergedPatch.GetVisibleDescendents().ToDictionary(e => e.Identity);
            var diff = pasteCompound.GetVisibleDescendents().SelectIf(e => (lookup.TryGetValue(e.Identity, out var newElement), newElement))
                .Where(e => e is not (Link or Pin))
                .Reduce();
            var document = mergedPatch.Document;
            Solution solution = document.Solution;

            var topLeft = diff.GetTopLeft();
            if (topLeft != null)
                solution = diff.MoveBy(offset - topLeft.Value, SelectedCanvasView.Canvas).Solution;

            solution = SelectedCanvasView.SyncViewAndModel(solution);
            document = (Document)solution.GetDescendent(document.Identity);
            if (AreLinksMarkedForImportInNonLib())
            {
                document = document.AddDependencies(links);
            }
            solution = document.Solution;

            solution.RestoreAndMakeCurrent();
            SelectedCanvasView.EndRecordNewViews();

            bool AreLinksMarkedForImportInNonLib()
            {
                return document.GetDocSymbols()?.Package == null;
            }
        }

        /// <summary>
        /// Runs pasting at a positive offset. 
        /// If you call this method multiple times and move an element in your patch so that its .Position field has changed,
        /// it will duplicate in the direction the element was moved. 
        /// </summary>
        void Duplicate(bool withContext)
        {
            if (SelectedCanvasView == null)
                return;

            var selection = CopyElements(CurrentSelection, false, includeIncomingLinksOfNodes: withContext, out string serializedSelection);
            if (!selection.Any())
                return;

            var deserializedSelection = CopyPasteHelper.DeserializeSelection(serializedSelection);
            if (deserializedSelection is null || !deserializedSelection.Children.Any())
                return;

            var targetCompound = SelectedCanvasView.Canvas.Document.GetDescendent(deserializedSelection.MergeId) as Compound;

            var topLeftRoots = selection.Where(e => targetCompound.IsAncestorOf(e, Comparers.ByIdentity)).Where(e => e is not (Link or Pin)).GetTopLeft();
            if (topLeftRoots != null)
            {
                if (!DuplicateInAction)
                {
                    DuplicateInAction = true;
                    FDuplicateDirection = new VL.Model.Point2(30, 30);
                }
                else
                {
                    FDuplicateDirection = topLeftRoots.Value - FDuplicateOrigPosition;
                }

                FDuplicateOrigPosition = topLeftRoots.Value;
                Paste(targetCompound, deserializedSelection, FDuplicateOrigPosition + FDuplicateDirection, true);
            }
        }

        //// Nudging

        void Nudge(NudgeDirection direction, bool fast)
        {
            var offset = new VL.Model.Point2(0, 0);
            var step = fast ? 15 : 1;
            switch (direction)
            {
                case NudgeDirection.Up:
                    offset = new VL.Model.Point2(0, -step);
                    break;
                case NudgeDirection.Right:
                    offset = new VL.Model.Point2(step, 0);
                    break;
                case NudgeDirection.Down:
                    offset = new VL.Model.Point2(0, step);
                    break;
                case NudgeDirection.Left:
                    offset = new VL.Model.Point2(-step, 0);
                    break;
            }

            var elements = SelectedCanvasView.SelectedNodes.Select(n => n.Model);
            if (elements.Any())
            {
                var solution = elements.MoveBy(offset, SelectedCanvasView.Canvas).Solution;
                SelectedCanvasView.SyncViewAndModel(solution, true, false).MakeCurrent(SolutionUpdateKind.DontCompile);
            }
        }

        void NudgeSlow(MenuEntry entry)
        {
            Nudge((NudgeDirection)entry.Tag, false);
        }

        void NudgeFast(MenuEntry entry)
        {
            Nudge((NudgeDirection)entry.Tag, true);
        }

        private enum NudgeDirection
        {
            Up,
            Right,
            Down,
            Left
        }

        void Delete(MenuEntry entry)
        {
            DeleteCurrentSelection();
        }

        public void DeleteCurrentSelection()
        {
            DeleteElements(CurrentSelection);
        }

        void DeleteElements(IEnumerable<Element> elements)
        {
            var commonCompound = elements.GetCommonAncestor();
            if (commonCompound is not null)
            {
                commonCompound.RemoveDescendentsEager(elements)
                    .Solution.MakeCurrent();
            }
        }

        void SelectAll(MenuEntry entry)
        {
            SelectedCanvasView.ClearSelectedNodes();
            var elements = SelectedCanvasView.ModelToViewMap.Values.Where(v => v.Model.Identity != SelectedCanvasView.Canvas.Identity);
            SelectedCanvasView.AddToSelection((IEnumerable<ElementView>)elements);

            SelectedCanvasView.FireSelectionChanged();
        }

        void DeselectAll(MenuEntry entry)
        {
            DuplicateInAction = false;
            SelectedCanvasView.ClearSelection();
            SelectedCanvasView.FireSelectionChanged();
        }

        Solution ReorderPinsByLinks(IEnumerable<Node> nodes)
        {
            var patch = nodes.GetCommonAncestor();
            var nodes2 = nodes.Select(ReorderPinsByLinks).ToList();
            return patch.ReplaceDescendents(nodes2).Solution;
        }

        Node ReorderPinsByLinks(Node node)
        {
            var usedPositions = new Dictionary<string, int>();
            var inputPins = node.Inputs
                .Select((pin, i) => GetPinAndPositionInfo(pin, i))
                .OrderBy(i => i.Order)
                .ThenBy(i => i.LinkPosX)
                .Select(p => p.PinGroupName == null ? p.Pin : GetReindexedPin(p))
                .ToList();

            usedPositions.Clear();

            var outputPins = node.Outputs
                .Select((pin, i) => GetPinAndPositionInfo(pin, i))
                .OrderBy(i => i.Order)
                .ThenBy(i => i.LinkPosX)
                .Select(p => p.PinGroupName == null ? p.Pin : GetReindexedPin(p))
                .ToList();

            return node.WithPins(inputPins.Concat(outputPins));

            PinAndOrderInfo GetPinAndPositionInfo(Pin pin, int i)
            {
                if (pin.GetSymbol() is IPinSymbol pinSymbol)
                {
                    var definition = pinSymbol.Definition;
                    var containingNode = definition.ContainingNode;

                    if (definition.PinGroupKind != PinGroupKind.None)
                    {
                        // Dynamic pin
                        return new PinAndOrderInfo(pin, definition.Ordinal, GetPinPosition(pin), definition.PinGroupKind == PinGroupKind.Variadic ? definition.GetPinGroupName() : null);
                    }
                    else
                    {
                        // Are we inside a pingroup?
                        if (Liftings.HasLifting<InputGroupNodeLifting>(containingNode))
                        {
                            var groupPin = containingNode.Inputs[0];
                            if (pin.GetPinGroupName() == groupPin.Name)
                            {
                                return new PinAndOrderInfo(pin, groupPin.Ordinal, GetPinPosition(pin), groupPin.Name);
                            }
                        }
                    }
                }

                return new PinAndOrderInfo(pin, i);
            }

            float GetPinPosition(Pin pin)
            {
                foreach (var link in pin.IsInput ? pin.IncomingLinks : pin.OutgoingLinks)
                {
                    var pinOfLinkId = pin.IsInput ? link.SourceId : link.SinkId;
                    var nodeView = SelectedCanvasView.ModelToViewMap.ValueOrDefault((ElementId)pinOfLinkId);
                    if (nodeView is not null)
                    {
                        var position = nodeView.Body.GlobalPosition;
                        return position.X;
                    }
                }
                if (SelectedCanvasView.ModelToViewMap.TryGetValue(pin.Identity, out var nodeView2))
                {
                    var position = nodeView2.Body.GlobalPosition;
                    return position.X;
                }
                return float.MaxValue;
            }

            Pin GetReindexedPin(PinAndOrderInfo p)
            {
                if (p.PinGroupName is not null)
                {
                    var pinIndex = usedPositions.GetValueOrDefault(p.PinGroupName);
                    var name = pinIndex > 0 ? $"{p.PinGroupName} {pinIndex + 1}" : p.PinGroupName;
                    usedPositions[p.PinGroupName] = ++pinIndex;
                    return p.Pin.WithName(name);
                }

                return p.Pin;
            }
        }

        record struct PinAndOrderInfo(Pin Pin, int Order, float? LinkPosX = null, string PinGroupName = null);

        static Solution ChangePinCount(IEnumerable<Node> nodes, bool increase, int pinGroupIndex)
        {
            var patch = nodes.GetCommonAncestor();
            foreach (var node in nodes)
            {
                var newNode = node.GetFrom(patch);
                if (increase)
                {
                    newNode = newNode.TryIncreasePinGroupPins(pinGroupIndex);
                }
                else
                {
                    newNode = newNode.TryDecreasePinGroupPins(pinGroupIndex);
                }
                patch = patch.GetFrom(newNode.Solution);
            }
            return patch.Solution;
        }

        static Solution ClearDynamicPins(IEnumerable<Node> nodes)
        {
            var patch = nodes.GetCommonAncestor();
            foreach (var node in nodes)
            {
                var newNode = node.GetFrom(patch);
                newNode = newNode.ClearDynamicPins();
                patch = patch.GetFrom(newNode.Solution);
            }
            return patch.Solution;
        }

        void CreateFrame(MenuEntry entry)
        {
            var inViewSpace = (bool)entry.Tag;
            var bounds = SelectedCanvasView.AllSelectedViews.OfType<ElementView>().Select(e => e.Bounds).GetBounds();
            bounds.Inflate(new SizeF(20, 20));
            var canvas = CurrentSelection.GetCanvas();
            if (inViewSpace)
                bounds = SelectedCanvasView.ToViewSpace(bounds, false);

            var overlay = canvas.SelfOrDefinitionOrDocumentPatch.AddOverlay((Rectangle2)bounds, canvas, inViewSpace);
            overlay.Solution.MakeCurrent();

            (SelectedCanvasView.ModelToViewMap[overlay.Identity] as OverlayView).EditLabel();
        }

        Solution ExposePins(IEnumerable<Node> nodes)
        {
            var patch = nodes.GetCommonAncestor();
            foreach (var node in nodes)
            {
                var newNode = node.GetFrom(patch);
                var parentPatch = newNode.ParentPatch;

                if (parentPatch.PatchTopo == PatchTopology.Master)
                    parentPatch = parentPatch.SubPatches.FirstOrDefault(p => p.IsDefault) ?? parentPatch.SubPatches.FirstOrDefault();

                if (parentPatch == null)
                    break;

                var xDistance = newNode.Bounds.Size.Width / Math.Max(1, newNode.Inputs.Count() - 1);
                var xPos = 0;
                List<Model.ElementId> exposedOutputPins = new();

                foreach (var pin in newNode.Inputs)
                {
                    if (!pin.IsConnected && !pin.IsHidden)
                    {
                        var proxy = parentPatch.AddPinAndProxy(pin.Name, true, newNode.Position + new Point2(xDistance * xPos, -30));
                        exposedOutputPins.Add(proxy.Identity);
                        parentPatch = proxy.GetNewElement(parentPatch);
                        parentPatch = parentPatch.GetOrAddLink(true, new DataHub[] { proxy, pin }).GetNewElement(parentPatch);
                    }
                    xPos++;
                }
                xDistance = newNode.Bounds.Size.Width / Math.Max(1, newNode.Outputs.Count() - 1);
                xPos = 0;
                var exposedInputPins = new List<Model.ElementId>();
                foreach (var pin in newNode.Outputs)
                {
                    if (!pin.IsConnected && !pin.IsHidden)
                    {
                        var proxy = parentPatch.AddPinAndProxy(pin.Name, false, newNode.Position + new Point2(xDistance * xPos, newNode.Bounds.Size.Height + 30));
                        exposedInputPins.Add(proxy.Identity);
                        parentPatch = proxy.GetNewElement(parentPatch);
                        parentPatch = parentPatch.GetOrAddLink(true, new DataHub[] { pin, proxy }).GetNewElement(parentPatch);
                    }
                    xPos++;
                }

                var intermSolution = SelectedCanvasView.SyncViewAndModel(parentPatch.Solution);

                intermSolution = LineUpElements(exposedOutputPins.Select(p => intermSolution.GetDescendent(p))) ?? intermSolution;
                intermSolution = SelectedCanvasView.SyncViewAndModel(intermSolution);
                intermSolution = LineUpElements(exposedInputPins.Select(p => intermSolution.GetDescendent(p))) ?? intermSolution;

                patch = patch.GetFrom(intermSolution);
            }

            return SelectedCanvasView.SyncViewAndModel(patch.Solution);
        }

        Solution ExposePinsFromPads(IEnumerable<Pad> pads)
        {
            var patch = pads.GetCommonAncestor();
            foreach (var pad in pads.Where(p => !string.IsNullOrWhiteSpace(p.Name)))
            {
                var newPad = pad.GetFrom(patch);
                var parentPatch = newPad.ParentPatch;

                if (parentPatch.PatchTopo != PatchTopology.Master)
                    continue;

                Patch patchToAdd = parentPatch.GetOrAddSubPatch(new VL.Model.NameAndVersion("Create", null));

                if (patchToAdd == null)
                    break;

                if (!PadIsConnectedToSomeInputPin(newPad, patchToAdd))
                {
                    var proxy = patchToAdd.AddPinAndProxy(newPad.Name, true, newPad.Position + new Point2(0, -30));
                    patchToAdd = proxy.GetNewElement(patchToAdd);
                    parentPatch = patchToAdd.GetOrAddLink(true, new DataHub[] { proxy, newPad }).GetNewElement(parentPatch);
                }

                patchToAdd = parentPatch.GetOrAddSubPatch(new VL.Model.NameAndVersion("Split", null));

                if (patchToAdd == null)
                    break;

                if (!PadIsConnectedToSomeOutputPin(newPad, patchToAdd))
                {
                    var proxy = patchToAdd.AddPinAndProxy(newPad.Name, false, newPad.Position + new Point2(0, 30));
                    patchToAdd = proxy.GetNewElement(patchToAdd);
                    patchToAdd = patchToAdd.GetOrAddLink(true, new DataHub[] { newPad, proxy }).GetNewElement(patchToAdd);
                }

                var intermSolution = SelectedCanvasView.SyncViewAndModel(patchToAdd.Solution);

                patch = patch.GetFrom(intermSolution);
            }

            return SelectedCanvasView.SyncViewAndModel(patch.Solution);
        }

        static bool PadIsConnectedToSomeInputPin(Pad pad, Patch patch)
        {
            foreach (var l in pad.IncomingLinks)
            {
                if (l.Source.IncomingLinks.FirstOrDefault()?.Source is Pin pin && pin.ParentPatch.Equals(patch))
                    return true;
            }

            return false;
        }

        static bool PadIsConnectedToSomeOutputPin(Pad pad, Patch patch)
        {
            foreach (var l in pad.OutgoingLinks)
            {
                if (l.Sink.OutgoingLinks.FirstOrDefault()?.Sink is Pin pin && pin.ParentPatch.Equals(patch))
                    return true;
            }

            return false;
        }

        Solution CreatePropertyAccessors(IEnumerable<Pad> pads, bool createGetter = true, bool createSetter = true)
        {
            var patch = pads.GetCommonAncestor();
            foreach (var pad in pads)
            {
                var padName = pad.Name;
                if (!UserInputParsing.IsValidIdentifier(padName))
                {
                    if (UserInputParsing.IsValidIdentifierWithSpaces(padName))
                        padName = padName.Replace(" ", string.Empty);
                    else
                        continue;
                }

                var newPad = patch.GetNewElement(pad);
                var parentPatch = newPad.ParentPatch;

                if (parentPatch.PatchTopo != PatchTopology.Master)
                    continue;

                if (createSetter)
                {
                    var patchToAdd = parentPatch.GetOrAddSubPatch(new VL.Model.NameAndVersion("Set" + padName, null));
                    if (patchToAdd == null)
                        break;
                    if (!PadIsConnectedToSomeInputPin(newPad, patchToAdd))
                    {
                        var proxy = patchToAdd.AddPinAndProxy(pad.Name, true, newPad.Position + new VL.Model.Point2(0, -30));
                        patchToAdd = proxy.GetNewElement(patchToAdd);
                        parentPatch = patchToAdd.GetOrAddLink(true, new DataHub[] { proxy, newPad }).GetNewElement(parentPatch);
                    }
                }

                if (createGetter)
                {
                    var patchToAdd = parentPatch.GetOrAddSubPatch(new VL.Model.NameAndVersion(padName, null));
                    if (patchToAdd == null)
                        continue;
                    if (!PadIsConnectedToSomeOutputPin(newPad, patchToAdd))
                    {
                        var proxy = patchToAdd.AddPinAndProxy(pad.Name, false, newPad.Position + new VL.Model.Point2(0, 30));
                        patchToAdd = proxy.GetNewElement(patchToAdd);
                        parentPatch = patchToAdd.GetOrAddLink(true, new DataHub[] { newPad, proxy }).GetNewElement(parentPatch);
                    }
                }

                patch = parentPatch.GetNewElement(patch);
            }

            return SelectedCanvasView.SyncViewAndModel(patch.Solution);
        }

        Solution LineUpElements(IEnumerable<Element> elements)
        {
            var neededElements = elements.Where(e =>
                !(e is Canvas && e.Parent is Patch)); // Exclude root canvas

            if (neededElements.Count() < 2)
                return null;

            // Get pad views
            var elementViews= new List<ElementView>();
            foreach (var e in neededElements)
            {
                if (SelectedCanvasView.ModelToViewMap.TryGetValue(e.Identity, out var elementView))
                {
                    elementViews.Add((ElementView)elementView);
                }
            }
            elementViews = elementViews.OrderBy(v => v.Position.X).ToList();

            // Align
            List<VL.Model.Point2> newPositions = new List<VL.Model.Point2>();
            var lastPosition = elementViews.First().Position.ToPoint();
            var yRef = lastPosition.Y;
            var lastWidth = elementViews.First().Bounds.Width;
            newPositions.Add((VL.Model.Point2)lastPosition);
            int padding = 15;
            foreach (var pv in elementViews.Skip(1))
            {
                lastPosition = new PointF(lastPosition.X + lastWidth + padding, yRef).ToPoint();
                newPositions.Add((VL.Model.Point2)lastPosition);
                lastWidth = pv.Bounds.Width;
            }
            return elementViews.Select(pv => pv.Model).MoveTo(newPositions).Solution;
        }

        //// Zoom

        void ResetZoom(MenuEntry entry)
        {
            SelectedCanvasView.ResetZoom();
        }

        void ZoomIn(MenuEntry entry)
        {
            SelectedCanvasView.Zoom(1.1f, SelectedCanvasView.ToViewSpace(SelectedCanvasView.LastMouseLocation));
        }

        void ZoomOut(MenuEntry entry)
        {
            SelectedCanvasView.Zoom(0.9f, SelectedCanvasView.ToViewSpace(SelectedCanvasView.LastMouseLocation));
        }

        void Snapshot(MenuEntry obj)
        {
            var canvasWindow = TheEditorControl.ActiveCanvasWindow;
            if (canvasWindow == null || canvasWindow.CanvasView == null)
                return;

            var selectedOverlays = canvasWindow.CanvasView.OverlayViews.Where(o => o.Selected);
            if (selectedOverlays.Any())
            {
                foreach (var overlay in selectedOverlays)
                    overlay.Snap();
            }
            else
            {
                canvasWindow.Snapshot(true, null, "", null);
            }
        }

        void ToggleFrames(MenuEntry obj)
        {
            var overlays = TheEditorControl.SelectedCanvasView.OverlayViews;
            var currentValue = overlays.FirstOrDefault()?.Visible ?? false;
            foreach (var overlay in overlays)
                overlay.Visible = !currentValue;

            TheEditorControl.SelectedCanvasView.RequestDraw();
        }

        void ToggleRecording(MenuEntry obj)
        {
            var canvasWindow = TheEditorControl.ActiveCanvasWindow;
            if (canvasWindow == null || canvasWindow.CanvasView == null)
                return;

            var recordingOverlays = canvasWindow.CanvasView.OverlayViews.Where(o => o.IsRecording).Memoize();
            foreach (var overlay in recordingOverlays)
                VLSession.Instance.RunAndForget(overlay.StopRecordingAsync);

            if (recordingOverlays.None())
            {
                var selectedOverlays = canvasWindow.CanvasView.OverlayViews.Where(o => o.Selected);
                if (selectedOverlays.Any())
                {
                    selectedOverlays.First().StartRecording();
                }
                else
                {
                    VLSession.Instance.RunAndForget(() => canvasWindow.ToggleRecordingAsync());
                }
            }
        }

        void SnapshotAll(MenuEntry obj)
        {
            TheEditorControl.SnapshotAll();
        }

        void CopyGuid(MenuEntry obj)
        {
            var element = CurrentSelection.OfType<Element>().FirstOrDefault();
            if (element != null)
            {
                var serializedId = element.SerializedId;
                serializedId ??= VL.Model.Internal.SerializedIdGenerator.GetSerializedId((uint)element.Identity);
                if (serializedId != null)
                {
                    Clipboard.SetText(serializedId);
                }
            }
        }

        void SetHelpFlag(MenuEntry obj)
        {
            SelectedCanvasView.ShowHelpFlags = true;
            var n = CurrentSelection.OfType<Model.Node>().FirstOrDefault();
            var helpResolver = new HelpPatchResolver(((DevEnvHost)VLSession.Instance).PackageProvider, n.GetScope());
            if (helpResolver.AllowHelpFlagOnNode(n, SelectedCanvasView.Canvas.Document))
            {
                var newFocus = n.HelpFocus;
                if (newFocus == null) newFocus = HelpPriority.Custom;
                else if (newFocus == HelpPriority.Custom) newFocus = HelpPriority.High;
                else newFocus = null;
                var newSolution = n.WithHelpFocus(newFocus).Solution;
                newSolution = SelectedCanvasView.SyncViewAndModel(newSolution);
                newSolution.MakeCurrent(SolutionUpdateKind.DontCompile);
            }
            else 
            {
                if (n.HelpFocus is not null)           // turn off an existing help flag
                {
                    var newSolution = n.WithHelpFocus(null).Solution;
                    newSolution = SelectedCanvasView.SyncViewAndModel(newSolution);
                    newSolution.MakeCurrent(SolutionUpdateKind.DontCompile);
                }
                else
                {
                    var view = SelectedCanvasView.ModelToViewMap[n.Identity];
                    var location = new PointF(view.Position.X + view.Size.Width + VC.LabelHPadding, view.Position.Y);
                    var style = Styles.Instance.Catalog(".nohelpflag");
                    SelectedCanvasView.ShowBubble(location, Tooltips.CannotSetHelpFlag, style);
                }
            }
        }

        void ChangeIOBoxFont(MenuEntry obj)
        {
            var selectedPads = CurrentSelectionViews.OfType<PadView>().Where(pv => pv.HasEditor)
                .Select(pv => pv.Model as Element);

            if (selectedPads.Any())
            {
                Compound commonCompound;
                if (SelectedCanvasView.Canvas is null)
                    commonCompound = selectedPads.GetCommonAncestor() ?? selectedPads.GetTopElement() as Compound;
                else
                    commonCompound = selectedPads.First().GetNewElement(SelectedCanvasView.Canvas);

                commonCompound.BatchUpdate(r => r.UpdateSelfAndDescendentsBottomUp(element =>
                        {
                            if (element is Pad pad && selectedPads.Contains(element, Comparers.ByIdentity))
                            {
                                // Get the existing settings
                                Dictionary<string, object> valueBoxSettings = pad.ValueBoxSettings.ToDictionary();
                                // Add or set the fontsize
                                valueBoxSettings["fontsize"] = (int)obj.Tag;
                                return pad.WithValueBoxSettings(valueBoxSettings.ToImmutableDictionary());
                            }
                            return element;
                        }, false))
                .Solution.MakeCurrent(SolutionUpdateKind.DontCompile);
            }
        }

        void ChangePrecision(MenuEntry obj)
        {
            var selectedPads = CurrentSelectionViews.OfType<PadView>().Where(pv => pv.HasEditor && IsFloatType(pv.Editor.InnerMostEditor().InnerType))
                .Select(pv => pv.Model as Element);

            if (selectedPads.Any())
            {
                Compound commonCompound;
                if (SelectedCanvasView.Canvas is null)
                    commonCompound = selectedPads.GetCommonAncestor() ?? selectedPads.GetTopElement() as Compound;
                else
                    commonCompound = selectedPads.First().GetNewElement(SelectedCanvasView.Canvas);

                commonCompound.BatchUpdate(r => r.UpdateSelfAndDescendentsBottomUp(element =>
                {
                    if (element is Pad pad && selectedPads.Contains(element, Comparers.ByIdentity))
                    {
                        // Get the existing settings
                        Dictionary<string, object> valueBoxSettings = pad.ValueBoxSettings.ToDictionary();
                        int box_precision = 2;
                        if (valueBoxSettings.TryGetValue("precision", out var precision))
                        {
                            box_precision = (int)precision;
                        }
                        valueBoxSettings["precision"] = Math.Clamp((bool)obj.Tag ? ++box_precision : --box_precision, 0, 10);
                        return pad.WithValueBoxSettings(valueBoxSettings.ToImmutableDictionary());
                    }
                    return element;
                }, false))
                .Solution.MakeCurrent(SolutionUpdateKind.DontCompile);
            }
        }

        internal static bool IsFloatType(Type type)
        {
            return type == typeof(float) || type == typeof(double);
        }
    }
}
