/*
 * Creates a link symbol between a source and a sink data hub in a patch, and registers it with the
 * patch, with the enclosing patch if there is one, and in both hubs' connection lists.
 */
using System.Collections.Immutable;
using VL.Core.CompilerServices;
using VL.Core.Diagnostics;
using VL.Core.Import;
using VL.Model;

namespace VL.Lang.Symbols
{
    public static class MutableSymbolHelpers
    {
        public static void Connect(this Mutable.PatchSymbol patch, Mutable.DataHubSymbol source, Mutable.DataHubSymbol sink)
        {
            var link = new Mutable.LinkSymbol(patch, source, sink);

            if (patch.Parent is Mutable.PatchSymbol patchSymbol)
            {
                patchSymbol.Symbols.Add(link);
            }
            
            patch.Symbols.Add(link);

            sink.Connections.Add(link);
            source.Connections.Add(link);
        }
    }
}
