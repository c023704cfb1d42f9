// Part of the NuGet.Commands stand-in: the dependency provider over one package source (a feed or the global
// packages folder) that the dependency walker asks for versions, dependencies and downloads; it hands on to the
// source's FindPackageByIdResource (NuGet.Protocol).
using System.Collections.Generic;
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
using NuGet.Protocol.Core.Types;
using NuGet.Versioning;

namespace NuGet.Commands
{
    public class SourceRepositoryDependencyProvider : IRemoteDependencyProvider
    {
        readonly bool ignoreFailedSources;
        FindPackageByIdResource resource;

        /// <summary>
        /// The logger, cacheContext and ignoreWarning arguments are dropped in this stub, unlike
        /// the NuGet class, which keeps them; here only the logger and cache context passed to each
        /// call reach the source.
        /// </summary>
        public SourceRepositoryDependencyProvider(SourceRepository sourceRepository, ILogger logger, SourceCacheContext cacheContext, bool ignoreFailedSources, bool ignoreWarning)
        {
            SourceRepository = sourceRepository;
            this.ignoreFailedSources = ignoreFailedSources;
        }

        public bool IsHttp => SourceRepository.PackageSource.IsHttp;

        public PackageSource Source => SourceRepository.PackageSource;

        public SourceRepository SourceRepository { get; }

        async Task<FindPackageByIdResource> GetResourceAsync(CancellationToken token)
            => resource ??= await SourceRepository.GetResourceAsync<FindPackageByIdResource>(token).ConfigureAwait(false);

        public async Task<IEnumerable<NuGetVersion>> GetAllVersionsAsync(string id, SourceCacheContext cacheContext, ILogger logger, CancellationToken cancellationToken)
        {
            try
            {
                var r = await GetResourceAsync(cancellationToken).ConfigureAwait(false);
                return r != null ? await r.GetAllVersionsAsync(id, cacheContext, logger, cancellationToken).ConfigureAwait(false) : Enumerable.Empty<NuGetVersion>();
            }
            catch (FatalProtocolException) when (ignoreFailedSources)
            {
                return Enumerable.Empty<NuGetVersion>();
            }
        }

        /// <summary>
        /// The best version of the package the source has for the range (the lowest that satisfies it).
        /// </summary>
        public async Task<LibraryIdentity> FindLibraryAsync(LibraryRange libraryRange, NuGetFramework targetFramework, SourceCacheContext cacheContext, ILogger logger, CancellationToken cancellationToken)
        {
            if ((libraryRange.TypeConstraint & LibraryDependencyTarget.Package) == 0)
                return null;
            // Each lookup asks the source again, and only the resource itself is cached; the NuGet
            // class also caches found libraries and dependency infos per provider, which this stub
            // does not.
            var versions = await GetAllVersionsAsync(libraryRange.Name, cacheContext, logger, cancellationToken).ConfigureAwait(false);
            var range = libraryRange.VersionRange ?? VersionRange.All;
            var best = range.FindBestMatch(versions);
            return best != null ? new LibraryIdentity(libraryRange.Name, best, LibraryType.Package) : null;
        }

        public async Task<LibraryDependencyInfo> GetDependenciesAsync(LibraryIdentity libraryIdentity, NuGetFramework targetFramework, SourceCacheContext cacheContext, ILogger logger, CancellationToken cancellationToken)
        {
            var r = await GetResourceAsync(cancellationToken).ConfigureAwait(false);
            var info = r != null ? await r.GetDependencyInfoAsync(libraryIdentity.Name, libraryIdentity.Version, cacheContext, logger, cancellationToken).ConfigureAwait(false) : null;
            if (info == null)
                return LibraryDependencyInfo.CreateUnresolved(libraryIdentity, targetFramework);
            var group = NuGetFrameworkUtility.GetNearest(info.DependencyGroups, targetFramework, g => g.TargetFramework);
            var dependencies = (group?.Packages ?? Enumerable.Empty<PackageDependency>())
                .Select(p => new LibraryDependency { LibraryRange = new LibraryRange(p.Id, p.VersionRange, LibraryDependencyTarget.Package) })
                .ToList();
            return LibraryDependencyInfo.Create(libraryIdentity, targetFramework, dependencies);
        }

        public async Task<IPackageDownloader> GetPackageDownloaderAsync(PackageIdentity packageIdentity, SourceCacheContext cacheContext, ILogger logger, CancellationToken cancellationToken)
        {
            var r = await GetResourceAsync(cancellationToken).ConfigureAwait(false);
            return await r.GetPackageDownloaderAsync(packageIdentity, cacheContext, logger, cancellationToken).ConfigureAwait(false);
        }
    }
}
