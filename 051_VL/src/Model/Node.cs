/*
 * A node in the patch model, either a definition or an application, shown as an immutable wrapper
 * over a green Internal.Node. Each With* method builds a changed green value and passes it to
 * WithGreen, which hands back the node as it sits in the updated tree, so callers must keep using
 * the returned instance. Several values derived from symbols or patches are computed on first read
 * and cached per instance. WithNodeReference also remaps pin names and clears pin values that no
 * longer fit. WithNodeDefinitionKind reshapes the definition patch and then goes through
 * WithNodeReference.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Lang;
using VL.Lang.Symbols;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Model.Internal;

namespace VL.Model
{
    public class Node : NodeOrPatch, IRenameable<Node>, INamed, INode, ICompound, IElement, IHasBounds, IPositionAndSizeable, IEditableTaggedInfo<Node>
    {
        /// <summary>
        /// Lets generic rename callers pass a plain string, which is cast to NameAndVersion before
        /// the typed overload runs.
        /// </summary>
        Node IRenameable<Node>.WithName(string value) => WithName((NameAndVersion)value);

        /// <summary>
        /// Definitions whose new name fails the identifier check get the same instance back, so the
        /// rename is silently dropped.
        /// </summary>
        public virtual Node WithName(NameAndVersion value)
        {
            if (IsAnyDefinition && !UserInputParsing.IsValidIdentifierWithVersionAndTypeParameters((string)value, false))
                // Void this request with an invalid name
                return this;
            // A default or empty name is stored as null, so Name falls back to NodeReference.Name
            // afterwards.
            var name = value.IsDefaultOrEmpty ? default(NameAndVersion?) : value;
            var newSelf = this.WithGreen(Green.WithName(name));
            // SyncFragments only runs when WithGreen produced a different node; if nothing
            // changed, the same instance is returned.
            return newSelf == this ? newSelf : SyncFragments(newSelf);
        }

        /// <summary>
        /// Kind-derived predicates. Most delegate to NodeKindHelper; IsRecordDefinition and
        /// IsInterfaceDefinition compare Kind directly.
        /// </summary>
        public bool IsAnyRegion => NodeKindHelper.IsAnyRegion(Kind);
        public bool IsAnyDefinition => NodeKindHelper.IsAnyDefinition(Kind);
        public bool IsAnyTypeDefinition => NodeKindHelper.IsAnyTypeDefinition(Kind);
        public bool IsAnyOperationDefinition => NodeKindHelper.IsAnyOperationDefinition(Kind);
        public bool IsRecordOrClassDefinition => NodeKindHelper.IsRecordOrClassDefinition(Kind);
        public bool IsNodeDefinition => NodeKindHelper.IsAnyNodeDefinition(Kind);
        public bool IsOperationDefinition => NodeKindHelper.IsAnyOperationDefinition(Kind);
        public bool IsProcessDefinition => NodeKindHelper.IsAnyProcessDefinition(Kind);
        public bool IsAnyApplication => NodeKindHelper.IsAnyApplication(Kind);
        public bool IsAnyOperationCall => NodeKindHelper.IsAnyOperationCall(Kind);
        public bool IsAnyProcessApp => NodeKindHelper.IsAnyProcessApp(Kind);
        public bool IsAnyAtomicApp => NodeKindHelper.IsAnyAtomicApp(Kind);
        public bool IsRecordDefinition => Kind == ElementKind.RecordDefinition;
        public bool IsInterfaceDefinition => Kind == ElementKind.InterfaceDefinition;
        public bool IsAnyMasterPatchRegion => NodeKindHelper.IsAnyMasterPatchRegion(Kind);
        public bool IsImmutableTypeDefinition => NodeKindHelper.IsImmutableTypeDefinition(Kind);

        /// <summary>
        /// This node has at least one higher order node lifting applied.
        /// </summary>
        public bool IsHigherOrderRegion => 
            IsAnyApplication && GetSymbol() is PatchedNodeSymbol ps
            && ps.AppliedLiftings.Any(l => l is HigherOrderNodeLifting);

        public bool IsDelegate
        {
            get
            {
                if (IsAnyApplication)
                {
                    // The node definition is taken from the node's own symbol when that is an
                    // INodeSymbol; otherwise NodeReference is resolved again through the resolver.
                    var symbol = (GetSymbol() as INodeSymbol)?.NodeDefinition ?? this.GetResolver().ResolveNode(NodeReference).ResolvedSymbol;
                    var region = ChoiceBasedNodeReference.DelegateRegionRef;
                    // A delegate needs both the delegate region's name and a parent category whose
                    // full name matches the primitive category.
                    return symbol.Name == region.Name && symbol.ParentCategory.Category.FullName == VL.Lang.Symbols.Category.Primitive.FullName;
                }
                return false;
            }
        }

        internal Node(Compound parent, Node previous, Internal.Node green, bool inBatchUpdate) : base(parent, previous, green, inBatchUpdate)
        {
        }

        /// <summary>
        /// The base green value is narrowed with 'as', so it is null if the base holds some other
        /// green type.
        /// </summary>
        internal Internal.Node Green => base.Green as Internal.Node;

        public new NodeId Identity => (NodeId)base.Identity;

        /// <summary>
        /// The position of this node inside the parent patch.
        /// </summary>
        public Point2 Position => Bounds.Position;

        /// <summary>
        /// The size of this node. Can be zero if layout algorithm is disabled.
        /// </summary>
        public Size2 Size => Bounds.Size;

        /// <summary>
        /// The bounding rectangle of this node. Can be zero if layout algorithm is disabled.
        /// </summary>
        public Rectangle2 Bounds => Green.Bounds;

        public ChoiceBasedNodeReference NodeReference => Green.NodeReference;

        public bool AutoConnect => Green.AutoConnect;

        public override ElementKind Kind => Green.Kind;

        public TypeReference TypeAnnotation => Green.TypeAnnotation;

        /// <summary>
        /// Only type forwards can forward all nodes; an unset green value counts as true.
        /// </summary>
        public bool ForwardAllNodesOfTypeDefinition => IsTypeForward && (Green.ForwardAllNodesOfTypeDefinition ?? true);

        public override Patch PatchOfDefinition => SinglePatch;

        public KnownTypeStructure StructureOfTypeDefinition => Green.StructureOfTypeDefinition;

        public bool? ShowCategoryOfNodeDefinition => Green.ShowCategoryOfNodeDefinition;

        /// <summary>
        /// True only for a node placed directly in a document patch whose name is exactly
        /// "Application".
        /// </summary>
        public bool IsApp => (Parent as Patch)?.IsDocumentPatch == true && (string)Name == "Application";

        /// <summary>
        /// Indicates if this node should be focused when a document is opened in help mode.
        /// </summary>
        public HelpPriority? HelpFocus => Green.HelpFocus;

        /// <summary>
        /// Optional annotations that can be shown by tools to improve the user experience.
        /// </summary>
        public SymbolSmell Aspects => Green.Aspects;

        private INodeDefinitionSymbol _nodeDefSymbol;
        /// <summary>
        /// Computed on first read and kept for the life of this immutable instance.
        /// </summary>
        public INodeDefinitionSymbol NodeDefinitionSymbol => _nodeDefSymbol ?? (_nodeDefSymbol = Compute());

        /// <summary>
        /// For applications, the raw node definition behind a PatchedNodeSymbol is used. For
        /// definitions, the symbol itself is used if it is a node definition symbol. In any other
        /// case the dummy operation definition is returned.
        /// </summary>
        private INodeDefinitionSymbol Compute()
        {
            var symbol = GetSymbol();
            if (IsAnyApplication)
            {
                return (symbol as PatchedNodeSymbol)?.RawNodeDefinition ?? Dummy.OperationDefinitionSymbol;
            }

            return symbol as INodeDefinitionSymbol ?? Dummy.OperationDefinitionSymbol;
        }

        /// <summary>
        /// Falls back to None when the symbol is not a PatchedNodeSymbol.
        /// </summary>
        public ControlPointKind SupportedBorderControlPoints => (GetSymbol() as PatchedNodeSymbol)?.SupportedBorderControlPoints ?? ControlPointKind.None;

        /// <summary>
        /// An operation forward needs the OperationDefinition flag in Kind and a single patch
        /// marked as forward; with zero or several patches the result is false.
        /// </summary>
        public bool IsOperationForward =>
            NodeKindHelper.HasFlagFast(Kind, ElementKind.OperationDefinition)
            && (SinglePatch?.IsForward ?? false);

        public bool IsTypeForward => NodeKindHelper.IsAnyForwardType(Kind);

        public virtual bool IsProcessForward => false;

        public bool IsAForward => IsProcessForward || IsOperationForward || IsTypeForward;

        /// <summary>
        /// Border control points are the node's ControlPoint children. Bottom-aligned ones count as
        /// outputs, and every other alignment counts as an input.
        /// </summary>
        public IEnumerable<ControlPoint> BorderControlPoints => Children.OfType<ControlPoint>();

        public IEnumerable<ControlPoint> InputControlPoints => BorderControlPoints.Where(p => p.Alignment != Alignment.Bottom);

        public IEnumerable<ControlPoint> OutputControlPoints => BorderControlPoints.Where(p => p.Alignment == Alignment.Bottom);

        ImmutableArray<Tuple<string, Link>> _controlPointGroups;
        public ImmutableArray<Tuple<string, Link>> ControlPointGroups
        {
            get
            {
                // A default (uninitialized) array means the groups are not computed yet;
                // InterlockedHelper.Init stores the first computed result and returns it.
                if (_controlPointGroups.IsDefault)
                    return InterlockedHelper.Init(ref _controlPointGroups, GetControlPointGroups());
                else
                    return _controlPointGroups;
            }
        }

        /// <summary>
        /// Lists all direct patches first, then the sub-patches of each direct patch.
        /// </summary>
        public IEnumerable<Patch> Patches => InternalPatches.Concat(InternalPatches.SelectMany(p => p.SubPatches));

        public override NameAndVersion Name => Green.Name ?? NodeReference.Name;

        public override VL.Lang.Symbols.Category Category => Green.Category ?? base.Category;

        public override VL.Lang.Symbols.Category CategoryForNestedDefinitions
        {
            get
            {
                // Non-definitions nest under their own category. A definition opens a category
                // named after itself inside its category, so definitions nested in it are grouped
                // under its name.
                if (!IsAnyDefinition) return Category;
                return VL.Lang.Symbols.Category.GetCategory((string)Name, Category);
            }
        }

        /// <summary>
        /// A category counts as manual only when the green node stores one; otherwise Category
        /// comes from the base.
        /// </summary>
        public bool CategoryIsSetManually => Green.Category != null;

        /// <summary>
        /// Nodes without exactly one patch are never generic here.
        /// </summary>
        public virtual bool IsGeneric => SinglePatch?.IsGeneric ?? false;

        Patch _defaultPatch;
        public Patch DefaultPatch
        {
            get
            {
                Patch Compute()
                {
                    // Worked cases: no patches gives null. One master patch with sub-patches
                    // "Create" and "Update" gives "Update", the first that is not named Create. If
                    // every sub-patch is named Create, the first one is returned. A single
                    // non-master patch is returned itself. With several patches, the first is
                    // returned.
                    var patches = InternalPatches.ToImmutableArray();
                    switch (patches.Length)
                    {
                        case 0: return null;
                        case 1:
                            var patch = patches[0];
                            if (patch.PatchTopo == Model.PatchTopology.Master)
                            {
                                var children = patch.SubPatches.ToImmutableArray();
                                switch (children.Length)
                                {
                                    case 0: return null;
                                    case 1: return children[0];
                                    default:
                                        var p = children.FirstOrDefault(x => x.Name.NamePart != "Create");
                                        if (p != null) return p;
                                        else return children[0];
                                }
                            }
                            else
                            {
                                return patch;
                            }
                        default: return patches[0];
                    }
                }

                // A null result is not cached, so nodes without a default patch recompute it on
                // every read.
                return _defaultPatch ?? (_defaultPatch = Compute());
            }
        }

        public override Patch SelfOrDefinitionPatch => IsAnyDefinition ? SinglePatch : base.SelfOrDefinitionPatch;

        public override Patch SelfOrDefinitionOrDocumentPatch => IsAnyDefinition ? SinglePatch : base.SelfOrDefinitionOrDocumentPatch;

        Patch _singlePatch;
        /// <summary>
        /// SingleOrDefaultIfNoneOrMany yields null for zero or several patches. Callers such as
        /// WithIsGeneric and WithNodeDefinitionKind rely on there being exactly one.
        /// </summary>
        public Patch SinglePatch => _singlePatch ?? (_singlePatch = InternalPatches.SingleOrDefaultIfNoneOrMany());

        /// <summary>
        /// Only type definitions expose an inner canvas: the first canvas of their single patch.
        /// </summary>
        public virtual Canvas InnerCanvas => IsAnyTypeDefinition ? SinglePatch?.Canvases.FirstOrDefault() : null;

        public ImmutableArray<TypeReference> Interfaces => Green.Interfaces;

        public Pin AddPin(string preferedName, bool isInput)
        {
            // The name provider for the pin direction turns the preferred name into a unique one
            // before the pin is looked up or added.
            var name = this.GetNameProviderForPins(isInput).GetUniqueName(preferedName);
            return GetOrAddPin(name, isInput);
        }

        public ControlPoint AddControlPoint(Point2 position, Alignment alignment, string name = null, string comment = null)
        {
            // Only non-empty names are made unique against the control points on the same side;
            // null or empty names pass through unchanged.
            if (!string.IsNullOrEmpty(name))
                name = this.GetNameProviderForBorderControlPoints(alignment).GetUniqueName(name);
            // Control points start with zero size at the given position.
            var cpBounds = new Rectangle2(position, Size2.Empty);
            var cp = Internal.ControlPoint.Create(bounds: cpBounds, alignment: alignment, name: name, comment: comment);
            // AddChild returns the updated node, and GetChild finds the new element in it by its
            // green value.
            var child = this.AddChild(cp).GetChild(cp);
            return (ControlPoint)child;
        }

        public ControlPoint GetOrAddControlPoint(Point2 position, Alignment alignment, string name)
        {
            // Only control points on the same side are searched: outputs for Bottom, inputs
            // otherwise.
            var controlPoint = (alignment == Alignment.Bottom)
                               ? OutputControlPoints
                               : InputControlPoints;

            var matchingControlPoint = controlPoint.FirstOrDefault(c => c.Name == name);

            // An existing match is returned as is, and the requested position is ignored.
            if (matchingControlPoint != null)
                return matchingControlPoint;
            else
                return AddControlPoint(position, alignment, name);
        }

        public virtual Node WithSummary(string value) => this.WithGreen(Green.WithSummary(value));

        public virtual Node WithRemarks(string value) => this.WithGreen(Green.WithRemarks(value));

        public virtual Node WithTags(IEnumerable<string> value) => this.WithGreen(Green.WithTags(value));

        /// <summary>
        /// Swaps the referenced definition and then adapts the pins. If the node has no document,
        /// or if the old or new definition is unresolved or unused, the node is returned with only
        /// the reference changed.
        /// </summary>
        public Node WithNodeReference(ChoiceBasedNodeReference value)
        {
            var greenAfter = Green.WithNodeReference(value);
            var nodeAfter = this.WithGreen(greenAfter);

            var doc = nodeAfter.Document;
            if (doc == null)
                return nodeAfter;
            var nodeDefAfter = this.GetDocSymbols().Resolver.ResolveNode(nodeAfter).ResolvedSymbol;
            if (nodeDefAfter == null || nodeDefAfter.IsUnused)
                return nodeAfter;
            var nodeDefBefore = (GetSymbol() as INodeSymbol)?.NodeDefinition;
            if (nodeDefBefore == null || nodeDefBefore.IsUnused)
                return nodeAfter;

            // Finds the name a pin should take under the new definition, or returns null to keep
            // it. Leading non-primitive state pins are matched first. A pin whose name still
            // exists in the new list keeps its name. Otherwise, names common to both lists are
            // removed. Only when exactly one new and one old pin remain, with equal types, is the
            // pin renamed. Example: old (A:Int, B:Float) and new (A:Int, C:Float) rename B to C.
            // New (A, C:Float, D:Float) leaves two candidates, so there is no rename.
            string GetNewPinName(ImmutableArray<IPinDefinitionSymbol> newPins, ImmutableArray<IPinDefinitionSymbol> oldPins, IPinSymbol pin)
            {
                if (newPins.Length == 0 || oldPins.Length == 0)
                    return null;

                // If the new definition starts with a state pin, a state pin maps onto it. Any
                // other pin retries with that entry dropped.
                if (IsState(newPins[0]))
                {
                    if (pin.IsState)
                        return ComputeName(newPins[0], pin);
                    else
                        return GetNewPinName(newPins.Skip(1).ToImmutableArray(), oldPins, pin);
                }
                else if (IsState(oldPins[0]))
                {
                    if (pin.IsState)
                        return null;
                    else
                        return GetNewPinName(newPins, oldPins.Skip(1).ToImmutableArray(), pin);
                }

                if (newPins.Any(p => p.Name == pin.Definition.Name))
                    return null;

                var newPinsCopy = newPins.RemoveAll(p => oldPins.Any(o => o.Name == p.Name));
                var oldPinsCopy = oldPins.RemoveAll(p => newPins.Any(o => o.Name == p.Name));

                if (newPinsCopy.Length == 1)
                {
                    if (oldPinsCopy.Length == 1 && object.Equals(newPinsCopy[0].Type, oldPinsCopy[0].Type))
                        return ComputeName(newPinsCopy[0], pin);
                    else
                        return null;
                }

                return null;
            }

            // Only state pins of non-primitive type count for the state matching above.
            bool IsState(IPinDefinitionSymbol pin) => pin.IsState && !pin.Type.IsPrimitive();

            string ComputeName(IPinDefinitionSymbol newDefinition, IPinSymbol pin)
            {
                // Normal pins take the new definition's name, and regular-expression pins keep
                // their current name. A fixed-anchor group swaps the group prefix and keeps the
                // suffix, so pin "In3" in group "In" becomes "Item3" under group "Item". Other
                // kinds yield null and the pin is not renamed.
                if (newDefinition.PinGroupKind == PinGroupKind.Normal)
                    return newDefinition.Name;
                if (newDefinition.PinGroupKind == PinGroupKind.RegularExpression)
                    return pin.Name;
                if (newDefinition.PinGroupKind == PinGroupKind.GroupFixedAnchor)
                {
                    var suffix = pin.Name.Substring(pin.GetPinGroupName().Length);
                    return newDefinition.GetPinGroupName() + suffix;
                }
                return null;
            }

            // The pin list is read once, from the node produced before the loop. GetNewElement
            // maps each of those pins into the latest nodeAfter, so renames and value resets build
            // on each other.
            foreach (var pin in nodeAfter.Pins)
            {
                var pinSymbolAfter = pin.GetSymbol() as IPinSymbol;
                if (pinSymbolAfter == null)
                    continue;

                var newPinsAfter = pin.IsInput ? nodeDefAfter.Inputs : nodeDefAfter.Outputs;
                // Despite its name, this holds the previous definition's pins of the same
                // direction.
                var newPinsBefore = pin.IsInput ? nodeDefBefore.Inputs : nodeDefBefore.Outputs;
                var newName = GetNewPinName(newPinsAfter, newPinsBefore, pinSymbolAfter);
                if (newName != null)
                    nodeAfter = nodeAfter.GetNewElement(pin).WithName(newName).ParentNode;

                // A stored value is cleared only when a new pin with the same definition name
                // exists and neither type is assignable to the other. With no such pin, the value
                // stays.
                if (pin.Value != null)
                {
                    var oldPinDef = pinSymbolAfter.Definition;
                    var newPinDef = newPinsAfter.FirstOrDefault(p => p.Name == oldPinDef.Name);
                    if (newPinDef != null
                        && !oldPinDef.Type.IsAssignableTo(newPinDef.Type, true) 
                        && !newPinDef.Type.IsAssignableTo(oldPinDef.Type, true))
                        nodeAfter = nodeAfter.GetNewElement(pin).WithValue(null).ParentNode;
                }
            }

            return nodeAfter;
        }

        public Node WithStructureOfTypeDefinition(KnownTypeStructure value) => this.WithGreen(Green.WithStructureOfTypeDefinition(value));

        /// <summary>
        /// Definitions change the flag on their single patch and then map this node into the
        /// resulting tree; other nodes are returned unchanged.
        /// </summary>
        public virtual Node WithIsGeneric(bool value)
        {
            if (IsAnyDefinition)
                return SinglePatch.WithIsGeneric(value).GetNewElement(this);
            else
                return this;
        }

        public Rectangle2? ExplicitBounds => Green.ExplicitBounds;

        public Node WithBounds(Rectangle2 value, bool @explicit)
        {
            // Explicit changes also record the rectangle as ExplicitBounds; non-explicit ones only
            // update Bounds.
            return this.WithGreen(
                       @explicit
                       ? Green.WithBounds(value).WithExplicitBounds(value)
                       : Green.WithBounds(value));
        }

        /// <summary>
        /// Clears only the explicit record; the current Bounds stay as they are.
        /// </summary>
        public Node WithoutExplicitBounds() => this.WithGreen(Green.WithExplicitBounds(null));

        /// <summary>
        /// Keeps the current size and always marks the new bounds as explicit; WithSize likewise
        /// keeps the position.
        /// </summary>
        public Node WithPosition(Point2 value) => WithBounds(new Rectangle2(value, Size), true);

        public Node WithSize(Size2 value) => WithBounds(new Rectangle2(Position, value), true);

        public Node WithHelpFocus(HelpPriority? value) => this.WithGreen(Green.WithHelpFocus(value));

        /// <summary>
        /// Interface versions return the new node typed as Element.
        /// </summary>
        Element IPositionAndSizeable.WithPosition(Point2 value) => WithPosition(value);
        Element IPositionAndSizeable.WithSize(Size2 value) => WithSize(value);

        public Node WithAutoConnect(bool value) => this.WithGreen(Green.WithAutoConnect(value));

        public Node WithTypeAnnotation(TypeReference typeReference) => this.WithGreen(Green.WithTypeAnnotation(typeReference));

        public Node WithForwardAllNodesOfTypeDefinition(bool? value) => this.WithGreen(Green.WithForwardAllNodesOfTypeDefinition(value));

        public Node WithShowCategoryOfNodeDefinition(bool showCategory) => this.WithGreen(Green.WithShowCategoryOfNodeDefinition(showCategory));

        public Node WithAspects(SymbolSmell value) => this.WithGreen(Green.WithAspects(value));

        public Node WithPins(params Pin[] pins) => WithPins((IEnumerable<Pin>)pins);

        public Node WithPins(IEnumerable<Pin> pins)
        {
            // The given pins are split by direction and compared in order with the current inputs
            // and outputs. When both match, the same instance is returned and no new green is
            // built.
            if (!Inputs.SequenceEqual(pins.Where(p => p.IsInput)) || !Outputs.SequenceEqual(pins.Where(p => p.IsOutput)))
            {
                // The green node receives the pins in the order given, inputs and outputs mixed as
                // passed in.
                var newGreen = Green.WithPins(pins.Select(p => p.Green));
                return this.WithGreen(newGreen);
            }
            return this;
        }

        public Node WithPatches(params Patch[] patches) => WithPatches((IEnumerable<Patch>)patches);

        public Node WithPatches(IEnumerable<Patch> patches)
        {
            // The same instance is returned when the patch sequence is unchanged.
            if (!InternalPatches.SequenceEqual(patches))
            {
                var newGreen = Green.WithPatches(patches.Select(p => p.Green));
                return this.WithGreen(newGreen);
            }
            return this;
        }

        public Node WithSinglePatch(Patch patch)
        {
            // Compared by reference. A node with several patches has no SinglePatch, so any patch
            // replaces all of them.
            if (ReferenceEquals(SinglePatch, patch))
                return this;
            else
                return this.WithGreen(Green.WithPatches([patch.Green]));
        }

        public bool AllowsIndependantPatches => IsAnyRegion && !IsAnyMasterPatchRegion;

        /// <summary>
        /// Master-patch regions use the master topology and other regions independent patches;
        /// non-regions get null.
        /// </summary>
        public PatchTopology? PatchTopology => IsAnyMasterPatchRegion ? Model.PatchTopology.Master : AllowsIndependantPatches ? Model.PatchTopology.Independent : default(PatchTopology?);


        internal override string DebugName => IsAnyDefinition ? $"{Kind}: defining {Name} [{Category}]" : $"{Kind}: {NodeReference}";

        public override string VirtualName => IsAnyDefinition ? Name.ToString() : DebugName;

        /// <summary>
        /// Definitions also count as changed when their category differs. If oldValue is not a
        /// Node, the category is compared against null.
        /// </summary>
        public override bool ChangedSince(Element oldValue)
        {
            if (base.ChangedSince(oldValue))
                return true;

            if (IsAnyDefinition)
                return Category != (oldValue as Node)?.Category;

            return false;
        }

        /// <summary>
        /// Every patch of the node, sub-patches included, reports errors under its own id after the
        /// base ids.
        /// </summary>
        public override IEnumerable<UniqueId> GetErrorReportingIds()
        {
            foreach (var uniqueId in base.GetErrorReportingIds())
                yield return uniqueId;

            foreach (var p in Patches)
                yield return p.GetUniqueId();
        }

        public override IEnumerable<ElementId> GetSeedIds()
        {
            // Part of error propagation

            foreach (var p in base.GetSeedIds())
                yield return p;
        }

        /// <summary>
        /// Only definitions with exactly one patch contribute nested top-level definitions;
        /// everything else yields an empty sequence.
        /// </summary>
        protected override IEnumerable<Node> GetAllTopLevelDefinitions()
        {
            if (IsAnyDefinition)
                return SinglePatch?.AllTopLevelDefinitions ?? Enumerable.Empty<Node>();
            else
                return Enumerable.Empty<Node>();
        }


        #region Interface for editing tool

        /// <summary>
        /// Builds one entry per distinct feedback link on the border control points. Each entry's
        /// label is the source control point's name, or the sink's if the source has none. The
        /// first unnamed link keeps its empty label, and later unnamed links get their zero-based
        /// index as a Roman numeral. Example: links named null, "X", null give labels null, "X" and
        /// ToRoman(2).
        /// </summary>
        IEnumerable<Tuple<string, Link>> GetControlPointGroups()
        {
            int i = 0;
            bool nameRequired = false;

            var feedbackLinks = BorderControlPoints
                .SelectMany(cp => cp.Links.Where(l => l.IsFeedback))
                .Distinct();

            foreach (var link in feedbackLinks)
            {
                // Both ends are cast to the internal control point type, so this expects feedback
                // links to run between control points.
                var name = ((Internal.ControlPoint)link.Source.Green).Name ?? ((Internal.ControlPoint)link.Sink.Green).Name;

                if (nameRequired && string.IsNullOrWhiteSpace(name))
                    yield return new Tuple<string, Link>(i.ToRoman(), link);
                else
                {
                    nameRequired = nameRequired || string.IsNullOrWhiteSpace(name);
                    yield return new Tuple<string, Link>(name, link);
                }
                i++;
            }
        }

        string INamed.Name => (string)Name;

        /// <summary>
        /// Container, class and record definitions carry a master patch with sub-patches and slots;
        /// other definition kinds do not.
        /// </summary>
        private static bool isRich(NodeDefinitionKind nodeKind)
        {
            return nodeKind == NodeDefinitionKind.ContainerDefinition || nodeKind == NodeDefinitionKind.ClassDefinition || nodeKind == NodeDefinitionKind.RecordDefinition;
        }

        public Node WithNodeDefinitionKind(NodeDefinitionKind nodeKind)
        {

            var current = isRich(NodeKindHelper.ToNodeDefinitionKind(Kind));
            var isRichAfter = isRich(nodeKind);
            var patch = this.SinglePatch;
            var nodeRef = NodeKindHelper.ToNodeReference(nodeKind);
            var node = this;

            // Clear region
            if (current && !isRichAfter)
            {
                // Going from a rich kind to a plain one drops sub-patches and slots. Process
                // definitions are emptied and made non-public, and CleanInvalidElements then runs
                // over the result.
                patch = patch
                    .WithChildren(patch.Children.Where(c => !(c is Patch) && !(c is Slot)).Select(e =>
                    {
                        if (e is ProcessDefinition pd) return pd.WithChildren(Enumerable.Empty<Element>()).WithIsPublic(false);
                        return e;
                    }));
                patch = patch.CleanInvalidElements();
            }

            // Create region
            if (!current && isRichAfter)
            {
                // Going from a plain kind to a rich one enriches the green patch into a master
                // patch for the target reference.
                patch = patch.WithGreen(patch.Green.EnrichMasterPatch(nodeRef));
            }

            // The node is taken from the updated patch's parent so the reference change applies to
            // the current tree. WithNodeReference then also remaps pins. If richness does not
            // change, only the reference is switched.
            node = patch.ParentNode.WithNodeReference(nodeRef);

            return node;
        }

        /// <summary>
        /// Determines if the definition is part of an document, which is imported into the current document. That is, if
        /// the definition this node points to is located in another document which has been imported into the current one.
        /// </summary>
        /// <returns>   Returns true if definition is located within a reference documents. Otherwise returns false.</returns>
        public bool ImplementationIsInReferencedDocument()
        {
            // Needs a patched symbol whose raw definition carries document symbols. Definitions
            // from elsewhere give false.
            if(this.GetSymbol() is PatchedNodeSymbol nodeSymbol && nodeSymbol.RawNodeDefinition is PatchedCategorizableSymbol categorizableSymbol && categorizableSymbol.DocSymbols != null)
            {
                var idOfDocumentWithNodeDefinition = categorizableSymbol.DocSymbols.TracingId;
                var dependencies = Document.Dependencies.OfType<DocumentDependency>().Where(dep => dep.ReferencedDocument != null);

                // Also returns true when the definition lives in this node's own document, not
                // only in a referenced one. Dependencies with no loaded document are ignored.
                if (idOfDocumentWithNodeDefinition == (uint)this.Document.Identity || dependencies.Select(d => d.ReferencedDocument.Identity).Contains((DocumentId)idOfDocumentWithNodeDefinition))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Determines if the node is a placeholder for a nodeDefinition from the userDocument. This means that the user can edit it on the node level.
        /// </summary>
        public bool PointsToUserDocument()
        {
            var nodeSymbol = this.GetSymbol() as PatchedNodeSymbol;
            var nodeDefinition = nodeSymbol?.RawNodeDefinition;
            // False when the symbol is not patched or has no raw definition; otherwise true only
            // if the definition's symbol source is a DocSymbols instance.
            return nodeDefinition != null && nodeDefinition.SymbolSource is DocSymbols;
        }

        #endregion

        public Node WithCategory(VL.Lang.Symbols.Category newCategory) => this.WithGreen(Green.WithCategory(newCategory));

        /// <summary>
        /// Interface edits delegate to the green node and, like the other setters, return the node
        /// as it sits in the updated tree.
        /// </summary>
        public Node AddInterface(TypeReference value) => this.WithGreen(Green.AddInterface(value));

        public Node AddInterfaces(IEnumerable<TypeReference> values) => this.WithGreen(Green.AddInterfaces(values));

        public Node RemoveInterface(TypeReference value) => this.WithGreen(Green.RemoveInterface(value));

        public Node RemoveInterfaces(IEnumerable<TypeReference> values) => this.WithGreen(Green.RemoveInterfaces(values));

        public Node WithInterfaces(IEnumerable<TypeReference> values) => this.WithGreen(Green.WithInterfaces(values));

        /// <summary>
        /// CastUp reuses the same underlying array when exposing pins as IPin.
        /// </summary>
        ImmutableArray<IPin> INode.Inputs => ImmutableArray<IPin>.CastUp(Inputs);
        ImmutableArray<IPin> INode.Outputs => ImmutableArray<IPin>.CastUp(Outputs);
    }
}
