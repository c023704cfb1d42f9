/*
 * A NuGet package dependency is tied to a package resolution result kept in its green node. Once a
 * package is resolved, the referenced document path is that package's folder plus the package id
 * with a ".vl" extension. The document is then looked up in the solution's document map. Without a
 * resolved package, the path and the document are both null.
 */
using System;
using System.IO;
using NuGet.Versioning;
using VL.Lang.Packages;
using VL.Model.Internal;

namespace VL.Model
{
    public class NugetDependency : Dependency
    {
        internal NugetDependency(Compound parent, VL.Model.Internal.Dependency green, NugetDependency previous, bool inBatchUpdate)
            : base(parent, previous, green, inBatchUpdate)
        {
        }
        
        internal new VL.Model.Internal.NugetDependency Green => base.Green as VL.Model.Internal.NugetDependency;

        public string PackageId => Green.Location;

        public NuGetVersion Version => Green.Version;
        
        public PackageInfo Package => Green.Package;

        public string PackageResolveError => Green.PackageResolveError;
        
        public override Document ReferencedDocument 
        {
            get
            {
                var filePath = GetReferencedDocumentFilePath();
                if (filePath != null)
                    return Solution?.DocumentMap.ValueOrDefault(filePath);
                return null;
            }
        }

        public override string ToString() => $"{nameof(NugetDependency)}: {Location}";

        internal override string GetReferencedDocumentFilePath()
        {
            if (Package != null)
            {
                // For example, package id "Foo" in folder P gives P/Foo.vl.
                return Path.Combine(Package.PackagePath, PackageId + ".vl");
            }
            return null;
        }

        public NugetDependency WithPackage(PackageInfo value) => this.WithGreen(Green.WithPackage(value));

        public NugetDependency WithPackageResolveError(string value) => this.WithGreen(Green.WithPackageResolveError(value));

        /// <summary>
        /// The location argument is ignored here, and the file path is the resolved package folder.
        /// </summary>
        protected override string GetFilePath(string locationPath) => Package?.PackagePath;
    }
}
