extern alias Ix;
using static Ix::System.Linq.EnumerableEx;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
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
using Microsoft.CodeAnalysis;
using NuGet.Versioning;
using VL.Core;
using VL.Lang.Packages;
using VL.Lang.Platforms;
using VL.Lang.Platforms.Roslyn;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Export
{
    /// <summary>
    /// Writes one C# project of an exported solution (its sources, references and packages) and builds the
    /// entry point's project with dotnet publish. Called by SolutionBuilder (generate each project in build order,
    /// then build the entry point's). Written from its callers and the previous exporter generation's builder.
    /// </summary>
    internal class ProjectBuilder
    {
        public ProjectBuilder(
            SolutionBuilder solutionBuilder,
            IProjectSymbol projectSymbol,
            string name,
            string projectOutputPath,
            string exeOutputPath,
            IProcessDefinitionSymbol entryPoint,
            ExportOptions exportOptions)
        {
            SolutionBuilder = solutionBuilder;
            ProjectSymbol = projectSymbol;
            Name = name;
            ProjectOutputPath = projectOutputPath;
            ExeOutputPath = exeOutputPath;
            EntryPoint = entryPoint;
            ExportOptions = exportOptions;
        }

        public SolutionBuilder SolutionBuilder { get; }

        public AppExporter Exporter => SolutionBuilder.Exporter;

        public IProjectSymbol ProjectSymbol { get; }

        public string ProjectOutputPath { get; }

        /// <summary>
        /// The publish directory, relative to the project's directory.
        /// </summary>
        public string ExeOutputPath { get; }

        /// <summary>
        /// The published executable.
        /// </summary>
        public string ExeOutputPathFull => Path.GetFullPath(Path.Combine(Path.GetDirectoryName(ProjectOutputPath), ExeOutputPath, Name + ".exe"));

        public IProcessDefinitionSymbol EntryPoint { get; }

        public bool IsEntryPoint => EntryPoint != null;

        public ExportOptions ExportOptions { get; }

        public string Name { get; }

        const string HostAssemblyName = "VL.App.WindowsForms";

        HashSet<AssemblyReference> assemblyReferences;
        HashSet<PackageReference> packageReferences;
        HashSet<string> projectReferences;

        public IEnumerable<PackageReference> PackageReferences => packageReferences;

        public IEnumerable<string> ProjectReferences => projectReferences;

        public async Task GenerateAsync(ConcurrentDictionary<object, object> solutionWideStorage, ProjectCollection projectCollection, CancellationToken token, IProgress<LoadMessage> progress, AssetManagement assetManagement = null)
        {
            var platform = SolutionBuilder.Platform;
            var nameGenerator = new ProjectNameSyntaxGenerator(
                platform,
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
                // Only the file name is kept, so every source lands directly in the output directory.
                var path = Path.Combine(outputDirectory, Path.GetFileName(source.Path));
                using var writer = new StreamWriter(path, false, source.SourceText.Encoding ?? Encoding.UTF8);
                source.SourceText.Write(writer, token);
            }

            var neededAssemblyReferences = new HashSet<AssemblyReference>();
            foreach (var r in nameGenerator.GetNeededMetadataReferences())
            {
                // References without a file path are skipped; the identity is read from the file on disk.
                if (!String.IsNullOrEmpty(r.FilePath) &&
                    AssemblyIdentity.TryParseDisplayName(AssemblyName.GetAssemblyName(r.FilePath).FullName, out var identity))
                {
                    neededAssemblyReferences.Add(new AssemblyReference(identity, r.Properties.Aliases, r.FilePath));
                }
            }

            if (IsEntryPoint)
            {
                // The host the generated Program.Main runs the app in.
                var symbolSourceProvider = ProjectSymbol.Compilation.SymbolSourceProvider;
                var host = symbolSourceProvider.GetAssemblySymbolSource(HostAssemblyName)
                    ?? symbolSourceProvider.GetSymbolSource(Path.Combine(Path.GetDirectoryName(typeof(ProjectBuilder).Assembly.Location), HostAssemblyName + ".dll")) as AssemblySymbolSource
                    ?? throw new InvalidOperationException($"Host assembly '{HostAssemblyName}' not found");
                neededAssemblyReferences.Add(new AssemblyReference(host.AssemblyIdentity, default, host.FilePath));
                GenerateProgram(Path.Combine(outputDirectory, "Program.cs"), nameGenerator);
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
                }
            }

            var projectRootElement = ProjectRootElement.Create(ProjectOutputPath, projectCollection);
            projectRootElement.Sdk = "Microsoft.NET.Sdk";

            var propertyGroupElement = projectRootElement.CreatePropertyGroupElement();
            projectRootElement.AppendChild(propertyGroupElement);

            propertyGroupElement.AddProperty("TargetFramework", ExportOptions.TargetFramework);
            // The generated code uses C# 8-12 forms (using declarations, collection expressions); net48 defaults to C# 7.3.
            propertyGroupElement.AddProperty("LangVersion", "latest");

            // WPF and Windows Forms support is switched on by a strong-named reference to their framework assembly.
            if (neededAssemblyReferences.Any(r => r.Identity.IsStrongName && r.Identity.Name == "PresentationCore"))
                propertyGroupElement.AddProperty("UseWPF", "true");

            if (neededAssemblyReferences.Any(r => r.Identity.IsStrongName && r.Identity.Name == "System.Windows.Forms"))
                propertyGroupElement.AddProperty("UseWindowsForms", "true");

            propertyGroupElement.AddProperty("PlatformTarget", ExportOptions.PlatformTarget.ToString());

            if (IsEntryPoint)
            {
                propertyGroupElement.AddProperty("OutputType", ExportOptions.OutputType.ToString());

                if (!ExportOptions.RuntimeIdentifier.IsDefault)
                    propertyGroupElement.AddProperty("RuntimeIdentifier", (string)ExportOptions.RuntimeIdentifier);

                propertyGroupElement.AddProperty("PublishDir", ExeOutputPath);
                // Keeps the build output directory free of framework and runtime subfolders.
                propertyGroupElement.AddProperty("AppendRuntimeIdentifierToOutputPath", "false");
                propertyGroupElement.AddProperty("AppendTargetFrameworkToOutputPath", "false");

                // Lists every PlatformTarget name separated by ';'.
                propertyGroupElement.AddProperty("Platforms", String.Join(";", Enum.GetNames(typeof(PlatformTarget))));

                propertyGroupElement.AddProperty("ApplicationManifest", "App.manifest");

                // The icon is set only when the session names one that exists on disk (the document's .props, imported
                // below, may set its own).
                if (Exporter.Session.ExportIcon is { } iconPath && File.Exists(iconPath))
                    propertyGroupElement.AddProperty("ApplicationIcon", iconPath);

                GenerateAppConfig(Path.Combine(outputDirectory, "App.config"));
                GenerateAppManifest(Path.Combine(outputDirectory, "App.manifest"));
            }

            // The .props import sits before every item group and the .targets import after, following the usual MSBuild order.
            projectRootElement.AppendChild(CreateProjectImportElement(Path.Combine(inputDirectory, Name + ".props"), outputDirectory, projectRootElement));

            var packageProvider = SolutionBuilder.PackageProvider;
            var resolver = ProjectSymbol.Compilation.Solution.LockFileResolver;

            var all = new HashSet<AssemblyReference>();

            var remaining = new HashSet<AssemblyReference>(neededAssemblyReferences);
            // Reference assemblies are dropped up front; they are again skipped when writing Reference items.
            remaining.RemoveWhere(r => packageProvider.IsReferenceAssembly(r.Identity.Name));

            foreach (var reference in ProjectSymbol.ProjectDependencies)
            {
                // Generate of every project in ProjectDependencies has finished first (build order).
                var builder = SolutionBuilder.ProjectBuilders[reference.Id];
                projectReferences.Add(builder.ProjectOutputPath);
                // Assemblies already supplied by a dependency project are not referenced again here.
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
                            // Only assemblies under lib/ of a source package count as provided, since they come through its project reference.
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
                // Only the first library registered for an assembly name is looked at; if it isn't a package, nothing is added for that assembly.
                foreach (var (library, _, _) in packageProvider.LibrariesByAssemblyName[r.Identity.Name])
                {
                    if (library.Type != "package")
                        break;
                    packageReferences.Add(new PackageReference(library.Name, new NuGetVersion(library.Version)));
                    all.Add(r);
                    remaining.Remove(r);
                    break;
                }
            }

            var projectRefs = projectRootElement.CreateItemGroupElement();
            projectRootElement.AppendChild(projectRefs);
            foreach (var projectReference in projectReferences)
            {
                var relativePath = PathUtils.GetRelativePath(outputDirectory, projectReference);
                projectRefs.AddItem("ProjectReference", relativePath);
            }

            // Remove all dependencies of referenced projects (transitive project references) - they will be resolved thanks to the ProjectReference
            foreach (var assemblyName in projectReferences.AsEnumerable().Expand(ProjectUtils.GetProjectReferences).Distinct().Select(Path.GetFileNameWithoutExtension))
            {
                remaining.RemoveWhere(r => r.Identity.Name == assemblyName);
            }

            // Packages already in the closure of a dependency project's packages are not repeated here.
            var existingReferences = ProjectSymbol.ProjectDependencies
                .Select(p => SolutionBuilder.ProjectBuilders[p.Id])
                .SelectMany(p => p.packageReferences)
                .SelectMany(r => resolver.GetClosure(r.Name))
                .Select(d => new PackageReference(d.Name, NuGetVersion.Parse(d.Version)))
                .ToHashSet();

            var packageRefs = projectRootElement.CreateItemGroupElement();
            projectRootElement.AppendChild(packageRefs);
            foreach (var package in packageReferences)
            {
                if (!existingReferences.Contains(package))
                    packageRefs.AddItem("PackageReference", package.Name);

                // Assemblies of a package are recorded even when the package item itself was skipped, so they don't fall through to a plain Reference below.
                foreach (var r in resolver.GetAllReferencedAssemblies(package.Name))
                {
                    var a = new AssemblyReference(r);
                    all.Add(a);
                    remaining.Remove(a);
                }
            }

            var itemGroupElement = projectRootElement.CreateItemGroupElement();
            projectRootElement.AppendChild(itemGroupElement);

            // What is left is not supplied by any project or package and is written as a direct Reference, with the hint path.
            foreach (var reference in remaining)
            {
                var identity = reference.Identity;

                if (packageProvider.IsReferenceAssembly(identity.Name))
                    continue;

                var item = itemGroupElement.AddItem("Reference", identity.Name);
                if (reference.HintPath != null)
                    item.AddMetadata("HintPath", reference.HintPath, expressAsAttribute: false);
                all.Add(reference);
            }

            // Runs before ResolveReferences so the aliases are attached when the compiler references are built.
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
                    var item = aliasItemGroup.AddItem("ReferencePath", identity.Name);
                    item.Include = null;
                    item.Condition = "'%(FileName)'=='" + identity.Name + "'";
                    item.AddMetadata("Aliases", String.Join(",", aliases), true);
                }
            }

            // Documents export after all references are in place; the .targets import is appended after them so it comes last.
            var context = new ExportContext(projectRootElement, projectRootElement.DirectoryPath, solutionWideStorage);

            foreach (var doc in ProjectSymbol.Documents)
            {
                doc.Export(context);
            }

            projectRootElement.AppendChild(CreateProjectImportElement(Path.Combine(inputDirectory, Name + ".targets"), outputDirectory, projectRootElement));

            projectRootElement.Save();

            // These fields are set only after the project file is saved, so projects depending on this one read them only once this Generate has completed.
            assemblyReferences = all;
            this.packageReferences = packageReferences;
            this.projectReferences = projectReferences;
        }

        /// <summary>
        /// Whitespace or a colon forces quoting.
        /// </summary>
        private static readonly Regex MatchWhitespace = new Regex(@"[\s\:]");

        public Task BuildAsync(IProgress<LoadMessage> progress = null, CancellationToken token = default)
        {
            return BuildAsync(ProjectOutputPath, progress, token);
        }

        static async Task BuildAsync(string projectFileOrSolution, IProgress<LoadMessage> progress, CancellationToken token)
        {
            var errors = new StringBuilder();

            // Framework-dependent Release publish; console output is reduced to errors, which are collected for the failure message.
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

            // These MSBuild variables are removed so the child dotnet process does not pick up the values set for this process.
            foreach (var name in ProjectUtils.MsBuildEnvVariableNames)
                processInfo.EnvironmentVariables.Remove(name);

            var process = new Process
            {
                StartInfo = processInfo,
                EnableRaisingEvents = true,
            };
            var exited = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            process.Exited += (s, e) => exited.TrySetResult(true);
            // Standard output and error share one buffer, which is reported only when the exit code is non-zero.
            process.OutputDataReceived += (e, _) =>
            {
                if (!string.IsNullOrWhiteSpace(_.Data))
                    lock (errors) errors.AppendLine(_.Data);
            };
            process.ErrorDataReceived += (e, _) =>
            {
                if (!string.IsNullOrWhiteSpace(_.Data))
                    lock (errors) errors.AppendLine(_.Data);
            };

            try
            {
                process.Start();
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();

                using (token.Register(() => exited.TrySetCanceled()))
                    await exited.Task;
                // Waits for the redirected output to be read to its end.
                process.WaitForExit();
            }
            catch (OperationCanceledException)
            {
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
            path = path.Replace("\"", "\\\"");
            if (!MatchWhitespace.IsMatch(path))
                return path;
            return "\"" + path + "\"";
        }

        /// <summary>
        /// The app's entry point: hosts the entry point process in a Windows Forms host (as the exported apps' Program.cs
        /// do), which creates it once and updates it each frame until its window closes.
        /// </summary>
        void GenerateProgram(string programFile, ProjectNameSyntaxGenerator nameGenerator)
        {
            var document = ProjectSymbol.Compilation.GetDocSymbols(Exporter.DocumentPath);
            // The type's full name (the generator's type expressions use the usings of the file it writes).
            var appType = "global::" + nameGenerator.GetGenerator(document, isExport: true).GetGenerator().GetFullMetadataName(EntryPoint.StateType);

            using var writer = new StreamWriter(programFile, false, Encoding.UTF8);
            writer.WriteLine($@"using System;
using VL.App.WindowsForms;

sealed class Program
{{
    [STAThread]
    public static void Main()
    {{
        using (var app = new WindowsFormsAppHost<{appType}>(c => {appType}.Create(c), s => s.Update()))
        {{
            app.Run();
        }}
    }}
}}");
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

        /// <summary>
        /// The import is conditional on Exists so a missing .props or .targets file doesn't fail evaluation; the path is relative to the output directory.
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
        /// Yields every resolved package dependency plus the installed package that contains the project file itself; duplicates are possible, so callers apply Distinct.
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
    }
}
