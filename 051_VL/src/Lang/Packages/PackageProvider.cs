using Microsoft.Extensions.Logging;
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
using NuGet.Versioning;
using Stride.Core;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Net;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using VL.Core;
using VL.Model;

using DependencyContext = Microsoft.Extensions.DependencyModel.DependencyContext;
using ILogger = Microsoft.Extensions.Logging.ILogger;

namespace VL.Lang.Packages
{
    public sealed class PackageProvider : IDisposable
    {
        public const string CrossPlatformTfm = "net8.0";
        public const string Tfm = "net8.0-windows7.0";
        // This is what you get when using this as your TargetFramework (Framework Alias)
        // It helps us identity your Framework Version
        public const string TfmAlias = "net8.0-windows";
        public const string FallbackTfm = "net472";
        public static readonly NuGetFramework TargetFramework = NuGetFramework.Parse(Tfm);
        public static readonly NuGetFramework FallbackTargetFramework = NuGetFramework.Parse(FallbackTfm);

        static readonly string[] notSupportedPackages_Arm64 = { "VL.Stride" };

        private readonly NuGet.Common.ILogger nugetLogger;
        private readonly ISettings settings;
        private readonly SourceCacheContext context;
        private readonly ImmutableArray<PackageSource> sources;
        private readonly bool useNugetConfig;
        private readonly string globalPackagesFolder;
        private readonly CompositeDisposable subscriptions = new CompositeDisposable();
        private readonly ConcurrentDictionary<HashSet<PackageIdentity>, RestoreResult> restoreCache = new(HashSet<PackageIdentity>.CreateSetComparer());
        private readonly Microsoft.Extensions.DependencyModel.Resolution.ICompilationAssemblyResolver[] compilationAssemblyResolvers;
        private readonly ImmutableDictionary<string, NuGetVersion> fixedConstraints;
        private CachingSourceProvider cachingSourceProvider;
        private RestoreCommandProvidersCache restoreCommandProvidersCache;
        private ImmutableDictionary<string, PackageInfo> localPackages;
        // Caches package info per PackageId and version from the global packages folder used in restore.
        private ConcurrentDictionary<(string id, string version), PackageInfo> packageCache = new();

        const string rootProjectName = "__ROOT__";

        public PackageProvider(
            IEnumerable<string>? searchPaths = null,
            Assembly? entryAssembly = null,
            bool useNugetConfig = false,
            bool watchRepos = true,
            ILogger? logger = null)
        {
            Logger = logger ?? Microsoft.Extensions.Logging.Abstractions.NullLogger.Instance;
            this.nugetLogger = logger == null ? NuGet.Common.NullLogger.Instance : new NugetLogger(logger);

            var entry = entryAssembly ?? Assembly.GetEntryAssembly() ?? throw new InvalidOperationException();
            BasePath = Path.GetDirectoryName(entry.Location);
            SearchPaths = (searchPaths ?? Enumerable.Empty<string>()).Where(p => !p.IsNullOrWhitespace()).ToImmutableArray();

            this.useNugetConfig = useNugetConfig;
            if (useNugetConfig)
            {
                settings = Settings.LoadDefaultSettings(BasePath);
            }
            else
            {
                settings = NullSettings.Instance;
            }
            globalPackagesFolder = SettingsUtility.GetGlobalPackagesFolder(settings);

            context = new SourceCacheContext
            {
                IgnoreFailedSources = true
            };

            sources = SearchPaths.Select(p => new PackageSource(p)).ToImmutableArray();
            cachingSourceProvider = new CachingSourceProvider(new PackageSourceProvider(settings, sources));
            restoreCommandProvidersCache = new RestoreCommandProvidersCache();

            // This one takes our deps.json and generates a compilation library from it
            // A .NET Framework host (the editor under Mono, a test host) carries no deps.json: then it provides no libraries.
            var dependencyContext = DependencyContext.Load(entry) ?? new DependencyContext(
                new Microsoft.Extensions.DependencyModel.TargetInfo(".NETFramework,Version=v4.8", null, null, true),
                Microsoft.Extensions.DependencyModel.CompilationOptions.Default,
                Enumerable.Empty<Microsoft.Extensions.DependencyModel.CompilationLibrary>(),
                Enumerable.Empty<Microsoft.Extensions.DependencyModel.RuntimeLibrary>(),
                Enumerable.Empty<Microsoft.Extensions.DependencyModel.RuntimeFallbacks>());

            compilationAssemblyResolvers = new Microsoft.Extensions.DependencyModel.Resolution.ICompilationAssemblyResolver[]{
                new Microsoft.Extensions.DependencyModel.Resolution.AppBaseCompilationAssemblyResolver(BasePath),
                new Microsoft.Extensions.DependencyModel.Resolution.ReferenceAssemblyPathResolver(),
                new Microsoft.Extensions.DependencyModel.Resolution.PackageCompilationAssemblyResolver(),
            };

            CompilationLibraries = dependencyContext.CompileLibraries.ToImmutableDictionary(l => l.Name);
            RuntimeLibraries = dependencyContext.RuntimeLibraries.ToImmutableDictionary(l => l.Name);
            LibrariesByAssemblyName = dependencyContext
                .CompileLibraries
                .SelectMany(c => ResolveReferencePaths(c).Select(p => (identity: AssemblyUtils.GetAssemblyIdentity(p), path: p)).Where(x => x.identity != null!).Select(x => (c, identity: x.identity!, path: Path.GetFullPath(x.path))))
                .ToLookup(x => x.identity.Name, x => (x.c, x.identity, x.path));

            // Get the fixed constraints we have from the host - e.g. our VL.Runtime project
            var builder = ImmutableDictionary.CreateBuilder<string, NuGetVersion>(StringComparer.OrdinalIgnoreCase);
            // Only host packages that ship runtime assemblies and have a parseable version become
            // fixed; a repository package with the same id but another version is then skipped in
            // GetLocalPackages.
            foreach (var lib in dependencyContext.RuntimeLibraries)
            {
                if (lib.Type == "package" && lib.RuntimeAssemblyGroups.Any(r => r.AssetPaths.Any()) && NuGetVersion.TryParse(lib.Version, out var v))
                {
                    builder[lib.Name] = v;
                }
            }
            fixedConstraints = builder.ToImmutable();

            var repos = ImmutableArray.CreateBuilder<PackageRepository>();
            foreach (var searchPath in SearchPaths)
            {
                repos.Add(PackageRepository.Create(this, searchPath));
            }
            repos.Add(new DepsJsonPackageRepository(this, dependencyContext, entry.Location, false) { IsSystem = true });
            Repositories = repos.ToImmutable();

            if (watchRepos)
            {
                foreach (var repo in Repositories.OfType<DirectoryPackageRepository>())
                {
                    // File events are throttled to one per half second of quiet, so copying many
                    // files triggers a single rescan.
                    repo
                        .Directory.WatchDir("*.*", includeSubdirectories: false)
                        .Throttle(TimeSpan.FromSeconds(0.5))
                        .SelectMany(async @_ =>
                        {
                            await RescanPackagesAsync();
                            return @_;
                        })
                        .Subscribe()
                        .DisposeBy(subscriptions);
                }
            }
        }

        /// <summary>
        /// Refreshes all packages in the Packages and Installed folder if needed
        /// </summary>
        private async Task RescanPackagesAsync()
        {
            // Don't bother if not yet loaded
            var oldLocalPackages = localPackages;
            // Until LocalPackages has been read once there is nothing to merge, and the lazy
            // getter will scan on first access anyway.
            if (oldLocalPackages == null)
                return;

            // Let all directory repositories rescan the packages
            var anyUpdates = false;
            foreach (var repo in Repositories.OfType<DirectoryPackageRepository>())
                anyUpdates |= repo.RescanPackages();
            if (!anyUpdates)
                return;

            // Fetch all packages - not using localPackages to make sure the repos and compiled libraries are included
            var newLocalPackages = GetLocalPackages();

            // Merge the old and new packages
            foreach (var newPackage in newLocalPackages.Values)
            {
                var k = newPackage.Id;
                if (oldLocalPackages.TryGetValue(k, out var oldPackage))
                {
                    // Always take over if the version has increased or to go from installed to source
                    if (oldPackage.Version < newPackage.Version || (oldPackage.IsInstalledPackage && newPackage.IsSourcePackage))
                        oldLocalPackages = oldLocalPackages.SetItem(k, newPackage);
                }
                else
                {
                    oldLocalPackages = oldLocalPackages.Add(k, newPackage);
                }
            }

            // Remove packages that are no longer there - usually local / user packages that are deleted or repositories that were removed
            foreach (var oldPackage in oldLocalPackages.Values)
            {
                var k = oldPackage.Id;
                if (!newLocalPackages.ContainsKey(k))
                    oldLocalPackages = oldLocalPackages.Remove(k);
            }

            // Cache changes if something has changed
            if (!ReferenceEquals(oldLocalPackages, newLocalPackages))
            {
                localPackages = oldLocalPackages;
                cachingSourceProvider = new CachingSourceProvider(new PackageSourceProvider(settings, sources));
                restoreCommandProvidersCache = new RestoreCommandProvidersCache();
                restoreCache.Clear();
                await CacheInvalidated.InvokeAsync(this, EventArgs.Empty);
            }
        }

        public event AsyncEventHandler? CacheInvalidated;

        public bool TryGetPackage(LockFileLibrary lib, [NotNullWhen(true)] out PackageInfo? package)
        {
            return TryGetPackage(new PackageIdentity(lib.Name, lib.Version), out package);
        }

        public bool TryGetPackage(PackageIdentity identity, [NotNullWhen(true)] out PackageInfo? package)
        {
            if (LocalPackages.TryGetValue(identity.Id, out package))
                return true;

            // Is there maybe a host provided package with this id - don't try to resolve from the global package folder 
            if (CompilationLibraries.ContainsKey(identity.Id))
                return false;

            // Try to find it inside the global package cache - as it's in use.
            if (IsPackageRestoreEnabled || AllowToAccessGlobalPackageFolder)
            {
                if (identity.Version != null && TryGetPackageFromGlobalPackagesFolder(identity.Id, identity.Version.ToString(), out package))
                {
                    // Cache it for the next time
                    package = ImmutableInterlocked.GetOrAdd(ref localPackages, package.Id, package);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Try to get a package from the Global Packages folder.
        /// The user can change the folder by changing "globalPackagesFolder" in the nuget.config.
        /// When a PackageProvider instance is initialized the first time, it reads that config value and keeps it constant over the lifetime of the instance.
        /// When a package is restored, it's available in the global packages folder.
        /// For each package instance, there value is cached to avoid the ebb and flow of file system access.
        /// </summary>
        /// <param name="id">The package id.</param>
        /// <param name="version">The expected package version.</param>
        /// <param name="package">Out variable. notNull if this method returns true.</param>
        /// <returns>
        /// True, if package is found in the Global Packages folder.
        /// </returns>
        public bool TryGetPackageFromGlobalPackagesFolder(string id, string version, [NotNullWhen(true)] out PackageInfo? package)
        {
            package = packageCache.GetOrAdd((id, version), x =>
            {
                // We need to use the exact version of the package installed during restore
                var path = GetPackagePathInGlobalPackagesFolder(id, version);
                if (Directory.Exists(path))
                {
                    var zipFile = new DirectoryInfo(path)
                          .EnumerateFiles("*" + NuGetConstants.PackageExtension)
                          .FirstOrDefault();
                    if (zipFile != null)
                    {
                        return PackageInfo.CreateFromNuPkg(this, zipFile);
                    }
                }

                return null;
            });

            return package != null;
        }

        /// <summary>
        /// Returns the package that contains a given file path.
        /// If the file is not part of any package var, will return null.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="package">The containing package.</param>
        /// <returns>True, if the file was found in any of the local packages. Otherwise, False.</returns>
        public bool TryGetPackageWithFile(string filePath, [NotNullWhen(true)] out PackageInfo? package)
        {
            foreach (var p in LocalPackages.Values)
            {
                if (p.IsHostProvided || p.IsExtension)
                    continue;

                // The second check with a trailing separator stops a path like "C:\Pkg\Foo.Bar\x"
                // from matching package path "C:\Pkg\Foo".
                if (filePath.StartsWith(p.PackagePath, StringComparison.OrdinalIgnoreCase))
                {
                    if (filePath.StartsWith($"{p.PackagePath}{Path.DirectorySeparatorChar}", StringComparison.OrdinalIgnoreCase))
                    {
                        package = p;
                        return true;
                    }
                }
            }

            // Perhaps it's the source package?
            if (AssemblyUtils.IsAssemblyFile(filePath))
            {
                var fileName = Path.GetFileName(filePath);
                foreach (var repo in Repositories)
                {
                    if (filePath.StartsWith($"{repo.Directory}{Path.DirectorySeparatorChar}", StringComparison.OrdinalIgnoreCase))
                    {
                        foreach (var packageId in repo.Packages.Keys)
                        {
                            // Find any package that uses that file
                            if (LocalPackages.TryGetValue(packageId, out var p))
                            {
                                if (p.Files.Any(f => string.Equals(Path.GetFileName(f.AbsolutePath), fileName, StringComparison.OrdinalIgnoreCase)))
                                {
                                    package = p;
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            package = null;
            return false;
        }

        public bool TryGetRepoWithFile(string filePath, [NotNullWhen(true)] out PackageRepository repo)
        {
            foreach (var p in Repositories)
            {
                // Plain prefix match without a separator, so a sibling folder sharing the prefix
                // also matches; the first repository in order wins.
                if (filePath.StartsWith(p.Directory, StringComparison.OrdinalIgnoreCase))
                {
                    repo = p;
                    return true;
                }
            }

            repo = default;
            return false;
        }

        public bool TryGetPackageWhoseMainDocReferences(string assemblyName, [NotNullWhen(true)] out PackageInfo? package)
        {
            // Accepts either a bare assembly name or a path to an assembly file, compared
            // case-insensitively on the name without extension.
            bool Matches(string nameOrPath, string g) => string.Equals(AssemblyUtils.IsAssemblyFile(nameOrPath) ? Path.GetFileNameWithoutExtension(nameOrPath) : nameOrPath, g, StringComparison.OrdinalIgnoreCase);

            foreach (var p in LocalPackages.Values)
            {
                if (p.IsHostProvided || p.IsExtension)
                    continue;

                foreach (var reference in p.References)
                {
                    if (reference is AssemblyReference lib && Matches(lib.NameOrPath, assemblyName))
                    {
                        package = p;
                        return true;
                    }
                }
            }

            package = null;
            return false;
        }

        public bool TryGetPackageWhoseMainDocReaches(string filePath, [NotNullWhen(true)] out PackageInfo? package)
        {
            foreach (var info in LocalPackages.Values)
            {
                if (info.IsHostProvided)
                    continue;

                if (filePath.StartsWith(info.PackagePath, StringComparison.OrdinalIgnoreCase))
                {
                    if (info.IsPartOfCompiledAssembly(filePath))
                    {
                        package = info;
                        return true;
                    }
                }
            }

            package = null;
            return false;
        }

        public PackageIdentity GetPackageIdentity(string id, NuGetVersion? version = null)
        {
            if (CompilationLibraries.TryGetValue(id, out var lib))
            {
                if (lib.Type == "package")
                {
                    // Host packages pin the exact version from deps.json; host projects get 0.0.0
                    // since they are resolved through their .proj rather than by version.
                    return new PackageIdentity(id, new NuGetVersion(lib.Version));
                }
                else if (lib.Type == "project")
                {
                    // This one is treated as a project - loaded via its .proj
                    return new PackageIdentity(id, new NuGetVersion(0, 0, 0));
                }
            }

            if (LocalPackages.TryGetValue(id, out var info))
                return info.Identity;

            // We still need to handle restoring ourselves - do not change this version to something else that might cause trouble
            return new PackageIdentity(id, version ?? new NuGetVersion(0, 0, 0));
        }

        LibraryDependency GetLibraryDependency(string id, NuGetVersion version)
        {
            // Any id present in LocalPackages is restored as a project reference to its .proj
            // instead of a package.
            if (TreatAsProject(id))
            {
                // This one is treated as a project - loaded via its .proj
                return new LibraryDependency
                {
                    LibraryRange = new LibraryRange(
                        // The library path for a project is just its .proj
                        name: GetProjectPath(id),
                        // A project file
                        typeConstraint: LibraryDependencyTarget.Project)
                };
            }

            var identity = GetPackageIdentity(id, version);
            return new LibraryDependency
            {
                LibraryRange = new LibraryRange(
                      name: id,
                      versionRange: new VersionRange(identity.Version),
                      // A package
                      typeConstraint: LibraryDependencyTarget.Package)
            };
        }

        public IEnumerable<PackageIdentity> GetPackageIdentities(LockFile lockFile)
        {
            return lockFile
                .Libraries
                .Where(lib => lib.Type == "package" || lib.Type == "project")
                .Select(lib => GetPackageIdentity(lib.Name, lib.Version));
        }

        public Task<RestoreResult> RestoreAsync(IEnumerable<PackageIdentity> packageSet, IProgress<LoadMessage> progress)
        {
            return RestoreAsync(packageSet, progress, firstTime: true);
        }

        async Task<RestoreResult> RestoreAsync(IEnumerable<PackageIdentity> packageSet, IProgress<LoadMessage> progress, bool firstTime)
        {
            // The key is the set of identities, compared with a set comparer, so the same packages
            // in a different order or with duplicates hit the same cache entry.
            var key = packageSet.ToHashSet();
            if (restoreCache.TryGetValue(key, out var restoreResult))
                return restoreResult;

            // The result is cached before the completeness check, so a later call with the same
            // set returns this first-pass result even when a second pass was run for it.
            restoreResult = restoreCache[key] = await RestoreCoreAsync(packageSet, progress);

            // Make sure all packages are restored for this target framework - if not enlarge the set and repeat once
            var restoredPackageSet = GetPackageIdentities(restoreResult.LockFile).ToImmutableHashSet();
            if (firstTime)
            {
                var missing = restoredPackageSet;

                foreach (var item in restoredPackageSet)
                {
                    if (TryGetPackage(item, out var package))
                    {
                        if (package.IsVLPackage && package.IsInstalledPackage)
                            foreach (var d in package.DependencyGroups.SelectMany(g => g.Packages))
                            {
                                var dep = GetPackageIdentity(d.Id, d.VersionRange.MinVersion);
                                missing = missing.Add(dep);
                            }
                    }
                }

                // Only when something was added: keep a single identity per id, the highest
                // version, so that e.g. Foo 1.0 from the lock file and Foo 1.2 from a dependency
                // group collapse to Foo 1.2.
                if (missing != restoredPackageSet)
                {
                    missing =
                      missing
                        .OrderByDescending(i => i.Version)
                        .DistinctBy(i => i.Id)
                        .ToImmutableHashSet();
                }

                // Repeat only if the widened set asks for something the first restore did not
                // produce; otherwise the first result stands.
                if (!restoredPackageSet.IsSupersetOf(missing))
                {
                    return await RestoreAsync(missing, progress, false);
                }
            }

            return restoreResult;
        }

        async Task<RestoreResult> RestoreCoreAsync(IEnumerable<PackageIdentity> packageSet, IProgress<LoadMessage> progress)
        {
            // TLS 1.2 is added to whatever protocols are already enabled so feeds that require it
            // can be reached.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;

            var dependencyGraphSpec = new DependencyGraphSpec();

            // Set up root node for the package set
            var uniqueName = GetUniqueNameForPackageSet(packageSet);
            var packageSpec = GetPackageSpecFromPackageSet(packageSet, uniqueName);
            dependencyGraphSpec.AddProject(packageSpec);
            dependencyGraphSpec.AddRestore(packageSpec.RestoreMetadata.ProjectUniqueName);

            foreach (var package in LocalPackages.Values)
            {
                if (TreatAsProject(package.Id))
                {
                    var spec = GetPackageSpec(package);
                    dependencyGraphSpec.AddProject(spec);
                }
            }

            var requestProvider = new DependencyGraphSpecRequestProvider(
                restoreCommandProvidersCache,
                dependencyGraphSpec);

            // Restore
            var restoreArgs = new RestoreArgs()
            {
                AllowNoOp = true,
                CacheContext = context,
                CachingSourceProvider = cachingSourceProvider,
                Log = nugetLogger,

                Runtimes = new HashSet<string>(new[] { GetCurrentRid(), "win" })
            };

            var requests = await requestProvider.CreateRequests(restoreArgs);
            var results = await RestoreRunner.RunWithoutCommit(requests, restoreArgs);

            // Commit to disk and to a memory cache - otherwise no assets etc.
            foreach (var result in results)
            {
                await result.Result.CommitAsync(nugetLogger, CancellationToken.None);
            }

            // The root package-set project is the only one added to the restore list, so the first
            // result is its result.
            return results.First().Result;
        }

        string GetPackagePathInGlobalPackagesFolder(string id, string version)
        {
            return Path.Combine(globalPackagesFolder, id, version);
        }

        static string GetOutputPath(string name) => Path.Combine(Path.GetTempPath(), "FENROLIO.NugetResolver", name);

        string? GetProjectPath(string project)
        {
            return LocalPackages.TryGetValue(project, out var info)
                ? Path.Combine(info.PackagePath, info.Id + ".proj")
                : null;
        }

        PackageSpec GetPackageSpec(PackageInfo packageInfo)
        {
            string id = packageInfo.Id;
            string projectPath = GetProjectPath(packageInfo.Id)!;

            var frameworks = new List<TargetFrameworkInformation>()
            {
                new TargetFrameworkInformation()
                {
                    FrameworkName = TargetFramework,
                    TargetAlias = TfmAlias,
                    Dependencies = packageInfo.DependencyGroups
                        // We can't use TFM as a criteria here - that's for runtime
                        .Take(1)
                        .SelectMany(g => g
                            .Packages
                            .Where(p => IncludeAsPackageReferenceInRestoreGraph(p.Id))
                            .Select(p => GetLibraryDependency(p.Id, p.VersionRange.MinVersion)))
                        .ToImmutableArray()
                }
            };

            var packageSpec = new PackageSpec(frameworks)
            {
                Name = id,
                FilePath = projectPath,
                Version = packageInfo.Version,
                RestoreMetadata = new ProjectRestoreMetadata()
                {
                    ProjectPath = projectPath,
                    ProjectName = id,
                    ProjectStyle = ProjectStyle.PackageReference,
                    ProjectUniqueName = projectPath,
                    OutputPath = GetOutputPath(id),
                    OriginalTargetFrameworks = frameworks.Select(t => t.ToString()).ToList(),
                    TargetFrameworks = { new ProjectRestoreMetadataFrameworkInfo(TargetFramework) {
                        TargetAlias = TfmAlias,
                        ProjectReferences = packageInfo
                            .DependencyGroups
                            .Take(1)
                            .SelectMany(g => g.Packages)
                            .Where(p => TreatAsProject(p.Id)) // Treat project - load via .proj
                            .Select(p =>
                            {
                                var projectPath = GetProjectPath(p.Id)!;
                                return new ProjectRestoreReference()
                                {
                                    ProjectPath = projectPath,
                                    ProjectUniqueName = projectPath
                                };
                            })
                            .ToList()
                    } },
                    ConfigFilePaths = settings.GetConfigFilePaths().ToList(),
                    PackagesPath = SettingsUtility.GetGlobalPackagesFolder(settings),
                    Sources = useNugetConfig 
                        ? SettingsUtility.GetEnabledSources(settings).ToList()
                        : sources.ToList(),
                    FallbackFolders = SettingsUtility.GetFallbackPackageFolders(settings).ToList(),
                    Files = packageInfo.Files.ToList()
                }
            };

            return packageSpec;
        }

        /// <summary>
        /// The name hashes the identities in enumeration order, so the same set in another order
        /// gives a different project name and output folder.
        /// </summary>
        static string GetUniqueNameForPackageSet(IEnumerable<PackageIdentity> packages)
        {
            using (var sha256 = SHA256.Create())
            {
                var sb = new StringBuilder();
                foreach (var package in packages)
                {
                    sb.Append(package);
                }
                using (var stream = new MemoryStream(Encoding.Default.GetBytes(sb.ToString())))
                {
                    return rootProjectName + CryptoHashUtility.ComputeHashAsBase64(sha256, stream);
                }
            }
        }

        PackageSpec GetPackageSpecFromPackageSet(IEnumerable<PackageIdentity> packages, string uniqueName)
        {
            var packageSpec = new PackageSpec()
            {
                Name = uniqueName,
                FilePath = uniqueName,
                TargetFrameworks = {
                    new TargetFrameworkInformation()
                    {
                        // The root project targets the Windows framework but accepts net472 assets
                        // when a package has nothing newer.
                        FrameworkName = new FallbackFramework(TargetFramework, new List<NuGetFramework> { TargetFramework, FallbackTargetFramework}),
                        Dependencies = packages
                            .Where(p => IncludeAsPackageReferenceInRestoreGraph(p.Id))
                            .Select(p => GetLibraryDependency(p.Id, p.Version))
                            .ToImmutableArray(),

                        Warn = true
                    }
                },
            };

            var restoreMetadata = new ProjectRestoreMetadata
            {
                ProjectPath = packageSpec.FilePath,
                ProjectName = packageSpec.Name,
                ProjectStyle = ProjectStyle.PackageReference,
                ProjectUniqueName = packageSpec.FilePath,
                OutputPath = GetOutputPath(uniqueName),

                // Let's only put in one entry.
                // We don't want to restore with all possible target frameworks of the packages we restored,
                // because the user might have actually added a different lib for that platform than what the package we're restoring contains.
                OriginalTargetFrameworks = new string[] { TfmAlias },
                ConfigFilePaths = settings.GetConfigFilePaths().ToList(),
                PackagesPath = SettingsUtility.GetGlobalPackagesFolder(settings),
                Sources = useNugetConfig
                    ? SettingsUtility.GetEnabledSources(settings).ToList()
                    : sources.ToList(),
                FallbackFolders = SettingsUtility.GetFallbackPackageFolders(settings).ToList(),
            };

            restoreMetadata.TargetFrameworks.Add(new ProjectRestoreMetadataFrameworkInfo(new FallbackFramework(TargetFramework, new List<NuGetFramework> { TargetFramework, FallbackTargetFramework }))
            {
                TargetAlias = TfmAlias,
                ProjectReferences = packages
                   .Where(p => TreatAsProject(p.Id)) // Treat as a project
                   .Select(p =>
                   {
                       var projectPath = GetProjectPath(p.Id)!;
                       return new ProjectRestoreReference()
                       {
                           ProjectPath = projectPath,
                           ProjectUniqueName = projectPath
                       };
                   })
                   .ToList()
            });

            packageSpec.RestoreMetadata = restoreMetadata;
            return packageSpec;
        }

        public bool IsAssemblyProvidedByHost(string assemblyName)
            => LibrariesByAssemblyName.Contains(assemblyName);

        /// <summary>
        /// Returns false for host reference assemblies and for local packages, which go in as
        /// projects; everything else is included only when restore is enabled.
        /// </summary>
        bool IncludeAsPackageReferenceInRestoreGraph(string packageName)
        {
            // We need to check that because some special packages register as both a project and a package
            // e.g. VL.Audio.VST.Interfaces.v2 - as package (as part of the repo) and project (the remote dependency of VL.Audio.VST)
            // Since the host (runtime) might provide the library it's important that we don't include it within the restore graph
            // as that causes the locked version to differ from the version at runtime - leading to runtime errors
            if (CompilationLibraries.TryGetValue(packageName, out var library) && library.Type == "referenceassembly")
                return false;

            // Treat this one as a project - load it via its .proj
            if (TreatAsProject(packageName))
                return false;

            return IsPackageRestoreEnabled;
        }

        bool TreatAsProject(string packageName)
            => LocalPackages.ContainsKey(packageName);

        /// <summary>
        /// Returns either a project or package.
        /// </summary>
        public bool TryGetHostProvidedLibrary(string name, [NotNullWhen(true)] out Microsoft.Extensions.DependencyModel.CompilationLibrary? library)
        {
            return TryGetReferenceLibrary(name, out library)
                || CompilationLibraries.TryGetValue(name, out library)
                    && (library.Type == "package" || library.Type == "project");
        }

        /// <summary>
        /// Returns a reference library if one is provided by the host. 
        /// No fallback to the actual library.
        /// </summary>
        public bool TryGetReferenceLibrary(string name, [NotNullWhen(true)] out Microsoft.Extensions.DependencyModel.CompilationLibrary? library)
        {
            // Reference libraries are looked up by the convention of the library name with
            // ".Reference" appended and must have type "referenceassembly".
            return CompilationLibraries.TryGetValue(name + ".Reference", out library)
                && library.Type == "referenceassembly";
        }

        public Microsoft.Extensions.DependencyModel.CompilationLibrary GetReferenceLibraryOrSelf(Microsoft.Extensions.DependencyModel.CompilationLibrary library)
        {
            if (!TryGetReferenceLibrary(library.Name, out var referenceLib))
                return library;
            return referenceLib;
        }

        public IEnumerable<string> ResolveReferencePaths(Microsoft.Extensions.DependencyModel.CompilationLibrary library)
        {
            try
            {
                return GetReferenceLibraryOrSelf(library)
                    .ResolveReferencePaths(compilationAssemblyResolvers);
            }
            catch (InvalidOperationException)
            {
                return Enumerable.Empty<string>();
            }
        }

        public bool IsReferenceAssembly(string assemblyName)
        {
            // The lookup returns an empty sequence for unknown names, so this is false rather than
            // an exception.
            var libs = LibrariesByAssemblyName[assemblyName];
            foreach (var lib in libs)
            {
                if (lib.c.Type == "referenceassembly")
                    return true;
            }
            return false;
        }

        private sealed class NugetLogger : NuGet.Common.LoggerBase
        {
            private readonly ILogger _logger;

            public NugetLogger(ILogger logger)
            {
                _logger = logger;
            }

            public override void Log(NuGet.Common.ILogMessage message)
            {
                // Only warnings and errors are forwarded; lower NuGet levels are dropped before
                // mapping.
                if (message.Level >= NuGet.Common.LogLevel.Warning)
                {
                    _logger.Log(MapLevel(message.Level), message.Message);
                }
            }

            public override Task LogAsync(ILogMessage message)
            {
                Log(message);
                return Task.CompletedTask;
            }

            private static Microsoft.Extensions.Logging.LogLevel MapLevel(NuGet.Common.LogLevel logLevel)
            {
                return logLevel switch
                {
                    NuGet.Common.LogLevel.Debug => Microsoft.Extensions.Logging.LogLevel.Trace,
                    NuGet.Common.LogLevel.Verbose => Microsoft.Extensions.Logging.LogLevel.Debug,
                    NuGet.Common.LogLevel.Information => Microsoft.Extensions.Logging.LogLevel.Debug,
                    NuGet.Common.LogLevel.Minimal => Microsoft.Extensions.Logging.LogLevel.Information,
                    NuGet.Common.LogLevel.Warning => Microsoft.Extensions.Logging.LogLevel.Warning,
                    NuGet.Common.LogLevel.Error => Microsoft.Extensions.Logging.LogLevel.Error,
                    _ => Microsoft.Extensions.Logging.LogLevel.Trace
                };
            }
        }


        public void Dispose()
        {
            subscriptions.Dispose();
            context.Dispose();
        }

        /// <summary>
        /// Only x64 and Arm64 are supported; any other process architecture throws.
        /// </summary>
        internal static string GetCurrentRid() =>  RuntimeInformation.ProcessArchitecture switch
        {
            Architecture.X64 => "win-x64",
            Architecture.Arm64 => "win-arm64",
            _ => throw new PlatformNotSupportedException(),
        };

        public bool IsPackageRestoreEnabled => useNugetConfig;
        /// <summary>
        /// Needed to display where a local nuget package comes from. 
        /// If we can't get a hold of the package for real, we try to get it from the global packages folder.
        /// </summary>
        public bool AllowToAccessGlobalPackageFolder { get; init; } = true;
        public string GlobalPackagesFolder => globalPackagesFolder;
        public bool LoadExtensions { get; init; }

        /// <summary>
        /// The location of the current process - by default called the host.
        /// This value is used to setup the default package repositories.
        /// </summary>
        public string BasePath { get; }

        /// <summary>
        /// Initial set of package repositories. Does not contain the default "Installed" package folder.
        /// Instead provides a copy of the entry assembly as DepsJsonPackageRepository.
        /// </summary>
        public ImmutableArray<PackageRepository> Repositories { get; }

        /// <summary>
        /// The package repositories used to find local packages encoded as nuget packages - as well as a fallback restore.
        /// </summary>
        public ImmutableArray<string> SearchPaths { get; }

        public ImmutableDictionary<string, PackageInfo> LocalPackages
        {
            // Scanned lazily on first use; if two threads race, InterlockedHelper.Init keeps a
            // single result.
            get => localPackages ?? InterlockedHelper.Init(ref localPackages, GetLocalPackages());
        }

        public IEnumerable<PackageInfo> VLPackages => LocalPackages.Values.Where(p => p.IsVLPackage && !p.IsExtension);

        public ImmutableDictionary<string, Microsoft.Extensions.DependencyModel.CompilationLibrary> CompilationLibraries { get; }

        public ImmutableDictionary<string, Microsoft.Extensions.DependencyModel.RuntimeLibrary> RuntimeLibraries { get; }

        public ILookup<string, (Microsoft.Extensions.DependencyModel.CompilationLibrary c, Microsoft.CodeAnalysis.AssemblyIdentity identity, string path)> LibrariesByAssemblyName { get; }

        internal ILogger Logger { get; }

        /// <summary>
        /// Gets all available packages. Each id will contain a unique version as the latest version is picked. 
        /// </summary>
        /// <returns>All available packages - the latest version is taken - source code packages are prioritized.</returns>
        private ImmutableDictionary<string, PackageInfo> GetLocalPackages()
        {
            var builder = ImmutableDictionary.CreateBuilder<string, PackageInfo>(StringComparer.OrdinalIgnoreCase);
            var referencedVersions = new Dictionary<string, NuGetVersion>();

            // References from host and our repositories get priority - e.g. VL.Runtime
            var libs =
                Repositories.Select(r => r.DependencyContext)
                .Concat(Repositories
                    .OfType<DirectoryPackageRepository>()
                    .SelectMany(r => r.Packages.Select(x => x.Value.DependencyResolver?.Context)))
                .Where(d => d != null);
            foreach (var lib in libs.SelectMany(r => r.RuntimeLibraries))
            {
                if (lib.Type == "package" && NuGetVersion.TryParse(lib.Version, out var version))
                {
                    if (!referencedVersions.TryGetValue(lib.Name, out var current) || (SemanticVersion)version > current)
                    {
                        referencedVersions[lib.Name] = version;
                    }
                }
            }

            // Matches by id prefix, so "VL.Stride" also excludes "VL.Stride.Runtime" and any
            // package depending on such ids.
            bool IsSupportedOnArm64(PackageInfo package)
            {
                foreach (string p in notSupportedPackages_Arm64)
                {
                    var usedByPackage = package.Id.StartsWith(p);
                    if (usedByPackage)
                        return false;

                    var dependsOnPackage = package.DependencyGroups.Any(np => np.Packages.Any(ns => ns.Id.StartsWith(p)));
                    if (dependsOnPackage)
                        return false;
                }

                return true;
            }

            bool HasNativeAssets(PackageInfo package) => package.Files.Any(oc => oc.PackagePath.StartsWith("runtimes/") && oc.PackagePath.Contains("/native/"));
            bool HasNativeAssetsForRuntime(PackageInfo package, RuntimeIdentifier rid) => package.Files.Any(oc => oc.PackagePath.StartsWith($"runtimes/{rid}/native/"));

            // Manual constraints overwrite any version gathered from dependency contexts, even a
            // higher one.
            foreach (var (constraint_name, constraint_version) in GetManualConstraints())
            {
                var key = constraint_name;
                var constraint = constraint_version;
                referencedVersions[key] = constraint;
            }

            foreach (var repo in Repositories)
            {
                foreach (var item in repo.Packages)
                {
                    var (key, package) = item;

                    // Do not include packages that are used for type-compile time information
                    if (package.CompilationLibrary?.Type == "referenceassembly")
                        continue;

                    // Don't deal with runtimepacks - rely on either our fixed constraints or the ones coming with packages
                    if (package.RuntimeLibrary?.Type == "runtimepack" || package.Id.StartsWith("runtime.") || package.IsRuntimeOnlyPackage)
                        continue;

                    // Always resolve it to what the host provides - e.g. VL.Runtime 4.0.5-gamma
                    // We don't want to start VL with a different and possibly broken version of a package
                    if (fixedConstraints.TryGetValue(package.Id, out var fixedVersion) && package.Version != fixedVersion)
                    {
                        Logger.LogWarning($"{package} wasn't picked up because it's provided by fenrolio itself in version {fixedVersion}");
                        continue;
                    }

                    if (RuntimeInformation.ProcessArchitecture == Architecture.Arm64 && !IsSupportedOnArm64(package))
                    {
                        Logger.LogWarning($"{package} wasn't picked up because it's not supported on {RuntimeIdentifier.Current}");
                        continue;
                    }

                    // Check if any of the referenced package needs a higher version and if so, skip it.
                    if (!package.IsSourcePackage && referencedVersions.TryGetValue(package.Id, out var constraint) && (SemanticVersion)package.Version < constraint)
                    {
                        if (repo.IsUser)
                            Logger.LogWarning($"{package} wasn't picked up because either the standard lib or one of the source packages requires at least version {constraint}");
                        continue;
                    }

                    // If there already is an entry for the package
                    if (builder.TryGetValue(package.Id, out var other))
                    {
                        // Use this if its a newer version (source code always has source pack nuspec version) or this one is source based
                        if (package.Version > other.Version && package.IsSourcePackage == other.IsSourcePackage ||
                            (!other.IsSourcePackage && package.IsSourcePackage))
                        {
                            builder[package.Id] = package;
                        }
                    }
                    else
                    {
                        builder.Add(package.Id, package);
                    }
                }
            }

            if (LoadExtensions)
            {
                var additionalPackages = new List<PackageInfo>();
                foreach (var item in builder)
                {
                    var (key, package) = item;
                    if (package.IsVLPackage && !package.IsHDEPackage)
                    {
                        var hdePackageFile = new FileInfo(Path.Combine(package.DocumentFile.DirectoryName, $"{package.Id}.HDE.vl"));
                        if (hdePackageFile.Exists)
                        {
                            // Underscores are appended until the id is free, e.g. "Foo_HDE_Plugin"
                            // becomes "Foo_HDE_Plugin_" if already taken.
                            var hdePackageId = $"{package.Id}_HDE_Plugin";
                            while (builder.ContainsKey(hdePackageId))
                            {
                                hdePackageId = $"{hdePackageId}_";
                            }
                            var hdePackage = new PackageInfo(this, new PackageIdentity(hdePackageId, package.Version), package.PackagePath, null, hdePackageFile, null, package.IsSourcePackage, false, package);
                            package.ExtensionPackage = hdePackage;
                            additionalPackages.Add(hdePackage);
                        }
                    }
                }

                // Added after the loop because the builder cannot change while it is being
                // enumerated.
                foreach (var item in additionalPackages)
                {
                    builder[item.Id] = item;
                }
            }


            RuntimeIdentifier currentRid = RuntimeIdentifier.Current;
            foreach (var p in builder.Values)
            {
                // Only a warning: the package is still included even without native assets for the
                // current runtime.
                if (HasNativeAssets(p) && !HasNativeAssetsForRuntime(p, currentRid))
                    Logger.LogWarning("{p} contains native assets but none for the current runtime {runtime}. It might not work correctly.", p, RuntimeIdentifier.Current);
            }

            return builder.ToImmutable();
        }

        private IEnumerable<(string, NuGetVersion)> GetManualConstraints()
        {
            yield return ("VL.Audio.VST", NuGetVersion.Parse("0.1.7-alpha"));
            yield return ("VL.Rive", NuGetVersion.Parse("0.0.4-pre"));
        }
    }
}
