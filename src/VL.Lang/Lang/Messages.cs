/*
 * Holds messages in an immutable list and rebuilds it on each change, so a set can be shared while
 * others add to copies of it.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace VL.Lang
{
    /// <summary>
    /// An immutable set of messages: adding returns a new set (or this one when nothing is new).
    /// </summary>
    public sealed class Messages
    {
        public static readonly Messages Empty = new Messages(ImmutableList<Message>.Empty);

        private readonly ImmutableList<Message> messages;

        private Messages(ImmutableList<Message> messages)
        {
            this.messages = messages;
        }

        public IEnumerable<Message> All => messages;

        public IEnumerable<Message> Errors => messages.Where(m => m.Severity == MessageSeverity.Error);

        public bool IsEmpty => messages.IsEmpty;

        /// <summary>
        /// Contains uses Message's Equals, so adding a message the set already holds returns this
        /// very instance.
        /// </summary>
        public Messages Add(Message message) => messages.Contains(message) ? this : new Messages(messages.Add(message));

        public Messages AddRange(Messages other)
        {
            // Adds other's messages one by one in their order, skipping those already present.
            var result = this;
            foreach (var m in other.messages)
                result = result.Add(m);
            return result;
        }
    }
}
