using VL.Core;
using VL.Core.Logging;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang
{
    /// <summary>
    /// A message about a place in a patch (its unique id): what happened, why, how to fix it and how
    /// to ignore it. FlowToParent tells whether the message also shows on the nodes applying the
    /// definition it is about (by default for errors).
    /// </summary>
    public class Message : Message<UniqueId>
    {
        public Message(MessageSeverity severity, string what, string why = "", string how = "", string ignore = "")
            : this(default(UniqueId), severity, what, why, how, ignore)
        {
        }

        public Message(IElement element, MessageSeverity severity, string what, string why = "", string how = "", string ignore = "")
            : this((element as Element)?.GetUniqueId() ?? default, severity, what, why, how, ignore)
        {
        }

        public Message(UniqueId location, MessageSeverity severity, string what, string why = "", string how = "", string ignore = "",
            bool? flowToParent = null, bool isFollowUp = false, LogSource source = LogSource.Editor, ISymbol symbol = null)
            : base(location, severity, what)
        {
            Why = why ?? "";
            How = how ?? "";
            Ignore = ignore ?? "";
            FlowToParent = flowToParent ?? severity >= MessageSeverity.Error;
            IsFollowUp = isFollowUp;
            Source = source;
            Symbol = symbol;
        }

        public string What => Text;

        public string Why { get; }

        public string How { get; }

        public string Ignore { get; }

        public bool FlowToParent { get; }

        public bool IsFollowUp { get; }

        public LogSource Source { get; }

        /// <summary>
        /// The symbol the message was created for, if any.
        /// </summary>
        public ISymbol Symbol { get; }

        /// <summary>
        /// The same message placed at another element.
        /// </summary>
        public Message WithElementId(UniqueId location)
            => new Message(location, Severity, What, Why, How, Ignore, FlowToParent, IsFollowUp, Source, Symbol);
    }
}
