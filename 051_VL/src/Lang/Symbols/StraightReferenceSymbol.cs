/*
 * Reference symbols that point straight at a known definition instead of resolving one. A node
 * self-reference is replaced by the matching operation on the containing type's instance type,
 * instantiated when that operation is generic. A type reference has no type arguments and matches
 * only a type equal to its symbol.
 */
using Microsoft.CodeAnalysis;
using System;
using System.Collections.Immutable;
using System.Linq;
using VL.Model;

namespace VL.Lang.Symbols
{
    public class StraightNodeReferenceSymbol : StraightReferenceSymbol<INodeDefinitionSymbol>, INodeReferenceSymbol
    {
        public StraightNodeReferenceSymbol(INodeDefinitionSymbol node, bool isSelfReference)
            : base(isSelfReference ? GetInstanceOperation(node) : node)
        {
        }

        static INodeDefinitionSymbol GetInstanceOperation(INodeDefinitionSymbol node)
        {
            // Single throws unless exactly one operation of the instance type, once uninstantiated
            // and unspecialized, equals the node.
            var operation = node.ContainingType.GetInstanceType(node.DocSymbols).OperationDefinitions.Single(o => o.UninstantiateAndUnspecialize() == node);
            if (operation.IsGeneric)
            {
                // Each type parameter is closed within the node's doc symbols, and
                // Dummy.TypeSymbol is used where no closed type is found.
                return (IOperationDefinitionSymbol)node.Instantiate(node.DocSymbols, node.TypeParameters.Select(t => t.GetClosedOrDefault(node.DocSymbols) ?? Dummy.TypeSymbol)) !;
            }
            return operation;
        }
    }

    public class StraightTypeReferenceSymbol : StraightReferenceSymbol<ITypeSymbol>, ITypeReferenceSymbol
    {
        /// <summary>
        /// Always empty, since a straight reference carries no type arguments.
        /// </summary>
        public ImmutableArray<ITypeReferenceSymbol> ArgumentSymbols => ImmutableArray<ITypeReferenceSymbol>.Empty;

        public ImmutableArray<Found<ITypeSymbol>> DefinitionCandidates => Candidates;

        public bool Matches(ITypeSymbol typeSymbol)
        {
            return typeSymbol.Equals(Symbol);
        }
    }
}
