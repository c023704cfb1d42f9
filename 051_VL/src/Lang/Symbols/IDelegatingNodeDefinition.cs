/*
 * A node definition that returns another node definition, given a scope, a node and the expanding
 * definition.
 */
using VL.Core;
using VL.Model;

namespace VL.Lang.Symbols;

public interface IDelegatingNodeDefinition : INodeDefinitionSymbol
{
    INodeDefinitionSymbol DelegateTo(IScope scope, INode node, INodeDefinitionSymbol expandingNodeDefinition);
}
