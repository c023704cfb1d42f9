using System;
using System.Linq;
using VL.Lib.Collections;

namespace _VL_Logging_.System.Logging.ILogger
{
    public static class _Operations_
    {
        /// <summary>
        /// Writes a log entry whose message is a format string for the arguments; a message that
        /// does not fit its arguments is logged as it is instead of failing.
        /// </summary>
        public static void Log(global::Microsoft.Extensions.Logging.ILogger Input, string Message, global::Microsoft.Extensions.Logging.LogLevel Log_Level, Spread<object> Arguments, Exception Exception, global::Microsoft.Extensions.Logging.EventId Event_Id)
        {
            var args = Arguments?.ToArray() ?? Array.Empty<object>();
            try
            {
                global::Microsoft.Extensions.Logging.LoggerExtensions.Log(Input, Log_Level, Event_Id, Exception, Message, args);
            }
            catch (FormatException)
            {
                global::Microsoft.Extensions.Logging.LoggerExtensions.Log(Input, Log_Level, Event_Id, Exception, Message.Replace("{", "{{").Replace("}", "}}"));
            }
        }
    }
}
