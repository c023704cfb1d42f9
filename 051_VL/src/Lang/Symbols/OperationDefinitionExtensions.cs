/*
 * Pairs an operation definition with a concrete type instance by constructing a new specialized
 * operation symbol on every call.
 */
using System.Collections.Immutable;
using VL.Core;
using VL.Model;

namespace VL.Lang.Symbols
{
    public static class OperationDefinitionExtensions
    {
        public static SpecializedOperationDefinitionSymbol Specialize(this IOperationDefinitionSymbol unspecialized,
            ConcreteTypeInstanceSymbol parent)
        {
            return new SpecializedOperationDefinitionSymbol(parent, unspecialized);
        }
    }
}
