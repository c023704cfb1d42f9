/*
 * Base class for the pins of imported nodes. Subclasses supply the kind, type and summary, while
 * visibility, exposition and optionality are fixed here. Equality and hashing depend only on the
 * underlying Cci definition, so two pin objects built for the same parameter compare equal.
 */
using System;
using Microsoft.Cci;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Platforms.CIL
{
    abstract class ImportedPinDefinitionSymbol : ImportedSymbol, IPinDefinitionSymbol, IEquatable<ImportedPinDefinitionSymbol>
    {
        protected abstract ITypeSymbol GetPinType();
        protected abstract string GetSummary();

        public ImportedPinDefinitionSymbol(ImportedNodeDefinitionSymbol containingNode, IDefinition definition)
            : base(containingNode.Importer)
        {
            ContainingNode = containingNode;
            Definition = definition;
        }

        public ImportedNodeDefinitionSymbol ContainingNode { get; }

        public IDefinition Definition { get; }

        public override ModuleSymbolSource SymbolSource => ContainingNode.SymbolSource;

        public virtual ICompileTimeValueSymbol DefaultValue => Dummy.ValueSymbol;

        /// <summary>
        /// These flags are tested against the Kind supplied by each subclass.
        /// </summary>
        public bool IsInput => Kind.HasFlagFast(ElementKind.InputPin);

        public bool IsOutput => Kind.HasFlagFast(ElementKind.OutputPin);

        public bool IsState => Kind.HasFlagFast(ElementKind.StatePin);

        public bool IsSynchronous => true;

        public bool IsValid => true;

        public override ISymbol Parent => ContainingNode;

        ITypeSymbol _type;
        /// <summary>
        /// A null from GetPinType is replaced by the dummy type, so Type is never null.
        /// </summary>
        public ITypeSymbol Type => InterlockedHelper.CacheNoLock(ref _type, () => GetPinType() ?? Dummy.TypeSymbol);

        public IPinDefinitionSymbol UnspecializedVersion => null;

        public bool IsOptional => false;

        public PinVisibility Visibility => PinVisibility.Visible;

        public PinExpositionMode Exposition => PinExpositionMode.Local;

        INodeDefinitionSymbol IPinDefinitionSymbol.ContainingNode => ContainingNode;

        IPinSymbol IPinDefinitionSymbol.PinInPatch => Dummy.PinSymbol;

        PinGroupKind IPinDefinitionSymbol.PinGroupKind => PinGroupKind.None;

        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit((IPinDefinitionSymbol)this);

        string _summary;
        /// <summary>
        /// Summary is computed once by the subclass's GetSummary and stored in _summary.
        /// </summary>
        public string Summary => InterlockedHelper.CacheNoLock(ref _summary, GetSummary);

        public string Remarks => null;

        /// <summary>
        /// Both overrides are sealed, so subclasses can only narrow equality through the typed
        /// Equals below.
        /// </summary>
        public sealed override int GetHashCode() => Definition.GetHashCode();

        public sealed override bool Equals(object obj) => Equals(obj as ImportedPinDefinitionSymbol);

        public virtual bool Equals(ImportedPinDefinitionSymbol other) => other != null && other.Definition == Definition;
    }
}
