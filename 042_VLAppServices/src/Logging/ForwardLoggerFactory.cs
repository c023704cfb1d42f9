/*
 * Logger factory that sends each log entry to two factories, its own and a parent. CreateLogger
 * builds a composite Logger holding one logger of the given category from each factory. Log goes
 * to both, IsEnabled is true when either is, and BeginScope opens a scope on each. Providers are
 * added to and disposal affects only the own factory, so the parent stays usable after this one is
 * disposed.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Immutable;
using System.Reactive.Disposables;

namespace VL.AppServices.Logging
{
    /// <summary>
    /// Forwards all log statements to this factory and to a secondary (parent) ILoggerFactory. Should be used in conjunction with Sub-AppHost.
    /// </summary>
    internal class ForwardLoggerFactory : ILoggerFactory
    {
        private ILoggerFactory _loggerFactory;
        private ILoggerFactory _parentLoggerFactory;
        /// <summary>
        /// Composite over a fixed set of loggers; CreateLogger always passes two, the own one
        /// first.
        /// </summary>
        private sealed class Logger : ILogger
        {
            private ImmutableArray<ILogger> _loggers;

            public Logger(ImmutableArray<ILogger> loggers)
            {
                this._loggers = loggers;
            }

            public IDisposable BeginScope<TState>(TState state)
            {
                var disposable = new CompositeDisposable();
                foreach (var logger in this._loggers)
                {
                    var beginScopeDisposable = logger.BeginScope(state);
                    if (beginScopeDisposable != null)
                    {
                        disposable.Add(beginScopeDisposable);
                    }
                }

                // Disposing the returned composite ends every inner scope; example: when both
                // inner loggers return null, the result is null rather than an empty composite.
                return disposable.Count > 0
                    ? disposable
                    : null;
            }

            public bool IsEnabled(LogLevel logLevel)
            {
                // Stops at the first enabled logger, so a level enabled only in the parent still
                // counts as enabled.
                foreach (var logger in this._loggers)
                {
                    if (logger.IsEnabled(logLevel))
                    {
                        return true;
                    }
                }

                return false;
            }

            public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
            {
                // No per-logger IsEnabled check here; each inner logger decides on its own whether
                // to write the entry.
                foreach (var logger in this._loggers)
                {
                    logger.Log(logLevel, eventId, state, exception, formatter);
                }
            }
        }

        public void AddProvider(ILoggerProvider provider)
        {
            _loggerFactory.AddProvider(provider);
        }

        public ILogger CreateLogger(string categoryName)
        {
            return new Logger(
                ImmutableArray.Create(
                    _loggerFactory.CreateLogger(categoryName),
                    _parentLoggerFactory.CreateLogger(categoryName)));
        }

        public void Dispose()
        {
            // The parent factory is not disposed here.
            _loggerFactory.Dispose();
        }

        /// <summary>
        /// Initialises a new instance.
        /// </summary>
        /// <param name="factory">The logger factory for this app host.</param>
        /// <param name="parentFactory">The logger factory to forward all logs to.</param>
        public ForwardLoggerFactory(ILoggerFactory factory, ILoggerFactory parentFactory)
        {
            _loggerFactory = factory;
            _parentLoggerFactory = parentFactory;

        }
    }
}
