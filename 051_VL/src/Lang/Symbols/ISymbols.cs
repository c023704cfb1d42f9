/*
 * Builds the symbols for patched type definitions. An abstract base wraps a node definition and
 * its first child patch. A forwarding subclass takes most of its type facts from another type
 * named in the node's type annotation. The base assembles its child symbols lazily: first the
 * operation definitions that CreateOperationDefinitions stores, then the patch reference. It also
 * derives metadata names, hides app and container types, and detects duplicate definitions in the
 * same category. The forward subclass resolves its annotation once, wraps the target in a scoped
 * symbol, and re-exposes the target's operations as scoped copies parented to itself. Resolution
 * failures are reported during message collection and also make the forward count as unused.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using VL.Core;
using VL.Model;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// Base for patched concrete type symbols; subclasses decide kind, shape and operations, while
    /// this class supplies naming, smell, duplicate detection, message forwarding and the child
    /// symbol list.
    /// </summary>
    internal abstract class ConcreteTypeSymbol : PatchedCategorizableSymbol, IPatchedConcreteTypeSymbol
    {
        /// <summary>
        /// The explicitly implemented interface members here all delegate to the static Defaults
        /// helpers, passing this, so their logic is shared across implementations.
        /// </summary>
        global::VL.Lang.Symbols.SpecialType global::VL.Lang.Symbols.ITypeSymbol.SpecialType => global::VL.Lang.Symbols.ITypeSymbolDefaults.SpecialType(this);

        global::System.Collections.Immutable.ImmutableArray<global::VL.Lang.Symbols.ISlotSymbol> global::VL.Lang.Symbols.IConcreteTypeSymbol.Slots => global::VL.Lang.Symbols.IConcreteTypeSymbolDefaults.Slots(this);

        bool global::VL.Lang.Symbols.IConcreteTypeSymbol.ImplementsMonadicValueInterfaceDirectly => global::VL.Lang.Symbols.IConcreteTypeSymbolDefaults.ImplementsMonadicValueInterfaceDirectly(this);

        global::VL.Core.IMonadicTypeFilter? global::VL.Lang.Symbols.IConcreteTypeSymbol.MonadicTypeFilter => global::VL.Lang.Symbols.IConcreteTypeSymbolDefaults.MonadicTypeFilter(this);

        bool global::VL.Lang.Symbols.IConcreteTypeSymbol.IsUnmanagedType => global::VL.Lang.Symbols.IConcreteTypeSymbolDefaults.IsUnmanagedType(this);

        global::System.Collections.Immutable.ImmutableArray<global::VL.Lang.Symbols.IPropertySymbol> global::VL.Lang.Symbols.IConcreteTypeSymbol.Properties => global::VL.Lang.Symbols.IConcreteTypeSymbolDefaults.Properties(this);

        global::VL.Lang.Symbols.IConcreteTypeSymbol global::VL.Lang.Symbols.IConcreteTypeSymbol.EnumUnderlyingType => global::VL.Lang.Symbols.IConcreteTypeSymbolDefaults.EnumUnderlyingType(this);

        /// <summary>
        /// Cache for InstanceType, filled on first read from GetInstanceType; protected so
        /// subclasses can set it themselves.
        /// </summary>
        protected IConcreteTypeSymbol? FInstanceType;

        /// <summary>
        /// Stays default until Symbols is first read, when InterlockedHelper.Init stores the result
        /// of GetSymbols.
        /// </summary>
        private ImmutableArray<ISymbol> FSymbols;

        /// <summary>
        /// Cache for ParentDefinition, filled on first read with the nearest ancestor of that kind.
        /// </summary>
        private IPatchedTopLevelDefinitionSymbol? FParentDefinition;

        public ConcreteTypeSymbol(DocSymbols documentSymbol, ISymbol parent, INodeDefinition node)
            : base(parent, node, node.Name, node.Aspects)
        {
            DocSymbols = documentSymbol;
            // Takes the node's first child patch, falling back to Dummy.Patch so PatchReference
            // and TypeParametersAreExplicitIfAny always have a patch to read from.
            var patch = ((ICompound)Node).Children.OfType<IPatch>().FirstOrDefault() ?? Dummy.Patch;
            PatchReference = new PatchReferenceSymbol(this, patch, null);
            TypeParametersAreExplicitIfAny = patch.ExplicitTypeParameters.Any();
        }
#pragma warning disable IDE1006

        public abstract override ElementKind Kind { get; }

        public abstract bool IsAllowedInTypeConstraint { get; }

        public abstract bool IsRefLikeType { get; }

        public abstract bool IsAbstract { get; }

        public abstract bool IsBoundToType { get; }

        public abstract bool IsInterface { get; }

        public abstract bool IsValueType { get; }

        public bool IsStatic => false;

        public virtual bool IsTuple => false;

        public virtual uint Rank => 0;

        public abstract bool IsForward { get; }

        public abstract ImmutableArray<ITypeParameterSymbol> Parameters { get; }

        public abstract IConcreteTypeSymbol? ContainingType { get; }

        public ImmutableArray<INodeDefinitionSymbol> NodeParameters { get; protected set; } = ImmutableArray<INodeDefinitionSymbol>.Empty;

        public abstract bool IsImmutableDefinition { get; }

        public bool HasImmutableDefinition => IsImmutableDefinition;

        public bool IsTypeInstance => false;

        /// <summary>
        /// Container definitions are flexible containers, which Smell reports as hidden.
        /// </summary>
        public bool IsFlexibleContainer => Node.Kind == ElementKind.ContainerDefinition;

        public abstract bool IsGeneric { get; }

        public virtual IConcreteTypeSymbol ForwardedType => Dummy.TypeSymbol;

        public override ImmutableArray<ISymbol> Symbols => FSymbols.IsDefault ? InterlockedHelper.Init(ref FSymbols, GetSymbols()) : FSymbols;

        /// <summary>
        /// A type placed directly under the document or its document patch is treated as the
        /// application type.
        /// </summary>
        public bool IsApp => Parent is DocumentPatchSymbol || Parent is DocSymbols;

        public sealed override NameAndVersion NameAndVersion
        {
            get
            {
                // Example: for a document named "Foo.vl", GetFileNameWithoutExtension gives "Foo",
                // so the name becomes "FooApplication".
                if (IsApp)
                    return Path.GetFileNameWithoutExtension(DocSymbols.Name) + "Application";

                return base.NameAndVersion;
            }
        }

        public override SymbolSmell Smell
        {
            get
            {
                if (IsApp)
                    return SymbolSmell.Hidden;

                if (IsFlexibleContainer)
                    return SymbolSmell.Hidden;

                return base.Smell;
            }
        }

        public sealed override DocSymbols DocSymbols { get; }

        public sealed override MemberType MemberType => MemberType.Type;

        public IConcreteTypeSymbol InstanceType => FInstanceType ?? (FInstanceType = this.GetInstanceType());

        public abstract bool IsNested { get; }

        public IEnumerable<IConcreteTypeSymbol> Interfaces => DirectSuperTypes.Where(t => TypeExtensions.IsInterface(t));

        public ImmutableArray<IConcreteTypeSymbol> NestedTypes { get; } = ImmutableArray<IConcreteTypeSymbol>.Empty;

        public ImmutableArray<IFieldDefinitionSymbol> Fields { get; } = ImmutableArray<IFieldDefinitionSymbol>.Empty;

        public ImmutableArray<IOperationDefinitionSymbol> OperationDefinitions { get; internal set; } 

        public PatchReferenceSymbol PatchReference { get; }

        public abstract ImmutableArray<IConcreteTypeSymbol> DirectSuperTypes { get; }

        public abstract IConcreteTypeSymbol MonadicFactoryType { get; }

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Equality in the base is by reference, and GetHashCode stays the base one, which fits
        /// that.
        /// </summary>
        public override bool Equals(object? obj) => Equals(obj as ITypeSymbol);

        public virtual bool Equals(ITypeSymbol? other) => ReferenceEquals(this, other);

#pragma warning restore IDE1006

        public override INodeDefinition Node => Element as INodeDefinition;

        /// <summary>
        /// Set once in the constructor from the patch's explicit type parameters; the forward
        /// subclass overrides it to read from its target instead.
        /// </summary>
        public virtual bool TypeParametersAreExplicitIfAny { get; private set; }

        /// <summary>
        /// The next non-hidden parent
        /// </summary>
        public IPatchedTopLevelDefinitionSymbol ParentDefinition =>
            Parent is DocSymbols ? null :
            FParentDefinition ?? InterlockedHelper.Init(ref FParentDefinition, this.GetAncestor<IPatchedTopLevelDefinitionSymbol>());

        INodeDefinition IDefinitionSymbol.Node => Node;

        /// <summary>
        /// Has to run before Symbols is first read, because GetSymbols enumerates
        /// OperationDefinitions and Symbols caches the result.
        /// </summary>
        internal void CreateOperationDefinitions(IPatch patch)
        {
            OperationDefinitions = GetOperationDefinitions(patch).ToImmutableArray();
        }

        /// <summary>
        /// Only operations of the concrete class OperationDefinitionSymbol receive the build item;
        /// any other operation symbols are skipped.
        /// </summary>
        internal override void InitWithDefaults(BuildItem item)
        {
            foreach (var operation in OperationDefinitions.OfType<OperationDefinitionSymbol>())
                operation.InitWithDefaults(item);
        }

        /// <summary>
        /// Appends a suffix that encodes the type's nature, so equally named definitions get
        /// distinct metadata names. The checks run in order, so hidden wins over interface, forward
        /// and immutable. Example: if the base name is "Foo", a hidden type gets "Foo_" plus its
        /// PersistentId, and a plain mutable type gets "Foo_C".
        /// </summary>
        protected override string GetMetadataName()
        {
            var name = base.GetMetadataName();
            if (this.Smell.IsHidden())
                return name + "_" + PersistentId;

            if (IsInterface)
                return name + "_I";

            if (IsForward)
                return name + "_F";

            if (IsImmutableDefinition)
                return name + "_R";

            return name + "_C";
        }

        /// <summary>
        /// Resolves this type's own name in its parent category against the document's defined
        /// symbols, allowing generic definitions; any candidate other than this symbol counts as a
        /// duplicate.
        /// </summary>
        protected override bool GetIsAlreadyDefined()
        {
            if (Smell.IsHidden()) // We don't need to report duplicates on hidden symbols
                return false;

            var found = ReferenceSymbolHelpers.CreateSymbol(
                new TypeReference(this.Name, new FullNameCategoryReference(ParentCategory.Category.FullName), ElementKind.TypeFlag),
                DocSymbols,
                allowGenericDefinitions: true,
                initializeElementReference: false,
                DocSymbols.DefinedSymbols);

            // Skip ourself
            foreach (var c in found.DefinitionCandidates)
                if (c.Symbol != this)
                    return true;

            return false;
        }

        /// <summary>
        /// App types sit directly in the root category instead of a derived one.
        /// </summary>
        protected override CategoryAndSmell GetParentCategory(CategoryAndSmell root)
        {
            if (IsApp)
                return root;

            return base.GetParentCategory(root);
        }

        /// <summary>
        /// Nodes of an app type also default to the root category.
        /// </summary>
        protected override CategoryAndSmell GetDefaultCategoryForNodes(CategoryAndSmell root)
        {
            if (IsApp)
                return root;

            return base.GetDefaultCategoryForNodes(root);
        }

        /// <summary>
        /// Finds the process definition referenced from this type's patch. Each of its messages
        /// located at the process's unique id is re-reported on this type's element before the base
        /// messages are collected.
        /// </summary>
        internal override void CollectMessages(MessageCollectionContext context)
        {
            var patch = PatchReference.Dereference(context.Compilation) as PatchSymbol;
            var process = patch?.Symbols.OfType<ProcessDefinitionSymbol.ReferenceSymbol>().FirstOrDefault()?.Dereference(context.Compilation) as ProcessDefinitionSymbol;
            if (process != null)
            {
                var processId = PatchAndDataflowHelpers.GetUniqueId(process);
                foreach (var message in context.GetMessages(process))
                {
                    if (message.Location == processId)
                        context.Report(NewMessage(Element, message.Severity, message.What, message.Why, message.How, message.Ignore));
                }
            }

            base.CollectMessages(context);
        }

        /// <summary>
        /// Supplies the operation symbols that CreateOperationDefinitions stores.
        /// </summary>
        protected abstract IEnumerable<IOperationDefinitionSymbol> GetOperationDefinitions(IPatch patch);

        /// <summary>
        /// Yields the operations first and the patch reference last.
        /// </summary>
        private IEnumerable<ISymbol> GetSymbols()
        {
            foreach (var overload in OperationDefinitions)
                yield return overload;

            yield return PatchReference;
        }

        /// <summary>
        /// A patched definition is not a constructed generic instance, so it has no definition and
        /// no type arguments.
        /// </summary>
        IConcreteTypeSymbol IConcreteTypeSymbol.Definition => null;

        ImmutableArray<ITypeSymbol> IConcreteTypeSymbol.Arguments => ImmutableArray<ITypeSymbol>.Empty;

        /// <summary>
        /// Visitors always see the type as IConcreteTypeSymbol, whichever subclass it is.
        /// </summary>
        public sealed override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit((IConcreteTypeSymbol)this);
    }

    /// <summary>
    /// Type symbol whose node names another type in its type annotation; nearly all type facts and
    /// the operations come from that target, scoped into this document.
    /// </summary>
    internal sealed class ForwardConcreteTypeSymbol : ConcreteTypeSymbol
    {
        /// <summary>
        /// Cache for ForwardedTypeResolveResult; null also means the node has no annotation.
        /// </summary>
        private ITypeReferenceSymbol? FForwardedTypeResolveResult;
        /// <summary>
        /// Cache for ForwardedType, which is Dummy.TypeSymbol when resolution fails.
        /// </summary>
        private IConcreteTypeSymbol? FForwardedType;

        public ForwardConcreteTypeSymbol(DocSymbols documentSymbol, ISymbol parent, INodeDefinition node)
            : base(documentSymbol, parent, node)
        {
        }

        public override ElementKind Kind
        {
            get
            {
                // Known vector and color structures get their dedicated kinds; any other structure
                // takes the target's kind, with the immutable flag added when this node itself is
                // marked immutable.
                switch (Node.StructureOfTypeDefinition)
                {
                    case KnownTypeStructure.Vector2:
                        return ElementKind.Vector2Type;
                    case KnownTypeStructure.Vector3:
                        return ElementKind.Vector3Type;
                    case KnownTypeStructure.Vector4:
                        return ElementKind.Vector4Type;
                    case KnownTypeStructure.ColorRGBA:
                        return ElementKind.ColorRGBAType;
                    default:
                        var kind = ForwardedType.Kind;

                        if (IsImmutableDefinition)
                            kind = kind.SetImmutableFlag();

                        return kind;
                }
            }
        }

        /// <summary>
        /// The node's own documentation wins, and the target's is the fallback; Tags come only from
        /// the node.
        /// </summary>
        public override string? Summary => Node.Summary ?? ForwardedType.Summary;

        public override string? Remarks => Node.Remarks ?? ForwardedType.Remarks;

        public override ImmutableArray<string> Tags => Node.Tags;

        public override bool IsValueType => ForwardedType.IsValueType;

        public override ImmutableArray<ITypeParameterSymbol> Parameters => ForwardedType.Parameters;

        public override ImmutableArray<IConcreteTypeSymbol> DirectSuperTypes => ForwardedType.DirectSuperTypes;

        /// <summary>
        /// Immutability comes from this node's kind flag, not from the target.
        /// </summary>
        public override bool IsImmutableDefinition => Node.Kind.HasFlagFast(ElementKind.ImmutableTypeFlag);

        public override bool IsGeneric => ForwardedType.IsGeneric;

        public override IConcreteTypeSymbol ForwardedType
            => FForwardedType ?? (FForwardedType = GetForwardedType());

        public override bool IsBoundToType => ForwardedType.IsBoundToType;

        /// <summary>
        /// True when the target, scoped into this document, maps to an element other than this one,
        /// meaning another forward already claims it; a dummy target gives false.
        /// </summary>
        public bool HasAlreadyBeenForwarded
        {
            get
            {
                var forwardedType = ForwardedType.Unscope();
                if (forwardedType.IsDummy())
                    return false;

                return forwardedType.Scoped(DocSymbols, false).Element.Identity != this.Element.Identity;
            }
        }

        /// <summary>
        /// Detects an annotation that resolves back to this very symbol.
        /// </summary>
        public bool ForwardsItself => ForwardedTypeResolveResult?.ResolvedSymbol == this;

        public override bool IsNested => ForwardedType.IsNested;

        public override bool IsTuple => ForwardedType.IsTuple;

        public override uint Rank => ForwardedType.Rank;

        public override IConcreteTypeSymbol? ContainingType => ForwardedType.ContainingType;

        public override bool IsAllowedInTypeConstraint => ForwardedType.IsAllowedInTypeConstraint;

        public override bool IsRefLikeType => ForwardedType.IsRefLikeType;

        public override bool IsAbstract => ForwardedType.IsAbstract;

        public override bool IsInterface => ForwardedType.IsInterface;

        public override bool TypeParametersAreExplicitIfAny => ForwardedType.TypeParametersAreExplicitIfAny;

        public override bool IsForward => true;

        public override bool IsPatched => false;

        public override IConcreteTypeSymbol MonadicFactoryType => ForwardedType.MonadicFactoryType;

        /// <summary>
        /// Uses the target's metadata name instead of the base suffix scheme.
        /// </summary>
        protected override string GetMetadataName() => ForwardedType.MetadataName;

        /// <summary>
        /// Gives Dummy.TypeSymbol when the annotation is missing or unresolved, or when it names
        /// something that is not a concrete type or is itself a forward, so chains of forwards are
        /// never followed.
        /// </summary>
        private IConcreteTypeSymbol GetForwardedType()
        {
            if (ForwardedTypeResolveResult?.ResolvedSymbol is not IConcreteTypeSymbol forwardedType)
                return Dummy.TypeSymbol;

            // Just to be sure not to run into an endless loop 
            if (forwardedType is ForwardConcreteTypeSymbol)
                return Dummy.TypeSymbol;

            // Wrapping the target in a ScopedConcreteTypeSymbol binds it to this document.
            return new ScopedConcreteTypeSymbol(DocSymbols, forwardedType, isGeneric: false);
        }

        protected override IEnumerable<IOperationDefinitionSymbol> GetOperationDefinitions(IPatch patch)
        {
            var forwardedType = ForwardedType.Unscope();

            // Read all names from processes in the current document
            using var allNames = Pooled.GetHashSet<NameAndVersion>();
            // Target operations whose name matches one of these local region operations are hidden
            // below.
            foreach (var region in CompileHelpers.GetDeclaredItems(DocSymbols, patch).Select(i => i.Definition).OfType<RegionOperationDefinitionSymbol>())
                allNames.Add(region.NameAndVersion);

            var isEnum = forwardedType.IsEnum();
            var forwardAllNodesOfTypeDefinition = Node.ForwardAllNodesOfTypeDefinition;

            // Forward overloads
            foreach (var overload in forwardedType.OperationDefinitions)
            {
                var forwarded = new ScopedOperationDefinitionSymbol(DocSymbols, overload, scopeParameterTypesOnly: true)
                {
                    ParentCategory = DefaultCategoryForNodes,
                    FParent = this, // We don't want to pass ForwardConcreteTypeSymbol scope
                };

                // Worked cases: with ForwardAllNodesOfTypeDefinition off, every forwarded
                // operation is hidden. With it on, Obsolete is removed and only names matching a
                // local region are hidden. Operations of an enum target are also marked Advanced
                // in both cases.
                if (forwardAllNodesOfTypeDefinition)
                    forwarded.FSmell = forwarded.FSmell & ~SymbolSmell.Obsolete; // Don't forward this flag

                if (!forwardAllNodesOfTypeDefinition || allNames.Contains(overload.Name))
                    forwarded.FSmell |= SymbolSmell.Hidden;

                if (isEnum)
                    forwarded.FSmell |= SymbolSmell.Advanced;

                yield return forwarded;
            }
        }

        /// <summary>
        /// Resolved once through CacheNoLock against the document's local foreign symbols, with
        /// generic types allowed; null when the node carries no type annotation.
        /// </summary>
        public ITypeReferenceSymbol? ForwardedTypeResolveResult => 
            InterlockedHelper.CacheNoLock(ref FForwardedTypeResolveResult, () =>
            {
                if (Node.TypeAnnotation == null)
                    return null;

                return new ChoiceBasedTypeReferenceSymbol(DocSymbols, Node.TypeAnnotation, isGeneric: true, initializeElementReference: false, DocSymbols.LocalForeignSymbols)
                {
                    IgnoreLastSymbolSourceIfNotForeign = true
                };
            });

        /// <summary>
        /// Left empty, so forwards take nothing from the build item.
        /// </summary>
        internal override void InitFrom(BuildItem item)
        {
        }

        /// <summary>
        /// Reports at most one forwarding error, checked in this order: missing annotation, failed
        /// resolution, self-forwarding, then a target already forwarded elsewhere.
        /// </summary>
        internal override void CollectMessages(MessageCollectionContext context)
        {
            if (ForwardedTypeResolveResult is null)
                context.Report(NewMessage(Element, MessageSeverity.Error, $"Missing type annotation."));
            else if (!ForwardedTypeResolveResult.Success)
                context.Report(NewMessage(Element, MessageSeverity.Error, ForwardedTypeResolveResult.ErrorMessage));
            else if (ForwardsItself)
                context.Report(NewMessage(Element, MessageSeverity.Error, $"The type {ForwardedType} forwards itself."));
            else if (HasAlreadyBeenForwarded)
            {
                var type = ForwardedType.Unscope().Scoped(DocSymbols, false);
                context.Report(NewMessage(Element, MessageSeverity.Error, $"The type {ForwardedType} has already been forwarded by {type} in {type.DocSymbols}"));
            }

            base.CollectMessages(context);
        }

        /// <summary>
        /// Any forwarding error, or an unused target, makes this symbol count as unused.
        /// </summary>
        protected override bool GetIsUnusedSafe() =>
            base.GetIsUnusedSafe() ||
            ForwardedTypeResolveResult is null ||
            !ForwardedTypeResolveResult.Success ||
            ForwardsItself ||
            ForwardedType.IsUnused ||
            HasAlreadyBeenForwarded;

        public override bool Equals(ITypeSymbol? other) => other is ForwardConcreteTypeSymbol t && Equals(t);

        public override bool Equals(object? obj) => obj is ForwardConcreteTypeSymbol t && Equals(t);

        /// <summary>
        /// Two forwards are equal when their targets, name and version, parent category and smell
        /// all match. GetHashCode uses only the target, which stays consistent because equal
        /// forwards have equal targets.
        /// </summary>
        public bool Equals(ForwardConcreteTypeSymbol? other)
        {
            if (other is null)
                return false;

            return Equals(ForwardedType, other.ForwardedType) &&
                NameAndVersion == other.NameAndVersion &&
                ParentCategory == other.ParentCategory &&
                Smell == other.Smell;
        }

        public override int GetHashCode()
        {
            if (ForwardedType != null)
                return ForwardedType.GetHashCode();
            return 0;
        }
    }
}
