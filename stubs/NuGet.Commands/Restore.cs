// Stand-in for NuGet.Commands' restore API (not served): RestoreArgs, RestoreCommandProvidersCache,
// DependencyGraphSpecRequestProvider, RestoreRunner.RunWithoutCommit, RestoreResult(.CommitAsync) as
// VL.Lang's PackageProvider.RestoreCoreAsync calls them. The work is handed on to the served NuGet packages
// (see LockFileBuilder.cs).
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NuGet.Common;
using NuGet.Configuration;
using NuGet.DependencyResolver;
using NuGet.ProjectModel;
using NuGet.Protocol;
using NuGet.Protocol.Core.Types;

namespace NuGet.Commands
{
    public class RestoreArgs
    {
        public bool AllowNoOp { get; set; }

        public SourceCacheContext CacheContext { get; set; }

        public CachingSourceProvider CachingSourceProvider { get; set; }

        public ILogger Log { get; set; }

        public ISet<string> Runtimes { get; set; } = new HashSet<string>();
    }

    /// <summary>
    /// Keeps one dependency provider per package source (and per global packages folder) across restores.
    /// </summary>
    public class RestoreCommandProvidersCache
    {
        readonly ConcurrentDictionary<string, IRemoteDependencyProvider> providers = new ConcurrentDictionary<string, IRemoteDependencyProvider>();

        internal IRemoteDependencyProvider GetOrCreate(SourceRepository repository, SourceCacheContext cacheContext, ILogger logger)
        {
            return providers.GetOrAdd(repository.PackageSource.Source,
                _ => new SourceRepositoryDependencyProvider(repository, logger, cacheContext, ignoreFailedSources: true, ignoreWarning: true));
        }
    }

    /// <summary>
    /// One project (package spec) to restore, with the graph it belongs to.
    /// </summary>
    public class RestoreSummaryRequest
    {
        public RestoreSummaryRequest(PackageSpec project, DependencyGraphSpec dependencyGraphSpec, RestoreCommandProvidersCache providersCache)
        {
            Project = project;
            DependencyGraphSpec = dependencyGraphSpec;
            ProvidersCache = providersCache;
        }

        public PackageSpec Project { get; }

        public DependencyGraphSpec DependencyGraphSpec { get; }

        internal RestoreCommandProvidersCache ProvidersCache { get; }
    }

    public class DependencyGraphSpecRequestProvider
    {
        readonly RestoreCommandProvidersCache providersCache;
        readonly DependencyGraphSpec dependencyGraphSpec;

        public DependencyGraphSpecRequestProvider(RestoreCommandProvidersCache providersCache, DependencyGraphSpec dependencyGraphSpec)
        {
            this.providersCache = providersCache;
            this.dependencyGraphSpec = dependencyGraphSpec;
        }

        /// <summary>
        /// A request for each project the graph asks to restore.
        /// </summary>
        public Task<IReadOnlyList<RestoreSummaryRequest>> CreateRequests(RestoreArgs restoreArgs)
        {
            IReadOnlyList<RestoreSummaryRequest> requests = dependencyGraphSpec.Restore
                .Select(name => dependencyGraphSpec.GetProjectSpec(name))
                .Where(spec => spec != null)
                .Select(spec => new RestoreSummaryRequest(spec, dependencyGraphSpec, providersCache))
                .ToList();
            return Task.FromResult(requests);
        }
    }

    public class RestoreResultPair
    {
        public RestoreResultPair(RestoreSummaryRequest summaryRequest, RestoreResult result)
        {
            SummaryRequest = summaryRequest;
            Result = result;
        }

        public RestoreSummaryRequest SummaryRequest { get; }

        public RestoreResult Result { get; }
    }

    public class RestoreResult
    {
        public RestoreResult(bool success, LockFile lockFile, string lockFilePath, IList<IAssetsLogMessage> logMessages)
        {
            Success = success;
            LockFile = lockFile;
            LockFilePath = lockFilePath;
            LogMessages = logMessages;
        }

        /// <summary>
        /// What went wrong per library (e.g. a package that could not be found).
        /// </summary>
        public IList<IAssetsLogMessage> LogMessages { get; }

        public bool Success { get; }

        public LockFile LockFile { get; }

        public string LockFilePath { get; }

        /// <summary>
        /// Writes the lock file (project.assets.json) into the project's output folder.
        /// </summary>
        public Task CommitAsync(ILogger log, CancellationToken token)
        {
            if (LockFilePath != null)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(LockFilePath));
                new LockFileFormat().Write(LockFilePath, LockFile);
                log?.LogVerbose($"Writing lock file to disk. Path: {LockFilePath}");
            }
            return Task.CompletedTask;
        }
    }

    public static class RestoreRunner
    {
        /// <summary>
        /// Restores each request (resolve, download, extract, build the lock file) without writing anything but the
        /// packages; CommitAsync writes the lock file.
        /// </summary>
        public static async Task<IReadOnlyList<RestoreResultPair>> RunWithoutCommit(IEnumerable<RestoreSummaryRequest> restoreRequests, RestoreArgs restoreArgs)
        {
            var results = new List<RestoreResultPair>();
            foreach (var request in restoreRequests)
            {
                var result = await new LockFileBuilder(request, restoreArgs).RestoreAsync(CancellationToken.None).ConfigureAwait(false);
                results.Add(new RestoreResultPair(request, result));
            }
            return results;
        }
    }
}
