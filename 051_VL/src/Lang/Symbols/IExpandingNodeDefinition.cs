/*
 * Contract for node definitions that decide whether a node needs expansion and expand it into
 * model elements.
 */
using System.Collections.Generic;

namespace VL.Lang.Symbols
{
    public interface IExpandingNodeDefinition : INodeDefinitionSymbol
    {
        bool NeedsExpansion(INodeSymbol node);
        IEnumerable<VL.Model.IElement> Expand(ExpandContext context, INodeSymbol node);
    }
}
