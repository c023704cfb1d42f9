/*
 * Reads and writes export settings as MSBuild properties in a .props file next to the exported
 * document, and drives the export of that document. ExportAsync first brings the session's
 * solution up to date. GenerateAsync then checks the latest compilation for errors, finds the
 * document's app entry point and its C# project, and hands them to a SolutionBuilder. ExportAsync
 * saves the options back to the props file and returns the builder's build result. Progress from
 * the generation phase and the build phase is mapped onto one 0–1 range.
 */
using Microsoft.Build.Evaluation;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Immutable;
using System.Linq;
using VL.Lang.Symbols;
using VL.Lang.Platforms.Roslyn;
using VL.Model;

namespace VL.Lang.Export
{
    class AppExporter
    {
        private readonly VLSession _session;
        private readonly string _filePath;

        public AppExporter(VLSession session, string filePath)
        {
            _session = session;
            _filePath = filePath;
            // The props path keeps the document's directory and base name, e.g. "C:\p\MyApp.vl"
            // becomes "C:\p\MyApp.props", so the props file and the document share a directory.
            PropsFile = Path.Combine(Path.GetDirectoryName(_filePath), Path.GetFileNameWithoutExtension(_filePath)) + ".props";
        }

        public string DocumentPath => _filePath;

        public string PropsFile { get; }

        public VLSession Session => _session;

        public ExportOptions ReadExportOptions()
        {
            // The collection is disposed when the method returns, so the project loaded from it is
            // used only within this call.
            using var collection = new ProjectCollection();

            // Without a props file, an empty in-memory project at that path is used, so every
            // property reads as empty and the defaults below apply; nothing is written to disk
            // here.
            var project = File.Exists(PropsFile)
                ? collection.LoadProject(PropsFile)
                : new Project(collection) { FullPath = PropsFile };

            // Fallback for the older VLTargetOS property: "Windows" maps to WinX64, "Linux" maps
            // to LinuxX64, and any other value or no value yields null.
            RuntimeIdentifier? readFormerTargetOS()
            {
                var targetOS = GetPropertyValue(project, "VLTargetOS");
                return targetOS switch
                {
                    "Windows" => RuntimeIdentifier.WinX64,
                    "Linux" => RuntimeIdentifier.LinuxX64,
                    _ => default(RuntimeIdentifier?)
                };
            }

            RuntimeIdentifier readRuntimeIdentifier()
            {
                // A non-empty RuntimeIdentifier property wins and goes through the explicit string
                // conversion. Otherwise the former target OS is used, and failing that the current
                // runtime identifier.
                return GetPropertyValue(project, "RuntimeIdentifier") is string value ? (RuntimeIdentifier)value
                    : readFormerTargetOS() ?? RuntimeIdentifier.Current;
            }

            // Missing or unparsable properties fall back to the defaults given here.
            // OutputDirectory uses the session's export folder when GetFullPathIfRooted gives
            // null. PackageSources come from the session configuration, not from the props file.
            return new ExportOptions
            {
                AssetBehavior = ReadEnum(project, "VLAssetBehavior", AssetBehavior.RelativeToOutput),
                CleanBuildDirectory = GetPropertyValueOrDefault(project, "VLCleanBuildDirectory", true),
                OutputDirectory = PathUtils.GetFullPathIfRooted(GetPropertyValue(project, "VLExportPath")) ?? _session.ExportFolder,
                RuntimeIdentifier = readRuntimeIdentifier(),
                PackageSources = _session.SessionConfiguration.ExportPackageSources,
                IgnoreCompileErrors = GetPropertyValueOrDefault(project, "VLIgnoreCompileErrors", false),
                IgnoreUnhandledExceptions = GetPropertyValueOrDefault(project, "VLIgnoreUnhandledExceptions", false),
                ApplicationIcon = PathUtils.GetFullPathIfRooted(GetPropertyValue(project, "ApplicationIcon")),
                OutputType = ReadEnum(project, "OutputType", OutputType.WinExe),
                PlatformTarget = ReadEnum(project, "PlatformTarget", PlatformTarget.AnyCPU)
            };
        }

        public void WriteExportOptions(ExportOptions options)
        {
            using var collection = new ProjectCollection();

            // Loading an existing file keeps any properties not set below; otherwise a new project
            // is created, and Save writes it to PropsFile.
            var project = File.Exists(PropsFile)
                ? collection.LoadProject(PropsFile)
                : new Project(collection) { FullPath = PropsFile };

            SetProperty(project, "VLAssetBehavior", options.AssetBehavior.ToString());
            SetProperty(project, "VLCleanBuildDirectory", options.CleanBuildDirectory.ToString());
            // Paths pass through MakeRelative, so they are stored relative to the document's
            // directory where that is possible.
            SetProperty(project, "VLExportPath", MakeRelative(options.OutputDirectory));
            SetProperty(project, "VLIgnoreCompileErrors", options.IgnoreCompileErrors.ToString());
            SetProperty(project, "VLIgnoreUnhandledExceptions", options.IgnoreUnhandledExceptions.ToString());
            SetProperty(project, "ApplicationIcon", MakeRelative(options.ApplicationIcon));
            SetProperty(project, "OutputType", options.OutputType.ToString());
            SetProperty(project, "PlatformTarget", options.PlatformTarget.ToString());
            SetProperty(project, "TargetFramework", options.TargetFramework);
            // An empty or null value removes the property instead of writing an empty one (see
            // SetProperty).
            SetProperty(project, "RuntimeIdentifier", (string)options.RuntimeIdentifier);
            project.Save();
        }

        public async Task<string?> ExportAsync(
            ExportOptions options,
            IProgress<LoadMessage>? progress = null,
            CancellationToken token = default,
            AssetManagement? assetManagement = null)
        {
            // Ensure compilation is done and up to date
            await _session.CurrentSolution.Touch().MakeCurrentAsync();
            // Export has two phases, generation and then build, and each reports progress from 0
            // to 1. totalProgress is 0 during generation and 1 during the build, so a build report
            // of 0.5 becomes (1 + 0.5) / 2 = 0.75. Messages without a progress value pass through
            // with null progress.
            var totalNeededProgress = 2f;
            var totalProgress = 0f;
            var p = new Progress<LoadMessage>(m =>
            {
                float? normalizedProgress = null;
                if (m.Progress.HasValue)
                {
                    normalizedProgress = (totalProgress + m.Progress.Value) / totalNeededProgress;
                }
                progress?.Report(new LoadMessage(m.Header, m.Text, normalizedProgress));
            });

            // Generate the solution 
            var solution = await GenerateAsync(options, p, token, assetManagement);

            // Store the last options
            try
            {
                // A failure to save the options does not abort the export; it is reported as a
                // message and the build still runs.
                WriteExportOptions(options);
            }
            catch
            {
                progress?.Report(new LoadMessage(null, $"Couldn't save {PropsFile} file"));
            }

            // Moves the progress mapping into the second half before the build phase reports.
            totalProgress += 1;
            return await solution.BuildAsync(p, token);
        }

        public async Task<SolutionBuilder> GenerateAsync(
            ExportOptions options,
            IProgress<LoadMessage>? progress = null,
            CancellationToken token = default,
            AssetManagement? assetManagement = null)
        {
            var compilation = _session.LatestCompilation;

            // Only errors from documents that are not precompiled count, and follow-up messages
            // are excluded; Severity >= Error also takes in any severity ranked above Error.
            var errors = compilation
                .GetMessages(includePreCompiledDocuments: false)
                .Where(m => m.Severity >= MessageSeverity.Error && !m.IsFollowUp).ToImmutableArray();

            // With IgnoreCompileErrors set, generation goes ahead despite these errors.
            if (errors.Any() && !options.IgnoreCompileErrors)
            {
                throw new CompileException(errors);
            }

            var document = compilation.GetDocSymbols(_filePath);
            
            // The entry point is the first patched process definition in the document flagged as
            // an app; if there is none, the export fails.
            var entryPoint = document.Definitions
                .OfType<PatchedProcessDefinitionSymbol>()
                .FirstOrDefault(p => p.IsApp);
            if (entryPoint is null)
                throw new InvalidOperationException("Entry point for document " + document.Name + " not found");

            // The C# project is the first compilation project that holds a document with the same
            // unique id.
            var project = compilation.Projects
                .FirstOrDefault(p => p.Documents.Any(d => d.UniqueId == document.UniqueId));
            if (project is null)
                throw new InvalidOperationException("Ad-hoc C# project for document " + document.Name + " not found");

            var builder = new SolutionBuilder(this, _session.PackageProvider, options, project, entryPoint);

            await builder.GenerateAsync(progress, token, assetManagement);

            return builder;
        }

        /// <summary>
        /// MSBuild returns an empty string for undefined properties; mapping that to null lets
        /// callers use ?? and pattern matching.
        /// </summary>
        private string? GetPropertyValue(Project project, string name)
        {
            var value = project.GetPropertyValue(name);
            if (string.IsNullOrEmpty(value))
                return null;
            return value;
        }

        private bool GetPropertyValueOrDefault(Project project, string name, bool @default)
        {
            // Values such as "True", written by WriteExportOptions, parse back; a missing or
            // unparsable value yields the default.
            if (bool.TryParse(GetPropertyValue(project, name)?.ToLowerInvariant(), out var result))
                return result;
            return @default;
        }

        /// <summary>
        /// Null or whitespace gives null, so SetProperty removes the property. For a rooted path,
        /// the path relative to the document's directory is used, unless it stays fully qualified
        /// (for example, another drive), in which case the absolute path is kept. Example: document
        /// "C:\p\App.vl" and path "C:\p\out" give "out", which is stored as
        /// "$(MsBuildThisFileDirectory)out" and resolves against the props file's directory.
        /// </summary>
        private string? MakeRelative(string? path)
        {
            if (string.IsNullOrWhiteSpace(path))
                return null;

            if (Path.IsPathRooted(path))
            {
                var relative = PathUtils.GetRelativePath(Path.GetDirectoryName(DocumentPath)!, path);
                if (Path.IsPathFullyQualified(relative))
                {
                    return path;
                }
                else
                {
                    return "$(MsBuildThisFileDirectory)" + relative;
                }
            }

            // A non-rooted path is taken as already relative and gets the same prefix.
            return "$(MsBuildThisFileDirectory)" + path;
        }

        private TEnum ReadEnum<TEnum>(Project project, string propertyName, TEnum @default) where TEnum : struct
        {
            var value = GetPropertyValue(project, propertyName);

            // Special case: former option names for AssetBehavior
            if (typeof(TEnum) == typeof(AssetBehavior))
            {
                // Older AssetBehavior names are turned into the current ones before parsing.
                if (value == "PointToOriginal")
                    value = "RelativeToDocument";
                else if (value == "PointToOutput")
                    value = "RelativeToOutput";
            }

            // Parsing ignores case; a missing or unknown value falls back to the default.
            return Enum.TryParse(value, ignoreCase: true, out TEnum result) ? result : @default;
        }

        private void SetProperty(Project project, string name, string? value)
        {
            // Clearing an option removes its property element rather than leaving it empty.
            if (string.IsNullOrEmpty(value))
            {
                // Remove empty value
                var p = project.GetProperty(name);
                if (p != null)
                    project.RemoveProperty(p);
            }
            else
            {
                project.SetProperty(name, value);
            }
        }
    }
}
