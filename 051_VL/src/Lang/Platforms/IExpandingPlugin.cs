/*
 * Contract for node plugins that decide whether a node needs expansion and expand it into model
 * elements through a plugin host.
 */
using System.Collections.Generic;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Platforms
{
    public interface IExpandingPlugin : INodePlugin
    {
        bool NeedsExpansion(INodeSymbol node);
        IEnumerable<IElement> Expand(IPluginHost host, ExpandContext context, INodeSymbol node);
    }
}
