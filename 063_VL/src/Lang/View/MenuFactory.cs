/*
 * Builds the patch editor's context menus and menu-bound commands, and carries them out against
 * the immutable model. Each command derives a new Solution from the selected elements, resyncs the
 * canvas view where needed and calls MakeCurrent to publish it. Many entries compute their
 * resulting solution while the menu is built and enable themselves only when it differs from the
 * current one. All of them read the shared static editor control, selected canvas view and
 * selection service, so those must be set before any menu is built or clicked. Submenus are
 * LazyMenuEntry instances that run their factory only when enumerated.
 */
#region usings
using System;
using System.Collections.Generic;
using System.Linq;
using VL.Lang.Menu;
using VL.PatchEditor.UI;
using VL.Model;
using System.Reactive.Linq;
using FENROLIO.Core.Logging;
using System.Diagnostics;
using System.Windows.Forms;
using VL.Core.Viewer;
using VL.HDE.PatchEditor;
using VL.Core;
using VL.Skia;
using VL.Core.CompilerServices;
using VL.Lang.Symbols;
using VL.Lib.Collections;
using VL.Core.Editor;
using System.IO;
using VL.Core.Dialogs;
using System.Windows.Forms.VisualStyles;
using System.Collections.Immutable;
using System.Drawing;
using VL.Core.Properties;
#endregion usings

namespace VL.Lang.View
{
    /// <summary>
    /// Everything is static, so one editor control, canvas view and selection service serve every
    /// menu and command; two editors cannot use this at once.
    /// </summary>
    public static class MenuFactory
    {
        /// <summary>
        /// Used to open, close and toggle canvases and to take snapshots and recordings. Entries
        /// that call it will fail on click if it is unset.
        /// </summary>
        public static EditorControl TheEditorControl { get; set; }

        /// <summary>
        /// Target view for paste, duplicate, nudge, select-all, framing and view/model syncing.
        /// Menu actions dereference it without null checks, except Paste and Duplicate.
        /// </summary>
        public static CanvasView SelectedCanvasView { get; set; }

        /// <summary>
        /// Source of CurrentSelection; when it is null, CurrentSelection is empty and
        /// selection-based entries stay disabled.
        /// </summary>
        public static ISelectionService SelectionService { get; set; }

        public static IViewerService ViewerService { get; set; }

        /// <summary>
        /// Lazily yields the defining canvas of each node and skips nodes that have none, so the
        /// result can be shorter than the input or empty.
        /// </summary>
        internal static IEnumerable<Canvas> TryGetDefiningCanvas(IEnumerable<Node> nodes)
        {
            foreach (var node in nodes)
            {
                var definingCanvas = node.GetDefiningCanvas(null);
                if (definingCanvas != null)
                    yield return definingCanvas;
            }
        }

        /// <summary>
        /// Builds the top-level context menu for the canvas. The order of the yields is the order
        /// the entries appear. bounds is the area the menu applies to (its location picks the patch
        /// under the cursor), and moveUp, when not null, adds a "Free Space" entry.
        /// </summary>
        public static IEnumerable<IMenuEntry> GetContextMenu(CanvasView canvasView, ISelection selection, RectangleF bounds, bool? moveUp)
        {
            // Only model elements of these five kinds take part. Memoize caches the filtered
            // sequence because it is enumerated many times below and the selection could change in
            // between.
            var elements = selection
                .OfType<Element>()
                .Where(e => e is Node || e is Pad || e is Canvas || e is Link || e is ControlPoint)

                .Memoize();
            var nodesToOpen = elements.OfType<Node>();

            // Exactly one node gets a direct Open: a definition opens its defining canvas, any
            // other node opens the canvas of that node instance.
            if (nodesToOpen.One())
            {
                var node = nodesToOpen.First();
                if (node.IsAnyDefinition)
                {
                    yield return new MenuEntry("Open", Keys.None, _ => TheEditorControl.OpenCanvas(node.GetDefiningCanvas(), true, null, true));
                }
                else
                {
                    yield return new MenuEntry("Open", Keys.None, _ => TheEditorControl.OpenCanvasOfNode(node, true));
                }
            }
            else
            {
                // With zero or several nodes, every defining canvas found plus every selected
                // canvas is opened together. The sequence is lazy and is evaluated again when the
                // entry is clicked.
                var canvasesToOpen = TryGetDefiningCanvas(elements.OfType<Node>());
                canvasesToOpen = canvasesToOpen.Concat(elements.OfType<Canvas>());
                if (canvasesToOpen.Any())
                    yield return new MenuEntry("Open", Keys.None, _ => TheEditorControl.OpenCanvases(canvasesToOpen));
            }

            // roots is a HashSet<Element>. It is used for membership tests when choosing which
            // children can be assigned or moved.
            var roots = elements.Reduce();

            var topElement = roots.GetTopElementOfDataSinks();

            // Assign targets the master patch that owns the top element. Only children of that
            // master patch that are among the roots, plus selected links, can be reassigned to its
            // subpatches.
            var masterPatch = topElement?.SelfOrImmediateMasterPatch;
            if (masterPatch != null)
            {
                var assignableElements = masterPatch.ActualChildren
                    .Where(e => roots.Contains(e))
                    .Concat(roots.OfType<Link>())
                    .ToArray();
                if (assignableElements.Any())
                {
                    // The submenu factory captures masterPatch and the array, so the possible
                    // assignments are computed only when the submenu is opened.
                    yield return new LazyMenuEntry("Assign", false, () => GetAssignMenu(masterPatch, assignableElements));
                }
            }

            var parentNode = topElement?.ParentNode;
            if (parentNode != null)
            {
                // When the top element's parent node owns more than one patch, selected elements
                // that currently live in any of those patches can be inserted into another,
                // through GetInsertMenu.
                var patches = parentNode.Children.OfType<Patch>();
                if (patches.Many())
                {
                    var moveableElements = patches.SelectMany(p => p.ActualChildren.Where(e => roots.Contains(e))).ToArray();
                    if (moveableElements.Any())
                        yield return new LazyMenuEntry("Assign", false, () => GetInsertMenu(patches, moveableElements));
                }
            }

            // Replace and Configure only apply when the filtered selection holds exactly one
            // element. SingleOrDefaultIfNoneOrMany gives null otherwise.
            var element = elements.SingleOrDefaultIfNoneOrMany();
            if (element != null)
            {
                if (element is DataHub dataHub)
                {
                    yield return new LazyMenuEntry("Replace", false, () => GetReplacePadMenu(dataHub));
                }
                if (element is DataHub || element is Node)
                {
                    // The view is looked up while the menu is built, so the inspector opens for
                    // the view that existed at that time.
                    var elementView = canvasView.ModelToViewMap[element.Identity];
                    yield return new MenuEntry("Configure", Keys.None, e => canvasView.ShowInspektor(elementView));
                }
            }

            NodeOrPatch nodeOrPatch;
            // Empty selection: the patch under the menu location hosts a Surround. Otherwise the
            // nearest node or patch found by walking up from the common ancestor of the selection
            // does.
            if (elements.None())
            {
                nodeOrPatch = canvasView.GetPatch(bounds.Location);
            }
            else
            {
                nodeOrPatch = ((Element)elements.GetCommonAncestor()).GetSelfAndAncestors().OfType<NodeOrPatch>().FirstOrDefault();
            }
            // Surround needs a host that lives inside a definition (ParentDefinition not null) and
            // at least one non-link element to wrap, since links cannot be placed into a region.
            if (nodeOrPatch != null && nodeOrPatch.ParentDefinition != null)
            {
                var elementsWithoutLinks = elements.Where(e => !(e is Link));
                if (elementsWithoutLinks.Any())
                    yield return new LazyMenuEntry("Surround", false, () => GetSurroundMenu(elementsWithoutLinks, bounds, nodeOrPatch, canvasView.Canvas));
            }

            // layout
            yield return new LazyMenuEntry("Edit", true, () => GetEditMenu(canvasView.Canvas));
            // The layout entries are built here so the Layout submenu can be left out when empty.
            // GetLayoutMenu always yields at least the separators and the Restructure and
            // Coordinate System entries, so in practice it is never empty.
            var layoutEntries = GetLayoutMenu(canvasView.GetPatch(bounds.Location), elements, bounds, moveUp);
            if (layoutEntries.Any())
            {
                yield return new LazyMenuEntry("Layout", true, () => layoutEntries);
            }

            // select
            if (selection.OfType<Link>().One())
            {
                // Upstream selection is offered only when exactly one link is selected, because
                // the traversal starts from a single link's data source.
                yield return new LazyMenuEntry("Select", true, () => GetLinkSelectMenu(canvasView));
            }

            yield return new MenuEntry("Recompile", Keys.None, _ => canvasView.EditorControl.Session.Recompile())
            {
                Tooltip = "Recompiles the whole solution. Reduces overall memory usage."
            };

            // Kept in the menu but hidden so its shortcut still works. It is enabled only while at
            // least one node is selected.
            yield return new MenuEntry("Search MSDN", Shortcuts.SearchMSDN, SearchMSDN, 
                () => CurrentSelection.OfType<Node>().Any()) { 
                Visible = false };

            // Hidden like the previous entry. Its shortcut opens help patches for the selected
            // nodes.
            yield return new MenuEntry("Help", Shortcuts.Help, OpenHelpPatch, 
                () => CurrentSelection.OfType<Node>().Any()) { 
                Visible = false };
        }

        /// <summary>
        /// Builds the Edit submenu. Most entries are hidden and exist only to register keyboard
        /// shortcuts; the pin-count entries compute their resulting solutions as soon as this list
        /// is enumerated.
        /// </summary>
        public static IEnumerable<IMenuEntry> GetEditMenu(Canvas canvas)
        {
            // Undo and redo are scoped to the canvas passed in, and each is enabled only when the
            // session reports that a step is available for that canvas.
            yield return new MenuEntry("Undo", Shortcuts.Undo, _ => canvas.Session.Undo(canvas), () => canvas.Session.CanUndo(canvas));
            yield return new MenuEntry("Redo", Shortcuts.Redo, _ => canvas.Session.Redo(canvas), () => canvas.Session.CanRedo(canvas));
            // Same action as Redo, bound to a second shortcut.
            yield return new MenuEntry("Redo (Old)", Shortcuts.RedoOld, _ => canvas.Session.Redo(canvas), () => canvas.Session.CanRedo(canvas));
            yield return new MenuSeparator();
            yield return new MenuEntry("Delete", Shortcuts.Delete, Delete, () => CurrentSelection.Cast<object>().Any());
            yield return new MenuEntry("Cut", Shortcuts.Cut, Cut, () => CurrentSelection.Cast<object>().Any());
            yield return new MenuEntry("Copy", Shortcuts.Copy, Copy, () => CurrentSelection.Cast<object>().Any());
            // Paste is enabled by clipboard text alone; whether that text deserializes to a
            // compound is only checked on click.
            yield return new MenuEntry("Paste", Shortcuts.Paste, Paste, () => Clipboard.ContainsText());
            yield return new MenuEntry("Duplicate", Shortcuts.Duplicate, Duplicate, () => CurrentSelection.Cast<object>().Any());
            yield return new MenuEntry("Select All", Shortcuts.SelectAll, SelectAll);
            yield return new MenuEntry("Deselect All", Shortcuts.DeselectAll, DeselectAll, () => CurrentSelection.Cast<object>().Any());
            // Tag carries the direction into the shared NudgeSlow and NudgeFast handlers, which
            // cast it back to NudgeDirection.
            yield return new MenuEntry("Nudge Up", Shortcuts.NudgeUp, NudgeSlow) { Tag = NudgeDirection.Up, Visible = false };
            yield return new MenuEntry("Nudge Right", Shortcuts.NudgeRight, NudgeSlow) { Tag = NudgeDirection.Right, Visible = false };
            yield return new MenuEntry("Nudge Down", Shortcuts.NudgeDown, NudgeSlow) { Tag = NudgeDirection.Down, Visible = false };
            yield return new MenuEntry("Nudge Left", Shortcuts.NudgeLeft, NudgeSlow) { Tag = NudgeDirection.Left, Visible = false };
            yield return new MenuEntry("Nudge Up Fast", Shortcuts.NudgeUpFast, NudgeFast) { Tag = NudgeDirection.Up, Visible = false };
            yield return new MenuEntry("Nudge Right Fast", Shortcuts.NudgeRightFast, NudgeFast) { Tag = NudgeDirection.Right, Visible = false };
            yield return new MenuEntry("Nudge Down Fast", Shortcuts.NudgeDownFast, NudgeFast) { Tag = NudgeDirection.Down, Visible = false };
            yield return new MenuEntry("Nudge Left Fast", Shortcuts.NudgeLeftFast, NudgeFast) { Tag = NudgeDirection.Left, Visible = false };
            yield return new MenuEntry("Reset Zoom", Shortcuts.ResetZoom, ResetZoom) { Visible = false };
            yield return new MenuEntry("Snapshot", Shortcuts.Snapshot, Snapshot) { Visible = false };
            yield return new MenuEntry("Toggle Frames", Shortcuts.ToggleFrames, ToggleFrames) { Visible = false };
            yield return new MenuEntry("Toggle Recording", Shortcuts.ToggleRecording, ToggleRecording) { Visible = false };
            yield return new MenuEntry("SnapShot Document", Shortcuts.TakeAllScreenshotsOfDocument, SnapshotAll) { Visible = false };
            yield return new MenuEntry("Copy GUID", Shortcuts.CopyGUID, CopyGuid) { Visible = false };

            // The node and pad entries below read the selection once, while the menu is being
            // enumerated, not when it is clicked.
            var nodes = CurrentSelection.OfType<Node>().ToArray();
            if (nodes.Any())
            {
                var solution = canvas.Solution;
                // ExposePins runs on click and publishes its solution directly.
                yield return new MenuEntry("Expose Pins", Shortcuts.ExposePins, _ => ExposePins(nodes).MakeCurrent());
                yield return new MenuSeparator();
                // The increased solution is computed up front. The entry stays enabled only while
                // it is a different object from the canvas's solution, that is, only if at least
                // one node actually grew.
                var increased = ChangePinCount(nodes, true);
                // Two entries per action with different shortcuts: the hidden one keeps the first
                // shortcut active and the visible one shows the second.
                yield return new MenuEntry("Increase Pin Count", Shortcuts.IncreasePinCount, _ => increased.MakeCurrent(), () => solution != increased) { Visible = false };
                yield return new MenuEntry("Increase Pin Count", Shortcuts.IncreasePinCount2, _ => increased.MakeCurrent(), () => solution != increased);
                var decreased = ChangePinCount(nodes, false);
                yield return new MenuEntry("Decrease Pin Count", Shortcuts.DecreasePinCount, _ => decreased.MakeCurrent(), () => solution != decreased) { Visible = false };
                yield return new MenuEntry("Decrease Pin Count", Shortcuts.DecreasePinCount2, _ => decreased.MakeCurrent(), () => solution != decreased);
            }
            else
            {
                // Pads take the expose path only when no nodes are selected, because of the else
                // branch.
                var pads = CurrentSelection.OfType<Pad>().ToArray();
                if (pads.Any())
                {
                    yield return new MenuEntry("Expose Pins", Shortcuts.ExposePins, _ => ExposePinsFromPads(pads).MakeCurrent());
                }
            }
        }

        /// <summary>
        /// Offers one entry per subpatch of masterPatch that would move the given elements into it,
        /// an optional "New Operation ..." entry for type definitions, and "Pop". Each entry's
        /// target solution is computed while the list is enumerated and enabled only if it changes
        /// the master patch.
        /// </summary>
        public static IEnumerable<IMenuEntry> GetAssignMenu(Patch masterPatch, IEnumerable<Element> elements)
        {
            if (masterPatch == null)
                yield break;

            var currentSolution = masterPatch.Solution;
            var roots = elements.Reduce();
            // Moving or popping must carry along the links connected to the roots, not only the
            // roots themselves.
            var rootsAndLinks = roots.Concat(roots.GetLinks(LinkFilter.Connected));

            foreach (var subpatch in masterPatch.SubPatches)
            {
                // The assignment is computed ahead for each subpatch, so opening this submenu runs
                // AssignTo once per subpatch plus once for the dummy and once for Pop.
                var newMasterPatch = AssignTo(masterPatch, roots, rootsAndLinks, subpatch);
                yield return new MenuEntry(subpatch.Name, Keys.None, e => newMasterPatch.Solution.MakeCurrent(), () => newMasterPatch.ChangedSince(masterPatch));
            }

            if (masterPatch.SubPatches.Any())
                yield return new MenuSeparator();

            // New operations can only be added inside type definitions, so this entry appears only
            // when the master patch's parent node is one.
            if (masterPatch.ParentNode.IsAnyTypeDefinition)
            {
                // virtual patch to add new operation which can be seen by other operations
                var dummyMaster = masterPatch.AddSubPatch(Patch.Dummy);
                // The dummy subpatch exists only in this derived model. Assigning to it tells
                // whether assigning to a new operation would change anything, which decides
                // whether the entry is enabled; the real operation is created on click.
                var dummyPatch = dummyMaster.GetNewElement(Patch.Dummy);
                var newDummyMaster = AssignTo(dummyMaster, roots, rootsAndLinks, dummyPatch);
                yield return new MenuEntry("New Operation ...", Keys.None, e => AssignToNewOperationAction(masterPatch, roots, rootsAndLinks), () => newDummyMaster.ChangedSince(dummyMaster));
            }

            // pop out
            var newMasterPatch2 = PopElements(masterPatch, rootsAndLinks);
            yield return new MenuEntry("Pop", Keys.None, e => newMasterPatch2.Solution.MakeCurrent(), () => newMasterPatch2.ChangedSince(masterPatch));
        }

        /// <summary>
        /// Asks for a name at the cursor and does nothing on cancel or when the text is not a valid
        /// identifier with optional version. With an existing name, GetOrAddSubPatch reuses that
        /// subpatch instead of creating a second one.
        /// </summary>
        static void AssignToNewOperationAction(Patch masterPatch, HashSet<Element> roots, IEnumerable<Element> rootsAndLinks)
        {
            var form = new NameDialog(null, null) { Position = System.Windows.Forms.Cursor.Position };
            if (form.ShowDialog() == DialogResult.OK && form.EnteredText.IsValidIdentifierWithVersion(false))
            {
                var name = form.EnteredText;
                name.GetNameAndVersion(out var n, out var v);
                var nav = new NameAndVersion(n, v);
                var subpatch = masterPatch.GetOrAddSubPatch(nav);
                // The subpatch's own MasterPatch is used because GetOrAddSubPatch returns a
                // subpatch in a newer model than the masterPatch argument.
                var newMasterPatch = AssignTo(subpatch.MasterPatch, roots, rootsAndLinks, subpatch);
                newMasterPatch.Solution.MakeCurrent();
            }
        }

        /// <summary>
        /// Makes roots participate in subpatch and removes them (with their links) from every other
        /// subpatch of masterPatch. Pins that belong to the moved part are recreated in the target,
        /// with links and proxies rewired to them. Returns the master patch as it stands in the
        /// resulting solution.
        /// </summary>
        static Patch AssignTo(Patch masterPatch, HashSet<Element> roots, IEnumerable<Element> rootsAndLinks, Patch subpatch)
        {
            // Expanding the roots the way deletion would picks up pins that belong to the
            // selection; only pins that live directly in a patch are candidates to move.
            var selectionForDeletion = roots.GetSelectionForDeletion();

            // move pins to new subpatch
            var pinsToMove = selectionForDeletion
                .OfType<Pin>()
                .Where(p => p.IsPinInPatch)
                .ToHashSet();

            // move proxies for moved pins to new subpatch
            var requiredProxies = roots.OfType<ControlPoint>().Where(cp => cp.IsProxy && !pinsToMove.Contains(cp.ReferencedHub));

            // The first pass drops moving pins from every patch except the target, so pins already
            // in the target stay. The second pass removes participation from other subpatches and
            // adds the roots to the target.
            var newMasterPatch = masterPatch
                .UpdateActualChildren<Patch, Patch>(sp => sp.RemoveChildren(pinsToMove.Where(p => p.ParentPatch.Identity != subpatch.Identity)))
                .UpdateActualChildren<Patch, Patch>(sp => sp.Identity != subpatch.Identity ? sp.RemoveParticipatingElements(rootsAndLinks) : sp.AddParticipatingElements(roots) );

            // Maps each old pin identity to the identity of its replacement in the target
            // subpatch, so links can be redirected afterwards.
            var dataHubMap = new Dictionary<DataHubId, DataHubId>();
            var newSubpatch = newMasterPatch.GetNewElement(subpatch);
            foreach (var pin in pinsToMove)
            {
                // Pins are matched by name and direction. An existing pin with that name is reused
                // and receives the old pin's type annotation and value.
                var newPin = newSubpatch.GetOrAddPin(pin.Name, pin.IsInput);
                newPin = newPin
                    .WithTypeAnnotation(pin.TypeAnnotation)
                    .WithValue(pin.Value);
                dataHubMap.Add(pin.Identity, newPin.Identity);
                // The model is immutable, so after each pin is added the target subpatch must be
                // looked up again in the newest master patch before the next pin is added.
                newSubpatch = newPin.GetNewAncestor<Patch>(masterPatch).GetNewElement(subpatch);
            }
            // Every link under the enclosing definition or document patch has its data hub ids
            // passed through the map. Ids with no entry are kept as they are, so only links
            // touching moved pins change.
            newMasterPatch = newSubpatch.GetNewAncestor(masterPatch.SelfOrDefinitionOrDocumentPatch)
                .UpdateChildrenBatched<Patch, Link>(l => l.WithDataHubIds(l.DataHubIds.Select(h => dataHubMap.ValueOrDefault(h, h))))
                .GetNewElement(newMasterPatch);

            // update proxies for moved pins
            foreach (var controlPoint in requiredProxies)
            {
                if (controlPoint.ReferencedHub is Pin pin)
                {
                    // The proxy is connected to the pin with the same name and direction in the
                    // target subpatch, and the result is lifted back to the master patch so the
                    // loop keeps working on the newest model.
                    var newPin = newMasterPatch.GetNewElement(subpatch).GetOrAddPin(pin.Name, pin.IsInput);
                    newMasterPatch = newPin.Parent.GetNewElement<ControlPoint>(controlPoint).ConnectProxyToNewHub(newPin).GetNewAncestor(newMasterPatch);
                }
            }

            return newMasterPatch;
        }

        /// <summary>
        /// Removes the given elements and links from participation in all subpatches, without
        /// assigning them anywhere else.
        /// </summary>
        static Patch PopElements(Patch masterPatch, IEnumerable<Element> rootsAndLinks)
        {
            return masterPatch
                 .UpdateChildren<Patch, Patch>(sp => sp.RemoveParticipatingElements(rootsAndLinks));
        }

        /// <summary>
        /// Yields one entry per patch that would insert the elements into it. Each insertion is
        /// computed while the list is enumerated and enabled only if it changes that patch.
        /// </summary>
        public static IEnumerable<IMenuEntry> GetInsertMenu(IEnumerable<Patch> patches, IEnumerable<Element> elements)
        {
            using (var pe = patches.GetEnumerator())
            {
                while (pe.MoveNext())
                {
                    var patch = pe.Current;
                    {
                        var newPatch = patch.Insert(elements);
                        yield return new MenuEntry(patch.Name, Keys.None, e => newPatch.Solution.MakeCurrent(), () => newPatch.ChangedSince(patch));
                    }
                };
            }
        }

        /// <summary>
        /// Builds one Surround entry per node definition in the canvas scope that is a primitive
        /// and a patch node. Each entry wraps the elements in a new instance of that node.
        /// </summary>
        public static IEnumerable<IMenuEntry> GetSurroundMenu(IEnumerable<Element> elements, RectangleF bounds, NodeOrPatch nodeOrPatch, Canvas canvas)
        {
            var preComp = canvas.GetScope();
            // only add nodes which are not marked as old and which can be surrounded
            var nodeDefinitionSymbols = preComp.AllSymbolsInScope
                .GetNodes(null,true)
                .SelectSymbols<INodeDefinitionSymbol>()
                .Where(n => n.ParentCategory.Category == Category.Primitive && n.Kind.HasFlag(ElementKind.PatchNode));

            foreach (var nodeDefinitionSymbol in nodeDefinitionSymbols)
            {
                // The definition symbol is turned into a node reference so the entry can later add
                // a node of that kind by reference.
                var nodeReference = nodeDefinitionSymbol.ToNodeReference();
                var entry = SurroundEntry(elements, bounds, nodeOrPatch, canvas, nodeReference);
                if (entry != null)
                    yield return entry;
            }
        }

        /// <summary>
        /// Binds the arguments into a click action; nothing is changed until the entry is clicked.
        /// </summary>
        private static MenuEntry SurroundEntry(IEnumerable<Element> elements, RectangleF bounds, NodeOrPatch nodeOrPatch, Canvas canvas, ChoiceBasedNodeReference nodeReference)
        {
            return new MenuEntry(nodeReference.Name, Keys.None, _ => SurroundEntryAction(elements, bounds, nodeOrPatch, canvas, nodeReference));
        }

        /// <summary>
        /// Adds the surrounding node at bounds' location and gives it bounds' size. It then takes
        /// each element from the model that contains the new node, because the originals belong to
        /// the older solution, and inserts them into the node before publishing.
        /// </summary>
        private static void SurroundEntryAction(IEnumerable<Element> elements, RectangleF bounds, NodeOrPatch nodeOrPatch, Canvas canvas, ChoiceBasedNodeReference nodeReference)
        {
            var region = 
                nodeOrPatch
                .AddNode(bounds.Location, nodeReference, null, canvas)
                .WithBounds(bounds, true);

            var compoundElements = elements
                .Select(e => e.GetFrom(region.ParentDefinition));

            region
                .Insert(compoundElements)
                .Solution
                .MakeCurrent();
        }

        /// <summary>
        /// Lists the replacements for a single data hub: a non-pad hub such as a pin can become a
        /// pad; a pad can become a field accessor or an IOBox; either kind can become a delegate
        /// when the model allows it.
        /// </summary>
        public static IEnumerable<IMenuEntry> GetReplacePadMenu(DataHub dataHub)
        {
            var pin = dataHub as Pin;
            var pad = dataHub as Pad;

            if (pad == null)
            {
                var solution = dataHub.Solution;
                // A pad with the same name in the parent patch is reused; otherwise a new one is
                // created at the hub's position on its canvas and named after the hub.
                var newPad = dataHub.ParentPatch.Pads.FirstOrDefault(f => f.Name == dataHub.Name);
                if (newPad == null)
                {
                    newPad = dataHub.ParentPatch.AddPad(dataHub.Position, dataHub.ParentCanvas).WithName(dataHub.Name);
                }
                // The hub is removed from the solution that already contains the pad, so the
                // result holds the pad and not the old hub. The entry stays enabled only if this
                // produced a different solution.
                solution = newPad.Solution.RemoveDescendent(dataHub.Identity);
                var pdMenuEntry = new MenuEntry($"Pad: {newPad.Name}", Keys.None, e => solution.MakeCurrent(), () => solution != dataHub.Solution);
                yield return pdMenuEntry;
            }

            if (pad != null)
            {
                // Each conversion can yield several candidate results, and each becomes its own
                // entry.
                foreach (var newPad in pad.ConvertToFieldAccessor())
                {
                    yield return new MenuEntry($"Pad", Keys.None, e => newPad.Solution.MakeCurrent());
                }

                foreach (var newPad in pad.ConvertToIOBox())
                {
                    yield return new MenuEntry($"IOBox", Keys.None, e => newPad.Solution.MakeCurrent());
                }
            }

            // delType is the delegate type reported by CanReplaceWithDelegate; the replacement
            // itself is built only on click.
            if (dataHub.CanReplaceWithDelegate(out var delType))
            {
                yield return new MenuEntry($"Delegate", Keys.None, e => Commands.ReplaceWithDelegate(dataHub, delType).MakeCurrent());
            }
        }

        public static IEnumerable<IMenuEntry> GetCodeElementCommentMenu(CanvasView activePatch, Element codeElement)
        {
            yield return new MenuEntry("Comment...", Keys.None, e => activePatch.ShowDocumentation(codeElement));
        }

        /// <summary>
        /// Builds the Layout submenu. Align, Distribute and Line Up need at least two elements (the
        /// handlers need two or three), framing needs at least one, and the remaining entries
        /// always appear.
        /// </summary>
        public static IEnumerable<IMenuEntry> GetLayoutMenu(Patch patch, IEnumerable<Element> elements, RectangleF bounds, bool? moveUp)
        {
            if (elements.Many())
            {
                yield return new MenuEntry("Align", Shortcuts.Align, e => Align(elements));
                yield return new MenuEntry("Distribute", Shortcuts.Distribute, e => Distribute(elements));
                yield return new MenuEntry("Distribute 2", Shortcuts.Distribute2, e => Distribute(elements, true));
                yield return new MenuEntry("Line Up", Shortcuts.LineUp, e => LineUpElements(elements).MakeCurrent());
            }
            if (elements.Any())
            {
                // Both frame entries share one handler, and Tag tells it whether to create the
                // frame in view space.
                yield return new MenuEntry("Frame", Shortcuts.CreateFrame, CreateFrame, () => CurrentSelection.Cast<object>().Any()) { Tag = false };
                yield return new MenuEntry("Frame in Viewspace", Shortcuts.CreateFrameInViewspace, CreateFrame, () => CurrentSelection.Cast<object>().Any()) { Tag = true };
            }

            if (moveUp != null)
            {
                // moveUp decides whether space is made above or below the menu bounds; see
                // FreeSpace.
                yield return new MenuEntry("Free Space", Keys.None, 
                    e => FreeSpace(patch, bounds, moveUp.Value)
                    );
            }

            yield return new MenuSeparator();
            // RestructureDocument rebuilds the whole document of the patch, not just the
            // selection.
            yield return new MenuEntry("Restructure Document", Keys.None, e => RestructureDocument(patch.Document).Solution.MakeCurrent() );

            yield return new MenuSeparator();
            yield return new MenuEntry("Coordinate System", Keys.None, e => TheEditorControl.ToggleCoordinateSystem()
                );
        }

        /// <summary>
        /// Starts one search per selected node, using only the name part of each node's name.
        /// </summary>
        private static void SearchMSDN(MenuEntry entry)
        {
            var preUrl = "https://docs.microsoft.com/en-us/dotnet/api/?term=";
            foreach (var node in CurrentSelection.OfType<Node>())
            {
                var name = node.Name.NamePart;
                Process.Start(preUrl + name);
            }
        }

        /// <summary>
        /// For each selected node with a known definition, opens the help patch named after
        /// category and node name from a help folder next to the document that defines it. Nodes
        /// without one are skipped.
        /// </summary>
        private static void OpenHelpPatch(MenuEntry entry)
        {
            foreach (var node in CurrentSelection.OfType<Node>())
            {
                // Nodes whose symbol is not a node symbol, or that have no definition, are
                // skipped.
                var nodeDefinition = (node.GetSymbol() as INodeSymbol)?.NodeDefinition;
                if (nodeDefinition == null)
                    continue;

                // Get directory of document where the node is defined
                var path = Path.GetDirectoryName(node.Solution.GetDocument(nodeDefinition.DocSymbols.TracingId).FilePath);

                // combine it with "help\" and append help patch name: <Category>.<Name> help.vl
                var fileName = nodeDefinition.ParentCategory + "." + node.Name + " help.vl";
                path = Path.Combine(path, "help", fileName);

                // Try to open the patch
                var helpPatchDocument = TheEditorControl.Session.GetOrAddDocument(path, editing: false, withUserName: true);
                // The help document is shown only when the session returned one for that path.
                if (helpPatchDocument != null)
                {
                    TheEditorControl.ShowDocument(helpPatchDocument);
                }
            }
        }

        /// <summary>
        /// Lines up the elements along the axis on which they are spread least. Canvases that sit
        /// directly in a patch are excluded, and with fewer than two movable elements nothing
        /// happens.
        /// </summary>
        private static void Align(IEnumerable<Element> elements)
        {
            var toMove = elements
                .Where(e => !(e is Canvas) || !(e.Parent is Patch))
                .OfType<IPositionAndSizeable>();

            if (toMove.Count() < 2)
                return;

            // The spread is measured between left-top positions, not element bounds, so sizes play
            // no part in choosing the axis.
            var xMin = toMove.Select(n => n.Position.X).Min();
            var xMax = toMove.Select(n => n.Position.X).Max();
            var yMin = toMove.Select(n => n.Position.Y).Min();
            var yMax = toMove.Select(n => n.Position.Y).Max();
            var width = Math.Abs(xMin - xMax);
            var height = Math.Abs(yMin - yMax);

            IEnumerable<Point2> newLeftTops;
            // Spread more vertically: all snap to the smallest X and form a column. Otherwise all
            // snap to the smallest Y and form a row. Example: (10,0) and (12,100) give width 2 and
            // height 100, so both get X 10.
            if (width < height)
            {
                newLeftTops = toMove.Select(n => new Point2(xMin, n.Position.Y));
            }
            else
            {
                newLeftTops = toMove.Select(n => new Point2(n.Position.X, yMin));
            }

            toMove.Cast<Element>().MoveTo(newLeftTops).Solution.MakeCurrent();
        }

        /// <summary>
        /// Spaces at least three elements evenly along their wider axis. The first and, in the
        /// default mode, the last element keep their positions. With byFirst2Elements the gap
        /// between the first two elements is reused for all the others.
        /// </summary>
        private static void Distribute(IEnumerable<Element> elements, bool byFirst2Elements = false)
        {
            var toMove = elements
                    .Where(e => !(e is Canvas) || !(e.Parent is Patch))
                    .OfType<IPositionAndSizeable>();

            if (toMove.Count() < 3)
                return;

            var xMin = toMove.Select(n => n.Position.X).Min();
            var xMax = toMove.Select(n => n.Position.X).Max();
            var yMin = toMove.Select(n => n.Position.Y).Min();
            var yMax = toMove.Select(n => n.Position.Y).Max();
            var width = Math.Abs(xMin - xMax);
            var height = Math.Abs(yMin - yMax);


            IEnumerable<IPositionAndSizeable> sortedElems;
            var newLeftTops = new List<Point2>();

            if (width > height)
            {
                var ordered = toMove.OrderBy(n => n.Position.X);
                sortedElems = ordered;

                // Integer arithmetic throughout. Example with lefts at X 0, 100, 300, each 50
                // wide: width 300, sum of all but the last width 100, gap (300-100)/2 = 100, new
                // lefts 0, 150, 300.
                int gap = 0;
                if (byFirst2Elements)
                {
                    var first = ordered.First();
                    // Example for the first-two mode: first at X 0 with width 50 and second at X
                    // 70 give gap 20, so lefts become 0, 70, 140, and so on.
                    gap = ordered.Skip(1).First().Position.X - (first.Position.X + first.Size.Width);
                }
                else
                {
                    // The last element's size is left out because width runs only up to the last
                    // element's left edge.
                    var sumWidts = sortedElems.SkipLast(1).Sum(n => n.Size.Width);
                    gap = (width - sumWidts) / (toMove.Count() - 1);
                }

                var x = ordered.First().Position.X;
                foreach (var item in sortedElems)
                {
                    newLeftTops.Add(new Point2(x, item.Position.Y));
                    x += item.Size.Width + gap;
                }
            }
            else
            {
                // Vertical case, the same as the horizontal one with Y and heights instead of X
                // and widths.
                var ordered = toMove.OrderBy(n => n.Position.Y);
                sortedElems = ordered;

                int gap = 0;
                if (byFirst2Elements)
                {
                    var first = ordered.First();
                    gap = ordered.Skip(1).First().Position.Y - (first.Position.Y + first.Size.Height);
                }
                else
                {
                    var sumHeights = sortedElems.SkipLast(1).Sum(n => n.Size.Height);
                    gap = (height - sumHeights) / (toMove.Count() - 1);
                }

                var y = ordered.First().Position.Y;
                foreach (var item in sortedElems)
                {
                    newLeftTops.Add(new Point2(item.Position.X, y));
                    y += item.Size.Height + gap;
                }
            }

            // Elements and their new positions are matched by order, so sortedElems and
            // newLeftTops must be enumerated in the same order.
            if (sortedElems.Any())
                sortedElems.Cast<Element>().MoveTo(newLeftTops).Solution.MakeCurrent();
        }

        /// <summary>
        /// Moves every node and data hub on one side of bounds by its height, toward (moveUp) or
        /// away from the far edge. Example: Top 200 and Height 100 with moveUp false move each
        /// element with Y above 200 down by 100.
        /// </summary>
        private static void FreeSpace(Patch patch, RectangleF bounds, bool moveUp)
        {
            if (patch == null)
                return;

            IEnumerable<Node> nodes;
            IEnumerable<DataHub> datahubs;
            // In a subpatch, the elements are taken from the first canvas of its master patch
            // instead of the subpatch itself.
            if (patch.PatchTopo == PatchTopo.MasterPatch)
            {
                nodes = patch.Nodes;
                datahubs = patch.Children.OfType<DataHub>();
            }
            else
            {
                nodes = patch.MasterPatch.Canvases.First().Nodes;
                datahubs = patch.MasterPatch.Canvases.First().Children.OfType<DataHub>();
            }


            IEnumerable<Element> suckedInElements;
            PointF vector;
            if (moveUp)
            {
                // Elements strictly above the bottom edge move up by the height, closing the
                // space. Elements on the edge stay.
                nodes = nodes.Where(e => e.Position.Y < bounds.Bottom);
                datahubs = datahubs.Where(e => e.Position.Y < bounds.Bottom);

                suckedInElements = nodes.Cast<Element>().Concat(datahubs.Cast<Element>());
                vector = new PointF(0, -bounds.Height);
            }
            else
            {
                nodes = nodes.Where(e => e.Position.Y > bounds.Top);
                datahubs = datahubs.Where(e => e.Position.Y > bounds.Top);

                suckedInElements = nodes.Cast<Element>().Concat(datahubs.Cast<Element>());
                vector = new PointF(0, bounds.Height);
            }


            if (suckedInElements.Any())
                suckedInElements.MoveBy(vector, SelectedCanvasView.Canvas).Solution.MakeCurrent();
        }

        /// <summary>
        /// Returns the compound without direct children that are type or operation definitions, so
        /// definitions nested inside a node are not carried along when the node is moved.
        /// </summary>
        private static TCompound CompoundWithoutDefinitions<TCompound>(TCompound compound)
            where TCompound : Compound
        {
            // remove definition from childern
            var cleanChildren = compound.Children
                        .Where(c => !(NodeKindHelper.IsAnyTypeDefinition(c.Kind) || NodeKindHelper.IsAnyOperationDefinition(c.Kind)));

            return compound.WithChildren(cleanChildren);
        }

        /// <summary>
        /// Rebuilds the document: all type and operation definitions are taken out of their
        /// canvases, the root canvas is emptied, and the definitions are placed again into one
        /// canvas per category, in category name order.
        /// </summary>
        public static Document RestructureDocument(Document doc)
        {
            // Opening each sub canvas may update the model, so the returned document replaces doc
            // before the next step reads it.
            foreach (var subCanvas in doc.GetDescendents().OfType<Canvas>())
            {
                doc = TheEditorControl.OpenCanvas(subCanvas, false, null, false).Document;
            }

            // Each compound node is stripped of its nested definitions throughout its subtree and
            // sorted by the full name of the category it defines for nested content.
            var nodes = doc
              .GetDescendents()
              .OfType<Compound>()
              .OfType<Node>()
              .Select(n => n.UpdateDescendents<Node, Compound>(c => CompoundWithoutDefinitions(c), true))
              .OrderBy(p => p.CategoryForNestedDefinitions.FullName)
              .ToArray();

            var types = nodes.Where(n => n.IsAnyTypeDefinition);
            var operations = nodes.Where(n => n.IsAnyOperationDefinition);

            // Canvases whose name equals their category are kept, emptied, so
            // GetOrAddCanvasForCategory can reuse them rather than create new ones.
            var oldCanvases = new Dictionary<Category, Canvas>();
            foreach (var canvas in doc.GetDescendents().OfType<Canvas>())
            {
                var category = canvas.CategoryForNestedDefinitions;
                if (canvas.Name == category.Name)
                {
                    oldCanvases[category] = canvas.WithChildren(Enumerable.Empty<Element>());
                }
            }

            doc = doc.Canvas.WithChildren(Enumerable.Empty<Element>()).Document;

            // The categories to create come from both definition kinds, minus each category a type
            // itself provides for nested definitions, since those belong inside the type, not on
            // the root canvas.
            var categories = operations
                .Concat(types)
                .Select(n => n.Category)
                .ToHashSet();

            foreach (var typeNode in types)
            {
                categories.Remove(typeNode.CategoryForNestedDefinitions);
            }

            foreach (var category in categories.OrderBy(a => a.FullName))
            {
                doc = doc.Canvas.GetOrAddCanvasForCategory(category, oldCanvases).Document;
            }

            // Types are placed before operations, so operations are placed after the space types
            // took in shared category canvases.
            foreach (var typeNode in types)
            {
                doc = PlugNodeIntoDocument(doc, typeNode, typeNode.Category, oldCanvases);
            }

            foreach (var opNode in operations)
            {
                doc = PlugNodeIntoDocument(doc, opNode, opNode.Category, oldCanvases);
            }

            return doc;
        }

        /// <summary>
        /// Adds the node to the canvas for cat and moves it into free space found there. The
        /// reserved area is at least 250 by 50; for example a 100 by 80 node reserves 250 by 80.
        /// </summary>
        static Document PlugNodeIntoDocument(Document doc, Node node, Category cat, Dictionary<Category, Canvas> oldCanvases)
        {
            var canvas = doc.Canvas.GetOrAddCanvasForCategory(cat, oldCanvases);

            // add space for node in canvas
            var bounds = canvas.FindSpaceInPatchForRect(new Size2(Math.Max(250, node.Bounds.Size.Width), Math.Max(50, node.Bounds.Size.Height)), Model.ModelExtensions.DefLeftTopExtraPixels);

            bounds = new Point2(bounds.X, bounds.Y);
            canvas = canvas.AddChild(node);
            // After AddChild the node is looked up again in the updated canvas, because the node
            // passed in belongs to the older model.
            node = canvas.GetNewElement<Node>(node);

            return MoveNode(node, bounds, canvas).Document;
        }

        /// <summary>
        /// Moves a single node so its position lands on pos by moving it by the difference.
        /// Example: from (10,10) to (300,40) the delta is (290,30).
        /// </summary>
        static Node MoveNode(Node node, Point2 pos, Canvas canvas)
        {
            var oldPosition = node.Position;
            var delta = pos - oldPosition;
            node = node.YieldReturn().MoveBy(delta, canvas).GetNewElement(node);

            return node;
        }

        /// <summary>
        /// Builds the Select submenu for one selected link. The link captured is the first selected
        /// link at click time, and the chosen views are added to the current selection, not
        /// replacing it.
        /// </summary>
        public static IEnumerable<IMenuEntry> GetLinkSelectMenu(CanvasView activeCanvas)
        {
            var selectedLinks = CurrentSelection.OfType<Link>();

            yield return new MenuEntry("Upstream Links", Keys.None, _ =>
            {
                var link = (selectedLinks.FirstOrDefault().GetSymbol() as ILinkSymbol);

                var visited = new HashSet<IDataHubSymbol>();
                // Fills visited with every data hub reachable upstream from the link's source.
                // Complex data hubs are included.
                link.DataSource.GetAllUpStreamDataHubs(visited, considerComplexDataHubs: true);

                // The links feeding into any visited hub are the upstream links. Distinct removes
                // links reached through more than one hub.
                var connections = visited.SelectMany(dh => dh.IncomingLinks).Distinct().ToList();

                var selection = activeCanvas.LinkViews.Where(l => connections.Contains(l.Link.GetSymbol()));
                activeCanvas.AddToSelection(selection);
                activeCanvas.FireSelectionChanged();
            });

            yield return new MenuEntry("Upstream", Keys.None, _ =>
            {
                var link = (selectedLinks.FirstOrDefault().GetSymbol() as ILinkSymbol);

                var visited = new HashSet<IDataHubSymbol>();
                link.DataSource.GetAllUpStreamDataHubs(visited, considerComplexDataHubs: true);

                var connections = visited.SelectMany(dh => dh.IncomingLinks).Distinct().ToList();
                // Beyond links, this also selects the upstream pads and the nodes that own
                // upstream output pins.
                var pads = visited.OfType<IPadSymbol>().ToList();
                var nodes = visited.OfType<IPinSymbol>().Where(p => p.IsOutput).Select(o => o.Parent).ToList();

                var selection = activeCanvas.LinkViews.Where(l => connections.Contains(l.Link.GetSymbol()))
                    .Cast<ElementView>()
                    .Concat(activeCanvas.ModelToViewMap.Values.OfType<PadView>().Where(pv=>pads.Contains(pv.Pad.GetSymbol())))
                    .Concat(activeCanvas.ModelToViewMap.Values.OfType<NodeView>().Where(node=>nodes.Contains(node.Node.GetSymbol())));

                activeCanvas.AddToSelection(selection);
                activeCanvas.FireSelectionChanged();
            });

            yield return new MenuEntry("Downstream", Keys.None, _ =>
            {
            }, () => false);
        }

        /// <summary>
        /// Builds the link edit entries. The label and the new hidden flag both come from the first
        /// selected link, and the same flag is applied to every selected link.
        /// </summary>
        public static IEnumerable<IMenuEntry> GetLinkEditMenu()
        {
            var vlLinks = CurrentSelection.OfType<Link>();

            yield return new MenuEntry(vlLinks.First().IsReference ? "Show" : "Hide", Shortcuts.ToggleHideLink, _ =>
            {
                var hiddenState = !vlLinks.First().IsReference;
                Solution solution = null;
                foreach (var link in vlLinks)
                    solution = (solution == null ? link : link.GetFrom(solution)).WithIsHidden(hiddenState).Solution;
                solution?.MakeCurrent();
            });

            // Replace Source
            yield return new MenuEntry("Replace Source", Keys.None, _ =>
            {
            }, () => false);

            // Replace Sink
            yield return new MenuEntry("Replace Sink", Keys.None, _ =>
            {
            }, () => false);

            // Insert
            yield return new MenuEntry("Add Sink", Keys.None, _ =>
            {
            }, () => false);
        }

        static Action<MenuEntry> ReplaceWithNewPad(Pad oldPad, ElementKind type, PointF newPosition, string newName = null)
        {
            return entry =>
            {
            };
        }

        /// <summary>
        /// Only model elements are kept from the selection service. When any part of the chain is
        /// null, an empty sequence is returned instead of null.
        /// </summary>
        static IEnumerable<Element> CurrentSelection { get => SelectionService?.SelectionProvider?.CurrentSelection?.OfType<Element>() ?? Enumerable.Empty<Element>(); }

        /// <summary>
        /// Copy must run before delete, otherwise there would be nothing left to serialize.
        /// </summary>
        static void Cut(MenuEntry entry)
        {
            CopyCurrentSelection();
            DeleteCurrentSelection();
        }

        static void Copy(MenuEntry entry)
        {
            CopyCurrentSelection();
        }

        /// <summary>
        /// Serializes the selection to clipboard text and returns it. Blank serialized text clears
        /// the clipboard so an earlier copy cannot be pasted by mistake.
        /// </summary>
        static IEnumerable<Element> CopyCurrentSelection()
        {
            // r is an extra output of GetSelectionForDuplication that must travel with the
            // selection into the serializer.
            var selection = CurrentSelection.GetSelectionForDuplication(out var r);
            var stringToCopy = CopyPasteHelper.SerializeSelection(selection, r);
            if (!string.IsNullOrWhiteSpace(stringToCopy))
            {
                Clipboard.SetText(stringToCopy);
                return selection;
            }
            else
            {
                Clipboard.Clear();
                return selection;
            }
        }

        /// <summary>
        /// Pastes at the last mouse location into the deepest region node whose bounds contain it,
        /// or else into the canvas itself. Nothing happens when there is no canvas view, no text,
        /// or text that does not deserialize.
        /// </summary>
        static void Paste(MenuEntry entry)
        {
            if (SelectedCanvasView != null && Clipboard.ContainsText())
            {
                var pasteCompound = CopyPasteHelper.DeserializeSelection(Clipboard.GetText());

                if (pasteCompound != null)
                {
                    var location = SelectedCanvasView.LastMouseLocation;
                    var document = SelectedCanvasView.Canvas;

                    // search for region which contains new position
                    var targetCompound = ((Compound)document)
                      .GetDescendentsBottomUp(e => !(e is Canvas))
                      .OfType<Node>()
                      .Where(n => n.IsAnyRegion && n.Bounds.Contains(location))
                      .FirstOrDefault() ?? (Compound)document;

                    Paste(targetCompound, pasteCompound, location, false);
                }
            }
        }

        /// <summary>
        /// Merges the pasted compound into the target, then moves the visible pasted elements so
        /// their top-left corner lands on offset. Example: top-left at (40,60) and offset (200,100)
        /// move everything by (160,40).
        /// </summary>
        static void Paste(Compound targetCompound, Compound pasteCompound, Point2 offset, bool keepTopology)
        {
            // New views created during the merge are recorded between these start and end calls.
            SelectedCanvasView.StartRecordNewViews();

            var newCompound = targetCompound.Merge(pasteCompound, keepTopology: keepTopology);

            // Pasted elements are found again in the merged compound. Links and pins are left out
            // because they follow their owners when those move.
            var pasteValueElements =
                pasteCompound.GetVisibleDescendents(pasteCompound is Canvas)
                .Select(e => newCompound.GetNewElement(e))
                .Where(e => e != null)
                .Where(e => !(e is Link || e is Pin))
                .Reduce();

            var newSolution = newCompound.Solution;

            var topLeft = pasteValueElements.GetTopLeft();
            if (topLeft != null)
                newSolution = pasteValueElements.MoveBy(offset - topLeft.Value, SelectedCanvasView.Canvas).Solution;

            // View and model are synced before publishing, so the published solution matches the
            // view state.
            newSolution = SelectedCanvasView.SyncViewAndModel(newSolution, true);

            newSolution.MakeCurrent();

            SelectedCanvasView.EndRecordNewViews();
        }

        /// <summary>
        /// Set by the first Duplicate and cleared by DeselectAll. While set, later duplicates reuse
        /// the step between the last two duplicates instead of the default offset.
        /// </summary>
        public static bool DuplicateInAction = false;
        /// <summary>
        /// Top-left of the selection at the last Duplicate, used to measure how far the user moved
        /// things before the next one.
        /// </summary>
        static Point2 FDuplicateOrigPosition;
        /// <summary>
        /// Offset added to the original position for the next copy.
        /// </summary>
        static Point2 FDuplicateDirection;

        /// <summary>
        /// Copies the selection to the clipboard, deserializes it again and pastes it back into the
        /// same compound it came from, keeping topology. The first copy is offset by (30,30).
        /// </summary>
        static void Duplicate(MenuEntry entry)
        {
            if (SelectedCanvasView != null)
            {
                var currentSelection = CopyCurrentSelection();
                if (currentSelection.Any() == false)
                    return;

                // deserialize copied serialized compound again
                // Does it have a known compound id
                // we determine where the original values are and if matching position and/or direction is found
                var deserialized = CopyPasteHelper.DeserializeSelection(Clipboard.GetText());
                if (deserialized == null || deserialized.Children.IsEmpty)
                    return;

                // MergeId from the serialized data names the compound the selection was copied
                // from; the copy is pasted back into it.
                var sourceCompound = SelectedCanvasView.Canvas.Document.GetDescendent<Compound>(deserialized.MergeId);

                // Only non-link, non-pin elements inside that source compound decide the top-left
                // position.
                var topLeft = currentSelection.Where(e => sourceCompound.IsAncestorOf(e, Comparers.ByIdentity)).Where(e => !(e is Link || e is Pin)).GetTopLeft();
                if (topLeft != null)
                {
                    if (DuplicateInAction == false)
                    {
                        DuplicateInAction = true;
                        FDuplicateDirection = new Point2(30, 30);
                    }
                    else
                    {
                        // Example: first duplicate from (100,100) lands at (130,130) and stores
                        // (100,100). If the selection's top-left is then at (160,100), the step
                        // becomes (60,0) and the next copy goes to (220,100).
                        FDuplicateDirection = topLeft.Value - FDuplicateOrigPosition;
                    }

                    FDuplicateOrigPosition = topLeft.Value;
                    Paste(sourceCompound, deserialized, FDuplicateOrigPosition + FDuplicateDirection, true);
                }
            }
        }

        static void Delete(MenuEntry entry)
        {
            DeleteCurrentSelection();
        }

        /// <summary>
        /// Closes open canvases of selected definitions and of selected canvases before removing
        /// the selection from the model. Without a common ancestor nothing is removed.
        /// </summary>
        public static void DeleteCurrentSelection()
        {
            // Expand also reaches definition nodes below the selected elements, so their canvases
            // are closed as well.
            foreach (var canvas in CurrentSelection.Expand().OfType<Node>().Where(n => n.IsAnyDefinition).Select(n => n.MasterPatchCanvas()).Where(c => c != null).Concat(CurrentSelection.OfType<Canvas>()))
            {
                TheEditorControl.CloseCanvas(canvas.Identity);
            }

            var commonAncestor = CurrentSelection.GetCommonAncestor();
            if (commonAncestor != null)
            {
                // The removal starts from the common ancestor so that all selected elements are
                // removed in one new solution.
                var newSolution = commonAncestor.RemoveDescendentsEager(CurrentSelection).Solution;
                newSolution = SelectedCanvasView.SyncViewAndModel(newSolution, true);
                newSolution.MakeCurrent();
            }
        }

        /// <summary>
        /// Selects every view on the canvas except the one for the canvas itself, then notifies
        /// listeners.
        /// </summary>
        static void SelectAll(MenuEntry entry)
        {
            SelectedCanvasView.ClearSelectedNodes();
            var views = SelectedCanvasView.ModelToViewMap.Values.Where(v => v.Model.Identity != SelectedCanvasView.Canvas.Identity);
            SelectedCanvasView.AddToSelection(views);
            SelectedCanvasView.FireSelectionChanged();
        }

        static void DeselectAll(MenuEntry entry)
        {
            // Deselecting ends a duplicate sequence, so the next Duplicate uses the default offset
            // again.
            DuplicateInAction = false;
            SelectedCanvasView.ClearSelection();
            SelectedCanvasView.FireSelectionChanged();
        }

        /// <summary>
        /// Adds or removes one pin-group pin on each node. Each node is taken from the latest
        /// intermediate model and the result rebased, so all changes end up in one solution. If no
        /// node could change, the solution stays equal to the original.
        /// </summary>
        static Solution ChangePinCount(IEnumerable<Node> nodes, bool increase)
        {
            var solution = nodes.GetCommonAncestor();
            foreach (var node in nodes)
            {
                var newNode = node.GetFrom(solution);

                if (increase)
                    newNode = newNode.TryIncreasePinGroupPins();
                else
                    newNode = newNode.TryDecreasePinGroupPins();

                solution = solution.GetFrom(newNode.Solution);
            }
            return solution.Solution;
        }

        /// <summary>
        /// Frames the selected views' bounds padded by 20 on every side, then opens the new frame's
        /// label for editing. Tag chooses between canvas space and view space.
        /// </summary>
        static void CreateFrame(MenuEntry entry)
        {
            var inViewSpace = (bool)entry.Tag;
            var bounds = SelectedCanvasView.AllSelectedViews.OfType<ElementView>().Select(e => e.Bounds).GetBounds();
            bounds.Inflate(new SizeF(20, 20));
            var canvas = CurrentSelection.GetCanvas();

            if (inViewSpace)
            {
                // In view space the rectangle is divided by the DIP factor. With a factor of 2, a
                // view rectangle at (100,40) of 200 by 80 becomes (50,20) of 100 by 40.
                bounds = SelectedCanvasView.ToViewSpace(bounds);
                float factor = 1.0f / Settings.DIPFactor();
                bounds = new RectangleF(bounds.Location.Multiply(factor), new SizeF(bounds.Width * factor, bounds.Height * factor));
            }

            // The frame is added to the enclosing definition or document patch, not to a region
            // inside it.
            var overlay = canvas.SelfOrDefinitionOrDocumentPatch.AddOverlay(bounds, canvas, inViewSpace);
            overlay.Solution.MakeCurrent();
            (SelectedCanvasView.ModelToViewMap[overlay.Identity] as OverlayView).EditLabel();
        }

        /// <summary>
        /// For each node, adds a patch pin for every unconnected input above the node and every
        /// unconnected output below it, links them, and lines each group up. If a node's patch has
        /// no subpatch to use, the loop stops there.
        /// </summary>
        static Solution ExposePins(IEnumerable<Node> nodes)
        {
            var solution = nodes.GetCommonAncestor();

            foreach (var node in nodes)
            {
                var newNode = node.GetFrom(solution);
                var patch = newNode.ParentPatch;
                if (patch.PatchTopo == PatchTopo.MasterPatch)
                {
                    // Pins cannot be added to a master patch directly, so the default subpatch is
                    // used, or the first one if there is no default.
                    patch = patch.SubPatches.FirstOrDefault(p => p.IsDefault) ?? patch.SubPatches.FirstOrDefault();
                }

                if (patch == null)
                    break;

                {
                    // The node's width is split into count-1 slots. Example: width 120 with 4
                    // inputs gives 40, so candidate offsets are 0, 40, 80 and 120. i counts
                    // connected pins too, so each new pin keeps its own pin's slot.
                    var pinOffset = newNode.Bounds.Size.Width / Math.Max(1, newNode.Inputs.Count() - 1);
                    int i = 0; var ph1 = new List<ElementId>();
                    foreach (var pin in newNode.Inputs)
                    {
                        if (!pin.IsConnected)
                        {
                            var newPin = patch.AddPin(pin.Name, true, a => newNode.Position + new Point2(pinOffset * i, -30));
                            ph1.Add(newPin.Proxy.Identity);
                            // After each added pin and link, patch is taken from the newest model
                            // so the next pin is added on top of it.
                            patch = newPin.GetNewElement(patch).GetOrAddLink(true, newPin.Proxy, pin).GetNewElement(patch);
                        }
                        i++;
                    }

                    pinOffset = newNode.Bounds.Size.Width / Math.Max(1, newNode.Outputs.Count() - 1);
                    i = 0; var ph2 = new List<ElementId>();
                    foreach (var pin in newNode.Outputs)
                    {
                        if (!pin.IsConnected)
                        {
                            var newPin = patch.AddPin(pin.Name, false, a => newNode.Position + new Point2(pinOffset * i, newNode.Bounds.Size.Height + 30));
                            ph2.Add(newPin.Proxy.Identity);
                            patch = newPin.GetNewElement(patch).GetOrAddLink(true, pin, newPin.Proxy).GetNewElement(patch);
                        }
                        i++;
                    }

                    // layout ph1 and ph2
                    var newSolution = SelectedCanvasView.SyncViewAndModel(patch.Solution, true);

                    // Views must exist before LineUpElements can look them up, hence the sync.
                    // LineUpElements returns null for fewer than two elements, in which case the
                    // solution is kept.
                    newSolution = ph1.Select(p => newSolution.GetDescendent(p)).LineUpElements() ?? newSolution;

                    newSolution = SelectedCanvasView.SyncViewAndModel(newSolution, true);

                    newSolution = ph2.Select(p => newSolution.GetDescendent(p)).LineUpElements() ?? newSolution;

                    solution = solution.GetFrom(newSolution);
                }
                }

            return SelectedCanvasView.SyncViewAndModel(solution.Solution, true);
        }

        /// <summary>
        /// For each named pad in a master patch, adds a Create input pin and a Split output pin
        /// linked to it, unless such a link already exists. Pads outside a master patch are left
        /// unchanged.
        /// </summary>
        static Solution ExposePinsFromPads(IEnumerable<Pad> pads)
        {
            var solution = pads.GetCommonAncestor();

            foreach (var pad in pads.Where(p => !string.IsNullOrWhiteSpace(p.Name)))
            {
                var newpad = pad.GetFrom(solution);
                var patch = newpad.ParentPatch;

                if (patch.PatchTopo == PatchTopo.MasterPatch)
                {
                    var createPatch = patch.GetOrAddSubPatch(new NameAndVersion("Create"));
                    if (createPatch == null)
                        break;

                    // The check follows the pad's incoming links back through the proxy to see
                    // whether a Create pin already feeds this pad.
                    if (newpad.IncomingLinks.None(l => createPatch.Pins.Contains(l.Source.IncomingLinks.FirstOrDefault()?.Source)))
                    {
                        var newPin = createPatch.AddPin(newpad.Name, true, _ => newpad.Position + new Point2(0, -30));
                        patch = newPin.GetNewElement(createPatch).GetOrAddLink(true, newPin.Proxy, newpad).GetNewElement(patch);
                    }

                    var splitPatch = patch.GetOrAddSubPatch(new NameAndVersion("Split"));
                    if (splitPatch == null)
                        break;

                    // The same check downstream: an outgoing link whose sink's first outgoing link
                    // ends at a Split pin means the pad is already exposed there.
                    if (newpad.OutgoingLinks.None(l => splitPatch.Pins.Contains(l.Sink.OutgoingLinks.FirstOrDefault()?.Sink)))
                    {
                        var newPin = splitPatch.AddPin(newpad.Name, false, _ => newpad.Position + new Point2(0, 30));
                        splitPatch = newPin.GetNewElement(splitPatch);
                        var newLink = splitPatch.GetOrAddLink(true, newpad, newPin.Proxy);
                        splitPatch = newLink.GetNewElement(splitPatch);
                    }

                    // splitPatch holds the newest model here, containing both the Create and the
                    // Split changes.
                    var newSolution = SelectedCanvasView.SyncViewAndModel(splitPatch.Solution, true);
                    solution = solution.GetFrom(newSolution);
                }
                }

            return SelectedCanvasView.SyncViewAndModel(solution.Solution, true);
        }

        /// <summary>
        /// Places the elements in a row at the Y of the leftmost one, ordered by X, with a 15 unit
        /// gap between neighbour views. Returns null when fewer than two elements remain.
        /// </summary>
        private static Solution LineUpElements(IEnumerable<Element> elements)
        {
            var toMove = elements
                .Where(e => !(e is Canvas) || !(e.Parent is Patch))
                .ToArray();

            if (toMove.Count() < 2)
                return null;

            var views = new List<ElementView>();
            foreach (var e in toMove)
            {
                // Data hubs are looked up in the data hub map first, other elements in the general
                // view map. Elements with no view are skipped.
                if (SelectedCanvasView.DataHubMap.TryGetValue(e.Identity, out var view))
                    views.Add(view);
                else if (SelectedCanvasView.ModelToViewMap.TryGetValue(e.Identity, out var model))
                    views.Add(model);
            }
            views = views.OrderBy(v => v.Position.X).ToList();

            var newLeftTops = new List<Point2>();
            var referencePoint = views.First().Position.ToPoint();
            // A data hub starts the row from its view's center instead of its left-top.
            if (views.First() is DataHubView dh)
                referencePoint = views.First().Center.ToPoint();

            var currentYPosition = referencePoint.Y;
            var currentX = views.First().Bounds.Width;
            newLeftTops.Add(referencePoint);
            var gap = 15;
            foreach (var item in views.Skip(1))
            {
                // Example: first at (100,50) with width 40, so the second goes to (155,50). If
                // that one is 60 wide, the third goes to (230,50).
                referencePoint = new PointF(referencePoint.X + currentX + gap, currentYPosition).ToPoint();
                newLeftTops.Add(referencePoint);
                currentX = item.Bounds.Width;
            }

            return views.Select(pv => pv.Model).MoveTo(newLeftTops).Solution;
        }

        /// <summary>
        /// Moves the selected nodes by 1 unit, or 15 when fast, in the given direction. The
        /// solution is published with flags that keep the editor in editing mode.
        /// </summary>
        private static void Nudge(NudgeDirection direction, bool fast)
        {
            var newPosition = new Point2();
            int smallNudge = fast ? 15 : 1;
            switch (direction)
            {
                case NudgeDirection.Up:
                    newPosition = new Point2(0, -smallNudge);
                    break;
                case NudgeDirection.Right:
                    newPosition = new Point2(smallNudge, 0);
                    break;
                case NudgeDirection.Down:
                    newPosition = new Point2(0, smallNudge);
                    break;
                case NudgeDirection.Left:
                    newPosition = new Point2(-smallNudge, 0);
                    break;
                default:
                    break;
            }

            // Only selected node views move; other selected views stay where they are.
            var selectedNodes = SelectedCanvasView.SelectedNodes.Select(n => n.Model);
            if (selectedNodes.Any())
            {
                var newSolution = selectedNodes.MoveBy(newPosition, SelectedCanvasView.Canvas).Solution;
                newSolution = SelectedCanvasView.SyncViewAndModel(newSolution, true);
                newSolution.MakeCurrent(VLSession.SolutionUpdateKind.ReloadForEdit | VLSession.SolutionUpdateKind.KeepEditing);
            }
        }

        static void NudgeSlow(MenuEntry entry)
        {
            Nudge((NudgeDirection)entry.Tag, false);
        }

        private static void NudgeFast(MenuEntry entry)
        {
            Nudge((NudgeDirection)entry.Tag, true);
        }

        static void ResetZoom(MenuEntry entry)
        {
            SelectedCanvasView.ResetZoom();
        }

        /// <summary>
        /// Snapshots each selected frame on its own. Without selected frames, the whole content
        /// area is captured.
        /// </summary>
        private static void Snapshot(MenuEntry obj)
        {
            var overlays = TheEditorControl.SelectedCanvasView.OverlayViews.Where(o => o.Selected);

            if (overlays.Any())
            {
                foreach (var overlay in overlays)
                {
                    overlay.Snap();
                }
            }
            else
            {
                TheEditorControl.Snapshot(true, TheEditorControl.ContentRect, "", null);
            }
        }

        /// <summary>
        /// All frames are set to the opposite of the first frame's visibility, so mixed states
        /// become uniform. Nothing happens when there are no frames.
        /// </summary>
        private static void ToggleFrames(MenuEntry obj)
        {
            var overlayViews = TheEditorControl.SelectedCanvasView.OverlayViews;
            var isVisible = overlayViews.FirstOrDefault()?.Visible ?? false;
            foreach (var overlay in overlayViews)
            {
                overlay.Visible = !isVisible;
            }
            TheEditorControl.SelectedCanvasView.RequestDraw();
        }

        private static void ToggleRecording(MenuEntry obj)
        {
            // Memoize fixes which frames were recording before they are stopped; a live query
            // would come back empty afterwards and start a new recording every time.
            var current = TheEditorControl.SelectedCanvasView.OverlayViews.Where(o => o.IsRecording).Memoize();
            foreach (var overlay in current)
            {
                overlay.StopRecording();
            }

            // A new recording starts only if none was stopped: on the first selected frame, or on
            // the whole content area.
            if (current.None())
            {
                var selectedOverlays = TheEditorControl.SelectedCanvasView.OverlayViews.Where(o => o.Selected);
                if (selectedOverlays.Any())
                    selectedOverlays.First().StartRecording();
                else
                    TheEditorControl.ToggleRecording(TheEditorControl.ContentRect);
            }
        }

        private static void SnapshotAll(MenuEntry obj)
        {
            TheEditorControl.SnapshotAll();
        }

        /// <summary>
        /// Copies the serialized id of the first selected element, if any.
        /// </summary>
        private static void CopyGuid(MenuEntry obj)
        {
            var selectedElement = CurrentSelection.OfType<Element>().FirstOrDefault();
            if (selectedElement != null)
                Clipboard.SetText(selectedElement.SerializedId);
        }

        /// <summary>
        /// A submenu entry whose children come from a factory. It has no action and no shortcut of
        /// its own and is always enabled and visible.
        /// </summary>
        class LazyMenuEntry : IMenuEntry
        {
            public LazyMenuEntry(string name, bool containsShortcutKeys, Func<IEnumerable<IMenuEntry>> entryFactory)
            {
                Name = name;
                ContainsShortcutKeys = containsShortcutKeys;
                // Defer calls the factory each time Entries is enumerated, so child entries, and
                // the solutions they compute, are built when the submenu is shown and again on
                // every enumeration.
                Entries = EnumerableEx.Defer(entryFactory);
            }

            public bool? Checked { get; set; }

            public bool ContainsShortcutKeys { get; }

            public IReadOnlyList<IMenuEntry> ContextEntries => Array.Empty<IMenuEntry>();

            public bool Enabled => true;

            public IEnumerable<IMenuEntry> Entries { get; }

            /// <summary>
            /// Enumerating Entries here runs the factory, so checking for errors builds the whole
            /// submenu.
            /// </summary>
            public bool HasError { get => Entries.Any(e => e.HasError); }

            public string Name { get; }

            public Keys ShortcutKeys => Keys.None;

            public bool ShowExpander { get => false; }

            public object Tag { get; set; }

            public string Tooltip { get => string.Empty; }

            public bool Visible => true;

            public void Click()
            {
            }
        }

        /// <summary>
        /// Stored in menu entry tags and passed to Nudge to pick the axis and sign of the move.
        /// </summary>
        private enum NudgeDirection
        {
            Up, Right, Down, Left
        }
    }
}
