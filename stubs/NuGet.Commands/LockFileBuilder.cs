// Part of the NuGet.Commands stand-in: the restore of one project spec, handed on to the served packages:
// NuGet.DependencyResolver.Core's RemoteDependencyWalker resolves the graph (projects of the dependency graph spec,
// the global packages folder, then the spec's sources), missing packages are downloaded (NuGet.Protocol) and
// extracted into the global packages folder (NuGet.Packaging), and a NuGet.ProjectModel LockFile is built from the
// packages' folders (libraries, one target for the framework and one per runtime identifier).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NuGet.Common;
using NuGet.Configuration;
using NuGet.DependencyResolver;
using NuGet.Frameworks;
using NuGet.LibraryModel;
using NuGet.Packaging;
using NuGet.Packaging.Core;
using NuGet.Packaging.Signing;
using NuGet.ProjectModel;
using NuGet.Protocol;
using NuGet.Protocol.Core.Types;
using NuGet.RuntimeModel;
using NuGet.Versioning;

namespace NuGet.Commands
{
    sealed class LockFileBuilder
    {
        readonly RestoreSummaryRequest request;
        readonly RestoreArgs args;
        readonly ILogger logger;
        readonly SourceCacheContext cacheContext;

        public LockFileBuilder(RestoreSummaryRequest request, RestoreArgs args)
        {
            this.request = request;
            this.args = args;
            logger = args.Log ?? NullLogger.Instance;
            cacheContext = args.CacheContext ?? new SourceCacheContext();
        }

        PackageSpec Project => request.Project;

        public async Task<RestoreResult> RestoreAsync(CancellationToken token)
        {
            var metadata = Project.RestoreMetadata;
            var packagesPath = metadata?.PackagesPath ?? SettingsUtility.GetGlobalPackagesFolder(Settings.LoadDefaultSettings(null));
            var pathResolver = new VersionFolderPathResolver(packagesPath);
            // Only the first target framework is restored, so the lock file gets one framework
            // target and one dependency group, whereas NuGet restores every framework of the spec.
            var framework = Project.TargetFrameworks.FirstOrDefault()?.FrameworkName ?? NuGetFramework.AnyFramework;

            var lockFile = new LockFile
            {
                Version = LockFileFormat.Version,
                PackageSpec = Project,
            };
            lockFile.PackageFolders.Add(new LockFileItem(packagesPath));
            foreach (var fallback in metadata?.FallbackFolders ?? new List<string>())
                lockFile.PackageFolders.Add(new LockFileItem(fallback));

            var frameworkTarget = new LockFileTarget { TargetFramework = framework };
            lockFile.Targets.Add(frameworkTarget);
            var runtimeTargets = (args.Runtimes ?? new HashSet<string>())
                .Select(rid => new LockFileTarget { TargetFramework = framework, RuntimeIdentifier = rid })
                .ToList();
            foreach (var t in runtimeTargets)
                lockFile.Targets.Add(t);

            var directDependencies = GetDependencies(Project).ToList();
            lockFile.ProjectFileDependencyGroups.Add(new ProjectFileDependencyGroup(framework.ToString(),
                directDependencies.Select(d => d.LibraryRange.ToLockFileDependencyGroupString())));

            var success = true;
            var messages = new List<IAssetsLogMessage>();
            // A document without package or project references has nothing to resolve.
            if (directDependencies.Count > 0)
            {
                // Source mapping is read from NullSettings, so any packageSourceMapping in the
                // NuGet configuration is ignored, unlike NuGet's restore, which applies it.
                var context = new RemoteWalkContext(cacheContext, PackageSourceMapping.GetPackageSourceMapping(NullSettings.Instance), logger);
                context.ProjectLibraryProviders.Add(new ProjectDependencyProvider(request.DependencyGraphSpec));
                // Only the global packages folder is searched locally; the fallback folders are
                // listed in the lock file but not searched, unlike NuGet, which also resolves
                // packages from them.
                context.LocalLibraryProviders.Add(request.ProvidersCache.GetOrCreate(Repository.Factory.GetCoreV3(packagesPath), cacheContext, logger));
                foreach (var source in metadata?.Sources ?? new List<PackageSource>())
                {
                    var repository = args.CachingSourceProvider?.CreateRepository(source) ?? Repository.Factory.GetCoreV3(source);
                    context.RemoteLibraryProviders.Add(request.ProvidersCache.GetOrCreate(repository, cacheContext, logger));
                }

                var walker = new RemoteDependencyWalker(context);
                var root = new LibraryRange(Project.Name, VersionRange.All, LibraryDependencyTarget.Project);
                // An empty runtime graph is walked, so runtime.json dependencies of packages are
                // not added for the runtime identifiers, as NuGet does when it walks each
                // framework and runtime pair.
                var graph = await walker.WalkAsync(root, framework, null, RuntimeGraph.Empty, true).ConfigureAwait(false);
                graph.Analyze();

                var resolved = new Dictionary<string, GraphItem<RemoteResolveResult>>(StringComparer.OrdinalIgnoreCase);
                graph.ForEach(node =>
                {
                    if (node.Disposition == Disposition.Rejected || node.Item == null || ReferenceEquals(node, graph))
                        return;
                    var key = node.Item.Key;
                    if (key.Type == LibraryType.Unresolved)
                    {
                        success = false;
                        var text = $"Unable to find package {node.Key}.";
                        logger.LogError(text);
                        messages.Add(new AssetsLogMessage(LogLevel.Error, NuGetLogCode.NU1101, text) { LibraryId = key.Name });
                        return;
                    }
                    if (!resolved.TryGetValue(key.Name, out var existing) || existing.Key.Version < key.Version)
                        resolved[key.Name] = node.Item;
                });

                foreach (var item in resolved.Values.OrderBy(i => i.Key.Name, StringComparer.OrdinalIgnoreCase))
                {
                    var identity = item.Key;
                    if (identity.Type == LibraryType.Package)
                    {
                        var installPath = pathResolver.GetInstallPath(identity.Name, identity.Version);
                        if (!File.Exists(pathResolver.GetNupkgMetadataPath(identity.Name, identity.Version)))
                        {
                            if (!await InstallAsync(item.Data.Match.Provider, new PackageIdentity(identity.Name, identity.Version), pathResolver, token).ConfigureAwait(false))
                            {
                                success = false;
                                messages.Add(new AssetsLogMessage(LogLevel.Error, NuGetLogCode.NU1301, $"Failed to install {identity}.") { LibraryId = identity.Name });
                                continue;
                            }
                        }

                        lockFile.Libraries.Add(CreatePackageLibrary(identity, installPath, pathResolver));
                        frameworkTarget.Libraries.Add(CreatePackageTargetLibrary(identity, installPath, framework, null));
                        foreach (var t in runtimeTargets)
                            t.Libraries.Add(CreatePackageTargetLibrary(identity, installPath, framework, t.RuntimeIdentifier));
                    }
                    else if (identity.Type == LibraryType.Project || identity.Type == LibraryType.ExternalProject)
                    {
                        var spec = request.DependencyGraphSpec.Projects.FirstOrDefault(p => string.Equals(p.Name, identity.Name, StringComparison.OrdinalIgnoreCase));
                        var projectPath = spec?.RestoreMetadata?.ProjectPath ?? spec?.FilePath;
                        // Path and MSBuildProject hold the project's absolute path, where NuGet
                        // writes paths relative to the project being restored.
                        lockFile.Libraries.Add(new LockFileLibrary
                        {
                            Name = identity.Name,
                            Version = identity.Version,
                            Type = LibraryType.Project,
                            Path = projectPath?.Replace('\\', '/'),
                            MSBuildProject = projectPath?.Replace('\\', '/'),
                        });
                        foreach (var t in runtimeTargets.Prepend(frameworkTarget))
                        {
                            var targetLibrary = new LockFileTargetLibrary
                            {
                                Name = identity.Name,
                                Version = identity.Version,
                                Type = LibraryType.Project,
                                Framework = framework.GetShortFolderName(),
                            };
                            foreach (var d in item.Data.Dependencies)
                                targetLibrary.Dependencies.Add(new PackageDependency(d.Name, d.LibraryRange.VersionRange ?? VersionRange.All));
                            t.Libraries.Add(targetLibrary);
                        }
                    }
                }
            }

            var lockFilePath = metadata?.OutputPath != null ? Path.Combine(metadata.OutputPath, LockFileFormat.AssetsFileName) : null;
            lockFile.LogMessages = messages;
            return new RestoreResult(success, lockFile, lockFilePath, messages);
        }

        async Task<bool> InstallAsync(IRemoteDependencyProvider provider, PackageIdentity identity, VersionFolderPathResolver pathResolver, CancellationToken token)
        {
            try
            {
                using (var downloader = await provider.GetPackageDownloaderAsync(identity, cacheContext, logger, token).ConfigureAwait(false))
                {
                    // The client policy is read from NullSettings, so trusted signers configured
                    // for NuGet are not applied while packages are extracted.
                    var extractionContext = new PackageExtractionContext(PackageSaveMode.Defaultv3, XmlDocFileSaveMode.None,
                        ClientPolicyContext.GetClientPolicy(NullSettings.Instance, logger), logger);
                    return await PackageExtractor.InstallFromSourceAsync(identity, downloader, pathResolver, extractionContext, token).ConfigureAwait(false);
                }
            }
            catch (Exception e)
            {
                logger.LogError($"Failed to install {identity}: {e.Message}");
                return false;
            }
        }

        static LockFileLibrary CreatePackageLibrary(LibraryIdentity identity, string installPath, VersionFolderPathResolver pathResolver)
        {
            var library = new LockFileLibrary
            {
                Name = identity.Name,
                Version = identity.Version,
                Type = LibraryType.Package,
                Path = pathResolver.GetPackageDirectory(identity.Name, identity.Version).Replace('\\', '/'),
            };
            var hashPath = pathResolver.GetHashPath(identity.Name, identity.Version);
            if (File.Exists(hashPath))
                library.Sha512 = File.ReadAllText(hashPath);
            using (var reader = new PackageFolderReader(installPath))
            {
                foreach (var file in reader.GetFiles())
                    library.Files.Add(file);
            }
            return library;
        }

        static LockFileTargetLibrary CreatePackageTargetLibrary(LibraryIdentity identity, string installPath, NuGetFramework framework, string runtimeIdentifier)
        {
            var library = new LockFileTargetLibrary
            {
                Name = identity.Name,
                Version = identity.Version,
                Type = LibraryType.Package,
            };
            using (var reader = new PackageFolderReader(installPath))
            {
                var dependencies = NuGetFrameworkUtility.GetNearest(reader.GetPackageDependencies(), framework, g => g.TargetFramework);
                if (dependencies != null)
                    foreach (var d in dependencies.Packages)
                        library.Dependencies.Add(d);

                // Only dependencies and runtime, compile and native items are filled in; NuGet's
                // lock file also records resource assemblies, build files, content files and
                // runtime targets.
                var lib = NuGetFrameworkUtility.GetNearest(reader.GetLibItems(), framework, g => g.TargetFramework);
                var reference = NuGetFrameworkUtility.GetNearest(reader.GetItems(PackagingConstants.Folders.Ref), framework, g => g.TargetFramework);
                if (lib != null)
                    library.Framework = lib.TargetFramework.GetShortFolderName();
                foreach (var item in (lib?.Items ?? Enumerable.Empty<string>()).Where(IsAssembly))
                    library.RuntimeAssemblies.Add(new LockFileItem(item));
                foreach (var item in ((reference ?? lib)?.Items ?? Enumerable.Empty<string>()).Where(IsAssembly))
                    library.CompileTimeAssemblies.Add(new LockFileItem(item));

                if (runtimeIdentifier != null)
                {
                    // Native files are taken only from the exact runtimes/<rid>/native folder,
                    // with no fallback along the runtime graph (such as win-x64 to win) as NuGet
                    // does.
                    var nativeFolder = $"runtimes/{runtimeIdentifier}/native/";
                    foreach (var file in reader.GetFiles().Where(f => f.StartsWith(nativeFolder, StringComparison.OrdinalIgnoreCase)))
                        library.NativeLibraries.Add(new LockFileItem(file));
                }
            }
            return library;
        }

        static bool IsAssembly(string path)
            => path.EndsWith(".dll", StringComparison.OrdinalIgnoreCase)
            || path.EndsWith(".exe", StringComparison.OrdinalIgnoreCase)
            || path.EndsWith(".winmd", StringComparison.OrdinalIgnoreCase)
            || path.EndsWith("/_._", StringComparison.Ordinal);

        /// <summary>
        /// The package references of the spec's (first) framework and its project references.
        /// </summary>
        internal static IEnumerable<LibraryDependency> GetDependencies(PackageSpec spec)
        {
            foreach (var d in spec.Dependencies)
                yield return d;
            var framework = spec.TargetFrameworks.FirstOrDefault();
            if (framework != null)
                foreach (var d in framework.Dependencies)
                    yield return d;
            var projectFramework = spec.RestoreMetadata?.TargetFrameworks.FirstOrDefault();
            if (projectFramework != null)
                foreach (var reference in projectFramework.ProjectReferences)
                    yield return new LibraryDependency
                    {
                        LibraryRange = new LibraryRange(ProjectDependencyProvider.GetProjectName(reference.ProjectUniqueName ?? reference.ProjectPath), VersionRange.All, LibraryDependencyTarget.ExternalProject)
                    };
        }
    }

    /// <summary>
    /// Resolves project dependencies to the project specs of the dependency graph spec (VL.Lang adds its local
    /// packages there as projects).
    /// </summary>
    sealed class ProjectDependencyProvider : IDependencyProvider
    {
        static readonly Dictionary<string, string> projectNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        readonly DependencyGraphSpec dependencyGraphSpec;

        public ProjectDependencyProvider(DependencyGraphSpec dependencyGraphSpec)
        {
            this.dependencyGraphSpec = dependencyGraphSpec;
            lock (projectNames)
                foreach (var p in dependencyGraphSpec.Projects)
                    if (p.RestoreMetadata?.ProjectUniqueName != null)
                        projectNames[p.RestoreMetadata.ProjectUniqueName] = p.Name;
        }

        internal static string GetProjectName(string projectUniqueName)
        {
            lock (projectNames)
                return projectNames.TryGetValue(projectUniqueName, out var name) ? name : Path.GetFileNameWithoutExtension(projectUniqueName);
        }

        public bool SupportsType(LibraryDependencyTarget libraryTypeFlag)
            => (libraryTypeFlag & (LibraryDependencyTarget.Project | LibraryDependencyTarget.ExternalProject)) != 0;

        public Library GetLibrary(LibraryRange libraryRange, NuGetFramework targetFramework)
        {
            var spec = dependencyGraphSpec.Projects.FirstOrDefault(p => string.Equals(p.Name, libraryRange.Name, StringComparison.OrdinalIgnoreCase));
            if (spec == null)
                return null;
            return new Library
            {
                LibraryRange = libraryRange,
                Identity = new LibraryIdentity(spec.Name, spec.Version ?? new NuGetVersion(1, 0, 0), LibraryType.Project),
                Path = spec.FilePath,
                Dependencies = LockFileBuilder.GetDependencies(spec).ToList(),
                Resolved = true,
            };
        }
    }
}
