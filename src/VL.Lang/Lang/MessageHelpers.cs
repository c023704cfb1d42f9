using System.Collections.Generic;

namespace VL.Lang
{
    /// <summary>
    /// The worst severity among messages (MessageSeverity rises from None to Error).
    /// </summary>
    public static class MessageHelpers
    {
        public static MessageSeverity MaxSeverity(MessageSeverity a, MessageSeverity b) => a >= b ? a : b;

        /// <summary>
        /// None when there is no message.
        /// </summary>
        public static MessageSeverity MaxSeverity(IEnumerable<Message> messages)
        {
            var result = MessageSeverity.None;
            foreach (var m in messages)
                result = MaxSeverity(result, m.Severity);
            return result;
        }
    }
}
