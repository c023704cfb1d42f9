/*
 * Output pin for an imported method's return value, created with its name, its visibility and
 * whether it is a state output. Its type is the method's return type, and it is unused when that
 * type did not resolve. Its summary is the method's returns doc entry, flattened by ReplaceRefs
 * using the node's parameter-to-pin name map. SetName lets the owner rename the pin after
 * construction.
 */
using VL.Core.Import;
using VL.Lang.Symbols;
using VL.Model;
using Microsoft.CodeAnalysis;

namespace VL.Lang.Platforms.Roslyn
{
    sealed class ImportedReturnValuePinDefinitionSymbol : ImportedPinDefinitionSymbol<IMethodSymbol>
    {
        private readonly bool isState;
        private string name;

        public ImportedReturnValuePinDefinitionSymbol(ImportedOperationDefinitionSymbol containingNode, IMethodSymbol methodDefinition, bool isState, string name, PinVisibility visibility)
            : base(containingNode.SymbolSource, containingNode, methodDefinition)
        {
            this.isState = isState;
            this.name = name;
            this.Visibility = visibility;
        }

        public new ImportedOperationDefinitionSymbol ContainingNode => base.ContainingNode as ImportedOperationDefinitionSymbol;

        public override string Name => name;

        public override int Ordinal => -1;

        protected override ElementKind GetKind()
        {
            // A state return becomes a StateOutputPin; any other return becomes a plain OutputPin.
            return isState ? ElementKind.StateOutputPin : ElementKind.OutputPin;
        }

        public override bool IsUnused
        {
            get => Symbol.ReturnType.TypeKind == TypeKind.Error;
        }

        public override ParameterModifier Modifier
        {
            get => ParameterModifier.@return;
        }

        public override PinVisibility Visibility { get; }

        protected override VL.Lang.Symbols.ITypeSymbol GetPinType()
        {
            return SymbolSourceProvider.GetTypeSymbol(Symbol.ReturnType);
        }

        protected override string GetSummary()
        {
            var returns = ContainingNode.GetDocEntry("returns");
            // Without a returns entry the pin has no summary.
            if (returns == null)
                return null;

            return returns.ReplaceRefs(ContainingNode.GetParameterNameMap(), Platform.CurrentRoslynCompilationForDoc);
        }

        internal void SetName(string value)
        {
            this.name = value;
        }
    }
}
