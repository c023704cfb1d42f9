/*
 * Models the return value of an imported method as an output pin named "return". It is typed by
 * the method's return type and documented from the returns element of the method's XML
 * documentation.
 */
using Microsoft.Cci;
using VL.Lang.Symbols;
using VL.Model;
using VL.Utils;

namespace VL.Lang.Platforms.CIL
{
    sealed class ImportedReturnValuePinDefinitionSymbol : ImportedPinDefinitionSymbol, IImportedReturnValuePinDefinitionSymbol
    {
        public ImportedReturnValuePinDefinitionSymbol(ImportedOperationDefinitionSymbol containingNode, IMethodDefinition methodDefinition) : base(containingNode, methodDefinition)
        {
        }

        public new IMethodDefinition Definition => base.Definition as IMethodDefinition;

        public new ImportedOperationDefinitionSymbol ContainingNode => base.ContainingNode as ImportedOperationDefinitionSymbol;

        public override ElementKind Kind => ElementKind.OutputPin;

        public override bool IsUnused => Definition.Type.ResolvedType is Dummy;

        public override bool Equals(ImportedPinDefinitionSymbol other) => base.Equals(other as ImportedReturnValuePinDefinitionSymbol);

        protected override ITypeSymbol GetPinType() => Importer.GetTypeSymbol(Definition.Type);

        protected override string GetName() => "return";

        /// <summary>
        /// Looks up the containing operation's XML entry by its DocuId in the assembly's
        /// DocuEntries and renders its returns element, rewriting references through the
        /// operation's ParameterNameMap. Yields null when there is no entry or no returns element.
        /// </summary>
        protected override string GetSummary()
        {
            var doc = SymbolSource.DocuEntries.ValueOrDefault(ContainingNode.DocuId);
            if (doc != null)
            {
                var returnsElement = doc.Element("returns");
                if (returnsElement != null)
                {
                    return returnsElement.ReplaceRefs(ContainingNode.ParameterNameMap);

                }
            }
            return null;
        }
    }
}
