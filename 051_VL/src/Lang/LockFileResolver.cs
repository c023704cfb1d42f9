extern alias Ix;
using static Ix::System.Linq.EnumerableEx;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Loader;
using Microsoft.CodeAnalysis;
using Microsoft.Extensions.DependencyModel;
using Microsoft.Extensions.Logging;
using NuGet.Configuration;
using NuGet.Frameworks;
using NuGet.Packaging;
using NuGet.Packaging.Core;
using NuGet.ProjectModel;
using NuGet.Protocol.Core.Types;
using NuGet.Versioning;
using VL.Lang.Packages;

namespace VL.Lang
{
    sealed class LockFileResolver
    {
        public PackageProvider PackageProvider { get; }
        public LockFile LockFile { get; }
        public ImmutableHashSet<string> ProjectFiles { get; }
        public ImmutableHashSet<string> AssemblyFiles { get; }
        public ILogger Logger { get; }

        readonly ImmutableArray<DependencyResolver> sourcePackageResolvers;
        readonly ImmutableArray<DependencyResolver> fallbackResolvers;

        ILookup<string, LockFileLibrary>? libs;
        readonly Dictionary<string, string?> libPaths = new Dictionary<string, string?>();
        readonly Dictionary<string, string> dependencies = new Dictionary<string, string>();
        readonly HashSet<string> dependencyDirs = new HashSet<string>();

        static bool onnxRuntimeLoaded;
        static bool cimguiLoaded;

        public LockFileResolver(
            PackageProvider packageProvider,
            LockFile lockFile,
            ImmutableHashSet<string> projectFiles,
            ImmutableHashSet<string> assemblyFiles)
        {
            PackageProvider = packageProvider;
            LockFile = lockFile;
            ProjectFiles = projectFiles;
            AssemblyFiles = assemblyFiles;
            Logger = packageProvider.Logger;

            var compositionResolvers = ImmutableArray.CreateBuilder<DependencyResolver>();

            // Gather source package resolvers
            var allLibraries = lockFile.Libraries
                .Select(l => l.Name)
                .StartWith("VL.Stride");

            // We only care about source packages referenced by the lock file - if there are indirect ones, then they will be referenced directly by .vl files or cs files
            // This means we can ignore source references made by direct NuGet references
            foreach (var package in GetPackages(allLibraries, new HashSet<string>()))
            {
                if (package.DependencyResolver != null)
                    compositionResolvers.Add(package.DependencyResolver);
            }

            sourcePackageResolvers = compositionResolvers.ToImmutable();

            // Gather fallback resolvers
            var nativeResolvers = ImmutableArray.CreateBuilder<DependencyResolver>();
            foreach (var r in packageProvider.Repositories)
            {
                if (r.Resolver != null)
                    nativeResolvers.Add(r.Resolver);
            }
            fallbackResolvers = nativeResolvers.ToImmutable();

            // Resolve OnnxRuntime
            if (!onnxRuntimeLoaded)
            {
                // Any library whose name starts with this prefix counts, case-insensitively, so
                // every variant of the package triggers the load.
                if (lockFile.Libraries.FirstOrDefault(l => l.Name.StartsWith("Microsoft.ML.OnnxRuntime", StringComparison.OrdinalIgnoreCase)) is { } onnxruntime)
                {
                    onnxRuntimeLoaded = true;
                    try
                    {
                        var file = ResolveNativeDllToPath("onnxruntime.dll");
                        // Might not be found since there is also onnxruntime_providers_xyz.dll
                        if (file != null)
                            NativeLibrary.Load(file);
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            // Resolve cimgui
            if (!cimguiLoaded)
            {
                // Unlike OnnxRuntime, only an exact, case-insensitive name match triggers the
                // load.
                if (lockFile.Libraries.FirstOrDefault(l => string.Equals(l.Name, "VL.ImGui", StringComparison.OrdinalIgnoreCase)) is { } imgui)
                {
                    cimguiLoaded = true;
                    try
                    {
                        var file = ResolveNativeDllToPath("cimgui.dll");
                        if (file != null)
                            NativeLibrary.Load(file);
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            // Depth-first over LocalPackages: dependencies are yielded before the package that
            // needs them. The shared visited set keeps each id to one visit and stops cycles; ids
            // not installed locally are dropped together with their own dependencies.
            IEnumerable<PackageInfo> GetPackages(IEnumerable<string> packages, HashSet<string> visited)
            {
                foreach (var packageId in packages)
                {
                    if (visited.Add(packageId) && packageProvider.LocalPackages.TryGetValue(packageId, out var package))
                    {
                        var dependencyIds = package.DependencyGroups
                            .SelectMany(g => g.Packages)
                            .Select(p => p.Id);
                        foreach (var dependency in GetPackages(dependencyIds, visited))
                            yield return dependency;

                        yield return package;
                    }
                }
            }
        }

        public IEnumerable<PackageInfo> GetRestoredPackages(IEnumerable<PackageIdentity> packageIds)
        {
            foreach (var p in packageIds)
            {
                if (TryGetPackage(p.Id, out var package))
                {
                    yield return package;
                    if (package.ExtensionPackage != null)
                        yield return package.ExtensionPackage;
                }
            }
        }

        public bool TryGetPackage(string packageId, [NotNullWhen(true)] out PackageInfo? package)
        {
            // A package missing from the lock file is still looked up, with a null version,
            // leaving the choice of version to the provider.
            NuGetVersion? version = null;
            if (TryGetLibrary(packageId, out var lib))
                version = lib.Version;

            return PackageProvider.TryGetPackage(new PackageIdentity(packageId, version), out package);
        }

        public bool TryGetLibrary(string packageId, [NotNullWhen(true)] out LockFileLibrary? library)
        {
            // The lookup is built once on first use; later changes to LockFile.Libraries are not
            // seen. Names compare case-insensitively and the first entry wins if a name repeats.
            var l = libs ?? (libs = LockFile.Libraries.ToLookup(l => l.Name, StringComparer.OrdinalIgnoreCase));
            if (l.Contains(packageId))
            {
                library = l[packageId].First();
                return true;
            }
            else
            {
                library = null;
                return false;
            }
        }

        public bool TryGetLocalPath(string packageId, [NotNullWhen(true)] out string? packagePath)
        {
            // Results are cached per id, including misses as null, so a failed lookup is never
            // retried for this instance.
            if (!libPaths.TryGetValue(packageId, out packagePath))
            {
                // Check if a local .vl package exists with this name
                if (PackageProvider.LocalPackages.TryGetValue(packageId, out var package))
                {
                    packagePath = package.PackagePath;
                    libPaths[packageId] = packagePath;
                }
                else
                {
                    // First try to resolve the library from the lock file
                    var basePath = LockFile.PackageFolders[0].Path;
                    if (TryGetLibrary(packageId, out var lib))
                    {
                        if (lib.Type == "package")
                        {
                            // Lock file paths use '/'; e.g. "foo/1.0.0" under basePath becomes
                            // basePath\foo\1.0.0 on Windows.
                            packagePath = Path.Combine(basePath, lib.Path.Replace('/', Path.DirectorySeparatorChar));
                            libPaths[packageId] = packagePath;
                        }
                        else if (lib.Type == "project")
                        {
                            // Only used for VL.Stride in the moment, and there we want the VL project folder. Not the one where the .csproj lies.
                            packagePath = Path.GetDirectoryName(lib.MSBuildProject);
                            libPaths[packageId] = packagePath;
                        }
                        else
                        {
                            // Unsupported type (package reference in SDK dependencies oder similiar)
                            packagePath = null;
                            libPaths[packageId] = null;
                        }
                    }
                    else
                    {
                        packagePath = null;
                        libPaths[packageId] = null;
                    }
                }
            }
            return packagePath is not null;
        }

        public string? GetLocalAssemblyBasePath(LockFileTargetLibrary targetLibrariy)
        {
            if (TryGetLocalPath(targetLibrariy.Name, out var basePath))
            {
                return basePath;
            }
            else if (targetLibrariy.Type == "project")
            {
                return PackageProvider.BasePath;
            }
            return null;
        }

        public bool TryGetAssemblyFile(string? basePath, string assemblyNameOrPath, [NotNullWhen(true)] out string? assemblyFile)
        {
            var isAssemblyFile = AssemblyUtils.IsAssemblyFile(assemblyNameOrPath);
            // A file path becomes an identity from its file name alone, e.g. "lib/Foo.dll" gives
            // the name "Foo"; only a file path passes basePath and the path on as fallbacks.
            var reference = new AssemblyIdentity(
                isAssemblyFile ? Path.GetFileNameWithoutExtension(assemblyNameOrPath) : assemblyNameOrPath);
            if (isAssemblyFile)
            {
                assemblyFile = ResolveAssemblyToPath(reference, false, basePath, assemblyNameOrPath);
            }
            else
            {
                assemblyFile = ResolveAssemblyToPath(reference, false);
            }
            return assemblyFile != null;
        }

        /// <summary>
        /// Registers the assembly as a dependency based on the identity found in the file
        /// </summary>
        void RegisterDependency(string assemblyFile)
        {
            if (AssemblyUtils.TryGetAssemblyIdentity(assemblyFile, out var assemblyIdentity))
            {
                RegisterDependency(assemblyFile, assemblyIdentity);
            }
        }

        /// <summary>
        /// Registers the assembly as a dependency based on the given identity
        /// </summary>
        void RegisterDependency(string assemblyFile, AssemblyIdentity assemblyIdentity)
        {
            // The last file registered for a simple name replaces any earlier one.
            dependencies[assemblyIdentity.Name] = assemblyFile;
            dependencyDirs.Add(Path.GetDirectoryName(assemblyFile));
        }

        /// <summary>
        /// Resolves a type with a matching runtime assembly to an assembly path - or null if not possible
        /// </summary>
        public string? ResolveAssemblyToPath(AssemblyName assemblyName)
        {
            if (!AssemblyIdentity.TryParseDisplayName(assemblyName.FullName, out var reference))
                return null;

            return ResolveAssemblyToPath(
                reference,
                isRuntimeAssembly: true);
        }

        /// <summary>
        /// Resolves a type with a matching runtime assembly to an assembly path - or null if not possible
        /// </summary>
        public string? ResolveAssemblyToPath(AssemblyIdentity reference, bool isRuntimeAssembly, string? basePath = null, string? relativePath = null)
        {
            if (!isRuntimeAssembly)
            {
                // Well, CS files target netstandard2 normally - but people could change this so that the projects does not reference such a package
                foreach (var (_, _, localAssemblyPath) in PackageProvider.LibrariesByAssemblyName[reference.Name])
                    return localAssemblyPath;
            }

            if (reference.Name.EndsWith(".vl"))
            {
                // New file dependency (analyzer) extraction code passes the file name as assembly name ¯\_(ツ)_/¯
                var vlName = Path.GetFileNameWithoutExtension(reference.Name);
                if (PackageProvider.LocalPackages.TryGetValue(vlName, out var localPackage))
                {
                    if (localPackage.VLAssembly != null)
                        return localPackage.VLAssembly.FullName;
                }
            }

            AssemblyName assemblyName;
            try
            {
                // Rebuilt from the display name without the full key; a name that AssemblyName
                // rejects makes the lookup fail with null rather than throw.
                assemblyName = new AssemblyName(reference.GetDisplayName(fullKey: false));
            }
            catch
            {
                return null;
            }

            // Check if an external resolver can resolve the location (used by VL.Core & VL.Stride to e.g. load VL generated assemblies from memory when VS launches VL)
            // First check all source packages
            // This has to be done at first for explicit OnnxRuntime references as they could exist in the nuget global package path but applications might want to resolve them from elsewhere
            // This can't be done in the fallback resolvers as those are VL.Core & VL.Stride - which should never have been loaded if the below nuget global package path exists
            // On macOS & Linxu the "SNI" resolver is ahead of the "PCL" resolver - so we need to "filter out" the OnnxRuntime package coming through the nuget global package path
            var path =
                ResolveFromResolvers(sourcePackageResolvers, assemblyName, isRuntimeAssembly, loadFromLocalDirectoryOnly: true) ??
                ResolveFromResolvers(fallbackResolvers, assemblyName, isRuntimeAssembly, loadFromLocalDirectoryOnly: true) ??
                ResolveFromResolvers(sourcePackageResolvers, assemblyName, isRuntimeAssembly, loadFromLocalDirectoryOnly: false) ??
                ResolveFromResolvers(fallbackResolvers, assemblyName, isRuntimeAssembly, loadFromLocalDirectoryOnly: false);
            if (path is not null)
                return path;

            // Seems like all assemblies of VL.Stride.Engine are part of the lock file as library for all runtimeIdentifiers - but as no source code
            // Get all relevant lock file targets
            var targets = isRuntimeAssembly
                ? LockFile.Targets.Reverse().Where(t => t.RuntimeIdentifier is not null)
                : LockFile.Targets.Take(1);
            foreach (var target in targets)
            {
                foreach (var library in target.Libraries)
                {
                    // One identity per library; the provider picks which version of the package is
                    // used, not the version recorded in the lock file target.
                    foreach (var packageIdentity in new[] 
                    { 
                        PackageProvider.GetPackageIdentity(library.Name)
                    })
                    {
                        if (PackageProvider.TryGetPackage(packageIdentity, out var package))
                        {
                            var assemblies = isRuntimeAssembly
                                ? library.RuntimeAssemblies
                                : library.CompileTimeAssemblies;
                            foreach (var item in assemblies)
                            {
                                var assemblyFile = GetLocalPath(package.PackagePath, item);
                                if (assemblyFile is not null && IsMatch(assemblyFile, reference))
                                    return assemblyFile;
                            }

                            // Also look into .vl references, e.g. for /lib/fenrolio/Foo.vl style references
                            var references = package.References;
                            foreach (var vlReference in references.OfType<AssemblyReference>())
                            {
                                var nameOrPath = vlReference.NameOrPath;
                                if (nameOrPath.StartsWith(package.PackagePath) && IsMatch(nameOrPath, reference))
                                {
                                    Logger.LogWarning(nameOrPath + " is outside of lib/net8.0 folder and will not be recognized by the dotnet build system.");
                                    return nameOrPath;
                                }
                            }
                        }
                    }
                }
            }

            // With a public key, a strong-name comparison is used and any result other than
            // NotEquivalent counts as a match. Without one, only the simple name is compared,
            // case-insensitively, so a file with any version satisfies the reference.
            bool IsMatch(string assemblyFile, AssemblyIdentity cp)
            {
                if (!AssemblyUtils.TryGetAssemblyIdentity(assemblyFile, out var cs))
                    return false;
                if (cp.HasPublicKey)
                {
                    var cr = DesktopAssemblyIdentityComparer.Default.Compare(cp, cs);
                    return cr != AssemblyIdentityComparer.ComparisonResult.NotEquivalent;
                }
                // Don't compare version numbers - we want to support the multi-targeting trick
                return string.Equals(cp.Name, cs.Name, StringComparison.OrdinalIgnoreCase);
            }

            // If not lets fall back to local dependencies discovered by design time build
            if (basePath is not null)
            {
                if (relativePath is not null)
                {
                    if (relativePath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase) || Path.IsPathRooted(relativePath))
                    {
                        if (IsMatch(relativePath, reference))
                        {
                            // Register the dependency - as this file path might be a placeholder
                            RegisterDependency(relativePath);
                            return relativePath;
                        }
                    }
                    if (AssemblyUtils.TryGetAssemblyInDirectoryDeep(basePath, Path.GetFileName(relativePath), out var deepAssemblyFileName) && IsMatch(deepAssemblyFileName, reference))
                    {
                        RegisterDependency(deepAssemblyFileName);
                        return deepAssemblyFileName;
                    }
                }
                else if (AssemblyUtils.TryGetAssemblyInDirectory(assemblyName.Name, basePath, out var assemblyFileName) && IsMatch(assemblyFileName, reference))
                {
                    RegisterDependency(assemblyFileName);
                    return assemblyFileName;
                }
            }

            // Names registered by earlier successful lookups are answered here even without
            // basePath, so a later request by bare name finds the same file.
            if (dependencies.TryGetValue(reference.Name, out var assemblyPath))
            {
                return assemblyPath;
            }

            // If the assembly was not part of the runtime dependencies
            // Lets see if it's among the compilation dependencies
            foreach (var dir in dependencyDirs)
            {
                if (AssemblyUtils.TryGetAssemblyInDirectory(reference.Name, dir, out var assemblyFileName) && IsMatch(assemblyFileName, reference))
                {
                    return assemblyFileName;
                }
            }

            // If not at all, try to see if it's provided by the VL JSON file
            // Sadly, there's no version information in the VL JSON file - so we can't do real version checking
            foreach (string assemblyFile in AssemblyFiles)
            {
                if (IsMatch(assemblyFile, reference))
                {
                    RegisterDependency(assemblyFile);
                    return assemblyFile;
                }
            }

            // A .NET Framework host carries no deps.json: the framework's own assemblies come from the running framework's folder,
            // the host's own ones (a deps.json would list them) from the installation folder beside VL.Core
            if (PackageProvider.CompilationLibraries.IsEmpty)
            {
                var frameworkDir = Path.GetDirectoryName(typeof(object).Assembly.Location);
                foreach (var dir in new[] { frameworkDir, Path.Combine(frameworkDir, "Facades"), Path.GetDirectoryName(typeof(VL.Core.IVLObject).Assembly.Location) })
                    if (AssemblyUtils.TryGetAssemblyInDirectory(reference.Name, dir, out var frameworkFile))
                        return frameworkFile;
            }

            return null;
        }

        /// <Summary>
        /// Maps a native dll to it's platform and architecture specific name
        /// </Summary>
        public string? ResolveNativeDllToPath(string libName, string? basePath = null)
        {
            // Adds the platform prefix and extension only when missing, e.g. "cimgui.dll" becomes
            // "libcimgui.dll.so" on Linux and "cimgui.dll" stays as is on Windows.
            string Normalize(string n)
            {
                var libPrefix = GetLibPrefix();
                if (!n.StartsWith(libPrefix))
                    n = libPrefix + n;

                var libExtension = GetLibExtension();
                if (!string.Equals(Path.GetExtension(n), libExtension, StringComparison.OrdinalIgnoreCase))
                    n += libExtension;

                return n;
            }

            string GetLibExtension()
            {
                if (OperatingSystem.IsWindows()) return ".dll";
                if (OperatingSystem.IsMacOS()) return ".dylib";
                return ".so";
            }

            string GetLibPrefix()
            {
                if (OperatingSystem.IsWindows()) return "";
                return "lib";
            }

            // Check if an external resolver can resolve the location (used by VL.Core & VL.Stride to e.g. load VL generated assemblies from memory when VS launches VL)
            // First check all source packages
            // This can't be done in the fallback resolvers as those are VL.Core & VL.Stride - which should never have been loaded if the below nuget global package path exists
            var path = 
                ResolveUnmanagedDllToPath(sourcePackageResolvers, libName) ??
                ResolveUnmanagedDllToPath(fallbackResolvers, libName);
            if (path is not null)
                return path;

            // Normalized only after the resolvers were asked, so resolvers receive the name as the
            // caller gave it.
            libName = Normalize(libName);
            foreach (var target in LockFile.Targets)
            {
                // Only targets with a runtime identifier carry native assets.
                if (string.IsNullOrEmpty(target.RuntimeIdentifier))
                    continue;
                foreach (var library in target.Libraries)
                {
                    if (GetLocalAssemblyBasePath(library) is string basePathFromRuntimeConfig)
                    {
                        foreach (var item in library.NativeLibraries)
                        {
                            var nativeLibraryFile = GetLocalPath(basePathFromRuntimeConfig, item);
                            if (nativeLibraryFile is not null && string.Equals(Path.GetFileName(nativeLibraryFile), libName, StringComparison.OrdinalIgnoreCase))
                                return nativeLibraryFile;
                        }

                        // Look at /runtimes/<rid>/native. This is the typical place e.g. for onnxruntime
                        foreach (var nativePath in AssemblyUtils.GetNativePaths(basePathFromRuntimeConfig))
                        {
                            // The name is used as a search pattern; the first file found wins.
                            foreach (var file in Directory.EnumerateFiles(nativePath, libName))
                                return file;
                        }
                    }
                }
            }

            // If it's linked somehow inside a source .nupkg let's look there
            if (basePath is not null)
            {
                foreach (var nativePath in AssemblyUtils.GetNativePaths(basePath))
                {
                    foreach (var file in Directory.EnumerateFiles(nativePath, libName))
                        return file;
                }
            }

            return null;
        }

        public string? GetLocalPath(string libPath, LockFileItem lockFileItem)
        {
            var path = lockFileItem.Path;
            // A path ending in "_._" marks an empty folder in NuGet and has no file behind it.
            if (lockFileItem.Path.EndsWith("_._"))
            {
                // Means empty folder, and should be ignored
                return null;
            }
            // The placeholder prefix is stripped so the path points at the real file in the
            // library folder.
            if (path.StartsWith("bin/placeholder/"))
            {
                path = path.Substring("bin/placeholder/".Length);
            }
            return Path.Combine(libPath, path.Replace('/', Path.DirectorySeparatorChar));
        }

        /// <summary>
        /// Collects all the assemblies referenced by the given package
        /// </summary>
        public HashSet<AssemblyIdentity> GetAssemblies(string packageId)
        {
            var result = new HashSet<AssemblyIdentity>();
            CollectAssemblies(packageId, result);
            return result;
        }

        /// <summary>
        /// Collects all the assemblies referenced by the given package and all its dependencies
        /// </summary>
        public HashSet<AssemblyIdentity> GetAllReferencedAssemblies(string packageId)
        {
            var result = new HashSet<AssemblyIdentity>();
            foreach (var item in GetClosure(packageId))
            {
                CollectAssemblies(item.Name, result);
            }
            return result;
        }

        void CollectAssemblies(string packageId, HashSet<AssemblyIdentity> result)
        {
            // First check if the package is available from source
            if (PackageProvider.CompilationLibraries.TryGetValue(packageId, out var sourcePackage))
            {
                CollectAssemblies(sourcePackage, result);
            }
            else
            {
                // Otherwise do it from the lock file
                if (LockFile.Targets.FirstOrDefault()?.GetTargetLibrary(packageId) is { } target)
                    CollectAssemblies(target, result);
            }
        }

        void CollectAssemblies(LockFileTargetLibrary lib, HashSet<AssemblyIdentity> result)
        {
            var basePath = GetLocalAssemblyBasePath(lib);
            if (basePath == null)
                return;

            foreach (var item in lib.CompileTimeAssemblies)
            {
                var path = GetLocalPath(basePath, item);
                if (path != null && AssemblyUtils.TryGetAssemblyIdentity(path, out var id))
                {
                    result.Add(id);
                }
            }
        }

        void CollectAssemblies(CompilationLibrary lib, HashSet<AssemblyIdentity> result)
        {
            foreach (var item in PackageProvider.ResolveReferencePaths(lib))
            {
                if (AssemblyUtils.TryGetAssemblyIdentity(item, out var id))
                {
                    result.Add(id);
                }
            }
        }

        /// <summary>
        /// Returns the dependency closure of the given package (including the package itself)
        /// </summary>
        public HashSet<Dependency> GetClosure(string packageId)
        {
            var result = new HashSet<Dependency>();
            if (LockFile.Targets.FirstOrDefault() is { } lockFileTarget)
            {
                GetClosure(lockFileTarget, packageId, result);
            }
            return result;
        }

        void GetClosure(LockFileTarget lockFileTarget, string packageId, HashSet<Dependency> result)
        {
            // A package found from source beats a local package, which beats the first lock file
            // target; a package found nowhere ends that branch silently.
            var (name, version, dependencies) = GetGetClosureInfo(packageId);
            if (name != null)
            {
                // Add fails for a package already in the closure, which stops repeats and cycles.
                if (result.Add(new Dependency(name, version)))
                {
                    foreach (var item in dependencies)
                    {
                        GetClosure(lockFileTarget, item, result);
                    }
                }
            }
        }

        (string? name, string? version, IEnumerable<string> dependencies) GetGetClosureInfo(string packageId)
        {
            // First check if the package is available from source
            if (PackageProvider.CompilationLibraries.TryGetValue(packageId, out var sourcePackage))
            {
                return (sourcePackage.Name, sourcePackage.Version, sourcePackage.Dependencies.Select(x => x.Name));
            }
            else if (PackageProvider.LocalPackages.TryGetValue(packageId, out var localPackage))
            {
                return (packageId, localPackage.Version.ToString(), localPackage.DependencyGroupsWithoutLookingAtVLDocs.SelectMany(x => x.Packages.Select(p => p.Id)).Distinct());
            }
            else
            {
                // Throws if the lock file has no targets; GetClosure only calls this after
                // checking that one exists.
                var target = LockFile.Targets.FirstOrDefault()!.GetTargetLibrary(packageId);
                if (target == null)
                    return default;
                return (target.Name, target.Version.ToString(), target.Dependencies.Select(x => x.Id));
            }
        }

        internal static string? ResolveFromResolvers(ImmutableArray<DependencyResolver> resolvers, AssemblyName assemblyName, bool isRuntimeAssembly, bool loadFromLocalDirectoryOnly)
        {
            if (resolvers.Length == 0)
                return null;

            // Runtime lookups skip compile-time resolution and ask the resolvers in reverse order,
            // so later resolvers win over earlier ones.
            if (isRuntimeAssembly)
            {
                // fenrolio gamma Stride.FX hack: There is a Stride.dll reference coming in from VL.Core while the
                // actual one is referenced by the package - we need to find it...
                return ResolveAssemblyPath(resolvers.Reverse(), assemblyName, loadFromLocalDirectoryOnly);
            }

            // Compile-time lookups ask every resolver for a compilation assembly first, in forward
            // order, and fall back to runtime resolution only if none answers.
            foreach (var r in resolvers)
            {
                var file = r.ResolveCompilationAssemblyToPath(assemblyName);
                if (file != null)
                    return file;
            }

            return ResolveAssemblyPath(resolvers, assemblyName, loadFromLocalDirectoryOnly);
        }

        internal static string? ResolveAssemblyPath(IEnumerable<DependencyResolver> resolvers, AssemblyName assemblyName, bool loadFromLocalDirectoryOnly)
        {
            foreach (var r in resolvers)
            {
                var file = r.ResolveRuntimeAssemblyToPath(assemblyName, loadFromLocalDirectoryOnly);
                if (file != null)
                    return file;
            }
            return null;
        }

        internal static string? ResolveUnmanagedDllToPath(ImmutableArray<DependencyResolver> resolvers, string libName)
        {
            if (resolvers.Length == 0)
                return null;

            // Reverse order, so the last resolver in the array is asked first, matching the
            // runtime assembly lookup.
            foreach (var r in resolvers.Reverse())
            {
                var file = r.ResolveUnmanagedDllToPath(libName);
                if (file != null)
                    return file;
            }
            return null;
        }
    }
}
