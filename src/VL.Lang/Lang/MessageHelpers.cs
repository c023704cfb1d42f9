using System.Collections.Generic;
using Microsoft.Extensions.Logging;

namespace VL.Lang
{
    /// <summary>
    /// The worst severity among messages (MessageSeverity rises from None to Error).
    /// </summary>
    public static class MessageHelpers
    {
        public static MessageSeverity MaxSeverity(this MessageSeverity a, MessageSeverity b) => a >= b ? a : b;

        /// <summary>
        /// The log level a message is logged with (None: not logged).
        /// </summary>
        public static LogLevel ToLogLevel(this MessageSeverity severity) => severity switch
        {
            MessageSeverity.Error => LogLevel.Error,
            MessageSeverity.Warning or MessageSeverity.ProbablyWrongButCouldBeDesired => LogLevel.Warning,
            MessageSeverity.Info or MessageSeverity.Hint or MessageSeverity.HintUnnecessary => LogLevel.Information,
            MessageSeverity.Debug or MessageSeverity.Internal => LogLevel.Debug,
            _ => LogLevel.None,
        };

        /// <summary>
        /// None when there is no message.
        /// </summary>
        public static MessageSeverity MaxSeverity(this IEnumerable<Message> messages)
        {
            var result = MessageSeverity.None;
            foreach (var m in messages)
                result = MaxSeverity(result, m.Severity);
            return result;
        }
    }
}
