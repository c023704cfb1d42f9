/*
 * A node definition instance that carries read-only maps from node definitions and types to other
 * node definitions and types.
 */
using System.Collections.Generic;

namespace VL.Lang.Symbols;

public interface INodeDefinitionInstanceSymbol : INodeDefinitionSymbol
{
    IReadOnlyDictionary<INodeDefinitionSymbol, INodeDefinitionSymbol> NodeMap { get; }
    IReadOnlyDictionary<ITypeSymbol, ITypeSymbol> TypeMap { get; }
}
