/*
 * Decides which restored VL packages need a compiled assembly, orders them so that dependencies
 * come first, and produces a .NET dll for each. CompilePackagesAsync builds a dependency-first
 * queue and, for each queued package that has no VLAssembly, calls the private CompileAsync and
 * stores the resulting file back on the package. That method reuses a dll from the installed NuGet
 * package, the package cache or the output directory when IsUpToDateAsync accepts it, and
 * otherwise runs CompileCoreAsync on a worker thread. CompileCoreAsync loads the document,
 * precompiles it into exactly one project, then generates C# and emits it with Roslyn, mapping
 * progress into two halves.
 */
using Microsoft.CodeAnalysis;
using Microsoft.Extensions.Logging;
using NuGet.Packaging;
using NuGet.Packaging.Core;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using VL.Lang.Platforms;
using VL.Lang.Platforms.Roslyn;
using VL.Lang.Symbols;
using VL.Model;
using Platform = VL.Lang.Platforms.Roslyn.Platform;

namespace VL.Lang.Packages
{
    /// <summary>
    /// Settings come from init-only properties, and PackageCache is set only by the constructor;
    /// the memo of which packages can be compiled is local to each CompilePackagesAsync call, not
    /// shared across calls.
    /// </summary>
    public class PackageCompiler
    {
        private readonly Platform platform;
        private readonly PackageProvider packageProvider;
        private readonly ILogger logger;

        /// <summary>
        /// Packages (patterns allowed) which are used from source and never get compiled. I.e. entry projects, editable...
        /// </summary>
        public ImmutableHashSet<string> EditablePackages { get; init; } = ImmutableHashSet<string>.Empty;

        public PackageCompiler(Platform platform, PackageProvider packageProvider)
        {
            this.platform = platform;
            this.packageProvider = packageProvider;
            // The logger is borrowed from the provider, so compile warnings and results go to the
            // same sink as restore messages.
            this.logger = packageProvider.Logger;

            // Use the package-cache directory if we find it next to the assembly
            var cacheDirectory = GetPackageCachePath(Path.Combine(Path.GetDirectoryName(typeof(PackageCompiler).Assembly.Location)));
            // PackageCache stays null when the folder is missing, which makes the private
            // CompileAsync skip the cache lookup entirely.
            if (Directory.Exists(cacheDirectory))
            {
                PackageCache = cacheDirectory;
            }
        }

        /// <summary>
        /// For a base directory of C:\app this returns C:\app\package-cache; the constructor passes
        /// the directory of the assembly holding this class.
        /// </summary>
        public static string GetPackageCachePath(string baseDirectory)
        {
            return Path.Combine(baseDirectory, "package-cache");
        }

        /// <summary>
        /// When true, only the final output-directory check in the private CompileAsync is skipped;
        /// dlls shipped in an installed package or found in the package cache are still reused.
        /// </summary>
        public bool RecompilePackages
        {
            get;
            init;
        }

        /// <summary>
        /// Compile packages in debug mode (with pdb)
        /// </summary>
        public bool CompilePackagesInDebug
        {
            // Selects debug optimization, writes a pdb with embedded sources, adds a debug
            // subfolder to the default output path, and is compared with the DebuggableAttribute
            // when checkDebugFlag is requested.
            get;
            init;
        } = false;

        /// <summary>
        /// Null means each entry point picks its own default: package compilation tolerates error
        /// messages (true) while the public file-to-file CompileAsync rejects them (false).
        /// </summary>
        public bool? IgnoreSymbolErrors
        {
            get;
            init;
        }

        /// <summary>
        /// When null, the private CompileAsync falls back to a folder under the system temp path.
        /// </summary>
        public string OutputDirectory
        {
            get;
            init;
        } = null;

        /// <summary>
        /// Only consulted for installed packages; outputs are looked up as
        /// PackageCache/identity/name.dll.
        /// </summary>
        public string PackageCache
        {
            get;
        } = null;

        /// <summary>
        /// Restores the ids first, then resolves packages against the resulting lock file with two
        /// empty sets; the token is not passed to the restore step.
        /// </summary>
        public async Task CompilePackagesAsync(IEnumerable<PackageIdentity> packageIds, IProgress<LoadMessage> progress = null, CancellationToken token = default)
        {
            var restoreResult = await packageProvider.RestoreAsync(packageIds, progress);
            var resolver = new LockFileResolver(packageProvider, restoreResult.LockFile, ImmutableHashSet<string>.Empty, ImmutableHashSet<string>.Empty);
            await CompilePackagesAsync(resolver, packageIds, progress, token);
        }

        internal async Task CompilePackagesAsync(LockFileResolver resolver, IEnumerable<PackageIdentity> packageIds, IProgress<LoadMessage> progress = null, CancellationToken token = default)
        {
            // Memo for CanGetCompiled, so each package's dependency graph is evaluated once per
            // call.
            var canGetCompiledCache = new Dictionary<PackageInfo, bool>();

            // Visited packages are used to avoid visiting a package twice in the dependency graph
            // Dependencies are queued before the packages depending on them
            List<PackageInfo> packagesToCompile = CreateQueue(resolver.GetRestoredPackages(packageIds), new HashSet<PackageInfo>()).ToList();
            // With nothing to compile, no progress is reported at all.
            if (packagesToCompile.Count == 0)
                return;

            // A float counter makes i / Count a fraction; with int operands it would stay 0 until
            // the end.
            float i = 0;

            // Reset progress
            progress?.Report(new LoadMessage("Loading packages", progress: (i / packagesToCompile.Count)));

            foreach (var package in packagesToCompile)
            {
                progress?.Report(new LoadMessage(null, package.ToString()));

                // A package already holding an assembly is left as is; only missing ones are
                // compiled and assigned.
                if (package.VLAssembly == null)
                {
                    // Maps the package's own 0..1 progress into its share of the total: with 4
                    // packages, i = 1 and inner progress 0.5 this gives 0.25 + 0.5 * 0.25 = 0.375.
                    // i is captured and only changes after the await completes.
                    IProgress<LoadMessage> localProgress = progress?.Select(m =>
                    {
                        var p = m.Progress;
                        if (p.HasValue)
                            p = (i / packagesToCompile.Count) + p.Value * (1.0f / packagesToCompile.Count);
                        return new LoadMessage("Compiling packages", null, p);
                    });

                    package.VLAssembly = await CompileAsync(package, token: token, progress: localProgress);
                }

                // Advanced only after the package finished, so the report below marks it fully
                // done.
                i += 1;

                // Reset progress
                progress?.Report(new LoadMessage(null, null, progress: (i / packagesToCompile.Count)));
            }

            // Don't just enumerate but also recurse into sub dependencies so that dependencies get compiled first
            IEnumerable<PackageInfo> CreateQueue(IEnumerable<PackageInfo> packages, HashSet<PackageInfo> visited)
            {
                // Depth-first post-order walk: a package is yielded only after everything it
                // depends on, which is the order the loop above compiles in.
                foreach (var p in packages)
                {
                    // HashSet.Add returns false for a package seen before, so each package is
                    // yielded at most once and dependency cycles cannot recurse forever.
                    if (!visited.Add(p))
                        continue;

                    // Packages that already have an assembly or cannot be compiled are not
                    // yielded, and their dependencies are not walked from this point.
                    if (p.VLAssembly is null && CanGetCompiled(p))
                    {
                        foreach (var dep in CreateQueue(GetDependencies(p), visited))
                            yield return dep;

                        yield return p;

                        // Pull in the serialization package right after CoreLib
                        if (p.Id == "VL.CoreLib" && packageProvider.LocalPackages.TryGetValue("VL.Serialization.FSPickler", out var serialization))
                        {
                            // Going through CreateQueue applies the same visited and
                            // CanGetCompiled checks and puts that package's own dependencies ahead
                            // of it.
                            foreach (var q in CreateQueue(new[] { serialization }, visited))
                                yield return q;
                        }

                        // Same for stride
                        if (p.Id == "VL.Stride" && packageProvider.LocalPackages.TryGetValue("VL.Stride.TextureFX", out var stride))
                        {
                            // As with serialization, this yields nothing if the package was
                            // already visited or cannot be compiled.
                            foreach (var q in CreateQueue(new[] { stride }, visited))
                                yield return q;
                        }                        
                    }
                }
            }

            // Only packages with a document contribute dependencies
            IEnumerable<PackageInfo> GetDependencies(PackageInfo package)
            {
                // Unlike CanGetCompiled, this silently drops dependencies the resolver cannot find
                // or that cannot be compiled.
                if (package.DocumentFile is null) 
                    yield break;

                foreach (var dependency in package.DependencyGroups.SelectMany(g => g.Packages))
                {
                    if (resolver.TryGetPackage(dependency.Id, out var dependency2) && CanGetCompiled(dependency2))
                        yield return dependency2;
                }
            }

            bool CanGetCompiled(PackageInfo package)
            {
                // Cached answers include the provisional false written below, which is what stops
                // cycles.
                if (canGetCompiledCache.TryGetValue(package, out var result))
                    return result;

                // Only VL packages can get compiled
                if (!package.IsVLPackage)
                    return canGetCompiledCache[package] = false;

                // Project references are not compiled
                if (package.HasProjectReference)
                    return canGetCompiledCache[package] = false;

                // Edit-in-place packages never get compiled
                if (IsEditable(package.Id))
                    return canGetCompiledCache[package] = false;

                // If we depend on a package which can't be compiled, then we also can't be compiled
                canGetCompiledCache[package] = false;
                // Because false was stored before this loop, a cycle leading back to this package
                // reads false instead of recursing; for A depending on B and B on A, B sees A as
                // false, so both end up false.
                foreach (var dependency in package.DependencyGroups.SelectMany(g => g.Packages).Distinct())
                {
                    // The return value is ignored: dependencies the resolver cannot find, and
                    // non-VL ones, do not block compilation.
                    resolver.TryGetPackage(dependency.Id, out var dependency2);
                    if (dependency2 != null && dependency2.IsVLPackage && !CanGetCompiled(dependency2))
                        return canGetCompiledCache[package] = false;
                }
                return canGetCompiledCache[package] = true;
            }

            // Each entry of EditablePackages is tried as a Like pattern; the first match wins, and
            // an empty set never matches.
            bool IsEditable(string packageId)
            {
                foreach (var p in EditablePackages)
                {
                    if (packageId.Like(p))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Tries reuse in a fixed order: the dll shipped in the installed package, the package
        /// cache, then the output directory; only if all fail does it compile.
        /// </summary>
        async Task<FileInfo> CompileAsync(PackageInfo package, CancellationToken token = default, IProgress<LoadMessage> progress = null)
        {
            token.ThrowIfCancellationRequested();

            // The output is named after the document's full file name, so Foo.vl becomes
            // Foo.vl.dll.
            var input = package.DocumentFile;

            // First check if we can directly find the output in the NuGet
            if (package.IsInstalledPackage)
            {
                // Matches a dll with that name in any folder under lib/, whatever its target
                // framework subfolder.
                var existing = package.Files.FirstOrDefault(f => f.PackagePath.StartsWith("lib/") && Path.GetFileName(f.PackagePath) == input.Name + ".dll");
                if (existing != null)
                {
                    var existingOutput = new FileInfo(existing.AbsolutePath);
                    // A shipped dll must carry the expected compiler version, but its debug flag
                    // and source hash are not checked.
                    if (await IsUpToDateAsync(input, existingOutput, checkDebugFlag: false, checkCompilerVersion: true, checkSources: false))
                        return existingOutput;
                }

                // Second check package cache. This is also only allowed with installed packages...
                if (PackageCache != null)
                {
                    var cachedOutput = new FileInfo(Path.Combine(PackageCache, package.Identity.ToString(), input.Name + ".dll"));
                    // Cached dlls are trusted on timestamps alone, without a compiler version
                    // check.
                    if (await IsUpToDateAsync(input, cachedOutput, checkDebugFlag: false, checkCompilerVersion: false, checkSources: false))
                        return cachedOutput;
                }
            }

            var outputDirectory = OutputDirectory;
            if (outputDirectory == null)
            {
                // The default location sits under the system temp folder, with a fixed
                // version-named segment in the path.
                outputDirectory = Path.Combine(Path.GetTempPath(), "fenrolio-package-cache", "2025.7.0");
                if (CompilePackagesInDebug)
                {
                    outputDirectory = Path.Combine(outputDirectory, "debug");
                }
            }
            // Installed packages get a folder per identity so equally named documents from
            // different packages or versions do not collide; other packages write straight into
            // the output directory.
            if (package.IsInstalledPackage)
            {
                outputDirectory = Path.Combine(outputDirectory, package.Identity.ToString());
            }

            var output = new FileInfo(Path.Combine(outputDirectory, input.Name + ".dll"));
            // Source packages also compare the stored source hash, so an edit is detected even
            // when timestamps alone would accept the dll.
            if (
                !RecompilePackages && await IsUpToDateAsync(input, output, checkDebugFlag: false, checkCompilerVersion: false, checkSources: package.IsSourcePackage)
                )
            {
                return output;
            }

            var ignoreSymbolErrors = IgnoreSymbolErrors ?? true;

            // Extensions don't load dependencies which are part of the base package
            Func<IDocument, IEnumerable<string>> dependencyLoader = null;
            // Only extensions get a custom loader; for other packages null is passed, and the
            // document's dependencies are loaded by the default behaviour.
            if (package.IsExtension)
            {
                dependencyLoader = (document) =>
                {
                    return document.Children.OfType<IDocumentDependency>()
                        .Select(m => m.Location)
                        .Where(l => !package.IsPartOfBasePackage(l));
                };
            }

            // Runs loading and compiling on the thread pool so the caller's thread is not blocked
            // by the synchronous parts.
            return await Task.Run(() => CompileCoreAsync(input, output, ignoreSymbolErrors, dependencyLoader: dependencyLoader, token: token, progress: progress), token);
        }

        /// <summary>
        /// Always applies all three checks and ignores RecompilePackages, so a dll with a different
        /// debug flag, compiler version or source hash is rebuilt.
        /// </summary>
        public async Task<FileInfo> CompileAsync(FileInfo input, FileInfo output, CancellationToken token = default, IProgress<LoadMessage> progress = null)
        {
            if (await IsUpToDateAsync(input, output, checkDebugFlag: true, checkCompilerVersion: true, checkSources: true))
                return output;

            var ignoreSymbolErrors = IgnoreSymbolErrors ?? false;

            return await Task.Run(() => CompileCoreAsync(input, output, ignoreSymbolErrors, token: token, progress: progress), token);
        }

        /// <summary>
        /// Callers must have compiled the document's package dependencies first; the single-project
        /// check below enforces this.
        /// </summary>
        private async Task<FileInfo> CompileCoreAsync(FileInfo input, FileInfo output, bool ignoreSymbolErrors, Func<IDocument, IEnumerable<string>> dependencyLoader = null, CancellationToken token = default, IProgress<LoadMessage> progress = null)
        {
            // Roslyn emit writes into files created below, so the folder has to exist first.
            Directory.CreateDirectory(output.Directory.FullName);

            PreCompilation precompilation = null;
            using (PreCompilation.EnterLongTask())
            {
                var document = await VL.Model.Solution.Create(platform.PackageProvider, platform)
                    .LoadDocumentAsync(input.FullName, dependencyLoader: dependencyLoader, token: token);
                
                // Precompilation fills the first half of the range: a reported 0.6 becomes 0.3;
                // messages without progress pass through unchanged.
                var p2 = progress?.Select(m =>
                {
                    if (m.Progress.HasValue)
                    {
                        var p = m.Progress * 0.5f;
                        return new LoadMessage(null, null, p);
                    }
                    return m;
                });

                precompilation = PreCompilation.Create(
                    platform,
                    document.Solution.Green,
                    null,
                    null,
                    token,
                    p2);

                // If dependencies were not compiled beforehand, their documents become extra
                // projects here and compilation stops with the list of project names.
                if (precompilation.Projects.Length != 1)
                {
                    throw new CompileException($"Packages need to be compiled in the right order. Expected {document.Name} to lead to one single project, instead it lead to {string.Join(", ", precompilation.Projects.Select(p => p.Name))}");
                }

                // Follow-up errors are excluded so one root cause is not reported many times;
                // warnings are never considered.
                var ignored = precompilation.GetMessages(false)
                    .Where(m => m.Severity >= MessageSeverity.Error && !m.IsFollowUp)
                    .ToImmutableArray();

                if (ignored.Any())
                {
                    if (!ignoreSymbolErrors)
                        throw new CompileException($"Failed to compile {input}", ignored);

                    // When errors are tolerated, the dll is still emitted and a warning is logged.
                    logger.LogWarning($"The project {input.Name} has errors. Package compilation will continue assuming the error is non-critical.");
                }
            }

            using (Platforms.Roslyn.TargetCompilation.EnterLongTask())
            {
                // Emitting fills the second half: 0.6 becomes 0.8; only the final 1.0 is reported
                // below.
                var emitProgress = progress?.Select(m =>
                {
                    if (m.Progress.HasValue)
                    {
                        var p = m.Progress * 0.5f + 0.5f;
                        return new LoadMessage(null, null, p);
                    }
                    return m;
                });

                var debug = CompilePackagesInDebug;
                var symbolSourceProvider = precompilation.SymbolSourceProvider;

                // The check above leaves exactly one project, so the output file is written once.
                foreach (var project in precompilation.Projects)
                {
                    var nameGenerator = new ProjectNameSyntaxGenerator(platform, project, null, Platforms.CompilationOptions.Default with { GenerateXmlComments = true }, null);
                    // The hash passed here is the same DocumentUtils.GetHash(input) value that
                    // IsUpToDateAsync compares with the SourcesAttribute of an existing dll.
                    var sources = await Task.Run(() => TargetCompilation.GenerateSource(nameGenerator, project, token, VLObjectFlavour.Naked_ForExe, false, hash: DocumentUtils.GetHash(input)));
                    // Writing by index lets the parallel parse keep the trees in the same order as
                    // the generated sources.
                    var syntaxTrees = new Microsoft.CodeAnalysis.SyntaxTree[sources.Count];
                    Parallel.ForEach(sources, (s, _, i) =>
                    {
                        syntaxTrees[i] = Microsoft.CodeAnalysis.CSharp.CSharpSyntaxTree.ParseText(s.SourceText, path: s.Path, cancellationToken: token);
                    });                    

                    // The assembly is named after the output file without its extension; the
                    // suppressed diagnostics concern mismatched versions of referenced assemblies.
                    var compilation =
                        Microsoft.CodeAnalysis.CSharp.CSharpCompilation.Create(
                            assemblyName: Path.GetFileNameWithoutExtension(output.Name),
                            syntaxTrees: syntaxTrees,
                            references: nameGenerator.GetNeededMetadataReferences(),
                            options: new Microsoft.CodeAnalysis.CSharp.CSharpCompilationOptions(
                                outputKind: Microsoft.CodeAnalysis.OutputKind.DynamicallyLinkedLibrary,
                                allowUnsafe: false,
                                optimizationLevel: debug ? Microsoft.CodeAnalysis.OptimizationLevel.Debug : Microsoft.CodeAnalysis.OptimizationLevel.Release,
                                metadataReferenceResolver: symbolSourceProvider.MetadataReferenceResolver,
                                assemblyIdentityComparer: Microsoft.CodeAnalysis.DesktopAssemblyIdentityComparer.Default)
                            .WithSpecificDiagnosticOptions(new Dictionary<string, ReportDiagnostic>
                            {
                                { "CS1701", Microsoft.CodeAnalysis.ReportDiagnostic.Suppress },
                                { "CS1702", Microsoft.CodeAnalysis.ReportDiagnostic.Suppress },
                                { "CS1705", Microsoft.CodeAnalysis.ReportDiagnostic.Suppress }
                            })
                        );

                    // Each emit overwrites the dll and xml, plus the pdb in debug mode. A failed
                    // emit can still leave behind a file that was already created.
                    // The old dll is removed first, not rewritten: Mono maps a loaded assembly from its file without
                    // a lock, so another running editor that loaded it would crash on the rewritten bytes.
                    File.Delete(output.FullName);
                    // The pdb stream is null outside debug mode, and Emit then writes no symbols;
                    // the xml file is always written.
                    using (var outPeStream = File.Create(output.FullName))
                    using (var outPdbStream = debug ? File.Create(Path.ChangeExtension(output.FullName, ".pdb")) : null)
                    using (var outDocStream = File.Create(Path.ChangeExtension(output.FullName, ".xml")))
                    {
                        // In debug mode the generated sources are embedded, so a debugger can show
                        // them without the files on disk.
                        var embeddedTexts = debug ? sources.Select(s => EmbeddedText.FromSource(s.Path, s.SourceText)) : null;
                        var emitResult = compilation.Emit(outPeStream, pdbStream: outPdbStream, sourceLinkStream: null, xmlDocumentationStream: outDocStream, embeddedTexts: embeddedTexts, cancellationToken: token);

                        if (!emitResult.Success)
                        {
                            throw new EmitException(compilation.SyntaxTrees, emitResult);
                        }
                    }
                }

                emitProgress?.Report(new LoadMessage(null, null, 1.0f));
                // Logged only after a successful emit; a failed emit throws before reaching this
                // line.
                logger.LogInformation(input.FullName + " -> " + output.FullName);
            }

            return output;
        }

        /// <summary>
        /// Returns true if the output dll exists, is newer than the input and passes the requested checks.
        /// </summary>
        async Task<bool> IsUpToDateAsync(FileInfo input, FileInfo output, bool checkDebugFlag, bool checkCompilerVersion, bool checkSources)
        {
            // Any failure inside counts as not up to date, which triggers a rebuild instead of an
            // exception.
            try
            {
                if (!output.Exists)
                    return false;

                // Equal timestamps pass; only a strictly newer input forces a rebuild.
                if (input.LastWriteTime > output.LastWriteTime)
                    return false;

                // An empty file, for example one left behind by a failed emit, is never accepted.
                if (output.Length == 0)
                    return false;

                // Without any of the three checks, existence, timestamp and size are enough.
                if (checkCompilerVersion || checkDebugFlag || checkSources)
                {
                    // We don't want to keep a lock to the given output assembly.
                    // Keeping a lock on the original file breaks all kinds of caching
                    using (var stream = File.OpenRead(output.FullName))
                    using (var memoryStream = new MemoryStream((int)stream.Length))
                    {
                        // Loading from a memory copy means the file is no longer held open while
                        // its attributes are inspected.
                        await stream.CopyToAsync(memoryStream);
                        memoryStream.Position = 0;

                        // A collectible context can be unloaded in the finally block, so the
                        // inspected assembly does not stay loaded.
                        var ctx = new AssemblyLoadContext("temp", isCollectible: true);
                        try
                        {
                            var assembly = ctx.LoadFromStream(memoryStream);

                            if (checkCompilerVersion)
                            {
                                var attr = assembly.GetCustomAttributesData().FirstOrDefault(d => d.AttributeType == typeof(Core.CompilerServices.CompilerVersionAttribute));
                                // A missing attribute yields null, which never equals the expected
                                // version string, so the dll counts as outdated.
                                if (!Equals(attr?.ConstructorArguments[0].Value, "2025.7.0"))
                                    return false;
                            }

                            if (checkDebugFlag)
                            {
                                var attr = assembly.GetCustomAttributesData().FirstOrDefault(d => d.AttributeType == typeof(DebuggableAttribute));
                                // A dll without a DebuggableAttribute passes this check.
                                if (attr != null)
                                {
                                    // Rebuilding the attribute from its raw modes value gives
                                    // access to IsJITOptimizerDisabled, which must match
                                    // CompilePackagesInDebug.
                                    var debuggable = new DebuggableAttribute((DebuggableAttribute.DebuggingModes)attr.ConstructorArguments[0].Value);
                                    if (debuggable.IsJITOptimizerDisabled != CompilePackagesInDebug)
                                        return false;
                                }
                            }

                            if (checkSources)
                            {
                                var sourceAttributeData = assembly.GetCustomAttributesData().FirstOrDefault(d => d.AttributeType == typeof(Core.CompilerServices.SourcesAttribute));

                                if (sourceAttributeData is null)
                                    return false;

                                var hash = await Task.Run(() => DocumentUtils.GetHash(input));
                                // Returns directly: with checkSources the result rests on the
                                // hash, and the final return true is not reached.
                                return Equals(sourceAttributeData.ConstructorArguments[0].Value, hash);
                            }
                        }
                        finally
                        {
                            ctx.Unload();
                        }
                    }
                }
                return true;
            }
            catch (Exception)
            {
                // Unreadable, locked or invalid files all end here and are treated as needing a
                // rebuild.
                return false;
            }
        }
    }
}
