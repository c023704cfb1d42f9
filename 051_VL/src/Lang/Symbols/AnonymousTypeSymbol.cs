/*
 * Builds the type symbol for an anonymous type owned by a patched node, naming it from the
 * parent's name, an optional region local id and an index. Most members are constants or forward
 * to Parent. The only supertype is the platform object type. The category, the metadata name and
 * the type parameters are computed lazily and cached. Type parameters come from the type variables
 * of the non-static slots in the parent's first patch, and only once the symbol is published and
 * not bound to a containing type.
 */
using VL.Core;
using System;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;
using Microsoft.CodeAnalysis;
using VL.Model;

namespace VL.Lang.Symbols
{
    [DebuggerDisplay("{GetDebugInfo}")]
    internal sealed class AnonymousTypeSymbol : IConcreteTypeSymbol
    {
        private ImmutableArray<ITypeParameterSymbol> FParameters;
        internal ImmutableArray<IConcreteTypeSymbol> FDirectSuperTypes;
        private CategoryAndSmell FParentCategory;
        private CategoryAndSmell FDefaultCategoryForNodes;
        private string FMetadataName;

        internal AnonymousTypeSymbol(IDefinitionSymbol definition, IConcreteTypeSymbol containingType, PatchedNodeSymbol parent, int i)
        {
            ContainingType = containingType;
            Parent = parent;

            // Local id is 0 when the definition is not a region operation definition, or when it
            // is null.
            var localId = (definition as RegionOperationDefinitionSymbol)?.LocalId ?? 0;

            // With parent "Foo" and i = 2, a local id of 3 gives "Foo_3_2", while a local id of 0
            // or less gives "Foo_2".
            if (localId > 0)
            {
                Name = $"{parent.Name}_{localId}_{i}";
            }
            else
            {
                Name = $"{parent.Name}_{i}";
            }

            // AllSuperTypes returns this same array, so the hierarchy is just the platform object
            // type.
            FDirectSuperTypes = ImmutableArray.Create(PlatformTypes.Object);
        }

        public bool IsPublished { get; set; }
        public PatchedNodeSymbol Parent { get; }
        public uint TracingId => Parent.TracingId;
        public string PersistentId => Parent.PersistentId;
        public ImmutableArray<IConcreteTypeSymbol> AllSuperTypes => DirectSuperTypes;
        public ImmutableArray<ITypeSymbol> Arguments => ImmutableArray<ITypeSymbol>.Empty;
        public bool TypeParametersAreExplicitIfAny => false;
        public IConcreteTypeSymbol ContainingType { get; }
        /// <summary>
        /// Cached in the field on first read; a null result is recomputed on each read.
        /// </summary>
        public CategoryAndSmell DefaultCategoryForNodes => FDefaultCategoryForNodes ?? (FDefaultCategoryForNodes = Category.GetCategoryAndSmell(Name, ParentCategory, SymbolSmell.Default));
        public ImmutableArray<IConcreteTypeSymbol> DirectSuperTypes => FDirectSuperTypes;
        public IElement Element => Parent.Element;
        public bool HasImmutableDefinition => IsImmutableDefinition;
        /// <summary>
        /// With no containing type the kind falls back to RecordType, which in turn drives
        /// IsImmutableDefinition.
        /// </summary>
        public ElementKind Kind => ContainingType?.Kind ?? ElementKind.RecordType;
        public MemberType MemberType => MemberType.Type;
        public string Summary => null;
        public string Remarks => null;
        public ImmutableArray<string> Tags => ImmutableArray<string>.Empty;
        public System.Collections.Generic.IEnumerable<IConcreteTypeSymbol> Interfaces => DirectSuperTypes.Where(t => t.IsInterface());
        public bool IsAllowedInTypeConstraint => false;
        public bool IsRefLikeType => false;
        public bool IsAbstract => false;
        public bool IsBoundToType => ContainingType != null;
        public bool IsInterface => false;
        /// <summary>
        /// Goes through Parameters, so it stays false while the symbol is not published.
        /// </summary>
        public bool IsGeneric => Parameters.Any();
        public bool IsImmutableDefinition => Kind.HasFlagFast(ElementKind.ImmutableTypeFlag);
        public bool IsNested => true;
        public bool IsUnused => false;
        public bool IsTypeInstance => false;
        public bool IsValueType => false;
        public bool IsForeign => false;
        public bool IsStatic => false;
        public bool IsTuple => false;
        public uint Rank => 0;
        public string Name { get; }
        public string MetadataName => FMetadataName ?? (FMetadataName = Name.GetNameForTextualCode());
        public SymbolSmell Smell => SymbolSmell.Default;
        /// <summary>
        /// Fallback order: the containing type's default node category, then the nearest top-level
        /// definition ancestor's parent category, then the root category.
        /// </summary>
        public CategoryAndSmell ParentCategory => FParentCategory ?? (FParentCategory = ContainingType?.DefaultCategoryForNodes ?? Parent.GetAncestor<IPatchedTopLevelDefinitionSymbol>()?.ParentCategory ?? CategoryAndSmell.Root);
        public ISymbolSource SymbolSource => Parent.SymbolSource;
        public DocSymbols DocSymbols => Parent.DocSymbols;
        public IPlatformTypes PlatformTypes => Parent.PlatformTypes;
        public ImmutableArray<IOperationDefinitionSymbol> OperationDefinitions => ImmutableArray<IOperationDefinitionSymbol>.Empty;

        public ImmutableArray<ITypeParameterSymbol> Parameters
        {
            get
            {
                // Nothing is cached on this path, so a later read after IsPublished becomes true
                // still computes the real parameters.
                if (!IsPublished)
                    return ImmutableArray<ITypeParameterSymbol>.Empty;

                // A default array means the parameters have not been computed yet; once stored,
                // later reads return the cached array.
                if (FParameters.IsDefault)
                    return InterlockedHelper.Init(ref FParameters, Compute());

                return FParameters;

                ImmutableArray<ITypeParameterSymbol> Compute()
                {
                    // A type bound to a containing type gets no parameters of its own.
                    if (IsBoundToType == false)
                    {
                        var set2 = Pooled.GetHashSet<ITypeParameterSymbol>();
                        foreach (var slot in slotsFromMasterPatch())
                        {
                            slot.Type.GetAllTypeVars(inDepth: true, set2.Value);
                        }

                        // Type variables marked unused are dropped before the set is frozen.
                        set2.Value.RemoveWhere(t => t.IsUnused);
                        return set2.ToImmutableArrayAndFree();
                    }

                    return ImmutableArray<ITypeParameterSymbol>.Empty;
                }
            }
        }

        INodeDefinition IDefinitionSymbol.Node => Parent.Element as INodeDefinition;
        bool IDefinitionSymbol.IsPatched => true;
        IConcreteTypeSymbol IConcreteTypeSymbol.Definition => null;
        IConcreteTypeSymbol IConcreteTypeSymbol.ForwardedType => Dummy.TypeSymbol;
        ImmutableArray<IOperationDefinitionSymbol> IConcreteTypeSymbol.OperationDefinitions => OperationDefinitions;
        ISymbol ISymbol.Parent => Parent;
        public ImmutableArray<IFieldDefinitionSymbol> Fields => ImmutableArray<IFieldDefinitionSymbol>.Empty;
        ImmutableArray<IConcreteTypeSymbol> IConcreteTypeSymbol.NestedTypes => ImmutableArray<IConcreteTypeSymbol>.Empty;
        ImmutableArray<INodeDefinitionSymbol> IConcreteTypeSymbol.NodeParameters => ImmutableArray<INodeDefinitionSymbol>.Empty;

        /// <summary>
        /// Reference equality: two anonymous types are equal only if they are the same instance.
        /// </summary>
        public bool Equals(ITypeSymbol other) => this == other;
        public T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit((IConcreteTypeSymbol)this);
        public override string ToString() => this.GetInfoString();
        private string GetDebugInfo => base.ToString() + " " + Name;

        NameAndVersion ICategorizableSymbol.Name => (NameAndVersion)Name;
        public ImmutableArray<Message> Messages => ImmutableArray<Message>.Empty;
        public IConcreteTypeSymbol MonadicFactoryType { get => Dummy.TypeSymbol; }

        private System.Collections.Generic.IEnumerable<ISlotSymbol> slotsFromMasterPatch()
        {
            // Only the first patch is examined, and only when it is a master patch; otherwise no
            // slots are returned.
            var parentPatch = Parent.Patches.FirstOrDefault();
            var masterPatch = parentPatch as MasterPatchSymbol;
            // Static slots are skipped, so their types add no type parameters.
            return masterPatch?.GetSlots().Where(s => !s.IsStatic) ?? Enumerable.Empty<ISlotSymbol>();
        }
    }
}
