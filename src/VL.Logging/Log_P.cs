using Microsoft.Extensions.Logging;
using VL.Core;
using VL.Lib.Collections;

namespace _VL_Logging_.System.Logging
{
    /// <summary>
    /// Writes one log entry on each update with Apply set, to the logger of the category (else of
    /// the node).
    /// </summary>
    public sealed class Log_P
    {
        readonly Logger_P logger;

        Log_P(Logger_P logger) { this.logger = logger; }

        public static Log_P Create(NodeContext Node_Context) => new Log_P(Logger_P.Create(Node_Context));

        public static Log_P CreateDefault() => new Log_P(Logger_P.CreateDefault());

        public Log_P Update(string Message, LogLevel Log_Level, EventId Event_Id, Spread<object> Arguments, string Category, global::System.Exception Exception, bool Apply)
        {
            if (Apply)
            {
                logger.Update(Category, out var l);
                ILogger._Operations_.Log(l, Message, Log_Level, Arguments, Exception, Event_Id);
            }
            return this;
        }
    }
}
