/*
 * Output pin, with the return modifier, that exposes an imported property on an operation. Its
 * name is the property's metadata name split at camel-case boundaries, unless an import pin
 * attribute supplies a name. Its type is the property type, its summary is the node's, and an
 * unresolved property type marks it unused.
 */
using System;
using VL.Core.Import;
using VL.Lang.Symbols;
using VL.Model;
using Microsoft.CodeAnalysis;

namespace VL.Lang.Platforms.Roslyn
{
    sealed class ImportedPropertyPinDefinitionSymbol : ImportedPinDefinitionSymbol<Microsoft.CodeAnalysis.IPropertySymbol>
    {
        public ImportedPropertyPinDefinitionSymbol(ImportedOperationDefinitionSymbol containingNode, Microsoft.CodeAnalysis.IPropertySymbol propertyDefinition)
            : base(containingNode.SymbolSource, containingNode, propertyDefinition)
        {
            Name = ImportHelper.MemberNameToPinName(propertyDefinition.MetadataName);
            var pinAttribute = propertyDefinition.GetAttributes().GetImportPinAttribute();
            if (pinAttribute != null)
            {
                if (pinAttribute.Name != null)
                    Name = pinAttribute.Name;
                // Visibility is taken from the attribute only when it differs from the default, so
                // an attribute that sets just a name leaves the default visibility.
                if (pinAttribute.Visibility != default(PinVisibility))
                    Visibility = pinAttribute.Visibility;
            }
        }

        public override string Name { get; }

        public override int Ordinal => -1;

        public override PinVisibility Visibility { get; }

        protected override ElementKind GetKind()
        {
            return ElementKind.OutputPin;
        }

        public override ParameterModifier Modifier
        {
            get => ParameterModifier.@return;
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
