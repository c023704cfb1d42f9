/*
 * VL's logger factory: it wraps an ILoggerFactory, and each logger it hands out writes to that
 * factory's logger and, when enabled for the level, to a shared LogRecorder tagged with log
 * source, category and optional node path. The first call to Create also hooks process-wide
 * output, adding a Trace listener and, unless attachToConsole is false, redirecting Console.Out
 * and Console.Error into a logger with the category "System.Console". CreateSubFactory builds a
 * child whose loggers write to its own factory and this one's through ForwardLoggerFactory,
 * sharing the recorder. Logger creation on a disposed inner factory falls back to NullLogger.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using System;
using System.Diagnostics;
using VL.Core;
using VL.Core.Logging;

namespace VL.AppServices.Logging
{
    internal sealed class LoggerFactoryImpl : VL.Core.Logging.LoggerFactory
    {
        /// <summary>
        /// Static and set only on the first Create, so the Trace and console hooks stay bound to
        /// the first factory created; later factories, sub-factories included, don't attach again.
        /// </summary>
        private static LoggerTraceListener s_traceListener;
        private static ConsoleOutputListener s_consoleOutputListener;
        private static ConsoleErrorListener s_consoleErrorListener;
        private readonly LogSource _logSource;
        private readonly ILoggerFactory _loggerFactory;
        private readonly LogRecorder _recorder;

        public static ServiceProvider CreateServiceProvider(IConfiguration configuration)
        {
            var serviceCollection = new ServiceCollection();
            // Binds LogRecorderOptions to the configuration; CreateRecorder then reads them
            // through IOptionsMonitor.
            serviceCollection.Configure<LogRecorderOptions>(configuration);
            return serviceCollection.BuildServiceProvider();
        }

        public static LogRecorder CreateRecorder(ServiceProvider serviceProvider)
        {
            return new LogRecorder(serviceProvider.GetRequiredService<IOptionsMonitor<LogRecorderOptions>>());
        }

        public static LoggerFactoryImpl Create(LogSource logSource, ILoggerFactory loggerFactory, LogRecorder recorder = null, bool attachToConsole = true)
        {
            var loggerFactoryImpl = new LoggerFactoryImpl(logSource, loggerFactory, recorder);
            // The trace listener doubles as the once-guard: if the first call passed
            // attachToConsole false, later calls never attach the console either.
            if (s_traceListener == null)
            {
                // attach Trace.WriteLine to logger via static object
                var traceLogger = loggerFactoryImpl.CreateLogger<Trace>();

                s_traceListener = new LoggerTraceListener(loggerFactoryImpl, traceLogger);
                Trace.Listeners.Add(s_traceListener);

                if (attachToConsole)
                {
                    var consoleLogger = loggerFactoryImpl.CreateLogger("System.Console");

                    // attach Console.WriteLine and Console.Error.WriteLine to logger
                    s_consoleOutputListener = new ConsoleOutputListener(consoleLogger);
                    // The listener was constructed before this call, so it captured the previous
                    // Console.Out as its echo target instead of itself.
                    Console.SetOut(s_consoleOutputListener);
                    s_consoleErrorListener = new ConsoleErrorListener(consoleLogger);
                    Console.SetError(s_consoleErrorListener);
                }
            }
            return loggerFactoryImpl;
        }

        public LoggerFactoryImpl CreateSubFactory(LogSource logSource, ILoggerFactory loggerFactory)
        {
            // The child keeps the given factory for its own providers and disposal, while each
            // entry also reaches this factory's loggers; example: a sub-app host logging "X"
            // writes to its factory and to the parent's "X" logger.
            return new LoggerFactoryImpl(logSource, new ForwardLoggerFactory(loggerFactory, this._loggerFactory), _recorder);
        }

        private LoggerFactoryImpl(LogSource logSource, ILoggerFactory loggerFactory, LogRecorder logRecorder)
        {
            _logSource = logSource;
            _loggerFactory = loggerFactory;
            _recorder = logRecorder;
        }

        protected override LogRecorder Recorder => _recorder;

        public override void AddProvider(ILoggerProvider provider)
        {
            _loggerFactory.AddProvider(provider);
        }

        /// <summary>
        /// Creates a new instance of `Logger`.
        /// </summary>
        /// <param name="categoryName">This may be something like for example the namespace of the class with it.</param>
        public override ILogger CreateLogger(string categoryName)
        {
            var internalLogger = CreateInternalLogger(categoryName);
            return new Logger(this, internalLogger, _logSource, categoryName);
        }

        public override ILogger CreateLogger(string categoryName, NodeContext nodeContext)
        {
            string InferCategory(NodeContext nodeContext)
            {
                // Only a node with a parent that has a definition id yields a category; anything
                // else gives an empty string.
                var definitionId = nodeContext.Parent?.DefinitionId;
                if (definitionId != null)
                {
                    var typeInfos = nodeContext.AppHost.TypeRegistry.GetTypeById(definitionId.Value);
                    if (typeInfos != null)
                        return typeInfos.FullName;
                }
                return String.Empty;
            }

            // Example: a null or empty categoryName infers the category from the node context;
            // "Foo" is used as is.
            var category = String.IsNullOrEmpty(categoryName) ? InferCategory(nodeContext) : categoryName;
            var internalLogger = CreateInternalLogger(category);
            return new Logger(this, internalLogger, _logSource, category, nodeContext.Path);
        }

        public override void Dispose()
        {
            _loggerFactory.Dispose();
        }

        /// <summary>
        /// Catching ObjectDisposedException lets loggers be requested after disposal; they then
        /// only feed the recorder.
        /// </summary>
        private ILogger CreateInternalLogger(string categoryName)
        {
            try
            {
                return _loggerFactory.CreateLogger(categoryName);
            }
            catch (ObjectDisposedException)
            {
                return NullLogger.Instance;
            }
        }

        /// <summary>
        /// The logger used by LoggerFactory.
        /// </summary>
        /// <remarks>
        /// A logger is sometimes also called "a category". The logger "name" typically matches the class name but it can be anything, it does not need to be a class.
        /// You can think of loggers as logging channels, you may have one logger for your database connection and one for performance metrics etc.
        /// so that you can fill these logging channels in a standardized manner and listen to them independently with different levels of verbosity and/or independent logging implementations.
        /// </remarks>
        private sealed class Logger : ILogger
        {
            private readonly LoggerFactoryImpl _loggerFactoryImpl;
            private readonly ILogger _logger;
            private readonly LogSource _source;
            private readonly string _category;
            /// <summary>
            /// Left at its default when the logger isn't bound to a node, as in the CreateLogger
            /// overload without a NodeContext.
            /// </summary>
            private readonly NodePath _nodePath;

            public Logger(LoggerFactoryImpl loggerFactoryImpl, ILogger logger, LogSource source, string category, NodePath nodePath = default)
            {
                _loggerFactoryImpl = loggerFactoryImpl;
                _logger = logger;
                _source = source;
                _category = category;
                _nodePath = nodePath;
            }

            public IDisposable BeginScope<TState>(TState state)
            {
                return _logger.BeginScope(state);
            }

            public bool IsEnabled(LogLevel logLevel)
            {
                // True if either target wants the level, so callers don't skip entries that only
                // the recorder would keep.
                return _logger.IsEnabled(logLevel) || IsRecorderEnabled(logLevel);
            }

            private bool IsRecorderEnabled(LogLevel logLevel)
            {
                return _loggerFactoryImpl._recorder != null && _loggerFactoryImpl._recorder.IsEnabled(logLevel);
            }

            public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
            {
                // Each target is checked on its own, so a level enabled only for the recorder
                // never reaches the inner logger, and the reverse.
                if (_logger.IsEnabled(logLevel))
                    _logger.Log(logLevel, eventId, state, exception, formatter);

                var recorder = _loggerFactoryImpl._recorder;
                if (recorder != null && recorder.IsEnabled(logLevel))
                {
                    recorder.Record(_source, _category, _nodePath, logLevel, eventId, state, exception, formatter);
                }
            }
        }
    }
}
