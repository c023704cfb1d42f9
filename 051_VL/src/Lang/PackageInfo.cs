/*
 * Turns a directory on disk into a package record, taken either from a .nupkg archive found in
 * that directory or from a source layout that has a .vl document or a project file.
 * TryCreateFromPathAndAbove walks from a directory upward, calls TryCreateFromPath at each level,
 * and caches the result for the starting path under a lock. Each PackageInfo then computes its
 * description, dependency groups and file list on first access and keeps them. The data comes from
 * the nuspec when one was read, otherwise from the provider's compilation library, otherwise from
 * the file system.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Text.RegularExpressions;
using NuGet.Commands;
using NuGet.Common;
using NuGet.LibraryModel;
using NuGet.Packaging;
using NuGet.Packaging.Core;
using NuGet.ProjectModel;
using NuGet.Repositories;
using NuGet.Versioning;
using Microsoft.Extensions.DependencyModel;
using NuGet.Protocol.Plugins;
using RuntimeEnvironment = NuGet.Common.RuntimeEnvironment;
using NuGet.Frameworks;
using NuGet.Configuration;
using VL.Lang.PublicAPI;
using VL.Model;

namespace VL.Lang
{
    public class PackageInfo
    {
        /// <summary>
        /// The name must start with a letter and may be followed by a dot and a three- or four-part
        /// numeric version with an optional dash prerelease. Because the name group is lazy,
        /// "VL.Foo.1.2.3-beta" splits into name "VL.Foo" and version "1.2.3-beta". "VL.Foo" on its
        /// own matches with no version.
        /// </summary>
        static readonly Regex packageDirRegex = new Regex(@"^(?<name>[A-Za-z].+?)(\.(?<version>[0-9]+\.[0-9]+\.[0-9]+(\.[0-9]+)?(-(?<prerelease>.+))?))?$", RegexOptions.Compiled);
        /// <summary>
        /// Keyed by the full path of the directory the lookup started from. Failed lookups are
        /// stored as null, and every access goes through a lock on this dictionary.
        /// </summary>
        static readonly Dictionary<string, PackageInfo> cachedResults = new Dictionary<string, PackageInfo>();

        /// <summary>
        /// Returns the first package found at packageDir or any ancestor below the root, and caches
        /// that result, or null, for the original path.
        /// </summary>
        internal static bool TryCreateFromPathAndAbove(PackageProvider provider, DirectoryInfo packageDir, out PackageInfo packageInfo)
        {
            lock (cachedResults)
            {
                var key = packageDir.FullName;

                if (!cachedResults.TryGetValue(key, out packageInfo))
                {
                    var rootPath = packageDir.Root.FullName;

                    // The loop stops as soon as it reaches the root path, so the root directory
                    // itself is never tried.
                    while (packageDir.FullName != rootPath)
                    {
                        if (TryCreateFromPath(provider, packageDir, out packageInfo))
                            break;

                        packageDir = packageDir.Parent;
                        // Parent is null at the top of the hierarchy, which ends the walk even if
                        // the root comparison never matched.
                        if (packageDir == null)
                            break;
                    }

                    // If we couldn't create a package cache null to avoid the cost of trying to create it again
                    // If folders are added at a later time we need to ensure TryCreateFromPath is called
                    cachedResults[key] = packageInfo;
                }

                return packageInfo != null;
            }
        }

        /// <summary>
        /// Tries packageDir alone and does not climb. An archive in the folder makes it an
        /// installed package; otherwise a matching .vl document or project file makes it a source
        /// package.
        /// </summary>
        internal static bool TryCreateFromPath(PackageProvider provider, DirectoryInfo packageDir, out PackageInfo packageInfo)
        {
            var packageDirMatch = packageDirRegex.Match(packageDir.Name);
            if (!packageDirMatch.Success)
            {
                packageInfo = null;
                return false;
            }
            var packageName = packageDirMatch.Groups["name"].Value;
            // The document must be named after the regex name group, so directory "VL.Foo.1.2.3"
            // looks for "VL.Foo.vl".
            var vlDocument = packageDir.EnumerateFiles(packageName + ".vl").FirstOrDefault();

            // Any file starting with the package name and ending with the package extension
            // counts, and only the first one found is read. An archive wins over source files and
            // returns at once without a library or project file.
            var nupkg = packageDir.EnumerateFiles(packageName + "*" + NuGetConstants.PackageExtension).FirstOrDefault();
            if (nupkg != null)
            {
                using (var reader = new PackageArchiveReader(nupkg.FullName))
                {
                    var spec = reader.NuspecReader;

                    // The identity of this package - use the nuspec id otherwise VWindow.nupkg might get VWindow as id which the host package can't find
                    var id = spec.GetIdentity();

                    var library = (CompilationLibrary)null;
                    var projectFile = (FileInfo)null;
                    packageInfo = new PackageInfo(provider, id, packageDir, library, spec, vlDocument, projectFile, isSourcePackage: false);
                    return true;
                }
            }

            // Lazy, so the search runs only when no .vl document was found (the || below
            // short-circuits) and is reused for the constructor. It checks packageDir first, then
            // any "src" subfolder, for files such as "VL.Foo.csproj".
            Lazy<FileInfo> projectFileFinder = new Lazy<FileInfo>(() =>
            packageDir.EnumerateDirectories("src").StartWith(packageDir).SelectMany(d => d.EnumerateFiles(packageName + ".*proj")).FirstOrDefault());

            if (vlDocument != null || projectFileFinder.Value != null)
            {
                // Construct package identity from directory name
                var id = new PackageIdentity(packageName, new NuGetVersion(0, 0, 0));

                // Try to find the compilation library in case we're running in a .NET app
                var library = provider.CompilationLibraries.ValueOrDefault(packageName);

                packageInfo = new PackageInfo(provider, id, packageDir, library, null, vlDocument, projectFileFinder.Value, isSourcePackage: true);
                return true;
            }

            packageInfo = null;
            return false;
        }


        /// <summary>
        /// These three fields back the lazily computed properties below; the two arrays stay
        /// default until first computed.
        /// </summary>
        readonly PackageProvider packageProvider;
        PublicAPI.PackageDescription packageDescription;
        ImmutableArray<PackageDependencyGroup> dependencyGroups;
        ImmutableArray<ProjectRestoreMetadataFile> files;

        /// <summary>
        /// The package counts as host provided when its folder is exactly the provider's base path,
        /// which later stops its folder files from being listed.
        /// </summary>
        internal PackageInfo(PackageProvider provider, PackageIdentity identity, DirectoryInfo packagePath, CompilationLibrary library, NuspecReader nuspecFile, FileInfo documentFile, FileInfo projectFile, bool isSourcePackage)
        {
            this.packageProvider = provider;

            Identity = identity;
            PackagePath = packagePath;
            Library = library;
            Nuspec = nuspecFile;
            DocumentFile = documentFile;
            ProjectFile = projectFile;
            IsSourcePackage = isSourcePackage;
            IsHostProvided = packagePath.FullName == provider.BasePath.FullName;
        }

        /// <summary>
        /// The nupkg file id
        /// </summary>
        public string Id => Identity.Id;

        public NuGetVersion Version => Identity.Version;

        public PackageIdentity Identity { get; }

        public DirectoryInfo PackagePath { get; }

        public CompilationLibrary Library { get; }

        public NuspecReader Nuspec { get; }

        /// <summary>
        /// Path to the .vl file of this package. May be null if no document is yet present when the package is created.
        /// </summary>
        public FileInfo DocumentFile { get; }
        public FileInfo ProjectFile { get; }
        public bool IsSourcePackage { get; }
        public bool IsInstalledPackage => !IsSourcePackage;
        /// <summary>
        /// A package counts as a VL package only when a .vl document was found, whether it is
        /// installed or source.
        /// </summary>
        public bool IsVLPackage => DocumentFile != null;
        public bool IsHostProvided { get; }

        public VL.Lang.PublicAPI.PackageDescription Description
        {
            get
            {
                PublicAPI.PackageDescription Compute()
                {
                    var nuspec = Nuspec;
                    if (nuspec == null)
                    {
                        // Without a nuspec, only id, version, path and the document flag are
                        // known; every descriptive field is null.
                        return new VL.Lang.PublicAPI.PackageDescription(Id, Version.ToString(), PackagePath.FullName, null, null, null, null, null, null, null, null, null, DocumentFile != null);
                    }

                    return new VL.Lang.PublicAPI.PackageDescription(nuspec.GetId(), nuspec.GetVersion().ToString(), PackagePath.FullName, nuspec.GetTitle(), nuspec.GetDescription(), nuspec.GetSummary(), nuspec.GetTags(), nuspec.GetAuthors(), nuspec.GetOwners(), nuspec.GetProjectUrl(), nuspec.GetLicenseUrl(), nuspec.GetCopyright(), DocumentFile != null);
                }

                // Built on the first read and returned from the field afterwards.
                return packageDescription ?? (packageDescription = Compute());
            }
        }

        /// <summary>
        /// Dependencies come from the nuspec if present. Otherwise they are rebuilt from the
        /// compilation library's dependencies, kept only when the provider lists them as package or
        /// project libraries, each pinned to a minimum of its exact version.
        /// </summary>
        public ImmutableArray<PackageDependencyGroup> DependencyGroups
        {
            get
            {
                ImmutableArray<PackageDependencyGroup> Compute()
                {
                    var arrayBuilder = Pooled.GetArrayBuilder<PackageDependencyGroup>();
                    if (Nuspec != null)
                    {
                        foreach (var group in Nuspec.GetDependencyGroups())
                        {
                            arrayBuilder.Add(group);
                        }
                    }
                    else if (Library != null)
                    {
                        // We avoid creating a new TargetFramework as this causes sneaky allocations.
                        // This is basically us re-creating our own nuspec from the dependency file.
                        arrayBuilder.Add(new PackageDependencyGroup(PackageProvider.TargetFramework,
                            Library.Dependencies.Where(dep => packageProvider.CompilationLibraries.TryGetValue(dep.Name, out var lib) && (lib.Type == "package" || lib.Type == "project"))
                            .Select(d => new PackageDependency(d.Name, new VersionRange(new NuGetVersion(d.Version))))));
                    }
                    else
                    {
                        // With neither source of data, a single empty group for the provider's
                        // target framework is still returned, so callers see one group rather than
                        // none.
                        arrayBuilder.Add(new PackageDependencyGroup(PackageProvider.TargetFramework, Enumerable.Empty<PackageDependency>()));
                    }
                    return arrayBuilder.ToImmutableAndFree();
                }
                // A default array marks "not yet computed"; the result is stored through Init and
                // reused on later reads.
                return dependencyGroups.IsDefault ? dependencyGroups.Init(Compute()) : dependencyGroups;
            }
        }

        /// <summary>
        /// Lists files as pairs of package-relative path and full disk path. Source packages list
        /// assemblies from the library or the build output, installed packages in a .NET app list
        /// library assemblies only, and other packages list folder contents.
        /// </summary>
        public ImmutableArray<ProjectRestoreMetadataFile> Files
        {
            get
            {
                ImmutableArray<ProjectRestoreMetadataFile> Compute()
                {
                    var arrayBuilder = Pooled.GetArrayBuilder<ProjectRestoreMetadataFile>();
                    if (IsSourcePackage)
                    {
                        if (Library != null)
                        {
                            var assemblies = Library.Assemblies;
                            var paths = Library.ResolveReferencePaths().ToList();
                            // Assembly names and resolved paths are paired by index; if the counts
                            // differ, extras on the longer side are dropped.
                            for (int i = 0; i < Math.Min(assemblies.Count, paths.Count); i++)
                            {
                                // Project libraries get a fixed lib framework folder prefix so
                                // their paths look like a packaged layout; package libraries keep
                                // the assembly path as given.
                                var relativePath = (Library.Type == "project" ? "lib/net6.0-windows7.0/" : "") + assemblies[i];
                                var fullPath = paths[i];
                                arrayBuilder.Add(new ProjectRestoreMetadataFile(relativePath, fullPath));
                            }
                        }
                        else if (ProjectFile != null)
                        {
                            // Looks under each "bin" folder next to the project file, recursively,
                            // for assembly files named after the project. The results are ordered
                            // newest first before duplicates by file name are removed.
                            foreach (var binDir in ProjectFile.Directory.EnumerateDirectories("bin"))
                            {
                                foreach (var assemblyFile in binDir
                                    .EnumerateFiles(Path.GetFileNameWithoutExtension(ProjectFile.Name) + ".*", SearchOption.AllDirectories)
                                    .Where(f => AssemblyUtils.IsAssemblyFile(f.FullName))
                                    .OrderByDescending(f => f.LastWriteTime)
                                    .Distinct(x => x.Name))
                                {

                                    // The framework comes from the assembly's folder name, so
                                    // "bin/Debug/net6.0/Foo.dll" becomes "lib/net6.0/Foo.dll"
                                    // through its short folder name.
                                    NuGetFramework nugetFramework = NuGetFramework.Parse(assemblyFile.Directory.Name);

                                    if (nugetFramework != null)
                                    {
                                        var shortFolderName = nugetFramework.GetShortFolderName();
                                        var relativePath = "lib/" + shortFolderName + "/" + assemblyFile.Name;
                                        var fullPath = assemblyFile.FullName;
                                        arrayBuilder.Add(new ProjectRestoreMetadataFile(relativePath, fullPath));
                                    }
                                    else
                                    {
                                        var shortFolderName = "lib";
                                        var relativePath = shortFolderName + "/" + assemblyFile.Name;
                                        var fullPath = assemblyFile.FullName;
                                        arrayBuilder.Add(new ProjectRestoreMetadataFile(relativePath, fullPath));
                                    }
                                }
                            }
                        }
                    }
                    else if (Library?.Type == "package") // For now only "package" and not "project" available in a .NET app
                    {
                        // Installed packages resolved by a .NET app take their files only from the
                        // library and return early, skipping the folder scan below.
                        var assemblies = Library.Assemblies;
                        var paths = Library.ResolveReferencePaths().ToList();
                        for (int i = 0; i < Math.Min(assemblies.Count, paths.Count); i++)
                        {
                            arrayBuilder.Add(new ProjectRestoreMetadataFile(assemblies[i], paths[i]));
                        }
                        return arrayBuilder.ToImmutableAndFree();
                    }

                    // Source packages reach this point after their assemblies, as do installed
                    // packages without a package library. Their folder contents are added unless
                    // the folder is the host's base path.
                    if (!IsHostProvided)
                    {
                        using (var folderReader = new PackageFolderReader(PackagePath))
                        {
                            foreach (var file in folderReader.GetFiles())
                            {
                                // Skips the src tree, entries starting with a dot, and anything
                                // inside bin, obj, .vl or .vs folders, matching on the
                                // forward-slash relative paths the reader returns.
                                if (file.StartsWith("src/") || file.StartsWith(".") || file.Contains("/bin/") || file.Contains("/obj/") || file.Contains("/.vl/") || file.Contains("/.vs/"))
                                    continue;

                                // The relative path keeps forward slashes, and the full path is
                                // built with backslashes.
                                arrayBuilder.Add(new ProjectRestoreMetadataFile(file, Path.Combine(PackagePath.FullName, file.Replace('/', '\\'))));
                            }
                        }
                    }
                    return arrayBuilder.ToImmutableAndFree();
                }
                // Same compute-once pattern as DependencyGroups.
                return files.IsDefault ? files.Init(Compute()) : files;
            }
        }

        /// <summary>
        /// Shows the package identity, id with version.
        /// </summary>
        public override string ToString() => Identity.ToString();
    }
}
