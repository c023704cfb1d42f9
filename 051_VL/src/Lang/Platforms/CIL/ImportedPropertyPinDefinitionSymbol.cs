/*
 * Models an imported CIL property as an output pin of its containing node. The pin is typed by the
 * property type and named from the property's own name through MemberNameToPinName, and it reuses
 * the node's summary.
 */
using Microsoft.Cci;
using VL.Lang.Symbols;
using VL.Model;
using VL.Utils;

namespace VL.Lang.Platforms.CIL
{
    sealed class ImportedPropertyPinDefinitionSymbol : ImportedPinDefinitionSymbol
    {
        public ImportedPropertyPinDefinitionSymbol(ImportedNodeDefinitionSymbol containingNode, IPropertyDefinition propertyDefinition) : base(containingNode, propertyDefinition)
        {
        }

        public new IPropertyDefinition Definition => base.Definition as IPropertyDefinition;

        public override ElementKind Kind => ElementKind.OutputPin;

        public override bool IsUnused => Definition.Type.ResolvedType is Dummy;

        /// <summary>
        /// The as cast passes any pin of another subclass to the base comparison as null.
        /// </summary>
        public override bool Equals(ImportedPinDefinitionSymbol other) => base.Equals(other as ImportedPropertyPinDefinitionSymbol);

        protected override ITypeSymbol GetPinType() => Importer.GetTypeSymbol(Definition.Type);

        protected override string GetName() => Definition.Name.Value.MemberNameToPinName();

        protected override string GetSummary() => ContainingNode.Summary;
    }
}
