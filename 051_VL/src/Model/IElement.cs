using System.Collections.Immutable;
using VL.Core.Commands;

namespace VL.Model
{
    /// <summary>
    /// Common contract for every model element: a kind, identities at several scopes, a change
    /// counter and attached attribute data.
    /// </summary>
    public interface IElement
    {
        /// <summary>
        /// Tells callers which concrete element shape to expect before casting.
        /// </summary>
        ElementKind Kind { get; }

        /// <summary>
        /// Uniquely identifies an element in the parent container.
        /// Zero is an invalid identity.
        /// </summary>
        /// <remarks>When an <see cref="IElement"/> gets added to an <see cref="IContainer"/>, the identity will be changed to ensure that each element in the container has a unique identity.</remarks>
        uint Identity { get; }

        /// <summary>
        /// Returns a string that uniquely identifies an element in an entire VL document.
        /// For elements that are not allowed to be changed, the result is the same as Identity.ToString().
        /// </summary>
        string SerializedId { get; }

        /// <summary>
        /// Tracing Id handed out on patch creation.
        /// Does not change when description or name changes.
        /// Is initialzed with 0 for elements restored from a descriptions which where created prior to introduction of this change.
        /// </summary>
        uint TracingId { get; }

        /// <summary>
        /// Lives as long as the ProcessNode. Is reused when a process node is replaced by a new ProcessNode instance with for example a different type.
        /// </summary>
        uint HotSwapId { get; }

        /// <summary>
        /// Touch count wraps around. Is updated (via procedural programming) for each element that is potentially changed by the last edit operation.
        /// </summary>
        uint TouchCount { get; }

        /// <summary>
        /// Immutable, so attributes cannot be mutated in place through this interface.
        /// </summary>
        ImmutableArray<IAttributeData> Attributes { get; }
    }
}
