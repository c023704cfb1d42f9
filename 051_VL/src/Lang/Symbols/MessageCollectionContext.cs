/*
 * Collects messages reported during compilation into pooled sets keyed by their location id, and
 * answers message queries for pins and definitions. Definitions are read from the PreCompilation's
 * build items. For patched symbols, the messages reported here win; otherwise it falls back to the
 * compilation, or lets the symbol collect its own messages into this context. Instances hold
 * pooled storage and must be disposed, which CollectMessagesInSubContext does for the short-lived
 * contexts it creates.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Core;
using VL.Core.Utils;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// The mutable accumulator for messages being collected during compilation to avoid immutable collections per design time symbol
    /// </summary>
    partial class MessageCollectionContext : IDisposable
    {
        /// <summary>
        /// Keyed by Message.Location. Each value is a set, so a message equal to one already stored
        /// is kept only once.
        /// </summary>
        private readonly Pooled<Dictionary<UniqueId, Pooled<HashSet<Message>>>> messages;

        public MessageCollectionContext(PreCompilation compilation)
        {
            Compilation = compilation ?? throw new System.ArgumentNullException(nameof(compilation));
            messages = Pooled.GetDictionary<UniqueId, Pooled<HashSet<Message>>>();
        }

        public PreCompilation Compilation { get; }

        /// <summary>
        /// Gives the pooled message sets and their dictionary back to the pool.
        /// </summary>
        public void Dispose()
        {
            // The sets go back to the pool before the dictionary that holds them, and the context
            // must not be used after this.
            foreach (var set in messages.Value.Values)
                set.Dispose();
            messages.Dispose();
        }

        public bool HasError(IPinDefinitionSymbol pin)
        {
            // Pin messages are looked up on the containing node's build item and matched by using
            // the pin's id as their location.
            return GetMessages(pin.ContainingNode).Any(m => m.Severity >= MessageSeverity.Error && m.Location == pin.UniqueId);
        }

        public MessageSeverity GetMaxSeverity(IPinDefinitionSymbol pin)
        {
            var messages = GetMessages(pin.ContainingNode);
            // Starting at Info means a pin with no matching message, or only lower ones, reports
            // Info.
            var severity = MessageSeverity.Info;
            foreach (var m in messages)
            {
                if (m.Location == pin.UniqueId && m.Severity > severity)
                    severity = m.Severity;
            }
            return severity;
        }

        public bool HasError(IDefinitionSymbol definitionSymbol)
        {
            return HasError(definitionSymbol, out _);
        }

        public bool HasError(IDefinitionSymbol definitionSymbol, out Message? error)
        {
            error = GetMessages(definitionSymbol)
                .FirstOrDefault(e => e.Severity >= MessageSeverity.Error);
            return error != null;
        }

        /// <summary>
        /// Returns the messages of the given symbol from the <see cref="PreCompilation"/>
        /// </summary>
        public ImmutableArray<Message> GetMessages(IDefinitionSymbol definitionSymbol)
        {
            // A default array is replaced by an empty one, since enumerating a default
            // ImmutableArray throws.
            if (Compilation.TryGetBuildItem(definitionSymbol, out BuildItem item) && !item.Messages.IsDefault)
            {
                return item.Messages;
            }
            return ImmutableArray<Message>.Empty;
        }

        /// <summary>
        /// A patched definition is both: the messages collected here, else the compilation's.
        /// </summary>
        public IEnumerable<Message> GetMessages(PatchedCategorizableSymbol definition) => GetMessages((PatchedSymbol)definition);

        /// <summary>
        /// Returns the messages of the given symbol from the <see cref="MessageCollectionContext"/>
        /// </summary>
        public IEnumerable<Message> GetMessages(PatchedSymbol symbol)
        {
            // Lookup order is: messages stored here, then the compilation's messages for
            // definitions. Only otherwise is the symbol asked to report into this context, after
            // which the store is read again.
            var id = symbol.UniqueId;
            if (messages.Value.TryGetValue(id, out var found))
            {
                return found.Value;
            }
            if (symbol is IDefinitionSymbol definition)
            {
                return GetMessages(definition);
            }
            symbol.CollectMessages(this);
            if (messages.Value.TryGetValue(id, out found))
            {
                return found.Value;
            }
            return Enumerable.Empty<Message>();
        }

        /// <summary>
        /// Creates a new collector to keep similar messages separate
        /// </summary>
        public ImmutableArray<Message> CollectMessagesInSubContext(Action<MessageCollectionContext> collectMessages)
        {
            // The sub context keeps its messages apart from this one's. They are copied out as an
            // immutable array before it is disposed.
            using (var context = new MessageCollectionContext(Compilation))
            {
                collectMessages(context);
                return context.GetReportedMessages();
            }
        }

        public void Report(Message? message)
        {
            if (message is null)
                return;

            // The first report for a location creates its pooled set.
            messages.Value.EnsureValue(message.Location, id => Pooled.GetHashSet<Message>()).Value.Add(message);
        }

        public void ReportRange(IEnumerable<Message> messages)
        {
            foreach (var message in messages)
            {
                Report(message);
            }
        }

        public ImmutableArray<Message> GetReportedMessages()
        {
            // The result order follows dictionary and set enumeration, not necessarily the order
            // in which messages were reported.
            var result = Pooled.GetArrayBuilder<Message>();
            foreach (var pair in messages.Value)
            {
                foreach (var m in pair.Value.Value)
                {
                    result.Add(m);
                }
            }
            return result.ToImmutableAndFree();
        }
    }
}
