/*
 * Wraps symbols in document-scoped counterparts, so anything reached from a wrapped symbol comes
 * back wrapped for the same DocSymbols and source flag: super types, interfaces, type arguments,
 * fields, operations and type parameters. ScopedSymbol holds the unscoped symbol and forwards most
 * members to it. ScopedNamedSymbol, ScopedDefinitionSymbol and ScopedTypeSymbol add name, category
 * and type members in layers, ending in sealed concrete-type and type-parameter wrappers. Identity
 * is borrowed from the unscoped symbol, so hash and equality ignore the scope. Related collections
 * are wrapped on first read and cached in ImmutableArray fields.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;
using VL.Core;
using VL.Core.Diagnostics;
using VL.Core.Import;
using VL.Core.Utils;
using VL.Lang.PublicAPI;
using VL.Model;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// This class is used to support `using` directives. A symbol which comes from a patch with `using`
    /// is wrapped in a ScopedSymbol.
    /// The point is to replace a symbol with another one on a code level, like for instance:
    /// `Class at Namespace` is produced from `using Namespace;Class` for any symbol which is originally defined in Namespace.
    /// Some of the symbols have an optional constructor parameter parent. When given
    /// it will be used instead of the parent of the unscoped symbol.
    /// </summary>

    [DebuggerDisplay("{GetDebugInfo}")]
    abstract class ScopedSymbol : ISymbol
    {
        /// <summary>
        /// Explicit interface members like this one pass the wrapper itself to the matching default
        /// helper, so the helper reads through this wrapper's members rather than the unscoped
        /// symbol's.
        /// </summary>
        global::VL.Lang.Symbols.IPatchSymbol? global::VL.Lang.Symbols.ISymbol.AssignedTo => global::VL.Lang.Symbols.ISymbolDefaults.AssignedTo(this);

        /// <summary>
        /// Rejects null arguments and an argument that is already a ScopedSymbol, so a wrapper
        /// never wraps another wrapper and Unscoped reaches a plain symbol.
        /// </summary>
        public ScopedSymbol(DocSymbols docSymbols, ISymbol unscopedSymbol, bool useDocSymbolsAsSource)
        {
            if (docSymbols == null)
                throw new ArgumentNullException(nameof(docSymbols));
            if (unscopedSymbol == null)
                throw new ArgumentNullException(nameof(unscopedSymbol));
            if (unscopedSymbol is ScopedSymbol)
                throw new ArgumentException($"{unscopedSymbol} is already scoped", nameof(unscopedSymbol));

            DocSymbols = docSymbols;
            FUnscoped = unscopedSymbol;
            UseDocSymbolsAsSource = useDocSymbolsAsSource;
        }

        /// <summary>
        /// Takes DocSymbols from the given parent and keeps the parent in FParent, which Parent
        /// then returns in place of the unscoped symbol's own parent.
        /// </summary>
        public ScopedSymbol(ISymbol parent, ISymbol unscopedSymbol, bool useDocSymbolsAsSource)
            : this(parent.DocSymbols, unscopedSymbol, useDocSymbolsAsSource)
        {
            FParent = parent;
        }

        public DocSymbols DocSymbols { get; }

        public IElement Element => Unscoped.Element;

        internal ISymbol FParent;

        public ISymbol Unscoped => FUnscoped;

        public UniqueId UniqueId => Unscoped.UniqueId;

        public ImmutableArray<AttributeData> Attributes => Unscoped.Attributes;
        protected readonly ISymbol FUnscoped;

        /// <summary>
        /// Chooses where SymbolSource points: true gives DocSymbols.AllSymbolsInScope, false the
        /// unscoped symbol's own source. The flag is handed on to the wrappers made by
        /// GetForwardType and by the cached collection members.
        /// </summary>
        public readonly bool UseDocSymbolsAsSource;

        /// <summary>
        /// Yields null when the unscoped symbol does not implement IInfo; Tags likewise falls back
        /// to an empty array when it is not an ITaggedInfo.
        /// </summary>
        public string Summary => (FUnscoped as IInfo)?.Summary;

        public string Remarks => (FUnscoped as IInfo)?.Remarks;

        public ImmutableArray<string> Tags => (FUnscoped as ITaggedInfo)?.Tags ?? ImmutableArray<string>.Empty;

        public uint TracingId => Unscoped.TracingId;

        public string PersistentId => Unscoped.PersistentId;

        public bool IsUnused => Unscoped.IsUnused;

        public abstract ElementKind Kind { get; }

        public abstract T Dispatch<T>(ISymbolVisitor<T> visitor);

        public bool IsForeign => false;

        public override string ToString() => this.GetInfoString();

        /// <summary>
        /// Hash and equality come from the unscoped symbol, so two wrappers around the same symbol
        /// are equal even with different DocSymbols or source flags. An object that is not a
        /// ScopedSymbol reaches Unscoped.Equals as null.
        /// </summary>
        public sealed override int GetHashCode() => Unscoped.GetHashCode();

        public sealed override bool Equals(object obj) => Equals(obj as ScopedSymbol);

        public bool Equals(ScopedSymbol other) => Unscoped.Equals(other?.Unscoped);

        public virtual SymbolSmell Smell => SymbolSmell.Default;

        /// <summary>
        /// FParent stays null when built through the DocSymbols constructor, and the unscoped
        /// symbol's parent is used then.
        /// </summary>
        public ISymbol Parent => FParent ?? FUnscoped.Parent;

        public ISymbolSource SymbolSource => UseDocSymbolsAsSource ? DocSymbols.AllSymbolsInScope : Unscoped.SymbolSource;

        private string GetDebugInfo => $"{GetType().ToString()} (Age: {DocSymbols.Compilation.Age}, Unscoped symbol: {Unscoped})";

        /// <summary>
        /// Maps a related type to its scoped form. The unscoped symbol itself, compared by
        /// reference, maps back to this wrapper instead of a new one, so self-references stay on
        /// this instance. Null stays null, and anything else is wrapped with this wrapper's
        /// DocSymbols and flag.
        /// </summary>
        protected ITypeSymbol GetForwardType(ITypeSymbol t)
        {
            if (t == Unscoped)
                return (ITypeSymbol)this;
            else if (t == null)
                return null;
            else
                return t.Scoped(DocSymbols, UseDocSymbolsAsSource);
        }

        /// <summary>
        /// Same three cases as the ITypeSymbol overload, returning the narrower type parameter
        /// type.
        /// </summary>
        protected ITypeParameterSymbol GetForwardType(ITypeParameterSymbol t)
        {
            if (t == Unscoped)
                return (ITypeParameterSymbol)this;
            else if (t == null)
                return null;
            else
                return t.Scoped(DocSymbols, UseDocSymbolsAsSource);
        }

        /// <summary>
        /// Same three cases again, returning the concrete type form used by supertypes, interfaces
        /// and containing types.
        /// </summary>
        protected IConcreteTypeSymbol GetForwardType(IConcreteTypeSymbol t)
        {
            if (t == Unscoped)
                return (IConcreteTypeSymbol)this;
            else if (t == null)
                return null;
            else
                return t.Scoped(DocSymbols, UseDocSymbolsAsSource);
        }
    }

    [DebuggerDisplay("{GetDebugInfo}")]
    abstract class ScopedNamedSymbol : ScopedSymbol, INamedSymbol
    {
        public ScopedNamedSymbol(DocSymbols docSymbols, INamedSymbol unscoped, bool useDocSymbolsAsSource) : base(docSymbols, unscoped, useDocSymbolsAsSource)
        {
        }

        public ScopedNamedSymbol(ISymbol parent, INamedSymbol unscoped, bool useDocSymbolsAsSource) : base(parent, unscoped, useDocSymbolsAsSource)
        {
        }

        /// <summary>
        /// The as cast here cannot yield null, since both constructors accept only an INamedSymbol,
        /// which the base stores in FUnscoped.
        /// </summary>
        public new INamedSymbol Unscoped => FUnscoped as INamedSymbol;

        public virtual string Name => Unscoped.Name;

        public string MetadataName => Unscoped.MetadataName;

        private string GetDebugInfo => $"{GetType().ToString()} {Name} (Age: {DocSymbols.Compilation.Age}, Unscoped symbol: {Unscoped})";
    }

    abstract class ScopedDefinitionSymbol : ScopedNamedSymbol, IDefinitionSymbol
    {
        string global::VL.Lang.Symbols.ICategorizableSymbol.FilePath => global::VL.Lang.Symbols.ICategorizableSymbolDefaults.FilePath(this);

        string global::VL.Lang.Symbols.ICategorizableSymbol.LookupKey => global::VL.Lang.Symbols.ICategorizableSymbolDefaults.LookupKey(this);

        /// <summary>
        /// Copies ParentCategory and the unscoped smell once at construction. ParentCategory can
        /// later be reassigned internally, and Smell and DefaultCategoryForNodes read its current
        /// value on each access.
        /// </summary>
        public ScopedDefinitionSymbol(DocSymbols docSymbols, IDefinitionSymbol unscoped, bool useDocSymbolsAsSource) : base(docSymbols, unscoped, useDocSymbolsAsSource)
        {
            ParentCategory = unscoped.ParentCategory;
            FSmell = ((ICategorizableSymbol)unscoped).Smell;
        }

        internal SymbolSmell FSmell;

        public CategoryAndSmell DefaultCategoryForNodes => Category.GetCategoryAndSmell(Name, ParentCategory);

        public new IDefinitionSymbol Unscoped => FUnscoped as IDefinitionSymbol;

        public Category MetadataCategory => Unscoped.MetadataCategory;

        public NameAndVersion OriginalName => Unscoped.OriginalName;

        public CategoryAndSmell OriginalCategory => Unscoped.OriginalCategory;

        public bool HasIndirectionInTargetCode => Unscoped.HasIndirectionInTargetCode;

        /// <summary>
        /// Messages are gathered for the unscoped symbol, not for this wrapper.
        /// </summary>
        public IEnumerable<Message> GetMessages(MessageCollectionContext context) => context.GetMessages(this.Unscoped);

        public INodeDefinition Node => Unscoped.Node;

        public bool IsPatched => Unscoped.IsPatched;

        /// <summary>
        /// Platform types come from the document's symbols, not from the unscoped symbol.
        /// </summary>
        public IPlatformTypes PlatformTypes => DocSymbols.PlatformTypes;

        /// <summary>
        /// Name is the unscoped NameAndVersion converted to string, and sealing it keeps derived
        /// wrappers from replacing it with a different name.
        /// </summary>
        public sealed override string Name => (string)NameAndVersion;

        public NameAndVersion NameAndVersion => ((ICategorizableSymbol)Unscoped).Name;

        public MemberType MemberType => Unscoped.MemberType;

        public ImmutableArray<Message> Messages => Unscoped.Messages;

        public CategoryAndSmell ParentCategory { get; internal set; }

        NameAndVersion ICategorizableSymbol.Name => this.NameAndVersion;

        /// <summary>
        /// Combines the smell captured from the unscoped symbol with that of the current parent
        /// category by bitwise OR, so a flag set in either one shows.
        /// </summary>
        public override SymbolSmell Smell => FSmell | ParentCategory.Smell;
    }

    abstract class ScopedTypeSymbol : ScopedDefinitionSymbol, ITypeSymbol
    {
        global::VL.Lang.Symbols.SpecialType global::VL.Lang.Symbols.ITypeSymbol.SpecialType => global::VL.Lang.Symbols.ITypeSymbolDefaults.SpecialType(this);

        public ScopedTypeSymbol(DocSymbols docSymbols, ITypeSymbol forwardedType, bool useDocSymbolsAsSource) : base(docSymbols, forwardedType, useDocSymbolsAsSource)
        {
        }

        public new ITypeSymbol Unscoped => FUnscoped as ITypeSymbol;

        /// <summary>
        /// Kind is forwarded, so a wrapper reports the same element kind as the type it wraps.
        /// </summary>
        public override ElementKind Kind => Unscoped.Kind;

        /// <summary>
        /// Not cached: each enumeration runs GetForwardType again and builds new wrappers, which
        /// still compare equal to earlier ones by the shared identity rule.
        /// </summary>
        public IEnumerable<IConcreteTypeSymbol> Interfaces => Unscoped.Interfaces.Select(GetForwardType);

        private ImmutableArray<IConcreteTypeSymbol> FDirectSuperTypes;
        /// <summary>
        /// Built on the first read while the field is still default and stored through
        /// InterlockedHelper.Init; later reads return the stored array. The other cached arrays
        /// below follow the same pattern.
        /// </summary>
        public ImmutableArray<IConcreteTypeSymbol> DirectSuperTypes => FDirectSuperTypes.IsDefault
            ? InterlockedHelper.Init(ref FDirectSuperTypes, Unscoped.DirectSuperTypes.Select(GetForwardType))
            : FDirectSuperTypes;

        /// <summary>
        /// Only a ScopedSymbol around an equal unscoped type counts as equal; a plain ITypeSymbol
        /// turns into null in the cast and is compared as such.
        /// </summary>
        public bool Equals(ITypeSymbol other) => base.Equals(other as ScopedSymbol);
    }

    sealed class ScopedConcreteTypeSymbol : ScopedTypeSymbol, IConcreteTypeSymbol
    {
        global::System.Collections.Immutable.ImmutableArray<global::VL.Lang.Symbols.ISlotSymbol> global::VL.Lang.Symbols.IConcreteTypeSymbol.Slots => global::VL.Lang.Symbols.IConcreteTypeSymbolDefaults.Slots(this);

        bool global::VL.Lang.Symbols.IConcreteTypeSymbol.ImplementsMonadicValueInterfaceDirectly => global::VL.Lang.Symbols.IConcreteTypeSymbolDefaults.ImplementsMonadicValueInterfaceDirectly(this);

        global::VL.Core.IMonadicTypeFilter? global::VL.Lang.Symbols.IConcreteTypeSymbol.MonadicTypeFilter => global::VL.Lang.Symbols.IConcreteTypeSymbolDefaults.MonadicTypeFilter(this);

        bool global::VL.Lang.Symbols.IConcreteTypeSymbol.IsUnmanagedType => global::VL.Lang.Symbols.IConcreteTypeSymbolDefaults.IsUnmanagedType(this);

        global::System.Collections.Immutable.ImmutableArray<global::VL.Lang.Symbols.IPropertySymbol> global::VL.Lang.Symbols.IConcreteTypeSymbol.Properties => global::VL.Lang.Symbols.IConcreteTypeSymbolDefaults.Properties(this);

        global::VL.Lang.Symbols.IConcreteTypeSymbol global::VL.Lang.Symbols.IConcreteTypeSymbol.EnumUnderlyingType => global::VL.Lang.Symbols.IConcreteTypeSymbolDefaults.EnumUnderlyingType(this);

        public ScopedConcreteTypeSymbol(DocSymbols docSymbols, IConcreteTypeSymbol forwardedType, bool useDocSymbolsAsSource) : base(docSymbols, forwardedType, useDocSymbolsAsSource)
        {
        }

        public new IConcreteTypeSymbol Unscoped => FUnscoped as IConcreteTypeSymbol;

        public bool IsSealed => Unscoped.IsSealed;

        /// <summary>
        /// If the unscoped type returns itself here, GetForwardType hands back this wrapper rather
        /// than a second one.
        /// </summary>
        public IConcreteTypeSymbol ContainingType => GetForwardType(Unscoped.ContainingType);

        public IConcreteTypeSymbol Definition => GetForwardType(Unscoped.Definition);

        public IConcreteTypeSymbol ForwardedType => Dummy.TypeSymbol;

        public IConcreteTypeSymbol MonadicFactoryType => GetForwardType(Unscoped.MonadicFactoryType);

        public bool HasImmutableDefinition => Unscoped.HasImmutableDefinition;

        public bool IsAllowedInTypeConstraint => Unscoped.IsAllowedInTypeConstraint;

        public bool IsRefLikeType => Unscoped.IsRefLikeType;

        public bool IsAbstract => Unscoped.IsAbstract;

        public bool IsBoundToType => Unscoped.IsBoundToType;

        public bool IsInterface => Unscoped.IsInterface;

        public bool IsGeneric => Unscoped.IsGeneric;

        public bool IsImmutableDefinition => Unscoped.IsImmutableDefinition;

        public bool IsNested => Unscoped.IsNested;

        public bool IsTypeInstance => Unscoped.IsTypeInstance;

        public bool IsValueType => Unscoped.IsValueType;

        public bool IsStatic => Unscoped.IsStatic;

        public bool IsTuple => Unscoped.IsTuple;

        public uint Rank => Unscoped.Rank;

        public bool TypeParametersAreExplicitIfAny => Unscoped.TypeParametersAreExplicitIfAny;

        private ImmutableArray<ITypeSymbol> FArguments;
        public ImmutableArray<ITypeSymbol> Arguments => FArguments.IsDefault
            ? InterlockedHelper.Init(ref FArguments, Unscoped.Arguments.Select(GetForwardType))
            : FArguments;

        private ImmutableArray<IFieldDefinitionSymbol> FFields;
        /// <summary>
        /// Fields are created directly as ScopedFieldDefinitionSymbol with this wrapper passed in.
        /// Operations and node parameters, by contrast, go through the Scoped extension with
        /// DocSymbols.
        /// </summary>
        public ImmutableArray<IFieldDefinitionSymbol> Fields => FFields.IsDefault
           ? InterlockedHelper.Init<IFieldDefinitionSymbol>(ref FFields, Unscoped.Fields.Select(f => new ScopedFieldDefinitionSymbol(this, f, UseDocSymbolsAsSource)))
           : FFields;

        private ImmutableArray<IConcreteTypeSymbol> FNestedTypes;
        public ImmutableArray<IConcreteTypeSymbol> NestedTypes => FNestedTypes.IsDefault
            ? InterlockedHelper.Init(ref FNestedTypes, Unscoped.NestedTypes.Select(GetForwardType))
            : FNestedTypes;

        private ImmutableArray<IOperationDefinitionSymbol> FOperations;
        public ImmutableArray<IOperationDefinitionSymbol> OperationDefinitions => FOperations.IsDefault
            ? InterlockedHelper.Init(ref FOperations, Unscoped.OperationDefinitions.Select(o => o.Scoped(DocSymbols, UseDocSymbolsAsSource)))
            : FOperations;

        private ImmutableArray<ITypeParameterSymbol> FParameters;
        public ImmutableArray<ITypeParameterSymbol> Parameters => FParameters.IsDefault
            ? InterlockedHelper.Init(ref FParameters, Unscoped.Parameters.Select(GetForwardType))
            : FParameters;

        private ImmutableArray<INodeDefinitionSymbol> FNodeParameters;
        public ImmutableArray<INodeDefinitionSymbol> NodeParameters => FNodeParameters.IsDefault
            ? InterlockedHelper.Init(ref FNodeParameters, Unscoped.NodeParameters.Select(n => n.Scoped(DocSymbols, UseDocSymbolsAsSource)))
            : FNodeParameters;

        /// <summary>
        /// The cast picks the visitor's IConcreteTypeSymbol overload, so visitors treat the wrapper
        /// like any concrete type.
        /// </summary>
        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit((IConcreteTypeSymbol)this);
    }

    sealed class ScopedTypeParameterSymbol : ScopedTypeSymbol, ITypeParameterSymbol
    {
        public ScopedTypeParameterSymbol(DocSymbols docSymbols, ITypeParameterSymbol forwardedType, bool useDocSymbolsAsSource) : base(docSymbols, forwardedType, useDocSymbolsAsSource)
        {
        }

        public new ITypeParameterSymbol Unscoped => FUnscoped as ITypeParameterSymbol;

        public bool IsContraVariant => Unscoped.IsContraVariant;

        public bool IsCoVariant => Unscoped.IsCoVariant;

        public bool MustBeImmutable => Unscoped.MustBeImmutable;

        public bool MustBeReferenceType => Unscoped.MustBeReferenceType;

        public bool MustBeValueType => Unscoped.MustBeValueType;

        public bool MustBeUnmanaged => Unscoped.MustBeUnmanaged;

        public bool MustHaveDefaultConstructor => Unscoped.MustHaveDefaultConstructor;

        private ImmutableArray<TypeConstraint> FTypeConstraints;
        /// <summary>
        /// Each constraint is rebuilt with forwarded source and sink types, keeping Relation and
        /// ToBeRemovedSymbols. The reason is set to TypeParameterConstraint, whatever reason the
        /// unscoped constraint had.
        /// </summary>
        public ImmutableArray<TypeConstraint> TypeConstraints => FTypeConstraints.IsDefault
            ? InterlockedHelper.Init(ref FTypeConstraints, Unscoped.TypeConstraints.Select(c => new TypeConstraint(GetForwardType(c.SourceType), GetForwardType(c.SinkType), c.Relation, c.ToBeRemovedSymbols, ConstraintReason.TypeParameterConstraint)))
            : FTypeConstraints;

        public bool IsExplicit => Unscoped.IsExplicit;

        /// <summary>
        /// The cast selects the visitor's ITypeParameterSymbol overload for this wrapper.
        /// </summary>
        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit((ITypeParameterSymbol)this);
    }

}
