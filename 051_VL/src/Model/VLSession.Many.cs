/*
 * Keeps one live editing session: the current immutable solution, the set of documents the user
 * opened, the compilations built from that solution and the runtimes that run them. Edits reach
 * the session through UpdateAsync. SolutionUpdating handlers may rewrite the solution there; it is
 * then published, fed to the undo histories and the value tracker, and compiled when the update
 * kind asks for it. Compiles run one at a time through FCurrentCompilationTask, and a request that
 * arrives meanwhile only marks FNextCompilationTask, so the running job recompiles the newest
 * solution when it finishes. Finished compilations are hot-swapped into suspended runtimes, and
 * symbol-source invalidations come back in as touched documents that start the next update.
 */
extern alias Ix;
using Microsoft.Extensions.Logging;
using Microsoft.VisualStudio.Threading;
using Stride.Core.Mathematics;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using VL.AppServices.Hotswap;
using VL.AppServices.Logging;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.Import;
using VL.Core.Utils;
using VL.Lang;
using VL.Lang.Packages;
using VL.Lang.Platforms;
using VL.Lang.Symbols;
using VL.Model.Internal;

namespace VL.Model
{
    /// <summary>
    /// Abstract so that a host supplies the dialogs and notifications: save failures, close
    /// confirmations, files in use and removed documents. The constructor publishes the new session
    /// as Instance and Dispose clears it again, so Instance refers to the most recently constructed
    /// session until that session is disposed.
    /// </summary>
    public abstract class VLSession : DevEnvHost, IDisposable, System.ComponentModel.INotifyPropertyChanged
    {
        public IEnumerable<Document> Documents => CurrentSolution.Documents;

        public IEnumerable<Document> RootDocuments
        {
            // Maps the stored ids back to documents of the current solution on every enumeration.
            // UpdateRootDocuments prunes the ids of closed documents each time a changed solution
            // is published.
            get { return FRootDocuments.Select((id) => CurrentSolution.GetDocument(id)); }
        }

        public IEnumerable<Node> RootProcessDefinitions
        {
            // Only non-generic process definitions marked as app, at the top level of documents
            // the user opened, count here; definitions in documents loaded only as dependencies
            // are left out.
            get { return RootDocuments
                    .SelectMany(d => d.AllTopLevelDefinitions)
                    .Where(n => n.IsProcessDefinition && !n.IsGeneric && n.IsApp); }
        }

        /// <summary>
        /// Identities are stored instead of documents because each solution update produces new
        /// document instances. The immutable list is replaced as a whole on each change, so a
        /// reader enumerating it never sees a half-applied edit.
        /// </summary>
        ImmutableList<DocumentId> FRootDocuments = ImmutableList<DocumentId>.Empty;

        /// <summary>
        /// Whether the user opened the document (rather than it being loaded as a dependency).
        /// </summary>
        public bool IsRootDocument(uint documentId) => FRootDocuments.Contains(new DocumentId(documentId));

        readonly SessionConfiguration configuration;
        readonly DynamicEnumMonitor FDynamicEnumMonitor;
        /// <summary>
        /// The document-loading loop and the recording application, both started at the end of the
        /// constructor. Dispose cancels and joins both before it tears down what they use.
        /// </summary>
        readonly JoinableTask[] backgroundTasks;

        readonly CompositeDisposable FSubscriptions = new();
        readonly CancellationTokenSource backgroundTasksCancellation = new();

        /// <summary>
        /// Receives the compiler's message set each time CompilationUpdated fires, through the
        /// handler attached in the constructor.
        /// </summary>
        public Lib.Reactive.IChannel<ImmutableHashSet<Message>> LatestMessagesFromCompiler { get; } = new Lib.Reactive.Channel<ImmutableHashSet<Message>>();

        /// <summary>
        /// Set in the constructor and cleared in Dispose.
        /// </summary>
        public static VLSession Instance { get; private set; }

        public abstract bool IsIdle { get; }

        public override PackageProvider PackageProvider { get; }

        public DateTime LastUserInteraction { get; set; } = DateTime.UtcNow;

        public string ExportIcon { get; } = Path.Combine(Path.GetDirectoryName(typeof(VLSession).Assembly.Location), "Resources", "icons", "fenrolio_MAINICON.ico");

        /// <summary>
        /// Gets the session configuration of the current instance. This is based on the command line arguments of
        /// this process and stays constant during the lifetime of the current session.
        /// </summary>
        public SessionConfiguration SessionConfiguration => configuration;

        public VL.Lang.Platforms.Roslyn.Platform TargetPlatform { get; }

        public IEnumerable<PackageInfo> AvailableNugets => PackageProvider.LocalPackages.Values;

        public IEnumerable<PackageInfo> RelevantNugets => PackageProvider.VLPackages;

        // Stores nodes which do not have a natural owner
        readonly List<IVLObject> nodes = new();
        /// <summary>
        /// Unbounded, so LoadDocumentInBackground never waits. LoadDocumentsInBackgroundAsync is
        /// the only reader and drains the paths in arrival order.
        /// </summary>
        readonly Channel<string> documentLoadRequests = Channel.CreateUnbounded<string>();
        /// <summary>
        /// Has a count of one. SuppressEventsAsync holds it for the whole time runtimes are
        /// suspended and stepped, so hot-swaps and default injections never interleave.
        /// </summary>
        readonly AsyncSemaphore workonRuntimesSemaphore = new AsyncSemaphore(1);

        public readonly Subject<uint> EntryPointDied = new Subject<uint>();

        public readonly Subject<Unit> EverythingStopped = new Subject<Unit>();

        /// <summary>
        /// Hold the subscriptions to symbol and symbol-source invalidations. Assigning a new
        /// Disposable in MonitorSymbolSources disposes the previous one, so only the sources of the
        /// latest compilation are watched.
        /// </summary>
        readonly SerialDisposable FSymbolSubscriptions = new SerialDisposable();
        readonly SerialDisposable FSymbolSourceSubscriptions = new SerialDisposable();

        internal VLSession(SessionConfiguration configuration, LoggerFactoryImpl loggerFactory, ILogger logger, JoinableTaskContext taskContext, IServiceProvider services = null)
            : base(Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly(), loggerFactory, logger, services)
        {
            this.configuration = configuration;
            ExportFolder = Path.Combine(UserDocumentFolder, "Exports");

            // Both serial subscriptions and the input-value subscription go into FSubscriptions,
            // so Dispose ends all of them together.
            FSubscriptions.Add(FSymbolSourceSubscriptions);
            FSubscriptions.Add(FSymbolSubscriptions);
            FSubscriptions.Add(EnsureNewlyCreatedInputsUseLatestValues());

            // The task collection and factory are created before any joinable work is started; the
            // background tasks at the end of the constructor run through TaskFactory.
            TaskContext = taskContext;
            Tasks = TaskContext.CreateCollection();
            TaskFactory = TaskContext.CreateFactory(Tasks);

            Instance = this;

            // The repositories come in this order: the configured repositories, then a packs
            // folder beside the core assembly if one exists, then the user packages folder.
            var packageRepositories = configuration.PackageRepositories.ToList();
            var packsFolder = Path.Combine(Path.GetDirectoryName(typeof(IVLObject).Assembly.Location), "packs");
            if (Directory.Exists(packsFolder))
                packageRepositories.Add(packsFolder);

            // Makes sure the user packages folder exists before it is registered as a repository.
            Directory.CreateDirectory(configuration.UserPackagesFolder);
            if (Directory.Exists(configuration.UserPackagesFolder))
                packageRepositories.Add(configuration.UserPackagesFolder);

            // The global package folder is consulted only when no NuGet path is configured (null
            // or empty). Editor extensions load only when the configuration does not turn them
            // off.
            PackageProvider = new PackageProvider(packageRepositories, null, false, true, logger)
            {
                AllowToAccessGlobalPackageFolder = string.IsNullOrEmpty(configuration.NugetPath),
                LoadExtensions = EditorExtensionsEnabled
            };

            // Starts from the platform defaults and overrides only ForceDebug, using the
            // configuration's debug flag.
            FTargetCompilationOptions = VL.Lang.Platforms.CompilationOptions.Default with { ForceDebug = configuration.Debug };

            var platform = new VL.Lang.Platforms.Roslyn.Platform(this, PackageProvider) { KeepTargetCode = true };
            TargetPlatform = platform;

            // Stays null when the package compiler or the whole backend is disabled, and is passed
            // to Solution.Create as it is.
            PackageCompiler packageCompiler = null;
            if (!configuration.DisablePackageCompiler && !configuration.DisableBackend)
            {
                packageCompiler = new PackageCompiler(platform, PackageProvider)
                {
                    RecompilePackages = configuration.NoCache,
                    CompilePackagesInDebug = configuration.Debug,
                    EditablePackages = configuration.EditablePackages.ToImmutableHashSet(StringComparer.OrdinalIgnoreCase)
                };
            }

            FCompileOptions = CompileOptions.Default;
            // The first solution and its compilation become the baseline. FLatestCompilation lets
            // the first incremental compile build on it, and the value tracker starts from its
            // green tree.
            FCurrentSolution = Solution.Create(PackageProvider, platform, CompileOptions, packageCompiler);
            FLatestCompilation = FCurrentSolution.Compilation;
            ValueTracker = ValueTracker.Create(FCurrentSolution.Green, null);

            // The resolver handle goes into FSubscriptions, so Dispose uninstalls it.
            FSubscriptions.Add(AssemblyUtils.InstallResolver(AssemblyLoadContext.Default, this));

            CheckSolution = configuration.CheckSolutionIsValid;

            PackageProvider.CacheInvalidated += PackageProvider_CacheInvalidatedAsync;

            CompilationUpdated += async (sender, args) =>
            {
                // The messages are collected on the thread pool. The handler then logs a single
                // line when any message is an error or worse, and publishes the full set in place
                // of the previous one.
                var messages = await Task.Run(() => args.Compilation.GetMessages(false).ToImmutableHashSet());
                if (messages.Any(m => m.Severity >= MessageSeverity.Error))
                    DefaultLogger.LogError("There are build errors.");
                LatestMessagesFromCompiler.Value = messages;
            };

            FDynamicEnumMonitor = new DynamicEnumMonitor(this);

            // Both loops get the same token, and Dispose cancels it first.
            backgroundTasks = new[]
            {
                TaskFactory.RunAsync(() => LoadDocumentsInBackgroundAsync(backgroundTasksCancellation.Token)),
                TaskFactory.RunAsync(() => SolutionRecorder.ApplyRecordingsAsync(backgroundTasksCancellation.Token))
            };
        }

        protected override void Dispose(bool disposing)
        {
            // The background loops are cancelled and joined synchronously first, because they use
            // the task context and package provider disposed below.
            backgroundTasksCancellation.Cancel();
            foreach (var task in backgroundTasks)
                task.Join();

            FDynamicEnumMonitor.Dispose();

            PackageProvider.CacheInvalidated -= PackageProvider_CacheInvalidatedAsync;
            PackageProvider.Dispose();

            TargetPlatform.Dispose();
            TaskContext.Dispose();

            Instance = null;

            FSubscriptions.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Runs when the package cache changes. It clears the resolve errors on NuGet dependencies
        /// and, with editor extensions on, adds the ids of all available editor-extension packages.
        /// If that leaves the same solution object, nothing else happens; otherwise the solution is
        /// restored and published without Recording.
        /// </summary>
        async Task PackageProvider_CacheInvalidatedAsync(object sender, EventArgs e)
        {
            var solution = CurrentSolution;

            // Clear the resolve errors of nuget dependencies
            foreach (var doc in solution.Documents)
            {
                // GetNewElement maps the document into the solution built so far. Each
                // ReplaceDescendent therefore applies on top of the replacements before it, not on
                // the original document.
                var newDoc = solution.GetNewElement(doc);
                foreach (var dependency in doc.Dependencies.OfType<NugetDependency>())
                {
                    if (dependency.PackageResolveError != null)
                    {
                        var resolvedDependency = dependency.WithPackageResolveError(null);
                        newDoc = solution.GetNewElement(doc);
                        solution = newDoc.ReplaceDescendent(resolvedDependency).Solution;
                    }
                }
            }

            if (EditorExtensionsEnabled)
            {
                var packageIds = solution.PackageIds;
                foreach (var package in AvailableNugets.Where(p => p.IsHDEPackage))
                    packageIds = packageIds.Add(package.Id);
                solution = solution.WithPackageIds(packageIds);
            }

            // Every change above produces a new solution object. Reference equality with the
            // current solution therefore means there is nothing to restore or publish.
            if (ReferenceEquals(solution, CurrentSolution))
                return;

            solution = await RestoreAsync(solution);
            // Recording is cleared, so these package-driven changes only update the current entry
            // of the undo histories instead of adding a step.
            await UpdateAsync(solution, SolutionUpdateKind.Default & ~SolutionUpdateKind.Recording);
        }

        /// <summary>
        /// Set from outside this file. GetRuntimes, SwitchRuntimesAsync and Ticks read it, and
        /// while it is null that runtime is left out.
        /// </summary>
        public RuntimeHost UserRuntime { get; internal set; }

        public RuntimeHost EditorRuntime { get; internal set; }

        /// <summary>
        /// The services of the editor's runtime (null before it exists).
        /// </summary>
        public ServiceRegistry GetEditorRuntimeServices() => EditorRuntime?.Services;

        /// <summary>
        /// True if this session was started as a boygroup client.
        /// </summary>
        public bool IsClient => configuration.IsClient;

        /// <summary>
        /// True if fenrolio runs on its own: this session always lives in the editor's own process.
        /// </summary>
        public bool IsStandalone => true;

        /// <summary>
        /// Where documents are read from: the local disc, plus what a boygroup client mounts.
        /// </summary>
        public IFileSystem FileSystem { get; } = new VirtualFileSystem();

        public IObservable<TimeSpan> Ticks
        {
            // The editor runtime is checked when the property is read, not when the sequence is
            // subscribed to. A sequence obtained before the editor runtime exists therefore stays
            // empty.
            get
            {
                // Empty sequence in case the editor is not running
                if (EditorRuntime == null)
                    return Observable.Empty<TimeSpan>();

                // Always start with a tick of 0
                return Observable.FromEventPattern<TimeSpan>(EditorRuntime.Timer, "Tick")
                    .Select(e => e.EventArgs)
                    .StartWith(TimeSpan.Zero);
            }
        }

        public JoinableTaskContext TaskContext { get; }

        public JoinableTaskCollection Tasks { get; }

        public JoinableTaskFactory TaskFactory { get; }

        /// <inheritdoc cref="SessionConfiguration.CheckSolutionIsValid" />
        public bool CheckSolution { get; set; }

        public bool EditorExtensionsEnabled => !configuration.NoExtensions;

        public bool DisableBackend => configuration.DisableBackend;

        public CompileOptions CompileOptions
        {
            get
            {
                return FCompileOptions;
            }
            set
            {
                if (value != FCompileOptions)
                    FCompileOptions = value;
            }
        }
        CompileOptions FCompileOptions;

        public VL.Lang.Platforms.CompilationOptions TargetCompilationOptions
        {
            get
            {
                return FTargetCompilationOptions;
            }
            set
            {
                FTargetCompilationOptions = value;
            }
        }
        VL.Lang.Platforms.CompilationOptions FTargetCompilationOptions;

        public IEnumerable<string> GetInfoTags()
        {
            // Looks only at patches that are direct children of documents, and at their sub
            // patches. Tags that differ only in case are reported once, in the first spelling met.
            return Documents
                .SelectMany(d => d.Children.OfType<Patch>())
                .SelectMany(p => p.Tags.Concat(p.SubPatches.SelectMany(l => l.Tags)) ?? Enumerable.Empty<string>())
                .Distinct(StringComparer.OrdinalIgnoreCase);
        }

        public bool IsPreparingCompilation => PreCompilation.CompilationIsInProgress;

        public bool IsDoingPlatformCompilation => VL.Lang.Platforms.Roslyn.TargetCompilation.CompilationIsInProgress;

        public static string Name => "gamma";

        /// <summary>
        /// Will be set in case the application host detected a new version. Otherwise empty.
        /// </summary>
        public string NewVersionUrl
        {
            get => newVersionUrl;
            // PropertyChanged is raised on every set, even when the value is unchanged.
            internal set
            {
                newVersionUrl = value;
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(NewVersionUrl)));
            }
        }
        string newVersionUrl;

        /// <summary>
        /// Raised when NewVersionUrl changes.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised when the user presses, releases or bangs a button of a pad (the boygroup hands it on to its clients).
        /// </summary>
        public event EventHandler<PadPressedOrBangedEventArgs> PadPressedOrBanged;

        /// <summary>
        /// Tells the listeners of PadPressedOrBanged about a press, release (isDown false) or bang of the pad's button.
        /// </summary>
        public void NotifyClientsAboutPressOrBang(Pad pad, object value, bool isBang, bool isDown)
        {
            PadPressedOrBanged?.Invoke(this, new PadPressedOrBangedEventArgs(pad, value, isBang, isDown));
        }

        /// <summary>
        /// Shortcut to check if the app is running as a preview release kind of thing.
        /// </summary>
        public static bool HostIsPreview => VersionUtils.Current.IsPrerelease;

        /// <summary>
        /// Preview builds add a -preview suffix to the folder name, so preview and release builds
        /// keep their data apart.
        /// </summary>
        public static string UserAppDataFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "fenrolio", HostIsPreview ? Name + "-preview" : Name);

        /// <summary>
        /// Uses the same suffix rule as UserAppDataFolder, under the user's documents folder.
        /// </summary>
        public static string UserDocumentFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "fenrolio", HostIsPreview ? Name + "-preview" : Name);

        /// <summary>
        /// Gets the path to the folder holding autobackups for this app.
        /// </summary>
        public static string AutoBackupFolder => Path.Combine(UserDocumentFolder, "Autobackup");

        /// <summary>
        /// Gets the path to the folder that holds this apps sketchpad.
        /// </summary>
        public static string SketchesFolder => Path.Combine(UserDocumentFolder, "Sketches");

        /// <summary>
        /// The documents in the sketches folder, the most recently written first.
        /// </summary>
        public IEnumerable<string> GetRecentSketches(int count)
        {
            // A missing folder gives an empty sequence instead of an exception. Only *.vl files
            // directly in the folder count, and ToList takes the snapshot now rather than when the
            // caller enumerates it.
            if (!Directory.Exists(SketchesFolder))
                return Enumerable.Empty<string>();
            return new DirectoryInfo(SketchesFolder).EnumerateFiles("*.vl")
                .OrderByDescending(f => f.LastWriteTimeUtc)
                .Take(count)
                .Select(f => f.FullName)
                .ToList();
        }

        /// <summary>
        /// Gets the path to the folder holding user themes for this app.
        /// </summary>
        public static string UserThemesFolder => Path.Combine(UserDocumentFolder, "Themes");

        /// <summary>
        /// True if the currently running executable was compiled with DEBUG defined
        /// </summary>
        public static bool IsDebug
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Only works in debug builds and should point to your working directory. 
        /// </summary>
        public static string DebugThemesFolder
        {
            get { return ""; }
        }

        /// <summary>
        /// Gets or sets the folder that is used by the export menu.
        /// </summary>
        public string ExportFolder { get; set; }

        public IDisposable RegisterNode(IVLObject node)
        {
            // Both the add here and the removal in the returned handle lock the list. A node
            // registered twice appears twice, and each handle removes one occurrence.
            lock (nodes)
            {
                nodes.Add(node);
            }

            return Disposable.Create(node, (a) =>
            {
                lock (nodes)
                {
                    nodes.Remove(node);
                }
            });
        }

        public IReadOnlyList<IVLObject> GetRegisteredNodes()
        {
            lock (nodes)
            {
                // Returns a copy taken under the lock, so callers can enumerate it while other
                // code registers or unregisters nodes.
                return nodes.ToList();
            }
        }

        /// <summary>
        /// Takes the queued paths one at a time. A failing load is reported and the loop moves on
        /// to the next path; cancelling the token (done in Dispose) ends the loop quietly.
        /// </summary>
        async Task LoadDocumentsInBackgroundAsync(CancellationToken token)
        {
            try
            {
                await foreach (var filePath in documentLoadRequests.Reader.ReadAllAsync(token))
                {
                    try
                    {
                        await LoadDocumentAsync(filePath, token);
                    }
                    catch (Exception e)
                    {
                        ReportException(ExceptionDispatchInfo.Capture(e));
                    }
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

        public void LoadDocumentInBackground(string filePath)
        {
            // Returns at once. The load happens later on the background loop, and its errors are
            // reported there, not to this caller.
            documentLoadRequests.Writer.TryWrite(filePath);
        }

        /// <summary>
        /// The host must assign this before OnOpenAndShowDocuments is called, because it is invoked
        /// without a null check.
        /// </summary>
        public Action<string[]> OpenAndShowDocuments;
        internal void OnOpenAndShowDocuments(IEnumerable<string> files)
            => OpenAndShowDocuments(files.ToArray());

        /// <summary>
        /// Create a new document at the given path. A unique name will be automatically generated.
        /// </summary>
        public string GenerateNewDocumentPath(string path)
        {
            // Creates the folder if needed, then picks the first name that is used neither by a
            // .vl file there nor by an open document. Example: if callmenames-<date> is taken, the
            // loop tries callmenames-<date>_02 and then _03, because count starts at 1 and is
            // incremented before use.
            Directory.CreateDirectory(path);
            var date = DateTime.Now.ToString("yyyy-MM-dd");
            // The sequence is lazy, so each Contains in the loop below enumerates the directory
            // and the open documents again.
            var usedNames = Directory.EnumerateFiles(path, "*.vl").Select(f => Path.GetFileNameWithoutExtension(f)).Concat(Documents.Select(d => d.Name));
            var count = 1;
            var name = "callmenames-" + date;
            while (usedNames.Contains(name))
                name = "callmenames-" + date + "_" + (++count).ToString("00");
            return Path.Combine(path, name + ".vl");
        }

        /// <summary>
        /// Add a new document at the given folder path. A unique name will be automatically generated.
        /// </summary>
        public async Task<Document> AddNewDocumentAsync(string path, IProgress<LoadMessage> progress = null)
        {
            var fileName = GenerateNewDocumentPath(path);
            return await NewDocumentAsync(fileName, default, progress);
        }

        /// <summary>
        /// Close the document with the given id.
        /// </summary>
        public Solution CloseDocument(uint id, bool showDialogIfChanged)
        {
            // An unknown id leaves everything as it is and returns the current solution.
            var doc = CurrentSolution.GetDocument(id);
            if (doc != null)
            {
                return CloseDocument(doc, showDialogIfChanged);
            }
            return CurrentSolution;
        }

        /// <summary>
        /// Close the document with the given file path.
        /// </summary>
        public Solution CloseDocument(string filePath, bool showDialogIfChanged)
        {
            // ValueOrDefault yields null for a path that is not in the solution, and the Document
            // overload treats null as a no-op.
            return CloseDocument(CurrentSolution.DocumentMap.ValueOrDefault(filePath), showDialogIfChanged);
        }

        public Solution CloseDocumentOfNode(UniqueId nodeID, bool showDialogIfChanged)
        {
            // Blocks the caller until the async version finishes. TaskFactory.Run lets the
            // continuations that need the main thread run even when this is called on the main
            // thread.
            return TaskFactory.Run(() => CloseDocumentOfNodeAsync(nodeID, showDialogIfChanged));
        }

        public async Task<Solution> CloseDocumentOfNodeAsync(UniqueId nodeID, bool showDialogIfChanged)
        {
            // This might access the UI
            await TaskFactory.SwitchToMainThreadAsync();

            // Only an id that resolves to a node belonging to a document closes anything; any
            // other id returns the current solution.
            if (CurrentSolution.GetDescendent(nodeID) is Node n && n.Document != null)
            {
                return CloseDocument(n.Document, showDialogIfChanged);
            }

            return CurrentSolution;
        }

        /// <summary>
        /// Close the given document.
        /// </summary>
        internal Solution CloseDocument(Document document, bool showDialogIfChanged)
        {
            if (document is null)
                return CurrentSolution;

            // Collects the identities of the documents that host a running app instance in any
            // runtime, together with every document those reach, so the dependencies of running
            // code are protected too. The query is lazy and runs at the Contains below.
            var currentlyRunningDocuments = GetRuntimes()
                .SelectMany(r => r.HostingAppInstances)
                .Select(instance => CurrentSolution.GetDescendent(instance.NodeId).Document)
                .Distinct()
                .Where(d => d is not null)
                .SelectMany(d => d.ReachableDocuments.Append(d))
                .Distinct()
                .Where(d => d is not null)
                .Select(d => d.Identity);

            // A refusal leaves the solution untouched and reports the reason through the host's
            // CloseDocumentFailed.
            if (currentlyRunningDocuments.Contains(document.Identity))
            {
                var runtimeName = "FENROLIO";
                CloseDocumentFailed(document.Name + " can't be closed. " + runtimeName + " has nodes running that depend on it.");
                return CurrentSolution;
            }

            // A document depends on this one when this one is in its reachable set. The user is
            // then asked to close the whole group; declining closes nothing at all.
            var dependingDocuments = CurrentSolution.Documents.Where(d => d.ReachableDocuments.Select(a => a.Identity).Contains(document.Identity));
            if (dependingDocuments.Any())
            {
                var message = new System.Text.StringBuilder("Closing " + document.Name + ". Other VL documents depend on it:");
                message.AppendLine();
                foreach (var d in dependingDocuments)
                {
                    message.AppendLine(d.FileName);
                }
                message.AppendLine();
                message.AppendLine("Close ALL?");

                // Ix's Distinct with a key selector drops duplicates by identity. The group is
                // closed with the save prompt on, whatever showDialogIfChanged says.
                if (CloseDocumentClosure(message.ToString()))
                    CloseDocuments(Ix::System.Linq.EnumerableEx.Distinct(dependingDocuments.Append(document), x => x.Identity), true);

                return CurrentSolution;
            }

            CloseDocuments(new[] { document }, showDialogIfChanged);
            return CurrentSolution;
        }

        private void CloseDocuments(IEnumerable<Document> docs, bool showDialogIfChanged)
        {
            // The solution from before the loop is kept. Making it current again, after Cancel or
            // after Yes on a read-only document, also brings back documents already removed in
            // this call.
            var currentSolution = CurrentSolution;
            var uISolution = CurrentSolution;
            foreach (var memDoc in docs)
            {
                // Each document is looked up in the running uISolution, because earlier saves and
                // removals in this loop replaced the element instances.
                var doc = uISolution.GetDescendent(memDoc) as Document;
                if (showDialogIfChanged && !doc.IsSaved)
                {
                    switch (ClosingModifiedDocument(doc))
                    {
                        case SaveClosingDocumentResult.No:
                            break;
                        case SaveClosingDocumentResult.Yes:
                            if (doc.IsReadOnly)
                            {
                                currentSolution.MakeCurrent();
                                return;
                            }
                            else
                            {
                                // Save returns a document that lives in a new solution. That
                                // solution is made current with the reduced flags, and the loop
                                // continues from it.
                                uISolution = Save(doc).Solution;
                                uISolution.MakeCurrent(SolutionUpdateKind.Default & ~(SolutionUpdateKind.Settings | SolutionUpdateKind.Recording | SolutionUpdateKind.Runtime | SolutionUpdateKind.Diagnostics));
                            }
                            break;
                        default:
                            currentSolution.MakeCurrent();
                            return;
                    }
                }

                // Documents are removed one at a time and published after each removal. The root
                // bookkeeping and the host's OnDocumentRemoved run once at the end, for every
                // document passed in.
                uISolution = uISolution.RemoveChild(doc);
                uISolution.MakeCurrent(SolutionUpdateKind.Default & ~(SolutionUpdateKind.Settings | SolutionUpdateKind.Recording | SolutionUpdateKind.Runtime | SolutionUpdateKind.Diagnostics));
            }

            RemoveDocumentsFromRootsAndMakeCurrent(docs, uISolution);
        }

        protected abstract void SaveAsFailed(string filePath, Exception exception);

        protected abstract void CloseDocumentFailed(string reason);

        protected abstract bool CloseDocumentClosure(string reason);

        public enum SaveClosingDocumentResult
        {
            Cancel = 0, Yes = 1, No = 2
        }

        protected abstract SaveClosingDocumentResult ClosingModifiedDocument(Document document);

        protected abstract void FileInUse(string filePath);

        public Document Save(Document document)
        {
            // Saves to the document's own path; SaveAs handles the failures.
            return SaveAs(document, document.FilePath);
        }

        /// <summary>
        /// Save the specified document to the given file.
        /// </summary>
        public Document SaveAs(Document document, string filePath)
        {
            try
            {
                // A null filePath falls back to the document's own path. The two handled failure
                // types go to the host, and the argument is then returned unchanged; any other
                // exception reaches the caller.
                return DocumentHelpers.SaveAs(document, filePath ?? document.FilePath);
            }
            catch (FileInUseException e)
            {
                FileInUse(e.FilePath);
            }
            catch (FileSaveException e)
            {
                SaveAsFailed(e.FilePath, e.InnerException);
            }
            return document;
        }

        public abstract bool SaveDocument(Document document);

        public abstract bool SaveDocumentAs(Document document);

        public bool ShouldBeSaved(Document document)
        {
            // Read-only documents and files of installed packages are never offered for saving,
            // whatever their saved state.
            if (document.IsReadOnly)
                return false;
            if (IsPackageFile(document))
                return false;
            return !document.IsSaved;
        }

        public bool IsPackageFile(Document document)
        {
            return PackageProvider.TryGetPackageWithFile(document.FilePath, out var package)
                && package.IsInstalledPackage;
        }

        public void AddAsRootDocument(Document document)
        {
            // Skips documents that are already registered, so the list holds each identity once.
            if (!FRootDocuments.Contains(document.Identity))
                FRootDocuments = FRootDocuments.Add(document.Identity);
        }

        public void RemoveDocumentsFromRootsAndMakeCurrent(IEnumerable<Document> documents, Solution solution)
        {
            // Each identity is dropped from the roots and the host is told, before the given
            // solution is made current.
            foreach (var doc in documents)
            {
                FRootDocuments = FRootDocuments.Remove(doc.Identity);
                OnDocumentRemoved(doc);
            }
            solution.MakeCurrent();
        }

        protected abstract void OnDocumentRemoved(Document document);

        public void SaveRootDocuments()
        {
            var toBeSaved = RootDocuments.Where(d => ShouldBeSaved(d));
            SaveDocuments(toBeSaved);
        }

        public void SaveAllDocuments()
        {
            var toBeSaved = Documents.Where(d => ShouldBeSaved(d));
            SaveDocuments(toBeSaved);
        }

        void SaveDocuments(IEnumerable<Document> documents)
        {
            // Matching by identity lets documents from the caller's enumeration find the current
            // solution's instances. All saves go into one batched update that is published once,
            // without Recording, Runtime or Diagnostics.
            var docsToSave = documents.ToHashSet(Comparers.ByIdentity);
            var sln = CurrentSolution.UpdateChildrenBatched((Document doc) => docsToSave.Contains(doc) ? Save(doc) : doc);
            sln.MakeCurrent(SolutionUpdateKind.Default & ~(SolutionUpdateKind.Recording | SolutionUpdateKind.Runtime | SolutionUpdateKind.Diagnostics));
        }

        #region Restore & Load Solutions

        public Task<Solution> RestoreAsync(Solution solution = null, IEnumerable<string> files = null, CancellationToken token = default, IProgress<LoadMessage> progress = null)
        {
            // Uses the current solution when none is given. The extensions flag decides whether
            // editor-extension packages take part in the restore.
            return (solution ?? CurrentSolution).RestoreAsync(EditorExtensionsEnabled, files, token, progress);
        }

        public async Task<Document> LoadDocumentAsync(string filePath, CancellationToken token = default, IProgress<LoadMessage> progress = null)
        {
            var doc = await CurrentSolution.LoadDocumentAsync(filePath, EditorExtensionsEnabled, token: token, progress: progress);
            return await AddRootAndLoadSymbolsAsync(doc!, token, progress);
        }

        public async Task<ImmutableArray<Document>> LoadDocumentsAsync(IEnumerable<string> filePaths, CancellationToken token = default, IProgress<LoadMessage> progress = null)
        {
            // All the files are loaded into one solution and published in a single update before
            // any of them becomes a root.
            var solution = await CurrentSolution.LoadDocumentsAsync(filePaths, EditorExtensionsEnabled, null, token, progress);
            solution = await UpdateAsync(solution, progress: progress, cancellationToken: token);

            var r = ImmutableArray.CreateBuilder<Document>();
            // Walks the requested paths, not the loaded documents. A path that is missing from
            // DocumentMap after the update is skipped without notice, and the result keeps the
            // request order.
            foreach (var p in filePaths)
            {
                if (solution.DocumentMap.TryGetValue(p, out var doc))
                {
                    AddAsRootDocument(doc);
                    r.Add(doc);
                }
            }
            return r.ToImmutable();
        }

        public async Task<Document> NewDocumentAsync(string filePath, CancellationToken token = default, IProgress<LoadMessage> progress = null)
        {
            var doc = await CurrentSolution.NewDocumentAsync(filePath, EditorExtensionsEnabled, token, progress);
            return await AddRootAndLoadSymbolsAsync(doc, token, progress);
        }

        async Task<Document> AddRootAndLoadSymbolsAsync(Document document, CancellationToken token = default, IProgress<LoadMessage> progress = null)
        {
            // The root is registered before publishing, so UpdateRootDocuments, which keeps only
            // ids present in the new solution, retains it. GetNewElement then maps the document
            // into whatever solution UpdateAsync returned, which may be a compiled or
            // handler-rewritten one.
            AddAsRootDocument(document);
            var solution = await UpdateAsync(document.Solution, progress: progress, cancellationToken: token);
            return solution.GetNewElement(document);
        }

        /// <summary>
        /// Hot-swaps a pre-compilation into the runtimes. An incremental update builds on
        /// FLatestTargetCompilation and puts running runtimes into Stepping; a full one has no
        /// previous target compilation and uses Running. The modes from before the switch are
        /// restored in the finally block, even when injection or the swap throws.
        /// </summary>
        async Task UpdateRuntimesAsync(PreCompilation preCompilation, CancellationToken token, IProgress<LoadMessage> progress, bool incremental)
        {
            if (DisableBackend)
                return;

            var oldCompilation = incremental ? FLatestTargetCompilation : null;

            try
            {
                var newCompilation = await CreateTargetCompilationAsync(preCompilation, token, progress, oldCompilation);
                // There was no update
                if (newCompilation == FLatestTargetCompilation)
                    return;

                // The runtime semaphore and the event suppression are held until after the swap
                // and the mode restore. TargetCompilationUpdated is raised only after both have
                // been released.
                using (await SuppressEventsAsync(token))
                {
                    var states = await SwitchRuntimesAsync(oldCompilation is null ? VL.Lang.Symbols.RunMode.Running : VL.Lang.Symbols.RunMode.Stepping);
                    try
                    {
                        // Inject the new defaults while all runtimes are suspended
                        await InjectDefaultsAsync(states.Select(x => x.Item1), oldCompilation, newCompilation);

                        // Assigned before Swap, so the next incremental compile builds on this one
                        // even if the swap throws.
                        FLatestTargetCompilation = newCompilation;
                        Swap(newCompilation);
                    }
                    finally
                    {
                        foreach (var (runtime, mode) in states)
                        {
                            runtime.SwitchMode(mode);
                        }
                    }
                }

                // Give others a chance to perform any actions
                await TargetCompilationUpdated.InvokeAsync(this, new TargetCompilationUpdateEventArgs(token, progress, newCompilation));
            }
            catch (Exception)
            {
                // A failure that happens when a previous target compilation existed marks as
                // invalid the type trackers of patched concrete types defined in this
                // pre-compilation's own documents. The exception is then rethrown to the compile
                // job.
                if (oldCompilation?.Compilation != null)
                {
                    foreach (var docSymbols in preCompilation.DocumentSymbols)
                    {
                        if (docSymbols.Compilation == preCompilation)
                        {
                            foreach (var patchedConcreteTypeSymbol in docSymbols.Definitions.OfType<PatchedConcreteTypeSymbol>())
                            {
                                if (patchedConcreteTypeSymbol.PatchReference.Dereference(preCompilation)?.DocSymbols == docSymbols)
                                {
                                    patchedConcreteTypeSymbol.GetTypeTracker()?.MarkLatestAsInvalid();
                                }
                            }
                        }
                    }
                }

                throw;
            }
        }

        async Task<ITargetCompilation> CreateTargetCompilationAsync(PreCompilation preCompilation, CancellationToken token, IProgress<LoadMessage> progress, ITargetCompilation previous)
        {
            // With a previous target compilation the new one is derived from it incrementally;
            // without one, a fresh Roslyn target compilation is made with the session's options.
            if (previous != null)
                return await previous.WithCompilationAsync(preCompilation, token, progress);

            return await VL.Lang.Platforms.Roslyn.TargetCompilation.CreateAsync(TargetPlatform, preCompilation, TargetCompilationOptions, token, progress);
        }

        async Task<IDisposable> SuppressEventsAsync(CancellationToken cancellationToken)
        {
            // Waits for the single runtime slot, then suppresses events on each runtime present at
            // this moment. Disposing the returned handle ends the suppressions and releases the
            // semaphore together; a runtime created later is not suppressed.
            var releaser = await workonRuntimesSemaphore.EnterAsync(cancellationToken);
            var disposables = new CompositeDisposable();
            foreach (var runtime in GetRuntimes())
            {
                disposables.Add(runtime.SuppressEvents());
            }
            disposables.Add(releaser);
            return disposables;
        }

        async Task<ImmutableArray<(global::VL.Lang.Platforms.RuntimeHost, RunMode)>> SwitchRuntimesAsync(VL.Lang.Symbols.RunMode runMode)
        {
            // Pairs each running runtime with the mode it had, so callers can restore it. All
            // runtimes are switched before any is awaited, so they reach idle concurrently;
            // stopped runtimes are neither switched nor restored.
            var states = ImmutableArray.CreateBuilder<(global::VL.Lang.Platforms.RuntimeHost, RunMode)>();

            foreach (var runtime in GetRuntimes())
            {
                // Only running runtimes need to be switched
                if (!runtime.IsRunning)
                {
                    continue;
                }

                var oldMode = runtime.SwitchMode(runMode);
                states.Add((runtime, oldMode));
            }

            // Wait for the interpreters to be ready
            foreach (var state in states)
            {
                await state.Item1.WaitOnIdleAsync();
            }

            return states.ToImmutable();
        }

        async Task InjectDefaultsAsync(IEnumerable<RuntimeHost> runtimes, ITargetCompilation originalCompilation, ITargetCompilation newCompilation)
        {
            // When Create returns null, no runtime is stepped. Otherwise each runtime steps once
            // inside the injection scope and is awaited idle before the scope is disposed.
            using (var defaultValueInjection = VL.Lang.Platforms.DefaultValueInjection.Create(originalCompilation, newCompilation))
            {
                if (defaultValueInjection != null)
                {
                    // Evaluate
                    foreach (var runtime in runtimes)
                    {
                        runtime.Step();
                    }

                    // Wait for the interpreters to be ready
                    foreach (var runtime in runtimes)
                    {
                        await runtime.WaitOnIdleAsync();
                    }
                }
            }
        }

        IDisposable EnsureNewlyCreatedInputsUseLatestValues()
        {
            // Each newly created input looks up the tracked value by its volatile id. An input
            // without a tracked entry keeps the value it was created with.
            return VL.AppServices.CompilerServices.InputValue.NewInputValues.Subscribe(x =>
            {
                if (!ValueTracker.Values.TryGetValue(x.Id.VolatileId, out var e))
                    return;

                // The value tracker does not store null values - so let's set it to the default here
                if (e.Value is null)
                {
                    x.ResetToDefault();
                    return;
                }

                // Otherwise let's set the value to the latest one
                try
                {
                    // An input without its own app host converts its value with the current or
                    // global one.
                    var appHost = x.AppHost ?? AppHost.CurrentOrGlobal;
                    var value = e.Value.GetClrValue_Unsafe(x.StaticType, appHost, e.Id);
                    x.BoxedValue = value;
                }
                catch
                {
                    // Might be wrong if e.g. the compilation changed
                }
            });
        }

        async Task UpdateInputValuesAsync(ValueTracker valueTracker, CancellationToken cancellationToken)
        {
            // Pending resets need one runtime step, so they run first; the remaining tracked
            // changes are applied afterwards.
            if (valueTracker.HasPendingResets)
                await InjectDefaultsAsync(valueTracker, cancellationToken);

            valueTracker.ApplyChanges();
        }

        async Task InjectDefaultsAsync(ValueTracker valueTracker, CancellationToken cancellationToken)
        {
            // Follows the same suspend, step and restore sequence as the compilation path, but
            // always in Stepping mode and with the tracker's resets active during the single step.
            using (await SuppressEventsAsync(cancellationToken))
            {
                var states = await SwitchRuntimesAsync(VL.Lang.Symbols.RunMode.Stepping);
                try
                {
                    using (valueTracker.ApplyResets())
                    {
                        // Evaluate
                        foreach (var (runtime, _) in states)
                        {
                            runtime.Step();
                        }

                        // Wait for the interpreters to be ready
                        foreach (var (runtime, _) in states)
                        {
                            await runtime.WaitOnIdleAsync();
                        }
                    }
                }
                finally
                {
                    foreach (var (runtime, mode) in states)
                    {
                        runtime.SwitchMode(mode);
                    }
                }
            }
        }

        /// <summary>
        /// Static, so within the whole process each assembly name is loaded and swapped once. An
        /// assembly whose name was seen before is skipped in every later Swap.
        /// </summary>
        static readonly HashSet<string> seenAssemblies = new();
        // Swap them. The hotswap engine will analyze which parts of the running program have to be deactivated and which can stay alive
        void Swap(ITargetCompilation compilation)
        {
            TypeTracker.MakeInvalidTypesValidAgain();

            // Reset the frame to the compilation's context
            SetScope(compilation.MostRecentAssemblies.Select(a => a.LoadIntoCurrentContext()), false);

            // The frame stays current for the rest of the method, so all three swap passes run
            // inside it.
            using var frame = MakeCurrent();

            var assemblies = new List<Assembly>();
            // Newly seen assemblies are loaded and swapped for RoslynCS one at a time. The
            // RoslynVB and RoslynFS passes below start only after all of them are loaded.
            foreach (var a in compilation.Assemblies)
            {
                if (seenAssemblies.Add(a.Name.Name))
                {
                    var assembly = a.LoadIntoCurrentContext();
                    assemblies.Add(assembly);
                    VL.AppServices.CompilationHelper.SwapAssembly(assembly, VL.AppServices.TargetPlatform.RoslynCS);
                }
            }

            foreach (var item in assemblies)
            {
                VL.AppServices.CompilationHelper.SwapAssembly(item, VL.AppServices.TargetPlatform.RoslynVB);
            }

            foreach (var item in assemblies)
            {
                VL.AppServices.CompilationHelper.SwapAssembly(item, VL.AppServices.TargetPlatform.RoslynFS);
            }
        }

        public IEnumerable<global::VL.Lang.Platforms.RuntimeHost> GetRuntimes()
        {
            // Yields the editor runtime first, then the user runtime. Either one is skipped while
            // unset, so the sequence may be empty.
            if (EditorRuntime != null)
                yield return EditorRuntime;

            if (UserRuntime != null)
                yield return UserRuntime;
        }

        public async Task<Solution> UpdateAsync(Solution solution, SolutionUpdateKind kind = SolutionUpdateKind.Default, Canvas canvas = null, IProgress<LoadMessage> progress = null, CancellationToken cancellationToken = default)
        {
            if (solution is null)
                throw new ArgumentNullException(nameof(solution));

            // Publishing the instance that is already current is a no-op: it is returned without
            // raising events or compiling.
            if (ReferenceEquals(solution, CurrentSolution))
                return solution;

            // The validity check runs only for the plain Default kind and only with CheckSolution
            // on. Its ArgumentException is thrown before the try block, so it reaches the caller.
            if (kind == SolutionUpdateKind.Default)
            {
                if (CheckSolution && !solution.IsValid)
                    throw new ArgumentException("The solution is not valid.", nameof(solution));
            }

            // This might access the UI
            await TaskFactory.SwitchToMainThreadAsync();

            try
            {
                // SolutionUpdating handlers may replace the solution, and everything below works
                // with their result.
                solution = await OnSolutionUpdatingAsync(cancellationToken, progress, solution, kind);

                // With Settings the solution actually becomes current, and any older update still
                // running is cancelled.
                if (kind.HasFlag(SolutionUpdateKind.Settings))
                {
                    await UpdateSolutionAsync(solution, kind, canvas, progress, cancellationToken);
                }
                else
                {
                    // Only notify others, the current solution stays as it is
                    await OnSolutionUpdatedAsync(CancellationToken.None, progress, solution, kind);
                }

                // With Runtime the compile result is returned; otherwise the handler-adjusted
                // solution is. Cancellation and other failures are caught here, the latter
                // reported, and the solution as far as it got is returned.
                if (kind.HasFlag(SolutionUpdateKind.Runtime))
                {
                    return await UpdateCompilationAsync(solution, CompileOptions, progress, cancellationToken: cancellationToken);
                }
            }
            catch (OperationCanceledException)
            {
                // The update was cancelled
            }
            catch (Exception e)
            {
                ReportException(ExceptionDispatchInfo.Capture(e));
            }

            return solution;
        }

        public void RunAndForget(Func<Task> asyncMethod)
        {
            // Runs the work as a joinable task of this session, tracked in Tasks. Cancellation is
            // ignored, and any other exception is reported.
            TaskFactory.RunAsync(async () =>
            {
                try
                {
                    await asyncMethod();
                }
                catch (OperationCanceledException)
                {
                    // The operation was cancelled
                }
                catch (Exception e)
                {
                    ReportException(ExceptionDispatchInfo.Capture(e));
                }
            });
        }

        public void Recompile()
        {
            // Starts a full rebuild of the current solution, queued like any other compile
            // request.
            RunAndForget(async () =>
            {
                await UpdateCompilationAsync(CurrentSolution, CompileOptions, incremental: false);
            });
        }

        public event AsyncEventHandler<SolutionUpdateEventArgs> SolutionUpdating;

        public event AsyncEventHandler<SolutionUpdateEventArgs> SolutionUpdated;

        public event AsyncEventHandler<CompilationUpdateEventArgs> CompilationUpdated;

        public event AsyncEventHandler<TargetCompilationUpdateEventArgs> TargetCompilationUpdated;


        /// <summary>
        /// Disposing the previous CancellationDisposable cancels the older update's token, so a
        /// newer update supersedes one that is still awaiting handlers. The linked source also
        /// follows the caller's token and is disposed when this update finishes.
        /// </summary>
        async Task UpdateSolutionAsync(Solution solution, SolutionUpdateKind kind, Canvas canvas, IProgress<LoadMessage> progress, CancellationToken cancellationToken)
        {
            // Dispose the old update
            FUpdateCancellation.Dispose();

            // Create a new cancellation and link both
            var updateCancellation = FUpdateCancellation = new CancellationDisposable();
            using var linkedTokenSource = CancellationTokenSource.CreateLinkedTokenSource(updateCancellation.Token, cancellationToken);
            await UpdateSolutionAndRaiseEventIfChangedAsync(solution, kind, linkedTokenSource.Token, progress, canvas);
        }

        CancellationDisposable FUpdateCancellation = new();

        async Task<Solution> UpdateCompilationAsync(Solution solution, CompileOptions options, IProgress<LoadMessage> progress = null, bool incremental = true, CancellationToken cancellationToken = default)
        {
            // Just enqueue something so that we're not trying to compile older versions of the app
            var (current, currentOptions, _, currentJob) = FCurrentCompilationTask;
            // A new request is needed unless the same solution is already being compiled
            // incrementally with the same options. In that case the caller just awaits the running
            // job.
            if (!ReferenceEquals(current, solution) || !incremental || currentOptions != options)
            {
                // When a job is running, only FNextCompilationTask is set, to a non-null value.
                // The running job sees it when it finishes and compiles CurrentSolution, so
                // callers awaiting that job receive the newest result. With no job running, it
                // stays null and a job starts here.
                var currentQueueIsEmpty = current is null;
                FNextCompilationTask = current;
                if (currentQueueIsEmpty)
                {
                    FCompilerCancellation = new CancellationDisposable();
                    // The linked token follows both the session's compiler cancellation and the
                    // caller's token.
                    var linkedTokenSource = CancellationTokenSource.CreateLinkedTokenSource(FCompilerCancellation.Token, cancellationToken);
                    currentJob = TaskFactory.RunAsync(() => UpdateCompilationAsync(solution, options, linkedTokenSource.Token, progress, incremental));
                    FCurrentCompilationTask = (solution, options, currentJob.Task, currentJob);
                    // A compile that ended at once (nothing left to await) already cleared the slot; kept, every later request would only join it.
                    if (currentJob.IsCompleted)
                        FCurrentCompilationTask = default;
                }
            }
            // Awaiting the job joins it: a caller blocking the UI thread in TaskFactory.Run (New) runs the compile's UI continuations.
            return await currentJob;
        }

        CancellationDisposable FCompilerCancellation = new();

        // This must be called in a serial fashion since we introduce .NET assemblies
        async Task<Solution> UpdateCompilationAsync(Solution solution, CompileOptions options, CancellationToken token, IProgress<LoadMessage> progress, bool incremental)
        {
            try
            {
                // The first compile needs a target compilation to build on, so one is created from
                // the latest pre-compilation before anything else.
                if (FLatestTargetCompilation == null)
                {
                    FLatestTargetCompilation = await VL.Lang.Platforms.Roslyn.TargetCompilation.CreateAsync(TargetPlatform, LatestCompilation, TargetCompilationOptions, token);
                }

                solution = await PrepareSolutionWithFreshSymbolsAsync(solution, options, token, progress, incremental);
                var compilation = solution.Compilation;

                // Monitor changes to symbol source files
                if (!ReferenceEquals(compilation, FLatestCompilation))
                {
                    FLatestCompilation = compilation;
                    MonitorSymbolSources(compilation);
                }

                // Cancellation is checked between the stages, so a cancelled compile stops before
                // it publishes or raises CompilationUpdated.
                token.ThrowIfCancellationRequested();

                await UpdateSolutionAndRaiseEventIfChangedAsync(solution, SolutionUpdateKind.Default & ~SolutionUpdateKind.Recording, token, progress);

                token.ThrowIfCancellationRequested();
                await OnCompilationUpdatedAsync(token, progress, FLatestCompilation, incremental);

                // Swap the assemblies with the new ones
                await UpdateRuntimesAsync(compilation, token, progress, incremental);
                // The slot is cleared before the pending request is checked, so the recursive call
                // starts a fresh job instead of joining this one. The follow-up is incremental
                // with the same options, and its result becomes this job's result.
                FCurrentCompilationTask = default;
                if (FNextCompilationTask != null)
                {
                    var latest = CurrentSolution;
                    FNextCompilationTask = null;
                    return await UpdateCompilationAsync(latest, options, progress);
                }
            }
            catch(Exception e)
            {
                // A failed compile still serves a pending request. The error is reported only when
                // no follow-up runs, so an exception superseded by a newer compile is dropped.
                FCurrentCompilationTask = default;
                if(FNextCompilationTask != null)
                {
                    var latest = CurrentSolution;
                    FNextCompilationTask = null;
                    return await UpdateCompilationAsync(latest, options, progress);
                }
                ReportException(ExceptionDispatchInfo.Capture(e));
            }

            // After a failure without a follow-up, this is the prepared solution if preparation
            // finished, and the requested one otherwise.
            return solution;
        }

        async Task UpdateSolutionAndRaiseEventIfChangedAsync(Solution solution, SolutionUpdateKind kind, CancellationToken token, IProgress<LoadMessage> progress, Canvas canvas = null)
        {
            // Update current solution and raise event if it was changed
            if (Interlocked.Exchange(ref FCurrentSolution, solution) != solution)
            {
                // Roots are pruned first. Then, unless the kind has Data, each undo history
                // updates its current entry when Recording is missing, or adds a step when
                // Recording is present.
                UpdateRootDocuments(solution);

                // Update the histories (undo redo)
                if (!kind.HasFlag(SolutionUpdateKind.Data))
                    ChangeHistories(solution, updateOnly: !kind.HasFlag(SolutionUpdateKind.Recording), canvas);

                // Update the value tracker
                ValueTracker = ValueTracker.With(solution.Green);
                await UpdateInputValuesAsync(ValueTracker, token);

                await OnSolutionUpdatedAsync(token, progress, solution, kind, ValueTracker);
            }
        }

        async Task<Solution> PrepareSolutionWithFreshSymbolsAsync(Solution solution, CompileOptions options, CancellationToken token, IProgress<LoadMessage> progress, bool incremental)
        {
            // Compiles off the UI thread, either incrementally from LatestCompilation or from
            // scratch. If the published solution's green tree differs from the one compiled, the
            // edits came in meanwhile. The compiler's changes are then merged onto them three-way,
            // the merge is published, and compiling repeats on it until a pass sees no newer edit.
            var newCompilation = await Task.Run(() => incremental 
                ? LatestCompilation.WithSolution(solution, options, token, progress)
                : PreCompilation.Create(TargetPlatform, solution, options, progress), token);
            token.ThrowIfCancellationRequested();

            // Most of the time we don't need to do anything else
            if (ReferenceEquals(solution.Green, FCurrentSolution.Green))
                return solution.WithGreen(newCompilation.Solution).WithCompilation(newCompilation);

            // Merge in changes and see if the latest compilation is still compatible with the solution we want to use
            var mergedSolution = solution.WithGreen(ApplyDiff(@base: solution.Green, local: FCurrentSolution.Green, remote: newCompilation.Solution));
            // Publishing the merge makes its green tree current, so the recursive call stops at
            // the reference check unless yet another edit arrives.
            await UpdateSolutionAndRaiseEventIfChangedAsync(mergedSolution, SolutionUpdateKind.Default & ~SolutionUpdateKind.Recording, token, progress);
            return await PrepareSolutionWithFreshSymbolsAsync(mergedSolution, options, token, progress, incremental);
        }

        /// <summary>
        /// Something like a three way merge - applies the remote changes to the common version on top of local.
        /// </summary>
        internal VL.Model.Internal.Solution ApplyDiff(VL.Model.Internal.Solution @base, VL.Model.Internal.Solution local, VL.Model.Internal.Solution remote)
        {
            var remoteDiff = @base.Diff(remote);
            // The remote changes are the compiler's: they keep each document's saved flag, as in the compilation (a document saved meanwhile stays saved).
            return local.Apply(remoteDiff, false).UpdateChildren(e => e is Internal.Document d && local.Children.FirstOrDefault(c => c.Identity == d.Identity) is Internal.Document l ? d.WithIsSaved(l.IsSaved) : e);
        }

        void UpdateRootDocuments(Solution solution)
        {
            // Drops roots whose documents are no longer in the published solution.
            var ids = solution.Documents.Select(x => x.Identity).ToHashSet();
            FRootDocuments = FRootDocuments.RemoveAll(id => !ids.Contains(id));
        }

        public override Solution CurrentSolution => FCurrentSolution;
        Solution FCurrentSolution;

        public override PreCompilation LatestCompilation => FLatestCompilation;

        PreCompilation FLatestCompilation;

        public override ITargetCompilation LatestTargetCompilation => FLatestTargetCompilation;

        ITargetCompilation FLatestTargetCompilation;

        (Solution, CompileOptions, Task<Solution>, JoinableTask<Solution>) FCurrentCompilationTask;
        /// <summary>
        /// Only whether it is non-null matters: it marks a compile requested while another one ran.
        /// The finishing job clears it and compiles CurrentSolution.
        /// </summary>
        Solution FNextCompilationTask;

        internal ValueTracker ValueTracker { get; private set; }

        async Task<Solution> OnSolutionUpdatingAsync(CancellationToken token, IProgress<LoadMessage> progress, Solution solution, SolutionUpdateKind kind)
        {
            var args = new SolutionUpdateEventArgs(token, progress, solution, kind);
            // Handlers may set args.Solution, and the value left after all handlers finish is what
            // the update continues with.
            await SolutionUpdating.InvokeAsync(this, args);
            return args.Solution;
        }

        async Task OnSolutionUpdatedAsync(CancellationToken token, IProgress<LoadMessage> progress, Solution solution, SolutionUpdateKind kind, ValueTracker valueTracker = null)
        {
            var args = new SolutionUpdateEventArgs(token, progress, solution, kind, valueTracker);
            await SolutionUpdated.InvokeAsync(this, args);
        }

        async Task OnCompilationUpdatedAsync(CancellationToken token, IProgress<LoadMessage> progress, PreCompilation compilation, bool incremental)
        {
            // Carries CurrentSolution, which UpdateCompilationAsync has just published, together
            // with the new pre-compilation.
            var args = new CompilationUpdateEventArgs(token, progress, CurrentSolution, compilation, incremental);
            await CompilationUpdated.InvokeAsync(this, args);
        }
        #endregion

        #region React to source code changes
        void MonitorSymbolSources(PreCompilation compilation)
        {
            var monitoredSymbolSources = compilation.GetActiveSymbolSources();

            // Invalidations from all active symbol sources are merged and collected in half-second
            // windows. Empty windows are dropped, and each non-empty batch runs one invalidation
            // pass.
            FSymbolSubscriptions.Disposable = monitoredSymbolSources.Select(d => d.SymbolInvalidated)
                .Merge()
                .Buffer(TimeSpan.FromSeconds(0.5))
                .Where(definitions => definitions.Count > 0)
                .SelectMany(async definitions =>
                {
                    await InvalidateAffectedNodesAsync(definitions.ToHashSet());
                    return Unit.Default;
                })
                .Subscribe();

            // Source-level invalidations get their own buffered subscription and lead to touched
            // dependencies instead of touched nodes.
            FSymbolSourceSubscriptions.Disposable = monitoredSymbolSources.Select(d => d.SymbolSourceInvalidated)
                .Merge()
                .Buffer(TimeSpan.FromSeconds(0.5))
                .Where(symbolSources => symbolSources.Count > 0)
                .SelectMany(async (symbolSources) =>
                {
                    await InvalidateAffectedDocumentsAsync(symbolSources.ToHashSet());
                    return Unit.Default;
                })
                .Subscribe();
        }

        /// <summary>
        /// Touches whole documents whose own or referenced symbol sources changed. Inside every
        /// document that is not precompiled and has symbols, it also touches the instances of
        /// changed node definitions. The result is published without Recording.
        /// </summary>
        async Task InvalidateAffectedNodesAsync(HashSet<ICategorizableSymbol> changeSet)
        {
            // The sources which are involved in the given changeset
            var involvedSymbolSources = changeSet.Select(s => s.SymbolSource).ToHashSet();

            // The latest compilation at the time of the change notification
            var compilation = CurrentSolution.Compilation;

            // First update any documents which contain an invalidated compiled type
            var oldSolution = CurrentSolution.UpdateChildren((Document doc) =>
            {
                // No need to touch pre-compiled docs
                if (doc.IsPreCompiled)
                    return doc;

                // Only dirty the compiled types of the documents which symbol sources have changed
                var docSymbols = doc.GetDocSymbols();
                // Documents that have no symbols yet are left alone.
                if (docSymbols == null)
                    return doc;

                if (IsAffectedByChange(involvedSymbolSources, docSymbols))
                {
                    doc = doc.Touch();
                }

                // Every remaining document is walked for changed node definitions, whether or not
                // it was touched above.
                return doc.WithGreen(Update(compilation, doc.Green, docSymbols, changeSet));
            });

            await UpdateAsync(oldSolution, SolutionUpdateKind.Default & ~SolutionUpdateKind.Recording);
        }

        async Task InvalidateAffectedDocumentsAsync(HashSet<ISymbolSource> changeSet)
        {
            // Reads and rewrites the solution on the main thread.
            await TaskFactory.SwitchToMainThreadAsync();

            var currentSolution = CurrentSolution.UpdateChildren((Document doc) =>
            {
                if (doc.IsPreCompiled)
                    return doc;

                // Only dirty the documents which symbol sources have changed
                var docSymbols = doc.GetDocSymbols();
                if (docSymbols == null)
                    return doc;

                if (IsAffectedByChange(changeSet, docSymbols))
                {
                    // An affected document gets every dependency touched; other documents stay as
                    // they are.
                    return doc.WithGreen(TouchDependencies(doc.Green));
                }
                return doc;
            });

            await UpdateAsync(currentSolution, SolutionUpdateKind.Default & ~SolutionUpdateKind.Recording);
        }

        bool IsAffectedByChange(HashSet<ISymbolSource> changeSet, ISymbolSource symbolSource)
        {
            // A source is affected when it is in the change set itself, or when any entry of its
            // AllReferences points at a changed source.
            return changeSet.Contains(symbolSource) || symbolSource.AllReferences.Any(r => changeSet.Contains(r.ReferencedSymbolSource));
        }

        /// <summary>
        /// Touch all children whose node definitions were invalidated.
        /// </summary>
        static Internal.Compound Update(PreCompilation compilation, Internal.Compound current, PatchedCompoundSymbol currentSymbol, HashSet<ICategorizableSymbol> changeSet)
        {
            // Recurses into child compounds whose symbol dereferences to a patched compound
            // symbol; children without one are kept. A child is replaced only when the recursion
            // changed it or when it is an instance of a changed node definition, which is touched.
            var children = current.Children;

            foreach (var child in children)
            {
                if (child is Internal.Compound cmp)
                {
                    if (currentSymbol.GetChild(cmp.Identity)?.Dereference(compilation) is Lang.Symbols.PatchedCompoundSymbol crummy)
                    {
                        var updatedChild = Update(compilation, cmp, crummy, changeSet);

                        // Let's mark affected instances as well
                        if (crummy is PatchedNodeSymbol crummyNode && changeSet.Contains(crummyNode.RawNodeDefinition))
                        {
                            updatedChild = updatedChild.Touch();
                        }

                        if (!ReferenceEquals(updatedChild, cmp))
                        {
                            children = children.Replace(child, updatedChild);
                        }
                    }
                }
            }

            return current.WithChildren(children);
        }
        #endregion

        /// <summary>
        /// Keyed by the identity of a canvas's undo context; each entry is one independent undo
        /// stack.
        /// </summary>
        readonly Dictionary<ElementId, ContainerHistory> ContainerHistories = new Dictionary<ElementId, ContainerHistory>();

        public bool IsTracked(uint canvasId)
        {
            return ContainerHistories.ContainsKey((ElementId)canvasId);
        }

        public void EnsureTracked(Canvas canvas)
        {
            var context = canvas.GetUndoContext();
            // A history is created once per context, and it records the context's current state as
            // its first entry.
            ContainerHistories.EnsureValue(context.Identity, i => new ContainerHistory(context));
        }

        public void StopTracking(Canvas canvas)
        {
            var context = canvas.GetUndoContext();
            ContainerHistories.Remove(context.Identity);
        }

        public override void Undo(Canvas canvas)
        {
            // Runs asynchronously, and its errors are reported by RunAndForget.
            RunAndForget(() => UndoAsync(canvas));
        }

        public async Task UndoAsync(Canvas canvas)
        {
            // A temporary compilation is attached before publishing. Recording is cleared, so when
            // histories change, the cursor's entry is updated instead of a new step being added.
            if (CanUndo(canvas))
            {
                var context = canvas.GetUndoContext();
                var solution = GetUndoSolution(CurrentSolution, context);
                solution = await solution.WithTempCompilationAsync();
                await UpdateAsync(solution, SolutionUpdateKind.Default & ~SolutionUpdateKind.Recording, canvas);
            }
        }

        public override void Redo(Canvas canvas)
        {
            RunAndForget(() => RedoAsync(canvas));
        }

        public async Task RedoAsync(Canvas canvas)
        {
            if (CanRedo(canvas))
            {
                var context = canvas.GetUndoContext();
                var solution = GetRedoSolution(CurrentSolution, context);
                solution = await solution.WithTempCompilationAsync();
                await UpdateAsync(solution, SolutionUpdateKind.Default & ~SolutionUpdateKind.Recording, canvas);
            }
        }

        public override bool CanUndo(Canvas canvas)
        {
            // Canvases without a history can neither undo nor redo.
            return ContainerHistories.ValueOrDefault(canvas.GetUndoContext().Identity, null)?.HasPast ?? false;
        }

        public override bool CanRedo(Canvas canvas)
        {
            return ContainerHistories.ValueOrDefault(canvas.GetUndoContext().Identity, null)?.HasFuture ?? false;
        }

        Solution GetUndoSolution(Solution currentSolution, Compound context)
        {
            // Uses the indexer, so the context must be tracked; CanUndo checks this before
            // UndoAsync calls here.
            return ContainerHistories[context.Identity].GetUndoSolution(currentSolution);
        }

        Solution GetRedoSolution(Solution currentSolution, Compound context)
        {
            return ContainerHistories[context.Identity].GetRedoSolution(currentSolution);
        }

        void ChangeHistories(Solution solution, bool updateOnly, Canvas canvas = null)
        {
            // With a canvas, only that canvas's history is touched, and it must be tracked.
            // Without one, every history is checked against the new solution.
            if (canvas != null)
            {
                ChangeHistory(solution, updateOnly, (ElementId)canvas, ContainerHistories[canvas.GetUndoContext().Identity]);
                return;
            }

            foreach (var (id, history) in ContainerHistories)
            {
                ChangeHistory(solution, updateOnly, id, history);
            }
        }

        static void ChangeHistory(Solution solution, bool updateOnly, ElementId id, ContainerHistory history)
        {
            Internal.Compound container = null;
            // The container is looked up first by the stored path from the root, then by document
            // id and element id. If neither finds a compound, the history stays unchanged.
            var path = Internal.DiffExtensions.GetDescendent(solution.Green, history.Path);
            if (!path.IsEmpty)
                container = path.LastOrDefault() as Internal.Compound;

            if (container == null)
                container = solution.GetDocument(history.DocumentId).GetDescendent(id)?.Green as Internal.Compound;

            if (container != null)
            {
                if (updateOnly)
                    history.Update(container);
                else
                    history.AddIfChanged(container);
            }
        }

        // Every container (e.g. canvas of the document, a node's canvas) manages its own history, so that we can undo changes in different levels of the document
        class ContainerHistory
        {
            public readonly DocumentId DocumentId;
            public readonly ImmutableStack<uint> Path;
            private readonly ElementId Id;

            /// <summary>
            /// Cursor into List, pointing at the entry that matches the container's present state.
            /// Entries before it are the past and entries after it are the future.
            /// </summary>
            private System.Collections.Generic.LinkedListNode<VL.Model.Internal.Compound> CurrentContainer;
            private readonly System.Collections.Generic.LinkedList<VL.Model.Internal.Compound> List = new System.Collections.Generic.LinkedList<VL.Model.Internal.Compound>();

            public ContainerHistory(Compound c)
            {
                this.DocumentId = c.Document.Identity;
                Path = c.GetPathToRoot();
                Id = c.Identity;
                // CurrentContainer is null at this point, so the initial state is always recorded
                // and the cursor is non-null from then on.
                AddIfChanged(c.Green);
            }

            public bool HasPast => CurrentContainer?.Previous != null;

            public bool HasFuture => CurrentContainer?.Next != null;

            internal void AddIfChanged(VL.Model.Internal.Compound c)
            {
                // Compared by reference, so an unchanged container that kept its green instance
                // adds nothing. A new state drops any redo entries first. Example: with entries A,
                // B and C and the cursor on B, adding D leaves A, B and D with the cursor on D.
                if (!Object.ReferenceEquals(c, CurrentContainer?.Value))
                {
                    KillFuture();
                    List.AddLast(c);
                    CurrentContainer = List.Last;
                }
            }

            void KillFuture()
            {
                // Removes entries from the tail until the cursor is the last one. The Any check
                // skips the loop on an empty list.
                if (List.Any())
                    while (!Object.ReferenceEquals(List.Last, CurrentContainer))
                        List.RemoveLast();
            }

            internal void Update(VL.Model.Internal.Compound c)
            {
                // Replaces the state under the cursor in place, so the number of steps stays the
                // same.
                CurrentContainer.Value = c;
            }

            internal Solution GetUndoSolution(Solution solution)
            {
                return _UndoRedo(solution, "undo", CurrentContainer.Previous);
            }

            internal Solution GetRedoSolution(Solution solution)
            {
                return _UndoRedo(solution, "redo", CurrentContainer.Next);
            }

            /// <summary>
            /// Moves to the target state, but first copies the present positions of child canvases,
            /// and the present bounds of child nodes that have an inner canvas, into it. Undo and
            /// redo therefore restore content without moving those. A missing target, document or
            /// canvas returns the solution unchanged and leaves the cursor where it is.
            /// </summary>
            Solution _UndoRedo(Solution solution, String action, LinkedListNode<VL.Model.Internal.Compound> target)
            {
                if (target is null)
                    return solution;

                // Reload the document the container belongs to
                var doc = solution.GetDocument(DocumentId);
                if (doc is null)
                    return solution;

                var value = target.Value;

                // Nasty shortcut for a quick search
                var container = doc.GetDescendent(value.Identity) as Compound;

                // Update the subtree beginning at the top with the changes of the targeted state
                var uiContainer = container as Canvas ?? (container as Node)?.InnerCanvas;
                if (uiContainer is null)
                    return solution;

                // Update canvas positions
                foreach (var currentChildGroup in uiContainer.Children.OfType<Canvas>())
                {
                    // Matching is by identity; a child canvas that exists now but not in the
                    // target state is skipped.
                    if (value.Children.FirstOrDefault(c => c.Identity == currentChildGroup.Identity) is VL.Model.Internal.Canvas child)
                    {
                        var canvas = currentChildGroup.Green.WithPosition(child.Position);
                        value = value.ReplaceDescendent(canvas);
                    }
                }

                // Update node bounds
                foreach (var currentChildDef in uiContainer.Children.OfType<Node>().Where(n => n.InnerCanvas != null))
                {
                    if (value.Children.FirstOrDefault(c => c.Identity == currentChildDef.Identity) is VL.Model.Internal.Node child)
                    {
                        var node = currentChildDef.Green.WithBounds(child.Bounds);
                        value = value.ReplaceDescendent(node);
                    }
                }

                // The cursor moves only once the new state is built, so the early returns above
                // leave the history untouched.
                CurrentContainer = target;
                return doc.ReplaceDescendent(value).Solution;
            }
        }

        /// <summary>
        /// Replaces every direct Dependency child with its touched version and keeps the other
        /// children.
        /// </summary>
        internal static Internal.Compound TouchDependencies(Internal.Document current)
        {
            var children = current.Children;
            foreach(var child in children)
            {
                if(child is Internal.Dependency dependency)
                {
                    children = children.Replace(child, dependency.Touch());
                }
            }
            return current.WithChildren(children);
        }
    }
}
