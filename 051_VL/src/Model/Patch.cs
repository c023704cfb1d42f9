/*
 * Wraps an Internal.Patch green node and exposes its children as typed views; every edit returns a
 * Patch obtained through WithGreen. A patch is either a master patch or a sub patch whose Parent
 * is another Patch. A sub patch holds only pins and refers to elements of its master through a set
 * of participating element ids, so many queries and Add methods redirect to MasterPatch. Lazy
 * caches (participating elements, proxy map, end points, link map, data hub map) are filled on
 * first read and never cleared. GetOrAddLink creates links: it checks direction, may reverse the
 * hubs and drops older links into single-link sinks.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ImmutableObjectGraph;
using Microsoft.CodeAnalysis.Shared.Extensions;
using SkiaSharp;
using VL.Lang;
using VL.Lang.Symbols;
using VL.Model.Internal;

using IPatchGreen = VL.Model.IPatch;
using Element = VL.Model.Element;

#nullable enable

namespace VL.Model
{
    public sealed partial class Patch : NodeOrPatch, IRenameable<Patch>, INamed, IPatchGreen, IEditableTaggedInfo<Patch>
    {
        /// <summary>
        /// Everything is handed to NodeOrPatch, which keeps the previous instance and the batch
        /// flag.
        /// </summary>
        internal Patch(Compound? parent, Patch? previous, Internal.Patch green, bool inBatchUpdate)
            : base(parent, previous, green, inBatchUpdate)
        {
        }

        /// <summary>
        /// Narrows the base green; the null-forgiving operator assumes it is always an
        /// Internal.Patch.
        /// </summary>
        internal new Internal.Patch Green => (base.Green as Internal.Patch)!;

        /// <summary>
        /// Non-null only when the parent is another Patch, which makes this a sub patch; many
        /// members below redirect to it.
        /// </summary>
        public Patch MasterPatch => Parent as Patch;

        public bool AlignPinsByIndex => false;

        /// <summary>
        /// Sub when nested in a patch; otherwise the parent node's PatchTopology, or Master when
        /// the parent is not a node (for example a document). Kind reuses the numeric value of
        /// PatchTopo as an ElementKind.
        /// </summary>
        public PatchTopology PatchTopo => MasterPatch is null ? (Parent as Node)?.PatchTopology ?? PatchTopology.Master : PatchTopology.Sub;
        public bool IsDataflow => ParentDefinition != null;
        public override ElementKind Kind => (ElementKind)PatchTopo;
        public override Patch PatchOfDefinition => this;
        /// <summary>
        /// Only the name part is compared, so Update with any version counts as default.
        /// </summary>
        public bool IsDefault => Name.NamePart == "Update";
        public bool IsOptional => false;
        public bool SupportsPins => true;
        public bool IsDebug => Green.IsDebug;

        /// <summary>
        /// All patches of this patch.
        /// </summary>
        public IEnumerable<Patch> SubPatches => Children.OfType<Patch>();

        /// <summary>
        /// Sub patches plus nodes that define an operation, minus anything named Destroy.
        /// </summary>
        public IEnumerable<NodeOrPatch> EligibleFragmentOperations =>
            Enumerable.Concat<NodeOrPatch>(SubPatches, ActualNodes.Where(n => n.IsAnyOperationDefinition))
                        .Where(o => o.Name != NameAndVersion.Destroy);

        /// <summary>
        /// All slots of this patch.
        /// </summary>
        public IEnumerable<Slot> Slots => Children.OfType<Slot>();

        /// <summary>
        /// These read own children only, without the MasterPatch redirect that the public views
        /// below apply.
        /// </summary>
        IEnumerable<Canvas> InternalCanvases => Children.OfType<Canvas>();
        IEnumerable<Node> InternalNodes => Children.OfType<Node>();
        IEnumerable<Pad> InternalPads => Children.OfType<Pad>();
        IEnumerable<ControlPoint> InternalControlPoints => Children.OfType<ControlPoint>();

        /// <summary>
        /// A sub patch has no canvases of its own and reports its master's.
        /// </summary>
        public IEnumerable<Canvas> Canvases => MasterPatch is null ? Children.OfType<Canvas>() : MasterPatch.Canvases;
        /// <summary>
        /// For a sub patch, nodes, pads and control points come from the participating elements
        /// instead of children; unresolved ids carry null values, which OfType skips.
        /// </summary>
        public IEnumerable<Node> Nodes => MasterPatch is null ? Children.OfType<Node>() : ParticipatingElements.Values.OfType<Node>();
        public IEnumerable<Pad> Pads => MasterPatch is null ? Children.OfType<Pad>() : ParticipatingElements.Values.OfType<Pad>();
        public IEnumerable<ControlPoint> ControlPoints => MasterPatch is null ? Children.OfType<ControlPoint>() : ParticipatingElements.Values.OfType<ControlPoint>();

        /// <summary>
        /// Same split as above, but a master patch reads ActualChildren instead of Children.
        /// </summary>
        public IEnumerable<Node> ActualNodes => MasterPatch is null ? ActualChildren.OfType<Node>() : ParticipatingElements.Values.OfType<Node>();
        public IEnumerable<Pad> ActualPads => MasterPatch is null ? ActualChildren.OfType<Pad>() : ParticipatingElements.Values.OfType<Pad>();
        public IEnumerable<ControlPoint> ActualControlPoints => MasterPatch is null ? ActualChildren.OfType<ControlPoint>() : ParticipatingElements.Values.OfType<ControlPoint>();

        /// <summary>
        /// Own children come first; a sub patch then adds its participating elements, whose values
        /// are null for ids that could not be resolved.
        /// </summary>
        public IEnumerable<Element> SmartChildren
        {
            get
            {
                foreach (var child in Children)
                    yield return child;
                if (MasterPatch is not null)
                    foreach (var e in ParticipatingElements.Values)
                        yield return e;
            }
        }

        Dictionary<ElementId, Element>? _participatingElements;
        /// <summary>
        /// Built once on first read by GetParticipatingElements; empty for a master patch.
        /// </summary>
        public IReadOnlyDictionary<ElementId, Element> ParticipatingElements => _participatingElements ??= GetParticipatingElements();

        /// <summary>
        /// The interface exposes the raw uint ids stored in the green, resolved or not.
        /// </summary>
        ImmutableHashSet<uint> IPatchGreen.ParticipatingElements => Green.ParticipatingElements;

        /// <summary>
        /// First canvas (the master's for a sub patch), else the parent canvas; the ! assumes one
        /// of them exists.
        /// </summary>
        public Canvas DefaultCanvas => Canvases.FirstOrDefault() ?? ParentCanvas!;

        public override NameAndVersion Name => Green.Name;

        public bool IsGeneric => Green.IsGeneric;

        public ImmutableArray<string> ExplicitTypeParameters => Green.ExplicitTypeParameters;

        public bool IsDocumentPatch => Parent is Document;

        public ProcessDefinition? ProcessDefinition => ActualChildren.OfType<ProcessDefinition>().FirstOrDefault();

        /// <summary>
        /// A null result from the helper, or a node without AutoConnect, gives false through
        /// GetValueOrDefault.
        /// </summary>
        public bool IsForward => (SmartChildren.OfType<Node>().SingleOrDefaultIfNoneOrMany()?.AutoConnect).GetValueOrDefault();

        public Patch WithIsGeneric(bool value) => this.WithGreen<Patch>(Green.WithIsGeneric(value));

        public Patch WithExplicitTypeParameters(IEnumerable<string> value) => this.WithGreen<Patch>(Green.WithExplicitTypeParameters(value));

        public bool SortPinsByX => Green.SortPinsByX;

        /// <summary>
        /// A patch counts as locked when its pins are not sorted by X and its parent node is any
        /// kind of definition.
        /// </summary>
        public bool IsLocked => !Green.SortPinsByX && ParentNode.IsAnyDefinition;

        /// <summary>
        /// When the cached array is still default it is initialised once through
        /// InterlockedHelper.Init from the input pins, ordered by Order. Outputs does the same with
        /// output pins.
        /// </summary>
        public override ImmutableArray<Pin> Inputs => _inputs.IsDefault ? InterlockedHelper.Init(ref _inputs, Order(Children.OfType<Pin>().Where(p => p.IsInput))) : _inputs;

        public override ImmutableArray<Pin> Outputs => _outputs.IsDefault ? InterlockedHelper.Init(ref _outputs, Order(Children.OfType<Pin>().Where(p => p.IsOutput))) : _outputs;

        /// <summary>
        /// Sub patches are never shallow compounds, whatever the base class answers.
        /// </summary>
        internal override bool IsShallowCompound => base.IsShallowCompound && PatchTopo != PatchTopology.Sub;

        Dictionary<DataHubId, DataHubId>? _proxyMap;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal IReadOnlyDictionary<DataHubId, DataHubId> ProxyMap
        {
            get
            {
                Dictionary<DataHubId, DataHubId> Compute()
                {
                    var result = new Dictionary<DataHubId, DataHubId>();
                    foreach (var link in Green.Children.OfType<Internal.Link>())
                    {
                        // Only hidden (reference) links take part; ordinary data links are
                        // ignored.
                        if (!link.IsHidden)
                            continue;

                        var ids = link.Ids;
                        // Links routed through control points have more than two ids and are
                        // skipped.
                        if (ids.Length != 2)
                            continue;

                        var fromId = (DataHubId)ids[0];
                        if (fromId.IsInvalid)
                            continue;

                        var toId = (DataHubId)ids[1];
                        if (toId.IsInvalid)
                            continue;

                        // The first pairing for an id wins; later hidden links touching the same
                        // id do not overwrite it.
                        if (!result.ContainsKey(fromId))
                            result.Add(fromId, toId);

                        if (!result.ContainsKey(toId))
                            result.Add(toId, fromId);
                    }
                    return result;
                }
                return _proxyMap ?? (_proxyMap = Compute());
            }
        }

        HashSet<DataHubId>? _endPointIds;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal HashSet<DataHubId> EndPointIds
        {
            get
            {
                HashSet<DataHubId> Compute()
                {
                    var set = new HashSet<DataHubId>();
                    foreach (var link in Green.Children.OfType<Internal.Link>())
                    {
                        var ids = link.Ids;
                        if (ids.Length > 1)
                        {
                            set.Add((DataHubId)ids[0]);
                            set.Add((DataHubId)ids[ids.Length - 1]);
                        }
                    }
                    return set;
                }
                return _endPointIds ?? (_endPointIds = Compute());
            }
        }

        /// <summary>
        /// Shared instance built from Internal.Patch.Dummy with no parent.
        /// </summary>
        public static readonly Patch Dummy = (Patch)Internal.Patch.Dummy.CreateRed(null);

        /// <summary>
        /// Pads take any number of incoming links. A control point does only when its symbol is not
        /// synchronous, its parent is a node symbol and that node's first patch has more than three
        /// patches. Every other hub takes one link, and GetOrAddLink removes older links into such
        /// a hub.
        /// </summary>
        internal static bool AcceptsMultipleLinks(DataHub hub)
        {
            if (hub is Pad)
                return true;

            if (hub is ControlPoint cp
                && cp.GetSymbol() is IControlPointSymbol cs)
            {
                if (!cs.IsSynchronous
                    && cs.Parent is INodeSymbol n
                    && ((ICompoundSymbol)n).Patches.ElementAtOrDefault(0) is { } firstPatch)
                {
                    return firstPatch.Patches.Length > 3;
                }
                return false;
            }

            return false;
        }

        /// <summary>
        /// Without SortPinsByX the given order stays. Otherwise pins are sorted ascending by the X
        /// position of their proxy, and a pin without a proxy counts as 0. Example: proxies at X
        /// 40, none and 10 give the order none, 10, 40. OrderBy is stable, so ties keep their
        /// order.
        /// </summary>
        private IEnumerable<Pin> Order(IEnumerable<Pin> pins)
        {
            if (!SortPinsByX)
                return pins;
            return pins.OrderBy(p => p.Proxy?.Position.X ?? 0);
        }

        /// <summary>
        /// Sub patches contribute no top-level definitions; their nodes belong to the master.
        /// </summary>
        protected override IEnumerable<Node> GetAllTopLevelDefinitions()
        {
            if (MasterPatch != null)
                return Enumerable.Empty<Node>();
            return base.GetAllTopLevelDefinitions();
        }

        public Patch WithSummary(string value) => this.WithGreen<Patch>(Green.WithSummary(value));

        public Patch WithRemarks(string value) => this.WithGreen<Patch>(Green.WithRemarks(value));

        public Patch WithTags(IEnumerable<string> value) => this.WithGreen<Patch>(Green.WithTags(value));

        public Patch WithSortPinsByX(bool value) => this.WithGreen<Patch>(Green.WithSortPinsByX(value));

        public new Patch WithPins(params Pin[] pins) => WithPins((IEnumerable<Pin>)pins);

        /// <summary>
        /// Compares the current Inputs and Outputs with the given pins split by direction, in
        /// order. A new green is built only if either sequence differs, so reordering the same pins
        /// counts as a change, while an identical list returns this.
        /// </summary>
        public new Patch WithPins(IEnumerable<Pin> pins)
        {
            var inputs = Inputs;
            var outputs = Outputs;

            var inChange = !inputs.SequenceEqual(pins.Where(p => p.IsInput));
            var outChange = !outputs.SequenceEqual(pins.Where(p => p.IsOutput));

            if (inChange || outChange)
            {
                var element = Green.WithPins(pins.Select(p => p.Green));
                return this.WithGreen<Patch>(element);
            }

            return this;
        }

        public Patch WithIsDebug(bool value) => this.WithGreen<Patch>(Green.WithIsDebug(value));

        /// <summary>
        /// Filters out existing process definition children and appends the given one last.
        /// </summary>
        public Patch WithProcessDefinition(ProcessDefinition processDefinition) =>
            this.WithGreen<Patch>(Green.WithChildren(Green.Children.Where(c => !(c is Internal.ProcessDefinition)).Append(processDefinition.Green)));

        public override string VirtualName => (string)Name;

        /// <summary>
        /// The proxy is added through the pin's own patch; AddProxy moves it to the master when
        /// that patch is a sub patch, and places it on this patch's default canvas.
        /// </summary>
        public ControlPoint AddPinAndProxy(string name, bool isInput, Point2 position)
        {
            var pin = GetOrAddPin(name, isInput);
            return pin.ParentPatch.AddProxy(position, DefaultCanvas, pin);
        }

        /// <summary>
        /// The canvas goes into the innermost of the given canvas and this patch (see
        /// SelectTargetContainer). The returned element is looked up in the new tree by its green.
        /// </summary>
        public Canvas AddCanvas(Point2 position, string? name = null, Canvas? canvas = null, Optional<Category> category = default, Optional<CanvasType> canvasType = default)
        {
            var element = VL.Model.Internal.Canvas.Create(position: position, name: name, category: category, canvasType: canvasType);
            var newseed = SelectTargetContainer(this, canvas).AddChild(element);
            return (Canvas)newseed.GetChild(element);
        }

        /// <summary>
        /// Names come from the name provider of the master (or this patch) unless one is passed in.
        /// Node.Create also returns links to create alongside the node.
        /// </summary>
        internal Node _AddNode(Point2 position, ChoiceBasedNodeReference nodeReference, INodeDefinitionSymbol? nodeDef, Canvas? canvas, NameAndVersion name, Category category, INameProvider? nameProvider, bool assignToLayer)
        {
            var resolver = this.Document.GetResolver(null);

            var def = MasterPatch ?? this;
            if (nameProvider == null)
                nameProvider = def.GetNameProviderForDefinitions();

            var element = VL.Model.Internal.Node.Create(position, nodeReference, resolver, nameProvider, nodeDef, out var links, name, category);
            var newseed = SelectTargetContainer(this, canvas).AddChild(element);

            // After each further edit the node is fetched again with GetNewElement, so the
            // returned element belongs to the newest tree.
            var child = (Node)newseed.GetChild(element);
            if (assignToLayer)
            {
                // With assignToLayer a sub patch also records the new node among its participating
                // elements.
                var cv = newseed.GetNewElement<Patch>(this);
                if (cv.PatchTopo == PatchTopology.Sub)
                    cv = cv.AddParticipatingElement(child);
                child = cv.GetNewElement<Node>(child);
            }

            // The extra links are added to the node's own definition or document patch, and the
            // node is fetched once more from that result.
            if (links.Any())
            {
                child = child.SelfOrDefinitionOrDocumentPatch.AddChildren(links).GetNewElement<Node>(child);
            }

            return child;
        }

        public Pad AddPad(Point2 position, Canvas? canvas = default,
            TypeReference? typeAnnotation = null,
            CompileTimeValue? value = null,
            bool showValueBox = false)
        {
            // Sub patches hold only pins (see GetOwnModelErrors), so the pad is created in the
            // master.
            if (MasterPatch != null)
                return MasterPatch.AddPad(position, canvas, typeAnnotation, value, showValueBox);

            // Bounds start as a zero-size rectangle at the given position.
            Rectangle2 bounds = new Rectangle2(position, Size2.Empty);
            // A pad made with a value box is an IO box (the editor's own pad templates carry ShowValueBox and isIOBox together).
            var element = VL.Model.Internal.Pad.Create(bounds, typeAnnotation: typeAnnotation,
                value: value, showValueBox: showValueBox, isIOBox: showValueBox);
            var newseed = SelectTargetContainer(this, canvas).AddChild(element);
            return (Pad)newseed.GetChild(element);
        }

        public Patch AddSubPatch(Patch patch)
        {
            return this.WithGreen<Patch>(Green.AddChild(patch.Green));
        }

        public ControlPoint AddControlPoint(Point2 position, Canvas canvas, string? comment = null)
        {
            // Control points also go to the master, for the same reason as pads.
            if (MasterPatch != null)
                return MasterPatch.AddControlPoint(position, canvas, comment);

            Rectangle2 bounds = new Rectangle2(position, Size2.Empty);
            var element = VL.Model.Internal.ControlPoint.Create(bounds, comment: comment);
            var newseed = SelectTargetContainer(this, canvas).AddChild(element);
            return (ControlPoint)newseed.GetChild(element);
        }

        /// <summary>
        /// Adds a new control point as proxy for the given data hub
        /// </summary>
        public ControlPoint AddProxy(Point2 position, Canvas canvas, DataHub referencedHub)
        {
            // A control point is created first and then a hidden reference link runs from the
            // referenced hub to it. The control point is fetched again from the tree that holds
            // the link.
            if (MasterPatch != null)
                return MasterPatch.AddProxy(position, canvas, referencedHub);

            var wrapper = AddControlPoint(position, canvas);

            var parentPatch = wrapper.ParentPatch;
            var link = parentPatch.GetOrAddLink(new DataHub[] { referencedHub, wrapper }, isReference: true);

            return link.Parent.GetNewElement<ControlPoint>(wrapper);
        }

        /// <summary>
        /// Retrieves or adds the slot of the given name.
        /// </summary>
        /// <param name="name">The name of the slot.</param>
        public Slot? GetOrAddSlot(string name)
        {
            // Null, empty or whitespace names add nothing and return null; slots are looked up and
            // added on the master.
            if (string.IsNullOrWhiteSpace(name))
                return null;

            if (MasterPatch != null)
                return MasterPatch.GetOrAddSlot(name);

            if (!string.IsNullOrEmpty(name))
            {
                // An existing slot with the same name is returned instead of adding a duplicate.
                var pin2 = Slots.FirstOrDefault(p => p.Name == name);
                if (pin2 != null)
                    return pin2;
            }

            var element = VL.Model.Internal.Slot.Create(name);
            Patch cv = this;
            var container = cv;

            return (Slot)container.AddChild(element).GetChild(element);
        }

        /// <summary>
        /// Makes the preferred name unique with the slot name provider and adds the slot through
        /// GetOrAddSlot; the ! assumes that name is not blank.
        /// </summary>
        public Slot AddSlot(string preferedName)
        {
            var nameProvider = this.GetNameProviderForSlots();
            return GetOrAddSlot(nameProvider.GetUniqueName(preferedName))!;
        }

        public Overlay AddOverlay(Rectangle2 bounds, Canvas canvas,
            bool inViewSpace = false,
            string? name = null,
            Point2 cursorPosition = default,
            CursorStyle cursorStyle = CursorStyle.None,
            SKColor? fillColor = null)
        {
            // Sub patches redirect to the master. The overlay is then added directly to the given
            // canvas, not through SelectTargetContainer.
            if (MasterPatch != null)
                return MasterPatch.AddOverlay(bounds, canvas, inViewSpace, name, cursorPosition, cursorStyle, fillColor);

            var element = VL.Model.Internal.Overlay.Create(
                bounds,
                name: name,
                inViewSpace: inViewSpace,
                cursorPosition: cursorPosition,
                cursorStyle: cursorStyle,
                fillColor: fillColor
                );

            return (Overlay)canvas.AddChild(element).GetChild(element);
        }

        /// <summary>
        /// Only nodes below the master and links are accepted (see AcceptsParticipatingElement);
        /// anything else returns the patch unchanged.
        /// </summary>
        public Patch AddParticipatingElement(Element value)
        {
            if (!AcceptsParticipatingElement(value))
                return this;
            return AddParticipatingElement(value.Identity);
        }
        public Patch AddParticipatingElement(ElementId value) => this.WithGreen<Patch>(Green.AddParticipatingElement((uint)value));
        /// <summary>
        /// Elements that are not accepted are filtered out silently before the ids are stored.
        /// </summary>
        public Patch AddParticipatingElements(IEnumerable<Element> values) => AddParticipatingElements(values.Where(v => AcceptsParticipatingElement(v)).Select(v => v.Identity));
        public Patch AddParticipatingElements(IEnumerable<ElementId> values) => this.WithGreen<Patch>(Green.AddParticipatingElements(values.Select(i => (uint)i)));

        /// <summary>
        /// Removing by element drops all of its seed ids and does no acceptance check.
        /// </summary>
        public Patch RemoveParticipatingElement(Element value) => RemoveParticipatingElements(value.GetSeedIds());
        public Patch RemoveParticipatingElement(ElementId value) => this.WithGreen<Patch>(Green.RemoveParticipatingElement((uint)value));
        public Patch RemoveParticipatingElements(IEnumerable<Element> values) => RemoveParticipatingElements(values.SelectMany(v => v.GetSeedIds()));
        public Patch RemoveParticipatingElements(IEnumerable<ElementId> values) => this.WithGreen<Patch>(Green.RemoveParticipatingElements(values.Select(i => (uint)i)));

        public Patch WithParticipatingElements(IEnumerable<Element> values) => WithParticipatingElements(values.Where(v => AcceptsParticipatingElement(v)).Select(v => v.Identity));
        public Patch WithParticipatingElements(IEnumerable<ElementId> values) => this.WithGreen<Patch>(Green.WithParticipatingElements(values.Select(i => (uint)i)));

        /// <summary>
        /// Works on the master for a sub patch. A given canvas is first resolved in that patch's
        /// tree; if it is found, the innermost of canvas and patch becomes the container, otherwise
        /// the patch itself.
        /// </summary>
        public static Compound SelectTargetContainer(Patch patch, Canvas? canvas)
        {
            patch = patch.MasterPatch ?? patch;
            if (canvas != null)
            {
                canvas = patch.GetNewElement(canvas);
                if (canvas != null)
                    return ElementExtensions.SelectInnerMost(new Compound[] { canvas, patch });
            }
            return patch;
        }

        /// <summary>
        /// Empty for a master patch. For a sub patch, each stored id is matched against the
        /// master's actual nodes and the links of the parent definition's single patch (or the
        /// master). Matched ids map to their element, and leftover ids map to null, which
        /// GetOwnModelErrors reports as ElementNotFound. Example: ids {4, 9} with only node 4
        /// present give {4→node, 9→null}.
        /// </summary>
        Dictionary<ElementId, Element> GetParticipatingElements()
        {
            // Check if this is a layer
            var result = new Dictionary<ElementId, Element>();
            if (MasterPatch != null)
            {
                var definition = ParentDefinition?.SinglePatch ?? MasterPatch;
                var elements = MasterPatch.ActualNodes as IEnumerable<Element>;
                elements = elements.Concat(definition.Links);
                var ids = Green.ParticipatingElements.ToBuilder();
                foreach (var e in elements)
                {
                    // Removing from the builder both tests membership and leaves only the
                    // unmatched ids for the loop below.
                    if (ids.Remove((uint)e.Identity))
                        result.Add(e.Identity, e);
                }
                foreach (var e in ids)
                {
                    result.Add((ElementId)e, null!);
                }
            }
            return result;
        }

        /// <summary>
        /// A node must have the master among its ancestors, compared by identity; every link is
        /// accepted; anything else is rejected.
        /// </summary>
        bool AcceptsParticipatingElement(Element value)
        {
            return value.TypeSwitch<Element, Node, Link, bool>(
                n => n.Ancestors.Contains(MasterPatch!, Comparers.ByIdentity),
                l => true,
                _ => false);
        }

        /// <summary>
        /// Yields one error per broken topology rule, then the base errors. A missing parent raises
        /// no error here.
        /// </summary>
        protected override IEnumerable<ModelError> GetOwnModelErrors()
        {
            if (Parent != null &&
                !(Parent is Document) &&
                !(Parent is Node) &&
                !(Parent is Patch))
                yield return new ModelError(ModelErrorKind.PatchNotExpected, this, null);

            if (PatchTopo == PatchTopology.Sub)
            {
                // A sub patch must sit in a master patch whose parent node is a master patch
                // region, and must hold nothing but pins.
                var node = MasterPatch?.Parent as Node;
                if (node is null || !node.IsAnyMasterPatchRegion)
                    yield return new ModelError(ModelErrorKind.PatchNotExpected, this, null);
                if (Children.Any(c => !(c is Pin)))
                    yield return new ModelError(ModelErrorKind.OnlyPinsExpected, this, null);
            }
            if (PatchTopo == PatchTopology.Master)
            {
                // A master patch carries no pins of its own; only a master patch may contain sub
                // patches.
                if (Pins.Any())
                    yield return new ModelError(ModelErrorKind.NoPinExpected, this, null);
            }
            if (PatchTopo != PatchTopology.Master)
            {
                if (SubPatches.Any())
                    yield return new ModelError(ModelErrorKind.PatchNotExpected, this, null);
            }
            if (PatchTopo != PatchTopology.Sub)
            {
                // Participating elements belong to sub patches only.
                if (ParticipatingElements.Any())
                    yield return new ModelError(ModelErrorKind.ParticipatingElementNotExpected, this, null);
            }
            if (PatchTopo == PatchTopology.Sub)
            {
                foreach (var e in ParticipatingElements)
                {
                    // For an unresolved id the error points at the element if the solution still
                    // finds it, else at this patch with the bare id in the message.
                    if (e.Value == null)
                    {
                        var element = Solution?.GetDescendent(e.Key);
                        yield return new ModelError(ModelErrorKind.ElementNotFound, element ?? this, element != null ? ": " + element.DebugName : $": {e.Key} (not found in solution)");
                    }
                }
            }

            foreach (var error in base.GetOwnModelErrors())
                yield return error;
        }

        /// <summary>
        /// Uncategorised patches are named after their parent node or master; categorised ones show
        /// their category.
        /// </summary>
        string ShortName => Category is null ?
            $"{this.Name} of ::{this.ParentNode?.DebugName ?? this.MasterPatch?.DebugName ?? ""}::" :
            $"{this.Name} [{this.Category}]";

        internal override string DebugName => $"{PatchTopo}: {ShortName}";

        public IEnumerable<Link> Links => Children.OfType<Link>();

        Dictionary<DataHubId, ImmutableArray<Link>>? _linkMap;
        /// <summary>
        /// Maps every hub id of each link, including middle control points, to all links passing
        /// through it, in Links order. Example: links L1 [1, 5] and L2 [5, 8] give 1→[L1], 5→[L1,
        /// L2], 8→[L2].
        /// </summary>
        internal Dictionary<DataHubId, ImmutableArray<Link>> LinkMap => _linkMap ?? (_linkMap = GetLinkMap());

        Dictionary<DataHubId, DataHub>? _dataHubMap;
        /// <summary>
        /// Identity to hub for every hub GetDataHubs reaches; Dictionary.Add throws if two reached
        /// hubs share an identity.
        /// </summary>
        internal Dictionary<DataHubId, DataHub> DataHubMap => _dataHubMap ?? (_dataHubMap = GetReachableDataHubs());

        string INamed.Name => (string)Name;

        Dictionary<DataHubId, ImmutableArray<Link>> GetLinkMap()
        {
            var map = new Dictionary<DataHubId, ImmutableArray<Link>>();
            foreach (var link in Links)
            {
                foreach (var hub in link.DataHubIds)
                {
                    if (map.TryGetValue(hub, out var links))
                    {
                        // ImmutableArray.Add returns a new array, so it has to be written back
                        // into the map.
                        map[hub] = links.Add(link);
                    }
                    else
                    {
                        map[hub] = links = ImmutableArray.Create(link);
                    }
                }
            }
            return map;
        }

        Dictionary<DataHubId, DataHub> GetReachableDataHubs()
        {
            var d = new Dictionary<DataHubId, DataHub>();
            foreach (var hub in GetDataHubs(this))
            {
                d.Add(hub.Identity, hub);
            }
            return d;
        }

        /// <summary>
        /// A sub patch contributes only its pins. Otherwise direct hub children are returned. A
        /// child definition contributes only its own direct hub children without going deeper, and
        /// other compounds are walked recursively.
        /// </summary>
        static IEnumerable<DataHub> GetDataHubs(Compound compound)
        {
            if (compound is Patch patch && patch.PatchTopo == PatchTopology.Sub)
            {
                foreach (var pin in patch.Children.OfType<Pin>())
                {
                    yield return pin;
                }
            }
            else
            {
                foreach (var child in compound.Children)
                {
                    if (child is DataHub hub)
                    {
                        yield return hub;
                    }
                    else if (child is Compound com)
                    {
                        if (com.Kind.HasFlagFast(ElementKind.DefinitionFlag))
                        {
                            // Return control points of any definition
                            foreach (var hub2 in com.Children.OfType<DataHub>())
                            {
                                yield return hub2;
                            }
                        }
                        else
                        {
                            foreach (var hub2 in GetDataHubs(com))
                            {
                                yield return hub2;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// After the base removal, each sub patch child also drops the removed element from its
        /// participating ids, so none keeps a stale reference.
        /// </summary>
        internal override Compound _RemoveChild(Element child)
        {
            return base._RemoveChild(child).UpdateChildren<Compound, Patch>(sp => sp.RemoveParticipatingElement(child));
        }

        /// <summary>
        /// Convenience overloads that forward to the IEnumerable overload with the matching flags.
        /// </summary>
        public Link GetOrAddLink(bool force, bool dontDeleteExistingLink = false, params DataHub[] datahubs)
        {
            return GetOrAddLink(datahubs, force: force, dontDeleteExistingLink: dontDeleteExistingLink);
        }

        public Link GetOrAddLink(bool force, params DataHub[] datahubs)
        {
            return GetOrAddLink(datahubs, force: force);
        }

        public Link GetOrAddLink(params DataHub[] datahubs)
        {
            return GetOrAddLink((IEnumerable<DataHub>)datahubs);
        }

        /// <summary>
        /// The link the editor draws while connecting: no validity check (as forced links). allowDups keeps the other links
        /// into the sink; with includeFeedbackSwitched a link that is only valid the other way round is switched.
        /// </summary>
        public Link GetOrAddLink(DataHub[] dataHubs, bool allowDups, bool includeFeedbackSwitched = false)
        {
            IEnumerable<DataHub> hubs = dataHubs;
            var first = dataHubs.First();
            var last = dataHubs.Last();
            // Example: for hubs A then B where only B→A is valid, the hubs are reversed to B, A;
            // force: true then skips all validity checks.
            if (includeFeedbackSwitched && !(first.CanBeSource(last) && last.CanBeSink(first)) && last.CanBeSource(first) && first.CanBeSink(last))
                hubs = dataHubs.Reverse();
            return GetOrAddLink(hubs, force: true, dontDeleteExistingLink: allowDups);
        }

        public Link GetOrAddReferenceLink(params DataHub[] datahubs)
        {
            return GetOrAddLink(datahubs, isReference: true);
        }

        public Link GetOrAddFeedbackLink(params DataHub[] datahubs)
        {
            return GetOrAddLink(datahubs, isFeedback: true);
        }

        /// <summary>
        /// Links live in the definition's single patch; a call on a patch whose parent is not its
        /// definition is forwarded there. The hubs are mapped into this tree before the private
        /// overload runs.
        /// </summary>
        public Link GetOrAddLink(IEnumerable<DataHub> datahubs, bool isReference = false, bool isFeedback = false, bool force = false, bool dontDeleteExistingLink = false)
        {
            if (Parent != ParentDefinition)
            {
                return ParentDefinition.SinglePatch.GetOrAddLink(datahubs, isReference, isFeedback, force, dontDeleteExistingLink);
            }

            var newDataHubs = this.GetNewElements(datahubs).ToImmutableArray();

            return GetOrAddLink(newDataHubs, isReference, isFeedback, force, dontDeleteExistingLink);
        }

        /// <summary>
        /// Needs two distinct end hubs with only control points in between, otherwise it throws
        /// ArgumentException.
        /// </summary>
        private Link GetOrAddLink(ImmutableArray<DataHub> datahubs, bool isReference, bool isFeedback, bool force, bool dontDeleteExistingLink)
        {
            var first = datahubs.FirstOrDefault();
            if (first is null)
                throw new ArgumentException("link without datahubs is not defined.");

            var last = datahubs.Last();
            // Comparing identities also catches two instances of the same hub.
            if (first == last || first.Identity == last.Identity)
                throw new ArgumentException("link has only one data hub.");

            if (!datahubs.Skip(1).SkipLast(1).All(dh => dh is ControlPoint))
                throw new ArgumentException("data hubs in the middle should all be control points.");

            // Unless forced, a link invalid in the given direction is reversed once, middle
            // control points included, and must then be valid or an ArgumentException is thrown.
            if (!force)
            {
                // Try to reverse if link is invalid
                if (!first.CanBeSource(last) || !last.CanBeSink(first))
                {
                    datahubs = datahubs.Reverse().ToImmutableArray();
                    first = datahubs.First();
                    last = datahubs.Last();
                }

                if (!first.CanBeSource(last))
                    throw new ArgumentException($"{first} is not a valid source for {last}");

                if (!last.CanBeSink(first))
                    throw new ArgumentException($"{last} is not a valid sink for {first}");
            }

            // An existing link with the same source, sink, feedback and reference flags is reused
            // and only gets the new hub path.
            var link = Links.FirstOrDefault(l => l.SourceId == first.Identity && l.SinkId == last.Identity);
            if (link is not null && link.IsFeedback == isFeedback && link.IsReference == isReference)
                return link.WithDataHubs(datahubs);

            // Only one link to a datahub
            var linksToRemove = Links.Where(l => !dontDeleteExistingLink && !AcceptsMultipleLinks(l.Sink) && !l.IsFeedback && !l.IsReference && l.SinkId == last.Identity);
            var s = this.RemoveChildren(linksToRemove);
            var green = s.Green;

            // The reference flag is stored as isHidden, which is what ProxyMap reads.
            var element = VL.Model.Internal.Link.Create(ImmutableArray.ToImmutableArray(datahubs.Select(p => (uint)p.Identity)), isHidden: isReference, isFeedback: isFeedback);
            green = green.AddChild(element);

            // The removal result s, not this, gets the new green, so the removed links stay
            // removed.
            return (Link)s.WithGreen<Patch>(green).GetChild(element);
        }

        /// <summary>
        /// Interface views reuse the cached typed arrays; CastUp does not copy them.
        /// </summary>
        ImmutableArray<IPin> IPatchGreen.Inputs => ImmutableArray<IPin>.CastUp(Inputs);

        ImmutableArray<IPin> IPatchGreen.Outputs => ImmutableArray<IPin>.CastUp(Outputs);

        IEnumerable<IPatchGreen> IPatchGreen.SubPatches => SubPatches;
    }
}
