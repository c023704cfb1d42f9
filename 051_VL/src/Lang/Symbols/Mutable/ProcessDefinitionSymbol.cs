/*
 * Mutable process definition: a parentless node definition that holds its operations and its state
 * and target types. Its type parameters come from ProcessUtils, and visitors receive it through
 * the IProcessDefinitionSymbol overload.
 */
using VL.Core;
using ImmutableObjectGraph;
using System.Collections.Immutable;
using System.Collections.Generic;
using VL.Model;

namespace VL.Lang.Symbols.Mutable
{
    public sealed class ProcessDefinitionSymbol : NodeDefinitionSymbol, IProcessDefinitionSymbol
    {
        public ProcessDefinitionSymbol(NameAndVersion name, CategoryAndSmell category)
            : base(ElementKind.ProcessFlag, parent: null, name, category)
        {
        }

        /// <summary>
        /// Has no initializer, so it stays a default ImmutableArray until set; reading Length or
        /// enumerating it before then throws.
        /// </summary>
        public ImmutableArray<IOperationDefinitionSymbol> Operations { get; set; }

        public IConcreteTypeSymbol StateType { get; set; }

        public IConcreteTypeSymbol TargetType { get; set; }

        public string PrivateData { get; internal set; }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit(this as IProcessDefinitionSymbol);
        }

        protected override IEnumerable<ITypeParameterSymbol> GetTypeParameters()
        {
            return ProcessUtils.GetTypeParameters(this);
        }
    }
}
