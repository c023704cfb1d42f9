/*
 * Stores app-export settings for a VL document in an MSBuild .props file beside it, and starts the
 * export build. The constructor opens an MSBuild project collection, fails if there is no
 * "Current" toolset, and then either loads the .props file or creates an in-memory project at that
 * path. ReadExportOptions maps project properties to ExportOptions, using defaults for missing or
 * unparsable values, and WriteExportOptions does the reverse and saves. ExportAsync takes the
 * session's latest compilation, finds the document's app entry point and its C# project, saves the
 * options and passes the work to SolutionBuilder. Dispose unloads the projects and releases the
 * collection.
 */
using System;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Build.Evaluation;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Roslyn.Export
{
    public class RoslynAppExporter : VL.Lang.Export.IAppExporter, IDisposable
    {
        private readonly VLSession _session;
        private readonly string _filePath;
        private readonly ProjectCollection _projectCollection;
        private Project _project;

        public RoslynAppExporter(VLSession session, Document document)
        {
            _session = session;
            _filePath = document.FilePath;

            _projectCollection = new ProjectCollection();
            // Without the "Current" toolset the collection is disposed here, because the exporter
            // is never returned to the caller and its Dispose could not run.
            if (_projectCollection.GetToolset("Current") is null)
            {
                _projectCollection.Dispose();
                throw new InvalidOperationException("Could not find a supported MSBuild toolset version");
            }

            // For "C:\App\Main.vl" this gives "C:\App\Main.props".
            var projFile = Path.Combine(Path.GetDirectoryName(_filePath), Path.GetFileNameWithoutExtension(_filePath)) + ".props";
            // A missing file is not created here; the new project only gets its path, and the file
            // is written on the first Save.
            _project = File.Exists(projFile)
                ? _projectCollection.LoadProject(projFile)
                : new Project(_projectCollection) { FullPath = projFile };
        }

        public string DocumentPath => _filePath;
        public VLSession Session => _session;

        public Lang.Export.ExportOptions ReadExportOptions()
        {
            return new Lang.Export.ExportOptions()
            {
                AssetBehavior = ReadEnum("VLAssetBehavior", Lang.Export.AssetBehavior.DontBuild),
                CleanBuildDirectory = GetPropertyValueOrDefault("VLCleanBuildDirectory", true),
                OutputDirectory = PathUtils.GetFullPathIfRooted(GetPropertyValue("VLExportPath") ?? _session.ExportFolder),
                TargetOS = ReadEnum("VLTargetOS", Lang.Export.TargetOS.Windows),
                ApplicationIcon = PathUtils.GetFullPathIfRooted(GetPropertyValue("ApplicationIcon")),
                OutputType = ReadEnum("OutputType", Lang.Export.OutputType.WinExe),
                PlatformTarget = ReadEnum("PlatformTarget", Lang.Export.PlatformTarget.AnyCPU)
            };
        }

        public void WriteExportOptions(Lang.Export.ExportOptions options)
        {
            SetProperty("VLAssetBehavior", options.AssetBehavior.ToString());
            SetProperty("VLCleanBuildDirectory", options.CleanBuildDirectory.ToString());
            // Paths are stored relative to the .props file through $(MsBuildThisFileDirectory)
            // where MakeRelative can manage it.
            SetProperty("VLExportPath", MakeRelative(options.OutputDirectory));
            SetProperty("VLTargetOS", options.TargetOS.ToString());
            SetProperty("ApplicationIcon", MakeRelative(options.ApplicationIcon));
            SetProperty("OutputType", options.OutputType.ToString());
            SetProperty("PlatformTarget", options.PlatformTarget.ToString());
            SetProperty("TargetFramework", options.TargetFramework);

            // Force write. Name of the property doesn't matter, it is removed instantly.
            var property = _project.SetProperty("dirty", "hack");
            _project.RemoveProperty(property);
            _project.Save();
        }

        public async Task<string> ExportAsync(
            Lang.Export.ExportOptions options, 
            IProgress<LoadMessage> progress = default, 
            CancellationToken token = default,
            Lang.Platforms.Roslyn.AssetManagement assetManagement = null)
        {
            var compilation = _session.LatestCompilation;
            var document = compilation.GetDocSymbols(_filePath);
            // Only the first process definition marked IsApp is used, and a document without one
            // cannot be exported.
            var entryPoint = document.Definitions.OfType<PatchedProcessDefinitionSymbol>().FirstOrDefault(p => p.IsApp);
            if (entryPoint is null)
                throw new InvalidOperationException($"Entry point for document {document.Name} not found");
            // The ad-hoc project is matched by the document's UniqueId, not by its file path.
            var project = compilation.Projects.FirstOrDefault(p => p.Documents.Any(d => d.UniqueId == document.UniqueId));
            if (project is null)
                throw new InvalidOperationException($"Ad-hoc C# project for document {document.Name} not found");

            // A failed save is only reported through progress, and the export still goes ahead
            // with the options passed in.
            try
            {
                WriteExportOptions(options);
            }
            catch
            {
                progress?.Report(new LoadMessage(null, $"Couldn't save {_project.FullPath} file"));
            }

            var builder = new SolutionBuilder(this, _session.PackageProvider, options, project, entryPoint);
            return await builder.ExportAsync(progress, token, assetManagement);
        }

        public string GetPropertyValue(string name)
        {
            var value = _project.GetPropertyValue(name);
            // Empty values, which MSBuild returns for undefined properties, become null so that
            // callers can fall back with ?? or TryParse.
            if (string.IsNullOrEmpty(value))
                return null;

            return value;
        }

        public bool GetPropertyValueOrDefault(string name, bool @default)
        {
            // Null, or any text other than true or false in any case, yields the default: "TRUE"
            // gives true, while "yes" gives the default.
            return bool.TryParse(GetPropertyValue(name)?.ToLowerInvariant(), out var value)
                ? value
                : @default;
        }

        private string MakeRelative(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
                return null;

            if (Path.IsPathRooted(path))
            {
                var relativePath = PathUtils.GetRelativePath(Path.GetDirectoryName(DocumentPath), path);
                // A result that is still fully qualified could not be made relative, so the
                // original absolute path is stored instead.
                if (Path.IsPathFullyQualified(relativePath))
                    return path;

                return @"$(MsBuildThisFileDirectory)" + relativePath;
            }

            // Relative input is taken as relative to the document's folder, so "out" becomes
            // "$(MsBuildThisFileDirectory)out".
            return @"$(MsBuildThisFileDirectory)" + path;
        }

        private TEnum ReadEnum<TEnum>(string propertyName, TEnum @default) where TEnum : struct
        {
            // Parsing ignores case, and a missing or unknown name yields the default.
            // Enum.TryParse also accepts numeric strings.
            return Enum.TryParse(GetPropertyValue(propertyName), ignoreCase: true, out TEnum result)
                ? result
                : @default;
        }

        private void SetProperty(string name, string value)
        {
            // Null or empty removes the property instead of writing an empty element, so
            // ReadExportOptions later sees it as unset and uses its default.
            if (string.IsNullOrEmpty(value))
            {
                var property = _project.GetProperty(name);
                if (property != null)
                {
                    _project.RemoveProperty(property);
                }
            }
            else
            {
                _project.SetProperty(name, value);
            }
        }

        public void Dispose()
        {
            // The loaded .props project is unloaded from the collection before the collection
            // itself is disposed.
            _projectCollection.UnloadAllProjects();
            _projectCollection.Dispose();
        }
    }
}
