/*
 * Base for node definitions that wrap another, lifted definition resolved through LiftedReference.
 * Almost every member forwards to LiftedDefinition on each read, without caching. Subclasses
 * supply the reference and typed equality, and they may override Kind, Inputs, Outputs and
 * IsUnused. Some members are fixed: the body is a dummy patch, the definition is never foreign,
 * pins are always ready and there are no slots. Hash codes come from the lifted definition alone.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using VL.Core;
using VL.Model;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// The self-referencing constraint lets Equals(object) cast to the concrete subclass and route
    /// to its typed Equals.
    /// </summary>
    abstract class BaseLifting<TLifting> : ILiftingNodeDefinition, IEquatable<TLifting> where TLifting : BaseLifting<TLifting>
    {
        /// <summary>
        /// These explicit interface members pass this to the shared default helpers for each
        /// interface.
        /// </summary>
        global::VL.Lang.Symbols.IPatchSymbol? global::VL.Lang.Symbols.ISymbol.AssignedTo => global::VL.Lang.Symbols.ISymbolDefaults.AssignedTo(this);

        global::System.Func<bool>? global::VL.Lang.Symbols.INodeDefinitionSymbol.OpenEditorAction => global::VL.Lang.Symbols.INodeDefinitionSymbolDefaults.OpenEditorAction(this);

        string global::VL.Lang.Symbols.ICategorizableSymbol.FilePath => global::VL.Lang.Symbols.ICategorizableSymbolDefaults.FilePath(this);

        string global::VL.Lang.Symbols.ICategorizableSymbol.LookupKey => global::VL.Lang.Symbols.ICategorizableSymbolDefaults.LookupKey(this);

        public BaseLifting(IPlatformTypes platformTypes)
        {
            PlatformTypes = platformTypes;
        }

        public IPlatformTypes PlatformTypes { get; }
        /// <summary>
        /// Resolved again through the reference on every access.
        /// </summary>
        public INodeDefinitionSymbol LiftedDefinition => LiftedReference.ResolvedSymbol;
        public abstract INodeReferenceSymbol LiftedReference { get; }
        public virtual ElementKind Kind => LiftedDefinition.Kind;
        public MemberType MemberType => LiftedDefinition.MemberType;
        public ImmutableArray<ElementKind> ApplicationKinds => LiftedDefinition.ApplicationKinds;
        public NameAndVersion Name => LiftedDefinition.Name;
        public string MetadataName => LiftedDefinition.MetadataName;
        public SymbolSmell Smell => LiftedDefinition.Smell;
        public virtual ImmutableArray<IPinDefinitionSymbol> Inputs => LiftedDefinition.Inputs;
        public virtual ImmutableArray<IPinDefinitionSymbol> Outputs => LiftedDefinition.Outputs;
        public IPatchSymbol Body => Dummy.PatchSymbol;
        public IConcreteTypeSymbol ContainingType => LiftedDefinition.ContainingType;
        public CategoryAndSmell DefaultCategoryForNodes => LiftedDefinition.DefaultCategoryForNodes;
        public DocSymbols DocSymbols => LiftedDefinition.DocSymbols;
        public IElement Element => LiftedDefinition.Element;
        public uint TracingId => LiftedDefinition.TracingId;
        public bool IsAdaptiveLeave => LiftedDefinition.IsAdaptiveLeave;
        public bool IsAtomic => LiftedDefinition.IsAtomic;
        public bool IsBoundToType => LiftedDefinition.IsBoundToType;
        public bool IsGeneric => LiftedDefinition.IsGeneric;
        public bool IsPatched => LiftedDefinition.IsPatched;
        public virtual bool IsUnused => LiftedDefinition.IsUnused;
        public bool IsForeign => false;
        public bool PinsAreReady => true;
        public INodeDefinition Node => LiftedDefinition.Node;
        public ImmutableArray<Message> Messages => LiftedDefinition.Messages;
        public ImmutableArray<INodeDefinitionSymbol> NodeParameters => LiftedDefinition.NodeParameters;
        public ISymbol Parent => LiftedDefinition.Parent;
        public CategoryAndSmell ParentCategory => LiftedDefinition.ParentCategory;
        public string Remarks => LiftedDefinition.Remarks;
        public bool ShowCategory => LiftedDefinition.ShowCategory;
        public string Summary => LiftedDefinition.Summary;
        public ISymbolSource SymbolSource => LiftedDefinition.SymbolSource;
        public ImmutableArray<string> Tags => LiftedDefinition.Tags;
        public ImmutableArray<ITypeSymbol> TypeArguments => LiftedDefinition.TypeArguments;
        public ImmutableArray<ITypeParameterSymbol> TypeParameters => LiftedDefinition.TypeParameters;
        public Category MetadataCategory => LiftedDefinition.MetadataCategory;
        public NameAndVersion OriginalName => LiftedDefinition.OriginalName;
        public CategoryAndSmell OriginalCategory => LiftedDefinition.OriginalCategory;
        public bool HasIndirectionInTargetCode => LiftedDefinition.HasIndirectionInTargetCode;
        public ImmutableArray<AttributeData> Attributes => LiftedDefinition.Attributes;
        public UniqueId UniqueId => LiftedDefinition.UniqueId;
        /// <summary>
        /// Exposes the name-and-version as a plain string for INamedSymbol.
        /// </summary>
        string INamedSymbol.Name => (string)Name;

        public T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit((INodeDefinitionSymbol)this);

        public IRegionDefinitionSymbol Region => LiftedDefinition.Region;

        /// <summary>
        /// An object of another type becomes null through the cast, so the typed Equals must handle
        /// null.
        /// </summary>
        public override sealed bool Equals(object obj) => Equals(obj as TLifting);
        /// <summary>
        /// Stays consistent only if the subclass's Equals requires equal lifted definitions, which
        /// HigherOrderRegionLifting does.
        /// </summary>
        public override sealed int GetHashCode() => LiftedDefinition.GetHashCode();
        public abstract bool Equals(TLifting other);

        /// <summary>
        /// Liftings contribute no slots; the node argument is ignored.
        /// </summary>
        public IEnumerable<ISlotSymbol> GetSlots(INodeSymbol node)
        {
            return Array.Empty<ISlotSymbol>();
        }
    }
}
