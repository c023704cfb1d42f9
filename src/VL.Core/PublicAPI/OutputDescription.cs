using System;

namespace VL.Core.PublicAPI
{
    /// <summary>
    /// Describes an output of a region's patch inlay (a border control point): its element id, the type outside and
    /// inside the region, its name, and whether it is a splicer or has a counterpart (accumulators).
    /// </summary>
    public sealed record OutputDescription(string Id, Type OuterType, Type InnerType, string Name = null, bool IsSplicer = false, string CounterPartId = null);
}
