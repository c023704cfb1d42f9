using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.VisualStudio.Threading;
using VL.AppServices.Logging;
using VL.Core;
using VL.Core.Logging;
using VL.Lang.Platforms;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Tests
{
    /// <summary>
    /// A session and a user runtime created the way 026's SessionManager creates them (logger factory, session,
    /// runtime with its own service registry on the session's services), on one thread with a message pump.
    /// </summary>
    sealed class SessionHost : IDisposable
    {
        /// <summary>
        /// The test classes that start sessions run one after another (sessions of one process share the restore folder).
        /// </summary>
        public const string Collection = "Sessions";

        public readonly string Folder;
        public readonly TestSession Session;
        public readonly TestRuntime Runtime;

        SessionHost(string folder, TestSession session, TestRuntime runtime)
        {
            Folder = folder;
            Session = session;
            Runtime = runtime;
        }

        public static SessionHost Start()
        {
            var folder = Path.Combine(Path.GetTempPath(), "VL.Lang.Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);

            var configuration = new SessionConfiguration
            {
                NoExtensions = true,
                UserPackagesFolder = Path.Combine(folder, "Packages"),
            };
            var loggerFactory = LoggerFactoryImpl.Create(LogSource.Default, NullLoggerFactory.Instance, recorder: null, attachToConsole: false);
            var logger = loggerFactory.CreateLogger("fenrolio");
            var taskContext = new JoinableTaskContext(Thread.CurrentThread, SynchronizationContext.Current);

            var session = new TestSession(configuration, loggerFactory, logger, taskContext);
            // As SessionManager.CreateUserRuntimeAsync: services of the runtime are shared with the session.
            var runtime = new TestRuntime(session, new ServiceRegistry(session, session.Services));
            session.UserRuntime = runtime;
            return new SessionHost(folder, session, runtime);
        }

        /// <summary>
        /// Copies a document shipped with the tests into this host's folder (so saving never touches the original).
        /// The copy gets a document id of its own: a second file with the id of a document read before in this
        /// process is given a new id when it loads (and is then unsaved), so tests would depend on their order.
        /// An edit (of the file's text) makes a variant of the document.
        /// </summary>
        public string CopyDocument(string fileName, Func<string, string> edit = null)
        {
            var source = Path.Combine(Path.GetDirectoryName(typeof(SessionHost).Assembly.Location), fileName);
            var target = Path.Combine(Folder, fileName);
            var text = edit != null ? edit(File.ReadAllText(source)) : File.ReadAllText(source);
            var documentId = (string)XDocument.Parse(text).Root.Attribute("Id");
            File.WriteAllText(target, text.Replace($"Id=\"{documentId}\"", $"Id=\"{GUIDEncoders.GuidTobase62(Guid.NewGuid())}\""));
            return target;
        }

        /// <summary>
        /// Runs the user runtime for the given number of frames, as the editor's timer would.
        /// </summary>
        public void Run(int frames)
        {
            Runtime.SwitchMode(RunMode.Stepping);
            for (int i = 0; i < frames; i++)
                Runtime.Step();
        }

        public void Dispose()
        {
            Runtime.Dispose();
            Session.Dispose();
        }
    }

    sealed class TestSession : VLSession
    {
        public readonly List<Exception> Exceptions = new List<Exception>();

        public TestSession(SessionConfiguration configuration, LoggerFactoryImpl loggerFactory, ILogger logger, JoinableTaskContext taskContext)
            : base(configuration, loggerFactory, logger, taskContext)
        {
        }

        public override bool IsIdle => true;

        protected override void OnException(ExceptionDispatchInfo e) => Exceptions.Add(e.SourceException);

        protected override void OnDocumentRemoved(Document document) { }

        protected override bool CloseDocumentClosure(string reason) => true;

        protected override void CloseDocumentFailed(string reason) => throw new InvalidOperationException(reason);

        protected override SaveClosingDocumentResult ClosingModifiedDocument(Document document) => SaveClosingDocumentResult.No;

        protected override void FileInUse(string filePath) => throw new IOException("File in use: " + filePath);

        protected override void SaveAsFailed(string filePath, Exception exception) => ExceptionDispatchInfo.Capture(exception).Throw();

        public override bool SaveDocument(Document document)
        {
            Save(document).Solution.MakeCurrent();
            return true;
        }

        public override bool SaveDocumentAs(Document document) => SaveDocument(document);
    }

    /// <summary>
    /// The user runtime (as 026's UserRuntime: runs the entry points of the documents that are not editor
    /// extensions) over a timer that only ticks when stepped.
    /// </summary>
    sealed class TestRuntime : RuntimeHost
    {
        public TestRuntime(VLSession session, ServiceRegistry services) : base(session, services)
        {
        }

        protected override bool ShouldPauseOnError => true;

        protected override IMainLoopTimer CreateMainLoopTimer() => new SteppedTimer();

        protected override IEnumerable<IProcessDefinitionSymbol> GetEntryPoints(ITargetCompilation compilation)
        {
            return from s in compilation.Compilation.DocumentsAndPackages
                   where !s.FileNameWithExtension.HasHdeFileExtension()
                   where s is DocSymbols sym && (Session.IsRootDocument(sym.Document.Identity) || sym.Document.NonEmptyImplicitEntryPoint is not null)
                   from ep in s.GetEntryPoints()
                   select ep;
        }
    }

    /// <summary>
    /// Main loop timer that ticks once per Step, 1/60 s apart.
    /// </summary>
    sealed class SteppedTimer : IMainLoopTimer
    {
        TimeSpan time;

        public event EventHandler<TimeSpan> Tick;

        public TimerMode Mode { get; set; } = TimerMode.Manual;

        public TimeSpan Interval { get; set; } = TimeSpan.FromSeconds(1.0 / 60);

        public bool IsRunning { get; private set; }

        public void Start() => IsRunning = true;

        public void Stop() => IsRunning = false;

        public void Step()
        {
            time += Interval;
            Tick?.Invoke(this, time);
        }

        public void Dispose() => Stop();
    }

    /// <summary>
    /// A single-threaded synchronization context: the test thread is the session's main thread (as the editor's
    /// UI thread is), and continuations posted to it run in order on it.
    /// </summary>
    sealed class PumpContext : SynchronizationContext
    {
        readonly Queue<(SendOrPostCallback, object)> queue = new Queue<(SendOrPostCallback, object)>();
        readonly Thread thread = Thread.CurrentThread;
        bool completed;

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (queue)
            {
                if (completed)
                    return;
                queue.Enqueue((d, state));
                Monitor.Pulse(queue);
            }
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == thread)
            {
                d(state);
                return;
            }
            using var done = new ManualResetEventSlim();
            Exception error = null;
            Post(s => { try { d(s); } catch (Exception e) { error = e; } finally { done.Set(); } }, state);
            done.Wait();
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        public override SynchronizationContext CreateCopy() => this;

        void Complete()
        {
            lock (queue)
            {
                completed = true;
                Monitor.Pulse(queue);
            }
        }

        void Pump()
        {
            while (true)
            {
                (SendOrPostCallback, object) item;
                lock (queue)
                {
                    while (queue.Count == 0 && !completed)
                        Monitor.Wait(queue);
                    if (queue.Count == 0)
                        return;
                    item = queue.Dequeue();
                }
                item.Item1(item.Item2);
            }
        }

        public static void Run(Func<Task> body)
        {
            var previous = Current;
            var context = new PumpContext();
            SetSynchronizationContext(context);
            try
            {
                var task = body();
                task.ContinueWith(_ => context.Complete(), TaskScheduler.Default);
                context.Pump();
                task.GetAwaiter().GetResult();
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
        }
    }
}
