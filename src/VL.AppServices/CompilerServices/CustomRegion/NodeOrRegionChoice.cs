using System;

namespace VL.AppServices.CompilerServices.CustomRegion
{
    /// <summary>
    /// Whether a delegate input can be given as a node, as a region, or both.
    /// </summary>
    [Flags]
    public enum NodeOrRegionChoice
    {
        Node = 1,
        Region = 2,
        /// <summary>
        /// Value 3, meaning either kind is accepted.
        /// </summary>
        NodeOrRegion = Node | Region,
        /// <summary>The editor's name of NodeOrRegion: no choice made, either is accepted.</summary>
        Indifferent = NodeOrRegion
    }
}
