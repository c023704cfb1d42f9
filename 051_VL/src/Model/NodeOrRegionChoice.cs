/*
 * Flags for choosing a node, a region or both, where NodeOrRegion equals 3.
 */
using System;

namespace VL.Model;

[Flags]
public enum NodeOrRegionChoice
{
    Node = 1,
    Region = 2,
    NodeOrRegion = Node | Region
}
