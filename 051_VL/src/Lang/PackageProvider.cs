/*
 * Resolves NuGet packages for a host by combining the libraries the host was compiled against,
 * read from a DependencyContext, with package folders found under the given search paths, and runs
 * NuGet restores for sets of package dependencies. The merged local package table is built lazily
 * and cached. Watchers on each existing search path throttle file changes and then reset that
 * table and the NuGet provider caches before raising CacheInvalidated. RestoreAsync builds an
 * in-memory dependency graph from a hashed root project for the requested set plus one project per
 * local source package, restores it without committing, commits every result and returns the
 * first. Lock-file resolvers are cached per LockFile under a lock.
 */
using System.Collections.Immutable;
using System.Net;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using VL.Core;
using VL.Lang.Symbols;
using VL.Model;
using Microsoft.CodeAnalysis;
using Microsoft.Extensions.DependencyModel;
using Microsoft.VisualStudio.Threading;
using NuGet.Commands;
using NuGet.Common;
using NuGet.Configuration;
using NuGet.Frameworks;
using NuGet.LibraryModel;
using NuGet.Packaging;
using NuGet.Packaging.Core;
using NuGet.ProjectModel;
using NuGet.Protocol;
using NuGet.Protocol.Core.Types;
using NuGet.RuntimeModel;
using NuGet.Versioning;

namespace VL.Lang
{
    /// <summary>
    /// Dispose stops the directory watchers and releases the SourceCacheContext.
    /// </summary>
    class PackageProvider : IDisposable
    {
        public const string CrossPlatformTfm = "net6.0";
        public const string Tfm = "net6.0-windows7.0";
        public const string FallbackTfm = "net472";
        /// <summary>
        /// TargetFramework is the primary framework for every generated spec;
        /// FallbackTargetFramework serves only as the asset-target fallback of the root spec, so
        /// packages that ship only net472 assets can still supply them.
        /// </summary>
        public static readonly NuGetFramework TargetFramework = NuGetFramework.Parse(Tfm);
        public static readonly NuGetFramework FallbackTargetFramework = NuGetFramework.Parse(FallbackTfm);

        /// <summary>
        /// Collects every NuGet message from all restores run through this provider.
        /// </summary>
        readonly NugetLogger logger = new NugetLogger();
        readonly ISettings settings;
        readonly SourceCacheContext context;
        readonly ImmutableArray<PackageSource> sources;
        readonly bool useNugetConfig;

        readonly CompositeDisposable subscriptions = new CompositeDisposable();
        /// <summary>
        /// Repeated calls with the same LockFile key return the same resolver instance.
        /// </summary>
        readonly Dictionary<LockFile, LockFileResolver> resolvers = new Dictionary<LockFile, LockFileResolver>();

        /// <summary>
        /// These three fields are replaced by ResetCacheAsync; a null localPackages means the table
        /// must be rebuilt on next access.
        /// </summary>
        CachingSourceProvider cachingSourceProvider;
        RestoreCommandProvidersCache restoreCommandProvidersCache;
        ImmutableDictionary<string, PackageInfo> localPackages;

        public PackageProvider(
            DependencyContext dependencyContext,
            IEnumerable<string> searchPaths = null,
            bool useNugetConfig = false)
        {
            // The folder of the assembly holding this class; NuGet config is loaded from here, and
            // host-provided packages are given this folder as their location.
            BasePath = new DirectoryInfo(Path.GetDirectoryName(typeof(PackageProvider).Assembly.Location));
            DependencyContext = dependencyContext;
            // Entries are made absolute here, so relative paths resolve against the current
            // directory at construction time; the watchers and package sources below all use these
            // full paths.
            SearchPaths = searchPaths != null ? searchPaths.Select(p => Path.GetFullPath(p)).ToImmutableArray() : ImmutableArray<string>.Empty;
            this.useNugetConfig = useNugetConfig;
            // With NullSettings no config file is read, so the generated specs fall back to the
            // search paths as their only package sources.
            if (useNugetConfig)
            {
                settings = Settings.LoadDefaultSettings(BasePath.FullName);
            }
            else
            {
                settings = NullSettings.Instance;
            }

            foreach (var searchPath in SearchPaths)
            {
                // Missing folders get no watcher, so a search path created later never triggers a
                // reset.
                if (Directory.Exists(searchPath))
                {
                    // Events under obj, bin, .vl and .vs folders are dropped, so output written
                    // into those folders does not trigger resets. The match is on
                    // backslash-separated paths. Throttle turns a burst of changes into one reset
                    // 0.1 s after the last event, and SelectMany awaits that reset.
                    FileSystemUtils
                        .WatchDir(searchPath, "*.*", recursive: true)
                        .Where(e => !e.FullPath.Contains(@"\obj\") && !e.FullPath.Contains(@"\bin\") && !e.FullPath.Contains(@"\.vl") && !e.FullPath.Contains(@"\.vs"))
                        .Throttle(TimeSpan.FromSeconds(0.1))
                        .SelectMany(async (_) =>
                        {
                            await ResetCacheAsync();
                            return _;
                        })
                        .Subscribe()
                        .DisposeBy(subscriptions);
                }
            }

            // IgnoreFailedSources lets a restore go on when one of the sources cannot be read.
            context = new SourceCacheContext
            {
                IgnoreFailedSources = true
            };
            // Each search path becomes a local-folder package source, used when useNugetConfig is
            // false.
            sources = SearchPaths.Select(p => new PackageSource(p)).ToImmutableArray();
            cachingSourceProvider = new CachingSourceProvider(new PackageSourceProvider(settings, sources));

            restoreCommandProvidersCache = new RestoreCommandProvidersCache();
            CompilationLibraries = dependencyContext.CompileLibraries.ToImmutableDictionaryWithEntriesOnlyThatDontConflict(l => l.Name);
            // Every reference path of every compile library is read for its assembly identity, and
            // paths yielding none are skipped. The lookup is keyed by simple assembly name, so one
            // name can list several libraries or paths.
            LibrariesByAssemblyName = dependencyContext.CompileLibraries
                .SelectMany(c => c.ResolveReferencePaths()
                    .Select(p => (identity: AssemblyUtils.GetAssemblyIdentity(p), path: p))
                    .Where(x => x.identity != null)
                    .Select(x => (library: c, x.identity, x.path)))
                .ToLookup(x => x.identity.Name, x => (x.library, x.identity, x.path));
        }

        public DirectoryInfo BasePath { get; }

        public ImmutableArray<string> SearchPaths { get; }

        public DependencyContext DependencyContext { get; }

        public ImmutableDictionary<string, PackageInfo> LocalPackages
        {
            get
            {
                // Rebuilt on first access and after each reset, which sets the field back to null.
                return localPackages ?? InterlockedHelper.Init(ref localPackages, GetLocalPackages());

                ImmutableDictionary<string, PackageInfo> GetLocalPackages()
                {
                    // Ids compare case-insensitively, so folders "Foo" and "foo" compete for one
                    // entry.
                    var localPackages = ImmutableDictionary.CreateBuilder<string, PackageInfo>(StringComparer.OrdinalIgnoreCase);

                    foreach (var library in DependencyContext.CompileLibraries)
                    {
                        // Host packages that carry assemblies are entered first, located at
                        // BasePath.
                        if (library.Type == "package" && library.Assemblies.Any())
                        {
                            var packageInfo = new PackageInfo(this, new PackageIdentity(library.Name, NuGetVersion.Parse(library.Version)), BasePath, library);
                            localPackages[packageInfo.Id] = packageInfo;
                        }
                    }

                    foreach (var searchPath in SearchPaths)
                    {
                        var searchPathInfo = new DirectoryInfo(searchPath);
                        // Only the immediate subfolders of each search path are tried as package
                        // folders.
                        foreach (var dirInfo in searchPathInfo.EnumerateDirectories())
                        {
                            if (PackageInfo.TryCreateFromPath(this, dirInfo, out var packageInfo))
                            {
                                // not loading packages that are already provided by host as to replace them needs a hard-reset of resolve caches
                                if (CompilationLibraries.TryGetValue(packageInfo.Id, out var library) && library.Type == "package")
                                    continue;

                                // not loading reference assemblies of SDK package (if available as to replace them needs a hard-reset of resolve caches
                                if (CompilationLibraries.TryGetValue(packageInfo.Id + ".Reference", out library) && library.Type == "referenceassembly")
                                    continue;

                                // For a duplicate id, a higher version wins. A lower or equal one
                                // replaces the entry only when it is a source package and the
                                // existing one is not. For example, an installed 1.2 is replaced
                                // by a source 1.0, but a source 1.0 is replaced by an installed
                                // 1.2 on version alone. An equal installed version found later
                                // never replaces, so earlier search paths win ties.
                                if (localPackages.TryGetValue(packageInfo.Id, out var existingPackageInfo))
                                {
                                    if (packageInfo.Version > existingPackageInfo.Version || !existingPackageInfo.IsSourcePackage && packageInfo.IsSourcePackage)
                                        localPackages[packageInfo.Id] = packageInfo;
                                }
                                else
                                {
                                    localPackages.Add(packageInfo.Id, packageInfo);
                                }
                            }
                        }
                    }
                    return localPackages.ToImmutable();
                }
            }
        }

        public ImmutableDictionary<string, CompilationLibrary> CompilationLibraries { get; }

        public ILookup<string, (CompilationLibrary library, AssemblyIdentity identity, string path)> LibrariesByAssemblyName { get; }

        async Task ResetCacheAsync()
        {
            localPackages = null;
            cachingSourceProvider = new CachingSourceProvider(new PackageSourceProvider(settings, sources));
            restoreCommandProvidersCache = new RestoreCommandProvidersCache();
            await CacheInvalidated.InvokeAsync(this, EventArgs.Empty);
        }

        public event AsyncEventHandler CacheInvalidated;

        /// <summary>
        /// The local table matches on id only, so a local package is returned whatever version was
        /// asked for.
        /// </summary>
        public bool TryGetPackage(PackageIdentity identity, out PackageInfo package)
        {
            if (LocalPackages.TryGetValue(identity.Id, out package))
                return true;

            // Past the table lookup, this yields the global packages folder path id\version, for
            // example <global>\Foo\1.2.0.
            var localPath = GetLocalPath(identity);
            if (Directory.Exists(localPath) && PackageInfo.TryCreateFromPath(this, new DirectoryInfo(localPath), out package))
            {
                package = ImmutableInterlocked.GetOrAdd(ref localPackages, package.Id, package);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Matches a file to the local package whose folder contains it, and otherwise asks
        /// PackageInfo to build one starting from the file's own folder.
        /// </summary>
        public bool TryGetPackageWithFile(string filePath, out PackageInfo package)
        {
            foreach (var pkg in LocalPackages.Values)
            {
                if (pkg.IsHostProvided)
                    continue; // we don't want VL.Core, VL.Stride, VL.GTK to be the nuget fallback

                // The trailing separator stops "C:\pkgs\Foo" from matching a file in
                // "C:\pkgs\FooBar\x.vl".
                if (filePath.StartsWith($"{pkg.PackagePath.FullName}{Path.DirectorySeparatorChar}", StringComparison.OrdinalIgnoreCase))
                {
                    package = pkg;
                    return true;
                }
            }

            if (PackageInfo.TryCreateFromPathAndAbove(this, new DirectoryInfo(Path.GetDirectoryName(filePath)), out package))
            {
                package = ImmutableInterlocked.GetOrAdd(ref localPackages, package.Id, package);
                return true;
            }

            package = null;
            return false;
        }

        /// <summary>
        /// Picks a version range in priority order. A host package gives a minimum of its compiled
        /// version. A host project gives no range. A local installed package gives a minimum of its
        /// version, and a local non-installed one no range. Anything else gets the given minimum or
        /// All, so an unknown "X" with 2.1.0 becomes [2.1.0, ).
        /// </summary>
        public PackageDependency GetPackageDependency(string id, NuGetVersion version = null)
        {
            if (CompilationLibraries.TryGetValue(id, out var library))
                if (library.Type == "package")
                    return new PackageDependency(id, new VersionRange(new NuGetVersion(library.Version)));
                else if (library.Type == "project")
                    return new PackageDependency(id);

            if (LocalPackages.TryGetValue(id, out var packageInfo))
            {
                if (packageInfo.IsInstalledPackage)
                    return new PackageDependency(id, new VersionRange(packageInfo.Version));
                else
                    return new PackageDependency(id);
            }

            return new PackageDependency(id, version != null ? new VersionRange(version) : VersionRange.All);
        }

        /// <summary>
        /// Host projects and local source packages become ExternalProject references to &lt;package
        /// folder&gt;\&lt;id&gt;.proj. These paths match the FilePath of the specs GetPackageSpec
        /// registers in RestoreAsync.
        /// </summary>
        LibraryDependency GetLibraryDependency(string id, VersionRange version)
        {
            if (
               (CompilationLibraries.TryGetValue(id, out var library) && library.Type == "project")
               ||
               (LocalPackages.TryGetValue(id, out var packageInfo) && packageInfo.IsSourcePackage)
               )
            {
                return new LibraryDependency()
                {
                    LibraryRange = new LibraryRange(GetProjectPath(id), LibraryDependencyTarget.ExternalProject)
                };
            }

            // Only the minimum of the incoming range is passed on, so an unknown id with [1.0,
            // 2.0) becomes [1.0, ) and the upper bound is dropped.
            var packageDependency = GetPackageDependency(id, version.MinVersion);
            return new LibraryDependency()
            {
                LibraryRange = new LibraryRange(id, packageDependency.VersionRange, LibraryDependencyTarget.Package)
            };
        }

        public async Task<RestoreResult> RestoreAsync(HashSet<PackageDependency> packageSet)
        {
            // The OR adds TLS 1.2 to the protocols already enabled, without removing any.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
            var DependencyGraphSpec = new DependencyGraphSpec();
            // The same dependency set enumerated in the same order hashes to the same root name
            // and output folder, which lets AllowNoOp skip a restore that has nothing new.
            var uniqueName = GetUniqueNameForPackageSet(packageSet);
            var packageSpec = GetPackageSpecFromPackageSet(packageSet, uniqueName);

            DependencyGraphSpec.AddProject(packageSpec);
            DependencyGraphSpec.AddRestore(packageSpec.RestoreMetadata.ProjectUniqueName);
            // Every local source package is registered as a project so the ExternalProject
            // references made by GetLibraryDependency resolve inside this graph.
            foreach (var item in LocalPackages.Values)
            {
                if (item.IsSourcePackage)
                {
                    var spec = GetPackageSpec(item);
                    DependencyGraphSpec.AddProject(spec);
                }
            }

            var dependencyGraphSpecRequestProvider = new DependencyGraphSpecRequestProvider(restoreCommandProvidersCache, DependencyGraphSpec);

            var restoreArgs = new RestoreArgs
            {
                AllowNoOp = true, // this is important. Prevents writing of lock file for root project if nothing changed.
                CacheContext = context,
                CachingSourceProvider = cachingSourceProvider,
                Log = logger,
            };

            var restoreRequests = await dependencyGraphSpecRequestProvider.CreateRequests(restoreArgs);

            // All requests are restored first, and each result is committed afterwards, so lock
            // files are written for source-package projects as well as for the root.
            var results = await RestoreRunner.RunWithoutCommit(restoreRequests, restoreArgs);

            foreach (var restoreResult in results)
            {
                await restoreResult.Result.CommitAsync(logger, CancellationToken.None);
            }

            // first one is our root project with the result
            return results.First().Result;
        }

        /// <summary>
        /// The lock makes lookup and insertion one step, so concurrent callers get a single
        /// resolver per lock file.
        /// </summary>
        public LockFileResolver GetResolver(LockFile lockFile)
        {
            lock (resolvers)
            {
                if (!resolvers.TryGetValue(lockFile, out var resolver))
                {
                    resolvers.Add(lockFile, resolver = new LockFileResolver(this, lockFile));
                }
                return resolver;
            }
        }

        /// <summary>
        /// Returns null for a null id, or for an unknown id without a version; a local package
        /// yields its own folder.
        /// </summary>
        string GetLocalPath(PackageIdentity identity)
        {
            if (identity.Id == null)
                return null;

            if (LocalPackages.TryGetValue(identity.Id, out var package))
                return package.PackagePath.FullName;

            if (identity.Version == null)
                return null;

            return Path.Combine(
                SettingsUtility.GetGlobalPackagesFolder(settings),
                identity.Id, identity.Version.ToString());
        }

        /// <summary>
        /// Each project's restore output goes to a per-name folder under a fixed subfolder of the
        /// temp directory.
        /// </summary>
        static string GetOutputPath(string name) => Path.Combine(Path.GetTempPath(), "FENROLIO.NugetResolver", name);

        const string rootProjectName = "__ROOT__";

        /// <summary>
        /// Returns null when the id is not in the local table.
        /// </summary>
        string GetProjectPath(string project)
        {
            if (LocalPackages.TryGetValue(project, out var p))
                return Path.Combine(p.PackagePath.FullName, $"{p.Id}.proj");
            return null;
        }

        /// <summary>
        /// Builds one target framework per dependency group of the package, mapping "any" groups to
        /// the primary framework and dropping dependencies the host already provides. Local source
        /// packages among a group's dependencies also become project references of that framework.
        /// </summary>
        PackageSpec GetPackageSpec(PackageInfo packageInfo)
        {
            var projectName = packageInfo.Id;
            var projectPath = GetProjectPath(packageInfo.Id);
            // Build the targetFramework
            var targetFrameworks = packageInfo.DependencyGroups.Select(group =>
            {
                return new TargetFrameworkInformation
                {
                    FrameworkName = group.TargetFramework.IsAny ? TargetFramework : group.TargetFramework,
                    TargetAlias = group.TargetFramework.IsAny ? Tfm: group.TargetFramework.GetShortFolderName(),
                    Dependencies = group.Packages.Where(p => !IsProvidedByHost(p.Id)).Select(p => GetLibraryDependency(p.Id, p.VersionRange)).ToList()
                };
            }).ToList();

            if (targetFrameworks.Count == 0) // dependencyGraph ensures there is at least one target framework
            {
                targetFrameworks.Add(new TargetFrameworkInformation
                {
                    FrameworkName = TargetFramework,
                    TargetAlias = Tfm,
                    Dependencies = Array.Empty<LibraryDependency>()
                });
            }

            var spec = new PackageSpec(targetFrameworks)
            {
                Name = projectName,
                FilePath = projectPath,
                Version = packageInfo.Version,
            };
            spec.RestoreMetadata = new ProjectRestoreMetadata
            {
                ProjectPath = spec.FilePath,
                ProjectName = spec.Name,
                ProjectStyle = ProjectStyle.PackageReference,
                ProjectUniqueName = spec.FilePath,
                OutputPath = GetOutputPath(projectName),
                OriginalTargetFrameworks = targetFrameworks.Select(t => t.ToString()).ToList(),
                TargetFrameworks = packageInfo.DependencyGroups.Select(group =>
                {
                    // Rebuilt from the dependency groups, so its framework mapping matches the
                    // targetFrameworks list above.
                    return new ProjectRestoreMetadataFrameworkInfo(group.TargetFramework.IsAny ? TargetFramework : group.TargetFramework)
                    {
                        ProjectReferences = group.Packages.Where(p => IsSourcePackage(p.Id)).Select(p =>
                        {
                            var projPath = GetProjectPath(p.Id);
                            return new ProjectRestoreReference
                            {
                                ProjectPath = projPath,
                                ProjectUniqueName = projPath
                            };
                        }).ToList()
                    };
                }).ToList(),
                ConfigFilePaths = settings.GetConfigFilePaths(),
                PackagesPath = SettingsUtility.GetGlobalPackagesFolder(settings),
                Sources = useNugetConfig ? SettingsUtility.GetEnabledSources(settings).ToList() : sources.ToList(),
                FallbackFolders = SettingsUtility.GetFallbackPackageFolders(settings).ToList(),
                Files = packageInfo.Files
            };
            return spec;
        }

        /// <summary>
        /// Concatenates each dependency's ToString, hashes the text with SHA-256 and appends the
        /// Base64 digest to "__ROOT__". For a one-package set such as Foo &gt;= 1.0, the result is
        /// "__ROOT__" followed by 44 Base64 characters.
        /// </summary>
        private static string GetUniqueNameForPackageSet(HashSet<PackageDependency> packages)
        {
            string result;
            using (SHA256 sHA = SHA256.Create())
            {
                var builder = new StringBuilder();
                foreach (var packageDependency in packages)
                {
                    builder.Append(packageDependency.ToString());
                }

                using var stream = new MemoryStream(Encoding.Default.GetBytes(builder.ToString()));
                var hash = CryptoHashUtility.ComputeHashAsBase64(sHA, stream);

                result = rootProjectName + hash;
            }

            return result;
        }

        /// <summary>
        /// The root spec has a single framework with net472 as its asset-target fallback and a
        /// win-x64 runtime graph, so runtime-specific assets are chosen for that runtime.
        /// Host-provided ids are left out of its dependencies, while local source packages also get
        /// project references.
        /// </summary>
        PackageSpec GetPackageSpecFromPackageSet(HashSet<PackageDependency> packages, string uniqueName)
        {
            var packageSpec = new PackageSpec()
            {
                Name = uniqueName,
                FilePath = uniqueName,
                TargetFrameworks =
                    {
                        new TargetFrameworkInformation
                        {
                            FrameworkName = new AssetTargetFallbackFramework(TargetFramework, new[] { FallbackTargetFramework }),
                            Dependencies = packages.Where(p => !IsProvidedByHost(p.Id)).Select(p => GetLibraryDependency(p.Id, p.VersionRange)).ToList(),
                            // A warning is disabled via project file, Transitive dependencies should have PackageReference with a version. Add Version to the PackageReference.
                            Warn = true,
                        },
                    },
                RuntimeGraph = new RuntimeGraph(new[] { new RuntimeDescription("win-x64") }),
            };

            packageSpec.RestoreMetadata = new ProjectRestoreMetadata
            {
                ProjectPath = packageSpec.FilePath,
                ProjectName = packageSpec.Name,
                ProjectStyle = ProjectStyle.PackageReference,
                ProjectUniqueName = packageSpec.FilePath,
                OutputPath = GetOutputPath(uniqueName),
                OriginalTargetFrameworks = new[] { Tfm },
                ConfigFilePaths = settings.GetConfigFilePaths(),
                PackagesPath = SettingsUtility.GetGlobalPackagesFolder(settings),
                Sources = useNugetConfig ? SettingsUtility.GetEnabledSources(settings).ToList() : sources.ToList(),
                FallbackFolders = SettingsUtility.GetFallbackPackageFolders(settings).ToList(),
                TargetFrameworks =
                    {
                        new ProjectRestoreMetadataFrameworkInfo(new AssetTargetFallbackFramework(TargetFramework, new[] { FallbackTargetFramework }))
                        {
                            // Only local source packages in the set get project references; their
                            // paths come from GetProjectPath.
                            ProjectReferences = packages.Where(p => IsSourcePackage(p.Id)).Select(p =>
                            {
                                var projPath = GetProjectPath(p.Id);
                                return new ProjectRestoreReference
                                {
                                    ProjectPath = projPath,
                                    ProjectUniqueName = projPath
                                };
                            }).ToList()
                        }
                    },
            };
            return packageSpec;
        }

        /// <summary>
        /// True when any host compile library has a reference assembly with this simple name.
        /// </summary>
        public bool IsAssemblyProvidedByHost(string assemblyName)
            => LibrariesByAssemblyName.Contains(assemblyName);

        /// <summary>
        /// Matches by library name for any library type, so host projects count as well as
        /// packages.
        /// </summary>
        public bool IsProvidedByHost(string packageName)
            => CompilationLibraries.TryGetValue(packageName, out _);

        public bool IsSourcePackage(string packageName)
            => LocalPackages.TryGetValue(packageName, out var pkg) && pkg.IsSourcePackage;

        /// <summary>
        /// An unknown name gives an empty lookup group and so false.
        /// </summary>
        public bool IsReferenceAssembly(string assemblyName)
        {
            return LibrariesByAssemblyName[assemblyName].Any(x => x.library.Type == "referenceassembly");
        }

        /// <summary>
        /// Forwards every message both to Trace and to the Logs list, and maps the summary calls to
        /// Information and Error.
        /// </summary>
        sealed class NugetLogger : ILogger
        {
            private object logLock = new object();
            public List<(LogLevel level, string data)> Logs { get; } = new List<(LogLevel, string)>();
            public void LogDebug(string data) => Log(LogLevel.Debug, data);
            public void LogVerbose(string data) => Log(LogLevel.Verbose, data);
            public void LogInformation(string data) => Log(LogLevel.Information, data);
            public void LogMinimal(string data) => Log(LogLevel.Minimal, data);
            public void LogWarning(string data) => Log(LogLevel.Warning, data);
            public void LogError(string data) => Log(LogLevel.Error, data);
            public void LogInformationSummary(string data) => Log(LogLevel.Information, data);
            public void LogErrorSummary(string data) => Log(LogLevel.Error, data);
            public void Log(LogLevel level, string data)
            {
                // The lock keeps Logs consistent when messages arrive from several threads at
                // once.
                lock (logLock)
                {
                    System.Diagnostics.Trace.WriteLine($"[{level}] {data}");
                    Logs.Add((level, data));
                }
            }
            public Task LogAsync(LogLevel level, string data)
            {
                Log(level, data);
                return System.Threading.Tasks.Task.CompletedTask;
            }
            public void Log(ILogMessage message) => Log(message.Level, message.Message);
            public Task LogAsync(ILogMessage message)
            {
                Log(message);
                return Task.CompletedTask;
            }
        }

        /// <summary>
        /// With the subscriptions gone no further resets or CacheInvalidated events happen.
        /// </summary>
        public void Dispose()
        {
            subscriptions.Dispose();
            context.Dispose();
        }
    }
}
