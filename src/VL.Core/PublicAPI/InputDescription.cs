using System;

namespace VL.Core.PublicAPI
{
    /// <summary>
    /// Describes an input of a region's patch inlay (a border control point or a link going in): its element id, the
    /// type outside and inside the region, its name, and whether it is a link, a splicer or has a counterpart.
    /// The generated patch inlay keeps one static instance per input and passes it to the region.
    /// </summary>
    public sealed record InputDescription(string Id, Type OuterType, Type InnerType, string Name = null, bool IsLink = false, bool IsSplicer = false, string CounterPartId = null);
}
