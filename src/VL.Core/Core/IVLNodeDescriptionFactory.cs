using System.Collections.Generic;

namespace VL.Core
{
    /// <summary>
    /// Offers nodes that are described at run time rather than compiled from patches.
    /// </summary>
    public interface IVLNodeDescriptionFactory
    {
        IReadOnlyList<IVLNodeDescription> NodeDescriptions { get; }
    }
}
