using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using VL.Core;

namespace VL.Core.Logging
{
    /// <summary>
    /// Keeps the latest log entries (up to Capacity, from Threshold on) of all loggers of the app, to
    /// be shown in the editor. The options follow the configuration.
    /// </summary>
    public sealed class LogRecorder : IDisposable
    {
        readonly BehaviorSubject<LogRecorderOptions> options;
        readonly IDisposable optionsSubscription;
        readonly LinkedList<LogEntry> entries = new LinkedList<LogEntry>();

        public LogRecorder(IOptionsMonitor<LogRecorderOptions> optionsMonitor)
        {
            options = new BehaviorSubject<LogRecorderOptions>(optionsMonitor.CurrentValue ?? new LogRecorderOptions());
            // A reload of the configuration binds new options each time: only changed ones are passed on (the editor mirrors
            // them into the settings, whose change reloads the configuration again).
            optionsSubscription = optionsMonitor.OnChange(o =>
            {
                if (o.Capacity != options.Value.Capacity || o.Threshold != options.Value.Threshold)
                    options.OnNext(o);
            });
        }

        public IObservable<LogRecorderOptions> Options => options.AsObservable();

        public bool IsEnabled(LogLevel logLevel) => logLevel != LogLevel.None && logLevel >= options.Value.Threshold;

        public void Record<TState>(LogSource source, string category, NodePath nodePath, LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            var entry = new LogEntry(DateTime.Now, source, category, nodePath, logLevel, eventId, formatter != null ? formatter(state, exception) : state?.ToString(), exception);
            lock (entries)
            {
                entries.AddLast(entry);
                var capacity = Math.Max(0, options.Value.Capacity);
                while (entries.Count > capacity)
                    entries.RemoveFirst();
            }
        }

        public void Dispose()
        {
            optionsSubscription?.Dispose();
            options.Dispose();
        }

        sealed class LogEntry
        {
            public LogEntry(DateTime time, LogSource source, string category, NodePath nodePath, LogLevel level, EventId eventId, string message, Exception exception)
            {
                Time = time;
                Source = source;
                Category = category;
                NodePath = nodePath;
                Level = level;
                EventId = eventId;
                Message = message;
                Exception = exception;
            }

            public DateTime Time { get; }
            public LogSource Source { get; }
            public string Category { get; }
            public NodePath NodePath { get; }
            public LogLevel Level { get; }
            public EventId EventId { get; }
            public string Message { get; }
            public Exception Exception { get; }
        }
    }
}
