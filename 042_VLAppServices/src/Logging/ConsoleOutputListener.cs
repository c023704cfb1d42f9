/*
 * Tees console output: every write is passed on to the writer that was Console.Out at construction
 * time and is also buffered per thread. On each WriteLine the buffered text becomes one
 * information entry.
 */
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Text;
using System.Threading;
using VL.Core;

namespace VL.AppServices.Logging
{
    internal sealed class ConsoleOutputListener : TextWriter
    {
        readonly ILogger _logger;
        readonly TextWriter _stdOutput;
        /// <summary>
        /// One builder per thread, so partial lines written by different threads aren't merged into
        /// one entry.
        /// </summary>
        readonly ThreadLocal<StringBuilder> _builder = new ThreadLocal<StringBuilder>(() => new StringBuilder());

        public ConsoleOutputListener(ILogger logger)
        {
            _logger = logger;
            _stdOutput = Console.Out;
        }

        public override Encoding Encoding => Encoding.Default;

        public override void Write(string message)
        {
            _stdOutput.Write(message);
            _builder.Value.Append(message);
        }

        public override void WriteLine(string message)
        {
            _stdOutput.WriteLine(message);

            var builder = _builder.Value;
            builder.AppendLine(message);
            (AppHost.CurrentDefaultLogger ?? _logger).LogInformation(builder.ToString());
            builder.Clear();
        }
    }
}
