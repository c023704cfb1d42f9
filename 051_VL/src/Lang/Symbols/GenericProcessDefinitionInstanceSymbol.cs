/*
 * Adds process behaviour on top of a generic node instance. The state type and the operations are
 * built on first access by applying the inherited TypeMap to the original's versions, then cached.
 * The target type is forwarded without substitution.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Model;

#nullable enable

namespace VL.Lang.Symbols
{
    public sealed class GenericProcessDefinitionInstanceSymbol : GenericNodeDefinitionInstanceSymbol, IProcessDefinitionSymbol
    {
        IConcreteTypeSymbol? FStateType;
        ImmutableArray<IOperationDefinitionSymbol> FOperations;

        internal GenericProcessDefinitionInstanceSymbol(IProcessDefinitionSymbol genericDefinition, IEnumerable<ITypeSymbol> typeArguments)
            : base(genericDefinition, typeArguments)
        {
        }

        public new IProcessDefinitionSymbol? OriginalSymbol => (IProcessDefinitionSymbol?)FOriginalSymbol;

        public new IProcessDefinitionSymbol GenericDefinition => (IProcessDefinitionSymbol)base.GenericDefinition;

        /// <summary>
        /// The cast expects substitution to produce a concrete type. Example: a state type of
        /// Foo&lt;T&gt; under T→int would become Foo&lt;int&gt;.
        /// </summary>
        public IConcreteTypeSymbol StateType => FStateType ?? InterlockedHelper.Init(ref FStateType, 
            (IConcreteTypeSymbol)OriginalSymbol!.StateType.CreateCloneBySubstitution(TypeMap));

        public IConcreteTypeSymbol TargetType => OriginalSymbol!.TargetType;

        /// <summary>
        /// Each operation is cloned through its node-definition view with the type map applied,
        /// then cast back to an operation definition.
        /// </summary>
        public ImmutableArray<IOperationDefinitionSymbol> Operations => FOperations.IsDefault ? InterlockedHelper.Init(ref FOperations,
            OriginalSymbol!.Operations.Select(o => (IOperationDefinitionSymbol)((INodeDefinitionSymbol)o).CreateCloneBySubstitution(TypeMap))) : FOperations;

        /// <summary>
        /// The process also counts as unused when its substituted state type is unused.
        /// </summary>
        public override bool IsUnused => StateType.IsUnused || base.IsUnused;

        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit(this);
    }
}
