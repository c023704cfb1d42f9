/*
 * Abstract base for package repositories, with a factory that picks a concrete repository from a
 * directory's layout. Create first looks for a "dependencies" subfolder holding a deps.json with a
 * matching assembly, and combines it with a directory repository for the path itself. Failing
 * that, it tries a deps.json directly in the path, allowing access to the global packages folder.
 * Otherwise it falls back to a plain directory repository. getAssemblyPath finds the assembly next
 * to a deps.json file by shared name.
 */
using Microsoft.Extensions.DependencyModel;
using NuGet.ProjectModel;
using NuGet.Versioning;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Versioning;
using System.Collections.Immutable;
using VL.Core.Import;
using VL.Core;

namespace VL.Lang.Packages
{
    public abstract class PackageRepository
    {
        public abstract ImmutableDictionary<string, PackageInfo> Packages { get; }

        internal abstract DependencyContext DependencyContext { get; }

        internal abstract DependencyResolver Resolver { get; }

        public static PackageRepository Create(PackageProvider packageProvider, string path)
        {
            // This type of repository has priority over the others
            var dependenciesPath = System.IO.Path.Combine(path, "dependencies");
            // The repository built from the dependencies subfolder is not allowed to use the
            // global packages folder.
            if (System.IO.Directory.Exists(dependenciesPath) && tryCreateDepsJsonRepository(dependenciesPath, false, out var dependenciesRepository))
            {
                return new CombinedPackageRepository(new DirectoryPackageRepository(packageProvider, path), dependenciesRepository);
            }

            if (tryCreateDepsJsonRepository(path, true, out var repo))
            {
                return repo;
            }

            return new DirectoryPackageRepository(packageProvider, path);

            bool tryCreateDepsJsonRepository(string path, bool allowToAccessGlobalPackagesFolder, [NotNullWhen(true)] out DepsJsonPackageRepository? repository)
            {
                // Only the first *.deps.json match is used, and the order in which files are
                // enumerated depends on the file system.
                var depsFile = System.IO.Directory.EnumerateFiles(path, "*.deps.json").FirstOrDefault();
                if (depsFile != null)
                {
                    // The dependency context is built before the assembly check and is dropped if
                    // no matching assembly exists.
                    var dependencyContext = DependencyContextUtils.Create(depsFile);

                    var assemblyPath = getAssemblyPath(depsFile);
                    if (assemblyPath != null)
                    {
                        repository = new DepsJsonPackageRepository(packageProvider, dependencyContext, assemblyPath, allowToAccessGlobalPackagesFolder);
                        return true;
                    }
                }

                repository = null;
                return false;
            }
        }

        internal static string? getAssemblyPath(string depsJsonFile)
        {
            var assemblyDir = System.IO.Path.GetDirectoryName(depsJsonFile);
            var assemblyFileNameWithoutExt = System.IO.Path.GetFileNameWithoutExtension(depsJsonFile);
            foreach (var ext in AssemblyUtils.AssemblyExtensions)
            {
                // For "MyLib.deps.json", GetFileNameWithoutExtension gives "MyLib.deps", and
                // ChangeExtension with ".dll" gives "MyLib.dll". The first extension in the list
                // that matches an existing file wins.
                var assemblyPath = System.IO.Path.Combine(assemblyDir, System.IO.Path.ChangeExtension(assemblyFileNameWithoutExt, ext));
                if (File.Exists(assemblyPath))
                {
                    return assemblyPath;
                }
            }
            return null;
        }

        public PackageRepository(PackageProvider packageProvider, string directory)
        {
            PackageProvider = packageProvider;
            Directory = directory;
        }

        public PackageProvider PackageProvider { get; }

        public string Directory { get; }

        /// <summary>
        /// Set once at initialization; IsUser is always its opposite.
        /// </summary>
        public bool IsSystem { get; init; }

        public bool IsUser => !IsSystem;
    }
}
