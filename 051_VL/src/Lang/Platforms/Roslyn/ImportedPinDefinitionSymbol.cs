/*
 * Base for pins imported from Roslyn symbols: it keeps the owning node and derives IsInput,
 * IsOutput and IsState from the Kind flags a subclass supplies. It caches the pin type from
 * GetPinType, falling back to Dummy.TypeSymbol. Visibility, exposition, modifier and pin-group
 * settings default to plain values that subclasses override.
 */
using System;
using Microsoft.CodeAnalysis;
using VL.Core;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Platforms.Roslyn
{
    abstract class ImportedPinDefinitionSymbol<TSymbol> : ImportedSymbol<TSymbol>, IPinDefinitionSymbol, IImportedPinDefinitionSymbol where TSymbol : class, Microsoft.CodeAnalysis.ISymbol
    {
        public ImportedPinDefinitionSymbol(ISymbolSource symbolSource, INodeDefinitionSymbol containingNode, TSymbol definition) : base(symbolSource, containingNode, definition)
        {
            ContainingNode = containingNode;
        }

        public INodeDefinitionSymbol ContainingNode { get; }

        public virtual CompileTimeValue DefaultValue => null;

        public bool IsInput => Kind.HasFlagFast(ElementKind.InputPin);

        public bool IsOutput => Kind.HasFlagFast(ElementKind.OutputPin);

        public bool IsState => Kind.HasFlagFast(ElementKind.StatePin);

        public bool IsSynchronous => true;

        public bool IsValid => true;

        VL.Lang.Symbols.ITypeSymbol type;
        /// <summary>
        /// Computed on first read and cached; a null from GetPinType is replaced by
        /// Dummy.TypeSymbol.
        /// </summary>
        public VL.Lang.Symbols.ITypeSymbol Type => type ?? (type = GetPinType() ?? Dummy.TypeSymbol);
        protected abstract VL.Lang.Symbols.ITypeSymbol GetPinType();

        public IPinDefinitionSymbol UnspecializedVersion => null;

        public bool IsOptional => false;

        public virtual PinVisibility Visibility => PinVisibility.Normal;

        public virtual PinExpositionMode Exposition => PinExpositionMode.Normal;

        public virtual ParameterModifier Modifier => ParameterModifier.None;

        /// <summary>
        /// Each pin of a node shares the node's name as its fragment id.
        /// </summary>
        public string FragmentId => ContainingNode.Name;

        public virtual PinGroupKind PinGroupKind => default;

        public virtual int PinGroupDefaultCount => default;

        public virtual PinGroupEditModes? PinGroupEditMode => default;

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public abstract int Ordinal { get; }
    }
}
