extern alias Ix;
using static Ix::System.Linq.EnumerableEx;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Build.Construction;
using Microsoft.Build.Evaluation;
using NuGet.ProjectModel;
using NuGet.Versioning;
using VL.Core;
using VL.Lang.Export;
using VL.Lang.Packages;
using VL.Lang.Platforms;
using VL.Lang.Platforms.Roslyn;
using VL.Lang.Symbols;
using VL.Model;
using Microsoft.CodeAnalysis;
using static Microsoft.Build.Construction.ProjectRootElement;
using VL.Model.Internal;
// VL.Model and VL.Lang.Packages have an AssemblyReference and a PackageReference too; the exporter's are meant.
using AssemblyReference = VL.Lang.Export.AssemblyReference;
using PackageReference = VL.Lang.Export.PackageReference;

namespace VL.Lang.Roslyn.Export
{
    internal partial class ProjectBuilder
    {
        public Guid TypeGuid { get; } = new Guid("{9A19103F-16F7-4668-BE54-9A1E7A4F7556}");
        public ProjectBuilder(
            SolutionBuilder solutionBuilder, 
            IProjectSymbol projectSymbol, 
            string name, 
            string projectOutputPath,
            string exeOutputPath,
            IProcessDefinitionSymbol entryPoint,
            ExportOptions exportOptions)
        {
            this.SolutionBuilder = solutionBuilder;
            ProjectSymbol = projectSymbol;
            Name = name;
            ProjectOutputPath = projectOutputPath;
            ExeOutputPath = exeOutputPath;
            EntryPoint = entryPoint;
            // Derived from the project id, so the same project keeps the same GUID across exports.
            Guid = GUIDEncoders.base62ToGuid(projectSymbol.Id);
            ExportOptions = exportOptions;
        }

        public SolutionBuilder SolutionBuilder { get; }

        public AppExporter Exporter => SolutionBuilder.Exporter;

        public IProjectSymbol ProjectSymbol { get; }

        public string ProjectOutputPath { get; }

        public string ExeOutputPath { get; }
        
        public IProcessDefinitionSymbol EntryPoint { get; }

        public bool IsEntryPoint => EntryPoint != null;

        public ExportOptions ExportOptions { get; }

        public string Name { get; }

        public Guid Guid { get; }

        HashSet<AssemblyReference> assemblyReferences;
        HashSet<PackageReference> packageReferences;
        HashSet<string> projectReferences;

        public IEnumerable<PackageReference> PackageReferences => packageReferences;

        public IEnumerable<string> ProjectReferences => projectReferences;

        public async Task GenerateAsync(ConcurrentDictionary<object, object> solutionWideStorage, ProjectCollection projectCollection, CancellationToken token, IProgress<LoadMessage> progress, AssetManagement assetManagement = null)
        {
            AssemblySymbolSource appHost = null;

            if (IsEntryPoint)
            {
                // A missing host assembly throws before any file is written.
                var hostAssemblyName = GetAppHostAssemblyName();
                appHost = GetAppHostSymbolSource(hostAssemblyName)
                    ?? throw new InvalidOperationException($"Host assembly '{hostAssemblyName}' not found");
            }

            var nameGenerator = new ProjectNameSyntaxGenerator(
                SolutionBuilder.Platform,
                ProjectSymbol,
                referenceProvider: null,
                VL.Lang.Platforms.CompilationOptions.Default,
                assetManagement: assetManagement);

            var sources = await Task.Run(() => TargetCompilation.GenerateSource(nameGenerator, ProjectSymbol, token, VLObjectFlavour.Naked_ForExe), token);

            var inputDirectory = Path.GetDirectoryName(ProjectSymbol.ProjectDocument.FilePath);
            var outputDirectory = Path.GetDirectoryName(ProjectOutputPath);
            Directory.CreateDirectory(outputDirectory);
            foreach (var source in sources)
            {
                // Only the file name is kept, so every source lands directly in the output
                // directory.
                var fileName = Path.GetFileName(source.Path);
                var path = Path.Combine(outputDirectory, fileName);
                // Overwrites an existing file and keeps the source's own encoding.
                using var writer = new StreamWriter(path, false, source.SourceText.Encoding ?? Encoding.UTF8);
                source.SourceText.Write(writer, token);
            }

            var neededAssemblyReferences = new HashSet<AssemblyReference>();
            foreach (var r in nameGenerator.GetNeededMetadataReferences())
            {
                // References without a file path are skipped; the identity is read from the file
                // on disk.
                if (!String.IsNullOrEmpty(r.FilePath) && 
                    AssemblyIdentity.TryParseDisplayName(AssemblyName.GetAssemblyName(r.FilePath).FullName, out var identity))
                {
                    neededAssemblyReferences.Add(new AssemblyReference(identity, r.Properties.Aliases, r.FilePath));
                }
            }

            if (IsEntryPoint)
            {
                neededAssemblyReferences.Add(new AssemblyReference(appHost.AssemblyIdentity, default, appHost.FilePath));
                GenerateProgram(Path.Combine(outputDirectory, "Program.cs"), nameGenerator, appHost.AssemblyIdentity.Name);
            }

            // Paths are compared case-insensitively.
            var projectReferences = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var f in ProjectSymbol.Documents)
            {
                foreach (var d in f.Dependencies)
                {
                    // Only the first symbol source of a file dependency is considered.
                    var symbolSource = (d as IFileDependencySymbol)?.References.ElementAtOrDefault(0);
                    if (symbolSource is AssemblySymbolSource asmReference)
                    {
                        // Assemblies of file dependencies carry no aliases.
                        neededAssemblyReferences.Add(new AssemblyReference(asmReference.AssemblyIdentity, default, asmReference.FilePath));
                    }
                    else if (symbolSource is ProjectSymbolSource projectReference)
                    {
                        projectReferences.Add(projectReference.FilePath);

                        if (projectReference.GetAssemblySymbolSource()?.MetadataReference is { } mr)
                        {
                            var identity = await projectReference.GetAssemblyIdentityAsync();
                            neededAssemblyReferences.Add(new AssemblyReference(identity, mr.Properties.Aliases));
                        }
                    }
                }
            }

            var projectRootElement = Microsoft.Build.Construction.ProjectRootElement.Create(ProjectOutputPath, projectCollection);
            projectRootElement.Sdk = "Microsoft.NET.Sdk";

            var propertyGroupElement = projectRootElement.CreatePropertyGroupElement();
            projectRootElement.AppendChild(propertyGroupElement);

            propertyGroupElement.AddProperty("TargetFramework", ExportOptions.TargetFramework);
            // The generated code uses C# 8-12 forms (using declarations, collection expressions); net48 defaults to C# 7.3.
            propertyGroupElement.AddProperty("LangVersion", "latest");

            // WPF and Windows Forms support is switched on by a strong-named reference to their
            // framework assembly.
            if (neededAssemblyReferences.Any(r => r.Identity.IsStrongName && r.Identity.Name == "PresentationCore"))
            {
                propertyGroupElement.AddProperty("UseWPF", "true");
            }

            if (neededAssemblyReferences.Any(r => r.Identity.IsStrongName && r.Identity.Name == "System.Windows.Forms"))
            {
                propertyGroupElement.AddProperty("UseWindowsForms", "true");
            }

            propertyGroupElement.AddProperty("PlatformTarget", ExportOptions.PlatformTarget.ToString());

            if (IsEntryPoint)
            {
                propertyGroupElement.AddProperty("OutputType", ExportOptions.OutputType.ToString());

                if (!ExportOptions.RuntimeIdentifier.IsDefault)
                    propertyGroupElement.AddProperty("RuntimeIdentifier", ExportOptions.RuntimeIdentifier);

                propertyGroupElement.AddProperty("PublishDir", ExeOutputPath);
                // Keeps the build output directory free of framework and runtime subfolders.
                propertyGroupElement.AddProperty("AppendRuntimeIdentifierToOutputPath", "false");
                propertyGroupElement.AddProperty("AppendTargetFrameworkToOutputPath", "false");

                // Lists every PlatformTarget name separated by ';'.
                propertyGroupElement.AddProperty("Platforms", String.Join(";", Enum.GetValues<PlatformTarget>()));

                propertyGroupElement.AddProperty("ApplicationManifest", "App.manifest");

                // The icon is set only when the session names one that exists on disk.
                if (VLSession.Instance.ExportIcon is { } iconPath && File.Exists(iconPath))
                    propertyGroupElement.AddProperty("ApplicationIcon", iconPath);

                GenerateAppConfig(Path.Combine(Path.GetDirectoryName(ProjectOutputPath), "App.config"));
                GenerateAppManifest(Path.Combine(Path.GetDirectoryName(ProjectOutputPath), "App.manifest"));
            }

            // The .props import sits before every item group and the .targets import after,
            // following the usual MSBuild order.
            projectRootElement.AppendChild(CreateProjectImportElement(Path.Combine(inputDirectory, Name + ".props"), outputDirectory, projectRootElement));

            var packageProvider = SolutionBuilder.PackageProvider;
            var resolver = ProjectSymbol.Compilation.Solution.LockFileResolver;

            var all = new HashSet<AssemblyReference>();

            var remaining = new HashSet<AssemblyReference>(neededAssemblyReferences);
            // Reference assemblies are dropped up front; they are again skipped when writing
            // Reference items.
            remaining.RemoveWhere(r => packageProvider.IsReferenceAssembly(r.Identity.Name));

            foreach (var reference in ProjectSymbol.ProjectDependencies)
            {
                // Generate of every project in ProjectDependencies must have finished first,
                // because its assemblyReferences and packageReferences fields stay null until the
                // end of that run.
                var builder = SolutionBuilder.ProjectBuilders[reference.Id];
                projectReferences.Add(builder.ProjectOutputPath);
                // Assemblies already supplied by a dependency project are not referenced again
                // here.
                foreach (var r in builder.assemblyReferences)
                {
                    all.Add(r);
                    remaining.Remove(r);
                }
            }

            var packageReferences = new HashSet<PackageReference>();
            foreach (var package in GetPackages().Distinct())
            {
                if (package.IsSourcePackage)
                {
                    if (package.ProjectFile != null)
                    {
                        projectReferences.Add(package.ProjectFile.FullName);
                        foreach (var file in package.Files)
                        {
                            // Only assemblies under lib/ of a source package count as provided,
                            // since they come through its project reference.
                            if (file.PackagePath.StartsWith("lib/") && AssemblyUtils.IsAssemblyFile(file.AbsolutePath) && AssemblyUtils.TryGetAssemblyIdentity(file.AbsolutePath, out var identity))
                            {
                                var r = new AssemblyReference(identity);
                                all.Add(r);
                                remaining.Remove(r);
                            }
                        }
                    }                    
                }
                else
                {
                    // Non-source packages are referenced by id and exact version.
                    packageReferences.Add(new PackageReference(package.Id, package.Version));
                }
            }

            // Add all packages needed to compile referenced assemblies - in case they were forgotten to add (or don't need to add thanks to dependency resolution)
            foreach (var r in neededAssemblyReferences)
            {
                // Only the first library registered for an assembly name is looked at; if it isn't
                // a package, nothing is added for that assembly.
                foreach (var library in packageProvider.LibrariesByAssemblyName[r.Identity.Name])
                {
                    var l = library.c;
                    if (l.Type != "package")
                        break;
                    packageReferences.Add(new PackageReference(l.Name, new NuGetVersion(l.Version)));
                    all.Add(r);
                    remaining.Remove(r);
                    break;
                }
            }

            var projectRefs = projectRootElement.CreateItemGroupElement();
            projectRootElement.AppendChild(projectRefs);
            foreach (var projectReference in projectReferences)
            {
                var relativePath = PathUtils.GetRelativePath(Path.GetDirectoryName(ProjectOutputPath), projectReference);
                projectRefs.AddItem("ProjectReference", relativePath);
            }

            // Remove all dependencies of referenced projects (transitive project references) - they will be resolved thanks to the ProjectReference
            foreach (var assemblyName in projectReferences.AsEnumerable().Expand(ProjectUtils.GetProjectReferences).Distinct().Select(Path.GetFileNameWithoutExtension))
            {
                remaining.RemoveWhere(r => r.Identity.Name == assemblyName);
            }
            
            // Packages already in the closure of a dependency project's packages are not repeated
            // here; the match includes the version, so a different version of the same package is
            // still added.
            var existingReferences = ProjectSymbol.ProjectDependencies
                .Select(p => SolutionBuilder.ProjectBuilders[p.Id])
                .SelectMany(p => p.packageReferences)
                .SelectMany(r => resolver.GetClosure(r.Name))
                .Select(d => new PackageReference(d.Name, NuGetVersion.Parse(d.Version)))
                .ToHashSet();

            // A workaround for the issue we can't resolve the SharpDX version properly for VL export.
            var workaroundForSharpDxReferenceInExporterPackage =
                new PackageReference("SharpDX.MediaFoundation", new NuGetVersion("4.2.0"));

            var packageRefs = projectRootElement.CreateItemGroupElement();
            projectRootElement.AppendChild(packageRefs);
            foreach (var package in packageReferences)
            {
                // SharpDX.MediaFoundation is skipped in the normal loop for the entry point
                // because it is added further down with ExcludeAssets and a generated path
                // property.
                if (IsEntryPoint && package.Name == workaroundForSharpDxReferenceInExporterPackage.Name)
                    continue;

                if (!existingReferences.Contains(package))
                    packageRefs.AddItem("PackageReference", package.Name);

                // Assemblies of a package are recorded even when the package item itself was
                // skipped, so they don't fall through to a plain Reference below.
                foreach (var r in resolver.GetAllReferencedAssemblies(package.Name))
                {
                    var a = new AssemblyReference(r);
                    all.Add(a);
                    remaining.Remove(a);
                }
            }

            var itemGroupElement = projectRootElement.CreateItemGroupElement();
            projectRootElement.AppendChild(itemGroupElement);

            // What is left is not supplied by any project or package and is written as a direct
            // Reference, with the hint path stored relative to the project.
            foreach (var reference in remaining)
            {
                var identity = reference.Identity;

                if (packageProvider.IsReferenceAssembly(identity.Name))
                    continue;

                var item = itemGroupElement.AddItem("Reference", identity.Name);
                if (reference.HintPath != null)
                    item.AddMetadata("HintPath", PathUtils.GetRelativePath(outputDirectory, reference.HintPath));
            }

            // Add SharpDX to the executable project if it is used somewhere - we don't reference it explicitly but assume it's part of the Windows SDK
            if (IsEntryPoint && all.Any(r => r.Identity.Name.StartsWith("SharpDX")))
            {
                // GeneratePathProperty makes NuGet define $(PkgSharpDX_MediaFoundation), with dots
                // turned into underscores, which the Reference below uses; ExcludeAssets keeps the
                // package from contributing its own assets.
                packageRefs.AddItem("PackageReference", workaroundForSharpDxReferenceInExporterPackage.Name,
                    new[]
                    {
                        new KeyValuePair<string, string>("ExcludeAssets", "all"),
                        new KeyValuePair<string, string>("GeneratePathProperty", "true"),
                    });

                // Private True copies the DLL to the output next to the executable.
                itemGroupElement.AddItem("Reference", "$(PkgSharpDX_MediaFoundation)\\lib\\net45\\SharpDX.MediaFoundation.dll",
                    new[] {
                    new KeyValuePair<string, string>("Private", "True")
                });

                // Add the package reference hard-coded above to the known referenced packages to ensure the check for existing packages prevents adding the package a second time.
                packageReferences.Add(workaroundForSharpDxReferenceInExporterPackage);
            }

            // Runs before ResolveReferences so the aliases are attached when the compiler
            // references are built.
            var addAliasesTarget = projectRootElement.CreateTargetElement("AddAliases");
            projectRootElement.AppendChild(addAliasesTarget);
            addAliasesTarget.BeforeTargets = "ResolveReferences";

            var aliasItemGroup = addAliasesTarget.AddItemGroup();
            foreach (var reference in neededAssemblyReferences)
            {
                var identity = reference.Identity;

                var aliases = reference.Aliases;
                if (!aliases.IsEmpty)
                {
                    // With Include cleared and a condition on %(FileName), this updates the
                    // existing ReferencePath items whose file name equals the assembly name, e.g.
                    // aliases {global, X} give Aliases="global,X". It relies on the DLL file name
                    // matching the assembly name.
                    var item = aliasItemGroup.AddItem("ReferencePath", identity.Name);
                    item.Include = null;
                    item.Condition = "'%(FileName)'=='" + identity.Name + "'";
                    item.AddMetadata("Aliases", String.Join(",", aliases), true);
                }
            }

            // Documents export after all references are in place; the .targets import is appended
            // after them so it comes last in the project file.
            var context = new ExportContext(projectRootElement, projectRootElement.DirectoryPath, solutionWideStorage);

            foreach (var doc in ProjectSymbol.Documents)
            {
                doc.Export(context);
            }

            projectRootElement.AppendChild(CreateProjectImportElement(Path.Combine(inputDirectory, Name + ".targets"), outputDirectory, projectRootElement));

            projectRootElement.Save();

            // These fields are set only after the project file is saved, so projects depending on
            // this one read them only once this Generate has completed.
            assemblyReferences = all;
            this.packageReferences = packageReferences;
            this.projectReferences = projectReferences;
        }
        /// <summary>
        /// Whitespace or a colon forces quoting, e.g. C:\My App\a.csproj becomes "C:\My
        /// App\a.csproj".
        /// </summary>
        private static readonly Regex MatchWhitespace = new Regex(@"[\s\:]");


        public async Task BuildAsync(IProgress<LoadMessage> progress = null, CancellationToken token = default)
        {
            await BuildAsync(ProjectOutputPath, progress, token);
        }

        static async Task BuildAsync(string projectFileOrSolution, IProgress<LoadMessage> progress, CancellationToken token)
        {
            var errors = new StringBuilder();

            // Framework-dependent Release publish; console output is reduced to errors, which are
            // collected for the failure message.
            var arguments = $"publish -c Release --self-contained false /clp:ErrorsOnly /nologo {EscapeValue(projectFileOrSolution)}";
            var processInfo = new ProcessStartInfo("dotnet", arguments)
            {
                WorkingDirectory = Path.GetDirectoryName(projectFileOrSolution),
                CreateNoWindow = true,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };

            progress?.Report(new LoadMessage("dotnet " + arguments));

            // These MSBuild variables are overridden so the child dotnet process does not pick up
            // the values set for this process.
            foreach (var name in ProjectUtils.MsBuildEnvVariableNames)
                processInfo.Environment[name] = null;

            using var process = new Process
            {
                StartInfo = processInfo
            };
            // Standard output and error share one buffer, which is reported only when the exit
            // code is non-zero.
            process.OutputDataReceived += (e, _) =>
            {
                if (!string.IsNullOrWhiteSpace(_.Data))
                    errors.AppendLine(_.Data);
            };
            process.ErrorDataReceived += (e, _) =>
            {
                if (!string.IsNullOrWhiteSpace(_.Data))
                    errors.AppendLine(_.Data);
            };

            try
            {
                process.Start();
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();

                await process.WaitForExitAsync(token);
            }
            catch (OperationCanceledException)
            {
                try
                {
                    process.Kill(entireProcessTree: true);
                }
                catch (Exception)
                {
                    // The process may already have exited.
                }
                throw;
            }
            catch (Exception e)
            {
                throw new InvalidOperationException($"Unexpected exception when trying to build {projectFileOrSolution}. Reason:\n{e}", e);
            }

            if (process.ExitCode != 0)
                throw new InvalidOperationException($"Unable to build {projectFileOrSolution}. Reason:\n{errors}");
        }

        static string EscapeValue(string path)
        {
            // Embedded quotes are escaped before deciding on surrounding quotes.
            path = path.Replace("\"", "\\\"");
            if (!MatchWhitespace.IsMatch(path))
                return path;
            return "\"" + path + "\"";
        }

        void GenerateAppConfig(string appConfigFile)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(appConfigFile));

            using var writer = new StreamWriter(appConfigFile);
            writer.WriteLine(@"<?xml version=""1.0"" encoding=""utf-8"" ?>");
            writer.WriteLine(@"<configuration>");
            writer.WriteLine(@"  <System.Windows.Forms.ApplicationConfigurationSection>");
            writer.WriteLine(@"    <add key=""DpiAwareness"" value=""PerMonitorV2"" />");
            writer.WriteLine(@"  </System.Windows.Forms.ApplicationConfigurationSection>");
            writer.WriteLine(@"</configuration>");
        }

        void GenerateAppManifest(string appManifestFile)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(appManifestFile));

            using var writer = new StreamWriter(appManifestFile);
            writer.WriteLine(@"<?xml version=""1.0"" encoding=""utf-8""?>
<assembly manifestVersion=""1.0"" xmlns=""urn:schemas-microsoft-com:asm.v1"" xmlns:asmv3=""urn:schemas-microsoft-com:asm.v3"" >
  <asmv3:application>
    <asmv3:windowsSettings>
      <dpiAware xmlns =""http://schemas.microsoft.com/SMI/2005/WindowsSettings"">true</dpiAware>
      <dpiAwareness xmlns =""http://schemas.microsoft.com/SMI/2016/WindowsSettings"">PerMonitorV2</dpiAwareness>
    </asmv3:windowsSettings>
  </asmv3:application>
</assembly>");
        }

        IEnumerable<(string path, string alias)> CollectProjectReferences()
        {
            foreach (var reference in ProjectSymbol.ProjectDependencies)
            {
                var builder = SolutionBuilder.ProjectBuilders[reference.Id];
                var relativePath = PathUtils.GetRelativePath(Path.GetDirectoryName(ProjectOutputPath), builder.ProjectOutputPath);
                yield return (relativePath, reference.Alias);
            }
        }

        /// <summary>
        /// The import is conditional on Exists so a missing .props or .targets file doesn't fail
        /// evaluation; the path is relative to the output directory, e.g. input C:\src\P and output
        /// C:\out\P give ..\..\src\P\P.props.
        /// </summary>
        internal static ProjectImportElement CreateProjectImportElement(string projectFile, string outputDirectory, ProjectRootElement projectRootElement)
        {
            var relativePath = PathUtils.GetRelativePath(outputDirectory, projectFile);
            var condition = $"Exists('{relativePath}')";
            var import = projectRootElement.CreateImportElement(relativePath);
            import.Condition = condition;
            return import;
        }

        /// <summary>
        /// Yields every resolved package dependency plus the installed package that contains the
        /// project file itself; duplicates are possible, so callers apply Distinct.
        /// </summary>
        public IEnumerable<PackageInfo> GetPackages()
        {
            foreach (var doc in ProjectSymbol.Documents)
            {
                foreach (var d in doc.Dependencies.OfType<IPackageDependencySymbol>())
                {
                    if (d.ResolvedPackage is { } package)
                        yield return package;
                }
            }

            if (SolutionBuilder.PackageProvider.TryGetPackageWithFile(ProjectSymbol.ProjectDocument.FilePath, out var projectPackage) && projectPackage.IsInstalledPackage)
                yield return projectPackage;
        }

        string GetAppHostAssemblyName()
        {
            if (ExportOptions.OutputType == OutputType.Exe)
                return @"VL.App.Console";
            else
                return @"VL.App.WindowsForms";
        }
    }

#if false // repeat of 051's Lang/Export/PackageReference.cs (the same struct in VL.Lang.Export), which SolutionBuilder uses
    /// <summary>
    /// Two references are equal only when name, version and alias all match; the constructor
    /// rejects a null name or version.
    /// </summary>
    internal readonly struct PackageReference : IEquatable<PackageReference>
    {
        public PackageReference(string name, NuGetVersion version, string alias = null)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
            Version = version ?? throw new ArgumentNullException(nameof(version));
            Alias = alias;
        }

        public string Name { get; }
        public NuGetVersion Version { get; }
        public string Alias { get; }

        public override string ToString()
        {
            if (Version != null)
                return $"{Name}-{Version}";
            else
                return Name ?? "";
        }

        public override bool Equals(object obj)
        {
            return obj is PackageReference reference && Equals(reference);
        }

        public bool Equals(PackageReference other)
        {
            return Name == other.Name &&
                   Version == other.Version &&
                   Alias == other.Alias;
        }

        public override int GetHashCode()
        {
            // Alias is left out of the hash; equal references still hash alike.
            var hashCode = 2112831277;
            hashCode = hashCode * -1521134295 + Name.GetHashCode();
            if (Version != null)
            {
                hashCode = hashCode * -1521134295 + Version.GetHashCode();
            }
            return hashCode;
        }

        public static bool operator ==(PackageReference left, PackageReference right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(PackageReference left, PackageReference right)
        {
            return !(left == right);
        }
    }
#endif
}
