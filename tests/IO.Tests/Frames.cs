/*
 * Support for the IO tests: an AppHost that accepts an optional logger factory, a logger that
 * keeps every formatted message, and helpers to poll a frame until it succeeds and to find an
 * unused local TCP port.
 */
using System;
using System.Collections.Concurrent;
using Microsoft.Extensions.Logging;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using VL.Core;

namespace IO.Tests
{
    /// <summary>Runs the node libraries as the app host does: initializer first, then frames.</summary>
    sealed class TestHost : AppHost
    {
        public TestHost(ILoggerFactory loggerFactory = null) : base(loggerFactory: loggerFactory)
        {
        }
    }

    /// <summary>Keeps every log line written through its loggers.</summary>
    sealed class LogLines : ILoggerFactory, ILogger
    {
        /// <summary>
        /// A concurrent queue, so loggers can enqueue from any thread while a test reads the lines.
        /// </summary>
        public readonly ConcurrentQueue<string> Lines = new ConcurrentQueue<string>();

        /// <summary>
        /// Every category gets this same instance, so all messages end up in one queue.
        /// </summary>
        public ILogger CreateLogger(string categoryName) => this;
        public void AddProvider(ILoggerProvider provider) { }
        public void Dispose() { }
        public IDisposable BeginScope<TState>(TState state) => null;
        public bool IsEnabled(LogLevel logLevel) => true;
        /// <summary>
        /// Level and event id are dropped; only the formatter's text is stored.
        /// </summary>
        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
            => Lines.Enqueue(formatter(state, exception));
    }

    static class Frames
    {
        /// <summary>Calls the frame until the condition holds (at most the timeout; 20 ms a frame).</summary>
        public static bool RunUntil(Func<bool> frame, int timeoutMilliseconds = 5000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMilliseconds);
            // With a timeout of zero or less the loop never runs and the frame is never called.
            while (DateTime.UtcNow < end)
            {
                if (frame())
                    return true;
                Thread.Sleep(20);
            }
            return false;
        }

        public static int FreeTcpPort()
        {
            // Port 0 lets the system choose a free port; stopping the listener releases it for the
            // caller to bind.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
