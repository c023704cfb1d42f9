/*
 * Represents the implicit instance pin of an imported node: an input or output flagged ThisPin,
 * named "Input" or "Output" and carrying a given type. Kind, type and visibility are fixed in the
 * constructor rather than derived from the symbol, and SetName lets the owner rename it later.
 */
using System;
using Microsoft.CodeAnalysis;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Platforms.Roslyn
{
    sealed class ImportedThisPinDefinitionSymbol : ImportedPinDefinitionSymbol<Microsoft.CodeAnalysis.ISymbol>
    {
        string name;

        public ImportedThisPinDefinitionSymbol(ISymbolSource symbolSource, INodeDefinitionSymbol containingNode, Microsoft.CodeAnalysis.ISymbol symbol, VL.Lang.Symbols.ITypeSymbol type, bool isInput, bool isOptional) : base(symbolSource, containingNode, symbol)
        {
            // Kind is assigned here directly, which is why GetKind throws instead of computing it.
            Kind = isInput ? ElementKind.InputPin | ElementKind.ThisPin : ElementKind.OutputPin | ElementKind.ThisPin;
            PinType = type;
            name = isInput ? "Input" : "Output";
            Visibility = isOptional ? PinVisibility.Optional : PinVisibility.Normal;
        }

        public override string Name => name;

        /// <summary>
        /// Roslyn parameter ordinals start at 0, so -1 never collides with a real parameter.
        /// </summary>
        public override int Ordinal => -1;

        protected override ElementKind GetKind()
        {
            throw new InvalidOperationException();
        }

        public VL.Lang.Symbols.ITypeSymbol PinType { get; }

        public override bool IsUnused => false;

        public override PinVisibility Visibility { get; }

        /// <summary>
        /// For a constructor the this-pin is the value it returns; on any other member it is the
        /// receiver.
        /// </summary>
        public override ParameterModifier Modifier => (Symbol is IMethodSymbol m && m.MethodKind == MethodKind.Constructor) ? ParameterModifier.@return : ParameterModifier.@this;

        protected override VL.Lang.Symbols.ITypeSymbol GetPinType()
        {
            return PinType;
        }

        internal void SetName(string value)
        {
            name = value;
        }
    }
}
