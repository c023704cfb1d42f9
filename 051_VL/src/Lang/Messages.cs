/*
 * Keeps diagnostic messages, each tied to a location, in a hash set, so adding a message the set
 * already holds as equal keeps one copy and returns false. Every Add overload ends in
 * Add(Message), which checks the frozen flag before touching the set; Clear checks it too. The
 * readers All, Errors and For filter the live set lazily, so they reflect messages added after
 * they were obtained. The shared Empty instance is frozen and throws on any change.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VL.Lang
{
    public class Messages<TLocation> where TLocation : IEquatable<TLocation>
    {
        /// <summary>
        /// Use this message bag if no messages are expected.
        /// </summary>
        public static readonly Messages<TLocation> Empty = new Messages<TLocation>(isFrozen: true);
        
        /// <summary>
        /// A set, not a list: duplicates collapse, and enumeration order is not the order messages
        /// were added.
        /// </summary>
        private readonly HashSet<Message<TLocation>> FMessages = new HashSet<Message<TLocation>>();
        /// <summary>
        /// Set once at construction; only the private constructor can make it true, as it does for
        /// Empty.
        /// </summary>
        private readonly bool FIsFrozen;

        public Messages()
            : this(false)
        {
        }

        /// <summary>
        /// Creates a new message collection.
        /// </summary>
        /// <param name="isFrozen">Can the collection be modified</param>
        private Messages(bool isFrozen)
        {
            this.FIsFrozen = isFrozen;
        }                

        public IEnumerable<Message<TLocation>> All
        {
            // Hands out the set itself, so adding messages while a caller still enumerates it
            // makes HashSet throw InvalidOperationException.
            get { return FMessages; }
        }

        public IEnumerable<Message<TLocation>> Errors
        {
            // The filter is deferred and runs again on each enumeration, picking up errors added
            // later.
            get { return FMessages.Where(m => m.Severity == MessageSeverity.Error); }
        }

        public IEnumerable<Message<TLocation>> For(TLocation location)
        {
            // Compares with the stored message's location Equals, so matching follows TLocation's
            // own equality, not reference identity.
            return FMessages.Where(m => m.Location.Equals(location));
        }

        public bool Add(Message<TLocation> message)
        {
            ThrowIfFrozen();
            return FMessages.Add(message);
        }

        public bool Add(TLocation location, MessageSeverity severity, string text)
        {
            var message = new Message<TLocation>(location, severity, text);
            return Add(message);
        }

        public bool Add(TLocation location, MessageSeverity severity, string format, params object[] args)
        {
            // String.Format runs before the frozen check, so a placeholder index beyond args
            // throws FormatException even on a frozen bag.
            return Add(location, severity, String.Format(format, args));
        }

        public bool AddDebug(TLocation location, string text)
        {
            return Add(location, MessageSeverity.Debug, text);
        }

        public bool AddDebug(TLocation location, string format, params object[] args)
        {
            return Add(location, MessageSeverity.Debug, format, args);
        }

        public bool AddInfo(TLocation location, string text)
        {
            return Add(location, MessageSeverity.Info, text);
        }

        public bool AddInfo(TLocation location, string format, params object[] args)
        {
            return Add(location, MessageSeverity.Info, format, args);
        }

        public bool AddWarning(TLocation location, string text)
        {
            return Add(location, MessageSeverity.Warning, text);
        }

        public bool AddWarning(TLocation location, string format, params object[] args)
        {
            return Add(location, MessageSeverity.Warning, format, args);
        }

        public bool AddError(TLocation location, string text)
        {
            return Add(location, MessageSeverity.Error, text);
        }

        public bool AddError(TLocation location, string format, params object[] args)
        {
            return Add(location, MessageSeverity.Error, format, args);
        }

        public bool AddRange(IEnumerable<Message<TLocation>> messages)
        {
            bool result = false;
            // Result is true if at least one message was new; adding [a, b] when a is already
            // present returns true because of b. On a frozen bag an empty sequence returns false
            // without throwing, since Add is never reached.
            foreach (var message in messages)
                result |= Add(message);
            return result;
        }

        public bool AddRange(Messages<TLocation> messages)
        {
            return AddRange(messages.All);
        }

        public void Clear()
        {
            ThrowIfFrozen();
            FMessages.Clear();
        }

        private void ThrowIfFrozen()
        {
            // Checked before any change to the set, so a frozen bag is never partly modified by a
            // single call.
            if (FIsFrozen)
                throw new InvalidOperationException("Object is frozen.");
        }
    }
}
