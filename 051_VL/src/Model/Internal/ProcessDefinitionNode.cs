/*
 * Every change to a process definition produces a new ProcessDefinition rather than altering the
 * current one. The public With, Add, Remove, Create and CreateWithIdentity calls all end in the
 * private WithFactory. It compares each supplied Optional with the current value and returns this
 * instance when nothing counts as a change. Otherwise it builds a copy that keeps the identity
 * unless one is supplied. The shared DefaultInstance, built once with identity 0 and without
 * validation, is the starting point for both factories. DiffProperties adds flags for the two
 * process-specific booleans to the base comparison.
 */
namespace VL.Model.Internal
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using VL.Lang.Symbols;
    using VL.Model.Serialization;

    partial class ProcessDefinition
    {
        /// <summary>
        /// Each call draws a new identity from NewIdentity, so deserializing the same data twice
        /// yields two elements with distinct identities. Because skipValidation is false, Validate
        /// runs on the result.
        /// </summary>
        [Obsolete("This constructor for use with deserializers only. Use the static Create factory method instead.")]
        public ProcessDefinition(string SerializedId, uint MergeId, uint TouchCount, ImmutableArray<AttributeData> Attributes, ImmutableArray<Element> Children, string Summary, string Remarks, ImmutableArray<string> Tags, ChoiceBasedNodeReference NodeReference, Rectangle2 Bounds, Rectangle2? ExplicitBounds, bool AutoConnect, TypeReference TypeAnnotation, NameAndVersion? Name, Category Category, VL.Core.SymbolSmell Aspects, KnownTypeStructure StructureOfTypeDefinition, bool? ShowCategoryOfNodeDefinition, ImmutableArray<TypeReference> Interfaces, bool? ForwardAllNodesOfTypeDefinition, HelpPriority? HelpFocus, bool HasStateOut, bool IsHidden)
            : this(
                identity: NewIdentity(),
                serializedId: SerializedId,
                mergeId: MergeId,
                touchCount: TouchCount,
                attributes: Attributes,
                children: Children,
                summary: Summary,
                remarks: Remarks,
                tags: Tags,
                nodeReference: NodeReference,
                bounds: Bounds,
                explicitBounds: ExplicitBounds,
				autoConnect: AutoConnect,
                typeAnnotation: TypeAnnotation,
                name: Name,
                category: Category,
                aspects: Aspects,
                structureOfTypeDefinition: StructureOfTypeDefinition,
                showCategoryOfNodeDefinition: ShowCategoryOfNodeDefinition,
                interfaces: Interfaces,
                forwardAllNodesOfTypeDefinition: ForwardAllNodesOfTypeDefinition,
                helpFocus: HelpFocus, hasStateOut: HasStateOut, isHidden: IsHidden,
                skipValidation: false,
                lookupTable: null)
        {
        }
        
        /// <summary>
        /// The constructor every path in this class ends in. The base constructor takes the shared
        /// node properties, and this body stores only the two process flags. Within this class only
        /// GetDefaultTemplate passes skipValidation true, so the shared default instance is the one
        /// object here that is never validated.
        /// </summary>
        protected ProcessDefinition(uint identity, string serializedId, uint mergeId, uint touchCount, ImmutableArray<AttributeData> attributes, ImmutableArray<Element> children, string summary, string remarks, ImmutableArray<string> tags, ChoiceBasedNodeReference nodeReference, Rectangle2 bounds, Rectangle2? explicitBounds, bool autoConnect, TypeReference typeAnnotation, NameAndVersion? name, Category category, VL.Core.SymbolSmell aspects, KnownTypeStructure structureOfTypeDefinition, bool? showCategoryOfNodeDefinition, ImmutableArray<TypeReference> interfaces, bool? forwardAllNodesOfTypeDefinition, HelpPriority? helpFocus, bool hasStateOut, bool isHidden, bool skipValidation, ImmutableObjectGraph.Optional<ImmutableDictionary<uint, KeyValuePair<Element, uint>>> lookupTable)
            : base(identity, serializedId, mergeId, touchCount, attributes, children, summary, remarks, tags, nodeReference, bounds, explicitBounds, autoConnect, typeAnnotation, name, category, aspects, structureOfTypeDefinition, showCategoryOfNodeDefinition, interfaces, forwardAllNodesOfTypeDefinition, helpFocus, skipValidation, lookupTable) 
        {
            this.hasStateOut = hasStateOut;
            this.isHidden = isHidden;
            // Validation happens after both flags are assigned, so Validate sees a fully built
            // instance.
            if (!skipValidation)
            {
                this.Validate();
            }
        }
        
        /// <summary>
        /// Read-only. A different value can only be had as a new instance, through WithHasStateOut
        /// or With.
        /// </summary>
        public bool HasStateOut
        {
            get { return this.hasStateOut; }
        }
        
        /// <summary>
        /// Read-only like HasStateOut. IsPublic in the other part of this class is its negation, so
        /// changing this flag through WithIsHidden also flips IsPublic on the copy.
        /// </summary>
        public bool IsHidden
        {
            get { return this.isHidden; }
        }

        #region Factories
        /// <summary>
        /// Creates a new instance of <see cref="ProcessDefinition" /> with all properties initialized.
        /// </summary>
        public static ProcessDefinition Create(ImmutableObjectGraph.Optional<string> serializedId = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<uint> mergeId = default(ImmutableObjectGraph.Optional<uint>), ImmutableObjectGraph.Optional<uint> touchCount = default(ImmutableObjectGraph.Optional<uint>), ImmutableObjectGraph.Optional<ImmutableArray<AttributeData>> attributes = default(ImmutableObjectGraph.Optional<ImmutableArray<AttributeData>>), ImmutableObjectGraph.Optional<ImmutableArray<Element>> children = default(ImmutableObjectGraph.Optional<ImmutableArray<Element>>), ImmutableObjectGraph.Optional<string> summary = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<string> remarks = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<ImmutableArray<string>> tags = default(ImmutableObjectGraph.Optional<ImmutableArray<string>>), ImmutableObjectGraph.Optional<ChoiceBasedNodeReference> nodeReference = default(ImmutableObjectGraph.Optional<ChoiceBasedNodeReference>), ImmutableObjectGraph.Optional<Rectangle2> bounds = default(ImmutableObjectGraph.Optional<Rectangle2>), ImmutableObjectGraph.Optional<Rectangle2?> explicitBounds = default(ImmutableObjectGraph.Optional<Rectangle2?>), ImmutableObjectGraph.Optional<bool> autoConnect = default(ImmutableObjectGraph.Optional<bool>), ImmutableObjectGraph.Optional<TypeReference> typeAnnotation = default(ImmutableObjectGraph.Optional<TypeReference>), ImmutableObjectGraph.Optional<NameAndVersion?> name = default(ImmutableObjectGraph.Optional<NameAndVersion?>), ImmutableObjectGraph.Optional<Category> category = default(ImmutableObjectGraph.Optional<Category>), ImmutableObjectGraph.Optional<VL.Core.SymbolSmell> aspects = default(ImmutableObjectGraph.Optional<VL.Core.SymbolSmell>), ImmutableObjectGraph.Optional<KnownTypeStructure> structureOfTypeDefinition = default(ImmutableObjectGraph.Optional<KnownTypeStructure>), ImmutableObjectGraph.Optional<bool?> showCategoryOfNodeDefinition = default(ImmutableObjectGraph.Optional<bool?>), ImmutableObjectGraph.Optional<ImmutableArray<TypeReference>> interfaces = default(ImmutableObjectGraph.Optional<ImmutableArray<TypeReference>>), ImmutableObjectGraph.Optional<bool?> forwardAllNodesOfTypeDefinition = default(ImmutableObjectGraph.Optional<bool?>), ImmutableObjectGraph.Optional<HelpPriority?> helpFocus = default(ImmutableObjectGraph.Optional<HelpPriority?>), ImmutableObjectGraph.Optional<bool> hasStateOut = default(ImmutableObjectGraph.Optional<bool>), ImmutableObjectGraph.Optional<bool> isHidden = default(ImmutableObjectGraph.Optional<bool>))
        {
            // Each Optional left undefined is replaced with the DefaultInstance value before the
            // call, so WithFactory receives every argument as defined. A defined explicitBounds
            // alone satisfies WithFactory's change test, so the result is always a new instance
            // carrying the freshly drawn identity, never DefaultInstance itself. Example:
            // Create(isHidden: true) yields empty attribute, children, tag and interface arrays,
            // ProcessDefinitionRef as node reference, HasStateOut false and IsHidden true.
            var identity = NewIdentity();
            return DefaultInstance.WithFactory(serializedId: serializedId.GetValueOrDefault(DefaultInstance.SerializedId), mergeId: mergeId.GetValueOrDefault(DefaultInstance.MergeId), touchCount: touchCount.GetValueOrDefault(DefaultInstance.TouchCount), attributes: attributes.GetValueOrDefault(DefaultInstance.Attributes), children: children.GetValueOrDefault(DefaultInstance.Children), summary: summary.GetValueOrDefault(DefaultInstance.Summary), remarks: remarks.GetValueOrDefault(DefaultInstance.Remarks), tags: tags.GetValueOrDefault(DefaultInstance.Tags), nodeReference: nodeReference.GetValueOrDefault(DefaultInstance.NodeReference), bounds: bounds.GetValueOrDefault(DefaultInstance.Bounds), explicitBounds: explicitBounds.GetValueOrDefault(DefaultInstance.ExplicitBounds), autoConnect: autoConnect.GetValueOrDefault(DefaultInstance.AutoConnect), typeAnnotation: typeAnnotation.GetValueOrDefault(DefaultInstance.TypeAnnotation), name: name.GetValueOrDefault(DefaultInstance.Name), category: category.GetValueOrDefault(DefaultInstance.Category), aspects: aspects.GetValueOrDefault(DefaultInstance.Aspects), structureOfTypeDefinition: structureOfTypeDefinition.GetValueOrDefault(DefaultInstance.StructureOfTypeDefinition), showCategoryOfNodeDefinition: showCategoryOfNodeDefinition.GetValueOrDefault(DefaultInstance.ShowCategoryOfNodeDefinition), interfaces: interfaces.GetValueOrDefault(DefaultInstance.Interfaces), forwardAllNodesOfTypeDefinition: forwardAllNodesOfTypeDefinition.GetValueOrDefault(DefaultInstance.ForwardAllNodesOfTypeDefinition), helpFocus: helpFocus.GetValueOrDefault(DefaultInstance.HelpFocus), hasStateOut: hasStateOut.GetValueOrDefault(DefaultInstance.HasStateOut), isHidden: isHidden.GetValueOrDefault(DefaultInstance.IsHidden), identity: identity);
        }
        #endregion

        #region AddRemove
        /// <summary>
        /// The Add and Remove overloads below only narrow the base return type to
        /// ProcessDefinition. The explicit cast throws InvalidCastException if a base call ever
        /// returns another element type. The WithCore overrides in this class all return a
        /// ProcessDefinition built by WithFactory.
        /// </summary>
        public ProcessDefinition AddAttributes(params AttributeData[] values)
        {
            return (ProcessDefinition)base.AddAttributes(values);
        }
        
        /// <summary>
        /// A single array argument binds to the params overload above, because an identity
        /// conversion beats the conversion to IEnumerable. Lazy sequences come here.
        /// </summary>
        public ProcessDefinition AddAttributes(IEnumerable<AttributeData> values)
        {
            return (ProcessDefinition)base.AddAttributes(values);
        }
        
        /// <summary>
        /// Single-value form of the attribute addition, narrowed in the same way.
        /// </summary>
        public ProcessDefinition AddAttribute(AttributeData value)
        {
            return (ProcessDefinition)base.AddAttribute(value);
        }
        
        /// <summary>
        /// Interface references follow the same three-overload pattern as attributes: params array,
        /// sequence and single value.
        /// </summary>
        public ProcessDefinition AddInterfaces(params TypeReference[] values)
        {
            return (ProcessDefinition)base.AddInterfaces(values);
        }
        
        public ProcessDefinition AddInterfaces(IEnumerable<TypeReference> values)
        {
            return (ProcessDefinition)base.AddInterfaces(values);
        }
        
        public ProcessDefinition AddInterface(TypeReference value)
        {
            return (ProcessDefinition)base.AddInterface(value);
        }
        
        /// <summary>
        /// Tag additions, narrowed like the attribute overloads. What counts as a duplicate tag is
        /// decided by the base.
        /// </summary>
        public ProcessDefinition AddTags(params string[] values)
        {
            return (ProcessDefinition)base.AddTags(values);
        }
        
        public ProcessDefinition AddTags(IEnumerable<string> values)
        {
            return (ProcessDefinition)base.AddTags(values);
        }
        
        public ProcessDefinition AddTag(string value)
        {
            return (ProcessDefinition)base.AddTag(value);
        }
        
        /// <summary>
        /// Child additions. A call that ends with a different children array makes WithFactory drop
        /// the carried lookup table.
        /// </summary>
        public ProcessDefinition AddChildren(params Element[] values)
        {
            return (ProcessDefinition)base.AddChildren(values);
        }
        
        public ProcessDefinition AddChildren(IEnumerable<Element> values)
        {
            return (ProcessDefinition)base.AddChildren(values);
        }
        
        public ProcessDefinition AddChild(Element value)
        {
            return (ProcessDefinition)base.AddChild(value);
        }
        
        /// <summary>
        /// Removal overloads mirror the additions. Each returns the base result cast to this type.
        /// </summary>
        public ProcessDefinition RemoveAttributes(params AttributeData[] values)
        {
            return (ProcessDefinition)base.RemoveAttributes(values);
        }
        
        /// <summary>
        /// The overloads without arguments here, and for interfaces, tags and children, forward to
        /// the base overloads that take no values. What those remove is decided by the base.
        /// </summary>
        public ProcessDefinition RemoveAttributes()
        {
            return (ProcessDefinition)base.RemoveAttributes();
        }
        
        public ProcessDefinition RemoveAttributes(IEnumerable<AttributeData> values)
        {
            return (ProcessDefinition)base.RemoveAttributes(values);
        }
        
        public ProcessDefinition RemoveAttribute(AttributeData value)
        {
            return (ProcessDefinition)base.RemoveAttribute(value);
        }
        
        public ProcessDefinition RemoveInterfaces(params TypeReference[] values)
        {
            return (ProcessDefinition)base.RemoveInterfaces(values);
        }
        
        public ProcessDefinition RemoveInterfaces()
        {
            return (ProcessDefinition)base.RemoveInterfaces();
        }
        
        public ProcessDefinition RemoveInterfaces(IEnumerable<TypeReference> values)
        {
            return (ProcessDefinition)base.RemoveInterfaces(values);
        }
        
        public ProcessDefinition RemoveInterface(TypeReference value)
        {
            return (ProcessDefinition)base.RemoveInterface(value);
        }
        
        public ProcessDefinition RemoveTags(params string[] values)
        {
            return (ProcessDefinition)base.RemoveTags(values);
        }
        
        public ProcessDefinition RemoveTags()
        {
            return (ProcessDefinition)base.RemoveTags();
        }
        
        public ProcessDefinition RemoveTags(IEnumerable<string> values)
        {
            return (ProcessDefinition)base.RemoveTags(values);
        }
        
        public ProcessDefinition RemoveTag(string value)
        {
            return (ProcessDefinition)base.RemoveTag(value);
        }
        
        /// <summary>
        /// Children removal. As with additions, a changed children array passes no lookup table to
        /// the new instance.
        /// </summary>
        public ProcessDefinition RemoveChildren(params Element[] values)
        {
            return (ProcessDefinition)base.RemoveChildren(values);
        }
        
        /// <summary>
        /// No-argument children removal. Whatever the base does with it, the narrowing cast is the
        /// same as for the other overloads.
        /// </summary>
        public ProcessDefinition RemoveChildren()
        {
            return (ProcessDefinition)base.RemoveChildren();
        }
        
        public ProcessDefinition RemoveChildren(IEnumerable<Element> values)
        {
            return (ProcessDefinition)base.RemoveChildren(values);
        }
        
        public ProcessDefinition RemoveChild(Element value)
        {
            return (ProcessDefinition)base.RemoveChild(value);
        }
        #endregion

        #region To
        /// <summary>
        /// Copies every property shared with Node, including Identity, into a plain Node through
        /// Node.CreateWithIdentity. HasStateOut and IsHidden are not passed, so the result loses
        /// both flags. NodeReference is copied as it is, so the node keeps whatever reference this
        /// definition holds, by default ProcessDefinitionRef.
        /// </summary>
        public Node ToNode()
        {
            return Node.CreateWithIdentity(serializedId: SerializedId, mergeId: MergeId, touchCount: TouchCount, attributes: Attributes, children: Children, summary: Summary, remarks: Remarks, tags: Tags, nodeReference: NodeReference, bounds: Bounds, explicitBounds: ExplicitBounds, autoConnect: AutoConnect, typeAnnotation: TypeAnnotation, name: Name, category: Category, aspects: Aspects, structureOfTypeDefinition: StructureOfTypeDefinition, showCategoryOfNodeDefinition: ShowCategoryOfNodeDefinition, interfaces: Interfaces, forwardAllNodesOfTypeDefinition: ForwardAllNodesOfTypeDefinition, helpFocus: HelpFocus, identity: Identity);
        }
        #endregion

        #region With
        /// <summary>
        /// Changes several properties in one call. Each argument left at its default stays
        /// undefined and keeps the current value. It goes through the virtual WithCore so a derived
        /// type can take over the copy. Example: With(summary: "x") on an instance whose Summary is
        /// already "x" returns that same instance. Any other string gives a copy with the same
        /// identity.
        /// </summary>
        public ProcessDefinition With(ImmutableObjectGraph.Optional<string> serializedId = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<uint> mergeId = default(ImmutableObjectGraph.Optional<uint>), ImmutableObjectGraph.Optional<uint> touchCount = default(ImmutableObjectGraph.Optional<uint>), ImmutableObjectGraph.Optional<ImmutableArray<AttributeData>> attributes = default(ImmutableObjectGraph.Optional<ImmutableArray<AttributeData>>), ImmutableObjectGraph.Optional<ImmutableArray<Element>> children = default(ImmutableObjectGraph.Optional<ImmutableArray<Element>>), ImmutableObjectGraph.Optional<string> summary = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<string> remarks = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<ImmutableArray<string>> tags = default(ImmutableObjectGraph.Optional<ImmutableArray<string>>), ImmutableObjectGraph.Optional<ChoiceBasedNodeReference> nodeReference = default(ImmutableObjectGraph.Optional<ChoiceBasedNodeReference>), ImmutableObjectGraph.Optional<Rectangle2> bounds = default(ImmutableObjectGraph.Optional<Rectangle2>), ImmutableObjectGraph.Optional<Rectangle2?> explicitBounds = default(ImmutableObjectGraph.Optional<Rectangle2?>), ImmutableObjectGraph.Optional<bool> autoConnect = default(ImmutableObjectGraph.Optional<bool>), ImmutableObjectGraph.Optional<TypeReference> typeAnnotation = default(ImmutableObjectGraph.Optional<TypeReference>), ImmutableObjectGraph.Optional<NameAndVersion?> name = default(ImmutableObjectGraph.Optional<NameAndVersion?>), ImmutableObjectGraph.Optional<Category> category = default(ImmutableObjectGraph.Optional<Category>), ImmutableObjectGraph.Optional<VL.Core.SymbolSmell> aspects = default(ImmutableObjectGraph.Optional<VL.Core.SymbolSmell>), ImmutableObjectGraph.Optional<KnownTypeStructure> structureOfTypeDefinition = default(ImmutableObjectGraph.Optional<KnownTypeStructure>), ImmutableObjectGraph.Optional<bool?> showCategoryOfNodeDefinition = default(ImmutableObjectGraph.Optional<bool?>), ImmutableObjectGraph.Optional<ImmutableArray<TypeReference>> interfaces = default(ImmutableObjectGraph.Optional<ImmutableArray<TypeReference>>), ImmutableObjectGraph.Optional<bool?> forwardAllNodesOfTypeDefinition = default(ImmutableObjectGraph.Optional<bool?>), ImmutableObjectGraph.Optional<HelpPriority?> helpFocus = default(ImmutableObjectGraph.Optional<HelpPriority?>), ImmutableObjectGraph.Optional<bool> hasStateOut = default(ImmutableObjectGraph.Optional<bool>), ImmutableObjectGraph.Optional<bool> isHidden = default(ImmutableObjectGraph.Optional<bool>))
        {
            return WithCore(serializedId: serializedId, mergeId: mergeId, touchCount: touchCount, attributes: attributes, children: children, summary: summary, remarks: remarks, tags: tags, nodeReference: nodeReference, bounds: bounds, explicitBounds: explicitBounds, autoConnect: autoConnect, typeAnnotation: typeAnnotation, name: name, category: category, aspects: aspects, structureOfTypeDefinition: structureOfTypeDefinition, showCategoryOfNodeDefinition: showCategoryOfNodeDefinition, interfaces: interfaces, forwardAllNodesOfTypeDefinition: forwardAllNodesOfTypeDefinition, helpFocus: helpFocus, hasStateOut: hasStateOut, isHidden: isHidden);
        }
        
        /// <summary>
        /// The base-level With paths arrive in these overrides. Each forwards only the parameters
        /// its signature knows. HasStateOut, IsHidden and identity stay undefined, so WithFactory
        /// keeps them as they are.
        /// </summary>
        protected override Element WithCore(ImmutableObjectGraph.Optional<string> serializedId = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<uint> mergeId = default(ImmutableObjectGraph.Optional<uint>), ImmutableObjectGraph.Optional<uint> touchCount = default(ImmutableObjectGraph.Optional<uint>), ImmutableObjectGraph.Optional<ImmutableArray<AttributeData>> attributes = default(ImmutableObjectGraph.Optional<ImmutableArray<AttributeData>>))
        {
            return WithFactory(serializedId: serializedId, mergeId: mergeId, touchCount: touchCount, attributes: attributes);
        }

        /// <summary>
        /// Compound-level override, which also forwards children. A new children array here causes
        /// the lookup table not to be carried into the copy.
        /// </summary>
        protected override Compound WithCore(ImmutableObjectGraph.Optional<string> serializedId = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<uint> mergeId = default(ImmutableObjectGraph.Optional<uint>), ImmutableObjectGraph.Optional<uint> touchCount = default(ImmutableObjectGraph.Optional<uint>), ImmutableObjectGraph.Optional<ImmutableArray<AttributeData>> attributes = default(ImmutableObjectGraph.Optional<ImmutableArray<AttributeData>>), ImmutableObjectGraph.Optional<ImmutableArray<Element>> children = default(ImmutableObjectGraph.Optional<ImmutableArray<Element>>))
        {
            return WithFactory(serializedId: serializedId, mergeId: mergeId, touchCount: touchCount, attributes: attributes, children: children);
        }

        /// <summary>
        /// NodeOrPatch-level override, which also forwards summary, remarks and tags.
        /// </summary>
        protected override NodeOrPatch WithCore(ImmutableObjectGraph.Optional<string> serializedId = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<uint> mergeId = default(ImmutableObjectGraph.Optional<uint>), ImmutableObjectGraph.Optional<uint> touchCount = default(ImmutableObjectGraph.Optional<uint>), ImmutableObjectGraph.Optional<ImmutableArray<AttributeData>> attributes = default(ImmutableObjectGraph.Optional<ImmutableArray<AttributeData>>), ImmutableObjectGraph.Optional<ImmutableArray<Element>> children = default(ImmutableObjectGraph.Optional<ImmutableArray<Element>>), ImmutableObjectGraph.Optional<string> summary = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<string> remarks = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<ImmutableArray<string>> tags = default(ImmutableObjectGraph.Optional<ImmutableArray<string>>))
        {
            return WithFactory(serializedId: serializedId, mergeId: mergeId, touchCount: touchCount, attributes: attributes, children: children, summary: summary, remarks: remarks, tags: tags);
        }

        /// <summary>
        /// Node-level override that forwards every node property. Its Node return type is met by
        /// the ProcessDefinition that WithFactory builds.
        /// </summary>
        protected override Node WithCore(ImmutableObjectGraph.Optional<string> serializedId = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<uint> mergeId = default(ImmutableObjectGraph.Optional<uint>), ImmutableObjectGraph.Optional<uint> touchCount = default(ImmutableObjectGraph.Optional<uint>), ImmutableObjectGraph.Optional<ImmutableArray<AttributeData>> attributes = default(ImmutableObjectGraph.Optional<ImmutableArray<AttributeData>>), ImmutableObjectGraph.Optional<ImmutableArray<Element>> children = default(ImmutableObjectGraph.Optional<ImmutableArray<Element>>), ImmutableObjectGraph.Optional<string> summary = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<string> remarks = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<ImmutableArray<string>> tags = default(ImmutableObjectGraph.Optional<ImmutableArray<string>>), ImmutableObjectGraph.Optional<ChoiceBasedNodeReference> nodeReference = default(ImmutableObjectGraph.Optional<ChoiceBasedNodeReference>), ImmutableObjectGraph.Optional<Rectangle2> bounds = default(ImmutableObjectGraph.Optional<Rectangle2>), ImmutableObjectGraph.Optional<Rectangle2?> explicitBounds = default(ImmutableObjectGraph.Optional<Rectangle2?>), ImmutableObjectGraph.Optional<bool> autoConnect = default(ImmutableObjectGraph.Optional<bool>), ImmutableObjectGraph.Optional<TypeReference> typeAnnotation = default(ImmutableObjectGraph.Optional<TypeReference>), ImmutableObjectGraph.Optional<NameAndVersion?> name = default(ImmutableObjectGraph.Optional<NameAndVersion?>), ImmutableObjectGraph.Optional<Category> category = default(ImmutableObjectGraph.Optional<Category>), ImmutableObjectGraph.Optional<VL.Core.SymbolSmell> aspects = default(ImmutableObjectGraph.Optional<VL.Core.SymbolSmell>), ImmutableObjectGraph.Optional<KnownTypeStructure> structureOfTypeDefinition = default(ImmutableObjectGraph.Optional<KnownTypeStructure>), ImmutableObjectGraph.Optional<bool?> showCategoryOfNodeDefinition = default(ImmutableObjectGraph.Optional<bool?>), ImmutableObjectGraph.Optional<ImmutableArray<TypeReference>> interfaces = default(ImmutableObjectGraph.Optional<ImmutableArray<TypeReference>>), ImmutableObjectGraph.Optional<bool?> forwardAllNodesOfTypeDefinition = default(ImmutableObjectGraph.Optional<bool?>), ImmutableObjectGraph.Optional<HelpPriority?> helpFocus = default(ImmutableObjectGraph.Optional<HelpPriority?>))
        {
            return WithFactory(serializedId: serializedId, mergeId: mergeId, touchCount: touchCount, attributes: attributes, children: children, summary: summary, remarks: remarks, tags: tags, nodeReference: nodeReference, bounds: bounds, explicitBounds: explicitBounds, autoConnect: autoConnect, typeAnnotation: typeAnnotation, name: name, category: category, aspects: aspects, structureOfTypeDefinition: structureOfTypeDefinition, showCategoryOfNodeDefinition: showCategoryOfNodeDefinition, interfaces: interfaces, forwardAllNodesOfTypeDefinition: forwardAllNodesOfTypeDefinition, helpFocus: helpFocus);
        }

        /// <summary>
        /// Passing identity: Identity gives the same result as leaving it undefined, since
        /// WithFactory falls back to this.Identity. As a result, no With call in this class changes
        /// the identity.
        /// </summary>
        protected virtual ProcessDefinition WithCore(ImmutableObjectGraph.Optional<string> serializedId = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<uint> mergeId = default(ImmutableObjectGraph.Optional<uint>), ImmutableObjectGraph.Optional<uint> touchCount = default(ImmutableObjectGraph.Optional<uint>), ImmutableObjectGraph.Optional<ImmutableArray<AttributeData>> attributes = default(ImmutableObjectGraph.Optional<ImmutableArray<AttributeData>>), ImmutableObjectGraph.Optional<ImmutableArray<Element>> children = default(ImmutableObjectGraph.Optional<ImmutableArray<Element>>), ImmutableObjectGraph.Optional<string> summary = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<string> remarks = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<ImmutableArray<string>> tags = default(ImmutableObjectGraph.Optional<ImmutableArray<string>>), ImmutableObjectGraph.Optional<ChoiceBasedNodeReference> nodeReference = default(ImmutableObjectGraph.Optional<ChoiceBasedNodeReference>), ImmutableObjectGraph.Optional<Rectangle2> bounds = default(ImmutableObjectGraph.Optional<Rectangle2>), ImmutableObjectGraph.Optional<Rectangle2?> explicitBounds = default(ImmutableObjectGraph.Optional<Rectangle2?>), ImmutableObjectGraph.Optional<bool> autoConnect = default(ImmutableObjectGraph.Optional<bool>), ImmutableObjectGraph.Optional<TypeReference> typeAnnotation = default(ImmutableObjectGraph.Optional<TypeReference>), ImmutableObjectGraph.Optional<NameAndVersion?> name = default(ImmutableObjectGraph.Optional<NameAndVersion?>), ImmutableObjectGraph.Optional<Category> category = default(ImmutableObjectGraph.Optional<Category>), ImmutableObjectGraph.Optional<VL.Core.SymbolSmell> aspects = default(ImmutableObjectGraph.Optional<VL.Core.SymbolSmell>), ImmutableObjectGraph.Optional<KnownTypeStructure> structureOfTypeDefinition = default(ImmutableObjectGraph.Optional<KnownTypeStructure>), ImmutableObjectGraph.Optional<bool?> showCategoryOfNodeDefinition = default(ImmutableObjectGraph.Optional<bool?>), ImmutableObjectGraph.Optional<ImmutableArray<TypeReference>> interfaces = default(ImmutableObjectGraph.Optional<ImmutableArray<TypeReference>>), ImmutableObjectGraph.Optional<bool?> forwardAllNodesOfTypeDefinition = default(ImmutableObjectGraph.Optional<bool?>), ImmutableObjectGraph.Optional<HelpPriority?> helpFocus = default(ImmutableObjectGraph.Optional<HelpPriority?>), ImmutableObjectGraph.Optional<bool> hasStateOut = default(ImmutableObjectGraph.Optional<bool>), ImmutableObjectGraph.Optional<bool> isHidden = default(ImmutableObjectGraph.Optional<bool>))
        {
            return WithFactory(serializedId: serializedId, mergeId: mergeId, touchCount: touchCount, attributes: attributes, children: children, summary: summary, remarks: remarks, tags: tags, nodeReference: nodeReference, bounds: bounds, explicitBounds: explicitBounds, autoConnect: autoConnect, typeAnnotation: typeAnnotation, name: name, category: category, aspects: aspects, structureOfTypeDefinition: structureOfTypeDefinition, showCategoryOfNodeDefinition: showCategoryOfNodeDefinition, interfaces: interfaces, forwardAllNodesOfTypeDefinition: forwardAllNodesOfTypeDefinition, helpFocus: helpFocus, hasStateOut: hasStateOut, isHidden: isHidden, identity: Identity);
        }

        #region With Smelly Bits
        /// <summary>
        /// The single-property setters below delegate to the base setter and cast the result to
        /// ProcessDefinition. The base decides whether a new instance is needed.
        /// </summary>
        public ProcessDefinition WithSerializedId(string value)
        {
            return (ProcessDefinition)base.WithSerializedId(value);
        }

        public ProcessDefinition WithMergeId(uint value)
        {
            return (ProcessDefinition)base.WithMergeId(value);
        }

        public ProcessDefinition WithTouchCount(uint value)
        {
            return (ProcessDefinition)base.WithTouchCount(value);
        }

        /// <summary>
        /// Attributes, children, tags and interfaces each have three setter overloads: params
        /// array, sequence and ImmutableArray.
        /// </summary>
        public ProcessDefinition WithAttributes(params AttributeData[] values)
        {
            return (ProcessDefinition)base.WithAttributes(values);
        }

        public ProcessDefinition WithAttributes(IEnumerable<AttributeData> values)
        {
            return (ProcessDefinition)base.WithAttributes(values);
        }

        public ProcessDefinition WithAttributes(ImmutableArray<AttributeData> value)
        {
            return (ProcessDefinition)base.WithAttributes(value);
        }

        public ProcessDefinition WithChildren(IEnumerable<Element> values)
        {
            return (ProcessDefinition)base.WithChildren(values);
        }

        public ProcessDefinition WithChildren(params Element[] values)
        {
            return (ProcessDefinition)base.WithChildren(values);
        }

        public ProcessDefinition WithChildren(ImmutableArray<Element> value)
        {
            return (ProcessDefinition)base.WithChildren(value);
        }

        public ProcessDefinition WithSummary(string value)
        {
            return (ProcessDefinition)base.WithSummary(value);
        }

        public ProcessDefinition WithRemarks(string value)
        {
            return (ProcessDefinition)base.WithRemarks(value);
        }

        public ProcessDefinition WithTags(IEnumerable<string> values)
        {
            return (ProcessDefinition)base.WithTags(values);
        }

        public ProcessDefinition WithTags(params string[] values)
        {
            return (ProcessDefinition)base.WithTags(values);
        }

        public ProcessDefinition WithTags(ImmutableArray<string> value)
        {
            return (ProcessDefinition)base.WithTags(value);
        }

        /// <summary>
        /// The node reference setter. The default template sets ProcessDefinitionRef here, matching
        /// RigidNodeReference in the other part of this class.
        /// </summary>
        public ProcessDefinition WithNodeReference(ChoiceBasedNodeReference value)
        {
            return (ProcessDefinition)base.WithNodeReference(value);
        }

        public ProcessDefinition WithBounds(Rectangle2 value)
        {
            return (ProcessDefinition)base.WithBounds(value);
        }

        /// <summary>
        /// Takes a nullable bounds value, so null can be passed to clear explicit bounds.
        /// </summary>
        public ProcessDefinition WithExplicitBounds(Rectangle2? value)
        {
            return (ProcessDefinition)base.WithExplicitBounds(value);
        }

        public ProcessDefinition WithAutoConnect(bool value)
        {
            return (ProcessDefinition)base.WithAutoConnect(value);
        }

        public ProcessDefinition WithTypeAnnotation(TypeReference value)
        {
            return (ProcessDefinition)base.WithTypeAnnotation(value);
        }

        public ProcessDefinition WithName(NameAndVersion? value)
        {
            return (ProcessDefinition)base.WithName(value);
        }

        public ProcessDefinition WithCategory(Category value)
        {
            return (ProcessDefinition)base.WithCategory(value);
        }

        public ProcessDefinition WithAspects(VL.Core.SymbolSmell value)
        {
            return (ProcessDefinition)base.WithAspects(value);
        }

        public ProcessDefinition WithStructureOfTypeDefinition(KnownTypeStructure value)
        {
            return (ProcessDefinition)base.WithStructureOfTypeDefinition(value);
        }

        /// <summary>
        /// Nullable setter. null is a valid value and is handed to the base unchanged, as for the
        /// forward and help focus setters below.
        /// </summary>
        public ProcessDefinition WithShowCategoryOfNodeDefinition(bool? value)
        {
            return (ProcessDefinition)base.WithShowCategoryOfNodeDefinition(value);
        }

        public ProcessDefinition WithInterfaces(params TypeReference[] values)
        {
            return (ProcessDefinition)base.WithInterfaces(values);
        }

        public ProcessDefinition WithInterfaces(ImmutableArray<TypeReference> value)
        {
            return (ProcessDefinition)base.WithInterfaces(value);
        }

        public ProcessDefinition WithInterfaces(IEnumerable<TypeReference> values)
        {
            return (ProcessDefinition)base.WithInterfaces(values);
        }

        public ProcessDefinition WithForwardAllNodesOfTypeDefinition(bool? value)
        {
            return (ProcessDefinition)base.WithForwardAllNodesOfTypeDefinition(value);
        }

        public ProcessDefinition WithHelpFocus(HelpPriority? value)
        {
            return (ProcessDefinition)base.WithHelpFocus(value);
        }

        /// <summary>
        /// Returns this when the value already matches, so setting an unchanged value builds
        /// nothing and runs no validation. Otherwise only hasStateOut is defined and every other
        /// argument stays undefined, so WithFactory copies the rest. Example: on an instance with
        /// HasStateOut false, WithHasStateOut(true) returns a new instance with the same identity.
        /// Calling that result with true again returns the result itself.
        /// </summary>
        public ProcessDefinition WithHasStateOut(bool value)
        {
            if (value == this.hasStateOut)
            {
                return this;
            }
            // Optional.For marks the value as defined, which WithFactory needs in order to see it
            // as a change.
            var newValue = ImmutableObjectGraph.Optional.For(value);
            return With(serializedId: default(ImmutableObjectGraph.Optional<string>), mergeId: default(ImmutableObjectGraph.Optional<uint>), touchCount: default(ImmutableObjectGraph.Optional<uint>), attributes: default(ImmutableObjectGraph.Optional<ImmutableArray<AttributeData>>), children: default(ImmutableObjectGraph.Optional<ImmutableArray<Element>>), summary: default(ImmutableObjectGraph.Optional<string>), remarks: default(ImmutableObjectGraph.Optional<string>), tags: default(ImmutableObjectGraph.Optional<ImmutableArray<string>>), nodeReference: default(ImmutableObjectGraph.Optional<ChoiceBasedNodeReference>), bounds: default(ImmutableObjectGraph.Optional<Rectangle2>), explicitBounds: default(ImmutableObjectGraph.Optional<Rectangle2?>), autoConnect: default(ImmutableObjectGraph.Optional<bool>), typeAnnotation: default(ImmutableObjectGraph.Optional<TypeReference>), name: default(ImmutableObjectGraph.Optional<NameAndVersion?>), category: default(ImmutableObjectGraph.Optional<Category>), aspects: default(ImmutableObjectGraph.Optional<VL.Core.SymbolSmell>), structureOfTypeDefinition: default(ImmutableObjectGraph.Optional<KnownTypeStructure>), showCategoryOfNodeDefinition: default(ImmutableObjectGraph.Optional<bool?>), interfaces: default(ImmutableObjectGraph.Optional<ImmutableArray<TypeReference>>), forwardAllNodesOfTypeDefinition: default(ImmutableObjectGraph.Optional<bool?>), helpFocus: default(ImmutableObjectGraph.Optional<HelpPriority?>), hasStateOut: newValue, isHidden: default(ImmutableObjectGraph.Optional<bool>));
        }

        /// <summary>
        /// Same pattern as WithHasStateOut, applied to IsHidden. Example: WithIsHidden(true) on a
        /// public definition returns a copy whose IsPublic is false.
        /// </summary>
        public ProcessDefinition WithIsHidden(bool value)
        {
            if (value == this.isHidden)
            {
                return this;
            }
            var newValue = ImmutableObjectGraph.Optional.For(value);
            return With(serializedId: default(ImmutableObjectGraph.Optional<string>), mergeId: default(ImmutableObjectGraph.Optional<uint>), touchCount: default(ImmutableObjectGraph.Optional<uint>), attributes: default(ImmutableObjectGraph.Optional<ImmutableArray<AttributeData>>), children: default(ImmutableObjectGraph.Optional<ImmutableArray<Element>>), summary: default(ImmutableObjectGraph.Optional<string>), remarks: default(ImmutableObjectGraph.Optional<string>), tags: default(ImmutableObjectGraph.Optional<ImmutableArray<string>>), nodeReference: default(ImmutableObjectGraph.Optional<ChoiceBasedNodeReference>), bounds: default(ImmutableObjectGraph.Optional<Rectangle2>), explicitBounds: default(ImmutableObjectGraph.Optional<Rectangle2?>), autoConnect: default(ImmutableObjectGraph.Optional<bool>), typeAnnotation: default(ImmutableObjectGraph.Optional<TypeReference>), name: default(ImmutableObjectGraph.Optional<NameAndVersion?>), category: default(ImmutableObjectGraph.Optional<Category>), aspects: default(ImmutableObjectGraph.Optional<VL.Core.SymbolSmell>), structureOfTypeDefinition: default(ImmutableObjectGraph.Optional<KnownTypeStructure>), showCategoryOfNodeDefinition: default(ImmutableObjectGraph.Optional<bool?>), interfaces: default(ImmutableObjectGraph.Optional<ImmutableArray<TypeReference>>), forwardAllNodesOfTypeDefinition: default(ImmutableObjectGraph.Optional<bool?>), helpFocus: default(ImmutableObjectGraph.Optional<HelpPriority?>), hasStateOut: default(ImmutableObjectGraph.Optional<bool>), isHidden: newValue);
        }
        #endregion

        /// <summary>
        /// Works like Create, but lets the caller supply an identity, so a converted element can
        /// keep the one it had. It mirrors the Node.CreateWithIdentity call that ToNode makes.
        /// </summary>
        internal static ProcessDefinition CreateWithIdentity(ImmutableObjectGraph.Optional<string> serializedId = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<uint> mergeId = default(ImmutableObjectGraph.Optional<uint>), ImmutableObjectGraph.Optional<uint> touchCount = default(ImmutableObjectGraph.Optional<uint>), ImmutableObjectGraph.Optional<ImmutableArray<AttributeData>> attributes = default(ImmutableObjectGraph.Optional<ImmutableArray<AttributeData>>), ImmutableObjectGraph.Optional<ImmutableArray<Element>> children = default(ImmutableObjectGraph.Optional<ImmutableArray<Element>>), ImmutableObjectGraph.Optional<string> summary = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<string> remarks = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<ImmutableArray<string>> tags = default(ImmutableObjectGraph.Optional<ImmutableArray<string>>), ImmutableObjectGraph.Optional<ChoiceBasedNodeReference> nodeReference = default(ImmutableObjectGraph.Optional<ChoiceBasedNodeReference>), ImmutableObjectGraph.Optional<Rectangle2> bounds = default(ImmutableObjectGraph.Optional<Rectangle2>), ImmutableObjectGraph.Optional<Rectangle2?> explicitBounds = default(ImmutableObjectGraph.Optional<Rectangle2?>), ImmutableObjectGraph.Optional<bool> autoConnect = default(ImmutableObjectGraph.Optional<bool>), ImmutableObjectGraph.Optional<TypeReference> typeAnnotation = default(ImmutableObjectGraph.Optional<TypeReference>), ImmutableObjectGraph.Optional<NameAndVersion?> name = default(ImmutableObjectGraph.Optional<NameAndVersion?>), ImmutableObjectGraph.Optional<Category> category = default(ImmutableObjectGraph.Optional<Category>), ImmutableObjectGraph.Optional<VL.Core.SymbolSmell> aspects = default(ImmutableObjectGraph.Optional<VL.Core.SymbolSmell>), ImmutableObjectGraph.Optional<KnownTypeStructure> structureOfTypeDefinition = default(ImmutableObjectGraph.Optional<KnownTypeStructure>), ImmutableObjectGraph.Optional<bool?> showCategoryOfNodeDefinition = default(ImmutableObjectGraph.Optional<bool?>), ImmutableObjectGraph.Optional<ImmutableArray<TypeReference>> interfaces = default(ImmutableObjectGraph.Optional<ImmutableArray<TypeReference>>), ImmutableObjectGraph.Optional<bool?> forwardAllNodesOfTypeDefinition = default(ImmutableObjectGraph.Optional<bool?>), ImmutableObjectGraph.Optional<HelpPriority?> helpFocus = default(ImmutableObjectGraph.Optional<HelpPriority?>), ImmutableObjectGraph.Optional<bool> hasStateOut = default(ImmutableObjectGraph.Optional<bool>), ImmutableObjectGraph.Optional<bool> isHidden = default(ImmutableObjectGraph.Optional<bool>), ImmutableObjectGraph.Optional<uint> identity = default(ImmutableObjectGraph.Optional<uint>))
        {
            // When no identity is given, a fresh one is drawn, so the call then behaves exactly
            // like Create.
            if (!identity.IsDefined)
            {
                identity = NewIdentity();
            }
            // As in Create, every argument reaches WithFactory defined, so a new instance is
            // always built with the chosen identity.
            return DefaultInstance.WithFactory(serializedId: serializedId.GetValueOrDefault(DefaultInstance.SerializedId), mergeId: mergeId.GetValueOrDefault(DefaultInstance.MergeId), touchCount: touchCount.GetValueOrDefault(DefaultInstance.TouchCount), attributes: attributes.GetValueOrDefault(DefaultInstance.Attributes), children: children.GetValueOrDefault(DefaultInstance.Children), summary: summary.GetValueOrDefault(DefaultInstance.Summary), remarks: remarks.GetValueOrDefault(DefaultInstance.Remarks), tags: tags.GetValueOrDefault(DefaultInstance.Tags), nodeReference: nodeReference.GetValueOrDefault(DefaultInstance.NodeReference), bounds: bounds.GetValueOrDefault(DefaultInstance.Bounds), explicitBounds: explicitBounds.GetValueOrDefault(DefaultInstance.ExplicitBounds), autoConnect: autoConnect.GetValueOrDefault(DefaultInstance.AutoConnect), typeAnnotation: typeAnnotation.GetValueOrDefault(DefaultInstance.TypeAnnotation), name: name.GetValueOrDefault(DefaultInstance.Name), category: category.GetValueOrDefault(DefaultInstance.Category), aspects: aspects.GetValueOrDefault(DefaultInstance.Aspects), structureOfTypeDefinition: structureOfTypeDefinition.GetValueOrDefault(DefaultInstance.StructureOfTypeDefinition), showCategoryOfNodeDefinition: showCategoryOfNodeDefinition.GetValueOrDefault(DefaultInstance.ShowCategoryOfNodeDefinition), interfaces: interfaces.GetValueOrDefault(DefaultInstance.Interfaces), forwardAllNodesOfTypeDefinition: forwardAllNodesOfTypeDefinition.GetValueOrDefault(DefaultInstance.ForwardAllNodesOfTypeDefinition), helpFocus: helpFocus.GetValueOrDefault(DefaultInstance.HelpFocus), hasStateOut: hasStateOut.GetValueOrDefault(DefaultInstance.HasStateOut), isHidden: isHidden.GetValueOrDefault(DefaultInstance.IsHidden), identity: identity);
        }
        #endregion

        #region Diff
        /// <summary>
        /// Starts from the base flags and adds HasStateOutput and IsHidden when those booleans
        /// differ. When other is not a ProcessDefinition, or is null, only the base result is
        /// returned. Example: comparing HasStateOut false, IsHidden true with HasStateOut true,
        /// IsHidden true adds HasStateOutput but not IsHidden.
        /// </summary>
        protected override ElementChangedProperties DiffProperties(Element other)
        {
            var result = base.DiffProperties(other);
            var otherTyped = other as ProcessDefinition;
            // The reference check skips the comparison of an instance with itself, where neither
            // flag could differ.
            if (otherTyped != null && other != this)
            {
                if (HasStateOut != otherTyped.HasStateOut)
                {
                    result |= ElementChangedProperties.HasStateOutput;
                }
                if (IsHidden != otherTyped.IsHidden)
                {
                    result |= ElementChangedProperties.IsHidden;
                }
            }
            return result;
        }
        #endregion
        
        #region Factory
        /// <summary>
        /// Built once by the static initializer and shared by Create and CreateWithIdentity as
        /// their starting point. Its identity is 0, it was never validated, and it is hidden from
        /// debugger views.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)] private static readonly ProcessDefinition DefaultInstance =
            GetDefaultTemplate();

        /// <summary>
        /// Field bag for the default instance. Any field CreateDefaultTemplate leaves alone keeps
        /// its type's default value: null for strings and references, false for booleans, 0 for the
        /// counters and null for the nullable values.
        /// </summary>
        struct Template
        {
            internal string SerializedId;
            internal uint MergeId;
            internal uint TouchCount;
            /// <summary>
            /// A default ImmutableArray is uninitialized and throws on most member access, so every
            /// ImmutableArray field here is replaced before the template is used.
            /// </summary>
            internal ImmutableArray<AttributeData> Attributes;
            internal ImmutableArray<Element> Children;
            internal string Summary;
            internal string Remarks;
            internal ImmutableArray<string> Tags;
            internal ChoiceBasedNodeReference NodeReference;
            internal Rectangle2 Bounds;
            internal Rectangle2? ExplicitBounds;
            internal bool AutoConnect;
            internal TypeReference TypeAnnotation;
            internal NameAndVersion? Name;
            internal Category Category;
            internal VL.Core.SymbolSmell Aspects;
            internal KnownTypeStructure StructureOfTypeDefinition;
            internal bool? ShowCategoryOfNodeDefinition;
            internal ImmutableArray<TypeReference> Interfaces;
            internal bool? ForwardAllNodesOfTypeDefinition;
            internal HelpPriority? HelpFocus;
            /// <summary>
            /// Both process flags stay false in the template, so a definition created without them
            /// has HasStateOut false and IsPublic true.
            /// </summary>
            internal bool HasStateOut;
            internal bool IsHidden;
        }

        /// <summary>
        /// The ImmutableArray fields are set to Empty so that Length and enumeration work on new
        /// definitions. The node reference is set so new definitions point at ProcessDefinitionRef.
        /// </summary>
        static void CreateDefaultTemplate(ref Template template)
        {
            template.Attributes = ImmutableArray<AttributeData>.Empty;
            template.Children = ImmutableArray<Element>.Empty;
            template.Interfaces = ImmutableArray<TypeReference>.Empty;
            template.NodeReference = ChoiceBasedNodeReference.ProcessDefinitionRef;
            template.Tags = ImmutableArray<string>.Empty;
            template.Attributes = ImmutableArray<AttributeData>.Empty;
        }

        /// <summary>
        /// Builds the shared template instance with identity 0 and skipValidation true, so Validate
        /// never runs on it.
        /// </summary>
        static ProcessDefinition GetDefaultTemplate()
        {
            // A new Template starts with all fields at their defaults. Passing it by ref lets
            // CreateDefaultTemplate's assignments reach this local instead of a copy of the
            // struct.
            var template = new Template();
            CreateDefaultTemplate(ref template);
            return new ProcessDefinition(
                identity: 0,
                serializedId: template.SerializedId,
                mergeId: template.MergeId,
                touchCount: template.TouchCount,
                attributes: template.Attributes,
                children: template.Children,
                summary: template.Summary,
                remarks: template.Remarks,
                tags: template.Tags,
                nodeReference: template.NodeReference,
                bounds: template.Bounds,
                explicitBounds: template.ExplicitBounds,
                autoConnect: template.AutoConnect,
                typeAnnotation: template.TypeAnnotation,
                name: template.Name,
                category: template.Category,
                aspects: template.Aspects,
                structureOfTypeDefinition: template.StructureOfTypeDefinition,
                showCategoryOfNodeDefinition: template.ShowCategoryOfNodeDefinition,
                interfaces: template.Interfaces,
                forwardAllNodesOfTypeDefinition: template.ForwardAllNodesOfTypeDefinition,
                helpFocus: template.HelpFocus,
                hasStateOut: template.HasStateOut,
                isHidden: template.IsHidden,
                skipValidation: true,
                lookupTable: null);
        }
        
        #endregion
        
        #region Validation
        
        /// <summary>
        /// Runs from the constructor whenever skipValidation is false, which includes every
        /// instance built through WithFactory or the deserializer constructor. Its only step is
        /// EnsureSerializedId.
        /// </summary>
        private void Validate()
        {
            this.EnsureSerializedId();
        }
        #endregion
        
        #region Helpers
        
        /// <summary>
        /// The one place in this class where copies are made. An Optional counts as a change only
        /// when it is defined and differs from the current value. For explicitBounds, name,
        /// aspects, structureOfTypeDefinition, showCategoryOfNodeDefinition,
        /// forwardAllNodesOfTypeDefinition and helpFocus, being defined is enough. If nothing
        /// counts as a change, the current instance is returned as it is.
        /// </summary>
        private ProcessDefinition WithFactory(ImmutableObjectGraph.Optional<string> serializedId = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<uint> mergeId = default(ImmutableObjectGraph.Optional<uint>), ImmutableObjectGraph.Optional<uint> touchCount = default(ImmutableObjectGraph.Optional<uint>), ImmutableObjectGraph.Optional<ImmutableArray<AttributeData>> attributes = default(ImmutableObjectGraph.Optional<ImmutableArray<AttributeData>>), ImmutableObjectGraph.Optional<ImmutableArray<Element>> children = default(ImmutableObjectGraph.Optional<ImmutableArray<Element>>), ImmutableObjectGraph.Optional<string> summary = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<string> remarks = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<ImmutableArray<string>> tags = default(ImmutableObjectGraph.Optional<ImmutableArray<string>>), ImmutableObjectGraph.Optional<ChoiceBasedNodeReference> nodeReference = default(ImmutableObjectGraph.Optional<ChoiceBasedNodeReference>), ImmutableObjectGraph.Optional<Rectangle2> bounds = default(ImmutableObjectGraph.Optional<Rectangle2>), ImmutableObjectGraph.Optional<Rectangle2?> explicitBounds = default(ImmutableObjectGraph.Optional<Rectangle2?>), ImmutableObjectGraph.Optional<bool> autoConnect = default(ImmutableObjectGraph.Optional<bool>), ImmutableObjectGraph.Optional<TypeReference> typeAnnotation = default(ImmutableObjectGraph.Optional<TypeReference>), ImmutableObjectGraph.Optional<NameAndVersion?> name = default(ImmutableObjectGraph.Optional<NameAndVersion?>), ImmutableObjectGraph.Optional<Category> category = default(ImmutableObjectGraph.Optional<Category>), ImmutableObjectGraph.Optional<VL.Core.SymbolSmell> aspects = default(ImmutableObjectGraph.Optional<VL.Core.SymbolSmell>), ImmutableObjectGraph.Optional<KnownTypeStructure> structureOfTypeDefinition = default(ImmutableObjectGraph.Optional<KnownTypeStructure>), ImmutableObjectGraph.Optional<bool?> showCategoryOfNodeDefinition = default(ImmutableObjectGraph.Optional<bool?>), ImmutableObjectGraph.Optional<ImmutableArray<TypeReference>> interfaces = default(ImmutableObjectGraph.Optional<ImmutableArray<TypeReference>>), ImmutableObjectGraph.Optional<bool?> forwardAllNodesOfTypeDefinition = default(ImmutableObjectGraph.Optional<bool?>), ImmutableObjectGraph.Optional<HelpPriority?> helpFocus = default(ImmutableObjectGraph.Optional<HelpPriority?>), ImmutableObjectGraph.Optional<bool> hasStateOut = default(ImmutableObjectGraph.Optional<bool>), ImmutableObjectGraph.Optional<bool> isHidden = default(ImmutableObjectGraph.Optional<bool>), ImmutableObjectGraph.Optional<uint> identity = default(ImmutableObjectGraph.Optional<uint>))
        {
            // ImmutableArray's inequality operator compares the underlying array references, so an
            // array with equal contents but a distinct reference still counts as a change.
            // nodeReference and category are cast to object so that only references are compared.
            // Strings compare by value.
            if ((identity.IsDefined && identity.Value != this.Identity)
                || (serializedId.IsDefined && serializedId.Value != this.SerializedId)
                || (mergeId.IsDefined && mergeId.Value != this.MergeId)
                || (touchCount.IsDefined && touchCount.Value != this.TouchCount)
                || (attributes.IsDefined && attributes.Value != this.Attributes)
                || (children.IsDefined && children.Value != this.Children)
                || (summary.IsDefined && summary.Value != this.Summary)
                || (remarks.IsDefined && remarks.Value != this.Remarks)
                || (tags.IsDefined && tags.Value != this.Tags)
                || (nodeReference.IsDefined && (object)nodeReference.Value != (object)this.NodeReference)
                || (bounds.IsDefined && bounds.Value != this.Bounds)
                || explicitBounds.IsDefined
                || (autoConnect.IsDefined && autoConnect.Value != this.AutoConnect)
                || (typeAnnotation.IsDefined && typeAnnotation.Value != this.TypeAnnotation)
                || name.IsDefined
                || (category.IsDefined && (object)category.Value != (object)this.Category)
                || aspects.IsDefined
                || structureOfTypeDefinition.IsDefined
                || showCategoryOfNodeDefinition.IsDefined
                || (interfaces.IsDefined && interfaces.Value != this.Interfaces)
                || forwardAllNodesOfTypeDefinition.IsDefined
                || helpFocus.IsDefined
                || (hasStateOut.IsDefined && hasStateOut.Value != this.HasStateOut)
                || (isHidden.IsDefined && isHidden.Value != this.IsHidden))
            {
                // Every undefined Optional falls back to the current value, so only the supplied
                // properties differ in the copy. Identity falls back to this.Identity, which is
                // how With calls keep it.
                var newIdentity = identity.GetValueOrDefault(this.Identity);
                var newSerializedId = serializedId.GetValueOrDefault(this.SerializedId);
                var newMergeId = mergeId.GetValueOrDefault(this.MergeId);
                var newTouchCount = touchCount.GetValueOrDefault(this.TouchCount);
                var newAttributes = attributes.GetValueOrDefault(this.Attributes);
                var newChildren = children.GetValueOrDefault(this.Children);
                var newSummary = summary.GetValueOrDefault(this.Summary);
                var newRemarks = remarks.GetValueOrDefault(this.Remarks);
                var newTags = tags.GetValueOrDefault(this.Tags);
                var newNodeReference = nodeReference.GetValueOrDefault(this.NodeReference);
                var newBounds = bounds.GetValueOrDefault(this.Bounds);
                var newExplicitBounds = explicitBounds.GetValueOrDefault(this.ExplicitBounds);
                var newAutoConnect = autoConnect.GetValueOrDefault(this.AutoConnect);
                var newTypeAnnotation = typeAnnotation.GetValueOrDefault(this.TypeAnnotation);
                var newName = name.GetValueOrDefault(this.Name);
                var newCategory = category.GetValueOrDefault(this.Category);
                var newAspects = aspects.GetValueOrDefault(this.Aspects);
                var newStructureOfTypeDefinition = structureOfTypeDefinition.GetValueOrDefault(this.StructureOfTypeDefinition);
                var newShowCategoryOfNodeDefinition = showCategoryOfNodeDefinition.GetValueOrDefault(this.ShowCategoryOfNodeDefinition);
                var newInterfaces = interfaces.GetValueOrDefault(this.Interfaces);
                var newForwardAllNodesOfTypeDefinition = forwardAllNodesOfTypeDefinition.GetValueOrDefault(this.ForwardAllNodesOfTypeDefinition);
                var newHelpFocus = helpFocus.GetValueOrDefault(this.HelpFocus);
                var newHasStateOut = hasStateOut.GetValueOrDefault(this.HasStateOut);
                var newIsHidden = isHidden.GetValueOrDefault(this.IsHidden);
                // Copies made here are always validated, unlike the default template.
                var skipValidation = false;
                // The current lookupTable is carried over only when children is undefined or holds
                // the same array reference. Any other children array passes an undefined Optional
                // instead. Example: a call that only sets summary keeps the table, while one that
                // supplies a different children array does not.
                return new ProcessDefinition(
                    identity: newIdentity,
                    serializedId: newSerializedId,
                    mergeId: newMergeId,
                    touchCount: newTouchCount,
                    attributes: newAttributes,
                    children: newChildren,
                    summary: newSummary,
                    remarks: newRemarks,
                    tags: newTags,
                    nodeReference: newNodeReference,
                    bounds: newBounds,
                    explicitBounds: newExplicitBounds,
                    autoConnect: newAutoConnect,
                    typeAnnotation: newTypeAnnotation,
                    name: newName,
                    category: newCategory,
                    aspects: newAspects,
                    structureOfTypeDefinition: newStructureOfTypeDefinition,
                    showCategoryOfNodeDefinition: newShowCategoryOfNodeDefinition,
                    interfaces: newInterfaces,
                    forwardAllNodesOfTypeDefinition: newForwardAllNodesOfTypeDefinition,
                    helpFocus: newHelpFocus,
                    hasStateOut: newHasStateOut,
                    isHidden: newIsHidden,
                    skipValidation: skipValidation,
                    lookupTable: !children.IsDefined || !(children.Value != Children) ? lookupTable : default(ImmutableObjectGraph.Optional<ImmutableDictionary<uint, KeyValuePair<Element, uint>>>));
            }
            // Reached when no argument counts as a change, so the caller gets back the very
            // instance it called on.
            return this;
        }
        #endregion
    }
}
