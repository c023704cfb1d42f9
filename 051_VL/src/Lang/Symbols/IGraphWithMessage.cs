/*
 * Exposes the read-only messages attached to a graph.
 */
using System.Collections.Generic;

namespace VL.Lang.Symbols
{
    public interface IGraphWithMessage
    {
        IReadOnlyCollection<Message> Messages { get; }
    }
}
