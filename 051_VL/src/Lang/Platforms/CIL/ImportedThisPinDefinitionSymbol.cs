/*
 * Represents the instance pin of an imported node, as a state input or a state output. It reuses
 * the node's own definition, so Equals also compares Kind; otherwise the input and output pins of
 * one node would be equal.
 */
using System;
using Microsoft.Cci;
using VL.Model;
using VL.Lang.Symbols;

namespace VL.Lang.Platforms.CIL
{
    sealed class ImportedThisPinDefinitionSymbol : ImportedPinDefinitionSymbol
    {
        public ImportedThisPinDefinitionSymbol(ImportedNodeDefinitionSymbol containingNode, bool isInput) 
            : base(containingNode, containingNode.Definition)
        {
            Kind = isInput ? ElementKind.StateInputPin : ElementKind.StateOutputPin;
        }

        public override ElementKind Kind { get; }

        public override bool IsUnused => false;

        public override bool Equals(ImportedPinDefinitionSymbol other) => base.Equals(other as ImportedThisPinDefinitionSymbol) && other.Kind == Kind;
    
        /// <summary>
        /// The pin type is the instance type of the node's containing type.
        /// </summary>
        protected override ITypeSymbol GetPinType() => Importer.GetTypeSymbol(ContainingNode.ContainingType.InstanceType);

        protected override string GetName() => "this";

        protected override string GetSummary() => "The instance.";
    }
}
