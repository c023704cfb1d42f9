/*
 * A node reference that also serves as a resolve result and lists the candidate definitions that
 * were found.
 */
using System.Collections.Immutable;

using VL.Model;

namespace VL.Lang.Symbols
{
    public interface INodeReferenceSymbol : IReferenceSymbol<INodeDefinitionSymbol>, IResolveResult<INodeDefinitionSymbol>
    {
        ImmutableArray<Found<INodeDefinitionSymbol>> Candidates { get; }
    }
}
