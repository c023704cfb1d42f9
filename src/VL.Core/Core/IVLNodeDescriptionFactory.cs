using System;
using System.Collections.Generic;

namespace VL.Core
{
    /// <summary>
    /// Offers nodes that are described at run time rather than compiled from patches; tells when
    /// its set of nodes changed, and may offer further nodes for a folder.
    /// </summary>
    public interface IVLNodeDescriptionFactory
    {
        string Id { get; }

        IReadOnlyList<IVLNodeDescription> NodeDescriptions { get; }

        IObservable<object> Invalidated { get; }

        /// <summary>
        /// The factory of the nodes for the given folder, or null if it offers none there.
        /// </summary>
        IVLNodeDescriptionFactory ForPath(string path);
    }
}
