/*
 * Holds one strongly connected group of top-level patched definitions as a set, together with an
 * unsignaled ManualResetEventSlim named Finished that other code can set and wait on.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace VL.Lang.Symbols
{
    class Blob
    {
        public readonly HashSet<IPatchedTopLevelDefinitionSymbol> StronglyConnectedTops;
        public readonly ManualResetEventSlim Finished;

        public Blob(IEnumerable<IPatchedTopLevelDefinitionSymbol> scc)
        {
            StronglyConnectedTops = scc.ToHashSet();
            Finished = new ManualResetEventSlim();
        }

        public override string ToString()
        {
            // A single member prints its own ToString; a larger group prints only the member
            // names, comma-separated.
            if (StronglyConnectedTops.Count == 1)
                return StronglyConnectedTops.First().ToString();
            else
                return string.Join(", ", StronglyConnectedTops.Select(d => d.Name));
        }
    }
}
