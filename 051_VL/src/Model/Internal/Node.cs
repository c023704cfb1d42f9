/*
 * Holds one patch-model node as immutable data: its data fields are readonly apart from a cached
 * kind, and every change yields a copy through With, the WithX helpers and WithFactory.
 * WithFactory returns the same instance when nothing differs, and otherwise builds a new node that
 * keeps the identity. Nodes are read and written through ObjectReader and ObjectWriter. On disk
 * the category is a full-name string, and HideCategory is the inverse of
 * ShowCategoryOfNodeDefinition. DiffProperties flags which node properties differ between two
 * versions, and ApplyInternal reads those flags to step undo or redo. The position-based Create
 * builds a new node with pins and, for regions, master or body patches taken from the resolved
 * symbol.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;

using Microsoft.Build.Evaluation;
using NuGet.Versioning;

using System.Collections.Immutable;
using VL.Model.Serialization;
using VL.Core;
using VL.Lang.Packages;
using VL.Lang.Symbols;
using VL.Model;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using VL.AppServices.CompilerServices.CustomRegion;
using VL.AppServices.CompilerServices;
using VL.Core.Diagnostics;
using System.Diagnostics;

namespace VL.Model.Internal
{
    using ImmutableObjectGraph;

    /// <summary>
    /// All node data lives in readonly fields set once by a constructor. Changed copies come from
    /// With and WithFactory, and the private static DefaultInstance supplies the fallback values
    /// for the static Create factories.
    /// </summary>
    internal class Node : NodeOrPatch, IEditableTaggedInfo<Node>, IEditableInfo<Node>, VL.Core.IInfo, VL.Core.ITaggedInfo, INode, ICompound, IElement, IHasBounds, INodeDefinition
    {
        /// <summary>
        /// Size is not read from the bounds here; it comes from the shared IHasBoundsDefaults
        /// helper applied to this node.
        /// </summary>
        global::VL.Model.Size2 global::VL.Model.IHasBounds.Size => global::VL.Model.IHasBoundsDefaults.Size(this);

        /// <summary>
        /// Document key for category visibility. The file stores the negation of
        /// ShowCategoryOfNodeDefinition, so true on disk means the category is hidden.
        /// </summary>
        private const string cHideCategoryAttrib = "HideCategory";

        private readonly ChoiceBasedNodeReference nodeReference;
        private readonly Rectangle2 bounds;
        /// <summary>
        /// Null when no explicit bounds were set. The reader sets it equal to bounds whenever a
        /// Bounds entry is present, and the position-based Create sets both to the initial
        /// rectangle.
        /// </summary>
        private readonly Rectangle2? explicitBounds;
        private readonly bool autoConnect;
        private readonly TypeReference typeAnnotation;
        /// <summary>
        /// Null means the node has no name of its own, and INodeDefinition.Name then falls back to
        /// the node reference name.
        /// </summary>
        private readonly NameAndVersion? name;
        private readonly Category category;
        private readonly SymbolSmell aspects;
        /// <summary>
        /// Root is the default here and in the reader, and WriteTo only writes this value when it
        /// differs from Root.
        /// </summary>
        private readonly KnownTypeStructure structureOfTypeDefinition;
        /// <summary>
        /// Three-state. Null means unset and round-trips as a null HideCategory value rather than
        /// as true or false.
        /// </summary>
        private readonly bool? showCategoryOfNodeDefinition;
        private readonly ImmutableArray<TypeReference> interfaces;
        /// <summary>
        /// Null means unset, which the INodeDefinition view reads as true.
        /// </summary>
        private readonly bool? forwardAllNodesOfTypeDefinition;
        private readonly HelpPriority? helpFocus;

        #region Edit

        /// <summary>
        /// Sets only the children. Every other property comes from DefaultInstance, and the node
        /// gets a fresh identity.
        /// </summary>
        public static Node Create(ImmutableArray<Element> children) => Node.Create(children: new Optional<ImmutableArray<Element>>(children));
        #endregion Edit

        #region Constructor
        /// <summary>
        /// Builds a node from a document entry. Every property is optional and falls back to the
        /// default passed to ReadProperty, so an empty entry gives a node with DummyRef as
        /// reference, no name, no category, no aspects and Root structure.
        /// </summary>
        public Node(ObjectReader reader)
            : base(reader)
        {
            // Bounds is read as nullable so that a missing entry can be told apart from an empty
            // rectangle. When it is absent, bounds keeps its default value and explicitBounds
            // stays null.
            var bounds = reader.ReadProperty<Rectangle2?>(nameof(Bounds), null);
            if (bounds.HasValue)
            {
                this.bounds = bounds.Value;
                // A stored Bounds always counts as explicit as well, because WriteTo writes Bounds
                // only and never ExplicitBounds.
                this.explicitBounds = this.bounds;
            }
            // A missing reference reads as DummyRef, the same value the default template uses,
            // never as null.
            nodeReference = reader.ReadProperty(nameof(NodeReference), ChoiceBasedNodeReference.DummyRef);

            // Documents older than Version61 store this flag under ForwardPins, and newer ones
            // under AutoConnect. Either way a missing value reads as false.
            autoConnect = reader.DocumentVersion < Versions.Version61
                ? reader.ReadProperty("ForwardPins", false) // read old property name
                : reader.ReadProperty(nameof(AutoConnect), false);
      
            // Both the type annotation and the name are null when absent.
            typeAnnotation = reader.ReadProperty<TypeReference>(nameof(TypeAnnotation), null);
            name = reader.ReadProperty<NameAndVersion?>(nameof(Name), null);

            // Use category to convert from string to Category
            var typeFullName = reader.ReadProperty<string>(nameof(Category), null);
            // A null or empty string leaves category null. Otherwise the full-name string written
            // by WriteTo is turned back into a Category object.
            if (!string.IsNullOrEmpty(typeFullName))
            {
                this.category = VL.Lang.Symbols.Category.GetCategoryForFullName(typeFullName);
            }

            // These defaults, None and Root, are the same ones WriteTo treats as default values
            // when writing.
            aspects = reader.ReadProperty(nameof(Aspects), SymbolSmell.None);
            structureOfTypeDefinition = reader.ReadProperty(nameof(StructureOfTypeDefinition), KnownTypeStructure.Root);
            // The file holds the inverse flag: HideCategory true gives
            // ShowCategoryOfNodeDefinition false, and false gives true. A missing value stays null
            // instead of turning into a default.
            var tmpNotShowCategoryOfTypeDefinition = reader.ReadProperty<bool?>(cHideCategoryAttrib, default);
            showCategoryOfNodeDefinition = tmpNotShowCategoryOfTypeDefinition.HasValue ? !tmpNotShowCategoryOfTypeDefinition : default;
            // Read as a range, matching the WritePropertyRange call in WriteTo.
            interfaces = reader.ReadPropertyRange<TypeReference>(nameof(Interfaces));
            // Both nullable flags stay null when absent, so unset remains distinct from false.
            forwardAllNodesOfTypeDefinition = reader.ReadProperty<bool?>(nameof(ForwardAllNodesOfTypeDefinition), default);
            helpFocus = reader.ReadProperty<HelpPriority?>(nameof(HelpFocus), default);
        }

        /// <summary>
        /// Assigns a fresh identity, passes no lookup table and runs validation. Two nodes built
        /// from equal arguments therefore still differ in Identity.
        /// </summary>
        [Obsolete("This constructor for use with deserializers only. Use the static Create factory method instead.")]
        public Node(string SerializedId, uint MergeId, uint TouchCount, ImmutableArray<AttributeData> Attributes, ImmutableArray<Element> Children, string Summary, string Remarks, ImmutableArray<string> Tags, ChoiceBasedNodeReference NodeReference, Rectangle2 Bounds, Rectangle2? ExplicitBounds, bool AutoConnect, TypeReference TypeAnnotation, NameAndVersion? Name, Category Category, SymbolSmell Aspects, KnownTypeStructure StructureOfTypeDefinition, bool? ShowCategoryOfNodeDefinition, ImmutableArray<TypeReference> Interfaces, bool? ForwardAllNodesOfTypeDefinition, HelpPriority? HelpFocus)
            : this(Element.NewIdentity(), SerializedId, MergeId, TouchCount, Attributes, Children, Summary, Remarks, Tags, NodeReference, Bounds, ExplicitBounds, AutoConnect, TypeAnnotation, Name, Category, Aspects, StructureOfTypeDefinition, ShowCategoryOfNodeDefinition, Interfaces, ForwardAllNodesOfTypeDefinition, HelpFocus, false, Optional.For<ImmutableDictionary<uint, KeyValuePair<Element, uint>>>(null))
        {
        }

        /// <summary>
        /// Every other construction path ends here. It only stores the given values, then runs
        /// Validate unless skipValidation is set, which GetDefaultTemplate does for the shared
        /// default.
        /// </summary>
        protected Node(uint identity, string serializedId, uint mergeId, uint touchCount, ImmutableArray<AttributeData> attributes, ImmutableArray<Element> children, string summary, string remarks, ImmutableArray<string> tags, ChoiceBasedNodeReference nodeReference, Rectangle2 bounds, Rectangle2? explicitBounds, bool autoConnect, TypeReference typeAnnotation, NameAndVersion? name, Category category, SymbolSmell aspects, KnownTypeStructure structureOfTypeDefinition, bool? showCategoryOfNodeDefinition, ImmutableArray<TypeReference> interfaces, bool? forwardAllNodesOfTypeDefinition, HelpPriority? helpFocus, bool skipValidation, Optional<ImmutableDictionary<uint, KeyValuePair<Element, uint>>> lookupTable)
            : base(identity, serializedId, mergeId, touchCount, attributes, children, summary, remarks, tags, skipValidation, lookupTable)
        {
            this.nodeReference = nodeReference;
            this.bounds = bounds;
            this.explicitBounds = explicitBounds;
            this.autoConnect = autoConnect;
            this.typeAnnotation = typeAnnotation;
            this.name = name;
            this.category = category;
            this.aspects = aspects;
            this.structureOfTypeDefinition = structureOfTypeDefinition;
            this.showCategoryOfNodeDefinition = showCategoryOfNodeDefinition;
            this.interfaces = interfaces;
            this.forwardAllNodesOfTypeDefinition = forwardAllNodesOfTypeDefinition;
            this.helpFocus = helpFocus;
            // Validation comes after every field is assigned, so it runs on the complete node.
            if (!skipValidation)
                Validate();
        }

        /// <summary>
        /// Null by default. A subclass whose reference is fixed returns it here, and WriteTo then
        /// leaves NodeReference out of the document.
        /// </summary>
        protected virtual ChoiceBasedNodeReference RigidNodeReference => null;

        /// <summary>
        /// Writes the node properties first and calls base.WriteTo last. Each value uses the same
        /// key and default as the reader constructor, so a written node reads back with the same
        /// data, except that Bounds also becomes ExplicitBounds.
        /// </summary>
        public override void WriteTo(ObjectWriter writer)
        {
            // Only definitions get a banner comment naming them ahead of their data.
            if (NodeReference.IsAnyDefinition)
            {
                writer.PrependComment($"\r\n\r\n    ************************ {Name} ************************\r\n\r\n");
            }

            writer.WritePropertyFlat(nameof(Name), Name);
            // A null category writes a null string, which the reader turns back into a null
            // category.
            writer.WriteProperty(nameof(Category), Category?.FullName, (string)null); // write as string to enable direct read in compiled host
            writer.WriteProperty(nameof(Aspects), Aspects, SymbolSmell.None);

            // Only Bounds is written, and when read back the same rectangle also becomes
            // ExplicitBounds.
            writer.WritePropertyFlat(nameof(Bounds), Bounds);
            // Skipped when a subclass reports a fixed reference, because the reference then does
            // not depend on document data.
            if (RigidNodeReference == null)
                writer.WriteProperty(nameof(NodeReference), NodeReference, null);
            writer.WriteProperty(nameof(AutoConnect), AutoConnect);
            writer.WriteProperty(nameof(TypeAnnotation), TypeAnnotation, null);
            // Skipped when Root, which is also the reader default, so leaving it out loses
            // nothing.
            if (structureOfTypeDefinition != KnownTypeStructure.Root)
            {
                writer.WriteProperty(nameof(StructureOfTypeDefinition), StructureOfTypeDefinition);
            }
            // Inverts back to the stored hide flag: show true writes false, show false writes
            // true, and unset writes null.
            writer.WriteProperty(cHideCategoryAttrib, ShowCategoryOfNodeDefinition.HasValue ? !ShowCategoryOfNodeDefinition : (bool?)null);
            // Interfaces go out as a range, and the two nullable values keep their nullable type
            // so that null reads back as null rather than false.
            writer.WritePropertyRange(nameof(Interfaces), Interfaces);
            writer.WriteProperty<bool?>(nameof(ForwardAllNodesOfTypeDefinition), ForwardAllNodesOfTypeDefinition);
            writer.WriteProperty<HelpPriority?>(nameof(HelpFocus), HelpFocus);
            // Element, compound and shared node-or-patch data is written after the node-specific
            // properties.
            base.WriteTo(writer);
        }

        /// <summary>
        /// This applies one undo or redo step. The base class handles shared fields first. Then
        /// only the properties flagged in the diff are copied from Before when going backward, or
        /// from After when going forward. Each WithX call returns the same instance when the value
        /// already matches, so unflagged properties are never touched.
        /// </summary>
        internal override Element ApplyInternal(Diff diff, bool backward)
        {
            // The base applies the shared element fields first and returns the element to build
            // on. The cast holds because the diff concerns a Node.
            var element = (Node)base.ApplyInternal(diff, backward);
            // Only Modified diffs are copied property by property here. For other kinds the node
            // from the base is returned as it is.
            if (diff.Kind == DiffKind.Modified)
            {
                // Backward restores Before and forward restores After. For example, undoing a
                // rename that has the Name flag set takes the name from diff.Before.
                var to = (Node)(backward ? diff.Before : diff.After);
                var flags = diff.Properties;
                if (flags.HasFlag(ElementChangedProperties.Name))
                    element = element.WithName(to.Name);
                if (flags.HasFlag(ElementChangedProperties.Category))
                    element = element.WithCategory(to.Category);
                if (flags.HasFlag(ElementChangedProperties.ExplicitBounds))
                    element = element.WithExplicitBounds(to.ExplicitBounds);
                if (flags.HasFlag(ElementChangedProperties.Bounds))
                    element = element.WithBounds(to.Bounds);
                if (flags.HasFlag(ElementChangedProperties.NodeReference))
                    element = element.WithNodeReference(to.NodeReference);
                if (flags.HasFlag(ElementChangedProperties.AutoConnect))
                    element = element.WithAutoConnect(to.AutoConnect);
                if (flags.HasFlag(ElementChangedProperties.TypeAnnotation))
                    element = element.WithTypeAnnotation(to.TypeAnnotation);
                if (flags.HasFlag(ElementChangedProperties.StructureOfTypeDefinition))
                    element = element.WithStructureOfTypeDefinition(to.StructureOfTypeDefinition);
                if (flags.HasFlag(ElementChangedProperties.ShowCategoryOfNodeDefinition))
                    element = element.WithShowCategoryOfNodeDefinition(to.ShowCategoryOfNodeDefinition);
                if (flags.HasFlag(ElementChangedProperties.Interfaces))
                    element = element.WithInterfaces(to.Interfaces);
                if (flags.HasFlag(ElementChangedProperties.ForwardAllNodesOfTypeDefinition))
                    element = element.WithForwardAllNodesOfTypeDefinition(to.ForwardAllNodesOfTypeDefinition);
                if (flags.HasFlag(ElementChangedProperties.Aspects))
                    element = element.WithAspects(to.Aspects);
                if (flags.HasFlag(ElementChangedProperties.HelpFocus))
                    element = element.WithHelpFocus(to.HelpFocus);
            }
            return element;
        }
        /// <summary>
        /// Wraps this immutable node in a Model.Node under the given parent. When previous is not a
        /// Model.Node it becomes null, so the wrapper then starts with no predecessor.
        /// </summary>
        internal override Model.Element CreateRed(Model.Compound parent, Model.Element previous, bool inBatchUpdate)
        {
            return new Model.Node(parent, previous as Model.Node, this, inBatchUpdate);
        }


        /// <summary>
        /// The name wins when set. Otherwise the reference text is used, and base.ToString is used
        /// only when NodeReference is null or its text is null.
        /// </summary>
        public override string ToString()
        {
            return Name.HasValue ? (string)Name.Value : NodeReference?.ToString() ?? base.ToString();
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Derives a serialized id for this node's Identity from a generator built over the node,
        /// then returns a copy carrying that id.
        /// </summary>
        public Node AttachSerializedId()
        {
            var gen = new Internal.SerializedIdGenerator(this);
            var id = gen.GetId(Identity, false);
            return this.WithSerializedId(id);
        }

        /// <summary>
        /// Builds a fresh node at position. Pins come from the resolved symbol, and regions get a
        /// name, a category and patches. The links list collects the connections produced while
        /// creating body patches.
        /// </summary>
        public static Node Create(Point2 position, ChoiceBasedNodeReference nodeReference, Resolver resolver, INameProvider definitionNameProvider, INodeDefinitionSymbol nodeDef, out List<Link> links, NameAndVersion name = default, Category category = null)
        {
            // Initialised before anything else, so callers get an empty list whenever no body
            // patches are created.
            links = new();

            // Regions that are not type definitions start at MinimumRegionSize. Every other node,
            // including type definitions, starts with an empty size.
            var bounds = new Rectangle2(position, (nodeReference.IsAnyRegion && !nodeReference.IsAnyTypeDefinition) ? VL.Core.Viewer.Constants.MinimumRegionSize : Size2.Empty);

            // Bounds and explicitBounds start equal, so the initial rectangle counts as explicitly
            // set.
            var node = Create(nodeReference: nodeReference, bounds: bounds, explicitBounds: bounds);

            var children = ImmutableArray.CreateBuilder<Element>();

            // An explicit definition takes precedence, and the resolver is only asked when nodeDef
            // is null. When both are null no resolution is attempted.
            var symbol = nodeDef ?? resolver?.ResolveNode(nodeReference).ResolvedSymbol;

            // A dummy symbol yields no pins. It also disables the body-patch branch for
            // non-container regions further down.
            if (symbol.IsNotDummy())
            {
                foreach (var input in symbol.Inputs)
                {
                    // The skip applies only when all three conditions hold. A delegate input of a
                    // higher-order region node gets no pin, while the same input on a non-region
                    // node does.
                    if (nodeReference.IsAnyRegion && Liftings.IsHigherOrder(symbol) && input.Type.IsDelegate())
                    {
                        // Don't expose input if the body would become an input
                        continue;
                    }

                    // Only Property and Group kinds add pins here. Any other PinGroupKind adds
                    // nothing.
                    switch (input.PinGroupKind)
                    {
                        case PinGroupKind.Property:
                            // Property inputs that are not public get no pin.
                            if (input.Visibility != PinVisibility.Public)
                                continue;
                            children.Add(Pin.Create(input.Name, input.Kind));
                            break;
                        case PinGroupKind.Group:
                            // Creates PinGroupDefaultCount pins, naming the first plainly and
                            // numbering the rest from 2. A count of 3 for an input called Input
                            // gives Input, Input 2 and Input 3, and a count of 0 gives none.
                            for (var i = 0; i < input.PinGroupDefaultCount; i++)
                            {
                                var pinName = i > 0 ? $"{input.Name} {i + 1}" : input.Name;
                                children.Add(Pin.Create(pinName, input.Kind));
                            }
                            break;
                    }
                }

                // Outputs have no group handling. Each public output yields exactly one pin, and
                // all outputs follow all inputs in the children list.
                foreach (var output in symbol.Outputs)
                {
                    if (output.Visibility != PinVisibility.Public)
                        continue;

                    children.Add(Pin.Create(output.Name, output.Kind));
                }
            }

            bool hasRegion = false;
          
            // Enrich master patch
            if (nodeReference.IsAnyRegion)
            {
                // An explicit name argument wins, and an empty one is replaced by the reference
                // name.
                if (name.IsEmpty)
                {
                    name = nodeReference.Name;
                }

                // Only definitions store the computed name and category on the node. For other
                // regions the name worked out above is never applied.
                if (nodeReference.IsAnyDefinition)
                {
                    // The provider may return a different name for the proposed one. Without a
                    // provider the proposal is kept.
                    if (definitionNameProvider != null)
                        name = definitionNameProvider.GetName(name);

                    // A null category leaves the category unset, because WithCategory returns the
                    // same node when the reference is unchanged.
                    node = node
                        .WithName(name)
                        .WithCategory(category);
                }
                // Container kinds get one master patch holding an empty Canvas body, which then
                // passes through EnrichMasterPatch for this reference. No symbol is needed for
                // this branch.
                if (nodeReference.Kind.HasFlagFast(ElementKind.ContainerTypeFlag))
                {
                    var body = Canvas.Create();
                    var master = Patch.Create(children: ImmutableArray.Create<Element>(body));
                    master = master.EnrichMasterPatch(nodeReference);
                    children.Add(master);
                }
                else if (nodeReference.Kind == ElementKind.OperationDefinition)
                {
                    // Operation and interface definitions each get a single empty master patch.
                    var master = Patch.Create();
                    children.Add(master);
                }
                else if (nodeReference.Kind == ElementKind.InterfaceDefinition)
                {
                    var master = Patch.Create();
                    children.Add(master);
                }
                else if (nodeReference.Kind != ElementKind.EnumDefinition && symbol.IsNotDummy())
                {
                    // Other region kinds, except enum definitions, take their body patches from
                    // the symbol. This needs a real symbol, so a dummy one falls through to the
                    // fallback patch below.
                    var bodyPosition = position;
                    if (symbol.Region is { } region)
                    {
                        // set body position to first input position because subpatch position is aligned with the lhs pin positions
                        position = new Point2(position.X, bodyPosition.Y);
                        // The links list is handed to Patch.Create so it can collect the
                        // connections for the created patches.
                        var patches = Patch.Create(region.GetPatchDescriptions(null), position, links, true, false); // VL uses the ControlPoint position as the body position
                        children.AddRange(patches);
                    }
                    else
                    {
                        // Without a region, each available lifting may contribute patches.
                        // Liftings with no descriptions are skipped, and several liftings can each
                        // add their own.
                        foreach (var l in Liftings.GetAvailableLiftings(symbol))
                        {
                            // Descriptions are requested with the symbol and the node being built,
                            // which does not have its children yet at this point.
                            var patches = l.GetPatchDescriptions(symbol, node);
                            if (patches.Any())
                            {
                                position = new Point2(position.X, bodyPosition.Y);
                                children.AddRange(Patch.Create(patches, position, links, true, false)); // VL uses the ControlPoint position as the body position
                            }
                        }
                    }
                }

                // Applies to every region kind, so a region node always ends with at least one
                // Patch child. An enum definition, or a region whose symbol is a dummy, gets an
                // empty one here.
                if (children.OfType<Patch>().None())
                {
                    // Always add a master patch if not region exists
                    children.Add(Patch.Create());
                }
            }

            // Children are attached before AttachSerializedId, so the id is generated on a node
            // that already holds its pins and patches.
            return node.WithChildren(children.ToImmutable()).AttachSerializedId();
        }

        // Proxy node from kind
        public override ElementKind Kind => kind ?? (kind = NodeReference.Kind).Value;
        /// <summary>
        /// Holds the Kind read from NodeReference on first access. The reference never changes
        /// within an instance, so the cached value stays valid for the node's lifetime.
        /// </summary>
        [IgnoreInEqualityComparison]
        ElementKind? kind;
        public Point2 Position => Bounds.Position;
        #endregion
        /// <summary>
        /// Unset means true for INodeDefinition callers, so only an explicit false yields false.
        /// </summary>
        bool INodeDefinition.ForwardAllNodesOfTypeDefinition => ForwardAllNodesOfTypeDefinition ?? true;
        /// <summary>
        /// Falls back to the reference name when the node has no name of its own.
        /// </summary>
        NameAndVersion INodeDefinition.Name => Name ?? NodeReference.Name;
        /// <summary>
        /// CastUp reuses the typed pin array as an array of IPin without copying it.
        /// </summary>
        ImmutableArray<IPin> INode.Inputs => ImmutableArray<IPin>.CastUp(Inputs);
        ImmutableArray<IPin> INode.Outputs => ImmutableArray<IPin>.CastUp(Outputs);

        #region Properties

        public SymbolSmell Aspects => aspects;
        public bool AutoConnect => autoConnect;
        public Rectangle2 Bounds => bounds;
        public Category Category => category;
        public Rectangle2? ExplicitBounds => explicitBounds;
        public bool? ForwardAllNodesOfTypeDefinition => forwardAllNodesOfTypeDefinition;
        public HelpPriority? HelpFocus => helpFocus;
        public ImmutableArray<TypeReference> Interfaces => interfaces;
        public NameAndVersion? Name => name;
        public ChoiceBasedNodeReference NodeReference => nodeReference;
        public bool? ShowCategoryOfNodeDefinition => showCategoryOfNodeDefinition;
        public KnownTypeStructure StructureOfTypeDefinition => structureOfTypeDefinition;
        public TypeReference TypeAnnotation => typeAnnotation;

        #endregion

        #region Immutable

        /// <summary>
        /// Every unset argument takes its value from DefaultInstance, and the node always gets a
        /// fresh identity. Because explicitBounds is always passed as defined, WithFactory always
        /// constructs a new Node here rather than returning DefaultInstance.
        /// </summary>
        public static Node Create(
            Optional<string> serializedId = default,
            Optional<uint> mergeId = default,
            Optional<uint> touchCount = default,
            Optional<ImmutableArray<AttributeData>> attributes = default,
            Optional<ImmutableArray<Element>> children = default,
            Optional<string> summary = default,
            Optional<string> remarks = default,
            Optional<ImmutableArray<string>> tags = default,
            Optional<ChoiceBasedNodeReference> nodeReference = default,
            Optional<Rectangle2> bounds = default,
            Optional<Rectangle2?> explicitBounds = default,
            Optional<bool> autoConnect = default,
            Optional<TypeReference> typeAnnotation = default,
            Optional<NameAndVersion?> name = default,
            Optional<Category> category = default,
            Optional<SymbolSmell> aspects = default,
            Optional<KnownTypeStructure> structureOfTypeDefinition = default,
            Optional<bool?> showCategoryOfNodeDefinition = default,
            Optional<ImmutableArray<TypeReference>> interfaces = default,
            Optional<bool?> forwardAllNodesOfTypeDefinition = default,
            Optional<HelpPriority?> helpFocus = default)
        {
            // The identity is drawn once per call, so every created node gets its own.
            var identity = Optional.For(Element.NewIdentity());
            return DefaultInstance.WithFactory(
                Optional.For(serializedId.GetValueOrDefault(DefaultInstance.SerializedId)),
                Optional.For(mergeId.GetValueOrDefault(DefaultInstance.MergeId)),
                Optional.For(touchCount.GetValueOrDefault(DefaultInstance.TouchCount)),
                Optional.For(attributes.GetValueOrDefault(DefaultInstance.Attributes)),
                Optional.For(children.GetValueOrDefault(DefaultInstance.Children)),
                Optional.For(summary.GetValueOrDefault(DefaultInstance.Summary)),
                Optional.For(remarks.GetValueOrDefault(DefaultInstance.Remarks)),
                Optional.For(tags.GetValueOrDefault(DefaultInstance.Tags)),
                Optional.For(nodeReference.GetValueOrDefault(DefaultInstance.NodeReference)),
                Optional.For(bounds.GetValueOrDefault(DefaultInstance.Bounds)),
                Optional.For(explicitBounds.GetValueOrDefault(DefaultInstance.ExplicitBounds)),
                Optional.For(autoConnect.GetValueOrDefault(DefaultInstance.AutoConnect)),
                Optional.For(typeAnnotation.GetValueOrDefault(DefaultInstance.TypeAnnotation)),
                Optional.For(name.GetValueOrDefault(DefaultInstance.Name)),
                Optional.For(category.GetValueOrDefault(DefaultInstance.Category)),
                Optional.For(aspects.GetValueOrDefault(DefaultInstance.Aspects)),
                Optional.For(structureOfTypeDefinition.GetValueOrDefault(DefaultInstance.StructureOfTypeDefinition)),
                Optional.For(showCategoryOfNodeDefinition.GetValueOrDefault(DefaultInstance.ShowCategoryOfNodeDefinition)),
                Optional.For(interfaces.GetValueOrDefault(DefaultInstance.Interfaces)),
                Optional.For(forwardAllNodesOfTypeDefinition.GetValueOrDefault(DefaultInstance.ForwardAllNodesOfTypeDefinition)),
                Optional.For(helpFocus.GetValueOrDefault(DefaultInstance.HelpFocus)),
                identity);
        }

        /// <summary>
        /// Works like Create, except that a supplied identity is kept, so the result shares that
        /// identity with whatever element it came from. Without one a fresh identity is drawn.
        /// </summary>
        internal static Node CreateWithIdentity(
            Optional<string> serializedId = default,
            Optional<uint> mergeId = default,
            Optional<uint> touchCount = default,
            Optional<ImmutableArray<AttributeData>> attributes = default,
            Optional<ImmutableArray<Element>> children = default,
            Optional<string> summary = default,
            Optional<string> remarks = default,
            Optional<ImmutableArray<string>> tags = default,
            Optional<ChoiceBasedNodeReference> nodeReference = default,
            Optional<Rectangle2> bounds = default,
            Optional<Rectangle2?> explicitBounds = default,
            Optional<bool> autoConnect = default,
            Optional<TypeReference> typeAnnotation = default,
            Optional<NameAndVersion?> name = default,
            Optional<Category> category = default,
            Optional<SymbolSmell> aspects = default,
            Optional<KnownTypeStructure> structureOfTypeDefinition = default,
            Optional<bool?> showCategoryOfNodeDefinition = default,
            Optional<ImmutableArray<TypeReference>> interfaces = default,
            Optional<bool?> forwardAllNodesOfTypeDefinition = default,
            Optional<HelpPriority?> helpFocus = default,
            Optional<uint> identity = default)
        {
            if (!identity.IsDefined)
                identity = Element.NewIdentity();

            return DefaultInstance.WithFactory(
                Optional.For(serializedId.GetValueOrDefault(DefaultInstance.SerializedId)),
                Optional.For(mergeId.GetValueOrDefault(DefaultInstance.MergeId)),
                Optional.For(touchCount.GetValueOrDefault(DefaultInstance.TouchCount)),
                Optional.For(attributes.GetValueOrDefault(DefaultInstance.Attributes)),
                Optional.For(children.GetValueOrDefault(DefaultInstance.Children)),
                Optional.For(summary.GetValueOrDefault(DefaultInstance.Summary)),
                Optional.For(remarks.GetValueOrDefault(DefaultInstance.Remarks)),
                Optional.For(tags.GetValueOrDefault(DefaultInstance.Tags)),
                Optional.For(nodeReference.GetValueOrDefault(DefaultInstance.NodeReference)),
                Optional.For(bounds.GetValueOrDefault(DefaultInstance.Bounds)),
                Optional.For(explicitBounds.GetValueOrDefault(DefaultInstance.ExplicitBounds)),
                Optional.For(autoConnect.GetValueOrDefault(DefaultInstance.AutoConnect)),
                Optional.For(typeAnnotation.GetValueOrDefault(DefaultInstance.TypeAnnotation)),
                Optional.For(name.GetValueOrDefault(DefaultInstance.Name)),
                Optional.For(category.GetValueOrDefault(DefaultInstance.Category)),
                Optional.For(aspects.GetValueOrDefault(DefaultInstance.Aspects)),
                Optional.For(structureOfTypeDefinition.GetValueOrDefault(DefaultInstance.StructureOfTypeDefinition)),
                Optional.For(showCategoryOfNodeDefinition.GetValueOrDefault(DefaultInstance.ShowCategoryOfNodeDefinition)),
                Optional.For(interfaces.GetValueOrDefault(DefaultInstance.Interfaces)),
                Optional.For(forwardAllNodesOfTypeDefinition.GetValueOrDefault(DefaultInstance.ForwardAllNodesOfTypeDefinition)),
                Optional.For(helpFocus.GetValueOrDefault(DefaultInstance.HelpFocus)),
                identity);
        }

        /// <summary>
        /// These overloads only narrow the base result type to Node. The casts hold as long as the
        /// base builds its result through the WithCore overrides below, each of which returns a
        /// Node.
        /// </summary>
        public new Node AddAttribute(AttributeData value) => (Node)base.AddAttribute(value);
        public new Node AddAttributes(IEnumerable<AttributeData> values) => (Node)base.AddAttributes(values);
        public new Node AddAttributes(params AttributeData[] values) => (Node)base.AddAttributes(values);
        public new Node AddChild(Element value) => (Node)base.AddChild(value);
        public new Node AddChildren(params Element[] values) => (Node)base.AddChildren(values);
        public new Node AddChildren(IEnumerable<Element> values) => (Node)base.AddChildren(values);
        /// <summary>
        /// Interface edits go through With. WithFactory compares arrays by reference, so a new
        /// array instance always yields a new node.
        /// </summary>
        public Node AddInterface(TypeReference value) => With(interfaces: interfaces.Add(value));
        public Node AddInterfaces(IEnumerable<TypeReference> values) => With(interfaces: interfaces.AddRange(values));
        public Node AddInterfaces(params TypeReference[] values) => With(interfaces: interfaces.AddRange(values));
        public new Node AddTag(string value) => (Node)base.AddTag(value);
        public new Node AddTags(params string[] values) => (Node)base.AddTags(values);
        public new Node AddTags(IEnumerable<string> values) => (Node)base.AddTags(values);

        public new Node RemoveAttribute(AttributeData value) => (Node)base.RemoveAttribute(value);
        public new Node RemoveAttributes() => (Node)base.RemoveAttributes();
        public new Node RemoveAttributes(IEnumerable<AttributeData> values) => (Node)base.RemoveAttributes(values);
        public new Node RemoveAttributes(params AttributeData[] values) => (Node)base.RemoveAttributes(values);
        public new Node RemoveChild(Element value) => (Node)base.RemoveChild(value);
        public new Node RemoveChildren(params Element[] values) => (Node)base.RemoveChildren(values);
        public new Node RemoveChildren(IEnumerable<Element> values) => (Node)base.RemoveChildren(values);
        public new Node RemoveChildren() => (Node)base.RemoveChildren();
        /// <summary>
        /// Removal uses the same reference comparison, so the node is replaced only when the array
        /// operation returns a different array instance.
        /// </summary>
        public Node RemoveInterface(TypeReference value) => With(interfaces: interfaces.Remove(value));
        public Node RemoveInterfaces(IEnumerable<TypeReference> values) => With(interfaces: interfaces.RemoveRange(values));
        public Node RemoveInterfaces() => With(interfaces: interfaces.Clear());
        public Node RemoveInterfaces(params TypeReference[] values) => With(interfaces: interfaces.RemoveRange(values));
        public new Node RemoveTag(string value) => (Node)base.RemoveTag(value);
        public new Node RemoveTags(IEnumerable<string> values) => (Node)base.RemoveTags(values);
        public new Node RemoveTags(params string[] values) => (Node)base.RemoveTags(values);
        public new Node RemoveTags() => (Node)base.RemoveTags();

        /// <summary>
        /// Fills every unset argument from this node before handing over to the base overload, so
        /// the conversion keeps all node data unless the caller overrides it. The hasStateOut and
        /// isHidden values pass through untouched.
        /// </summary>
        public override ProcessDefinition ToProcessDefinition(
            Optional<ImmutableArray<Element>> children = default,
            Optional<string> summary = default,
            Optional<string> remarks = default,
            Optional<ImmutableArray<string>> tags = default,
            Optional<ChoiceBasedNodeReference> nodeReference = default,
            Optional<Rectangle2> bounds = default,
            Optional<Rectangle2?> explicitBounds = default,
            Optional<bool> autoConnect = default,
            Optional<TypeReference> typeAnnotation = default,
            Optional<NameAndVersion?> name = default,
            Optional<Category> category = default,
            Optional<SymbolSmell> aspects = default,
            Optional<KnownTypeStructure> structureOfTypeDefinition = default,
            Optional<bool?> showCategoryOfNodeDefinition = default,
            Optional<ImmutableArray<TypeReference>> interfaces = default,
            Optional<bool?> forwardAllNodesOfTypeDefinition = default,
            Optional<HelpPriority?> helpFocus = default,
            Optional<bool> hasStateOut = default,
            Optional<bool> isHidden = default)
        {
            return base.ToProcessDefinition(
                Optional.For(children.GetValueOrDefault(Children)),
                Optional.For(summary.GetValueOrDefault(Summary)),
                Optional.For(remarks.GetValueOrDefault(Remarks)),
                Optional.For(tags.GetValueOrDefault(Tags)),
                Optional.For(nodeReference.GetValueOrDefault(NodeReference)),
                Optional.For(bounds.GetValueOrDefault(Bounds)),
                Optional.For(explicitBounds.GetValueOrDefault(ExplicitBounds)),
                Optional.For(autoConnect.GetValueOrDefault(AutoConnect)),
                Optional.For(typeAnnotation.GetValueOrDefault(TypeAnnotation)),
                Optional.For(name.GetValueOrDefault(Name)),
                Optional.For(category.GetValueOrDefault(Category)),
                Optional.For(aspects.GetValueOrDefault(Aspects)),
                Optional.For(structureOfTypeDefinition.GetValueOrDefault(StructureOfTypeDefinition)),
                Optional.For(showCategoryOfNodeDefinition.GetValueOrDefault(ShowCategoryOfNodeDefinition)),
                Optional.For(interfaces.GetValueOrDefault(Interfaces)),
                Optional.For(forwardAllNodesOfTypeDefinition.GetValueOrDefault(ForwardAllNodesOfTypeDefinition)),
                Optional.For(helpFocus.GetValueOrDefault(HelpFocus)),
                hasStateOut,
                isHidden);
        }

        /// <summary>
        /// Same filling as the overload above, for the parameter set that starts at nodeReference.
        /// </summary>
        public override ProcessDefinition ToProcessDefinition(
            Optional<ChoiceBasedNodeReference> nodeReference = default,
            Optional<Rectangle2> bounds = default,
            Optional<Rectangle2?> explicitBounds = default,
            Optional<bool> autoConnect = default,
            Optional<TypeReference> typeAnnotation = default,
            Optional<NameAndVersion?> name = default,
            Optional<Category> category = default,
            Optional<SymbolSmell> aspects = default,
            Optional<KnownTypeStructure> structureOfTypeDefinition = default,
            Optional<bool?> showCategoryOfNodeDefinition = default,
            Optional<ImmutableArray<TypeReference>> interfaces = default,
            Optional<bool?> forwardAllNodesOfTypeDefinition = default,
            Optional<HelpPriority?> helpFocus = default,
            Optional<bool> hasStateOut = default,
            Optional<bool> isHidden = default)
        {
            return base.ToProcessDefinition(
                Optional.For(nodeReference.GetValueOrDefault(NodeReference)),
                Optional.For(bounds.GetValueOrDefault(Bounds)),
                Optional.For(explicitBounds.GetValueOrDefault(ExplicitBounds)),
                Optional.For(autoConnect.GetValueOrDefault(AutoConnect)),
                Optional.For(typeAnnotation.GetValueOrDefault(TypeAnnotation)),
                Optional.For(name.GetValueOrDefault(Name)),
                Optional.For(category.GetValueOrDefault(Category)),
                Optional.For(aspects.GetValueOrDefault(Aspects)),
                Optional.For(structureOfTypeDefinition.GetValueOrDefault(StructureOfTypeDefinition)),
                Optional.For(showCategoryOfNodeDefinition.GetValueOrDefault(ShowCategoryOfNodeDefinition)),
                Optional.For(interfaces.GetValueOrDefault(Interfaces)),
                Optional.For(forwardAllNodesOfTypeDefinition.GetValueOrDefault(ForwardAllNodesOfTypeDefinition)),
                Optional.For(helpFocus.GetValueOrDefault(HelpFocus)),
                hasStateOut,
                isHidden);
        }

        /// <summary>
        /// Same filling again, for the parameter set that starts at summary.
        /// </summary>
        public override ProcessDefinition ToProcessDefinition(
            Optional<string> summary = default,
            Optional<string> remarks = default,
            Optional<ImmutableArray<string>> tags = default,
            Optional<ChoiceBasedNodeReference> nodeReference = default,
            Optional<Rectangle2> bounds = default,
            Optional<Rectangle2?> explicitBounds = default,
            Optional<bool> autoConnect = default,
            Optional<TypeReference> typeAnnotation = default,
            Optional<NameAndVersion?> name = default,
            Optional<Category> category = default,
            Optional<SymbolSmell> aspects = default,
            Optional<KnownTypeStructure> structureOfTypeDefinition = default,
            Optional<bool?> showCategoryOfNodeDefinition = default,
            Optional<ImmutableArray<TypeReference>> interfaces = default,
            Optional<bool?> forwardAllNodesOfTypeDefinition = default,
            Optional<HelpPriority?> helpFocus = default,
            Optional<bool> hasStateOut = default,
            Optional<bool> isHidden = default)
        {
            return base.ToProcessDefinition(
                Optional.For(summary.GetValueOrDefault(Summary)),
                Optional.For(remarks.GetValueOrDefault(Remarks)),
                Optional.For(tags.GetValueOrDefault(Tags)),
                Optional.For(nodeReference.GetValueOrDefault(NodeReference)),
                Optional.For(bounds.GetValueOrDefault(Bounds)),
                Optional.For(explicitBounds.GetValueOrDefault(ExplicitBounds)),
                Optional.For(autoConnect.GetValueOrDefault(AutoConnect)),
                Optional.For(typeAnnotation.GetValueOrDefault(TypeAnnotation)),
                Optional.For(name.GetValueOrDefault(Name)),
                Optional.For(category.GetValueOrDefault(Category)),
                Optional.For(aspects.GetValueOrDefault(Aspects)),
                Optional.For(structureOfTypeDefinition.GetValueOrDefault(StructureOfTypeDefinition)),
                Optional.For(showCategoryOfNodeDefinition.GetValueOrDefault(ShowCategoryOfNodeDefinition)),
                Optional.For(interfaces.GetValueOrDefault(Interfaces)),
                Optional.For(forwardAllNodesOfTypeDefinition.GetValueOrDefault(ForwardAllNodesOfTypeDefinition)),
                Optional.For(helpFocus.GetValueOrDefault(HelpFocus)),
                hasStateOut,
                isHidden);
        }

        /// <summary>
        /// Returns this unchanged when it is exactly a ProcessDefinition and each requested flag is
        /// unset or already equal. An instance of a subclass of ProcessDefinition is always
        /// rebuilt, because the exact-type check fails for it.
        /// </summary>
        public virtual ProcessDefinition ToProcessDefinition(Optional<bool> hasStateOut = default, Optional<bool> isHidden = default)
        {
            if (this is ProcessDefinition that && GetType().Equals(typeof(ProcessDefinition)))
            {
                // For a ProcessDefinition with HasStateOut true, asking for true or leaving the
                // flag unset returns the same instance, while asking for false builds a new one.
                if ((!hasStateOut.IsDefined || hasStateOut.Value == that.HasStateOut) &&
                    (!isHidden.IsDefined || isHidden.Value == that.IsHidden))
                {
                    return that;
                }
            }

            // Rebuilds with every field copied and passes the current Identity, so the result
            // keeps this element's identity. Unset flags stay unset in this call.
            return ProcessDefinition.CreateWithIdentity(
                Optional.For(SerializedId),
                Optional.For(MergeId),
                Optional.For(TouchCount),
                Optional.For(Attributes),
                Optional.For(Children),
                Optional.For(Summary),
                Optional.For(Remarks),
                Optional.For(Tags),
                Optional.For(NodeReference),
                Optional.For(Bounds),
                Optional.For(ExplicitBounds),
                Optional.For(AutoConnect),
                Optional.For(TypeAnnotation),
                Optional.For(Name),
                Optional.For(Category),
                Optional.For(Aspects),
                Optional.For(StructureOfTypeDefinition),
                Optional.For(ShowCategoryOfNodeDefinition),
                Optional.For(Interfaces),
                Optional.For(ForwardAllNodesOfTypeDefinition),
                Optional.For(HelpFocus),
                hasStateOut,
                isHidden,
                Optional.For(Identity));
        }

        /// <summary>
        /// Fills every unset argument from this node and forwards it to the base overload. The lock
        /// file resolver, package ids and package compiler pass through as given.
        /// </summary>
        public override Solution ToSolution(
            Optional<ImmutableArray<Element>> children = default,
            Optional<string> summary = default,
            Optional<string> remarks = default,
            Optional<ImmutableArray<string>> tags = default,
            Optional<ChoiceBasedNodeReference> nodeReference = default,
            Optional<Rectangle2> bounds = default,
            Optional<Rectangle2?> explicitBounds = default,
            Optional<bool> autoConnect = default,
            Optional<TypeReference> typeAnnotation = default,
            Optional<NameAndVersion?> name = default,
            Optional<Category> category = default,
            Optional<SymbolSmell> aspects = default,
            Optional<KnownTypeStructure> structureOfTypeDefinition = default,
            Optional<bool?> showCategoryOfNodeDefinition = default,
            Optional<ImmutableArray<TypeReference>> interfaces = default,
            Optional<bool?> forwardAllNodesOfTypeDefinition = default,
            Optional<HelpPriority?> helpFocus = default,
            Optional<VL.Lang.LockFileResolver> lockFileResolver = default,
            Optional<ImmutableHashSet<string>> packageIds = default,
            Optional<PackageCompiler> packageCompiler = default)
        {
            return base.ToSolution(
                Optional.For(children.GetValueOrDefault(Children)),
                Optional.For(summary.GetValueOrDefault(Summary)),
                Optional.For(remarks.GetValueOrDefault(Remarks)),
                Optional.For(tags.GetValueOrDefault(Tags)),
                Optional.For(nodeReference.GetValueOrDefault(NodeReference)),
                Optional.For(bounds.GetValueOrDefault(Bounds)),
                Optional.For(explicitBounds.GetValueOrDefault(ExplicitBounds)),
                Optional.For(autoConnect.GetValueOrDefault(AutoConnect)),
                Optional.For(typeAnnotation.GetValueOrDefault(TypeAnnotation)),
                Optional.For(name.GetValueOrDefault(Name)),
                Optional.For(category.GetValueOrDefault(Category)),
                Optional.For(aspects.GetValueOrDefault(Aspects)),
                Optional.For(structureOfTypeDefinition.GetValueOrDefault(StructureOfTypeDefinition)),
                Optional.For(showCategoryOfNodeDefinition.GetValueOrDefault(ShowCategoryOfNodeDefinition)),
                Optional.For(interfaces.GetValueOrDefault(Interfaces)),
                Optional.For(forwardAllNodesOfTypeDefinition.GetValueOrDefault(ForwardAllNodesOfTypeDefinition)),
                Optional.For(helpFocus.GetValueOrDefault(HelpFocus)),
                lockFileResolver,
                packageIds,
                packageCompiler);
        }

        /// <summary>
        /// Same filling as the overload above, for the parameter set that starts at summary.
        /// </summary>
        public override Solution ToSolution(
            Optional<string> summary = default,
            Optional<string> remarks = default,
            Optional<ImmutableArray<string>> tags = default,
            Optional<ChoiceBasedNodeReference> nodeReference = default,
            Optional<Rectangle2> bounds = default,
            Optional<Rectangle2?> explicitBounds = default,
            Optional<bool> autoConnect = default,
            Optional<TypeReference> typeAnnotation = default,
            Optional<NameAndVersion?> name = default,
            Optional<Category> category = default,
            Optional<SymbolSmell> aspects = default,
            Optional<KnownTypeStructure> structureOfTypeDefinition = default,
            Optional<bool?> showCategoryOfNodeDefinition = default,
            Optional<ImmutableArray<TypeReference>> interfaces = default,
            Optional<bool?> forwardAllNodesOfTypeDefinition = default,
            Optional<HelpPriority?> helpFocus = default,
            Optional<VL.Lang.LockFileResolver> lockFileResolver = default,
            Optional<ImmutableHashSet<string>> packageIds = default,
            Optional<PackageCompiler> packageCompiler = default)
        {
            return base.ToSolution(
                Optional.For(summary.GetValueOrDefault(Summary)),
                Optional.For(remarks.GetValueOrDefault(Remarks)),
                Optional.For(tags.GetValueOrDefault(Tags)),
                Optional.For(nodeReference.GetValueOrDefault(NodeReference)),
                Optional.For(bounds.GetValueOrDefault(Bounds)),
                Optional.For(explicitBounds.GetValueOrDefault(ExplicitBounds)),
                Optional.For(autoConnect.GetValueOrDefault(AutoConnect)),
                Optional.For(typeAnnotation.GetValueOrDefault(TypeAnnotation)),
                Optional.For(name.GetValueOrDefault(Name)),
                Optional.For(category.GetValueOrDefault(Category)),
                Optional.For(aspects.GetValueOrDefault(Aspects)),
                Optional.For(structureOfTypeDefinition.GetValueOrDefault(StructureOfTypeDefinition)),
                Optional.For(showCategoryOfNodeDefinition.GetValueOrDefault(ShowCategoryOfNodeDefinition)),
                Optional.For(interfaces.GetValueOrDefault(Interfaces)),
                Optional.For(forwardAllNodesOfTypeDefinition.GetValueOrDefault(ForwardAllNodesOfTypeDefinition)),
                Optional.For(helpFocus.GetValueOrDefault(HelpFocus)),
                lockFileResolver,
                packageIds,
                packageCompiler);
        }

        /// <summary>
        /// Same filling again, for the parameter set that starts at nodeReference.
        /// </summary>
        public override Solution ToSolution(
            Optional<ChoiceBasedNodeReference> nodeReference = default,
            Optional<Rectangle2> bounds = default,
            Optional<Rectangle2?> explicitBounds = default,
            Optional<bool> autoConnect = default,
            Optional<TypeReference> typeAnnotation = default,
            Optional<NameAndVersion?> name = default,
            Optional<Category> category = default,
            Optional<SymbolSmell> aspects = default,
            Optional<KnownTypeStructure> structureOfTypeDefinition = default,
            Optional<bool?> showCategoryOfNodeDefinition = default,
            Optional<ImmutableArray<TypeReference>> interfaces = default,
            Optional<bool?> forwardAllNodesOfTypeDefinition = default,
            Optional<HelpPriority?> helpFocus = default,
            Optional<VL.Lang.LockFileResolver> lockFileResolver = default,
            Optional<ImmutableHashSet<string>> packageIds = default,
            Optional<PackageCompiler> packageCompiler = default)
        {
            return base.ToSolution(
                Optional.For(nodeReference.GetValueOrDefault(NodeReference)),
                Optional.For(bounds.GetValueOrDefault(Bounds)),
                Optional.For(explicitBounds.GetValueOrDefault(ExplicitBounds)),
                Optional.For(autoConnect.GetValueOrDefault(AutoConnect)),
                Optional.For(typeAnnotation.GetValueOrDefault(TypeAnnotation)),
                Optional.For(name.GetValueOrDefault(Name)),
                Optional.For(category.GetValueOrDefault(Category)),
                Optional.For(aspects.GetValueOrDefault(Aspects)),
                Optional.For(structureOfTypeDefinition.GetValueOrDefault(StructureOfTypeDefinition)),
                Optional.For(showCategoryOfNodeDefinition.GetValueOrDefault(ShowCategoryOfNodeDefinition)),
                Optional.For(interfaces.GetValueOrDefault(Interfaces)),
                Optional.For(forwardAllNodesOfTypeDefinition.GetValueOrDefault(ForwardAllNodesOfTypeDefinition)),
                Optional.For(helpFocus.GetValueOrDefault(HelpFocus)),
                lockFileResolver,
                packageIds,
                packageCompiler);
        }

        /// <summary>
        /// The reuse test compares by reference, not value. A package id set with the same entries
        /// but a different instance still yields a new Solution.
        /// </summary>
        public virtual Solution ToSolution(Optional<VL.Lang.LockFileResolver> lockFileResolver = default, Optional<ImmutableHashSet<string>> packageIds = default, Optional<PackageCompiler> packageCompiler = default)
        {
            if (this is Solution that && GetType().Equals(typeof(Solution)))
            {
                if ((!lockFileResolver.IsDefined || ReferenceEquals(lockFileResolver.Value, that.LockFileResolver)) &&
                    (!packageIds.IsDefined || ReferenceEquals(packageIds.Value, that.PackageIds)) &&
                    (!packageCompiler.IsDefined || ReferenceEquals(packageCompiler.Value, that.PackageCompiler)))
                {
                    return that;
                }
            }

            // Copies every field and the Identity. The resolver, package ids and compiler are
            // passed as given, so unset ones stay unset in this call.
            return Solution.CreateWithIdentity(
                Optional.For(SerializedId),
                Optional.For(MergeId),
                Optional.For(TouchCount),
                Optional.For(Attributes),
                Optional.For(Children),
                Optional.For(Summary),
                Optional.For(Remarks),
                Optional.For(Tags),
                Optional.For(NodeReference),
                Optional.For(Bounds),
                Optional.For(ExplicitBounds),
                Optional.For(AutoConnect),
                Optional.For(TypeAnnotation),
                Optional.For(Name),
                Optional.For(Category),
                Optional.For(Aspects),
                Optional.For(StructureOfTypeDefinition),
                Optional.For(ShowCategoryOfNodeDefinition),
                Optional.For(Interfaces),
                Optional.For(ForwardAllNodesOfTypeDefinition),
                Optional.For(HelpFocus),
                lockFileResolver,
                packageIds,
                packageCompiler,
                Optional.For(Identity));
        }

        /// <summary>
        /// Routes through the virtual WithCore, which a subclass can override, instead of calling
        /// WithFactory directly.
        /// </summary>
        public Node With(
            Optional<string> serializedId = default,
            Optional<uint> mergeId = default,
            Optional<uint> touchCount = default,
            Optional<ImmutableArray<AttributeData>> attributes = default,
            Optional<ImmutableArray<Element>> children = default,
            Optional<string> summary = default,
            Optional<string> remarks = default,
            Optional<ImmutableArray<string>> tags = default,
            Optional<ChoiceBasedNodeReference> nodeReference = default,
            Optional<Rectangle2> bounds = default,
            Optional<Rectangle2?> explicitBounds = default,
            Optional<bool> autoConnect = default,
            Optional<TypeReference> typeAnnotation = default,
            Optional<NameAndVersion?> name = default,
            Optional<Category> category = default,
            Optional<SymbolSmell> aspects = default,
            Optional<KnownTypeStructure> structureOfTypeDefinition = default,
            Optional<bool?> showCategoryOfNodeDefinition = default,
            Optional<ImmutableArray<TypeReference>> interfaces = default,
            Optional<bool?> forwardAllNodesOfTypeDefinition = default,
            Optional<HelpPriority?> helpFocus = default)
        {
            return WithCore(serializedId, mergeId, touchCount, attributes, children, summary, remarks, tags, nodeReference, bounds, explicitBounds, autoConnect, typeAnnotation, name, category, aspects, structureOfTypeDefinition, showCategoryOfNodeDefinition, interfaces, forwardAllNodesOfTypeDefinition, helpFocus);
        }

        /// <summary>
        /// Returns this when the value already matches, so setting an unchanged value allocates
        /// nothing. With alone would build a new node, because WithFactory treats any defined
        /// aspects value as a change.
        /// </summary>
        public Node WithAspects(SymbolSmell value)
        {
            if (value == aspects)
                return this;
            return With(aspects: Optional.For(value));
        }

        public new Node WithAttributes(ImmutableArray<AttributeData> value) => (Node)base.WithAttributes(value);
        public new Node WithAttributes(params AttributeData[] values) => (Node)base.WithAttributes(values);
        public new Node WithAttributes(IEnumerable<AttributeData> values) => (Node)base.WithAttributes(values);

        public Node WithAutoConnect(bool value)
        {
            if (value == autoConnect)
                return this;
            return With(autoConnect: Optional.For(value));
        }

        public Node WithBounds(Rectangle2 value)
        {
            if (value == bounds)
                return this;
            return With(bounds: Optional.For(value));
        }

        /// <summary>
        /// Compares by reference, matching WithFactory and DiffProperties, so an equal but distinct
        /// Category object still gives a new node.
        /// </summary>
        public Node WithCategory(Category value)
        {
            if (ReferenceEquals(value, category))
                return this;
            return With(category: Optional.For(value));
        }

        public new Node WithChildren(params Element[] values) => (Node)base.WithChildren(values);
        public new Node WithChildren(ImmutableArray<Element> value) => (Node)base.WithChildren(value);
        public new Node WithChildren(IEnumerable<Element> values) => (Node)base.WithChildren(values);

        /// <summary>
        /// The pre-check matters because WithFactory treats any defined explicitBounds as a change.
        /// Without it, passing the current value, null included, would still rebuild the node.
        /// </summary>
        public Node WithExplicitBounds(Rectangle2? value)
        {
            if (value == explicitBounds)
                return this;
            return With(explicitBounds: Optional.For(value));
        }

        /// <summary>
        /// Same short-circuit as WithAspects, because WithFactory does not compare this field
        /// itself.
        /// </summary>
        public Node WithForwardAllNodesOfTypeDefinition(bool? value)
        {
            if (value == forwardAllNodesOfTypeDefinition)
                return this;
            return With(forwardAllNodesOfTypeDefinition: Optional.For(value));
        }

        /// <summary>
        /// WithFactory does not compare help focus either, so this equality check is what keeps an
        /// unchanged value from creating a copy.
        /// </summary>
        public Node WithHelpFocus(HelpPriority? value)
        {
            if (value == helpFocus)
                return this;
            return With(helpFocus: Optional.For(value));
        }

        /// <summary>
        /// The result depends on ResetContents: the node changes only when it hands back a
        /// different array instance.
        /// </summary>
        public Node WithInterfaces(IEnumerable<TypeReference> values) => With(interfaces: interfaces.ResetContents(values));

        /// <summary>
        /// ImmutableArray equality compares the underlying array reference. An array with the same
        /// items that was built separately still yields a new node.
        /// </summary>
        public Node WithInterfaces(ImmutableArray<TypeReference> value)
        {
            if (value == interfaces)
                return this;
            return With(interfaces: Optional.For(value));
        }

        public Node WithInterfaces(params TypeReference[] values) => With(interfaces: interfaces.ResetContents(values));

        public new Node WithMergeId(uint value) => (Node)base.WithMergeId(value);

        /// <summary>
        /// The pre-check is needed because WithFactory rebuilds on any defined name. For example,
        /// setting the current name again returns this instead of a copy.
        /// </summary>
        public Node WithName(NameAndVersion? value)
        {
            if (value == name)
                return this;
            return With(name: Optional.For(value));
        }

        /// <summary>
        /// Compared by reference, so replacing the reference with an equal but distinct instance
        /// produces a new node.
        /// </summary>
        public Node WithNodeReference(ChoiceBasedNodeReference value)
        {
            if (ReferenceEquals(value, nodeReference))
                return this;
            return With(nodeReference: Optional.For(value));
        }

        public new Node WithRemarks(string value) => (Node)base.WithRemarks(value);
        public new Node WithSerializedId(string value) => (Node)base.WithSerializedId(value);

        /// <summary>
        /// WithFactory rebuilds on any defined value for this flag, so the comparison here is the
        /// only no-op guard.
        /// </summary>
        public Node WithShowCategoryOfNodeDefinition(bool? value)
        {
            if (value == showCategoryOfNodeDefinition)
                return this;
            return With(showCategoryOfNodeDefinition: Optional.For(value));
        }

        /// <summary>
        /// Same guard for the structure, which WithFactory also treats as changed whenever defined.
        /// </summary>
        public Node WithStructureOfTypeDefinition(KnownTypeStructure value)
        {
            if (value == structureOfTypeDefinition)
                return this;
            return With(structureOfTypeDefinition: Optional.For(value));
        }

        public new Node WithSummary(string value) => (Node)base.WithSummary(value);
        public new Node WithTags(params string[] values) => (Node)base.WithTags(values);
        public new Node WithTags(ImmutableArray<string> value) => (Node)base.WithTags(value);
        public new Node WithTags(IEnumerable<string> values) => (Node)base.WithTags(values);
        public new Node WithTouchCount(uint value) => (Node)base.WithTouchCount(value);

        public Node WithTypeAnnotation(TypeReference value)
        {
            if (value == typeAnnotation)
                return this;
            return With(typeAnnotation: Optional.For(value));
        }

        /// <summary>
        /// Adds node-level flags to what the base reports, and comparing with itself or with a
        /// non-Node adds nothing. ApplyInternal later reads these flags to decide which properties
        /// to copy.
        /// </summary>
        protected override ElementChangedProperties DiffProperties(Element other)
        {
            var propertiesChanged = base.DiffProperties(other);
            if (other is Node otherNode && !ReferenceEquals(other, this))
            {
                // NodeReference and Category are compared by reference, matching the setters, so
                // an equal but distinct instance still counts as a change.
                if (!ReferenceEquals(NodeReference, otherNode.NodeReference))
                    propertiesChanged |= ElementChangedProperties.NodeReference;
                if (Bounds != otherNode.Bounds)
                    propertiesChanged |= ElementChangedProperties.Bounds;
                if (ExplicitBounds != otherNode.ExplicitBounds)
                    propertiesChanged |= ElementChangedProperties.ExplicitBounds;
                if (AutoConnect != otherNode.AutoConnect)
                    propertiesChanged |= ElementChangedProperties.AutoConnect;
                if (TypeAnnotation != otherNode.TypeAnnotation)
                    propertiesChanged |= ElementChangedProperties.TypeAnnotation;
                if (Name != otherNode.Name)
                    propertiesChanged |= ElementChangedProperties.Name;
                if (!ReferenceEquals(Category, otherNode.Category))
                    propertiesChanged |= ElementChangedProperties.Category;
                if (Aspects != otherNode.Aspects)
                    propertiesChanged |= ElementChangedProperties.Aspects;
                if (StructureOfTypeDefinition != otherNode.StructureOfTypeDefinition)
                    propertiesChanged |= ElementChangedProperties.StructureOfTypeDefinition;
                if (ShowCategoryOfNodeDefinition != otherNode.ShowCategoryOfNodeDefinition)
                    propertiesChanged |= ElementChangedProperties.ShowCategoryOfNodeDefinition;
                // Interfaces compare by array reference. Two nodes whose interface arrays hold the
                // same items but were built separately are flagged as different.
                if (Interfaces != otherNode.Interfaces)
                    propertiesChanged |= ElementChangedProperties.Interfaces;
                if (ForwardAllNodesOfTypeDefinition != otherNode.ForwardAllNodesOfTypeDefinition)
                    propertiesChanged |= ElementChangedProperties.ForwardAllNodesOfTypeDefinition;
                if (HelpFocus != otherNode.HelpFocus)
                    propertiesChanged |= ElementChangedProperties.HelpFocus;
            }
            return propertiesChanged;
        }

        /// <summary>
        /// Sends base-level edits into WithFactory, so the copy stays a Node and keeps all
        /// node-specific fields. Fields whose arguments are unset keep their current values.
        /// </summary>
        protected override Element WithCore(Optional<string> serializedId = default, Optional<uint> mergeId = default, Optional<uint> touchCount = default, Optional<ImmutableArray<AttributeData>> attributes = default)
        {
            return WithFactory(serializedId: serializedId, mergeId: mergeId, touchCount: touchCount, attributes: attributes);
        }

        /// <summary>
        /// Same routing for the compound level, which adds children. A change there also drops the
        /// carried lookup table in WithFactory.
        /// </summary>
        protected override Compound WithCore(Optional<string> serializedId = default, Optional<uint> mergeId = default, Optional<uint> touchCount = default, Optional<ImmutableArray<AttributeData>> attributes = default, Optional<ImmutableArray<Element>> children = default)
        {
            return WithFactory(serializedId: serializedId, mergeId: mergeId, touchCount: touchCount, attributes: attributes, children: children);
        }

        /// <summary>
        /// Same routing for the node-or-patch level, which adds summary, remarks and tags.
        /// </summary>
        protected override NodeOrPatch WithCore(Optional<string> serializedId = default, Optional<uint> mergeId = default, Optional<uint> touchCount = default, Optional<ImmutableArray<AttributeData>> attributes = default, Optional<ImmutableArray<Element>> children = default, Optional<string> summary = default, Optional<string> remarks = default, Optional<ImmutableArray<string>> tags = default)
        {
            return WithFactory(serializedId: serializedId, mergeId: mergeId, touchCount: touchCount, attributes: attributes, children: children, summary: summary, remarks: remarks, tags: tags);
        }

        /// <summary>
        /// This is the default target of With. It passes the current Identity, which WithFactory
        /// treats as unchanged because the value equals Identity, so edits keep the element's
        /// identity.
        /// </summary>
        protected virtual Node WithCore(
            Optional<string> serializedId = default,
            Optional<uint> mergeId = default,
            Optional<uint> touchCount = default,
            Optional<ImmutableArray<AttributeData>> attributes = default,
            Optional<ImmutableArray<Element>> children = default,
            Optional<string> summary = default,
            Optional<string> remarks = default,
            Optional<ImmutableArray<string>> tags = default,
            Optional<ChoiceBasedNodeReference> nodeReference = default,
            Optional<Rectangle2> bounds = default,
            Optional<Rectangle2?> explicitBounds = default,
            Optional<bool> autoConnect = default,
            Optional<TypeReference> typeAnnotation = default,
            Optional<NameAndVersion?> name = default,
            Optional<Category> category = default,
            Optional<SymbolSmell> aspects = default,
            Optional<KnownTypeStructure> structureOfTypeDefinition = default,
            Optional<bool?> showCategoryOfNodeDefinition = default,
            Optional<ImmutableArray<TypeReference>> interfaces = default,
            Optional<bool?> forwardAllNodesOfTypeDefinition = default,
            Optional<HelpPriority?> helpFocus = default)
        {
            return WithFactory(serializedId, mergeId, touchCount, attributes, children, summary, remarks, tags, nodeReference, bounds, explicitBounds, autoConnect, typeAnnotation, name, category, aspects, structureOfTypeDefinition, showCategoryOfNodeDefinition, interfaces, forwardAllNodesOfTypeDefinition, helpFocus, Optional.For(Identity));
        }

        /// <summary>
        /// Sets the array fields to Empty, because a default ImmutableArray is uninitialised and
        /// most operations on it throw. The reference starts as DummyRef. All other fields keep
        /// their struct defaults: null strings, null names and categories, false flags and zero
        /// ids.
        /// </summary>
        private static void CreateDefaultTemplate(ref Template template)
        {
            template.Attributes = ImmutableArray<AttributeData>.Empty;
            template.Children = ImmutableArray<Element>.Empty;
            template.Interfaces = ImmutableArray<TypeReference>.Empty;
            template.NodeReference = ChoiceBasedNodeReference.DummyRef;
            template.Tags = ImmutableArray<string>.Empty;
            template.Attributes = ImmutableArray<AttributeData>.Empty;
        }

        /// <summary>
        /// Builds the shared default with identity 0, skipValidation set so that Validate does not
        /// run for it, and no lookup table.
        /// </summary>
        private static Node GetDefaultTemplate()
        {
            var template = new Template();
            CreateDefaultTemplate(ref template);
            return new Node(
                0u,
                template.SerializedId,
                template.MergeId,
                template.TouchCount,
                template.Attributes,
                template.Children,
                template.Summary,
                template.Remarks,
                template.Tags,
                template.NodeReference,
                template.Bounds,
                template.ExplicitBounds,
                template.AutoConnect,
                template.TypeAnnotation,
                template.Name,
                template.Category,
                template.Aspects,
                template.StructureOfTypeDefinition,
                template.ShowCategoryOfNodeDefinition,
                template.Interfaces,
                template.ForwardAllNodesOfTypeDefinition,
                template.HelpFocus,
                true,
                Optional.For<ImmutableDictionary<uint, KeyValuePair<Element, uint>>>(null));
        }

        /// <summary>
        /// Runs at the end of each validating constructor: it first disables the lookup table and
        /// then ensures a serialized id.
        /// </summary>
        private void Validate()
        {
            DisableLookupTable();
            EnsureSerializedId();
        }

        /// <summary>
        /// Returns this when every defined argument equals the current value. Otherwise it
        /// constructs a copy in which the defined arguments replace the fields and undefined ones
        /// keep the current values. For example, WithBounds with a new rectangle defines only
        /// bounds, which differs, so a new Node with the same identity and children is built.
        /// </summary>
        private Node WithFactory(
            Optional<string> serializedId = default,
            Optional<uint> mergeId = default,
            Optional<uint> touchCount = default,
            Optional<ImmutableArray<AttributeData>> attributes = default,
            Optional<ImmutableArray<Element>> children = default,
            Optional<string> summary = default,
            Optional<string> remarks = default,
            Optional<ImmutableArray<string>> tags = default,
            Optional<ChoiceBasedNodeReference> nodeReference = default,
            Optional<Rectangle2> bounds = default,
            Optional<Rectangle2?> explicitBounds = default,
            Optional<bool> autoConnect = default,
            Optional<TypeReference> typeAnnotation = default,
            Optional<NameAndVersion?> name = default,
            Optional<Category> category = default,
            Optional<SymbolSmell> aspects = default,
            Optional<KnownTypeStructure> structureOfTypeDefinition = default,
            Optional<bool?> showCategoryOfNodeDefinition = default,
            Optional<ImmutableArray<TypeReference>> interfaces = default,
            Optional<bool?> forwardAllNodesOfTypeDefinition = default,
            Optional<HelpPriority?> helpFocus = default,
            Optional<uint> identity = default)
        {
            // Explicit bounds, name, aspects, structure, category visibility, forwarding and help
            // focus count as changed whenever they are defined, with no value comparison. Their
            // WithX methods compare first to avoid needless copies.
            if ((identity.IsDefined && identity.Value != Identity) ||
                (serializedId.IsDefined && serializedId.Value != SerializedId) ||
                (mergeId.IsDefined && mergeId.Value != MergeId) ||
                (touchCount.IsDefined && touchCount.Value != TouchCount) ||
                (attributes.IsDefined && attributes.Value != Attributes) ||
                (children.IsDefined && children.Value != Children) ||
                (summary.IsDefined && summary.Value != Summary) ||
                (remarks.IsDefined && remarks.Value != Remarks) ||
                (tags.IsDefined && tags.Value != Tags) ||
                (nodeReference.IsDefined && !ReferenceEquals(nodeReference.Value, NodeReference)) ||
                (bounds.IsDefined && bounds.Value != Bounds) ||
                explicitBounds.IsDefined ||
                (autoConnect.IsDefined && autoConnect.Value != AutoConnect) ||
                (typeAnnotation.IsDefined && typeAnnotation.Value != TypeAnnotation) ||
                name.IsDefined ||
                (category.IsDefined && !ReferenceEquals(category.Value, Category)) ||
                aspects.IsDefined ||
                structureOfTypeDefinition.IsDefined ||
                showCategoryOfNodeDefinition.IsDefined ||
                (interfaces.IsDefined && interfaces.Value != Interfaces) ||
                forwardAllNodesOfTypeDefinition.IsDefined ||
                helpFocus.IsDefined)
            {
                // Validation always runs on the copy. The lookup table is carried over unless the
                // children actually changed, in which case an undefined table is passed so that
                // one built for the old children is not reused.
                return new Node(
                    identity.GetValueOrDefault(Identity),
                    serializedId.GetValueOrDefault(SerializedId),
                    mergeId.GetValueOrDefault(MergeId),
                    touchCount.GetValueOrDefault(TouchCount),
                    attributes.GetValueOrDefault(Attributes),
                    children.GetValueOrDefault(Children),
                    summary.GetValueOrDefault(Summary),
                    remarks.GetValueOrDefault(Remarks),
                    tags.GetValueOrDefault(Tags),
                    nodeReference.GetValueOrDefault(NodeReference),
                    bounds.GetValueOrDefault(Bounds),
                    explicitBounds.GetValueOrDefault(ExplicitBounds),
                    autoConnect.GetValueOrDefault(AutoConnect),
                    typeAnnotation.GetValueOrDefault(TypeAnnotation),
                    name.GetValueOrDefault(Name),
                    category.GetValueOrDefault(Category),
                    aspects.GetValueOrDefault(Aspects),
                    structureOfTypeDefinition.GetValueOrDefault(StructureOfTypeDefinition),
                    showCategoryOfNodeDefinition.GetValueOrDefault(ShowCategoryOfNodeDefinition),
                    interfaces.GetValueOrDefault(Interfaces),
                    forwardAllNodesOfTypeDefinition.GetValueOrDefault(ForwardAllNodesOfTypeDefinition),
                    helpFocus.GetValueOrDefault(HelpFocus),
                    false,
                    children.IsDefined && children.Value != Children ? default : Optional.For(lookupTable));
            }
            // Nothing differs, so the caller gets the same instance back, and reference equality
            // then shows that no change happened.
            return this;
        }

        /// <summary>
        /// Source of every default for the static Create factories, built once when the type
        /// initialises and hidden from the debugger view.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly Node DefaultInstance = GetDefaultTemplate();

        /// <summary>
        /// Holds the field values for the default node. CreateDefaultTemplate fills it, and
        /// GetDefaultTemplate then passes each field to the constructor.
        /// </summary>
        private struct Template
        {
            internal SymbolSmell Aspects;
            internal ImmutableArray<AttributeData> Attributes;
            internal bool AutoConnect;
            internal Rectangle2 Bounds;
            internal Category Category;
            internal ImmutableArray<Element> Children;
            internal Rectangle2? ExplicitBounds;
            internal bool? ForwardAllNodesOfTypeDefinition;
            internal HelpPriority? HelpFocus;
            internal ImmutableArray<TypeReference> Interfaces;
            internal uint MergeId;
            internal NameAndVersion? Name;
            internal ChoiceBasedNodeReference NodeReference;
            internal string Remarks;
            internal string SerializedId;
            internal bool? ShowCategoryOfNodeDefinition;
            internal KnownTypeStructure StructureOfTypeDefinition;
            internal string Summary;
            internal ImmutableArray<string> Tags;
            internal uint TouchCount;
            internal TypeReference TypeAnnotation;
        }

        #endregion
    }
}
