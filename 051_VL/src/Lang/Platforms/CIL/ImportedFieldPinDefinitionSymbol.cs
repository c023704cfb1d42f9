/*
 * Models an imported CIL field as an output pin of its containing node. The pin's type comes from
 * the field type, but its name and summary are taken from the containing node rather than from the
 * field.
 */
using Microsoft.Cci;
using VL.Lang.Symbols;
using VL.Model;
using VL.Utils;

namespace VL.Lang.Platforms.CIL
{
    sealed class ImportedFieldPinDefinitionSymbol : ImportedPinDefinitionSymbol
    {
        public ImportedFieldPinDefinitionSymbol(ImportedNodeDefinitionSymbol containingNode, IFieldDefinition fieldDefinition) : base(containingNode, fieldDefinition)
        {
        }

        public new IFieldDefinition Definition => base.Definition as IFieldDefinition;

        public override ElementKind Kind => ElementKind.OutputPin;

        /// <summary>
        /// True when the field type resolves to a CCI Dummy, which CCI returns for a reference it
        /// could not resolve.
        /// </summary>
        public override bool IsUnused => Definition.Type.ResolvedType is Dummy;

        public override bool Equals(ImportedPinDefinitionSymbol other) => base.Equals(other as ImportedFieldPinDefinitionSymbol);

        protected override ITypeSymbol GetPinType() => Importer.GetTypeSymbol(Definition.Type);

        protected override string GetName() => ContainingNode.Name.MemberNameToPinName();

        protected override string GetSummary() => ContainingNode.Summary;
    }
}
