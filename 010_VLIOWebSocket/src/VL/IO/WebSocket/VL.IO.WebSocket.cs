/*
 * Adapts ILogger.Log to take a Spread of format arguments, which it converts to an array for the
 * standard logging call.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Disposables;
using System.Runtime.CompilerServices;
using System.Net.WebSockets;
using Microsoft.Extensions.Logging;

namespace VL.IO.WebSocket
{
    public static class LoggerExtensions{
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void Log(this ILogger l, string message, LogLevel level, VL.Lib.Collections.Spread<object> args, Exception exception, EventId eventId)
        {
            // Only a FormatException, raised when the message placeholders and args don't line up,
            // is swallowed, and other exceptions still reach the caller.
            try
            {
                l.Log(
                    logLevel: level,
                    eventId: eventId,
                    message: message,
                    exception: exception,
                    args: args.ToArray()
                );
            }
            catch (FormatException)
            {
                //don't crash when the formatting was wrong
            }
        }
    }

}
