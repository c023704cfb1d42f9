using Microsoft.Extensions.Logging;
using VL.Core;

namespace VL.Core.Logging
{
    /// <summary>
    /// A logger factory of an app host: loggers can be made for a node (NodeContext), and entries may
    /// also go to a recorder.
    /// </summary>
    public abstract class LoggerFactory : ILoggerFactory
    {
        protected abstract LogRecorder Recorder { get; }

        public abstract void AddProvider(ILoggerProvider provider);

        public abstract ILogger CreateLogger(string categoryName);

        public abstract ILogger CreateLogger(string categoryName, NodeContext nodeContext);

        public abstract void Dispose();
    }
}
