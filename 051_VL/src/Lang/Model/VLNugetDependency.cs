/*
 * A dependency on a NuGet package, given by id and an optional version. The package is supplied or
 * looked up lazily in the assembly loader's repository, and validity, summary, authors, details
 * and file path all come from that lookup.
 */
using System;
using System.Linq;
using NuGet;
using NuGetAssemblyLoader;

namespace VL.Lang.Model
{
    public sealed class VLNugetDependency: VLDependency
    {
        private readonly Lazy<IPackage> _package;

        internal VLNugetDependency(string packageId, SemanticVersion version, IPackage package = null)
            : base(packageId, null)
        {
            PackageId = packageId;
            Version = version;
            // A supplied package is used as it is. Otherwise the first access searches the
            // repository, by exact version when one is given.
            if (package != null)
                _package = new Lazy<IPackage>(() => package);
            else
                _package = new Lazy<IPackage>(() => version != null ? AssemblyLoader.Repository.FindPackage(packageId, version) : AssemblyLoader.Repository.FindPackage(packageId));
        }

        public string PackageId { get; }

        public SemanticVersion Version { get; }

        public IPackage Package => _package.Value;

        public string Summary => Package?.Summary;

        public string Authors => IsValid ? string.Join(", ", Package.Authors) : null;

        public override bool IsValid => Package != null;

        public override string Details => IsValid ?
            Package.Description : 
            $"Couldn't find package {PackageId} ({Version}).";

        /// <summary>
        /// The filename argument is not used; the path of the whole package is returned, or null
        /// when the package was not found.
        /// </summary>
        protected override string FindFile(string filename)
        {
            if (Package != null)
                return AssemblyLoader.GetPathOfPackage(Package);

            return null;
        }
    }
}
