/*
 * Collects, for one scope, a map from each node parameter of a node definition to the
 * implementation selected for it. It then walks into each selected implementation so that its own
 * parameters are collected as well.
 */
using System;
using System.Collections.Generic;
using VL.Lang.Symbols;

namespace VL.Lang.Platforms.Roslyn
{
    public class AdaptivePairs
    {
        public readonly IScope Scope;

        public readonly Dictionary<INodeDefinitionSymbol, INodeDefinitionSymbol> Entries = new Dictionary<INodeDefinitionSymbol, INodeDefinitionSymbol>();
        public AdaptivePairs(IScope scope)
        {
            Scope = scope;
        }
        /// <summary>
        /// For every node parameter, selects an implementation using the scope's document symbols
        /// and an empty type map. A parameter seen before must resolve to an equal implementation,
        /// or an exception is thrown; otherwise the pair is stored. The method then recurses into
        /// the implementation.
        /// </summary>
        public void Add(INodeDefinitionSymbol n)
        {
            for (int i = 0; i < n.NodeParameters.Length; i++)
            {
                var np = n.NodeParameters[i];
                var implN = np.SelectImplementation(Scope.DocumentSymbols, Dictionaries<ITypeSymbol, ITypeSymbol>.Empty); 
                if (Entries.TryGetValue(np, out var existingImplN))
                {
                    if (!existingImplN.Equals(implN))
                        throw new Exception("There must be only one node argument for a given node parameter.");
                }
                else
                {
                    Entries.Add(np, implN);
                }
                Add(implN);
            }
        }
    }
}
