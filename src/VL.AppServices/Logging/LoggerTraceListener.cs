/*
 * Unfinished lines from Write and WriteLine are logged at Debug once complete, while TraceEvent
 * calls go straight to the logger, with their event type mapped to a log level and their id kept
 * as the EventId.
 */
using Microsoft.Extensions.Logging;
using System.Diagnostics;
using System.Text;
using System.Threading;

namespace VL.AppServices.Logging
{
    /// <summary>
    /// Sends Trace output (Trace.WriteLine, Trace.TraceError, ...) to a logger; partial writes are
    /// collected per thread until the line is complete.
    /// </summary>
    internal sealed class LoggerTraceListener : TraceListener
    {
        readonly LoggerFactoryImpl _loggerFactory;
        readonly ILogger _logger;
        /// <summary>
        /// One builder per thread keeps partial writes from concurrent threads from mixing into a
        /// single logged line.
        /// </summary>
        readonly ThreadLocal<StringBuilder> _builder = new ThreadLocal<StringBuilder>(() => new StringBuilder());

        public LoggerTraceListener(LoggerFactoryImpl loggerFactory, ILogger logger)
        {
            _loggerFactory = loggerFactory;
            _logger = logger;
        }

        public override void Write(string message)
        {
            _builder.Value.Append(message);
        }

        public override void WriteLine(string message)
        {
            var builder = _builder.Value;
            builder.Append(message);
            _logger.LogDebug(builder.ToString());
            // The builder is reused by this thread, so it is emptied after each logged line.
            builder.Clear();
        }

        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string message)
        {
            // The formatter hands back the message unchanged and no exception is attached.
            _logger.Log(ToLogLevel(eventType), new EventId(id), message, null, (m, _) => m);
        }

        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string format, params object[] args)
        {
            // With null args the format is logged as is; otherwise "{0} ms" with {5} becomes "5
            // ms".
            TraceEvent(eventCache, source, eventType, id, args is null ? format : string.Format(format, args));
        }

        static LogLevel ToLogLevel(TraceEventType eventType)
        {
            switch (eventType)
            {
                case TraceEventType.Critical: return LogLevel.Critical;
                case TraceEventType.Error: return LogLevel.Error;
                case TraceEventType.Warning: return LogLevel.Warning;
                case TraceEventType.Information: return LogLevel.Information;
                // Verbose and the activity types (Start, Stop, Suspend, Resume, Transfer) all fall
                // to Debug.
                default: return LogLevel.Debug;
            }
        }
    }
}
