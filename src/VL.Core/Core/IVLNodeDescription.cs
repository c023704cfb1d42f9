using System;
using System.Collections.Generic;
using VL.Core.Diagnostics;

namespace VL.Core
{
    /// <summary>
    /// Describes a node a node factory offers (its pins, whether each pin is an operation of its
    /// own, what it reports); makes instances of it.
    /// </summary>
    public interface IVLNodeDescription
    {
        IVLNodeDescriptionFactory Factory { get; }

        string Name { get; }

        string Category { get; }

        /// <summary>
        /// Whether each input and output is set and read by an operation of its own rather than
        /// all of them by one Update.
        /// </summary>
        bool Fragmented { get; }

        IReadOnlyList<IVLPinDescription> Inputs { get; }

        IReadOnlyList<IVLPinDescription> Outputs { get; }

        IEnumerable<Message> Messages { get; }

        string FilePath { get; }

        Func<bool> OpenEditorAction { get; }

        /// <summary>
        /// Fires when the description changed (its pins or messages).
        /// </summary>
        IObservable<object> Invalidated { get; }

        IVLNode CreateInstance(NodeContext context);
    }
}
