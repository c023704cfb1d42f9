/*
 * Hosts the editor process as a WinForms application context. The constructor reads the
 * recent-session and recent-document lists, registers the window factories and parses the command
 * line. Run installs exception handlers and defers startup to the first idle tick. Startup then
 * builds, in order, the settings, logging, services, session, editor and user runtimes, documents,
 * main form and window layout. Session configurations can be saved, loaded, tracked in the recent
 * lists and relaunched in a child process. Dispose tears everything down in a fixed order, and a
 * nested hidden window queues file paths that other processes send with WM_COPYDATA.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Reactive.Disposables;
using System.Reactive.Linq;

using Microsoft.VisualStudio.Threading;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

using Stride.Core.Mathematics;

using VL.AppServices;
using VL.AppServices.Logging;
using VL.Core;
using VL.Core.Commands;
using VL.Core.Logging;
using VL.HDE;
using VL.HDE.PatchEditor;
using VL.HDE.Forms;
using VL.Lang.PublicAPI;
using VL.Lang.Platforms;
using VL.Lang.Packages;
using VL.Applications;
using VL.Model;
using VL.UI.Core;
using System.Windows.Forms;
using System.Collections.Immutable;
using VL.Core.Viewer;
using WeifenLuo.WinFormsUI.Docking;
using VL.Lang;
using System.Runtime.InteropServices;
using System.IO;
using VL.Lang.Symbols;
using Document = VL.Model.Document;
using Message = System.Windows.Forms.Message;
using ICommandService = VL.Core.Commands.ICommandService;
using ISolution = VL.Lang.PublicAPI.ISolution;
using VL.Core.Skia.Egl;

namespace VL.UI.Forms
{
    class SessionManager : ApplicationContext, IDevSession
    {
        /// <summary>
        /// Set as the last step of the constructor and cleared again in Dispose, so Instance throws
        /// both before construction and after disposal.
        /// </summary>
        private static SessionManager? s_Instance;

        public static SessionManager Instance => s_Instance ?? throw new InvalidOperationException("Not initialized yet.");

        // Configuration from the command line
        private SessionConfiguration? configuration;
        // All the settings (last loaded as defined in the settings file + command line options on top)
        private Settings? userSettings;

        /// <summary>
        /// Collects what InitializeAsync creates (service provider, log recorder, logger factory,
        /// the settings subscription and auto reload), and is disposed as the very last step of
        /// Dispose.
        /// </summary>
        private readonly System.Reactive.Disposables.CompositeDisposable components = new();
        /// <summary>
        /// Stays a NullLogger until InitializeAsync creates the real logger, so a failure to write
        /// a recent list before that point is dropped silently.
        /// </summary>
        private ILogger logger = NullLogger.Instance;
        /// <summary>
        /// Created during InitializeAsync; it queues incoming file paths until its MainForm is
        /// assigned near the end of startup.
        /// </summary>
        private MessageHandlerWindow? messageHandler;
        /// <summary>
        /// Its token is handed to the OnInitialized and OnInitialSolutionLoaded handlers and is
        /// canceled first thing in Dispose.
        /// </summary>
        private readonly CancellationTokenSource cancellationTokenSource = new();

        private readonly WindowManager windowManager;
        private readonly CommandService commandService;
        private SettingsManager? settingsManager;
        private WinFormsSession? session;
        private EditorControl? editorControl;
        /// <summary>
        /// Created in AsyncInitApplication on the UI thread just before InitializeAsync, which
        /// passes it to the session with a null-forgiving operator.
        /// </summary>
        private JoinableTaskContext? taskContext;
        /// <summary>
        /// Makes a second Dispose a no-op and tells ExitThreadCore not to write the layout once
        /// teardown has begun.
        /// </summary>
        private bool isDisposed;
        /// <summary>
        /// Limits the automatic console popup to once per process, so closing the console does not
        /// make it reappear on the next exception.
        /// </summary>
        private bool FConsoleWasShown = false;

        // Var is assigned just as the UserRuntime thread is spinning up
        private TaskScheduler? userTaskScheduler;

        /// <summary>
        /// Does no UI or session work here; the heavy initialization waits for the first idle tick
        /// after Run starts the message loop.
        /// </summary>
        public SessionManager(string[] args)
        {
            // The recent lists and layout.xml are written there; nothing else creates the folder on a fresh machine.
            Directory.CreateDirectory(VLSession.UserAppDataFolder);
            // Both recent lists depend only on the user app data folder, so they can be read
            // before any session exists.
            RecentSessions = ReadRecentSessions();
            RecentDocuments = ReadRecentDocuments();

            // The window manager must exist before RegisterWindowFactories, which registers each
            // factory on it.
            windowManager = new WindowManager(this);
            RegisterWindowFactories();

            commandService = new CommandService();

            // A null parse result falls back to a default configuration, so Configuration never
            // throws after construction.
            configuration = SessionConfiguration.ParseCommandLineArgs(args) ?? new SessionConfiguration();

            s_Instance = this;
        }


        /// <summary>
        /// Raised by AsyncInitApplication after InitializeAsync has finished, with the session and
        /// the token that Dispose cancels.
        /// </summary>
        public event AsyncEventHandler<(VLSession session, CancellationToken cancellationToken)>? OnInitialized;

        /// Fires when the initial solution has been fully loaded which includes packages
        public event AsyncEventHandler<(VLSession session, CancellationToken cancellationToken)>? OnInitialSolutionLoaded;

        /// <summary>
        /// Blocks until the message loop ends; startup itself runs from an Application.Idle handler
        /// once the loop is pumping.
        /// </summary>
        public void Run()
        {
            // Exceptions on any thread end up in ReportException, which then marshals itself onto
            // the session context.
            AppDomain.CurrentDomain.UnhandledException += (s, e) => ReportException((Exception)e.ExceptionObject);
            Application.ThreadException += (s, e) => ReportException(e.Exception);

            // Route exceptions in event handlers to the ThreadException event
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);

            // Start the app after the main window is visible and idling so that we can report exceptions via the console.
            // Never run start the session directly, don't want to loose the message queue.
            // See https://blogs.msdn.microsoft.com/jfoscoding/2005/02/19/synchronizationcontext-part-ii-of-v/
            if (Debugger.IsAttached)
                Application.Idle += Application_IdleOnce_StartAppInDebugger;
            else
                Application.Idle += Application_IdleOnce_StartApp;
            // Mono's Application.Run installs no WindowsFormsSynchronizationContext: without it the awaits below resume on pool threads.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            // Runs the loop for this context; MainForm is assigned later, either by
            // ReportException (console) or by InitializeAsync (main form), and closing it ends the
            // loop through ExitThreadCore.
            Application.Run(this);
        }

        /// <summary>
        /// Marshals itself onto the session context first, shows the console once, writes the
        /// pretty-printed exception to standard output and, once a session exists, also logs it as
        /// critical.
        /// </summary>
        public void ReportException(Exception e)
        {
            // Always use the session sync context. Important for the code that deals with the this.MainForm stuff etc
            if (session != null && session.SynchronizationContext != SynchronizationContext.Current)
            {
                // Once the main form is disposed, a report from a foreign thread is dropped
                // instead of posted to a loop that may no longer pump.
                if (this.MainForm != null && this.MainForm.IsDisposed)
                    return;

                // Re-enters with the exception as the post state; on the session context the
                // thread check fails and the method falls through to the reporting code.
                session.SynchronizationContext.Post(a => ReportException((Exception)a!), e);
                return;
            }

            // Ensure the console window is visible
            void EnsureConsoleIsVisible()
            {
                // No need to call this multiple times
                if (FConsoleWasShown)
                    return;
                else
                    FConsoleWasShown = true;

                // IsConsoleVisible goes through GetForm, so an existing but hidden console context
                // is also activated by this check.
                if (!IsConsoleVisible)
                {
                    // In such an early stage of the app lifecycle... we don't have user settings or a window manager...
                    if (this.MainForm == null)
                    {
                        // Before InitializeAsync has run there is no window manager setup to rely
                        // on, so a bare console becomes the MainForm; closing it then ends the
                        // message loop.
                        var consoleForm = new ConsoleForm(null) { ShowInTaskbar = true };
                        this.MainForm = consoleForm;
                        consoleForm.Show();
                    }
                    else
                        CreateForm<ConsoleForm>(); // This will read the settings & register the console form with the window manager
                }
            }

            // Runs on the session context (or before any session exists), so creating forms here
            // happens on the UI thread.
            EnsureConsoleIsVisible();

            var message = e.ToPrettyString();

            // Write to real console, including line & inner exception stacktraces
            Console.WriteLine();
            Console.WriteLine(message);

            // Before InitializeAsync creates the session, reports go only to standard output.
            if (session != null)
                session.DefaultLogger.LogCritical(e, message);
        }

        /// <summary>
        /// This and the following accessors throw until InitializeAsync (or the constructor, for
        /// Configuration) has assigned the backing field.
        /// </summary>
        public SessionConfiguration Configuration => configuration ?? throw new InvalidOperationException("Not initialized yet");

        public Settings UserSettings => userSettings ?? throw new InvalidOperationException("Not initialized yet");

        public VLSession Session => session ?? throw new InvalidOperationException("Not initialized yet");

        public EditorControl EditorControl => editorControl ?? throw new InvalidOperationException("Not initialized yet");

        /// <summary>
        /// Created in the constructor, so unlike the other accessors this never throws.
        /// </summary>
        public WindowManager WindowManager => windowManager;

        public SettingsManager SettingsManager => settingsManager ?? throw new InvalidOperationException("Not initialized yet");

        public CommandService Commands => commandService;

        public string GetDefaultSessionDirectory() => VLSession.UserAppDataFolder;

        /// <summary>
        /// Path.ChangeExtension on "default", which has no extension, appends one, giving
        /// "default.vlsession.json" inside the user app data folder.
        /// </summary>
        public string GetDefaultSessionFile()
        {
            return Path.Combine(GetDefaultSessionDirectory(), Path.ChangeExtension("default", ".vlsession.json"));
        }

        /// <summary>
        /// Replaced as a whole on every change and written to disk by TrackSession and
        /// UntrackSession.
        /// </summary>
        public ImmutableArray<RecentFile<SessionConfiguration>> RecentSessions { get; private set; }

        public ImmutableArray<RecentFile> RecentDocuments { get; private set; }

        /// <summary>
        /// Uses the command-line session file or the default one, and does nothing when that file
        /// does not exist.
        /// </summary>
        public async Task LoadAsync()
        {
            var sessionFile = Configuration.SessionFile ?? GetDefaultSessionFile();
            if (File.Exists(sessionFile))
                await LoadAsync(sessionFile);
        }

        public async Task LoadAsync(string sessionFile)
        {
            var configuration = SessionConfiguration.Load(sessionFile);
            await LoadAsync(configuration);
        }

        /// <summary>
        /// Applies the settings file first, then opens the listed documents, then applies the
        /// window layout once those documents are loaded.
        /// </summary>
        public async Task LoadAsync(SessionConfiguration configuration)
        {
            if (configuration.SettingsFile != null)
                SettingsManager.Load(configuration.SettingsFile);

            // Load document from the command line
            await Session.LoadDocumentsAsync(configuration.FilesToOpen);

            if (configuration.WindowLayoutFile != null)
                windowManager.LoadFromFile(configuration.WindowLayoutFile);
        }

        /// <summary>
        /// Only the NuGet path, the editable packages and the package repositories count;
        /// SequenceEqual is order-sensitive, so the same repositories listed in another order also
        /// require a restart.
        /// </summary>
        public bool RequiresRestart(SessionConfiguration configuration)
        {
            static bool NeedsRestart(SessionConfiguration a, SessionConfiguration b)
            {
                // If any of these changed we need a restart
                if (a.NugetPath != b.NugetPath)
                    return true;

                if (!a.EditablePackages.SequenceEqual(b.EditablePackages))
                    return true;

                if (!a.PackageRepositories.SequenceEqual(b.PackageRepositories))
                    return true;

                return false;
            }

            return NeedsRestart(configuration, Configuration);
        }

        /// <summary>
        /// Starts a second process of the current executable. With a settings file, the current
        /// state plus layout is saved first and the child receives only that session file as input;
        /// otherwise the input file is cleared.
        /// </summary>
        public void Launch(SessionConfiguration configuration)
        {
            // For simplicity always create session file for child process (even if we know that no packages need to be updated or something)
            // In case there's a settings file save the current settings so that the new instance can use them
            if (!string.IsNullOrEmpty(configuration.SettingsFile))
            {
                Save(configuration, withWindowLayout: true);
                configuration = new SessionConfiguration()
                {
                    InputFile = configuration.SessionFile
                };
            }
            else
            {
                configuration = configuration with { InputFile = null };
            }

            // AllowMultiple keeps the child from handing its files to this running instance
            // through the single-instance check in AsyncInitApplication.
            configuration = configuration with { AllowMultiple = true };

            var args = configuration.FormatCommandLineArgs();
            // Environment.ProcessPath is the path of the running executable, so the child is the
            // same program.
            Process.Start(new ProcessStartInfo(Environment.ProcessPath!, args));
        }

        /// <summary>
        /// Copies the command-line configuration, replacing FilesToOpen with the paths of the
        /// session's current root documents.
        /// </summary>
        public SessionConfiguration DumpCurrent()
        {
            return Configuration with
            {
                FilesToOpen = Session.RootDocuments.Select(doc => doc.FilePath).ToList()
            };
        }

        public void Save(bool withWindowLayout = true)
        {
            var configuration = DumpCurrent();
            Save(configuration, withWindowLayout);
        }

        /// <summary>
        /// Fills in the default session file when none is known, dumps the layout first so the
        /// saved configuration can name its layout file, then writes the configuration and adds it
        /// to the recent sessions.
        /// </summary>
        public void Save(SessionConfiguration configuration, bool withWindowLayout = true)
        {
            // Configuration may not know the session file name. In that case use the default one.
            var fileName = configuration.SessionFile;
            if (string.IsNullOrEmpty(fileName))
                configuration = configuration with { InputFile = (fileName = GetDefaultSessionFile()) };

            if (withWindowLayout)
            {
                // Dump window layout
                if (string.IsNullOrEmpty(configuration.WindowLayoutFile))
                    configuration = configuration with { WindowLayoutFile = windowManager.GetDefaultLayoutFile() };
                windowManager.DumpToFile(configuration.WindowLayoutFile);
            }

            configuration.Save(fileName);
            TrackSession(configuration);
        }

        /// <summary>
        /// A failing delete (for example a file that is already gone) is swallowed; the entry is
        /// removed from the recent list either way.
        /// </summary>
        public void Delete(string fileName)
        {
            try
            {
                File.Delete(fileName);
            }
            catch (Exception)
            {
            }
            UntrackSession(fileName);
        }

        /// <summary>
        /// Nameless configurations are skipped, and a path already present (compared
        /// case-insensitively) keeps its existing entry and time; new entries are appended at the
        /// end.
        /// </summary>
        public void TrackSession(SessionConfiguration configuration)
        {
            if (string.IsNullOrEmpty(configuration.SessionFile))
                return;

            if (RecentSessions.Any(s => PathEquals(s.Data.SessionFile, configuration.SessionFile)))
                return;

            RecentSessions = RecentSessions.Add(new RecentFile<SessionConfiguration>(configuration.SessionFile!, DateTime.Now, configuration));
            WriteRecentSessionsToFile();
        }

        /// <summary>
        /// Removes every case-insensitive match and rewrites the file even when nothing matched.
        /// </summary>
        public void UntrackSession(string fileName)
        {
            RecentSessions = RecentSessions.RemoveAll(c => PathEquals(c.Data.SessionFile, fileName));
            WriteRecentSessionsToFile();
        }

        void WriteRecentSessionsToFile()
        {
            WriteRecentFiles(GetRecentSessionsFile(), RecentSessions);
        }

        /// <summary>
        /// Track recently used documents
        /// </summary>
        public void AddToRecentDocuments(params string[] files)
        {
            // The given files come first in their given order, then the previous entries not among
            // them, deduplicated case-insensitively; with recent [a, b, c], adding b gives [b
            // (now), a, c].
            var set = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // A fresh builder seeded from the current array and then cleared, so RecentDocuments
            // stays untouched while the loops below read it.
            var list = RecentDocuments.ToBuilder();
            list.Clear();

            foreach (var f in files)
            {
                if (set.Add(f))
                    list.Add(new RecentFile(f, DateTime.Now));
            }

            foreach (var recent in RecentDocuments)
            {
                if (set.Add(recent.Path))
                    list.Add(recent);
            }

            // The property is replaced and the file written only when the rebuilt list differs
            // from the current one.
            if (!RecentDocuments.SequenceEqual(list))
            {
                RecentDocuments = list.ToImmutable();
                WriteRecentFiles(GetRecentDocumentsFile(), RecentDocuments);
            }
        }

        /// <summary>
        /// Removes the path from recent used documents (e.g. because it can't be loaded)
        /// </summary>
        public void RemoveFromRecentDocuments(string path)
        {
            // Matches with ordinal, case-sensitive equality, unlike the case-insensitive
            // deduplication in AddToRecentDocuments.
            var list = RecentDocuments.RemoveAll(f => f.Path == path);
            if (!RecentDocuments.SequenceEqual(list))
            {
                RecentDocuments = list;
                WriteRecentFiles(GetRecentDocumentsFile(), RecentDocuments);
            }
        }

        /// <summary>
        /// Writes one "path;time" line per entry, using the default string form of the time, and
        /// stops after the first 100 entries; the list in memory is not trimmed. A write failure is
        /// logged, not thrown.
        /// </summary>
        void WriteRecentFiles(string file, IEnumerable<RecentFile> entries)
        {
            try
            {
                var data = entries.Select(f => $"{f.Path};{f.Time}");
                File.WriteAllLines(file, data.Take(100));
            }
            catch (Exception e)
            {
                logger.LogError(e, "Failed to write recent files to {file}", file);
            }
        }

        /// <summary>
        /// Ordinal and case-insensitive; two nulls compare equal.
        /// </summary>
        static bool PathEquals(string? a, string? b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Keeps only lines ending in ".vlsession.json" whose file still loads; the rest are
        /// dropped without a message and vanish from disk on the next write.
        /// </summary>
        ImmutableArray<RecentFile<SessionConfiguration>> ReadRecentSessions()
        {
            var result = ImmutableArray.CreateBuilder<RecentFile<SessionConfiguration>>();
            foreach (var f in ReadRecentFiles(GetRecentSessionsFile()))
            {
                if (f.Path.EndsWith(".vlsession.json"))
                {
                    try
                    {
                        var config = SessionConfiguration.Load(f.Path);
                        result.Add(new RecentFile<SessionConfiguration>(f.Path, f.Time, config));
                    }
                    catch
                    {
                    }
                }
            }
            return result.ToImmutable();
        }

        ImmutableArray<RecentFile> ReadRecentDocuments()
        {
            return ReadRecentFiles(GetRecentDocumentsFile());
        }

        /// <summary>
        /// A missing file gives an empty array. Each line is split on ';' into path and time, empty
        /// paths are skipped, and a missing or unparsable time becomes default(DateTime), so a line
        /// "x.vl" without ';' yields path "x.vl" with that default time.
        /// </summary>
        static ImmutableArray<RecentFile> ReadRecentFiles(string file)
        {
            if (!File.Exists(file))
                return ImmutableArray<RecentFile>.Empty;

            var result = ImmutableArray.CreateBuilder<RecentFile>();
            foreach (var l in File.ReadAllLines(file))
            {
                var d = l.Split(';');
                var path = d.ElementAtOrDefault(0);
                var time = d.ElementAtOrDefault(1);

                if (!string.IsNullOrEmpty(path))
                {
                    if (DateTime.TryParse(time, out var time1))
                        result.Add(new RecentFile(path, time1));
                    else
                        result.Add(new RecentFile(path, default));
                }
            }

            return result.ToImmutable();
        }

        string GetRecentSessionsFile()
        {
            return Path.Combine(VLSession.UserAppDataFolder, "RecentSessions.txt");
        }

        string GetRecentDocumentsFile()
        {
            return Path.Combine(VLSession.UserAppDataFolder, "RecentDocuments.txt");
        }

        /// <summary>
        /// Runs once from AsyncInitApplication on the UI thread; every later step depends on fields
        /// set by earlier ones, so reordering them breaks the Not-initialized accessors.
        /// </summary>
        async Task InitializeAsync(SessionConfiguration configuration)
        {
            // The splash lives until this method returns and is disposed there by the using
            // declaration.
            using var splash = new GammaSplashForm(VersionUtils.Current.ToString(), VersionUtils.Current.IsPrerelease)
            {
                HeaderText = "Initializing"
            };

            // Waits for the Shown event so the splash is painted before the long synchronous work
            // that follows.
            if (GammaSplashForm.SplashAllowed())
            {
                var splashVisible = new TaskCompletionSource();
                splash.Shown += (s, e) => splashVisible.SetResult();
                splash.Show();
                splash.Refresh();
                await splashVisible.Task;
            }

            // Created this early so paths sent by other processes are queued, not lost; they are
            // delivered only after MainForm is assigned to it later in this method.
            messageHandler = new MessageHandlerWindow();

            // The user closing the splash cancels the loading steps below and asks the application
            // to exit.
            using var cts = new CancellationTokenSource();
            splash.FormClosed += (s, e) =>
            {
                cts.Cancel();
                Application.Exit();
            };

            // Initialize settings
            settingsManager = new SettingsManager("dark.css", logger: NullLogger.Instance); // Start it where no logging is done yet
            // Without a command-line settings file, settings.xml in the user document folder is
            // used.
            settingsManager.Load(configuration.SettingsFile ?? Path.Combine(VLSession.UserDocumentFolder, "settings.xml"));
            userSettings = SettingsManager.Settings;

            // Start logging into file
            var loggerFactory = Microsoft.Extensions.Logging.LoggerFactory.Create(builder =>
            {
                // C# logging setup: https://docs.microsoft.com/en-us/aspnet/core/fundamentals/logging
                if (configuration.Log)
                {
                    // The timestamp goes down to millionths of a second, so each start writes a
                    // new file; no file logging happens unless configuration.Log is set.
                    var logFile = Path.Combine(VLSession.UserDocumentFolder, $"fenrolio_{DateTime.Now:yyyy-MM-dd_HH-mm-ss_ffffff}.log");

                    System.Diagnostics.Trace.TraceInformation("Logging to " + logFile);

                    // Append is false, so a file with the same name is overwritten, and all levels
                    // from Trace up are written.
                    builder.AddFile(logFile, o =>
                    {
                        o.Append = false;
                        o.MinLevel = LogLevel.Trace;
                        // In case we run into IOExceptions while writing to the log file we start a new log file.
                        o.HandleFileError = e =>
                        {
                            // Ticks make the replacement name unique, e.g.
                            // fenrolio_..._638000000000000000.log.
                            var newFileName = $"{Path.GetFileNameWithoutExtension(logFile)}_{DateTime.Now.Ticks}.log";
                            // The replacement keeps the original base name and appends the current
                            // tick count to make it unique.
                            e.UseNewLogFileName(newFileName);
                        };
                    });
                }
            });

            // The settings object is a configuration source, so option sections are read from the
            // user settings.
            var configurationRoot = new ConfigurationBuilder()
                .Add(userSettings)
                .Build();

            // Each option type binds to the configuration section named after that type.
            var serviceProvider = new ServiceCollection()
                .Configure<EglDeviceOptions>(configurationRoot.GetSection(nameof(EglDeviceOptions)))
                .Configure<LogRecorderOptions>(configurationRoot.GetSection(nameof(LogRecorderOptions)))
                .BuildServiceProvider()
                .DisposeBy(components);

            var logRecorder = LoggerFactoryImpl
                .CreateRecorder(serviceProvider)
                .DisposeBy(components);

            // Changes to the recorder's options are copied back into the user setting for the log
            // severity threshold.
            components.Add(logRecorder.Options.Subscribe(x => userSettings.LogSeverityThreshold.Value = x.Threshold));

            // The factory combines the file logging above with the recorder and is disposed with
            // the other components.
            var loggerFactoryImpl = LoggerFactoryImpl.Create(LogSource.Default, loggerFactory, logRecorder);
            components.Add(loggerFactoryImpl);

            // Do this before anything else can do anything (like Debug.WriteLine).
            logger = loggerFactoryImpl.CreateLogger("fenrolio");
            // From here on the settings manager reports through the real logger instead of the
            // NullLogger it was created with.
            settingsManager.Logger = logger;

            // Check for new version online
            if (userSettings.CheckVersionOnStartup.Value)
                CheckForNewVersionAsync(cts.Token).Forget();

            MSBuildLocatorFix.RegisterDefaults();

            // Create fenrolio session
            var session = this.session = new WinFormsSession(this, configuration, loggerFactoryImpl, logger, taskContext!, serviceProvider);
            // Registered on the session right after it is created, before any runtime exists.
            session.Services.RegisterService<IPlatformServices>(new VL.App.WindowsForms.WindowsServices());

            // Loading messages reported through this progress appear on the splash.
            IProgress<LoadMessage>? progress = splash.ToProgress();
            var documents = ImmutableArray<Document>.Empty;

            // Load the editor extensions
            var packageIds = new List<string>();
            // With NoExtensions set, no editor extension packages are added.
            if (!configuration.NoExtensions)
            {
                foreach (var package in session.AvailableNugets.Where(p => p.IsHDEPackage))
                    packageIds.Add(package.Id);
            }

            // Clearing the AddToHistory bit from DocumentsAndDependents applies the package change
            // without adding it to the history, and this runs before the editor runtime is
            // created.
            if (packageIds.Any())
                await session.UpdateAsync(session.CurrentSolution.WithPackageIds(packageIds), SolutionUpdateKind.DocumentsAndDependents & ~SolutionUpdateKind.AddToHistory, null, null, cts.Token);

            // Start editor compilation
            session.EditorRuntime = CreateEditorRuntime(session);

            // Create initial runtime
            session.UserRuntime = await CreateUserRuntimeAsync(session, configuration.SingleThreaded);

            // Late subscribe to initial solution updated events
            async Task OnInitialSolutionLoaded(object? sender, SolutionUpdateEventArgs e)
            {
                // Unsubscribes itself first, so the event is forwarded only for the first
                // SolutionUpdated raised after the subscription below.
                session.SolutionUpdated -= OnInitialSolutionLoaded;
                await this.OnInitialSolutionLoaded.InvokeAsync(this, (session, cancellationTokenSource.Token));
            }
            // Subscribed before the documents are loaded, so that loading can trigger it.
            session.SolutionUpdated += OnInitialSolutionLoaded;

            // Exactly one of three sources provides the first solution: command-line files, a new
            // sketch document, or a restore.
            if (configuration.FilesToOpen.Any())
            {
                documents = await session.LoadDocumentsAsync(configuration.FilesToOpen, cts.Token, progress);
            }
            else if (userSettings.NewDocumentIfNoneLoaded.Value)
            {
                var path = session.GenerateNewDocumentPath(VLSession.SketchesFolder);
                // Wraps the one-element array as an ImmutableArray without copying it.
                documents = ImmutableCollectionsMarshal.AsImmutableArray(new[] { await session.NewDocumentAsync(path, cts.Token, progress) });
            }
            else
            {
                // The restore is followed by a full DocumentsAndDependents update, this time
                // without clearing the history flag.
                var solution = await session.RestoreAsync(null, null, cts.Token, progress);

                // Now that we have a solution, upgrade it to include all runtime elements
                await session.UpdateAsync(solution, SolutionUpdateKind.DocumentsAndDependents, null, progress, cts.Token);
            }

            var commandService = this.commandService;

            // Reaches the registry created in CreateEditorRuntime, whose parent is the session's
            // registry.
            var services = ((EditorRuntime)session.EditorRuntime).Services;

            // Register all services that client developers can potentially use
            session.Services.RegisterService<IDevSession>(this);
            session.Services.RegisterService<IScreenshotService>(new ScreenshotHelper());

            // Register all services that only the editor uses
            services.RegisterService<ICommandService>(commandService);
            services.RegisterService<WindowManager>(windowManager);

            progress?.Report(new LoadMessage("Loading UI", null, null));

            // Run the editor runtime and wait for its first frame
            session.EditorRuntime.SwitchMode(RunMode.Live);
            // Awaiting an observable yields its last element; with Take(1) that is the first
            // completed frame, and the main form is only created after it.
            await session.EditorRuntime.CompletedFrames.Take(1);

            // Initialize UI
            var mainForm = session.MainForm = new MainForm(this);
            // Replaces any console form that ReportException may have made the MainForm, so from
            // now on closing the main form ends the loop.
            MainForm = mainForm;
            this.editorControl = mainForm.EditorControl;

            // Load layout file
            var layoutFile = configuration.WindowLayoutFile;
            // Without a layout on the command line, the default layout file is used only if
            // previous documents or windows should be reopened.
            if (string.IsNullOrEmpty(layoutFile))
            {
                if (userSettings.OpenPreviousDocuments.Value || userSettings.OpenPreviousWindows.Value)
                    layoutFile = windowManager.GetDefaultLayoutFile();
            }

            // Stays false when a layout file was loaded; it drives the help browser on first
            // start.
            bool needsDefaultLayout = false;
            try
            {
                // Documents stored in the layout are reopened only for a non-client session with
                // OpenPreviousDocuments enabled.
                if (!string.IsNullOrEmpty(layoutFile) && File.Exists(layoutFile))
                    windowManager.LoadFromFile(layoutFile, loadDocuments: !session.IsClient && userSettings.OpenPreviousDocuments.Value);
                else
                {
                    windowManager.LoadDefaultLayout();
                    needsDefaultLayout = true;
                }
            }
            catch (Exception ex)
            {
                // A broken layout is logged and startup continues with whatever state the window
                // manager reached.
                logger.LogError(ex, "Failed to load window layout from {file}", layoutFile);
            }

            ShowEditor(mainForm, documents, isFirstStart: needsDefaultLayout);

            // The session skips a file of the command line that it cannot open (one that does not exist): say so.
            foreach (var file in configuration.FilesToOpen.Except(documents.Select(d => d.FilePath), StringComparer.OrdinalIgnoreCase))
                ReportException(new FileNotFoundException($"{file} could not be opened.", file));

            // From here the message handler's idle loop starts opening paths that other processes
            // have sent.
            messageHandler!.MainForm = mainForm;

            // Auto reload as last thing to subscribe. That way we avoid reloading documents we just changed ourselves.
            components.Add(new AutoDocumentReload(session, userSettings));

            // Start the user runtime unless asked to start stopped
            if (!configuration.StoppedOnStartup)
                session.UserRuntime.SwitchMode(RunMode.Live);
        }

        async Task CheckForNewVersionAsync(CancellationToken cancellationToken)
        {
            // Gives the online check three seconds and stores the resulting URL on the session if
            // one exists by then; the caller does not await it.
            var url = await VersionUtils.FetchNewerVersionUrlAsync(cancellationToken, TimeSpan.FromSeconds(3));
            if (session != null)
                session.NewVersionUrl = url;
        }

        /// <summary>
        /// Each factory is keyed by the name GetWindowName derives from its form type; the solution
        /// explorer reuses the window model from the context or creates a new one.
        /// </summary>
        void RegisterWindowFactories()
        {
            RegisterWindowFactory(c => new ConsoleForm(c));
            RegisterWindowFactory(c => new ModelDebugForm(c, EditorControl));
            RegisterWindowFactory(c =>
            {
                var model = c.WindowModel as SolutionExplorerModel ?? new SolutionExplorerModel(false);
                var explorer = new SolutionExplorer(c, EditorControl, model.OpenImports);
                explorer.BuildSolutionView(Session.CurrentSolution);
                explorer.NavigateToSelectedCanvas();
                return explorer;
            }, FormShowOptions.ShowAsChild);
            RegisterWindowFactory(c => new CodeViewerForm(c) { PatchEditor = EditorControl });
            RegisterWindowFactory(c => new DocumentationForm(c, EditorControl) { ActiveCanvasView = EditorControl.SelectedCanvasView });
            // A string window model is looked up as a document path in the current solution;
            // otherwise the selected canvas's document is used.
            RegisterWindowFactory(c => new AppExporterForm(c, Session, c.WindowModel is string file ? Session.CurrentSolution.DocumentMap.ValueOrDefault(file) : EditorControl.SelectedCanvas?.Document));
        }

        /// <summary>
        /// Strips a trailing "Form": ConsoleForm gives "Console", while SolutionExplorer stays
        /// "SolutionExplorer".
        /// </summary>
        static string GetWindowName<TForm>()
        {
            if (!typeof(TForm).Name.EndsWith("Form"))
                return typeof(TForm).Name;

            var name = typeof(TForm).Name;
            return name.Substring(0, name.Length - 4);
        }

        internal void ShowForm<TForm>(object? windowModel = null, Func<WindowContext, bool>? predicate = null)
            where TForm : Form
        {
            var name = GetWindowName<TForm>();
            windowManager.EnsureWindow(name, windowModel, predicate);
        }

        /// <summary>
        /// Casts the created window, so a factory returning another type throws
        /// InvalidCastException.
        /// </summary>
        internal TForm CreateForm<TForm>(object? windowModel = null)
            where TForm : Form
        {
            return (TForm)windowManager.CreateWindow(GetWindowName<TForm>(), windowModel, null, true);
        }

        /// <summary>
        /// Besides returning the form, activates its context; returns null when no context has that
        /// name.
        /// </summary>
        public TForm? GetForm<TForm>()
            where TForm : Form
        {
            var context = windowManager.FindContext(GetWindowName<TForm>());
            if (context == null)
                return default;

            context.Activate();
            return context.Window as TForm;
        }

        /// <summary>
        /// Because it goes through GetForm, reading this also activates an existing console.
        /// </summary>
        public bool IsConsoleVisible => GetForm<ConsoleForm>()?.Visible ?? false;

        /// <summary>
        /// Shows each document with its App patch, then the main form; on first start it also runs
        /// the "Help Browser" command if one is registered under that name, and finally focuses the
        /// editor.
        /// </summary>
        void ShowEditor(MainForm mainForm, ImmutableArray<Document> documents, bool isFirstStart)
        {
            var editor = mainForm.EditorControl;

            foreach (var document in documents)
                editor.ShowDocument(document, ShowSpecialPatch.App);

            mainForm.Show();

            // Open the help browser on first start
            if (isFirstStart && Commands.Commands.TryGetValue("Help Browser", out var command))
                command.Execute();

            editor.Focus();
        }

        /// <summary>
        /// The registry's parent is the session's registry, so lookups can fall through to session
        /// services.
        /// </summary>
        EditorRuntime CreateEditorRuntime(VLSession session)
        {
            // Services created within this runtime should be shared with the session and not that runtime
            var services = new ServiceRegistry(session, session.Services);

            return new EditorRuntime(session, services);
        }

        /// <summary>
        /// Single-threaded mode builds the runtime on the calling thread; otherwise a dedicated STA
        /// thread with its own message loop hosts it, and the task completes once it exists there.
        /// </summary>
        async Task<UserRuntime> CreateUserRuntimeAsync(VLSession session, bool singleThreaded)
        {
            UserRuntime? runtime = null;

            // Services created within this runtime should be shared with the session and not that runtime
            if (singleThreaded)
            {
                var services = new ServiceRegistry(session, session.Services);
                runtime = new UserRuntime(session, services);
                return runtime;
            }

            // Create it on a new STA thread, this is required to be able to show forms in applications in this thread
            var initializedEvent = new TaskCompletionSource<UserRuntime>();
            // The thread body only installs handlers and the sync context and then pumps messages;
            // the runtime is built from its first idle tick.
            var formHostThread = new Thread(() =>
            {
                // Exceptions on this thread go to the runtime, and are dropped while runtime is
                // still null.
                Application.ThreadException += (s, e) => runtime?.ReportException(e.Exception);
                // The true argument limits this mode to this thread only.
                Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException, true);

                // Mono raises Application.Idle on every thread with a message loop, not only on this one.
                var threadId = Environment.CurrentManagedThreadId;

                // This switches the runtime processing from the single-threaded environment of the Main method into a message queue-enabled execution.
                void OnIdle(object? sender, EventArgs e)
                {
                    // Idle events raised on other threads are ignored, so the runtime is only
                    // built on this thread.
                    if (Environment.CurrentManagedThreadId != threadId)
                        return;
                    // Unsubscribes before doing work, so a second idle tick cannot build a second
                    // runtime.
                    Application.Idle -= OnIdle;
                    try
                    {
                        // We have to do it here, because this thread doesn't have a current synchronization context until the application starts running.
                        userTaskScheduler = TaskScheduler.FromCurrentSynchronizationContext();

                        // Services created within this runtime should be shared with the session and not that runtime
                        var services = new ServiceRegistry(session, session.Services);

                        // Completing the task resumes the awaiting CreateUserRuntimeAsync; a
                        // failure is passed to it as an exception instead.
                        runtime = new UserRuntime(session, services);
                        initializedEvent.SetResult(runtime);
                    }
                    catch (Exception ex)
                    {
                        initializedEvent.SetException(ex);
                    }
                }
                // Subscribed before Application.Run, so the first idle tick of this thread's loop
                // is caught.
                Application.Idle += OnIdle;

                // The user runtime captures this thread's context (Mono's Application.Run installs none, and its
                // WindowsFormsSynchronizationContext would post to the editor's thread).
                SynchronizationContext.SetSynchronizationContext(new ControlSynchronizationContext());
                // Pumps until Application.ExitThread is called on this thread, which Dispose does
                // through userTaskScheduler.
                Application.Run();
            })
            {
                // The background flag is true only when the Mono.Runtime type is present;
                // elsewhere the thread stays a foreground thread.
                Name = "User Runtime Thread",
                // Mono ends no second thread's message loop (ExitThread posts WM_QUIT to the first UI thread's window):
                // there the thread must not keep the process alive once Dispose has disposed the runtime.
                IsBackground = Type.GetType("Mono.Runtime") != null
            };
            // The apartment state must be set before Start.
            formHostThread.SetApartmentState(ApartmentState.STA);
            formHostThread.Start();

            // Resolves when the runtime has been created on the new thread.
            return await initializedEvent.Task;
        }

        /// <summary>
        /// Runs when the main form closes or the loop is exited, and writes the layout to the
        /// configured or default file; failures are logged.
        /// </summary>
        protected override void ExitThreadCore()
        {
            // Don't save the layout in case we are canceled while loading
            if (!isDisposed)
            {
                // Always save the layout, also if not explicitly "Save(configuration)" was called
                var layoutFile = Configuration.WindowLayoutFile ?? windowManager.GetDefaultLayoutFile();
                try
                {
                    windowManager.DumpToFile(layoutFile);
                }
                catch (Exception e)
                {
                    logger.LogError(e, "Failed to save window layout to {file}", layoutFile);
                }
            }

            base.ExitThreadCore();
        }

        /// <summary>
        /// Teardown order: cancel, detach the message handler, dispose the runtimes, windows,
        /// tooltip and session, and the components last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !isDisposed)
            {
                isDisposed = true;

                // Signals the token given to the OnInitialized and OnInitialSolutionLoaded
                // handlers before anything is disposed.
                cancellationTokenSource.Cancel();

                if (messageHandler != null)
                {
                    // We don't want this to set MainFormClosing when it's disposed
                    messageHandler.MainForm = null;
                    messageHandler.Dispose();
                }

                // These are called as the last step, some of those may raise cancellation events
                if (session != null)
                {
                    // Null when startup ended before a user runtime was created.
                    var userRuntime = session.UserRuntime;
                    if (userRuntime is not null)
                    {
                        // Disposal of the runtime must be done on the session thread
                        session.TaskFactory.Run(async () =>
                        {
                            userRuntime.Dispose();
                            // We also must exit the message loop of the user runtime thread
                            if (userTaskScheduler is not null)
                            {
                                await userTaskScheduler.SwitchTo(alwaysYield: true);
                                Application.ExitThread();
                            }
                        });
                    }

                    // The editor runtime goes after the user runtime and before the window manager
                    // and the session.
                    session.EditorRuntime?.Dispose();
                }

                windowManager.Dispose();

                // Cleared after disposal so later code sees no stale tooltip.
                Tooltip.Instance?.Dispose();
                Tooltip.Instance = null;

                session?.Dispose();

                // Last, so the logger factory and service provider outlive everything that may
                // still log or resolve services.
                components.Dispose();
            }

            // Cleared even when called with disposing false.
            s_Instance = null;
            base.Dispose(disposing);
        }

        #region IDevSession API
        ICommandList IDevSession.Commands => commandService;

        /// <summary>
        /// A new SolutionRecorder is created on each read.
        /// </summary>
        object IDevSession.CurrentSolution => new SolutionRecorder();

        Lib.IO.Keys IDevSession.OneUp => Shortcuts.OneUp;

        void IDevSession.CloseDocument(Lib.IO.Path filePath, bool showDialogIfChanged)
        {
            Session.CloseDocument(filePath.ToString(), showDialogIfChanged);
        }

        /// <summary>
        /// Resolves the numeric id in the current solution; a Node goes to the UniqueId overload,
        /// anything else returns the current solution itself, which may be null.
        /// </summary>
        object IDevSession.CloseDocumentOfNode(uint nodeID, bool showDialogIfChanged)
        {
            var solution = Session.CurrentSolution;
            return (solution?.GetDescendent((ElementId)nodeID) as Node) is Node node
                ? ((IDevSession)this).CloseDocumentOfNode(node.GetUniqueId(), showDialogIfChanged)
                : solution;
        }

        object IDevSession.CloseDocumentOfNode(UniqueId nodeID, bool showDialogIfChanged)
        {
            return Session.CloseDocumentOfNode(nodeID, showDialogIfChanged);
        }

        void IDevSession.OpenDocument(Lib.IO.Path filePath)
        {
            // The single path is wrapped into a one-element sequence for the shared entry point.
            Session.OnOpenAndShowDocuments(filePath.ToString().YieldReturn());
        }

        void IDevSession.OpenDocuments(IEnumerable<Lib.IO.Path> filePaths)
        {
            Session.OnOpenAndShowDocuments(filePaths.Select(f => f.ToString()));
        }

        void IDevSession.Paste(string modelSnippet, System.Drawing.PointF location)
        {
            // Pastes into the active canvas window, and does nothing when there is none.
            editorControl!.ActiveCanvasWindow?.MenuFactory.Paste(modelSnippet, location);
        }

        IDisposable IDevSession.RegisterNode(IVLObject node) => Session.RegisterNode(node);

        void IDevSession.ReportException(Exception e) => ReportException(e);

        void IDevSession.ShowPatchOfNode(uint nodeID)
        {
            // Forwards to the UniqueId overload without jumping to the definition; unknown ids are
            // ignored.
            var node = Session.CurrentSolution.GetDescendent((ElementId)nodeID);
            if (node is not null)
                ((IDevSession)this).ShowPatchOfNode(node.GetUniqueId(), false);
        }

        void IDevSession.ShowPatchOfNode(UniqueId nodeID, bool toDefinition)
        {
            // Unknown ids are ignored; otherwise the canvas is opened later on the editor's main
            // thread.
            var element = session!.CurrentSolution.GetDescendent(nodeID);
            if (element is not null)
            {
                Session.RunAndForget(async () =>
                {
                    await editorControl!.TaskFactory.SwitchToMainThreadAsync();
                    await editorControl.OpenCanvasOfNodeAsync(element, toDefinition);
                });
            }
        }

        void IDevSession.ShowPatchOfNode(NodePath nodePath, bool toDefinition)
        {
            // Walks the path's stack in order and opens only the first id that resolves in the
            // current solution.
            foreach (var id in nodePath.Stack)
            {
                var element = session!.CurrentSolution.GetDescendent(id);
                if (element is not null)
                {
                    Session.RunAndForget(async () =>
                    {
                        await editorControl!.TaskFactory.SwitchToMainThreadAsync();
                        await editorControl.OpenCanvasOfNodeAsync(element, toDefinition);
                    });
                    break;
                }
            }
        }
        #endregion

        #region Auto Initialization
        /// <summary>
        /// Unsubscribes first, so startup runs on the first idle tick only; failures go through
        /// Application.OnThreadException to ReportException.
        /// </summary>
        async void Application_IdleOnce_StartApp(object? sender, EventArgs e)
        {
            Application.Idle -= Application_IdleOnce_StartApp;

            try
            {
                await AsyncInitApplication();
            }
            catch (Exception ex)
            {
                Application.OnThreadException(ex);
            }
        }

        /// <summary>
        /// Has no catch, so a failure in AsyncInitApplication escapes this async void handler
        /// instead of being routed through Application.OnThreadException.
        /// </summary>
        async void Application_IdleOnce_StartAppInDebugger(object? sender, EventArgs e)
        {
            Application.Idle -= Application_IdleOnce_StartAppInDebugger;

            await AsyncInitApplication();
        }

        /// <summary>
        /// Unless AllowMultiple is set, tries to hand the first file (possibly null) to a running
        /// instance and exits if that succeeds; cancellation during startup exits the application,
        /// and other exceptions reach the idle handler.
        /// </summary>
        async Task AsyncInitApplication()
        {
            // Check if there's already a Gamma instance running and if so just send the files to open
            if (!configuration!.AllowMultiple && SingleAppInstanceUtils.SendStringMessage(configuration.FilesToOpen.FirstOrDefault()))
            {
                Application.ExitThread();
                Application.Exit(); // for good measure if this is somehow on the main thread, needed for processes that show windows(?)
                return;
            }

            // Created on the UI thread, which the context therefore takes as its main thread.
            taskContext = new JoinableTaskContext();

            try
            {
                await InitializeAsync(configuration);

                await OnInitialized.InvokeAsync(this, (Session, cancellationTokenSource.Token));
            }
            catch (OperationCanceledException)
            {
                Application.Exit();
            }
        }
        #endregion

        #region Window Factories
        /// <summary>
        /// Wraps each factory so the stored window bounds are applied to every window it creates.
        /// </summary>
        void RegisterWindowFactory<TForm>(Func<WindowContext, TForm> formFactory, FormShowOptions options = FormShowOptions.Show)
            where TForm : Form, IWindow
        {
            windowManager.RegisterWindowFactory(IWindowFactory.FromDelegate(GetWindowName<TForm>(), c => ApplyWindowBounds(formFactory(c), c, options)));
        }

        /// <summary>
        /// Converts the stored DIP bounds to pixels and truncates them, so 100.7 becomes 100;
        /// without stored bounds the form is left unchanged.
        /// </summary>
        static TForm ApplyWindowBounds<TForm>(TForm form, WindowContext windowContext, FormShowOptions options)
            where TForm : Form, IWindow
        {
            var bounds = windowContext.WindowBounds;
            if (bounds.HasValue)
            {
                var pixelBounds = DIPHelpers.DIPToPixel(bounds.Value);
                form.SetBounds((int)pixelBounds.X, (int)pixelBounds.Y, (int)pixelBounds.Width, (int)pixelBounds.Height);
            }
            return form;
        }

        enum FormShowOptions
        {
            Show,
            ShowAsChild,
            DontShow
        }
        #endregion

        /// <summary>
        /// Hidden form whose title is a fixed text plus the type's GUID; it queues strings received
        /// through WM_COPYDATA and opens them from idle ticks.
        /// </summary>
        internal sealed class MessageHandlerWindow : Form
        {
            /// <summary>
            /// The Win32 message id for WM_COPYDATA.
            /// </summary>
            private const int WM_COPYDATA = 0x004A;

            public static readonly string UniqueName = $"fenrolio message handler ({typeof(MessageHandlerWindow).GUID})";
            private readonly List<string> _filesToOpen = new List<string>();

            /// <summary>
            /// Never shown: the handle is created directly so the window can receive messages.
            /// </summary>
            public MessageHandlerWindow()
            {
                Text = UniqueName;
                Visible = false;
                ShowInTaskbar = false;
                FormBorderStyle = FormBorderStyle.None;
                // Get the handle for the form to be created.
                CreateHandle();
            }

            public MainForm? MainForm { get; set; }

            /// <summary>
            /// The idle subscription is tied to handle creation, which the constructor triggers.
            /// </summary>
            protected override void OnHandleCreated(EventArgs e)
            {
                Application.Idle += Application_Idle;
                base.OnHandleCreated(e);
            }

            /// <summary>
            /// Waits until MainForm is set and the session offers OpenAndShowDocuments; the queue
            /// is copied and cleared before the call, so paths queued during it are kept for the
            /// next tick and not opened twice.
            /// </summary>
            void Application_Idle(object? sender, EventArgs e)
            {
                if (MainForm is null)
                    return;

                var session = VLSession.Instance;
                var openAndShowDocuments = session?.OpenAndShowDocuments;
                if (openAndShowDocuments is null)
                    return;

                if (_filesToOpen.Count > 0)
                {
                    var toOpen = _filesToOpen.ToArray();
                    _filesToOpen.Clear();
                    openAndShowDocuments(toOpen);
                    // Also activate the main form
                    MainForm.Activate();
                }
            }

            /// <summary>
            /// Reads a COPYDATASTRUCT from LParam; cbData counts bytes of UTF-16 text, so 20 bytes
            /// give 10 characters. An empty or blank string only activates the main form, and every
            /// message still reaches base.WndProc.
            /// </summary>
            protected override void WndProc(ref Message m)
            {
                if (m.Msg == WM_COPYDATA)
                {
                    COPYDATASTRUCT st = Marshal.PtrToStructure<COPYDATASTRUCT>(m.LParam);
                    string? str = Marshal.PtrToStringUni(st.lpData, st.cbData / 2);

                    if (!string.IsNullOrWhiteSpace(str))
                        _filesToOpen.Add(str);
                    else
                        MainForm?.Activate(); // Just activate the main form
                }

                base.WndProc(ref m);
            }
        }
    }
}
