/*
 * Builds the compiler symbol for a class, record or interface defined in a patch. The constructor
 * records the document symbols, the first child patch and whether that patch declares type
 * parameters. InitWithDefaults gives the symbol placeholder super types and operations. InitFrom
 * then rebuilds them from the patch: it sets super types, type parameters, operations, node
 * parameters, slots, unique member metadata names and properties, in that order, and then hands
 * over to the base. The metadata name is produced as a side effect of GetIsAlreadyDefined, and
 * CollectMessages reports the super type problems that InitFrom gathered.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using VL.Core;
using VL.Core.Utils;
using VL.Lang.Symbols.Mutable;
using VL.Model;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// Very similar to a TypeMasterPatchSymbol but also takes constraint infos
    /// </summary>
    sealed class PatchedConcreteTypeSymbol : PatchedCategorizableSymbol, IConcreteTypeSymbol, ISymbolWithPatch
    {
        /// <summary>
        /// These explicit interface members each forward to a shared default helper, passing this
        /// instance.
        /// </summary>
        global::VL.Lang.Symbols.SpecialType global::VL.Lang.Symbols.ITypeSymbol.SpecialType => global::VL.Lang.Symbols.ITypeSymbolDefaults.SpecialType(this);

        bool global::VL.Lang.Symbols.IConcreteTypeSymbol.ImplementsMonadicValueInterfaceDirectly => global::VL.Lang.Symbols.IConcreteTypeSymbolDefaults.ImplementsMonadicValueInterfaceDirectly(this);

        global::VL.Core.IMonadicTypeFilter? global::VL.Lang.Symbols.IConcreteTypeSymbol.MonadicTypeFilter => global::VL.Lang.Symbols.IConcreteTypeSymbolDefaults.MonadicTypeFilter(this);

        bool global::VL.Lang.Symbols.IConcreteTypeSymbol.IsUnmanagedType => global::VL.Lang.Symbols.IConcreteTypeSymbolDefaults.IsUnmanagedType(this);

        global::VL.Lang.Symbols.IConcreteTypeSymbol global::VL.Lang.Symbols.IConcreteTypeSymbol.EnumUnderlyingType => global::VL.Lang.Symbols.IConcreteTypeSymbolDefaults.EnumUnderlyingType(this);

        /// <summary>
        /// Filled on first read of Symbols; IsDefault, not emptiness, marks the not-yet-computed
        /// state.
        /// </summary>
        private ImmutableArray<ISymbol> FSymbols;
        /// <summary>
        /// Cache for InstanceType; InitFrom sets it back to null so the next read recomputes it
        /// against the new super types and parameters.
        /// </summary>
        private IConcreteTypeSymbol FInstanceType;
        /// <summary>
        /// Cache for ParentDefinition, filled with the nearest IPatchedTopLevelDefinitionSymbol
        /// ancestor.
        /// </summary>
        private IPatchedTopLevelDefinitionSymbol FParentDefinition;
        /// <summary>
        /// Written only by ComputeMetadataName, which GetIsAlreadyDefined calls; GetMetadataName
        /// returns null until then.
        /// </summary>
        private string FMetadataName;
        /// <summary>
        /// Build item handed to the constructor; ContainingType reads its Definition.
        /// </summary>
        private readonly BuildItem FParentItem;
        /// <summary>
        /// Default until InitWithDefaults or InitFrom assigns the explicit or inferred type
        /// parameters; Parameters and IsGeneric read it.
        /// </summary>
        private ImmutableArray<ITypeParameterSymbol> FTypeParameters;
        /// <summary>
        /// Super type problems found by GetImplicitElements during InitFrom, reported later by
        /// CollectMessages.
        /// </summary>
        private ImmutableArray<Message> FSuperTypeMessages;

        public PatchReferenceSymbol PatchReference { get; }

        public ImmutableArray<IFieldDefinitionSymbol> Fields => ImmutableArray<IFieldDefinitionSymbol>.Empty;

        public ImmutableArray<ISlotSymbol> Slots => FSlots;

        public ImmutableArray<IConcreteTypeSymbol> NestedTypes => ImmutableArray<IConcreteTypeSymbol>.Empty;

        public sealed override NameAndVersion NameAndVersion
        {
            // For an app whose document is named "Foo.vl", the result is "FooApplication": the
            // extension is stripped before the suffix is appended.
            get
            {
                // In case of an App the file is named differently than the app itself - take that into account
                if (IsApp)
                    return (NameAndVersion)(Path.GetFileNameWithoutExtension(DocSymbols.Name) + "Application");

                return base.NameAndVersion;
            }
        }

        public override SymbolSmell Smell
        {
            // Apps and flexible containers are reported as Ugly regardless of what the base
            // computes.
            get
            {
                if (IsApp)
                    return SymbolSmell.Ugly;

                if (IsFlexibleContainer)
                    return SymbolSmell.Ugly;

                return base.Smell;
            }
        }

        public sealed override DocSymbols DocSymbols { get; }

        public IEnumerable<IConcreteTypeSymbol> Interfaces => DirectSuperTypes.Where(t => t.IsInterface);

        public ImmutableArray<OperationDefinitionSymbol> OperationDefinitions { get; internal set; }

        public bool IsStatic => false;

        public bool IsTuple => false;

        public uint Rank => 0;

        public bool IsTypeInstance => false;

        public bool IsFlexibleContainer => Node.Kind == ElementKind.ContainerDefinition;

        public override ImmutableArray<ISymbol> Symbols
        {
            // The first read stores the operations plus the patch reference through
            // InterlockedHelper.Init; later reads return that stored array even if
            // OperationDefinitions is replaced afterwards.
            get
            {
                if (FSymbols.IsDefault)
                {
                    return InterlockedHelper.Init(ref FSymbols, GetSymbols());
                }

                return FSymbols;
            }
        }

        /// <summary>
        /// True when the type sits directly under the document patch or the document symbols.
        /// </summary>
        public bool IsApp => Parent is DocumentPatchSymbol || Parent is DocSymbols;

        /// <summary>
        /// Computed lazily and without interlocking, unlike Symbols and ParentDefinition.
        /// </summary>
        public IConcreteTypeSymbol InstanceType => FInstanceType ?? (FInstanceType = this.GetInstanceType());
        IConcreteTypeSymbol IConcreteTypeSymbol.Definition => null;
        ImmutableArray<ITypeSymbol> IConcreteTypeSymbol.Arguments => ImmutableArray<ITypeSymbol>.Empty;

        public sealed override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit((IConcreteTypeSymbol)this);

        public override INodeDefinition Node => Element as INodeDefinition;

        public IPatchedTopLevelDefinitionSymbol ParentDefinition
        {
            get
            {
                // An app directly under DocSymbols has no parent definition; otherwise the
                // ancestor lookup runs once and is cached.
                return Parent is DocSymbols ? null : FParentDefinition ?? InterlockedHelper.Init(ref FParentDefinition, this.GetAncestor<IPatchedTopLevelDefinitionSymbol>());
            }
        }

        INodeDefinition IDefinitionSymbol.Node => Node;

        public bool TypeParametersAreExplicitIfAny { get; private set; }

        protected override string GetMetadataName() => FMetadataName;

        /// <summary>
        /// Starts from the base metadata name and appends a suffix. For a hidden smell, any
        /// duplicate candidate whose UniqueId is set and differs from ours gives the suffix "_"
        /// plus the element's serialized id; otherwise the suffix is "_P". A visible type gets "_I"
        /// as an interface, "_R" as an immutable definition, or "_C" otherwise. For example, a base
        /// name "Foo" on a mutable class becomes "Foo_C".
        /// </summary>
        void ComputeMetadataName(BuildItem item)
        {
            var m = base.GetMetadataName();

            if (Smell.IsHidden())
            {
                // Looks up candidates with the same name in the same parent category, restricted
                // to types.
                var r = new TypeReference(Name, new FullNameCategoryReference(ParentCategory.Category.FullName), ElementKind.TypeFlag);
                foreach (var c in item.Document.ResolverToFindDuplicates.GetCandidates(r, true, false, true))
                {
                    var candidate = c.symbol;
                    var cuid = candidate.UniqueId;
                    if (!cuid.IsDefault && !Equals(cuid, UniqueId))
                    {
                        FMetadataName = m + "_" + Element.SerializedId;
                        return;
                    }
                }
                FMetadataName = m + "_P";
                return;
            }

            if (IsInterface)
                FMetadataName = m + "_I";
            else if (IsImmutableDefinition)
                FMetadataName = m + "_R";
            else
                FMetadataName = m + "_C";
        }

        /// <summary>
        /// Returns true when the duplicate resolver finds a type with this name and category whose
        /// UniqueId differs from ours. Hidden types always return false. The lookup here passes
        /// false as its last flag, where the hidden case in ComputeMetadataName passes true.
        /// </summary>
        protected override bool GetIsAlreadyDefined(BuildItem item)
        {
            // The metadatname of the symbol is never changing - so we can already compute it here.
            ComputeMetadataName(item);

            // We are never already defined if we are hidden. The resolver has logic to deal with it.
            if (Smell.IsHidden())
                return false;

            var r = new TypeReference(Name, new FullNameCategoryReference(ParentCategory.Category.FullName), ElementKind.TypeFlag);
            foreach (var c in item.Document.ResolverToFindDuplicates.GetCandidates(r, true, false, false))
            {
                if (!Equals(c.symbol.UniqueId, UniqueId))
                    return true;
            }

            return false;
        }

        protected override CategoryAndSmell GetParentCategory(CategoryAndSmell root)
        {
            // Apps are not nested into a derived category; they and their nodes use the root
            // directly.
            if (IsApp)
                return root;
            return base.GetParentCategory(root);
        }

        protected override CategoryAndSmell GetDefaultCategoryForNodes(CategoryAndSmell root)
        {
            if (IsApp)
                return root;
            return base.GetDefaultCategoryForNodes(root);
        }

        /// <summary>
        /// Empty until InitFrom fills it through GetSlots.
        /// </summary>
        ImmutableArray<ISlotSymbol> FSlots = ImmutableArray<ISlotSymbol>.Empty;
        public ImmutableArray<IPropertySymbol> Properties { get; private set; } = ImmutableArray<IPropertySymbol>.Empty;
        public ImmutableArray<INodeDefinitionSymbol> NodeParameters { get; private set; } = ImmutableArray<INodeDefinitionSymbol>.Empty;

        /// <summary>
        /// If the node has no child patch, Dummy.Patch stands in, so PatchReference is never built
        /// from null. TypeParametersAreExplicitIfAny is true as soon as that patch declares any
        /// explicit type parameter.
        /// </summary>
        public PatchedConcreteTypeSymbol(DocSymbols documentSymbol, PatchedSymbol parent, INodeDefinition node, BuildItem parentItem) : base(parent, node, node.Name, node.Aspects)
        {
            DocSymbols = documentSymbol;
            var p = ((ICompound)Node).Children.OfType<IPatch>().FirstOrDefault() ?? Dummy.Patch;
            PatchReference = new PatchReferenceSymbol(this, p);
            TypeParametersAreExplicitIfAny = p.ExplicitTypeParameters.Any();
            FParentItem = parentItem;
        }

        /// <summary>
        /// Keeps only the bits of the node kind selected by SymbolMask.
        /// </summary>
        public override ElementKind Kind => Node.Kind & ElementKind.SymbolMask;

        /// <summary>
        /// Documentation is read from GetMostRecent(Node) on every access rather than stored.
        /// </summary>
        public override string Summary => GetMostRecent(Node).Summary;

        public override string Remarks => GetMostRecent(Node).Remarks;

        public override ImmutableArray<string> Tags => GetMostRecent(Node).Tags;

        public bool IsValueType => false;

        /// <summary>
        /// Only interfaces may appear in type constraints; they are also the only abstract variant,
        /// and every non-interface type is sealed.
        /// </summary>
        public bool IsAllowedInTypeConstraint => IsInterface;

        public bool IsSealed => !IsInterface;

        public bool IsRefLikeType => false;

        public override bool HasIndirectionInTargetCode => true;

        /// <summary>
        /// InitWithDefaults sets Object and IVLObject here; InitFrom replaces the array with the
        /// validated annotations plus those two.
        /// </summary>
        public ImmutableArray<IConcreteTypeSymbol> DirectSuperTypes { get; internal set; }
        public ImmutableArray<ITypeParameterSymbol> Parameters => FTypeParameters;

        /// <summary>
        /// Placeholder initialization: it takes the explicit type parameters, uses the two platform
        /// base types as super types and gives each implementation sub patch a default operation.
        /// </summary>
        internal override void InitWithDefaults(BuildItem item)
        {
            // Take explicit type parameters
            FTypeParameters = item.ExplicitTypeParameters;

            var p = item.Document.PlatformTypes;
            DirectSuperTypes = ImmutableArray.Create(p.Object, p.IVLObject);

            InitializeOperations(item);
        }

        /// <summary>
        /// Creates one LayerOperationDefinitionSymbol per sub patch of the implementation model,
        /// initializes each with defaults and replaces OperationDefinitions wholesale.
        /// </summary>
        void InitializeOperations(BuildItem item)
        {
            var builder = Pooled.GetArrayBuilder<OperationDefinitionSymbol>();
            foreach (var p in item.ImplementationModel.SubPatches)
            {
                var symbol = new LayerOperationDefinitionSymbol(this, item.ImplementationModel, p, IsFlexibleContainer);
                symbol.InitWithDefaults(item);
                builder.Add(symbol);
            }
            OperationDefinitions = builder.ToImmutableAndFree();
        }

        /// <summary>
        /// The steps depend on one another. Super types must be known before type parameters are
        /// inferred. Operations must exist before the Destroy check, the node parameters and the
        /// properties. Metadata names must be reserved before the properties are built, and the
        /// base runs last.
        /// </summary>
        internal override void InitFrom(BuildItem item)
        {
            var patch = item.Patch;
            var type = (PatchedConcreteTypeSymbol)item.Definition;

            var superTypes = Pooled.GetHashSet<IConcreteTypeSymbol>();
            var typeConstraintProblems = Pooled.GetArrayBuilder<Message>();
            // The cast requires item.Patch to be a TypeMasterPatchSymbol; any other patch symbol
            // makes it throw.
            GetImplicitElements((TypeMasterPatchSymbol)patch, superTypes.Value, item.Document.PlatformTypes, typeConstraintProblems.Value, out var hasDisposable);
            FSuperTypeMessages = typeConstraintProblems.ToImmutableAndFree();

            // Override defaults - Take explicit type parameters
            FTypeParameters = item.ExplicitTypeParameters;

            // If there are no explicit type parameters - try to infer them out of the subpatches inferred by the operations
            if (FTypeParameters.None() && item.AreTypeParametersAllowed)
            {
                // Inference only runs when no type parameter was written explicitly and the build
                // item allows type parameters at all.
                FTypeParameters = GetImplicitTypeParameters(patch, superTypes.Value, type);
            }

            // Override defaults
            if (OperationDefinitions.IsDefault)
            {
                InitializeOperations(item);
            }

            // Existing operations matched by IsSamePatch are reused, so symbols created earlier
            // keep their identity across rebuilds.
            InitOperations(patch, item);

            // If we are overriding Destroy the disposable interface must be added manually
            // otherwise there will be no definition of the Dispose method - which can lead to all kind of problems
            if (!hasDisposable && OperationDefinitions.Any(o => o.Name == NameAndVersion.Destroy))
            {
                // The set ignores a second add, so a Disposable already present from the
                // annotations is not duplicated.
                superTypes.Add(item.Document.PlatformTypes.Disposable);
            }

            // Keeps only slot symbols whose element really is an ISlot.
            ImmutableArray<ISlotSymbol> GetSlots(PatchSymbol patch)
            {
                var arr = Pooled.GetArrayBuilder<ISlotSymbol>();
                foreach (var s in patch.GetSymbols())
                {
                    if (s is ISlotSymbol slot && slot.Element is ISlot)
                        arr.Add(slot);
                }
                return arr.ToImmutableAndFree();
            }

            // All members must have unique metadata names
            void GenerateUniqueMetadataName(INamedSymbol s, HashSet<string> reservedNames)
            {
                var metadataName = s.MetadataName;
                while (reservedNames.Contains(metadataName))
                    metadataName += "_";
                reservedNames.Add(metadataName);
                if (s is PatchedNamedSymbol a)
                {
                    a.MetadataName = metadataName;
                }
                else if (s is VL.Lang.Symbols.Mutable.NamedSymbol n)
                {
                    n.MetadataName = metadataName;
                }
            }

            // Super types come out in hash set enumeration order, not in annotation order.
            DirectSuperTypes = superTypes.ToImmutableArrayAndFree();
            // This also clears the node parameters of every virtual operation, moving them onto
            // the type.
            NodeParameters = GetAllOperationsNodeParameters(patch, ref item);

            if (NodeParameters.Any())
            {
                foreach (var staticOp in OperationDefinitions.OfType<OperationDefinitionSymbol>())
                {
                    // Static operations bound to the type also get the node parameters of the type
                    if (staticOp.IsStatic && staticOp.IsBoundToType)
                    {
                        // The merge runs through a pooled hash set, so a node parameter the
                        // operation already had is not added twice.
                        using var opNodes = staticOp.NodeParameters.ToPooledHashSet();
                        opNodes.Value.AddRange(NodeParameters);
                        staticOp.SetNodeParameters(opNodes.Value);
                    }
                }
            }

            // Super types and type parameters may have changed, so the cached instance type is
            // dropped.
            FInstanceType = null;

            // The type's own metadata name is reserved first, so no slot or operation can take it;
            // slots are named before operations and so keep their plain names when there is a
            // clash.
            using var taken = Pooled.GetHashSet<string>();
            taken.Value.Add(MetadataName);

            FSlots = GetSlots(patch);
            foreach (var mField in Slots)
            {
                GenerateUniqueMetadataName(mField, taken.Value);
            }

            foreach (var op in OperationDefinitions.OfType<LayerOperationDefinitionSymbol>())
            {
                // The sub patch is matched by element identity and may be null if none matches;
                // ComputeVisibility receives it either way.
                var p = patch.Patches.FirstOrDefault(x => x.Element.Identity == op.Element.Identity);

                // This will remove the state input pins in case they are not needed to avoid obsolete warnings
                if (PatchAndDataflowHelpers.GetStateInput(op) is ImplicitStatePinDefinitionSymbol s1)
                    s1.ComputeVisibility(p);

                if (PatchAndDataflowHelpers.GetStateOutput(op) is ImplicitStatePinDefinitionSymbol s2)
                    s2.ComputeVisibility(p);

                GenerateUniqueMetadataName(op, taken.Value);
            }


            // Get properties from the getter and setter operations
            GetPropertiesAndStaticOperations(patch, ref item);

            // Lastly go deeper
            base.InitFrom(item);
        }

        /// <summary>
        /// Order matters here because GetIsUnusedSafe returns IsAlreadyDefined, which has to be
        /// computed first.
        /// </summary>
        internal override void ComputeUnusedState(BuildItem item)
        {
            // Compute "already defined" first as unused depends on it
            ComputeIsAlreadyDefinedState(item);

            base.ComputeUnusedState(item);

            // We need to recurse manually - since the generic implementation only iterates patches
            foreach (var o in OperationDefinitions)
            {
                (o as PatchedCategorizableSymbol)?.ComputeUnusedState(item);
            }
        }

        /// <summary>
        /// A type that duplicates an already defined one counts as unused.
        /// </summary>
        protected override bool GetIsUnusedSafe() => IsAlreadyDefined;

        /// <summary>
        /// Operations are evaluated before the type itself; only those that are
        /// PatchedCategorizableSymbol take part.
        /// </summary>
        internal override void ComputeIsAlreadyDefinedState(BuildItem item)
        {
            foreach (var o in OperationDefinitions)
            {
                (o as PatchedCategorizableSymbol)?.ComputeIsAlreadyDefinedState(item);
            }

            base.ComputeIsAlreadyDefinedState(item);
        }

        public bool IsImmutableDefinition => Node.Kind.IsImmutableTypeDefinition();

        public bool IsGeneric => Parameters.Any();

        public bool IsAbstract => IsInterface;

        public bool IsInterface => Kind.HasFlagFast(ElementKind.InterfaceTypeFlag);

        public bool IsBoundToType => false;

        public bool IsNested => false;

        /// <summary>
        /// Null when there is no parent item or its definition is not a concrete type.
        /// </summary>
        public IConcreteTypeSymbol ContainingType => FParentItem?.Definition as IConcreteTypeSymbol;

        ImmutableArray<IOperationDefinitionSymbol> IConcreteTypeSymbol.OperationDefinitions => ImmutableArray<IOperationDefinitionSymbol>.CastUp(OperationDefinitions);

        /// <summary>
        /// Reports the super type errors first, then this type's share of the process definition's
        /// messages, and then whatever the base collects.
        /// </summary>
        internal override void CollectMessages(MessageCollectionContext context)
        {
            // Context messages - signatures conflicts etc.
            foreach (var m in FSuperTypeMessages)
            {
                context.Report(m);
            }

            // Get the messages of the target node and link them to this one
            if (PatchReference.Dereference(context.Compilation) is PatchSymbol patchSymbol &&
                patchSymbol.Symbols.OfType<PatchedProcessDefinitionSymbol.ReferenceSymbol>().FirstOrDefault()?.Dereference(context.Compilation) is PatchedProcessDefinitionSymbol processDefinition)
            {
                var id = processDefinition.UniqueId;
                foreach (var m in context.GetMessages(processDefinition))
                {
                    if (m.Location == id) // Only take those that point directly to it - not the content inside
                        context.Report(NewMessage(Element, m.Severity, m.What, m.Why, m.How, m.Ignore));
                }
            }

            base.CollectMessages(context);
        }

        /// <summary>
        /// Only methods and field getters and setters can be mapped onto a non-patched interface;
        /// any other member kind blocks implementing it.
        /// </summary>
        static bool IsSupportedInterfaceMember(MemberType type)
        {
            return type switch
            {
                MemberType.Method => true,
                MemberType.FieldGetter => true,
                MemberType.FieldSetter => true,
                _ => false
            };
        }

        /// <summary>
        /// Operations come first, followed by the patch reference, which is always the last entry.
        /// </summary>
        IEnumerable<ISymbol> GetSymbols()
        {
            foreach (var s in OperationDefinitions)
                yield return s; // Do not return as ISymbol here, because we want the covariant array of the operations

            yield return PatchReference;
        }

        /// <summary>
        /// Checks each super type annotation in turn. Unresolved, non-concrete or dummy types,
        /// non-interfaces, immutable interfaces on mutable types, interfaces with unsupported
        /// members and self-inheritance each add an error and skip the annotation. An unused type
        /// is still added after its error. hasDisposable is set when Disposable appears among the
        /// accepted annotations.
        /// </summary>
        void GetImplicitElements(TypeMasterPatchSymbol patch, HashSet<IConcreteTypeSymbol> builder, IPlatformTypes platformTypes, ImmutableArray<Message>.Builder messages, out bool hasDisposable)
        {
            var disposable = platformTypes.Disposable;
            hasDisposable = false;

            foreach (var typeRef in patch.SuperTypeAnnotations)
            {
                var result = typeRef.ResolveResult;
                if (!result.Success)
                {
                    // Reuses the resolver's own error text rather than composing a new one.
                    messages.Add(NewMessage(Node, MessageSeverity.Error, result.ErrorMessage, default(bool?)));
                    continue;
                }

                if (typeRef.ResolvedType is not IConcreteTypeSymbol type || type.IsDummy())
                {
                    messages.Add(NewError($"{typeRef.Reference} couldn't be resolved."));
                    continue;
                }

                if (!type.IsInterface)
                {
                    messages.Add(NewError($"{type} is not an interface."));
                    continue;
                }

                // Don't allow immutable interfaces for a mutable type
                if (!IsImmutableDefinition && type.IsImmutable())
                {
                    messages.Add(NewError($"A mutable type must not implement the immutable interface {type}."));
                    continue;
                }

                // Only non-patched interfaces are checked against IsSupportedInterfaceMember;
                // patched ones pass without this check.
                var isPatched = type.IsPatched;
                if (!isPatched)
                {
                    // In case the interface does not require any state we may be able to implement it in the target representation
                    if (type.UninstantiateAndUnspecialize().OperationDefinitions.Any(o => !IsSupportedInterfaceMember(o.MemberType)))
                    {
                        messages.Add(NewError($"Can't implement interface {type.Name} because not all its members are supported by backend."));
                        continue;
                    }
                }

                // Don't add self to the list of super types
                if (Equals(type.UninstantiateAndUnspecialize(), this))
                {
                    messages.Add(NewError($"{type.Name} can't inherit from itself."));
                    continue;
                }

                if (type.IsUnused)
                {
                    // Check if type args is the cause or that this type is unused
                    if (type.Definition is null || type.Definition.IsUnused)
                    {
                        messages.Add(NewError($"{type} is marked as unused."));
                    }
                    else
                    {
                        messages.Add(NewError($"The arguments of {type} either can't be infered or are marked as unused."));
                    }
                }

                // Check if Dispose is already included
                if (!hasDisposable && type.Equals(disposable))
                {
                    hasDisposable = true;
                }

                builder.Add(type);

                Message NewError(string text) => 
                    NewMessage(Node, MessageSeverity.Error, text);
            }

            // Make sure it's always implementing object and IVLObject
            builder.Add(platformTypes.Object);
            builder.Add(platformTypes.IVLObject);
        }

        private void GetPropertiesAndStaticOperations(PatchSymbol patch, ref BuildItem item)
        {
            using var operations = Pooled.GetHashSet<string>();
            using var getters = Pooled.GetDictionary<string, (IOperationDefinitionSymbol, ITypeSymbol)>();
            using var setters = Pooled.GetDictionary<string, (IOperationDefinitionSymbol, ITypeSymbol)>();
            foreach (var op in OperationDefinitions)
            {
                // An operation is tested as a getter first; the two signatures differ in input
                // count, so it cannot match both.
                if (IsProperty(op, out var propertyName, out var propertyType))
                {
                    if (!getters.Value.ContainsKey(propertyName))
                    {
                        getters.Value.Add(propertyName, (op, propertyType));
                        operations.Value.Add(propertyName);
                    }
                }
                else if (IsPropertySetterOperation(op, out propertyName, out propertyType))
                {
                    if (!setters.Value.ContainsKey(propertyName))
                    {
                        setters.Value.Add(propertyName, (op, propertyType));
                        operations.Value.Add(propertyName);
                    }
                }
            }

            var properties = Pooled.GetArrayBuilder<IPropertySymbol>();
            foreach (var s in patch.GetSymbols())
            {
                // Slots without a getter or setter produce no property.
                if (s is ISlotSymbol slot && !slot.IsAutoGenerated)
                {
                    // For now we only expose slots that are at least created by a getter/setter - we might extend this in the future
                    var name = slot.Name;
                    if (!string.IsNullOrEmpty(name))
                    {
                        var normalized = name.Replace(" ", string.Empty);
                        
                        var (getter, getterType) = getters.Value.ValueOrDefault(normalized);
                        var (setter, setterType) = setters.Value.ValueOrDefault(normalized);

                        // Don't expose properties with incompatible setter/getter types
                        if (getter != null)
                        {
                            if (setter != null &&
                                setterType.Equals(getterType))
                            {
                                properties.Add(new PropertySymbol(this, name, getterType) { Getter = getter, Setter = setter });
                            }
                            else
                            {
                                properties.Add(new PropertySymbol(this, name, getterType) { Getter = getter });
                            }
                        }
                        else if (setter != null)
                        {
                            properties.Add(new PropertySymbol(this, name, setterType) { Setter = setter });
                        }
                    }
                }
            }

            Properties = properties.ToImmutableAndFree();
        }

        // Checks if an operation definition has the signature of a static property getter: MyProperty get(MySelf)
        internal static bool IsProperty(IOperationDefinitionSymbol operation, out string propertyName, out ITypeSymbol propertyType)
        {
            // Requires one state input, a state output first and the value as the second output.
            if (operation.IsBoundToType &&
                operation.Inputs.Length == 1 &&
                operation.Inputs[0].IsState &&
                operation.Outputs.Length == 2 &&
                operation.Outputs[0].IsState)
            {
                propertyName = operation.Name.NamePart;
                propertyType = operation.Outputs[1].Type;
                if (propertyName.StartsWith("Get"))
                {
                    propertyName = propertyName.Substring(3);
                }
                return propertyName.Length > 0;
            }

            propertyName = null;
            propertyType = null;
            return false;
        }

        // Checks if an operation definition has the signature of a static property setter: MyProperty set(MySelf, Foo)
        internal static bool IsPropertySetterOperation(IOperationDefinitionSymbol operation, out string propertyName, out ITypeSymbol propertyType)
        {
            if (operation.IsBoundToType &&
                operation.Inputs.Length == 2 &&
                operation.Inputs[0].IsState &&
                operation.Outputs.Length == 1 &&
                operation.Outputs[0].IsState)
            {
                var name = operation.Name.NamePart;
                if (name != null && name.StartsWith("Set"))
                {
                    propertyName = name.Substring(3);
                    propertyType = operation.Inputs[1].Type;
                    return propertyName.Length > 0;
                }
            }

            propertyName = null;
            propertyType = null;
            return false;
        }

        /// <summary>
        /// Collects type variables from the patch content, the super types, every sub patch pin for
        /// interfaces, and the pins of Create and CreateDefault. Unused type variables are removed.
        /// For non-interfaces the remaining TypeParameterSymbol instances are marked invariant.
        /// </summary>
        ImmutableArray<ITypeParameterSymbol> GetImplicitTypeParameters(PatchSymbol patch, IEnumerable<IConcreteTypeSymbol> superTypes, IConcreteTypeSymbol typeToAvoid)
        {
            var builder = Pooled.GetHashSet<ITypeParameterSymbol>();

            GetImplicitTypeParameters(patch, builder.Value, typeToAvoid);

            foreach (var superType in superTypes)
                superType.GetAllTypeVars(true, builder.Value);

            if (IsInterface)
            {
                // Look for generic interface types which are only used in the patches of the non existing implementation
                foreach (var subPatch in patch.Patches)
                    foreach (var pin in subPatch.Pins)
                        pin.Type.GetAllTypeVars(true, builder.Value, typeToAvoid);
            }

            // Factory methods provide a little bit of info which type parameters are required
            foreach (var subPatch in patch.Patches)
            {
                if (subPatch.Name == "Create" || subPatch.Name == "CreateDefault")
                {
                    foreach (var pin in subPatch.Pins)
                        pin.Type.GetAllTypeVars(true, builder.Value, typeToAvoid);
                }
            }

            builder.Value.RemoveWhere(t => t.IsUnused);

            if (!IsInterface)
            {
                foreach (var typeParameter in builder.Value.OfType<TypeParameterSymbol>())
                    typeParameter.SetInvariantByCompiler();
            }

            return builder.ToImmutableArrayAndFree();
        }

        /// <summary>
        /// Walks the patch recursively. Slots contribute their type. Nodes contribute the state
        /// type of a process definition, non-state inputs, non-accumulator control points and,
        /// through the recursion, their nested patches. Each nested patch must be a PatchSymbol or
        /// the cast throws.
        /// </summary>
        internal static void GetImplicitTypeParameters(PatchSymbol patch, HashSet<ITypeParameterSymbol> set, IConcreteTypeSymbol typeToAvoid)
        {
            foreach (var symbol in patch.GetSymbols())
            {
                switch (symbol)
                {
                    case ISlotSymbol slot:
                        slot.Type.GetAllTypeVars(true, set, typeToAvoid);
                        break;
                    case INodeSymbol node:
                        var nodeDefinition = node.NodeDefinition;
                        if (nodeDefinition is IProcessDefinitionSymbol p)
                            p.StateType.GetAllTypeVars(true, set, typeToAvoid);
                        foreach (var i in nodeDefinition.Inputs)
                            if (i.PinGroupKind != PinGroupKind.State)
                                i.Type.GetAllTypeVars(true, set, typeToAvoid);
                        foreach (var c in node.InputControlPoints)
                            if (!c.IsAccumulator)
                                c.InnerType.GetAllTypeVars(true, set, typeToAvoid);
                        foreach (var c in node.OutputControlPoints)
                            if (!c.IsAccumulator)
                                c.InnerType.GetAllTypeVars(true, set, typeToAvoid);
                        foreach (var subPatch in node.Patches)
                            GetImplicitTypeParameters((PatchSymbol)subPatch, set, typeToAvoid);
                        break;
                }
            }
        }

        /// <summary>
        /// Rebuilds the list in sub patch order; operations whose sub patch is gone are dropped,
        /// and only layer operations receive InitFrom.
        /// </summary>
        void InitOperations(PatchSymbol patch, BuildItem item)
        {
            var builder = Pooled.GetArrayBuilder<OperationDefinitionSymbol>();
            foreach (var p in patch.Patches)
            {
                var operation = OperationDefinitions.FirstOrDefault(x => IsSamePatch(x.Element as IPatch, p.Element))
                    ?? new LayerOperationDefinitionSymbol(this, patch.Element, p.Element, IsFlexibleContainer);
                builder.Add(operation);
                if (operation is LayerOperationDefinitionSymbol layerOperation)
                    layerOperation.InitFrom(item, p, patch);
            }
            OperationDefinitions = builder.ToImmutableAndFree();
        }

        /// <summary>
        /// A set SerializedId on the first patch decides the match; otherwise names are compared,
        /// so renaming an id-less patch creates a new operation.
        /// </summary>
        internal static bool IsSamePatch(IPatch a, IPatch b)
        {
            if (a.SerializedId != null)
                return a.SerializedId == b.SerializedId;
            return a.Name == b.Name;
        }

        /// <summary>
        /// Collects the node parameters of all virtual operations onto the type, then orders them
        /// by NodeComparer hash code rather than hash set order. Types that aren't patched return
        /// empty and leave their operations untouched.
        /// </summary>
        ImmutableArray<INodeDefinitionSymbol> GetAllOperationsNodeParameters(PatchSymbol patch, ref BuildItem item)
        {
            // Not patched types are allowed
            if (!IsPatched)
                return ImmutableArray<INodeDefinitionSymbol>.Empty;

            using var nodeParameters = Pooled.GetHashSet<INodeDefinitionSymbol>();

            // Get all node parameters
            foreach (var operation in OperationDefinitions.OfType<OperationDefinitionSymbol>())
            {
                if (operation.IsVirtual)
                {
                    nodeParameters.Value.AddRange(operation.NodeParameters);
                    operation.SetNodeParameters(null);
                }
            }

            return nodeParameters.Value.OrderBy(SignatureComparer.NodeComparer.Default.GetHashCode).ToImmutableArray();
        }
    }
}
