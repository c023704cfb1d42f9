/*
 * Builds the symbol for a patched product type from a model Node, turning the node's patch into
 * member operations, an optional process definition, fields and type parameters. CreateSubPatches
 * pairs each type-bound interface operation with the subpatch of the same name, then adds the
 * remaining subpatches, and creates a Create subpatch in the model patch when none was found. Most
 * derived data, such as supertypes, fields, type parameters, referenced definitions, unification
 * and the symbol map, is held in a backing field that is passed by reference to
 * InterlockedHelper.CacheNoLock together with its factory method. Kind always carries the Pad
 * flag, and whether it is the immutable variant depends on whether the node is a record or
 * container definition.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Model;

namespace VL.Lang.Symbols
{
    internal sealed class PatchedProductTypeSymbol : PatchedMasterPatchSymbol, IPatchedProductTypeSymbol
    {
        /// <summary>
        /// Top-level form: there is no parent symbol, so SymbolSource must be passed in, and the
        /// symbol's patch is the node's single patch.
        /// </summary>
        public PatchedProductTypeSymbol(DocSymbols symbolSource, Node node)
            : base(null, node.SinglePatch)
        {
            SymbolSource = symbolSource;
            Node = node;
        }

        /// <summary>
        /// Nested form: SymbolSource is taken from the parent, so a nested type resolves names
        /// against the same document symbols as its enclosing type.
        /// </summary>
        public PatchedProductTypeSymbol(PatchedSymbol parent, Node node)
            : base(parent, node.SinglePatch)
        {
            SymbolSource = parent.SymbolSource;
            Node = node;
        }

        public override VL.Model.NameAndVersion Name => Node.Name;
        public override DocSymbols SymbolSource { get; }
        public override IPatchedTopLevelDefinitionSymbol ContainingDefinition => this;

        /// <summary>
        /// For example, a record node yields ImmutableProductTypeDefinition | Pad and a plain class
        /// node yields ProductTypeDefinition | Pad.
        /// </summary>
        public override ElementKind Kind =>
            (IsImmutableDefinition ? ElementKind.ImmutableProductTypeDefinition : ElementKind.ProductTypeDefinition) | ElementKind.Pad; // Since we have no gui, emulate pad-like behavior

        public override TaggedInfo Info => Node?.Info ?? TaggedInfo.Empty;

        public IEnumerable<IInterfaceTypeSymbol> Interfaces => DirectSuperTypes.OfType<IInterfaceTypeSymbol>();

        private ImmutableArray<Message<ElementId>> FMessages;

        private ImmutableArray<PatchedProcessDefinitionSymbol> FProcessDefinitions;
        /// <summary>
        /// Holds zero or one entry, because CreateProcessNodes yields at most once.
        /// </summary>
        public ImmutableArray<PatchedProcessDefinitionSymbol> ProcessDefinitions => InterlockedHelper.CacheNoLock(ref FProcessDefinitions, CreateProcessNodes);

        private ImmutableArray<PatchedMemberOperationDefinitionSymbol> FOperationDefinitions;
        /// <summary>
        /// Keeps the order of CreateSubPatches: operations that implement interface operations come
        /// first, then the remaining subpatches, then any Create that had to be added.
        /// </summary>
        public ImmutableArray<PatchedMemberOperationDefinitionSymbol> OperationDefinitions => InterlockedHelper.CacheNoLock(ref FOperationDefinitions,
            () => SubPatches.OfType<PatchedMemberOperationDefinitionSymbol>());

        private ImmutableArray<IFieldDefinitionSymbol> FFields;
        public ImmutableArray<IFieldDefinitionSymbol> Fields => InterlockedHelper.CacheNoLock(ref FFields, GetFields);

        public bool IsValueType => Kind.HasFlag(ElementKind.ValueTypeFlag);

        private ImmutableArray<TypeParameterSymbol> FTypeParameters;
        /// <summary>
        /// For a non-generic patch, this returns an empty array without calling GetTypeParameters
        /// or filling FTypeParameters.
        /// </summary>
        public ImmutableArray<TypeParameterSymbol> Parameters => AreTypeParametersAllowed
            ? InterlockedHelper.CacheNoLock(ref FTypeParameters, GetTypeParameters)
            : ImmutableArray<TypeParameterSymbol>.Empty;

        private HashSet<ITypeParameterSymbol> FValidTypeParameters;
        public IReadOnlyCollection<ITypeParameterSymbol> ValidTypeParameters => InterlockedHelper.CacheNoLock(ref FValidTypeParameters, GetValidTypeParameters);

        /// <summary>
        /// Returns the first concrete type among this symbol's ancestors in the order GetAncestors
        /// gives them, or null when there is none.
        /// </summary>
        public IConcreteTypeSymbol ContainingType => this.GetAncestors().OfType<IConcreteTypeSymbol>().FirstOrDefault();

        /// <summary>
        /// An explicit default create takes precedence, then the first Create operation that has no
        /// inputs. When neither exists the result is null.
        /// </summary>
        public IOperationDefinitionSymbol DefaultCreate =>
            OperationDefinitions.FirstOrDefault(o => o.IsDefaultCreate) 
            ??
            OperationDefinitions.FirstOrDefault(n => n.IsACreate && n.Inputs.Length == 0);

        private IOperationDefinitionSymbol FDestructor;
        public IOperationDefinitionSymbol Destructor => InterlockedHelper.CacheNoLock(ref FDestructor, this.GetDestructor);

        public Node Node { get; }

        private HashSet<IPatchedDefinitionSymbol> FRawDirectlyReferencedDefinitions;
        public IReadOnlyCollection<IPatchedDefinitionSymbol> RawDirectlyReferencedDefinitions => InterlockedHelper.CacheNoLock(ref FRawDirectlyReferencedDefinitions, this.GetRawDirectlyReferencedDefinitions);

        private HashSet<IPatchedDefinitionSymbol> FRawIndirectlyReferencedDefinitions;
        public IReadOnlyCollection<IPatchedDefinitionSymbol> RawIndirectlyReferencedDefinitions => InterlockedHelper.CacheNoLock(ref FRawIndirectlyReferencedDefinitions, this.GetRawIndirectlyReferencedDefinitions);

        private HashSet<IDefinitionSymbol> FDirectlyReferencedDefinitions;
        public IReadOnlyCollection<IDefinitionSymbol> DirectlyReferencedDefinitions => InterlockedHelper.CacheNoLock(ref FDirectlyReferencedDefinitions, this.GetDirectlyReferencedDefinitions);

        private HashSet<IDefinitionSymbol> FIndirectlyReferencedDefinitions;
        public IReadOnlyCollection<IDefinitionSymbol> IndirectlyReferencedDefinitions => InterlockedHelper.CacheNoLock(ref FIndirectlyReferencedDefinitions, this.GetIndirectlyReferencedDefinitions);

        private HashSet<IPatchedNodeDefinitionSymbol> FAdaptiveDirectlyReferencedDefinitions;
        public IReadOnlyCollection<IPatchedNodeDefinitionSymbol> AdaptiveDirectlyReferencedDefinitions => InterlockedHelper.CacheNoLock(ref FAdaptiveDirectlyReferencedDefinitions, this.GetAdaptiveDirectlyReferencedDefinitions);

        private HashSet<IPatchedNodeDefinitionSymbol> FAdaptiveIndirectlyReferencedDefinitions;
        public IReadOnlyCollection<IPatchedNodeDefinitionSymbol> AdaptiveIndirectlyReferencedDefinitions => InterlockedHelper.CacheNoLock(ref FAdaptiveIndirectlyReferencedDefinitions, this.GetAdaptiveIndirectlyReferencedDefinitions);

        private bool? FIsRecursive;
        public bool IsRecursive => InterlockedHelper.CacheNoLock(ref FIsRecursive, this.GetIsRecursive);

        private Dictionary<ElementId, PatchedSymbol> FSymbolMap;
        public IReadOnlyDictionary<ElementId, PatchedSymbol> SymbolMap => InterlockedHelper.CacheNoLock(ref FSymbolMap, this.CreateSymbolMap);

        private TypeUnification FUnificationResult;
        public TypeUnification UnificationResult => InterlockedHelper.CacheNoLock(ref FUnificationResult, this.Unify);

        private List<IGraphWithMessage> FGraphsWithMessages;
        public IReadOnlyCollection<IGraphWithMessage> GraphsWithMessage => InterlockedHelper.CacheNoLock(ref FGraphsWithMessages, this.GetGraphsWithMessage);

        private Dictionary<ITypeSymbol, ITypeSymbol> FTypeMappings;
        /// <summary>
        /// Is built from UnificationResult, so the first read of TypeMappings also runs Unify if it
        /// has not run yet.
        /// </summary>
        public IReadOnlyDictionary<ITypeSymbol, ITypeSymbol> TypeMappings => InterlockedHelper.CacheNoLock(ref FTypeMappings, UnificationResult.GetTypeMappings);

        public IPatchedTopLevelDefinitionSymbol TopLevelDefinition => this;

        private ImmutableArray<IConcreteTypeSymbol> FDirectSuperTypes;
        public ImmutableArray<IConcreteTypeSymbol> DirectSuperTypes => InterlockedHelper.CacheNoLock(ref FDirectSuperTypes, GetSuperTypes);

        private ImmutableArray<IConcreteTypeSymbol> FAllSuperTypes;
        public ImmutableArray<IConcreteTypeSymbol> AllSuperTypes => InterlockedHelper.CacheNoLock(ref FAllSuperTypes, this.ComputeAllSuperTypes);

        public bool IsImmutableDefinition => Node.IsRecordDefinition || Node.Kind == ElementKind.ContainerDefinition;

        private ImmutableArray<IConcreteTypeSymbol> FNestedTypes;
        public IReadOnlyList<IConcreteTypeSymbol> NestedTypes => InterlockedHelper.CacheNoLock(ref FNestedTypes, () => 
            PatchAndDataflowHelpers.GetSafeDescendents(this).OfType<IPatchedNodeSymbol>().Select(n => n.PrivateHelperType).Where(t => t.IsNotDummy()));

        public bool HasImmutableDefinition => IsImmutableDefinition; // This is a bit of a hack, a mutable type can never have an immutable variant. But we normally would not want to call this in such a case anyways
        public override bool HiddenForGUI => IsFlexibleContainer;
        public bool IsTypeInstance => false;
        /// <summary>
        /// Requires a generic patch and at least one collected type parameter that is still in use.
        /// </summary>
        public bool IsGenericTypeDefinition => AreTypeParametersAllowed && Parameters.Any();
        public bool IsGeneric => IsGenericTypeDefinition;
        public bool IsNested => Parent != null;
        public bool AreTypeParametersAllowed => Patch.IsGeneric;
        public bool IsFlexibleContainer => Node.Kind == ElementKind.ContainerDefinition;
        IReadOnlyList<ITypeParameterSymbol> IConcreteTypeSymbol.Parameters => Parameters;
        IReadOnlyList<IOperationDefinitionSymbol> IConcreteTypeSymbol.OperationDefinitions => OperationDefinitions;
        IReadOnlyList<IProcessDefinitionSymbol> IConcreteTypeSymbol.ProcessDefinitions => ProcessDefinitions;
        IReadOnlyList<IFieldDefinitionSymbol> IConcreteTypeSymbol.Fields => Fields;
        /// <summary>
        /// A definition has no generic definition of its own and no arguments; instances that carry
        /// arguments come from CreateInstance.
        /// </summary>
        IConcreteTypeSymbol IConcreteTypeSymbol.Definition => null;
        IReadOnlyList<ITypeSymbol> IConcreteTypeSymbol.Arguments => ImmutableList<ITypeSymbol>.Empty;

        /// <summary>
        /// The cast to IProductTypeSymbol selects the visitor's product-type overload.
        /// </summary>
        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit((IProductTypeSymbol)this);
        public T Dispatch<T>(ITypeVisitor<T> visitor) => visitor.Visit((IProductTypeSymbol)this);
        public ConcreteTypeInstanceSymbol CreateInstance(IReadOnlyList<ITypeSymbol> arguments, IConcreteTypeSymbol containingType) => new ProductTypeInstanceSymbol(this, arguments, containingType);

        /// <summary>
        /// Always yields host.Object first, then each interface from Node.Interfaces that passes
        /// every filter. Interfaces that are rejected are dropped without a message, so a mutable
        /// class that lists an interface with an immutable definition ends up with only Object and
        /// its other accepted interfaces.
        /// </summary>
        private IEnumerable<IConcreteTypeSymbol> GetSuperTypes()
        {
            var compilation = SymbolSource.Compilation;

            // Every type in VL is an object
            var host = SymbolSource.Compilation.Host;
            var scope = SymbolSource.TopLevelResolver;
            yield return host.Object;

            foreach (var interfaceTypeReference in Node.Interfaces)
            {
                // Checking both resolvable and unambiguously resolvable means a name that matches
                // several interfaces is skipped instead of being bound to one of them.
                if (interfaceTypeReference.IsResolvable<IInterfaceTypeSymbol>(scope) && interfaceTypeReference.IsUnAmbiguouslyResolvable<IInterfaceTypeSymbol>(scope))
                {
                    var interfaceTypeSymbol = interfaceTypeReference.Resolve<IInterfaceTypeSymbol>(scope);
                    if (interfaceTypeSymbol != null && 
                        interfaceTypeSymbol.IsFullyImported &&
                        (IsImmutableDefinition || !interfaceTypeSymbol.HasImmutableDefinition) && // Mutable types can not implement interfaces with immutable group definition
                        !interfaceTypeSymbol.IsGenericTypeDefinition &&
                        !interfaceTypeSymbol.OperationDefinitions.Any(o => o.IsGeneric)) // Right now we do not support generic operations in interfaces
                    {
                        yield return interfaceTypeSymbol;
                    }
                }
            }
        }

        /// <summary>
        /// Yields a process symbol only when the patch has a process definition and that definition
        /// is public.
        /// </summary>
        private IEnumerable<PatchedProcessDefinitionSymbol> CreateProcessNodes()
        {
            var processNode = Patch.ProcessDefinition;
            if (processNode != null && processNode.IsPublic)
            {
                yield return new PatchedProcessDefinitionSymbol(this, processNode);
            }
        }

        internal override void PopulateSymbolMap(Dictionary<ElementId, PatchedSymbol> symbolMap)
        {
            base.PopulateSymbolMap(symbolMap);
            // The node itself is mapped to this type symbol, so looking up the node through
            // GetSymbol returns the type. Dictionary.Add throws if the base has already added the
            // same key.
            symbolMap.Add(Node, this);
        }

        public ISymbol GetSymbol(Element element)
        {
            return SymbolMap.ValueOrDefault(element);
        }

        protected override IPatchTemplate GetInstancedTemplate() => null; // Do not reference any template

        protected override IPatchTemplate GetUnifiedTemplate() => null; // Do not reference the unified variant either

        /// <summary>
        /// Process definition symbols follow the base symbols, so they are included even though
        /// they are not subpatches.
        /// </summary>
        protected override IEnumerable<ISymbol> CreateSymbols()
        {
            foreach (var symbol in base.CreateSymbols())
                yield return symbol;

            foreach (var processSymbol in ProcessDefinitions)
                yield return processSymbol;
        }

        /// <summary>
        /// For example, if an interface has a bound operation Update and the patch has subpatches
        /// Update, Foo and Create, the result is Update linked to the interface operation, then Foo
        /// and Create, and nothing is added. If the patch has no Update, FindIndex returns -1,
        /// ElementAtOrDefault gives null, and the symbol is built from the interface operation
        /// alone.
        /// </summary>
        protected override IEnumerable<PatchedPatchSymbol> CreateSubPatches()
        {
            var hasCreate = false;
            var remainingSubpatches = new List<Patch>(Patch.SubPatches);
            // Records operation names that have already been handled, so an operation name that
            // appears in several inherited interfaces is matched only once, using the first
            // interface.
            var implementedOperations = new HashSet<NameAndVersion>();

            foreach (var interf in TypeExtensions.GetInheritedInterfaces(this))
            {
                foreach (var interfOp in interf.OperationDefinitions.Where(o => o.IsBoundToType))
                {
                    if (implementedOperations.Add(interfOp.Name))
                    {
                        var index = remainingSubpatches.FindIndex(o => o.Name == interfOp.Name);
                        yield return new PatchedMemberOperationDefinitionSymbol(this, remainingSubpatches.ElementAtOrDefault(index), interfOp);
                        // Removing the matched subpatch stops the loop below from creating a
                        // second symbol for it.
                        if (index >= 0)
                            remainingSubpatches.RemoveAt(index);
                    }
                }
            }

            // hasCreate looks only at these leftover subpatches.
            foreach (var subpatch in remainingSubpatches)
            {
                yield return new PatchedMemberOperationDefinitionSymbol(this, subpatch, null);
                // Remember if any of them is a create method
                hasCreate |= subpatch.Name == NameAndVersion.Create;
            }

            if (!hasCreate)
            {
                // We do have a quasy-gui -> Thus a public create node is required
                var createPatch = Patch.GetOrAddSubPatch(NameAndVersion.Create);
                yield return new PatchedMemberOperationDefinitionSymbol(this, createPatch, null);
            }
        }

        /// <summary>
        /// A nested type is always reported as unused, whatever the base rule returns.
        /// </summary>
        protected override bool GetIsUnused() => base.GetIsUnused() || IsNested;

        /// <summary>
        /// Gathers type variables from the types of used slot descendants, from the unified source
        /// types of shared data hubs, and from the pins and control points of shared nodes. The
        /// same set is passed in and reassigned on each call, so results accumulate without
        /// duplicates.
        /// </summary>
        private IEnumerable<TypeParameterSymbol> GetTypeParameters()
        {
            var parameters = new HashSet<TypeParameterSymbol>();

            foreach (var child in this.GetDescendents().OfType<ISlotSymbol>().Where(s => !s.IsUnused))
            {
                parameters = child.Type.GetAllTypeVars<TypeParameterSymbol>(includeArguments: true, parameters);
            }

            foreach (var shardSymbol in SharedSymbols)
            {
                switch (shardSymbol)
                {
                    case IPatchedDataHubSymbol pe:
                        parameters = pe.UnifiedSourceType.GetAllTypeVars<TypeParameterSymbol>(includeArguments: true, parameters);
                        break;
                    case IPatchedNodeSymbol pn:
                        foreach (var pe in pn.Pins.Concat(pn.ControlPoints).OfType<IPatchedDataHubSymbol>())
                        {
                            parameters = pe.UnifiedSourceType.GetAllTypeVars<TypeParameterSymbol>(includeArguments: true, parameters);
                        }
                        break;
                }
            }

            // If the type is immutable then all type parameters used must be immutable
            if (!IsFlexibleContainer && IsImmutableDefinition)
            {
                foreach (var ty in parameters)
                    ty.MustBeImmutable |= IsImmutableDefinition;
            }

            // Type parameters that are marked unused are dropped only at this point, after
            // MustBeImmutable has been set.
            return parameters.Where(p => !p.IsUnused);
        }

        /// <summary>
        /// Differs from GetTypeParameters: it reads non-state pins of all subpatches and slots
        /// among this symbol's own Symbols rather than its descendants, skips slots with a null
        /// type, and does not filter out unused type variables.
        /// </summary>
        private HashSet<ITypeParameterSymbol> GetValidTypeParameters()
        {
            var validTypeVars = new HashSet<ITypeParameterSymbol>();

            foreach (var statePin in SubPatches.SelectMany(p => p.Pins).Where(p => !p.IsState)) // State stuff can not provide valid type vars to types!
                statePin.Type.GetAllTypeVars(includeArguments: true, validTypeVars);

            foreach (var symbol in Symbols.OfType<ISlotSymbol>())
            {
                if (symbol.Type is null)
                    continue;
                symbol.Type.GetAllTypeVars(includeArguments: true, validTypeVars);
            }

            return validTypeVars;
        }

        /// <summary>
        /// Only slots that are in use and have a field produce a field, in the order of Symbols.
        /// </summary>
        private IEnumerable<IFieldDefinitionSymbol> GetFields()
        {
            foreach (var slot in Symbols.OfType<ISlotSymbol>())
            {
                if (!slot.IsUnused && slot.Field != null)
                    yield return slot.Field;
            }
        }
    }
}
