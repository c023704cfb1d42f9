/*
 * Represents the state pin of an imported node. It is a read-only input or output, named "Input"
 * or "Output", whose type is the importer's symbol for the containing type's instance type. It
 * counts as unused whenever its containing node does.
 */
using Microsoft.Cci;
using VL.Core;
using VL.Lang.Symbols;
using VL.Model;
using VL.TypeImporter;

namespace VL.Lang.Platforms.CIL
{
    internal sealed class ImportedStatePinDefinitionSymbol : ImportedPinDefinitionSymbol
    {
        public ImportedStatePinDefinitionSymbol(ImportedNodeDefinitionSymbol containingNode, bool isInput)
          : base(containingNode, containingNode.Definition)
        {
            // ReadOnly is combined with the direction flag, so the pin is read-only whether it is
            // an input or an output.
            Kind = isInput ? ElementKind.InputPin | ElementKind.ReadOnly : ElementKind.OutputPin | ElementKind.ReadOnly;
        }

        public override ElementKind Kind { get; }

        protected override bool GetIsUnused() => ContainingNode.IsUnused;

        protected override PinAttribute GetPinAttribute()
        {
            return new PinAttribute() { Name = IsInput ? "Input" : "Output" };
        }

        protected override ITypeSymbol GetPinType()
        {
            var instanceType = ContainingNode.ContainingType.InstanceType;
            return this.Importer.GetTypeSymbol(instanceType);
        }
    }
}
