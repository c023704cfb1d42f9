/*
 * Builds a package repository from the runtime libraries listed in an assembly's deps file, one
 * PackageInfo per library name, plus a DependencyResolver over the same context for path lookups.
 * Each library is taken from the global packages folder when that is allowed and the package is
 * found there. Otherwise it becomes a package rooted at the assembly's directory, carrying the
 * runtime library and the compile library of the same name.
 */
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using Microsoft.Extensions.DependencyModel;
using NuGet.Packaging.Core;
using NuGet.Versioning;

namespace VL.Lang.Packages
{
    sealed class DepsJsonPackageRepository : PackageRepository
    {
        public override ImmutableDictionary<string, PackageInfo> Packages { get; }

        internal override DependencyContext DependencyContext { get; }

        /// <summary>
        /// Full path to assembly which a <see cref="DependencyContext"/> corresponds to
        /// </summary>
        public string AssemblyFile { get; }

        internal override DependencyResolver Resolver { get; }

        /// <summary>
        /// The packages the deps file of an assembly lists, found beside the assembly (or, when allowed,
        /// in the global packages folder).
        /// </summary>
        public DepsJsonPackageRepository(PackageProvider packageProvider, DependencyContext dependencyContext, string assemblyFile, bool allowToAccessGlobalPackagesFolder = true)
            : base(packageProvider, Path.GetDirectoryName(assemblyFile))
        {
            DependencyContext = dependencyContext;
            AssemblyFile = assemblyFile;
            var compilationLibs = dependencyContext.CompileLibraries.ToLookup(l => l.Name);
            var builder = ImmutableDictionary.CreateBuilder<string, PackageInfo>();
            // Entries are keyed by runtime library name, and if a name repeats, the later library
            // overwrites the earlier entry.
            foreach (var lib in dependencyContext.RuntimeLibraries)
                builder[lib.Name] = CreatePackageFromLibrary(lib, allowToAccessGlobalPackagesFolder, packageProvider, this, compilationLibs);
            Packages = builder.ToImmutable();
            // The resolver looks up packages through this repository's Packages, which is complete
            // by this point.
            Resolver = new DependencyResolver(this, dependencyContext, assemblyFile);
        }

        PackageInfo CreatePackageFromLibrary(RuntimeLibrary lib, in bool allowToAccessGlobalPackagesFolder, in PackageProvider packageProvider, in DepsJsonPackageRepository repository, in ILookup<string, CompilationLibrary> compilationLibs)
        {
            if (allowToAccessGlobalPackagesFolder)
            {
                // Prefer global packages if possible
                if (lib.Type == "package" || lib.Type == "runtimepack")
                {
                    var name = lib.Name;
                    // The runtimepack. prefix is stripped before the lookup, so
                    // runtimepack.Microsoft.NETCore.App.Runtime.win-x64 is searched as
                    // Microsoft.NETCore.App.Runtime.win-x64.
                    if (lib.Type == "runtimepack" && lib.Name.StartsWith("runtimepack."))
                        name = lib.Name.Substring("runtimepack.".Length);

                    if (packageProvider.TryGetPackageFromGlobalPackagesFolder(name, lib.Version, out var result))
                        return result;
                }
            }

            // Non-package libraries, and packages not found in the global folder, fall back to a
            // package in the assembly's directory. The version string must parse as a NuGet
            // version. A missing compile library gives an empty lookup group, so
            // CompilationLibrary becomes null.
            return new PackageInfo(packageProvider, new PackageIdentity(lib.Name, new NuGetVersion(lib.Version)), Directory, null, null, null, false, true, null)
            {
                CompilationLibrary = compilationLibs[lib.Name].FirstOrDefault(),
                RuntimeLibrary = lib
            };
        }
    }
}
