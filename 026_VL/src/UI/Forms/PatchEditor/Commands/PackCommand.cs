/*
 * Packs a selection of nodes, pads and links from a patch canvas into a new definition: an
 * operation, or a region whose patch holds a canvas. Run finds the enclosing compound and the
 * target canvas from the red model and passes green elements to the command. Execute builds the
 * packed patch from the selected nodes, extra nodes and links, sub-patch participation, cloned
 * slots and, for regions, a process definition, then shifts positions. It removes the selection
 * from its source, places a call node there and adds a definition node to the target canvas. The
 * private helpers write to per-run fields (packedPatch, newPatch, nodePinMap) that Execute sets up
 * first, so they only work when called from within it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Text.RegularExpressions;
using ImmutableObjectGraph;
using VL.Core.Commands;
using VL.Lang;
using VL.Lang.Symbols;
using VL.Lang.View;
using VL.Model;
using VL.Model.Internal;
using ModelLink = VL.Model.Internal.Link;
using Element = VL.Model.Internal.Element;
using Compound = VL.Model.Internal.Compound;
using Patch = VL.Model.Internal.Patch;
using Canvas = VL.Model.Internal.Canvas;
using Node = VL.Model.Internal.Node;
using Solution = VL.Model.Internal.Solution;
using Pin = VL.Model.Internal.Pin;
using ControlPoint = VL.Model.Internal.ControlPoint;
using DataHub = VL.Model.Internal.DataHub;
using Pad = VL.Model.Internal.Pad;
using Slot = VL.Model.Internal.Slot;
using ProcessDefinition = VL.Model.Internal.ProcessDefinition;
using Fragment = VL.Model.Internal.Fragment;

namespace VL.UI.Forms.PatchEditor.Commands
{
    internal class PackCommand : ICommand
    {
        private readonly CanvasView canvasView;
        private readonly IPatchSymbol patchSymbol;
        private readonly Patch patch;
        private readonly Canvas canvas;
        private readonly Canvas targetCanvas;
        private readonly Compound canvasOrRegionPatch;
        private readonly ImmutableArray<Element> selectedElements;
        private readonly bool toOperation;

        /// <summary>
        /// Links are replaced by their source before the common ancestor is found, so a selected
        /// link counts as part of the element it starts from. A node ancestor is widened to its
        /// parent patch, and an ancestor outside the canvas falls back to the canvas. Unless
        /// placeIntoCurrentCanvas is set, the definition goes to the document's default canvas.
        /// </summary>
        public static void Run(CanvasView canvasView, VL.Model.Canvas canvas, IEnumerable<VL.Model.Element> selectedElements, bool toOperation, bool placeIntoCurrentCanvas = false)
        {
            var compound = selectedElements
                .Select(e => e is VL.Model.Link l ? l.Source : e)
                .GetCommonAncestor();

            if (compound is VL.Model.Node n)
                compound = n.ParentPatch;

            if (!canvas.HasDescendent(compound))
                compound = canvas;

            var targetCanvas = placeIntoCurrentCanvas ? canvas : canvas.Document.Patch.DefaultCanvas;
            var patch = compound.SelfOrDefinitionPatch;
            // Only green elements reach the command; if GetSymbol yields no IPatchSymbol, the
            // constructor throws ArgumentNullException for patchSymbol.
            var command = new PackCommand(canvasView, patch.GetSymbol() as IPatchSymbol, patch.Green, canvas.Green, targetCanvas.Green, compound.Green, selectedElements.Select(e => e.Green), toOperation);
            command.Execute();
        }

        public PackCommand(
            CanvasView canvasView, 
            IPatchSymbol patchSymbol, 
            Patch patch, 
            Canvas canvas, 
            Canvas targetCanvas, 
            Compound canvasOrRegionPatch, 
            IEnumerable<Element> selectedElements,
            bool toOperation)
        {
            this.canvasView = canvasView ?? throw new ArgumentNullException(nameof(canvasView));
            this.patchSymbol = patchSymbol ?? throw new ArgumentNullException(nameof(patchSymbol));
            this.patch = patch ?? throw new ArgumentNullException(nameof(patch));
            this.canvas = canvas ?? throw new ArgumentNullException(nameof(canvas));
            this.targetCanvas = targetCanvas ?? throw new ArgumentNullException(nameof(targetCanvas));
            this.canvasOrRegionPatch = canvasOrRegionPatch ?? throw new ArgumentNullException(nameof(canvasOrRegionPatch));
            // The selection is snapshotted once; Execute tests membership with Contains on this
            // array.
            this.selectedElements = selectedElements.ToImmutableArray();
            this.toOperation = toOperation;
        }

        /// <summary>
        /// Always enabled; Execute itself returns early when nothing packable is selected.
        /// </summary>
        public bool IsEnabled => true;

        public void Execute()
        {
            var compound = canvasOrRegionPatch;
            var ownerPatch = canvas;

            // Links come from the patch while nodes come from the compound, so a selection inside
            // a region still matches the links owned by the enclosing patch.
            var links = patch.Children.OfType<ModelLink>().ToImmutableArray();
            var linksAndNodesSelected = links.Concat(compound.Children).Where(selectedElements.Contains).ToImmutableArray();
            if (linksAndNodesSelected.Length == 0)
                return;

            // Pins and control points are dropped after the first emptiness check, so a selection
            // of only pins also changes nothing.
            linksAndNodesSelected = linksAndNodesSelected.Where(e => !(e is Pin) && !(e is ControlPoint)).ToImmutableArray();
            if (linksAndNodesSelected.Length == 0)
                return;

            var symbols = CommandUtils.BuildSymbolMap(patchSymbol);

            // track the patches which are referenced from within the operation -> when we pack we need to copy them too
            packedSubPatches = new Dictionary<string, Patch>() { { (string)NameAndVersion.Create, Patch.Create(name: NameAndVersion.Create) } };
            // Each selected element with a symbol adds the sub-patches that use it, keyed by name
            // so each name is created once next to the seeded Create entry.
            foreach (var element in linksAndNodesSelected)
            {
                if (symbols.TryGetValue(element.Identity, out var symbol))
                {
                    foreach (var subPatch in patchSymbol.GetSubPatchesUsingTheSymbol(symbol))
                    {
                        if (!packedSubPatches.ContainsKey(subPatch.Name))
                            packedSubPatches[subPatch.Name] = Patch.Create(name: (NameAndVersion)subPatch.Name);
                    }
                }
            }

            // We don't support patches in the operation mode
            if (toOperation)
            {
                packedSubPatches.Clear();
            }

            // Links are kept out of the children; links and extra nodes reach the packed patch
            // through AddExtraChildren instead.
            var children = linksAndNodesSelected.Where(e => !(e is ModelLink)).ToImmutableArray();
            // Operation mode puts the nodes straight into the packed patch and leaves an empty
            // container; region mode wraps them in a canvas that becomes the single child of the
            // packed patch.
            if (toOperation)
            {
                packedContainer = Patch.Create();
                packedPatch = Patch.Create(children);
            }
            else
            {
                packedContainer = Canvas.Create(children);
                packedPatch = Patch.Create(ImmutableArray.Create<Element>(packedContainer));
            }

            // Hubs are keyed by identity so link endpoints can be tested against the selection.
            var dataHubs = GetChildDataHubs(linksAndNodesSelected).ToDictionary(h => h.Identity);

            // newPatch must be set before the link loop because AddMissingAssignmentLink searches
            // it.
            newPatch = patch;

            // The call node sits at the left edge and vertical centre of the selection, with zero
            // size: bounds at (100,40) sized (300,200) give centre (250,140) and position
            // (100,140).
            var bounds = CommandUtils.GetBounds(canvasView, linksAndNodesSelected);
            var boundCenter = bounds.Center;
            var boundWithoutHeight = boundCenter.WithX(bounds.Position.X);
            var newNodeBounds = new Rectangle2(boundWithoutHeight, new Size2(0, 0));
            var nodeNames = patchSymbol.SymbolSource.DefinedSymbols.SelectMany(g => g.Select(s => s.Name.NamePart));
            var uniqueNameProvider = new UniqueNameProvider("", nodeNames);
            // The name is made unique against every name defined in the patch's symbol source.
            var name = uniqueNameProvider.GetUniqueName("callmenames");
            var elementKind = toOperation ? ElementKind.OperationCall : ElementKind.RegionCall;
            var newChoiceNodeRef = new ChoiceBasedNodeReference(new NameAndVersion(name), elementKind, null);
            newNodeApp = Node.Create(
                bounds: newNodeBounds,
                nodeReference: newChoiceNodeRef);

            // These are reset for each run and must exist before AddExtraChildren, which reads
            // nodePinMap through GetMappedId.
            packedDataHubMap = new Dictionary<uint, DataHub>();
            inputNameProvider = new UniqueNameProvider(" ");
            outputNameProvider = new UniqueNameProvider(" ");
            nodePinMap = new Dictionary<uint, uint>();

            // A link is processed when either endpoint is a selected hub or the link itself is
            // selected; each call may append nodes and links to packedPatch.
            foreach (var link in links)
            {
                if (dataHubs.ContainsKey((uint)link.SourceId) || dataHubs.ContainsKey((uint)link.SinkId) || linksAndNodesSelected.Contains(link))
                {
                    AddExtraChildren(link, links);
                }
            }

            // Identity comparison: when the compound is the patch itself, the patch is used as the
            // compound.
            if (compound.Identity == newPatch.Identity)
            {
                // Can happen if the editor shows a Region Container
                compound = newPatch;
            }

            // The call node goes into the compound that the selection is removed from later.
            compound = compound.AddChild(newNodeApp);

            // In region mode the container is a descendent and is replaced by its current version;
            // in operation mode the empty container's children are appended instead.
            if (packedPatch.HasDescendent(packedContainer))
            {
                packedPatch = (Patch)packedPatch.ReplaceDescendent(packedContainer);
            }
            else
            {
                packedPatch = packedPatch.AddChildren(packedContainer.Children);
            }

            // Links with both ends on selected hubs; their ids also count as selected when
            // sub-patch participation is collected.
            var linksToPackedNodes = links.Where(link => {
                return dataHubs.ContainsKey((uint)link.SourceId) && dataHubs.ContainsKey((uint)link.SinkId);
            }).ToImmutableArray();

            // ensure existing patches used within the selection are added to the packed patch
            foreach (var subPatch in patch.Children.OfType<Patch>())
            {
                foreach (var id in subPatch.ParticipatingElements)
                {
                    // Matching ids are recorded in the packed sub-patch of the same name, which
                    // GetOrCreatePackedSubPatch creates when missing.
                    if (linksAndNodesSelected.Any(e => e.Identity == id) || linksToPackedNodes.Any(l => l.Identity == id))
                    {
                        packedSubPatches[(string)subPatch.Name] = GetOrCreatePackedSubPatch((string)subPatch.Name).AddParticipatingElement(id);
                    }
                }
            }
            // Every collected sub-patch becomes a child of the packed patch.
            packedPatch = packedPatch.AddChildren(packedSubPatches.Values);

            //Slots
            var oldToNewSlotIds = new Dictionary<uint, Slot>();
            // Each distinct slot used by the selected pads is cloned once, so pads sharing a slot
            // point at the same clone; a pad whose slot is not among the patch's children is left
            // unchanged.
            foreach(var pad in linksAndNodesSelected.OfType<Pad>())
            {
                Slot newSlot;
                if (!oldToNewSlotIds.TryGetValue((uint)pad.SlotId, out newSlot))
                {
                    var oldSlot = patch.Children.OfType<Slot>().FirstOrDefault(s => (SlotId)s.Identity == pad.SlotId);
                    if (oldSlot == null)
                        continue;
                    newSlot = oldToNewSlotIds[(uint)pad.SlotId] = (Slot)oldSlot.Clone();
                    packedPatch = packedPatch.AddChild(newSlot);
                }

                var newPad = pad.WithSlotId((SlotId)newSlot.Identity);
                packedPatch = (Patch)packedPatch.ReplaceDescendent(newPad);
            }

            // On the same canvas the definition goes 150 to the right of the call node and down by
            // DefLeftTopExtraPixels; otherwise a free 200x60 area is searched for on the target
            // canvas.
            var isSameCanvas = canvas.Identity == targetCanvas.Identity;
            Point2 targetCanvasPosition;
            if (isSameCanvas)
            {
                targetCanvasPosition = new Point2(newNodeBounds.Position.X + 150, newNodeBounds.Position.Y + VL.Model.ModelExtensions.DefLeftTopExtraPixels.Height);
            }
            else
            {
                targetCanvasPosition = targetCanvas.FindSpaceInPatchForRect(new Size2(200, 60), VL.Model.ModelExtensions.DefLeftTopExtraPixels);
            }

            // Example: in region mode a selection whose top-left is at (500,300) gets offset
            // (-300,-200) and lands at (200,100) inside the new canvas; operation mode moves it to
            // targetCanvasPosition instead.
            var offset = toOperation ? targetCanvasPosition - bounds.Position : new Point2(200, 100) - bounds.Position;

            // keeps relative positions on the new patch
            packedPatch = packedPatch.UpdateDescendents<Patch, Element>((e, a) =>
            {
                // Only elements implementing IHasBounds are moved; everything else is returned
                // unchanged.
                if (e is IHasBounds o)
                    return CommandUtils.WithBounds(e, o.Bounds.WithPosition(o.Bounds.Position + offset));
                return e;
            });

            if (!toOperation)
            {
                // Only the first process definition of the patch is consulted for fragment order.
                var tempDefinition = patch.Children.OfType<ProcessDefinition>().FirstOrDefault();

                // Collects the names of the patch's sub-patches in the order in which that
                // definition's fragments reference them.
                var fragments = tempDefinition == null 
                    ? ImmutableArray<NameAndVersion>.Empty 
                    : tempDefinition.Children.OfType<Fragment>().SelectMany(f => patch.Children.OfType<Patch>().Where(c => (ElementId)c.Identity == f.PatchId).Select(p => p.Name)).ToImmutableArray();

                // Names not found get IndexOf -1 and sort first; OrderBy is stable, so ties keep
                // their insertion order.
                var fragmentsInOrder = packedSubPatches.Values.OrderBy(p => fragments.IndexOf(p.Name));
                var packedFragments = fragmentsInOrder.Select(p => Fragment.Create(patch: (ElementId)(uint)p.Identity)).ToImmutableArray<Element>();
                var processDefinition  = ProcessDefinition.Create(children: packedFragments);
                packedPatch = packedPatch.AddChild(processDefinition);
            }

            // On the same canvas the definition is referenced with the "Internal" version;
            // elsewhere the plain name is used.
            var newRefString = isSameCanvas ? new NameAndVersion(newChoiceNodeRef.Name.NamePart, "Internal") : newChoiceNodeRef.Name;

            var nodeRef = toOperation ? ChoiceBasedNodeReference.OperationDefinitionRef : ChoiceBasedNodeReference.ContainerRegionRef;
            // The definition node holds the packed patch as its only child and uses the same
            // 200x60 size as the free-space search.
            var instance = Node.Create(
                nodeReference: nodeRef,
                bounds: new Rectangle2(targetCanvasPosition, new Size2(200, 60)),
                name: (NameAndVersion?)newRefString,
                children: ImmutableArray.Create<Element>(packedPatch));

            if (!isSameCanvas)
            {
                // A definition placed on another canvas is cloned before insertion.
                instance = (Node)instance.Clone();
            }

            // The packed non-link elements leave their source compound, where the call node now
            // stands.
            compound = compound.RemoveChildren(children);

            // The updated compound is written back into the canvas unless it is the canvas itself.
            if (ownerPatch.Identity != compound.Identity)
            {
                ownerPatch = (Canvas)ownerPatch.ReplaceDescendent(compound);
            }
            else
            {
                ownerPatch = (Canvas)compound;
            }

            Element toReplace;
            // When the canvas lies inside the patch, the patch becomes the root of the
            // replacement; otherwise the canvas itself is.
            if (patch.HasDescendent(canvas))
            {
                toReplace = newPatch.ReplaceDescendent(ownerPatch);
            }
            else
            {
                toReplace = ownerPatch;
            }

            // session must be assigned before NewRedSolution, which reads it.
            session = canvasView.Session;

            var newRedSolution = (Solution)session.CurrentSolution.Green.ReplaceDescendent(toReplace);
            var defaultCanvasId = isSameCanvas ? canvas.Identity : (uint)canvasView.Model.Document.Patch.DefaultCanvas.Identity;
            // The default canvas is fetched from the updated solution so the instance is added on
            // top of the edits above.
            var defaultCanvas = (Canvas)newRedSolution.GetDescendent(defaultCanvasId);
            var newCanvas = defaultCanvas.AddChild(instance);
            newRedSolution = (Solution)newRedSolution.ReplaceDescendent(newCanvas);
            // The red solution is stored in a field and handed to UpdateAsync; the task is
            // discarded, so Execute returns before the update finishes.
            this.newRedSolution = NewRedSolution(newRedSolution);

            // updates the node definition
            _ = session.TaskFactory.Run(() => session.UpdateAsync(this.newRedSolution));
        }

        /// <summary>
        /// Depth-first: a hub is yielded before the kind checks, but canvases and nodes with
        /// CreatesPatch are never descended into.
        /// </summary>
        internal static IEnumerable<DataHub> GetChildDataHubs(ImmutableArray<Element> elements)
        {
            foreach (var element in elements)
            {
                if (element is DataHub hub)
                    yield return hub;

                if (element is Canvas)
                    continue;

                if (element is Node n && n.Kind.HasFlag(ElementKind.CreatesPatch))
                    continue; // don't look into nodes creating a patch to exclude pads from packed patches created within the selection
                
                if (element is Compound c)
                {
                    foreach (var childHub in GetChildDataHubs(c.Children))
                    {
                        yield return childHub;
                    }
                }
            }
        }

        /// <summary>
        /// The source hub's name wins; null when both names count as default.
        /// </summary>
        internal static string GetLinkName(ILinkSymbol link)
        {
            return NonDefaultName(GetHubName(link.DataSource)) ?? NonDefaultName(GetHubName(link.DataSink));
        }

        internal static string NonDefaultName(string name)
        {
            if (!IsDefaultName(name))
                return name;
            return null;
        }

        /// <summary>
        /// Examples: "Output 3" and "result  12" are default, "Input2" and "Inputs" are not; the
        /// exact-name check is case-sensitive while the pattern ignores case.
        /// </summary>
        internal static bool IsDefaultName(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
                return true;

            if (name == "Input" || name == "Output" || name == "Result")
                return true;

            var pattern = @"^(Input|Output|Result)\s+\d+$";
            return Regex.IsMatch(name, pattern, RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// A pad uses its name, or its comment when it has none; a control point uses its
        /// referenced hub's name; any other hub is cast to INamedSymbol, which throws
        /// InvalidCastException if it does not implement it.
        /// </summary>
        internal static string GetHubName(IDataHubSymbol hub)
        {
            if (hub.Element is Pad pad)
                return pad.Name ?? pad.Comment;

            if (hub is PatchedPatchControlPointSymbol controlPoint && controlPoint.ReferencedHub != null)
                return ((INamedSymbol)controlPoint.ReferencedHub).Name;

            return ((INamedSymbol)hub).Name;
        }

        /// <summary>
        /// When packing adds children required to get a valid sub-graph with hubs and pads to be packed
        /// </summary>
        /// <param name="link">Link to check</param>
        /// <param name="links">The links of the patch</param>
        private void AddExtraChildren(ModelLink link, ImmutableArray<ModelLink> links)
        {
            // The hidden assignment link is only added when the sink node was actually found.
            if (link.IsReference)
            {
                var success = AddMissingNode(link);
                if(success)
                {
                    AddMissingAssignmentLink(link);
                }
            }
            else
            {
                AddMissingNode(link);
                AddMissingSibLink(link);
            }
        }

        /// <summary>
        /// If the link is a reference adds the missing node pointed by the assignment link on the reference.
        /// </summary>
        /// <param name="link">Adding a node from this reference.</param>
        /// <returns>Whether the link is an unnamed reference</returns>
        private bool AddMissingNode(ModelLink link)
        {
            // Only direct children of the patch are searched, so nodes nested in regions are not
            // found.
            var children = patch.Children;

            if (link.IsReference)
            {
                //  HACK: Functional pads might have refs with issues, same for adding nodes to the list when packing.
                if (link.SourceId == link.SinkId)
                    return false;

                // Should add the sink to be packed in order to have the pad unnamed
                var missingNode = children.OfType<Node>().FirstOrDefault(n => n.Identity == (uint)link.SinkId);
                // A found sink node is added and reported through the true result; the
                // non-reference branch returns false even when it adds a node.
                if (missingNode != null)
                {
                    packedPatch = packedPatch.AddChild(missingNode);
                    return true;
                }
            }
            else
            {
                // Add source missing node into the packed patch
                var missingNode = children.OfType<Node>().FirstOrDefault(n => n.Identity == (uint)link.SourceId);
                if (missingNode != null)
                {
                    packedPatch = packedPatch.AddChild(missingNode);
                }
            }
            return false;
        }

        /// <summary>
        /// Adds a link to the node the reference was pointing if the new reference on the patch is in use (basically an unnamed one).
        /// </summary>
        /// <param name="link">The new reference</param>
        private void AddMissingAssignmentLink(ModelLink link)
        {
            // -- link is the new reference link:
            ModelLink refLink = newPatch.Children.OfType<ModelLink>().FirstOrDefault(l => l.IsReference && l.SinkId == link.SourceId);
            // Is an unnamed reference => Adding link to newNodeApp
            if (refLink != null)
            {
                Func<ModelLink, bool> existRefLink = l => l.IsReference && l.SourceId == refLink.SourceId;
                UIError.Throw(newPatch.Children.OfType<ModelLink>().Any(existRefLink),
                    $"A reference is already existing for the node {refLink.SourceId}");
                // Hidden link spanning link.SinkId and refLink.SinkId, checked below against links
                // already in the packed patch with the same source and sink.
                var preUnnamedReferenceLink = ModelLink.Create(ImmutableArray.Create((uint)link.SinkId, (uint)refLink.SinkId), isHidden: true);
                {
                    bool existLink = packedPatch.Children.OfType<ModelLink>().Any(l => l.SourceId == preUnnamedReferenceLink.SourceId && l.SinkId == preUnnamedReferenceLink.SinkId);
                    UIError.Throw(!existLink, $"Trying to connect the refLink.SinkId {refLink.SinkId} with a link that is already existing");
                    packedPatch = packedPatch.AddChild(preUnnamedReferenceLink);
                }
            }

        }
        /// <summary>
        /// Keyed by sub-patch name; seeded and filled during Execute, then added to the packed
        /// patch.
        /// </summary>
        private Dictionary<string, Patch> packedSubPatches;

        private Patch newPatch;

        /// <summary>
        /// The patch under construction; Execute and the helpers replace it with each immutable
        /// update.
        /// </summary>
        private Patch packedPatch;

        /// <summary>
        /// The canvas holding the packed nodes in region mode, or an empty patch in operation mode.
        /// </summary>
        private Compound packedContainer;

        private Dictionary<uint, DataHub> packedDataHubMap;

        private UniqueNameProvider inputNameProvider;

        private UniqueNameProvider outputNameProvider;

        private Node newNodeApp; // The new node in the targetPatch

        private VLSession session;
        private VL.Model.Solution newRedSolution;

        /// <summary>
        /// Maps element ids for link sources; GetMappedId falls back to the id itself when no entry
        /// exists.
        /// </summary>
        private Dictionary<uint, uint> nodePinMap;

        /// <summary>
        /// Adds a link to the missing node in the pins in case the link sink has a pad which doesn't have its source in the new patch.
        /// </summary>
        /// <param name="link">The link from which the sink (having the pad) has to be connected to the source.</param>
        private void AddMissingSibLink(ModelLink link)
        {
            var root = packedPatch;
            ModelLink[] newSibLinks = root.Children.OfType<ModelLink>().ToArray();

            // Only the source id goes through the map; the sink keeps its original id.
            uint sourceUintId = GetMappedId((uint)link.SourceId);
            uint sinkUintId = (uint)link.SinkId;

            var newLink = link.WithSourceId((ElementId)(sourceUintId)).WithSinkId((ElementId)(sinkUintId));

            // A link with the same source and sink as one already in the packed patch is not added
            // twice.
            if (!newSibLinks.Any(l => l.SourceId == newLink.SourceId && l.SinkId == newLink.SinkId))
                packedPatch = packedPatch.AddChild(newLink);
        }

        private Patch GetOrCreatePackedSubPatch(string name)
        {
            // A missing name yields null, which triggers creation and storage of an empty patch
            // under that name.
            var subPatch = packedSubPatches.ValueOrDefault(name, null);
            if (subPatch == null)
                packedSubPatches[name] = subPatch = Patch.Create(name: (NameAndVersion)name);
            return subPatch;
        }

        private uint GetMappedId(uint id)
        {
            return nodePinMap.ValueOrDefault(id, id);
        }

        private VL.Model.Solution NewRedSolution(Solution solution)
        {
            // The red view is built against the session's current solution, with the latest
            // compilation attached.
            return ((VL.Model.Solution)solution.CreateRed(session.CurrentSolution)).WithCompilation(session.LatestCompilation);
        }
    }
}
