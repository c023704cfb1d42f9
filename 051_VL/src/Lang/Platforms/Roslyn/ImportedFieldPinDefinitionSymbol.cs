/*
 * Output pin for an imported field, attached to a field getter node. Its name is the node's name
 * run through MemberNameToPinName, not the field's own name. Its type comes from the field type,
 * its summary is the node's summary, and it is unused when the field type did not resolve.
 */
using System;
using VL.Core.Import;
using VL.Lang.Symbols;
using VL.Model;
using Microsoft.CodeAnalysis;

namespace VL.Lang.Platforms.Roslyn
{
    sealed class ImportedFieldPinDefinitionSymbol : ImportedPinDefinitionSymbol<IFieldSymbol>
    {
        public ImportedFieldPinDefinitionSymbol(ImportedFieldGetNodeDefinitionSymbol containingNode, IFieldSymbol fieldDefinition)
            : base(containingNode.SymbolSource, containingNode, fieldDefinition)
        {
            Name = ImportHelper.MemberNameToPinName(containingNode.Name);
        }

        public override string Name { get; }

        public override int Ordinal => -1;

        protected override ElementKind GetKind()
        {
            return ElementKind.OutputPin;
        }

        public override bool IsUnused
        {
            get => Symbol.Type.TypeKind == TypeKind.Error;
        }

        protected override VL.Lang.Symbols.ITypeSymbol GetPinType()
        {
            return SymbolSourceProvider.GetTypeSymbol(Symbol.Type);
        }

        protected override string GetSummary()
        {
            return ContainingNode.Summary;
        }
    }
}
