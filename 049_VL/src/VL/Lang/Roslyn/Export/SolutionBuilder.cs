/*
 * Turns an entry-point project symbol and its project dependencies into an MSBuild solution on
 * disk and then builds it. ExportAsync runs GenerateAsync and then BuildAsync, maps the progress
 * of both phases onto one shared range, and returns the path of the built executable.
 * GenerateAsync creates one ProjectBuilder per project, keyed by project Id in ProjectBuilders,
 * and orders them through a dependency graph. It writes the shared NuGet and MSBuild files, lets
 * each builder generate its project, and then writes the central package versions and the .sln
 * file. BuildAsync and the executable path both read ProjectBuilders, so GenerateAsync has to run
 * first on the same instance.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using Microsoft;
using Microsoft.Build.Construction;
using Microsoft.Build.Evaluation;
using Microsoft.Build.Execution;
using Microsoft.Build.Framework;
using VL.Model;
using VL.Lang.Symbols;
using VL.Lang.Roslyn;
using VL.Lang.Platforms.Roslyn;

using VL.Lang.Packages;
using Microsoft.CodeAnalysis;
using VL.Core;
using VL.Lang.Helper;
using NuGet.Versioning;
using Microsoft.Extensions.DependencyModel;
using Microsoft.CodeAnalysis.Text;
using VL.Lang.Export;

namespace VL.Lang.Roslyn.Export
{
    /// <summary>
    /// The VL specific counter-part of a Roslyn solution.
    /// </summary>
    class SolutionBuilder
    {
        /// <summary>
        /// Written into the solution header; the two arrays below span the
        /// configuration-by-platform grid of the solution, 2 × 3 = 6 combinations.
        /// </summary>
        public static readonly Version DefaultVisualStudioVersion = new("17.2.0.0");
        public static readonly string[] DefaultBuildConfigurations = new[] { "Debug", "Release" };
        public static readonly string[] DefaultPlatforms = new[] { "Any CPU", "x64", "x86" };

        public SolutionBuilder(
            RoslynAppExporter exporter,
            PackageProvider packageProvider,
            ExportOptions options,
            IProjectSymbol entryPointProjectSymbol,
            IProcessDefinitionSymbol entryPointProcess)
        {
            Exporter = exporter;
            PackageProvider = packageProvider;
            Options = options;
            // Generated sources live in a "src" subfolder of the export output, e.g. output
            // "C:\Out" gives "C:\Out\src"; this whole folder is deleted when CleanBuildDirectory
            // is set.
            BuildDirectory = Path.Combine(options.OutputDirectory, "src");
            EntryPointProjectSymbol = entryPointProjectSymbol;
            EntryPointProcess = entryPointProcess;
        }

        internal RoslynAppExporter Exporter { get; }
        internal PackageProvider PackageProvider { get; }

        internal Platform Platform => Exporter.Session.TargetPlatform;

        public ExportOptions Options { get; }

        public string OutputDirectory => Options.OutputDirectory;

        public string BuildDirectory { get; }

        public IProjectSymbol EntryPointProjectSymbol { get; }

        public IProcessDefinitionSymbol EntryPointProcess { get; }

        /// <summary>
        /// Keyed by project symbol Id; stays null until GenerateAsync fills it, and both BuildAsync
        /// and ExportAsync index into it with the entry project's Id.
        /// </summary>
        internal Dictionary<string, ProjectBuilder> ProjectBuilders { get; private set; }

        public async Task<string> ExportAsync(IProgress<LoadMessage>? progress = default, CancellationToken token = default, AssetManagement? assetManagement = null)
        {
            // Generation and building each take one unit of a two-unit range, so each phase's own
            // 0..1 progress covers half of the overall bar.
            const float GenerationStepSize = 1;
            const float BuildStepSize = 1;
            const float TotalNeededProgress = GenerationStepSize + BuildStepSize;

            float totalProgress = 0;
            var remapProgress = new Progress<LoadMessage>(m => 
            {
                float? curProgress = null;
                if (m.Progress.HasValue)
                {
                    // Example: generation reporting 0.5 gives (0 + 0.5) / 2 = 0.25; once
                    // totalProgress is 1, a build report of 1 gives (1 + 1) / 2 = 1. Messages
                    // without a progress value pass through with null.
                    curProgress = (totalProgress + m.Progress.Value) / TotalNeededProgress;
                }
                progress?.Report(new LoadMessage(m.Header, m.Text, curProgress));
            });

            await GenerateAsync(remapProgress, token, assetManagement);

            // Build
            totalProgress += GenerationStepSize;
            // totalProgress is raised only after generation has finished, so every build report
            // lands in the upper half of the range.
            await BuildAsync(remapProgress, token);

            // Return the generated exectuable paths
            var builder = ProjectBuilders[EntryPointProjectSymbol.Id];
            // The executable sits under ExeOutputPath, relative to the folder of the entry
            // builder's ProjectOutputPath, and is named after the builder, e.g. a builder named
            // "MyApp" yields ".../MyApp.exe".
            return Path.Combine(Path.GetDirectoryName(builder.ProjectOutputPath)!, builder.ExeOutputPath, builder.Name + ".exe");
        }

        public async Task GenerateAsync(IProgress<LoadMessage>? progress = default, CancellationToken token = default, AssetManagement? assetManagement = null)
        {
            // Cleaning happens only when the option is set and the folder exists; the delete is
            // recursive and removes everything under BuildDirectory.
            if (Options.CleanBuildDirectory && Directory.Exists(BuildDirectory))
            {
                progress?.Report(new LoadMessage("Cleaning build directory (" + BuildDirectory + ")", progress: 0));
                Directory.Delete(BuildDirectory, true);
            }

            progress?.Report(new LoadMessage("Generating project files (this may take up to a few minutes)", progress: 0));

            string outputDirectory = BuildDirectory;
            Directory.CreateDirectory(outputDirectory);

            // Recreated on every call, so a second GenerateAsync discards the builders from any
            // earlier run.
            ProjectBuilders = new Dictionary<string, ProjectBuilder>();
            // Starts from the entry project and collects what Expand reaches through
            // ProjectDependencies; Distinct keeps a project that is reached along several paths
            // only once.
            var projects = new[] { EntryPointProjectSymbol }.Expand(p => p.ProjectDependencies).Distinct().ToList();

            foreach (var project in projects)
            {
                // Only the entry project gets the entry-point process, and that project is named
                // after the process's source file rather than the project, e.g. "MyPatch.vl" gives
                // "MyPatch" and "src/MyPatch/MyPatch.csproj".
                var entryPoint = project.Id == EntryPointProjectSymbol.Id ? EntryPointProcess : null;

                string projectName = entryPoint is { } ? Path.GetFileNameWithoutExtension(entryPoint.SymbolSource.FileNameWithExtension) : project.Name;
                string projectFilePath = Path.Combine(outputDirectory, projectName, projectName + ".csproj");
                string pathFromProjectToBuildDir = Path.Combine("..", "..", projectName);

                var builder = new ProjectBuilder(this, project, projectName, projectFilePath, pathFromProjectToBuildDir, entryPoint, Options);
                // Dictionary.Add throws if two distinct symbols carry the same Id.
                ProjectBuilders.Add(project.Id, builder);
            }

            var projectGraph = new Graph<string, ProjectBuilder>();
            foreach (var item in ProjectBuilders)
            {
                projectGraph.AddVertex(item.Key, item.Value);
            }

            // Edges point from a project to each of its dependencies; the VertexMap lookups expect
            // every dependency to be among the collected projects.
            foreach (var project in projects)
            {
                var from = projectGraph.VertexMap[project.Id];
                foreach (var referenceProject in project.ProjectDependencies)
                {
                    var to = projectGraph.VertexMap[referenceProject.Id];
                    projectGraph.AddEdge(from, to, null);
                }
            }

            // One ProjectCollection and one concurrent storage are shared by all builders; the
            // finally block unloads and disposes the collection whether generation completes,
            // fails or is cancelled.
            var projectCollection = new ProjectCollection();
            var solutionWideStorage = new ConcurrentDictionary<object, object?>();

            try
            {
                // The NuGet config and both Directory.Build files are written before any builder
                // runs, so they are already on disk in the folder above every generated project.
                WriteNugetConfig(outputDirectory);
                WriteDirectoryBuildFile(outputDirectory);
                WriteDirectoryBuildTargetsFile(outputDirectory);

                int i = 0;

                // Get projects in right dependency order (to see build steps of upstream dependencies early)
                var projectsInBuildOrder = projectGraph.GetStronglyConnectedComponents().Select(b => b.First().Value);

                // Each strongly connected component contributes only its first vertex, so of
                // several projects forming a dependency cycle only one is generated in this loop.
                foreach (var builder in projectsInBuildOrder)
                {
                    // Cancellation is checked between projects; a builder that is already running
                    // stops only if it observes the token itself.
                    token.ThrowIfCancellationRequested();

                    progress?.Report(new LoadMessage(progress: null, text: builder.Name));

                    // Builders run one after another, and each is awaited before the next one
                    // starts.
                    await builder.Generate(solutionWideStorage, projectCollection, token, progress, assetManagement);

                    // Progress is the share of collected projects done, e.g. with 4 projects the
                    // reports are 0.25, 0.5, 0.75 and 1.
                    progress?.Report(new LoadMessage(progress: (float)++i / projects.Count));
                }

                // Generate Directory.Packages file
                var host_packages = new[]
                {
                    "Microsoft.CodeAnalysis.Common",
                    "Microsoft.CodeAnalysis.CSharp.Workspaces",
                    "Microsoft.CodeAnalysis.Workspaces.Common",
                    "Microsoft.CodeAnalysis.Workspaces.MSBuild",
                };
                var packages = new List<PackageReference>();

                NuGetVersion? vlHostVersion = null;
                // The first host package that CompilationLibraries knows fixes the version for
                // itself and for every later host package; any package listed before it is added
                // with a null version.
                foreach (var host_package in host_packages)
                {
                    if (vlHostVersion == null && PackageProvider.CompilationLibraries.TryGetValue(host_package, out var library))
                        vlHostVersion = new NuGetVersion(library.Version);

                    packages.Add(new PackageReference(host_package, vlHostVersion));
                }

                // Versions requested by the generated projects are merged with the host packages.
                var passThroughPackages = projectsInBuildOrder.SelectMany(b => b.PackageReferences);
                // Sorting by name and then by descending version makes DistinctBy keep the highest
                // version per name, e.g. A 1.0 and A 2.0 leave only A 2.0.
                var vlPackages = passThroughPackages
                                .Concat(packages)
                                .OrderBy(p => p.Name)
                                .ThenByDescending(p => p.Version)
                                .DistinctBy(p => p.Name);

                // Written after all builders have generated, since it needs their collected
                // PackageReferences; Directory.Build.props turns on central package management, so
                // these entries supply the versions.
                WritePackageVersionsFile(outputDirectory, vlPackages);

                // The solution is written last because it lists the project files and references
                // produced above.
                GenerateSolution(outputDirectory);
            }
            finally
            {
                projectCollection.UnloadAllProjects();
                projectCollection.Dispose();
            }
        }

        public async Task BuildAsync(IProgress<LoadMessage>? progress = default, CancellationToken token = default)
        {
            // Relies on ProjectBuilders from GenerateAsync; only the entry builder is started, and
            // the final report of 1 follows once it completes.
            progress?.Report(new LoadMessage("Building projects", progress: 0));

            // Build the entry point project. It's dependencies will get build automatically.
            await ProjectBuilders[EntryPointProjectSymbol.Id].Build(progress, token);

            progress?.Report(new LoadMessage(progress: 1));
        }
        
        private void GenerateSolution(string outputDirectory)
        {
            // The solution lists every builder's project, the projects those builders reference,
            // and whatever ProjectUtils.GetProjectReferences reaches from them; ToHashSet keeps
            // each path once.
            var projects = ProjectBuilders.Values.Select(p => p.ProjectOutputPath)
                .Concat(ProjectBuilders.Values.SelectMany(b => b.ProjectReferences))
                .Expand(p => ProjectUtils.GetProjectReferences(p))
                .ToHashSet();

            var exeProject = ProjectBuilders[EntryPointProjectSymbol.Id];

            // The file is named after the entry project, e.g. "MyApp.sln", overwritten on each run
            // and written as UTF-8.
            using var w = new StreamWriter(Path.Combine(outputDirectory, exeProject.Name + ".sln"), false, Encoding.UTF8);

            w.WriteLine();
            w.WriteLine("Microsoft Visual Studio Solution File, Format Version 12.00");
            w.WriteLine($"# Visual Studio Version {DefaultVisualStudioVersion.Major}");
            w.WriteLine($"VisualStudioVersion = {DefaultVisualStudioVersion}");
            w.WriteLine($"MinimumVisualStudioVersion = {DefaultVisualStudioVersion}");

            // Every project entry uses this one type GUID, in braced upper-case form.
            string projectTypeGuid = new Guid("{9A19103F-16F7-4668-BE54-9A1E7A4F7556}").ToString("B").ToUpperInvariant();

            foreach (var projectPath in projects)
            {
                // Each entry gives the file name without extension, the path relative to the
                // solution folder, and a GUID derived from the full path.
                w.WriteLine("Project(\"{0}\") = \"{1}\", \"{2}\", \"{3}\"",
                    projectTypeGuid,
                    Path.GetFileNameWithoutExtension(projectPath),
                    PathUtils.GetRelativePath(outputDirectory, projectPath),
                    "{" + GetProjectGuid(projectPath) + "}");
                w.WriteLine("EndProject");
            }

            w.WriteLine("Global");

            w.WriteLine("\tGlobalSection(SolutionConfigurationPlatforms) = preSolution");
            // Declares all six configuration and platform pairs, e.g. "Release|x64 = Release|x64".
            foreach (var config in DefaultBuildConfigurations)
            {
                foreach (var platform in DefaultPlatforms)
                {
                    w.WriteLine($"\t\t{config}|{platform} = {config}|{platform}");
                }
            }

            w.WriteLine("\tEndGlobalSection");

            w.WriteLine("\tGlobalSection(ProjectConfigurationPlatforms) = postSolution");
            // Each project maps each of the six pairs to itself, once as ActiveCfg and once as
            // Build.0, so every project builds in every configuration: 12 lines per project.
            foreach (var projectPath in projects)
            {
                foreach (var config in DefaultBuildConfigurations)
                {
                    foreach (var platform in DefaultPlatforms)
                    {
                        string platformIdentifier = platform;
                        w.WriteLine($"\t\t{{{GetProjectGuid(projectPath)}}}.{config}|{platform}.ActiveCfg = {config}|{platformIdentifier}");
                        w.WriteLine($"\t\t{{{GetProjectGuid(projectPath)}}}.{config}|{platform}.Build.0 = {config}|{platformIdentifier}");
                    }
                }
            }

            w.WriteLine("\tEndGlobalSection");

            w.WriteLine("\tGlobalSection(SolutionProperties) = preSolution");
            w.WriteLine("\t\tHideSolutionNode = FALSE");
            w.WriteLine("\tEndGlobalSection");

            w.WriteLine("\tGlobalSection(ExtensibilityGlobals) = postSolution");
            // Unlike the project GUIDs, the solution GUID is random, so it changes with every
            // generation.
            w.WriteLine("\t\tSolutionGuid = {" + Guid.NewGuid().ToString("B").ToUpperInvariant() + "}");
            w.WriteLine("\tEndGlobalSection");

            w.WriteLine("EndGlobal");
        }

        private void WriteNugetConfig(string outputDirectory)
        {
            // Lists a fixed public feed, followed by each ExportPackageSources entry from the
            // command line, keyed local_1, local_2 and so on in order.
            using var w = new StreamWriter(Path.Combine(outputDirectory, "NuGet.config"), false, Encoding.UTF8);

            w.WriteLine(@"<?xml version=""1.0"" encoding=""utf-8""?>");
            w.WriteLine("<configuration>");
            w.WriteLine("  <packageSources>");
            w.WriteLine(@"    <add key=""fenrolio-public-feed"" value=""https://packages.example/guestAuth/app/nuget/v1/FeedService.svc/"" />");
            int i = 1;
            foreach (var source in CommandLineArguments.Instance.ExportPackageSources)
                w.WriteLine($@"    <add key=""local_{i++}"" value=""{source}"" />");
            w.WriteLine("  </packageSources>");
            w.WriteLine("</configuration>");
        }

        private void WriteDirectoryBuildFile(string outputDirectory)
        {
            // Applies to every project under the build folder: central package versions with
            // transitive pinning, restore that tolerates unreachable sources, English-only
            // satellite resources, and, for Release, no debug symbols and no related files copied
            // alongside references.
            using var w = new StreamWriter(Path.Combine(outputDirectory, "Directory.Build.props"), false, Encoding.UTF8);

            w.WriteLine(@"<?xml version=""1.0"" encoding=""utf-8""?>");
            w.WriteLine("<Project>");
            w.WriteLine("  <PropertyGroup>");
            w.WriteLine("    <ManagePackageVersionsCentrally>true</ManagePackageVersionsCentrally>");
            w.WriteLine("    <CentralPackageTransitivePinningEnabled>true</CentralPackageTransitivePinningEnabled>");
            w.WriteLine("    <RestoreIgnoreFailedSources>true</RestoreIgnoreFailedSources>");

            w.WriteLine("    <SatelliteResourceLanguages>en-US</SatelliteResourceLanguages>");
            w.WriteLine("  </PropertyGroup>");
            w.WriteLine(@"  <PropertyGroup Condition=""'$(Configuration)' == 'Release'"">");
            w.WriteLine("    <DebugSymbols>false</DebugSymbols>");
            w.WriteLine("    <DebugType>None</DebugType>");
            w.WriteLine("    <AllowedReferenceRelatedFileExtensions>None</AllowedReferenceRelatedFileExtensions>");
            w.WriteLine("  </PropertyGroup>");
            w.WriteLine("</Project>");
        }

        private void WriteDirectoryBuildTargetsFile(string outputDirectory)
        {
            // Runs after ComputeFilesToPublish and drops .pdb and .xml files from the publish
            // output if they come from NuGet packages, which are recognised by their
            // NuGetPackageId metadata.
            using var w = new StreamWriter(Path.Combine(outputDirectory, "Directory.Build.targets"), false, Encoding.UTF8);

            w.WriteLine(@"<?xml version=""1.0"" encoding=""utf-8""?>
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
        
        private void WritePackageVersionsFile(string outputDirectory, IEnumerable<PackageReference> packages)
        {
            // Writes one PackageVersion item per package, e.g. Include="A" Version="2.0.0".
            using var w = new StreamWriter(Path.Combine(outputDirectory, "Directory.Packages.props"), false, Encoding.UTF8);

            w.WriteLine(@"<Project>");
            w.WriteLine(@"  <ItemGroup>");
            foreach (var package in packages)
            {
                w.WriteLine($@"    <PackageVersion Include=""{package.Name}"" Version=""{package.Version}"" />");
            }
            w.WriteLine(@"  </ItemGroup>");
            w.WriteLine(@"</Project>");
        }

        /// <summary>
        /// Hashes the UTF-8 bytes of the given string, here a project path, with MD5, and its 16
        /// bytes form the GUID. The same path therefore always gets the same GUID, so the project
        /// list and the configuration section agree.
        /// </summary>
        static string GetProjectGuid(string projectName)
        {
            using var hasher = System.Security.Cryptography.MD5.Create();
            var hash = new Guid(hasher.ComputeHash(Encoding.UTF8.GetBytes(projectName)));

            return hash.ToString().ToUpperInvariant();
        }
    }
}
