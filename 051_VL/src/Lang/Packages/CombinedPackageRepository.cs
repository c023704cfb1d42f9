/*
 * Merges a directory-based package repository with a deps.json-based one into a single repository.
 * Provider and directory come from the main repository, while the dependency context and resolver
 * are built from the backup's deps.json data.
 */
using System.Collections.Immutable;
using VL.Core;
using Microsoft.Extensions.DependencyModel;

namespace VL.Lang.Packages
{
    sealed class CombinedPackageRepository : PackageRepository
    {
        readonly DirectoryPackageRepository mainRepo;
        readonly DepsJsonPackageRepository backupRepo;

        public CombinedPackageRepository(DirectoryPackageRepository mainRepo, DepsJsonPackageRepository backupRepo) : base(mainRepo.PackageProvider, mainRepo.Directory)
        {
            this.mainRepo = mainRepo;
            this.backupRepo = backupRepo;

            // The backup's packages are copied first and main entries are written over them. So if
            // both contain key "X", the main repository's PackageInfo for "X" ends up in Packages.
            var builder = backupRepo.Packages.ToBuilder();
            foreach (var (key, value) in mainRepo.Packages)
                builder[key] = value;

            Packages = builder.ToImmutable();
            Resolver = new DependencyResolver(this, backupRepo.DependencyContext, backupRepo.AssemblyFile);
        }

        public override ImmutableDictionary<string, PackageInfo> Packages { get; }
        internal override DependencyContext DependencyContext => backupRepo.DependencyContext;
        internal override DependencyResolver Resolver { get; }
    }
}
