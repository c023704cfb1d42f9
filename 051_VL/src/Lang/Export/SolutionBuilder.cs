/*
 * Turns an entry project and its transitive project dependencies into a buildable MSBuild solution
 * under the output's src folder, and can then build it. GenerateAsync creates one ProjectBuilder
 * per project and links them in a dependency graph. It writes shared NuGet and Directory.Build
 * files, then lets each ProjectBuilder write its project in the graph's component order, then
 * writes a central package versions file and a .sln. All project generations share one MSBuild
 * ProjectCollection and one concurrent dictionary, both scoped to that call. BuildAsync reads the
 * ProjectBuilders that GenerateAsync fills, so it must be called afterwards.
 */
extern alias Ix;
using static Ix::System.Linq.EnumerableEx;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyModel;
using Microsoft.Build.Evaluation;
using NuGet.Versioning;
using VL.Core.CompilerServices;
using VL.Lang.Symbols;
using VL.Lang.Packages;
using VL.Lang.Platforms.Roslyn;
using VL.Lang.Helper;
using VL.Model;
using VL.Core;
using VL.Lang.Roslyn.Export;

namespace VL.Lang.Export
{
    class SolutionBuilder
    {
        /// <summary>
        /// Written into the .sln header: its major part, 17, goes on the comment line and the full
        /// value on both version lines.
        /// </summary>
        public static readonly Version DefaultVisualStudioVersion = new Version("17.2.0.0");
        /// <summary>
        /// Configurations and platforms are crossed in the .sln: 2 × 3 gives six solution
        /// configurations, and each is also mapped for every project.
        /// </summary>
        public static readonly string[] DefaultBuildConfigurations = new[] { "Debug", "Release" };
        public static readonly string[] DefaultPlatforms = new[] { "Any CPU", "x64", "x86" };

        public SolutionBuilder(
            AppExporter exporter,
            PackageProvider packageProvider,
            ExportOptions options,
            IProjectSymbol entryPointProjectSymbol,
            IProcessDefinitionSymbol entryPointProcess)
        {
            Exporter = exporter;
            PackageProvider = packageProvider;
            Options = options;
            // Everything generated lives under this src subfolder of the output, e.g. out/src for
            // output folder out.
            BuildDirectory = Path.Combine(options.OutputDirectory, "src");
            EntryPointProjectSymbol = entryPointProjectSymbol;
            EntryPointProcess = entryPointProcess;
        }

        /// <summary>
        /// Gets the app exporter instance used by this solution builder.
        /// </summary>
        internal AppExporter Exporter { get; }
        
        /// <summary>
        /// Gets the package provider instance used by this solution builder.
        /// </summary>
        internal PackageProvider PackageProvider { get; }

        /// <summary>
        /// Gets the compiler platform.
        /// </summary>
        internal VL.Lang.Platforms.Roslyn.Platform Platform => Exporter.Session.TargetPlatform;

        /// <summary>
        /// Gets the export options.
        /// </summary>
        public ExportOptions Options { get; }
        
        /// <summary>
        /// Gets the output directory.
        /// </summary>
        public string OutputDirectory => Options.OutputDirectory;
        
        /// <summary>
        /// Gets the build directory.
        /// </summary>
        public string BuildDirectory { get; }
        
        /// <summary>
        /// Gets the entry point project symbol.
        /// </summary>
        public IProjectSymbol EntryPointProjectSymbol { get; }

        /// <summary>
        /// Gets the entry point process. May be null.
        /// </summary>
        public IProcessDefinitionSymbol EntryPointProcess { get; }

        /// <summary>
        /// Gets the generated projects keyed by project id.
        /// </summary>
        internal Dictionary<string, ProjectBuilder> ProjectBuilders { get; private set; }

        /// <summary>
        /// Generation order matters: the shared MSBuild and NuGet files are written before any
        /// project. The package versions file comes only after every project has been generated,
        /// since it collects package references from the builders after their generation.
        /// </summary>
        public async Task GenerateAsync(
            IProgress<LoadMessage> progress = default,
            CancellationToken token = default,
            AssetManagement assetManagement = default)
        {
            // With CleanBuildDirectory the whole src tree is removed first; otherwise files are
            // overwritten one by one, and files no longer produced stay behind.
            if (Options.CleanBuildDirectory && Directory.Exists(BuildDirectory))
            {
                progress?.Report(new LoadMessage("Cleaning build directory (" + BuildDirectory + ")", progress: 0f));
                Directory.Delete(BuildDirectory, recursive: true);
            }

            progress?.Report(new LoadMessage("Generating project files (this may take up to a few minutes)", progress: 0f));
            var outputDirectory = BuildDirectory;
            Directory.CreateDirectory(outputDirectory);
            // Recreated on each call, so a second GenerateAsync discards the builders from the
            // first.
            ProjectBuilders = new Dictionary<string, ProjectBuilder>();

            // Expand walks dependencies breadth-first starting with the entry project; a project
            // reached by several paths is listed again, which Distinct removes.
            var projects = new[] { EntryPointProjectSymbol }.Expand(p => p.ProjectDependencies).Distinct().ToList();
            foreach (var project in projects)
            {
                // Only the entry project gets the process. Its product name comes from the process
                // document's file name, e.g. Game.vl gives Game and out/src/Game/Game.csproj,
                // while other projects keep their project name.
                var processSymbol = project.Id == EntryPointProjectSymbol.Id ? EntryPointProcess : default;
                var productName = processSymbol != null ? Path.GetFileNameWithoutExtension(processSymbol.SymbolSource.FileNameWithExtension) : project.Name;
                var projectOutputDirectory = Path.Combine(outputDirectory, productName);
                var projectOutputPath = Path.Combine(projectOutputDirectory, productName + ".csproj");
                var projectReferencesRelativePath = Path.Combine("..", "..", productName);

                var projectBuilder = new ProjectBuilder(this, project, productName, projectOutputPath, projectReferencesRelativePath, processSymbol, Options);
                // Dictionary.Add throws if two listed symbols share an Id.
                ProjectBuilders.Add(project.Id, projectBuilder);
            }

            // Create graph for dependency tracking
            var projectDependencyGraph = new Graph<string, ProjectBuilder>();
            foreach (var project in ProjectBuilders)
            {
                projectDependencyGraph.AddVertex(project.Key, project.Value);
            }
            // Edges point from a project to each project it depends on; every lookup succeeds
            // because the list above already holds all transitive dependencies.
            foreach (var project in projects)
            {
                var mainProjectVertex = projectDependencyGraph.VertexMap[project.Id];
                foreach (var reference in project.ProjectDependencies)
                {
                    var referenceVertex = projectDependencyGraph.VertexMap[reference.Id];
                    projectDependencyGraph.AddEdge(mainProjectVertex, referenceVertex, null);
                }
            }

            // One ProjectCollection serves every project's MSBuild evaluation and is unloaded and
            // disposed in finally, even when generation fails or is cancelled.
            var projectCollection = new ProjectCollection();
            // Handed to each project's generation so data can be shared across projects for this
            // run only.
            var solutionWideStorage = new ConcurrentDictionary<object, object>();
            try
            {
                WriteNugetConfig(outputDirectory);
                WriteDirectoryBuildFile(outputDirectory);
                WriteDirectoryBuildTargetsFile(outputDirectory);

                // Write all projects
                int count = 0;
                // Lazy query: one project is taken per strongly connected component, in the order
                // the graph returns them. Without dependency cycles each component holds exactly
                // one project. The query is enumerated again below for package references.
                var projectsInBuildOrder = projectDependencyGraph
                    .GetStronglyConnectedComponents()
                    .Select(b => b.First().Value);
                foreach (var project in projectsInBuildOrder)
                {
                    // Cancellation is checked between projects; projects already written stay on
                    // disk.
                    token.ThrowIfCancellationRequested();
                    progress?.Report(new LoadMessage(null, project.Name));
                    await project.GenerateAsync(solutionWideStorage, projectCollection, token, progress, assetManagement);
                    // Progress counts against all distinct projects, e.g. finishing the second of
                    // four reports 0.5.
                    progress?.Report(new LoadMessage(progress: (float)++count / projects.Count));
                }

                // Force reference to some well known packages even if we don't explicitly need them
                var externalPackages = new[] {"Microsoft.CodeAnalysis.Common", "Microsoft.CodeAnalysis.CSharp.Workspaces", "Microsoft.CodeAnalysis.Workspaces.Common", "Microsoft.CodeAnalysis.Workspaces.MSBuild"};
                var additionalPackages = new List<PackageReference>();
                // All four packages share the version of the first one found among the compilation
                // libraries. A name listed before any hit has no version yet and is left out.
                NuGetVersion version = null;
                foreach (var packageName in externalPackages)
                {
                    if (version is null && PackageProvider.CompilationLibraries.TryGetValue(packageName, out var library))
                    {
                        version = new NuGetVersion(library.Version);
                    }
                    if (version is not null)
                        additionalPackages.Add(new PackageReference(packageName, version));
                }

                // Write centralized package versions file
                var packagesFound = 
                    projectsInBuildOrder.SelectMany(b => b.PackageReferences)
                    .Concat(additionalPackages)
                    .OrderBy(p => p.Name) 
                    .ThenByDescending(p => p.Version)
                    .DistinctBy(p => p.Name);
                // The query above sorts by name and then by version descending, so DistinctBy
                // keeps the highest version per package, e.g. Foo 2.0 over Foo 1.2. The forced
                // packages compete in the same way.
                WritePackageVersionsFile(outputDirectory, packagesFound);

                // Write solution file
                GenerateSolution(outputDirectory);
            }
            finally
            {
                projectCollection.UnloadAllProjects();
                projectCollection.Dispose();
            }
        }

        /// <summary>
        /// Requires GenerateAsync first, since ProjectBuilders is null until then; only the entry
        /// project's builder is asked to build, and its full executable path is returned.
        /// </summary>
        public async Task<string> BuildAsync(IProgress<LoadMessage> progress = null, CancellationToken token = default)
        {
            progress?.Report(new LoadMessage("Building projects", progress: 0f));
            var rootProject = ProjectBuilders[EntryPointProjectSymbol.Id];
            await rootProject.BuildAsync(progress, token);
            progress?.Report(new LoadMessage(progress: 1f));
            return rootProject.ExeOutputPathFull;
        }

        /// <summary>
        /// Collects every .csproj path to list: each generated project plus the paths it
        /// references, followed transitively through ProjectUtils.GetProjectReferences. The HashSet
        /// removes exact duplicates only, so two spellings of one path stay separate entries.
        /// </summary>
        private void GenerateSolution(string outputDirectory)
        {
            var projectReferences = ProjectBuilders
                .Values
                .Select(p => p.ProjectOutputPath)
                .Concat(ProjectBuilders.Values.SelectMany(b => b.ProjectReferences))
                .Expand(p => ProjectUtils.GetProjectReferences(p))
                .ToHashSet();

            var mainProject = ProjectBuilders[EntryPointProjectSymbol.Id];
            var outputFilePath = Path.Combine(outputDirectory, $"{mainProject.Name}.sln");
            using var output = new StreamWriter(outputFilePath, false, Encoding.UTF8);

            output.WriteLine();
            output.WriteLine("Microsoft Visual Studio Solution File, Format Version 12.00");
            output.WriteLine($"# Visual Studio Version {DefaultVisualStudioVersion.Major}");
            output.WriteLine($"VisualStudioVersion = {DefaultVisualStudioVersion}");
            output.WriteLine($"MinimumVisualStudioVersion = {DefaultVisualStudioVersion}");

            // ToString("B") gives the braced form, upper-cased like the project GUIDs written
            // below.
            string vsSolutionFolderTypeGuid = new Guid("{9A19103F-16F7-4668-BE54-9A1E7A4F7556}").ToString("B").ToUpperInvariant();

            // Each entry gets its file name as display name, a path relative to the solution
            // folder, and a GUID hashed from the full path, so the same path yields the same GUID
            // here and in the configuration section.
            foreach (var project in projectReferences)
            {
                // Manually add all C# projects.
                output.WriteLine("Project(\"{0}\") = \"{1}\", \"{2}\", \"{{{3}}}\"", vsSolutionFolderTypeGuid, Path.GetFileNameWithoutExtension(project), PathUtils.GetRelativePath(outputDirectory, project), GetProjectGuid(project));
                output.WriteLine("EndProject");
            }

            // Add VS generated global section
            output.WriteLine("Global");
            output.WriteLine("\tGlobalSection(SolutionConfigurationPlatforms) = preSolution");
            // Every configuration is paired with every platform, e.g. the line Debug|x64 =
            // Debug|x64.
            foreach (var buildConfiguration in DefaultBuildConfigurations)
            {
                foreach (var platform in DefaultPlatforms)
                {
                    output.WriteLine($"\t\t{buildConfiguration}|{platform} = {buildConfiguration}|{platform}");
                }
            }
            output.WriteLine("\tEndGlobalSection");
            output.WriteLine("\tGlobalSection(ProjectConfigurationPlatforms) = postSolution");
            // Each project gets an ActiveCfg and a Build.0 line per pair, twelve lines in all.
            // These map each solution platform to the same project platform, so every project
            // builds in every configuration.
            foreach (var project in projectReferences)
            {
                foreach (var buildConfiguration in DefaultBuildConfigurations)
                {
                    foreach (var platform in DefaultPlatforms)
                    {
                        var solutionPlatform = platform;
                        output.WriteLine($"\t\t{{{GetProjectGuid(project)}}}.{buildConfiguration}|{platform}.ActiveCfg = {buildConfiguration}|{solutionPlatform}");
                        output.WriteLine($"\t\t{{{GetProjectGuid(project)}}}.{buildConfiguration}|{platform}.Build.0 = {buildConfiguration}|{solutionPlatform}");
                    }
                }
            }
            output.WriteLine("\tEndGlobalSection");
            output.WriteLine("\tGlobalSection(SolutionProperties) = preSolution");
            output.WriteLine("\t\tHideSolutionNode = FALSE");
            output.WriteLine("\tEndGlobalSection");
            output.WriteLine("\tGlobalSection(ExtensibilityGlobals) = postSolution");
            // Unlike the project GUIDs this one is random, so each generation writes a different
            // solution GUID.
            output.WriteLine($"\t\tSolutionGuid = {{{Guid.NewGuid().ToString("B").ToUpperInvariant()}}}");
            output.WriteLine("\tEndGlobalSection");
            output.WriteLine("EndGlobal");
        }

        /// <summary>
        /// Lists a fixed public feed, then each configured package source as local_1, local_2 and
        /// so on in option order, with values written verbatim.
        /// </summary>
        private void WriteNugetConfig(string outputDirectory)
        {
            using var output = new StreamWriter(Path.Combine(outputDirectory, "NuGet.config"), false, Encoding.UTF8);
            output.WriteLine(@"<?xml version=""1.0"" encoding=""utf-8""?>");
            output.WriteLine(@"<configuration>");
            output.WriteLine(@"  <packageSources>");
            output.WriteLine(@"    <add key=""fenrolio-public-feed"" value=""https://packages.example/guestAuth/app/nuget/v1/FeedService.svc/"" />");
            int index = 1;
            foreach (var packageSource in Options.PackageSources)
            {
                output.WriteLine($@"    <add key=""local_{index++}"" value=""{packageSource}"" />");
            }
            output.WriteLine(@"  </packageSources>");
            output.WriteLine(@"</configuration>");
        }

        /// <summary>
        /// Directory.Build.props is picked up by every project below this folder. It turns on
        /// central package versions with transitive pinning, lets restore go on past unreachable
        /// sources and keeps only en-US satellite assemblies. In Release it also drops debug
        /// symbols and reference-related files.
        /// </summary>
        private void WriteDirectoryBuildFile(string outputDirectory)
        {
            using var output = new StreamWriter(Path.Combine(outputDirectory, "Directory.Build.props"), false, Encoding.UTF8);
            output.WriteLine(@"<?xml version=""1.0"" encoding=""utf-8""?>");
            output.WriteLine(@"<Project>");
            output.WriteLine(@"  <PropertyGroup>");
            output.WriteLine(@"    <ManagePackageVersionsCentrally>true</ManagePackageVersionsCentrally>");
            output.WriteLine(@"    <CentralPackageTransitivePinningEnabled>true</CentralPackageTransitivePinningEnabled>");
            output.WriteLine(@"    <RestoreIgnoreFailedSources>true</RestoreIgnoreFailedSources>");
            output.WriteLine(@"    <SatelliteResourceLanguages>en-US</SatelliteResourceLanguages>");
            output.WriteLine(@"  </PropertyGroup>");
            output.WriteLine(@"  <PropertyGroup Condition=""'$(Configuration)' == 'Release'"">");
            output.WriteLine(@"    <DebugSymbols>false</DebugSymbols>");
            output.WriteLine(@"    <DebugType>None</DebugType>");
            output.WriteLine(@"    <AllowedReferenceRelatedFileExtensions>None</AllowedReferenceRelatedFileExtensions>");
            output.WriteLine(@"  </PropertyGroup>");
            output.WriteLine(@"</Project>");
        }

        /// <summary>
        /// Directory.Build.targets is imported after each project's own content, so this target
        /// runs for all generated projects during publish.
        /// </summary>
        private void WriteDirectoryBuildTargetsFile(string outputDirectory)
        {
            using var output = new StreamWriter(Path.Combine(outputDirectory, "Directory.Build.targets"), false, Encoding.UTF8);
            output.WriteLine(@"<?xml version=""1.0"" encoding=""utf-8""?>
<Project>
  <!-- Remove *.pdb and *.xml files of packages from publish output -->
  <Target Name=""RemovePdbAndXmlFromNuget"" AfterTargets=""ComputeFilesToPublish"" >
    <ItemGroup>
      <_FilesToRemove
        Include=""@(ResolvedFileToPublish->HasMetadata('NuGetPackageId'))""
        Condition ="" '%(Extension)' == '.pdb' OR '%(Extension)' == '.xml' "" />
      <ResolvedFileToPublish Remove=""@(_FilesToRemove)"" />
    </ItemGroup>
  </Target>
</Project>
");
        }

        /// <summary>
        /// Pairs with ManagePackageVersionsCentrally from the props file: each package gets one
        /// PackageVersion entry holding its version.
        /// </summary>
        private void WritePackageVersionsFile(string outputDirectory, IEnumerable<PackageReference> packages)
        {
            using var output = new StreamWriter(Path.Combine(outputDirectory, "Directory.Packages.props"), false, Encoding.UTF8);
            output.WriteLine(@"<Project>");
            output.WriteLine(@"  <ItemGroup>");
            foreach (var package in packages)
            {
                output.WriteLine($@"    <PackageVersion Include=""{package.Name}"" Version=""{package.Version}"" />");
            }
            output.WriteLine(@"  </ItemGroup>");
            output.WriteLine(@"</Project>");
        }

        /// <summary>
        /// Callers pass a project path. MD5 yields 16 bytes, exactly what the Guid constructor
        /// takes, so the same path always maps to the same GUID. The result is the unbraced D
        /// format in upper case, and callers add the braces.
        /// </summary>
        private static string GetProjectGuid(string projectName)
        {
            using var md5 = System.Security.Cryptography.MD5.Create();
            var guid = new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(projectName)));
            return guid.ToString().ToUpperInvariant();
        }
    }
}
