/*
 * Adds operation behaviour on top of a generic node instance. The operation flags are read from
 * OriginalSymbol. Override status, the patch and ImplementationOf come from GenericDefinition
 * instead. The new properties narrow the base class's types to the operation interfaces.
 */
using System.Collections.Generic;
using System.Linq;
using VL.Lang.Symbols;
using VL.Model;

#nullable enable

namespace VL.Lang.Symbols
{
    public sealed class GenericOperationDefinitionInstanceSymbol : GenericNodeDefinitionInstanceSymbol, IOperationDefinitionSymbol
    {
        public GenericOperationDefinitionInstanceSymbol(IOperationDefinitionSymbol genericDefinition, IEnumerable<ITypeSymbol> typeArguments)
            : base(genericDefinition, typeArguments)
        {
        }

        public new IOperationDefinitionSymbol? OriginalSymbol => (IOperationDefinitionSymbol?)FOriginalSymbol;

        public bool IsOverride => GenericDefinition.IsOverride;

        /// <summary>
        /// The patch of the generic definition (an instance has no patch of its own).
        /// </summary>
        public IPatchSymbol GetPatch(PreCompilation compilation) => GenericDefinition.GetPatch(compilation);

        public new IOperationDefinitionSymbol GenericDefinition => (IOperationDefinitionSymbol)base.GenericDefinition;

        /// <summary>
        /// A dummy ImplementationOf from the generic definition is returned as is. Otherwise the
        /// getter searches the generic operation instances declared on the containing type's
        /// interfaces. It returns the first one whose GenericDefinition is that same object,
        /// compared by reference, or null if there is none.
        /// </summary>
        public IOperationDefinitionSymbol? ImplementationOf
        {
            get
            {
                var genericImplOf = GenericDefinition.ImplementationOf;
                if (genericImplOf.IsDummy())
                    return genericImplOf;

                return ContainingType.Interfaces
                    .SelectMany(i => i.OperationDefinitions.OfType<GenericOperationDefinitionInstanceSymbol>())
                    .FirstOrDefault(o => o.GenericDefinition == genericImplOf);
            }
        }

        public bool IsAbstract => OriginalSymbol!.IsAbstract;

        public bool IsDefaultFragment => OriginalSymbol!.IsDefaultFragment;

        public bool IsStatic => OriginalSymbol!.IsStatic;

        public bool IsTracingEnabled => OriginalSymbol!.IsTracingEnabled;

        public bool IsVirtual => OriginalSymbol!.IsVirtual;

        public bool NeverInline => OriginalSymbol!.NeverInline;

        /// <summary>
        /// An interface argument cannot bind to the class-typed overload, so this call goes through
        /// Equals(object). Only a generic node instance with the same definition and type arguments
        /// compares equal.
        /// </summary>
        public bool Equals(IOperationDefinitionSymbol? other)
        {
            return base.Equals(other);
        }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit(this);
    }
}
