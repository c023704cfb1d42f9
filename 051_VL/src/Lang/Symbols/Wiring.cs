using System.Collections.Generic;
using System.Linq;
using VL.Model;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// Maps from one address to another. Used to patch a specific hub during processing of a program.
    /// </summary>
    public class Wiring
    {
        /// <summary>
        /// Each key is a hub identity and its value is the identity that replaces it; entries may
        /// chain.
        /// </summary>
        public readonly Dictionary<uint, uint> Map = new Dictionary<uint, uint>();

        public void Rewire(IDataHub from, IDataHub to)
        {
            Map[from.Identity] = to.Identity;
        }

        internal uint GetRewired(uint hubId)
        {
            uint res;
            // Follows the chain to its end, so 1→2 and 2→3 gives 3; an identity with no entry is
            // returned unchanged. A cycle never ends.
            while (Map.TryGetValue(hubId, out res))
            {
                hubId = res;
            }

            return hubId;
        }

        internal void SelectSourceAndSink(ILink link, out uint sourceId, out uint sinkId)
        {
            sourceId = GetRewired((uint)link.SourceId);
            sinkId = GetRewired((uint)link.SinkId);
        }
    }
}
