using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Text;
using System.Threading;
using VL.Core;

namespace VL.AppServices.Logging
{
    /// <summary>
    /// Tees console error output like ConsoleOutputListener does for stdout: text still reaches the
    /// original stderr, and each completed line is also logged as an error.
    /// </summary>
    internal sealed class ConsoleErrorListener : TextWriter
    {
        readonly ILogger _logger;
        readonly TextWriter _stdError;
        readonly ThreadLocal<StringBuilder> _builder = new ThreadLocal<StringBuilder>(() => new StringBuilder());

        public ConsoleErrorListener(ILogger logger)
        {
            _logger = logger;
            _stdError = Console.Error;
        }

        public override Encoding Encoding => Encoding.Default;

        public override void Write(string message)
        {
            _stdError.Write(message);
            _builder.Value.Append(message);
        }

        public override void WriteLine(string message)
        {
            _stdError.WriteLine(message);

            var builder = _builder.Value;
            builder.Append(message);
            (AppHost.CurrentDefaultLogger ?? _logger).LogError(builder.ToString());
            builder.Clear();
        }
    }
}
