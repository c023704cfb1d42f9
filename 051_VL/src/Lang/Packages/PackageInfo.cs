/*
 * Describes one package found on disk (an installed .nupkg, a bare .nuspec, or a source folder
 * holding a .vl document or a project file) and derives from it, on demand, its metadata, its
 * dependency groups, the files a consumer receives and the references declared in its .vl
 * documents. TryCreateFromPath matches the directory name and then tries the factories in a fixed
 * order of precedence, and each of them ends in the single constructor. Derived data sits in
 * lazily filled fields that feed each other: Files drives the dependency resolver and the fallback
 * dependency groups, and References drives TransformDependencies and HasProjectReference. Reading
 * References also records the visited document paths that IsPartOfBasePackage and
 * IsPartOfCompiledAssembly query. CompilationLibrary and RuntimeLibrary are init-only, so values
 * cached from them cannot go stale.
 */
extern alias Ix;
using static Ix::System.Linq.EnumerableEx;
using NuGet.Packaging;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Extensions.DependencyModel;
using Microsoft.Extensions.Logging;
using NuGet.Frameworks;
using NuGet.Packaging;
using NuGet.Versioning;
using NuGet.Packaging.Core;
using NuGet.ProjectModel;
using System.Xml;
using System.Linq;
using VL.Core;
using VL.Core.Utils;
using VL.Model;
using System;
using VL.Core.Import;
using System.Xml.Linq;
using VL.Core.CompilerServices;

#nullable enable

namespace VL.Lang.Packages
{
    public sealed class PackageInfo
    {
        /// <summary>
        /// Splits a directory name into a name that starts with a letter and an optional dotted
        /// version of three or four numbers with an optional prerelease suffix. For example,
        /// "MyLib.1.2.3-beta" gives name "MyLib", version "1.2.3-beta" and prerelease "beta", while
        /// "MyLib" alone gives name "MyLib" and an empty version group. Because the name part is
        /// lazy, the first dot that is followed by a full version ends the name.
        /// </summary>
        static readonly Regex packageDirRegex = new Regex(@"^(?<name>[A-Za-z].+?)(\.(?<version>[0-9]+\.[0-9]+\.[0-9]+(\.[0-9]+)?(-(?<prerelease>.+))?))?$", RegexOptions.Compiled);

        private readonly PackageProvider packageProvider;
        /// <summary>
        /// Only created for source packages; stays null otherwise, so DependencyResolver is null
        /// for installed packages.
        /// </summary>
        private readonly Lazy<DependencyResolver?>? dependencyResolver;

        private VL.Lang.PublicAPI.PackageDescription? packageDescription;
        /// <summary>
        /// Null until first read of TreatAsProject, which then caches its computed value;
        /// CreateFromNuspec presets it to true so the computation never runs for those packages.
        /// </summary>
        private bool? treatAsProject;

        private ImmutableArray<PackageDependencyGroup> dependencyGroupsWithoutLookingAtVLDocs;
        private ImmutableArray<PackageDependencyGroup> dependencyGroups;
        private ImmutableArray<ProjectRestoreMetadataFile> files;

        private ImmutableArray<Reference> references;

        /// <summary>
        /// Full paths of every .vl document visited by GetReferences (including ones that turned
        /// out not to exist); null until References has been computed once.
        /// </summary>
        private HashSet<string>? seenFiles;

        internal FileInfo? VLAssembly;

        /// <summary>
        /// Wraps the real lookup so that any exception is logged against the directory and reported
        /// as a plain false, letting a caller that scans many directories continue with the next
        /// one.
        /// </summary>
        internal static bool TryCreateFromPath(PackageProvider provider, DirectoryInfo packageDir, [NotNullWhen(true)] out PackageInfo? packageInfo)
        {
            try
            {
                return TryCreateFromPathInternal(provider, packageDir, out packageInfo);
            }
            catch (Exception e)
            {
                provider.Logger.LogError(e, "Failed to create package info from " + packageDir.FullName);
                packageInfo = default;
                return false;
            }
        }

        /// <summary>
        /// Resolution order matters: a .nupkg wins over a .nuspec, which wins over a source layout,
        /// and a directory whose name does not match the regex or that has none of these yields
        /// false with a null result.
        /// </summary>
        static bool TryCreateFromPathInternal(PackageProvider provider, DirectoryInfo packageDir, [NotNullWhen(true)] out PackageInfo? packageInfo)
        {
            var packageDirName = packageDir.Name;
            var match = packageDirRegex.Match(packageDirName);
            if (!match.Success)
            {
                packageInfo = default;
                return false;
            }

            var packageName = match.Groups["name"].Value;

            // The document must be named exactly after the package, e.g. "MyLib.vl" for directory
            // "MyLib.1.0.0"; it is only used further down for the source-package case.
            var documentFile = packageDir.EnumerateFiles(packageName + ".vl").FirstOrDefault();
            // The wildcard lets versioned archive names such as "MyLib.1.0.0.nupkg" match a
            // directory named just "MyLib"; if several match, the first enumerated one is taken.
            var nupkgFile = packageDir.EnumerateFiles(packageName + "*" + NuGet.Configuration.NuGetConstants.PackageExtension).FirstOrDefault();
            if (nupkgFile != null)
            {
                packageInfo = CreateFromNuPkg(provider, nupkgFile);
                return true;
            }

            var nuspecFile = packageDir.EnumerateFiles(packageName + "*" + NuGet.Configuration.NuGetConstants.ManifestExtension).FirstOrDefault();
            if (nuspecFile != null)
            {
                packageInfo = CreateFromNuspec(provider, nuspecFile);
                return true;
            }

            // Look for a project file
            var projectFile = new Lazy<FileInfo?>(() => packageDir
                .EnumerateDirectories("src")
                .StartWith(packageDir)
                .SelectMany(d => d.EnumerateFiles(packageName + ".*proj"))
                .FirstOrDefault());

            // A source package needs either the .vl document or a project file such as
            // "MyLib.csproj" directly in the directory or in its "src" subfolder, with the
            // directory itself searched first.
            if (documentFile != null || projectFile.Value != null)
            {
                // Source packages carry no version of their own, so they are always given 0.0.0
                // regardless of any version in the directory name.
                var identity = new NuGet.Packaging.Core.PackageIdentity(packageName, new NuGetVersion(0, 0, 0));
                // Attaches the provider's compilation library registered under the package name,
                // if any; this later feeds TreatAsProject, Files and the dependency groups.
                var compilationLibrary = provider.CompilationLibraries.ValueOrDefault(packageName);
                packageInfo = new PackageInfo(provider, identity, packageDir.FullName, nuspecFile: null, documentFile: documentFile, projectFile: projectFile.Value, isSourcePackage: true, isHostProvided: false)
                {
                    CompilationLibrary = compilationLibrary
                };
                return true;
            }

            packageInfo = null;
            return false;
        }

        /// <summary>
        /// The archive reader is disposed when this returns, and only its parsed nuspec is handed
        /// on; the .vl document is looked up next to the archive by the nuspec id rather than by
        /// the directory name.
        /// </summary>
        internal static PackageInfo CreateFromNuPkg(PackageProvider provider, FileInfo nupkgFile)
        {
            var packageDir = nupkgFile.Directory!;
            using (var archiveReader = new PackageArchiveReader(nupkgFile.FullName))
            {
                var nuspecFile = archiveReader.NuspecReader;
                var identity = nuspecFile.GetIdentity();
                var documentFile = packageDir.EnumerateFiles(identity.Id + ".vl").FirstOrDefault();
                return new PackageInfo(provider, identity, packageDir.FullName, nuspecFile, documentFile, projectFile: default, isSourcePackage: false, isHostProvided: false);
            }
        }

        /// <summary>
        /// Same as the archive case but reads a loose manifest, and forces TreatAsProject to true
        /// regardless of the other flags.
        /// </summary>
        internal static PackageInfo CreateFromNuspec(PackageProvider provider, FileInfo nuspecFile)
        {
            var packageDir = nuspecFile.Directory!;
            var nuspecReader = new NuspecReader(nuspecFile.FullName);
            var identity = nuspecReader.GetIdentity();
            var documentFile = packageDir.EnumerateFiles(identity.Id + ".vl").FirstOrDefault();
            return new PackageInfo(provider, identity, packageDir.FullName, nuspecReader, documentFile, projectFile: default, isSourcePackage: false, isHostProvided: false)
            {
                treatAsProject = true
            };
        }

        /// <summary>
        /// Only stores the inputs and, for source packages, prepares a deferred resolver; nothing
        /// touches the disk here, so construction stays cheap until a lazy member is read.
        /// </summary>
        internal PackageInfo(PackageProvider provider, PackageIdentity identity, string packagePath, NuspecReader? nuspecFile, FileInfo? documentFile, FileInfo? projectFile, bool isSourcePackage, bool isHostProvided, PackageInfo? basePackage = null)
        {
            this.packageProvider = provider;

            Identity = identity;
            PackagePath = packagePath;
            Nuspec = nuspecFile;
            DocumentFile = documentFile;
            ProjectFile = projectFile;
            IsSourcePackage = isSourcePackage;
            IsHostProvided = isHostProvided;
            BasePackage = basePackage;

            if (isSourcePackage)
            {
                // The resolver is built on first access of DependencyResolver and reads Files, so
                // for a source package it only finds a candidate when Files lists a lib/ entry
                // named after the package id.
                dependencyResolver = new Lazy<DependencyResolver?>(() =>
                {
                    // First try to find a compatible DLL in the lib folder (default for VL packages)
                    var candidate = Files
                    .Where(f => f.PackagePath.StartsWith("lib/"))
                    .OrderBy(f => !f.PackagePath.Contains("net8.0"))
                    .FirstOrDefault(f => Path.GetFileName(f.PackagePath) == Id + ".dll");

                    if (candidate is null)
                        return null;

                    // The resolver needs the .deps.json that sits beside the chosen DLL, e.g.
                    // "MyLib.dll" needs "MyLib.deps.json"; without it the result is null, not an
                    // exception.
                    var depsFile = Path.ChangeExtension(candidate.AbsolutePath, ".deps.json");
                    if (File.Exists(depsFile))
                    {
                        var context = DependencyContextUtils.Create(depsFile);
                        return new DependencyResolver(new DepsJsonPackageRepository(provider, context, candidate.AbsolutePath, true), context, candidate.AbsolutePath);
                    }

                    return null;
                });
            }
        }

        public string Id => Identity.Id;

        public NuGetVersion Version => Identity.Version;

        /// <summary>
        /// The identifier of the package
        /// </summary>
        public PackageIdentity Identity { get; }

        /// <summary>
        /// Full path to the package
        /// </summary>
        public string PackagePath { get; }

        /// <summary>
        /// Non-null for packages which need to compiled using a dedicated compilation phase.
        /// </summary>
        public CompilationLibrary? CompilationLibrary { get; init; }

        /// <summary>
        /// For packages that don't require Roslyn compilations and therefore doesn't have their dependencies exported into the .deps.json
        /// </summary>
        public RuntimeLibrary? RuntimeLibrary { get; init; }

        /// <summary>
        /// The nuspec if available.
        /// </summary>
        public NuspecReader? Nuspec { get; }

        /// <summary>
        /// The .vl file of the package or project
        /// </summary>
        public FileInfo? DocumentFile { get; }

        /// <summary>
        /// Project package source if available.
        /// </summary>
        public FileInfo? ProjectFile { get; }

        public PackageProvider PackageProvider => packageProvider;

        /// <summary>
        /// The package is loaded from a project file or the .deps.json.
        /// </summary>
        internal DependencyResolver? DependencyResolver => dependencyResolver?.Value;

        /// <summary>
        /// Package has source code that needs compilation.
        /// </summary>
        public bool IsSourcePackage { get; }

        public bool IsInstalledPackage => !IsSourcePackage;

        /// <summary>
        /// The ??= evaluates once and caches; the value is true for every source package and for
        /// any package that has a compilation or runtime library attached.
        /// </summary>
        public bool TreatAsProject => treatAsProject ??= IsSourcePackage || CompilationLibrary != null || RuntimeLibrary != null;

        [MemberNotNullWhen(true, nameof(DocumentFile))]
        public bool IsVLPackage => DocumentFile != null;

        public bool IsHostProvided { get; }

        [MemberNotNullWhen(true, nameof(DocumentFile))]
        public bool IsHDEPackage => DocumentFile != null && DocumentFile.Name.HasHdeFileExtension() && !IsExtension;

        /// <summary>
        /// Reading this forces References to be computed, which parses the package's .vl documents
        /// on first use.
        /// </summary>
        public bool HasProjectReference => References.Any(r => r is ProjectReference);

        /// <summary>
        /// True for libraries known only at run time, i.e. a runtime library is present but no
        /// compilation library.
        /// </summary>
        public bool IsRuntimeOnlyPackage => RuntimeLibrary != null && CompilationLibrary == null;

        /// <summary>
        /// Extension to another VL package
        /// </summary>
        public bool IsExtension => BasePackage != null;

        public PackageInfo? BasePackage { get; }

        public PackageInfo? ExtensionPackage { get; internal set; }

        /// <summary>
        /// Built once and cached; without a nuspec only id, version, path and the VL flag are
        /// filled, and every other field is left at its default.
        /// </summary>
        public VL.Lang.PublicAPI.PackageDescription Description => packageDescription ?? (packageDescription = CreateDescription());
        VL.Lang.PublicAPI.PackageDescription CreateDescription()
        {
            var nuspecFile = Nuspec;
            if (nuspecFile is null)
                return new VL.Lang.PublicAPI.PackageDescription(
                    Id,
                    version: Version.ToString(),
                    PackagePath,
                    title: default,
                    description: default,
                    summary: default,
                    tags: default,
                    authors: default,
                    owners: default,
                    projectUrl: default,
                    repoUrl: default,
                    licenseUrl: default,
                    copyright: default,
                    isVLPackage: IsVLPackage);

            // With a nuspec, id and version come from the manifest instead of Identity, and the
            // repository URL comes from its repository metadata.
            return new VL.Lang.PublicAPI.PackageDescription(
                nuspecFile.GetId(),
                version: nuspecFile.GetVersion().ToString(),
                PackagePath,
                title: nuspecFile.GetTitle(),
                description: nuspecFile.GetDescription(),
                summary: nuspecFile.GetSummary(),
                tags: nuspecFile.GetTags(),
                authors: nuspecFile.GetAuthors(),
                owners: nuspecFile.GetOwners(),
                projectUrl: nuspecFile.GetProjectUrl(),
                repoUrl: nuspecFile.GetRepositoryMetadata().Url,
                licenseUrl: nuspecFile.GetLicenseUrl(),
                copyright: nuspecFile.GetCopyright(),
                isVLPackage: IsVLPackage);
        }

        /// <summary>
        /// This does not look at the .vl files to find more dependencies
        /// </summary>
        public ImmutableArray<PackageDependencyGroup> DependencyGroupsWithoutLookingAtVLDocs => dependencyGroupsWithoutLookingAtVLDocs.IsDefault ? InterlockedHelper.Init(ref dependencyGroupsWithoutLookingAtVLDocs, GetDependenciesWithoutLookingAtDocument()) : dependencyGroupsWithoutLookingAtVLDocs;
        /// <summary>
        /// Takes dependency groups from the first available source: the nuspec, then the
        /// compilation or runtime library, then the .deps.json next to a built assembly of a
        /// project package. If none of these yields a group, it adds one empty group.
        /// </summary>
        ImmutableArray<PackageDependencyGroup> GetDependenciesWithoutLookingAtDocument()
        {
            var result = new List<PackageDependencyGroup>();

            if (Nuspec != null)
            {
                // The manifest's groups are copied unchanged; a manifest with no groups leaves the
                // result empty and so reaches the fallback below.
                foreach (var g in Nuspec.GetDependencyGroups())
                {
                    result.Add(g);
                }
            }
            else if (CompilationLibrary != null || RuntimeLibrary != null)
            {
                // The compilation library wins when both are set; the cast lets both library kinds
                // share the Dependencies member of their common base type.
                var library = CompilationLibrary ?? (Microsoft.Extensions.DependencyModel.Library?)RuntimeLibrary!;

                // Each dependency becomes a minimum-inclusive range with no upper bound, e.g.
                // version "2.1.0" turns into ">= 2.1.0", all under the provider's target
                // framework.
                result.Add(new PackageDependencyGroup(PackageProvider.TargetFramework,
                    library.Dependencies.Select(d => new PackageDependency(d.Name, new VersionRange(new NuGetVersion(d.Version))))));
            }
            else if (ProjectFile != null)
            {
                // Prefers the lib/ assembly whose file name equals the package id, since false
                // sorts first, and otherwise falls back to any other assembly under lib/.
                var assemblyFile = Files.Where(f => f.PackagePath.StartsWith("lib/") && AssemblyUtils.IsAssemblyFile(f.AbsolutePath))
                    .OrderBy(f => Path.GetFileNameWithoutExtension(f.PackagePath) != Id)
                    .FirstOrDefault();

                if (assemblyFile != null)
                {
                    var depsFile = Path.ChangeExtension(assemblyFile.AbsolutePath, ".deps.json");
                    if (File.Exists(depsFile))
                    {
                        using (var jsonReader = new DependencyContextJsonReader())
                        using (var stream = File.OpenRead(depsFile))
                        {
                            var context = jsonReader.Read(stream);
                            // Become immediately compatible with the dependencies used to compile the library
                            var lib = context.CompileLibraries.FirstOrDefault(l => l.Name == Id);
                            if (lib != null)
                            {
                                result.Add(new PackageDependencyGroup(PackageProvider.TargetFramework,
                                    lib.Dependencies.Select(d => new PackageDependency(d.Name, new VersionRange(new NuGetVersion(d.Version))))));
                            }
                        }
                    }
                }
            }

            // The framework for the empty group comes from the first lib/ subfolder that NuGet
            // recognises, e.g. "lib/net8.0/MyLib.dll" becomes "net8.0/MyLib.dll", is cut at the
            // slash to "net8.0" and then parsed; if no folder parses, the provider's target
            // framework is used.
            if (result.Count == 0)
            {
                NuGetFramework? framework = null;
                foreach (var f in Files)
                {
                    if (f.PackagePath.StartsWith("lib/"))
                    {
                        var r = f.PackagePath.Substring(4);
                        var i = r.IndexOf('/');
                        if (i > 0)
                            r = r.Substring(0, i);
                        var tf = NuGetFramework.ParseFolder(r);
                        if (tf != NuGetFramework.UnsupportedFramework)
                        {
                            framework = tf;
                            break;
                        }
                    }
                }

                // Otherwise NuGet will treat a library with a missing dependency group as if it had no dependencies.
                result.Add(new PackageDependencyGroup(framework ?? PackageProvider.TargetFramework, Enumerable.Empty<NuGet.Packaging.Core.PackageDependency>()));
            }

            return result.ToImmutableArray();
        }

        /// <summary>
        /// Computed once from the raw groups, with each group passed through TransformDependencies.
        /// </summary>
        public ImmutableArray<PackageDependencyGroup> DependencyGroups => dependencyGroups.IsDefault ? InterlockedHelper.Init(ref dependencyGroups, GetDependencyGroups()) : dependencyGroups;
        ImmutableArray<PackageDependencyGroup> GetDependencyGroups()
        {
            return DependencyGroupsWithoutLookingAtVLDocs.Select(g => TransformDependencies(g)).ToImmutableArray();
        }

        /// <summary>
        /// For packages with a .vl document, merges the package references found in its documents
        /// into the group, raising minimum versions where a document asks for more. Packages
        /// without a document are returned unchanged.
        /// </summary>
        PackageDependencyGroup TransformDependencies(PackageDependencyGroup group)
        {
            if (!IsVLPackage)
            {
                // If this is a package from the Nuget.org feed, there's no point in fixing its dependencies.
                return group;
            }

            // Keyed case-insensitively, so "Foo" and "foo" are one dependency; ToDictionary throws
            // if the group lists the same id twice under that comparison.
            var dependencies = group.Packages.ToDictionary(d => d.Id, d => d, StringComparer.OrdinalIgnoreCase);

            // Handle migration of old VL.IO.TUIO.Obsolete Nuget package that has a dependency to VL.IO.OSC.Obsolete which didn't declare a project dependency to VL.IO.TUIO.Obsolte
            if (this.Id == "VL.IO.TUIO_Obsolete")
            {
                dependencies["VL.IO.OSC_Obsolete"] = new NuGet.Packaging.Core.PackageDependency("VL.IO.OSC_Obsolete");
            }

            // Turn any references which aren't project references into exact package dependencies, so that our assembly resolver will try to load the intended version.
            foreach (var package in References.OfType<PackageReference>())
            {
                var identity = package.Id;
                if (string.Equals(identity.Id, Id, StringComparison.OrdinalIgnoreCase)) // Turn into project reference when processing
                    continue;

                // Replaces the entry when it is absent, has no lower bound, or has a lower one.
                // For example, ">= 1.0.0" with a document reference to 1.2.0 becomes ">= 1.2.0",
                // while ">= 2.0.0" is left as is.
                if (!dependencies.TryGetValue(identity.Id, out var p) || p.VersionRange.MinVersion is not { } version || version < identity.Version)
                {
                    dependencies[identity.Id] = new NuGet.Packaging.Core.PackageDependency(
                        id: identity.Id,
                        versionRange: new VersionRange(identity.Version));
                }
            }

            // Dictionary value order is not defined, so the order of dependencies in the result
            // may differ from the input group.
            return new PackageDependencyGroup(group.TargetFramework, dependencies.Values);
        }

        /// <summary>
        /// Files to be extracted to a consumers output folder
        /// </summary>
        public ImmutableArray<ProjectRestoreMetadataFile> Files => files.IsDefault ? InterlockedHelper.Init(ref files, GetFiles()) : files;
        /// <summary>
        /// Collects the files a consumer receives as pairs of a forward-slash path inside the
        /// package and an absolute path on disk. The seen set deduplicates by package path, so the
        /// first source to add a path wins.
        /// </summary>
        ImmutableArray<ProjectRestoreMetadataFile> GetFiles()
        {
            using var seen = Pooled.GetHashSet<string>();
            var files = Pooled.GetArrayBuilder<ProjectRestoreMetadataFile>();
            using var builder = Pooled.GetArrayBuilder<ProjectRestoreMetadataFile>();

            var packagePath = PackagePath;
            // The + 1 skips the separator after the package directory, e.g.
            // "C:\pkgs\MyLib\lib\MyLib.dll" with package path "C:\pkgs\MyLib" becomes
            // "lib\MyLib.dll".
            var index = packagePath.Length + 1;

            if (IsSourcePackage)
            {
                // Certain libraries like System.Buffers have no assemblies but just reference assemblies. This means we won't have all referenced assemblies in our .nuspec.
                // This will cause our host to not resolve the correct versions of those referenced assemblies. 
                if (CompilationLibrary is not null)
                {
                    // Assemblies and resolved reference paths are paired by position; Math.Min
                    // keeps the loop inside both lists when their lengths differ. Source packages
                    // then go on to the directory scan below as well.
                    var library = PackageProvider.GetReferenceLibraryOrSelf(CompilationLibrary);
                    var assemblies = library.Assemblies;
                    var paths = PackageProvider.ResolveReferencePaths(library).Select(Path.GetFullPath).ToList();
                    for (int i = 0; i < Math.Min(assemblies.Count, paths.Count); i++)
                    {
                        // Assemblies of a "project"-type library are placed under the fixed lib
                        // folder scheme of GetAssemblyPathInVLDocument, while others keep the
                        // relative path the library reports.
                        var p = CompilationLibrary.Type == "project" ? GetAssemblyPathInVLDocument(assemblies[i]) : assemblies[i];
                        var absoluteP = paths[i];
                        if (seen.Add(p))
                            files.Add(new ProjectRestoreMetadataFile(p, absoluteP));
                    }
                }
            }
            // .dlls of prebuilt VL packages need to be copied over as-is. Same with .deps.json. This is the place where native binaries need to handled for source packages too.
            else if (IsHostProvided)
            {
                // Host-provided packages take their files only from the attached libraries and
                // return early, so their directory is never scanned.
                if (CompilationLibrary != null)
                {
                    var library = PackageProvider.GetReferenceLibraryOrSelf(CompilationLibrary);
                    var assemblies = library.Assemblies;
                    var paths = PackageProvider.ResolveReferencePaths(library).Select(Path.GetFullPath).ToList();
                    for (int i = 0; i < Math.Min(assemblies.Count, paths.Count); i++)
                    {
                        var p = CompilationLibrary.Type == "project" ? GetAssemblyPathInVLDocument(assemblies[i]) : assemblies[i];
                        var absoluteP = paths[i];
                        if (seen.Add(p))
                            files.Add(new ProjectRestoreMetadataFile(p, absoluteP));
                    }
                }
                if (RuntimeLibrary != null)
                {
                    foreach (var assetGroup in RuntimeLibrary.RuntimeAssemblyGroups)
                    {
                        foreach (var x in assetGroup.AssetPaths)
                        {
                            // Runtime assets are expected to sit flat in the package directory:
                            // the absolute path joins the package path with only the asset's file
                            // name.
                            var p = RuntimeLibrary.Type == "project" ? GetAssemblyPathInVLDocument(x) : x;
                            if (seen.Add(p))
                                files.Add(new ProjectRestoreMetadataFile(p, Path.Combine(packagePath, Path.GetFileName(x))));
                        }
                    }
                }

                return files.ToImmutableAndFree();
            }

            // An extension contributes only its .vl document; DocumentFile is relied on to be
            // non-null for extensions.
            if (IsExtension)
            {
                // VL extensions are merged with document and don't deliver other files
                var documentFile = DocumentFile!.FullName;
                var p = GetPackagePath(documentFile.Substring(index));
                if (seen.Add(p))
                    files.Add(new ProjectRestoreMetadataFile(p, documentFile));
            }
            else
            {
                if (!IsHostProvided)
                {
                    // Walks every file under the package directory recursively, turning each path
                    // into a forward-slash package path before the filters below test it.
                    foreach (var filePath in Directory.EnumerateFiles(PackagePath, "*", SearchOption.AllDirectories))
                    {
                        var p = GetPackagePath(filePath.Substring(index));

                        // Silently ignore source files of an installed package
                        if (p.StartsWith("src/"))
                            continue;

                        // Don't package temporarily generated files
                        if (p.StartsWith("obj/"))
                            continue;

                        // Don't package hidden directories like .git
                        if (p.StartsWith("."))
                            continue;

                        // Don't package build output
                        if (p.Contains("/bin/"))
                            continue;

                        // Don't package build output
                        if (p.Contains("/obj/"))
                            continue;

                        // Ignore deployment cache
                        if (p.Contains("/.vl/"))
                            continue;

                        // Ignore vs stuff
                        if (p.Contains("/.vs/"))
                            continue;

                        // Ignore lib-assemblies that have the wrong platform or architecture
                        if (p.StartsWith("lib/") && p.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) && AssemblyUtils.IsAssemblyFile(filePath))
                        {
                            if (!AssemblyUtils.TryGetAssemblyIdentity(filePath, out var _))
                                continue;
                        }

                        if (seen.Add(p))
                            files.Add(new ProjectRestoreMetadataFile(p, filePath));
                    }
                }
            }

            foreach (var referencedAssembly in builder.Value)
            {
                // A library referenced in the .deps.json might also be contained in the 'lib' folder of the package. It will be already included in the files then,
                // and when adding it again we'll get a dublicate entry in the .deps.json. (e.g. 'BCnEncoder.Net' - See VL-Package-With-Lib)
                if (files.Value.None(f => f.PackagePath == referencedAssembly.PackagePath))
                    files.Add(referencedAssembly);
            }

            return files.ToImmutableAndFree();
        }

        /// <summary>
        /// On Windows, backslashes become forward slashes, e.g. "lib\net8.0\MyLib.dll" becomes
        /// "lib/net8.0/MyLib.dll"; on other platforms the path is returned unchanged.
        /// </summary>
        internal static string GetPackagePath(string r) => Path.DirectorySeparatorChar == '\\' ? r.Replace('\\', '/') : r;

        // Workaround this folder scheme because we don't know what framework has been used when building the library.
        internal static string GetAssemblyPathInVLDocument(string assembly) => $"lib/net8.0-windows7.0/{assembly}";

        /// <summary>
        /// Merged references
        /// </summary>
        internal ImmutableArray<Reference> References => references.IsDefault ? InterlockedHelper.Init(ref references, GetReferences()) : references;
        /// <summary>
        /// Walks the package's .vl documents breadth-first from DocumentFile, following document
        /// dependencies, and collects assembly, project and package references into a set. It also
        /// stores every visited path in seenFiles.
        /// </summary>
        ImmutableArray<Reference> GetReferences()
        {
            var queue = new Queue<FileInfo>();
            var seen = new HashSet<string>();

            var references = new HashSet<Reference>();
            var packages = new Dictionary<string, PackageIdentity>(StringComparer.OrdinalIgnoreCase);

            if (DocumentFile != null)
                queue.Enqueue(DocumentFile);

            while (queue.Count > 0)
            {
                var file = queue.Dequeue();
                // Marking the path before checking existence stops cycles between documents and
                // records missing files too; comparison is on exact full-path strings.
                if (seen.Add(file.FullName) && file.Exists)
                {
                    using var io = File.OpenRead(file.FullName);
                    using var reader = XmlReader.Create(io);
                    while (reader.TryRead())
                    {
                        if (reader.NodeType != XmlNodeType.Element)
                            continue;

                        // The root Document element is entered so its children are read; any other
                        // unhandled element is skipped with its whole subtree, so dependency
                        // elements are only picked up directly under Document.
                        if (reader.Name == "Document")
                            continue;

                        if (reader.Name == "DocumentDependency")
                        {
                            if (reader.MoveToAttribute("Location"))
                            {
                                var path = DocumentUtils.GetFilePath(file.DirectoryName, reader.Value);
                                if (path != null && File.Exists(path))
                                {
                                    // A document that belongs to the base package is not walked
                                    // again; it becomes a package dependency on the base package
                                    // instead.
                                    if (BasePackage != null && IsPartOfBasePackage(path))
                                    {
                                        packages[BasePackage.Id] = BasePackage.Identity;
                                    }
                                    else
                                    {
                                        queue.Enqueue(new FileInfo(path));
                                    }
                                }
                            }
                        }
                        else if (reader.Name == "NugetDependency")
                        {
                            string? id = null;
                            string? version = null;

                            if (reader.MoveToAttribute("Location"))
                                id = reader.Value;

                            if (reader.MoveToAttribute("Version"))
                                version = reader.Value;

                            // A dependency needs both an id and a version that NuGet can parse;
                            // otherwise it is dropped silently, as are the built-in ids.
                            if (id != null && !IsBuiltInPackageDependency(id) && version != null && NuGetVersion.TryParse(version, out var packageVersion))
                            {
                                // Take the newest version
                                if (!packages.TryGetValue(id, out var p) || packageVersion > p.Version)
                                    packages[id] = new PackageIdentity(id, packageVersion);
                            }
                        }
                        else if (reader.Name == "PlatformDependency")
                        {
                            if (reader.MoveToAttribute("Location"))
                            {
                                var assemblyPath = DocumentUtils.GetFilePath(file.DirectoryName, reader.Value);
                                // Platform and project paths are added without any existence
                                // check, unlike document dependencies.
                                references.Add(new AssemblyReference(assemblyPath));
                            }
                        }
                        else if (reader.Name == "ProjectDependency")
                        {
                            if (reader.MoveToAttribute("Location"))
                            {
                                var projectPath = DocumentUtils.GetFilePath(file.DirectoryName, reader.Value);
                                references.Add(new ProjectReference(projectPath));
                            }
                        }
                        else
                        {
                            reader.Skip();
                        }
                    }
                }
            }

            // Also compute the implied package dependencies
            foreach (var p in packages.Values)
                references.Add(new PackageReference(p));

            // Published only after the walk completes, so an exception during parsing leaves
            // seenFiles null.
            seenFiles = seen;
            return references.ToImmutableArray();
        }

        // These packages might be needed to have projection libraries being loaded by another dedicated AssemblyLoader
        // This is temporary runtime dependency as we otherwise couldn't inject custom loaders if we specify the type name in the document.
        internal static bool IsBuiltInPackageDependency(string id)
        {
            // Plain ordinal comparison: only the exact id "VL.Lang" counts as built in, and other
            // casings do not.
            if (id == "VL.Lang")
                return true;

            return false;
        }

        internal bool IsPartOfBasePackage(string filePath)
        {
            // Reading the base package's References fills its seenFiles, and an exception from
            // that parsing propagates here instead of giving a silent false.
            _ = BasePackage?.References; // Ensure it was loaded and hasn't thrown
            // False when there is no base package or when the path was not among the documents it
            // visited; the match is exact and case-sensitive.
            return BasePackage?.seenFiles?.Contains(filePath) ?? false;
        }
        
        internal bool IsPartOfCompiledAssembly(string filePath)
        {
            // Forces this package's own document walk before the lookup, so the answer covers
            // every document reachable from DocumentFile.
            _ = References; // Ensure it was loaded and hasn't thrown
            return seenFiles?.Contains(filePath) ?? false;
        }

        public override string ToString() => Identity.ToString();

        /// <summary>
        /// Parses a name with the directory regex without touching the disk. When the version part
        /// is missing or cannot be parsed, the identity gets version 0.0.0, e.g. "MyLib" becomes
        /// MyLib 0.0.0.
        /// </summary>
        public static bool TryGetPackageId(string name, [NotNullWhen(true)] out PackageIdentity? packageIdentity)
        {
            var match = packageDirRegex.Match(name);
            if (!match.Success)
            {
                packageIdentity = default;
                return false;
            }

            if (!NuGetVersion.TryParse(match.Groups["version"].Value, out var version))
                version = new NuGetVersion(0, 0, 0);

            packageIdentity = new PackageIdentity(match.Groups["name"].Value, version);
            return true;
        }
    }
}
