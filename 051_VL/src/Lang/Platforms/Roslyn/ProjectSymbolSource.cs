/*
 * Compiles a C# project file in the background with Roslyn and exposes the compiled assembly as a
 * symbol source. Most members forward to the resulting AssemblySymbolSource, or to a dummy source
 * when compilation failed. Get caches one instance per project path under a lock. Each instance
 * starts its compile task, a throttled directory watcher and assembly and native-library resolvers
 * when it is constructed. A file change in the project directory removes the instance from the
 * cache, so the next Get builds a fresh instance and recompiles. Members that read the compile
 * result block until the task completes.
 */
using System.Collections.Concurrent;
using System.Collections.Immutable;
using System.Text.RegularExpressions;
using Buildalyzer;
using Buildalyzer.Workspaces;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.Emit;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Runtime.Loader;

namespace VL.Lang.Platforms.Roslyn;

using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Build.Locator;
using Microsoft.Extensions.DependencyModel;
using Microsoft.Extensions.Logging;
using VL.Core;
using VL.Core.Import;
using VL.Core.Logging;
using VL.Lang.PublicAPI;
using VL.Lang.Symbols;
using VL.Lang.Packages;
using VL.Model;

class ProjectSymbolSource : ISymbolSource
{
    global::System.Collections.Immutable.ImmutableArray<global::VL.Lang.Symbols.SymbolSourceReference> global::VL.Lang.Symbols.ISymbolSource.AllReferences => global::VL.Lang.Symbols.ISymbolSourceDefaults.AllReferences(this);

    global::VL.Lang.Symbols.ISymbolSource? global::VL.Lang.Symbols.ISymbolSource.Parent => global::VL.Lang.Symbols.ISymbolSourceDefaults.Parent(this);

    string global::VL.Lang.Symbols.ISymbolSource.Identifier => global::VL.Lang.Symbols.ISymbolSourceDefaults.Identifier(this);

    public static ProjectSymbolSource Get(SymbolSourceProvider symbolSourceProvider, string projectFile)
    {
        // The same lock is taken by the watcher callback in the constructor, so a lookup cannot
        // interleave with an eviction.
        lock (_cachedProjects)
        {
            if (!_cachedProjects.TryGetValue(projectFile, out var projectSymbolSource))
            {
                if (File.Exists(projectFile))
                {
                    var newProject = new ProjectSymbolSource(symbolSourceProvider, projectFile);
                    // Rx operators are lazy, so this subscription is what makes the
                    // throttle-and-evict pipeline run at all. It is stored with the project so
                    // that eviction can dispose it.
                    var sub = newProject.SymbolSourceInvalidated.Subscribe();
                    projectSymbolSource = (newProject, sub);
                    _cachedProjects.Add(projectFile, projectSymbolSource);
                }
                else
                {
                    // A missing file is cached as a default tuple, so later calls for the same
                    // path return null without checking the disk again.
                    _cachedProjects.Add(projectFile, default);
                }
            }
            return projectSymbolSource.project;
        }
    }

    /// <summary>
    /// This counter is appended to every compiled assembly name so that each recompilation gets a
    /// distinct identity. For example, successive compiles produce "MyLib#1" and then "MyLib#2".
    /// </summary>
    static int _submission;
    /// <summary>
    /// Matches paths with a backslash-delimited obj, bin or .vs segment, such as
    /// "C:\p\bin\Debug\a.dll" or "C:\p\obj". Build output therefore never invalidates the project.
    /// Only backslash separators are recognised.
    /// </summary>
    static readonly Regex _toBeIgnored = new Regex(@"\\(obj|bin|\.vs)($|\\)", RegexOptions.Compiled);
    static readonly Dictionary<string, (ProjectSymbolSource project, IDisposable subscription)> _cachedProjects = new();

    private readonly SymbolSourceProvider _symbolSourceProvider;
    private readonly Task<(AssemblySymbolSource, ImmutableArray<Message> messages)> _compileTask;

    /// <summary>
    /// This stays null until CompileCoreAsync emits successfully, which is why both resolver
    /// callbacks use null-conditional access.
    /// </summary>
    VL.Lang.Packages.DependencyResolver _dependencyResolver;

    private ProjectSymbolSource(SymbolSourceProvider symbolSourceProvider, string projectFile)
    {
        _symbolSourceProvider = symbolSourceProvider;
        FileNameWithExtension = Path.GetFileName(projectFile);
        FilePath = projectFile;
        var watcher = FileSystemUtils.WatchDir(Path.GetDirectoryName(projectFile), "*.*")
            .Where(e => !_toBeIgnored.IsMatch(e.FullPath));
        // With a 0.1 s throttle, a burst of file writes produces a single event once 100 ms pass
        // without further changes.
        SymbolSourceInvalidated = watcher
            .Throttle(TimeSpan.FromSeconds(0.1))
            .Do(a =>
            {
                lock (_cachedProjects)
                {
                    // The identity check stops an older, already-replaced instance from evicting a
                    // newer instance cached under the same path.
                    if (_cachedProjects.TryGetValue(projectFile, out var e) && e.Item1 == this)
                    {
                        e.Item2.Dispose();
                        _cachedProjects.Remove(projectFile);
                    }
                }
            })
            .Select(a => this);

        _compileTask = Task.Run(CompileAsync);

        // The hooks resolve managed assemblies and native libraries through this project's
        // deps.json. Returning null or IntPtr.Zero signals that the project could not resolve the
        // name.
        AssemblyUtils.InstallResolver(AssemblyLoadContext.Default, 
            (ctx, name) => 
            {
                var p = _dependencyResolver?.ResolveRuntimeAssemblyToPath(name, false);
                if (p != null)
                    return ctx.LoadFromAssemblyPath(p);
                return null;
            },
            (assembly, name) =>
            {
                var p = _dependencyResolver?.ResolveUnmanagedDllToPath(name);
                if (p != null)
                    return NativeLibrary.Load(p);
                return IntPtr.Zero;
            });
    }

    public string FileNameWithExtension { get; }
    public string FilePath { get; }
    public string Description => FilePath;

    /// <summary>
    /// Finds the package whose files include this project file. The result is null when there is no
    /// lock-file resolver or no package contains the file.
    /// </summary>
    public PackageInfo Package
    {
        get
        {
            var packageProvider = _symbolSourceProvider.LockFileResolver?.PackageProvider;
            if (packageProvider != null && packageProvider.TryGetPackageWithFile(FilePath, out var package))
                return package;
            return null;
        }
    }
    /// <summary>
    /// These members block on the compile task through GetSymbolSource.
    /// </summary>
    public bool IsForeign => GetSymbolSource().IsForeign;
    public Assembly InitializerAssembly => GetSymbolSource().InitializerAssembly;
    public IObservable<ISymbolSource> SymbolSourceInvalidated { get; }
    public Task<(AssemblySymbolSource, ImmutableArray<Message> messages)> CompileTask => _compileTask;
    public ILookup<string, ICategorizableSymbol> DefinedSymbols => GetSymbolSource().DefinedSymbols;
    public SymbolSourceKind Kind => SymbolSourceKind.HighLevel;
    public ImmutableArray<SymbolSourceReference> References => GetSymbolSource().References;
    public ImmutableArray<Message> Messages

    {
        // Blocks until compilation finishes. It is empty on success and holds the errors on
        // failure.
        get => _compileTask.Result.messages;
    }
    public ISymbolSourceProvider SymbolSourceProvider => _symbolSourceProvider;

    public IObservable<ICategorizableSymbol> SymbolInvalidated { get; } = Observable.Empty<ICategorizableSymbol>();
    public void Export(ExportContext exportContext) => GetSymbolSource().Export(exportContext);
    public ISymbolSource SymbolSourceForPath(string path) => GetSymbolSource().SymbolSourceForPath(path);

    internal AssemblySymbolSource GetAssemblySymbolSource()
    {
        return _compileTask.Result.Item1;
    }

    private ISymbolSource GetSymbolSource()
    {
        ISymbolSource symbolSource = GetAssemblySymbolSource();
        // A null assembly source means compilation failed, so the dummy stands in.
        return symbolSource ?? Dummy.SymbolSource;
    }

    /// <summary>
    /// Loads the project again through a fresh analyzer and computes a compilation without emitting
    /// it. The result is null if the workspace contains no project.
    /// </summary>
    public async Task<AssemblyIdentity> GetAssemblyIdentityAsync()
    {
        // The returned handle is disposed when the method exits.
        using var _ = ProjectUtils.ResetMsBuildEnvironmentVariables();
        var manager = new AnalyzerManager();
        var analyzer = manager.GetProject(FilePath);
        var workspace = analyzer.GetWorkspace();
        var project = workspace.CurrentSolution.Projects.FirstOrDefault();
        if (project == null)
            return null;
        var compilation = await project.GetCompilationAsync();
        return compilation?.Assembly?.Identity;
    }

    /// <summary>
    /// Every exception is turned into messages, so the compile task itself never faults.
    /// InvalidOperationException contributes only its message, while unexpected exceptions
    /// contribute their full ToString.
    /// </summary>
    async Task<(AssemblySymbolSource, ImmutableArray<Message> messages)> CompileAsync()
    {
        try
        {
            var result = await CompileCoreAsync();
            return (result, ImmutableArray<Message>.Empty);
        }
        catch (InvalidOperationException e)
        {
            return (null, ImmutableArray.Create(new Message(MessageSeverity.Error, e.Message)));
        }
        catch (CompileException e)
        {
            return (null, e.Messages);
        }
        catch (Exception e)
        {
            return (null, ImmutableArray.Create(new Message(MessageSeverity.Error, e.ToString())));
        }
    }

    async Task<AssemblySymbolSource> CompileCoreAsync()
    {
        if (FilePath.Contains(','))
            throw new CompileException($"The path '{FilePath}' must not contain commas. Subsequent compile steps would crash.");

        var project = ProjectUtils.GetProject(FilePath, AppHost.Global.LoggerFactory);
        if (project == null)
            throw new CompileException("Failed to load project.");

        // Gives the compilation the unique name from the shared counter, as described for
        // _submission.
        project = project.WithAssemblyName($"{project.AssemblyName}#{Interlocked.Increment(ref _submission)}");

        var compilation = await project.GetCompilationAsync();
        if (compilation?.AssemblyName is null)
            throw new CompileException("Failed to retrieve project compilation.");

        // Unsafe code is always permitted, whatever the project itself specifies.
        if (compilation.Options is CSharpCompilationOptions compilationOptions)
            compilation = compilation.WithOptions(compilationOptions.WithAllowUnsafe(true));

        using var peStream = new MemoryStream();
        using var pdbStream = new MemoryStream();
        var result = compilation.Emit(peStream: peStream, pdbStream: pdbStream);
        // Only diagnostics of error severity become messages. Warnings are dropped.
        if (!result.Success)
        {
            // Bail
            throw new CompileException(result.Diagnostics
                .Where(d => d.Severity >= DiagnosticSeverity.Error)
                .Select(d => new Message(MessageSeverity.Error, d.ToString()))
                .ToImmutableArray());
        }

        // The resolver is created only after a successful emit, so the load hooks have nothing to
        // consult for a project that failed to compile.
        _dependencyResolver = CreateDependencyResolver(project);

        var assemblyIdentity = compilation.Assembly.Identity;
        var rawAssembly = RawAssembly.New(compilation.AssemblyName, peStream, pdbStream);

        // Emit leaves the stream at its end. Rewinding lets the metadata reference read the image
        // from the start.
        peStream.Position = 0;

        var xmlDocFile = XmlDocUtils.GetXmlDocFile(project.OutputFilePath);
        var xmlDocumentationProvider = xmlDocFile != null ? XmlDocumentationProvider.CreateFromFile(xmlDocFile) : null;
        var metadataReference = MetadataUtils.CreateMetadataReference(assemblyIdentity, peStream, xmlDocumentationProvider, FilePath);
        // Called to register the reference with the provider. The returned symbol is discarded.
        _symbolSourceProvider.GetAssemblySymbol(metadataReference);

        return new AssemblySymbolSource(_symbolSourceProvider, assemblyIdentity, metadataReference, rawAssembly, FilePath);
    }

    /// <summary>
    /// Returns null when the project has no output path or when no deps file exists beside it. For
    /// example, bin\Debug\Lib.dll is paired with bin\Debug\Lib.deps.json.
    /// </summary>
    private DependencyResolver CreateDependencyResolver(Project project)
    {
        var buildFile = project.OutputFilePath;
        if (buildFile is null)
            return null;
        var depsFilePath = Path.ChangeExtension(buildFile, ".deps.json");
        if (!File.Exists(depsFilePath))
            return null;
        var dependencyContext = DependencyContextUtils.Create(depsFilePath);
        return new DependencyResolver(new DepsJsonPackageRepository(_symbolSourceProvider.LockFileResolver.PackageProvider, dependencyContext, buildFile), dependencyContext, buildFile);
    }
}
