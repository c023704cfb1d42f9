/*
 * Maps assembly names and native DLL names to file paths using a DependencyContext read from an
 * assembly's deps file and the packages of the owning repository. A locally available package from
 * the provider with the same library name overrides the repository's package. Each public lookup
 * scans the context's libraries for an asset whose file name matches and picks the local package
 * if there is one, otherwise the repository's. It then either asks the .NET
 * AssemblyDependencyResolver built on the assembly file or searches the package's own files.
 * Managed lookups are memoized per assembly name, while native lookups are recomputed on every
 * call.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Loader;
using System.Text.RegularExpressions;
using Microsoft.CodeAnalysis;
using Microsoft.Extensions.DependencyModel;
using NuGet.Packaging.Core;

namespace VL.Lang.Packages
{
    sealed class DependencyResolver
    {
        readonly PackageProvider packageProvider;
        readonly string assemblyFile;
        readonly PackageRepository repository;
        readonly Lazy<AssemblyDependencyResolver> assemblyDependencyResolver;

        /// <summary>
        /// Memo of runtime lookups keyed by simple assembly name and the local-only flag. Null
        /// results are stored too, so a miss is not retried for the life of this resolver.
        /// </summary>
        readonly ConcurrentDictionary<(string, bool), string> _runtimeCache = new();
        /// <summary>
        /// Memo of compile-time lookups keyed by simple assembly name only, with null results
        /// cached in the same way.
        /// </summary>
        readonly ConcurrentDictionary<string, string> _compilationCache = new();

        public DependencyResolver(PackageRepository repository, DependencyContext dependencyContext, string assemblyFile)
        {
            packageProvider = repository.PackageProvider;
            this.repository = repository;
            this.assemblyFile = assemblyFile;
            Context = dependencyContext;
            Directory = Path.GetDirectoryName(assemblyFile);

            // The .NET resolver is only set up when the assembly file exists, and is only built on
            // first use. Otherwise the field stays null and the resolver-based steps are skipped
            // through the null-conditional calls.
            if (File.Exists(assemblyFile))
                this.assemblyDependencyResolver = new Lazy<AssemblyDependencyResolver>(() => new AssemblyDependencyResolver(assemblyFile));
        }

        public string Directory { get; }

        public DependencyContext Context { get; }

        private AssemblyDependencyResolver AssemblyDependencyResolver => assemblyDependencyResolver?.Value;

        public string ResolveRuntimeAssemblyToPath(AssemblyName assemblyName, bool loadFromLocalDirectoryOnly)
        {
            // The version, culture and public key of the requested name play no part, so two
            // requests that differ only in version share one cached path. Under concurrent first
            // calls the factory may run more than once, but only one result is kept.
            return _runtimeCache.GetOrAdd((assemblyName.Name, loadFromLocalDirectoryOnly), x => resolve(assemblyName));

            string resolve(AssemblyName assemblyName)
            {
                // The first asset whose file name without extension matches decides the outcome.
                // Later libraries are not consulted, even when this one yields null.
                foreach (var lib in Context.RuntimeLibraries)
                {
                    foreach (var assets in lib.RuntimeAssemblyGroups)
                    {
                        foreach (var asset in assets.AssetPaths)
                        {
                            if (string.Equals(assemblyName.Name, Path.GetFileNameWithoutExtension(asset), StringComparison.OrdinalIgnoreCase))
                            {
                                // As in the compile and native paths, a library absent from the
                                // repository yields null here.
                                var package = repository.Packages.ValueOrDefault(lib.Name);
                                // A package known to the provider's local packages under the same
                                // library name takes precedence over the one recorded for the
                                // repository.
                                var localPackage = packageProvider.LocalPackages.ValueOrDefault(lib.Name) ?? package;
                                if (localPackage is null)
                                    return null;

                                // With no local override, localPackage is the repository package
                                // itself and the versions are equal, so the deps-based runtime
                                // resolver is tried first. A local package of a different version
                                // skips that resolver and goes straight to the package-file
                                // search.
                                if (localPackage?.Version == package?.Version)
                                {
                                    // Exact version match - use the .NET runtime resolver
                                    var path = AssemblyDependencyResolver?.ResolveAssemblyToPath(assemblyName);
                                    if (path != null)
                                        return path;
                                }

                                // if not found, try to find an assembly with the name in some known locations
                                if (!loadFromLocalDirectoryOnly)
                                {
                                    // Otherwise, try to load the asset directly in the package (used to redirect missing SharpDX 4.2 path)
                                    var path = AssetToPath(lib, localPackage, asset, assemblyName);
                                    if (path != null)
                                        return path;
                                }

                                return null;
                            }
                        }
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Mirrors the runtime lookup but over compile libraries. There is no .NET resolver step,
        /// so a matching asset always goes through the package-file search.
        /// </summary>
        public string ResolveCompilationAssemblyToPath(AssemblyName assemblyName)
        {
            return _compilationCache.GetOrAdd(assemblyName.Name, _ => resolve(assemblyName));

            string resolve(AssemblyName assemblyName)
            {
                foreach (var lib in Context.CompileLibraries)
                {
                    foreach (var assembly in lib.Assemblies)
                    {
                        if (string.Equals(assemblyName.Name, Path.GetFileNameWithoutExtension(assembly), StringComparison.OrdinalIgnoreCase))
                        {
                            var package = repository.Packages.ValueOrDefault(lib.Name);
                            var localPackage = packageProvider.LocalPackages.ValueOrDefault(lib.Name) ?? package;
                            if (localPackage is null)
                                return null;

                            return AssetToPath(lib, localPackage, assembly, assemblyName);
                        }
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Finds a native DLL by exact file name, extension included. Only native groups with no
        /// runtime or with a Windows runtime for the process architecture are considered.
        /// </summary>
        public string ResolveUnmanagedDllToPath(string unmanagedDllName)
        {
            // These are the subfolders of the deployed directory to probe, in order, where the
            // empty entry probes the directory itself. Any architecture other than x64 or Arm64
            // throws.
            static string[] GetNativeFolders()
            {
                switch (RuntimeInformation.ProcessArchitecture)
                {
                    case Architecture.X64:
                        return ["", "win-x64", "x64"];
                    case Architecture.Arm64:
                        return ["", "win-arm64", "arm64"];
                    default:
                        throw new PlatformNotSupportedException();
                }
            }

            foreach (var lib in Context.RuntimeLibraries)
            {
                foreach (var assets in lib.NativeLibraryGroups)
                {
                    if (IsRuntime(assets.Runtime))
                    {
                        foreach (var asset in assets.AssetPaths)
                        {
                            if (string.Equals(unmanagedDllName, Path.GetFileName(asset), StringComparison.OrdinalIgnoreCase))
                            {
                                var package = repository.Packages.ValueOrDefault(lib.Name);
                                var localPackage = packageProvider.LocalPackages.ValueOrDefault(lib.Name) ?? package;
                                if (localPackage is null)
                                    return null;

                                // Here the override test is by reference, so the .NET resolver and
                                // deployed-folder probe are used only when the local package is
                                // the very same object as the repository's. A distinct object,
                                // even with an equal version, takes the package-file path instead.
                                if (ReferenceEquals(localPackage, package))
                                {
                                    var path = AssemblyDependencyResolver?.ResolveUnmanagedDllToPath(unmanagedDllName);
                                    if (path != null)
                                        return path;

                                    // Otherwise, check the deployed directory
                                    foreach (var folders in GetNativeFolders())
                                    {
                                        // For example, on x64 with foo.dll this checks Directory,
                                        // then Directory/win-x64, then Directory/x64, and returns
                                        // the first file found. An existing folder without the
                                        // file moves on to the next one.
                                        var folder = Path.Combine(Directory, folders);
                                        if (System.IO.Directory.Exists(folder))
                                        {
                                            foreach (string file in System.IO.Directory.EnumerateFiles(folder, unmanagedDllName))
                                                return file;
                                        }
                                    }
                                    return null;
                                }
                                else
                                    return NativeAssetToPath(lib, localPackage, asset);
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Turns a path into null when no file exists there, so a listed but absent file is
        /// reported as unresolved.
        /// </summary>
        static string FileOrNull(string filePath)
        {
            if (File.Exists(filePath))
                return filePath;
            return null;
        }

        /// <summary>
        /// Maps a runtime asset path from the deps file to a file inside the package. A file listed
        /// under the exact package path wins outright. If that file is missing on disk, null is
        /// returned without running the fallback search.
        /// </summary>
        static string AssetToPath(RuntimeLibrary lib, PackageInfo package, string asset, AssemblyName assemblyName)
        {
            // Redirect SharpDX 4.2 DLLs - which are delivered in the lib folder - to the corresponding ones in 4.1 - which are in the bin folder
            if (OperatingSystem.IsWindows() && package.Id.StartsWith("SharpDX.") && package.Version.Major == 4 && package.Version.Minor == 2)
                asset = "lib/net45/" + Path.GetFileName(asset);

            // Find a match as referenced in the .deps file
            var file = package.Files.FirstOrDefault(f => f.PackagePath == asset);
            if (file != null)
                return FileOrNull(file.AbsolutePath);

            // Search in all folders then try to find by assembly identity
            foreach (var f in package.Files.Where(f => f.PackagePath.StartsWith("lib/") || f.PackagePath.StartsWith("runtimes/"))
                .OrderBy(f => f.PackagePath.Contains("net8.0") ? 0 : 1)
                .ThenBy(f => f.PackagePath.StartsWith("runtimes/") ? 0 : 1))
            {
                // Candidates come from lib/ and runtimes/, with net8.0 paths first and, within
                // each group, runtimes/ before lib/. For example, runtimes/win/lib/net8.0/A.dll
                // comes before lib/net8.0/A.dll, which comes before lib/netstandard2.0/A.dll. The
                // first file whose assembly identity name matches is returned, whatever its file
                // name.
                if (AssemblyUtils.TryGetAssemblyIdentity(f.AbsolutePath, out var id))
                {
                    if (string.Equals(id.Name, assemblyName.Name, StringComparison.OrdinalIgnoreCase))
                        return f.AbsolutePath;
                }
            }

            return null;
        }

        /// <summary>
        /// Compile-time counterpart of the runtime mapping, with the same exact-path rule. The
        /// fallback instead searches lib/ and ref/, preferring ref/ after the net8.0 ordering, so
        /// ref/net8.0/A.dll comes before lib/net8.0/A.dll.
        /// </summary>
        static string AssetToPath(CompilationLibrary lib, PackageInfo package, string assembly, AssemblyName assemblyName)
        {
            // Find a match as referenced in the .deps file
            var file = package.Files.FirstOrDefault(f => f.PackagePath == assembly);
            if (file != null)
                return FileOrNull(file.AbsolutePath);

            // Search in all folders then try to find by assembly identity (for projects and tools services that might have extra compile libs)
            foreach (var f in package.Files.Where(f => f.PackagePath.StartsWith("lib/") || f.PackagePath.StartsWith("ref/"))
                .OrderBy(f => f.PackagePath.Contains("net8.0") ? 0 : 1)
                .ThenBy(f => f.PackagePath.StartsWith("ref/") ? 0 : 1))
            {
                if (AssemblyUtils.TryGetAssemblyIdentity(f.AbsolutePath, out var id))
                {
                    if (string.Equals(id.Name, assemblyName.Name, StringComparison.OrdinalIgnoreCase))
                        return f.AbsolutePath;
                }
            }

            return null;
        }

        /// <summary>
        /// Native assets are matched only by exact package path, with no identity-based fallback.
        /// </summary>
        internal static string NativeAssetToPath(RuntimeLibrary lib, PackageInfo package, string asset)
        {
            // Find a match as referenced in the .deps file
            var file = package.Files.FirstOrDefault(f => f.PackagePath == asset);
            if (file != null)
                return FileOrNull(file.AbsolutePath);

            return null;
        }

        /// <summary>
        /// A null or empty runtime id counts as portable and always matches. Otherwise the id must
        /// start with win and end with the process architecture, so on x64 win-x64 matches while
        /// linux-x64 and win-arm64 do not.
        /// </summary>
        internal static bool IsRuntime(string rid) => string.IsNullOrEmpty(rid) || (rid.StartsWith("win") && IsCurrentArchitecture(rid));

        /// <summary>
        /// Throws PlatformNotSupportedException for architectures other than x64 and Arm64, and
        /// this propagates out of the native lookup.
        /// </summary>
        internal static bool IsCurrentArchitecture(string rid)
        {
            switch (RuntimeInformation.ProcessArchitecture)
            {
                case Architecture.X64:
                    return rid.EndsWith("x64");
                case Architecture.Arm64:
                    return rid.EndsWith("arm64");
                default:
                    throw new PlatformNotSupportedException();
            }
        }

        static Regex Rid = new Regex("/(?<name>[a-z0-9]+)\\.?(?<version>[0-9]+)?-(?<arch>.*)(-(?<qualifiers>.*))?/gm", RegexOptions.Compiled);
    }
}
