// Stand-in for NReco.Logging.File (package not served): ILoggingBuilder.AddFile(fileName, options) logs every message at
// or above MinLevel as one line "time level [category] message" (+ exception) to the file; Append keeps an existing file.
// When writing fails, HandleFileError may name a new file (in the same folder) and logging goes on there.
using System;
using System.IO;
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using NReco.Logging.File;

namespace NReco.Logging.File
{
    public class FileLoggerOptions
    {
        public bool Append { get; set; } = true;
        public LogLevel MinLevel { get; set; } = LogLevel.Trace;
        public Action<FileError> HandleFileError { get; set; }
    }

    public class FileError
    {
        internal FileError(string logFileName, Exception exception)
        {
            LogFileName = logFileName;
            ErrorException = exception;
        }

        public string LogFileName { get; }
        public Exception ErrorException { get; }
        internal string NewLogFileName { get; private set; }

        /// <summary>Continues logging in the named file (relative names are taken in the folder of the failed one).</summary>
        public void UseNewLogFileName(string newLogFileName) => NewLogFileName = newLogFileName;
    }

    public sealed class FileLoggerProvider : ILoggerProvider
    {
        readonly FileLoggerOptions options;
        readonly object sync = new object();
        string fileName;
        StreamWriter writer;

        public FileLoggerProvider(string fileName, FileLoggerOptions options)
        {
            this.options = options;
            this.fileName = Path.GetFullPath(fileName);
            // A failure to open the file here throws straight out without calling HandleFileError.
            // NReco.Logging.File instead passes open errors to that handler and reopens under the
            // new name it gives.
            Open(options.Append);
        }

        void Open(bool append)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(fileName));
            writer = new StreamWriter(new FileStream(fileName, append ? FileMode.Append : FileMode.Create, FileAccess.Write, FileShare.ReadWrite), Encoding.UTF8) { AutoFlush = true };
        }

        internal void Write(string line)
        {
            // Each line is written at once on the calling thread under this lock.
            // NReco.Logging.File instead queues entries and writes them from a background task.
            lock (sync)
            {
                try
                {
                    writer?.WriteLine(line);
                }
                catch (IOException e)
                {
                    var error = new FileError(fileName, e);
                    options.HandleFileError?.Invoke(error);
                    if (error.NewLogFileName is null)
                        throw;
                    writer?.Dispose();
                    fileName = Path.Combine(Path.GetDirectoryName(fileName), error.NewLogFileName);
                    Open(append: true);
                    writer.WriteLine(line);
                }
            }
        }

        public ILogger CreateLogger(string categoryName) => new FileLogger(this, categoryName, options.MinLevel);

        public void Dispose()
        {
            lock (sync)
            {
                writer?.Dispose();
                writer = null;
            }
        }

        sealed class FileLogger : ILogger
        {
            readonly FileLoggerProvider provider;
            readonly string category;
            readonly LogLevel minLevel;

            public FileLogger(FileLoggerProvider provider, string category, LogLevel minLevel)
            {
                this.provider = provider;
                this.category = category;
                this.minLevel = minLevel;
            }

            public IDisposable BeginScope<TState>(TState state) => null;

            public bool IsEnabled(LogLevel logLevel) => logLevel != LogLevel.None && logLevel >= minLevel;

            public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
            {
                if (!IsEnabled(logLevel))
                    return;
                var message = formatter != null ? formatter(state, exception) : state?.ToString();
                var line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {logLevel} [{category}] {message}";
                if (exception != null)
                    line += Environment.NewLine + exception;
                provider.Write(line);
            }
        }
    }
}

namespace Microsoft.Extensions.Logging
{
    public static class FileLoggerExtensions
    {
        public static ILoggingBuilder AddFile(this ILoggingBuilder builder, string fileName, Action<FileLoggerOptions> configure = null)
        {
            var options = new FileLoggerOptions();
            configure?.Invoke(options);
            builder.Services.AddSingleton<ILoggerProvider>(_ => new FileLoggerProvider(fileName, options));
            return builder;
        }
    }
}
