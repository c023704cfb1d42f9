// Stand-in for Buildalyzer.Workspaces (not served): turns an analyzer result into a C# project of a Roslyn workspace
// (its source files as documents, its reference paths as metadata references).
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.Text;

namespace Buildalyzer.Workspaces
{
    public static class AnalyzerResultExtensions
    {
        /// <summary>
        /// Project references are never added here; Buildalyzer's own AddToWorkspace takes an
        /// addProjectReferences argument that can add them.
        /// </summary>
        public static Project AddToWorkspace(this IAnalyzerResult result, Workspace workspace)
        {
            var name = Path.GetFileNameWithoutExtension(result.ProjectFilePath);
            var assemblyName = result.GetProperty("AssemblyName") ?? name;
            var projectId = ProjectId.CreateNewId(name);

            var documents = result.SourceFiles
                .Where(File.Exists)
                .Select(f => DocumentInfo.Create(
                    DocumentId.CreateNewId(projectId, f),
                    Path.GetFileName(f),
                    loader: TextLoader.From(TextAndVersion.Create(SourceText.From(File.ReadAllText(f), Encoding.UTF8), VersionStamp.Create(), f)),
                    filePath: f))
                .ToList();

            var references = result.References
                .Where(File.Exists)
                .Select(r => (MetadataReference)MetadataReference.CreateFromFile(r))
                .ToList();

            var defines = (result.GetProperty("DefineConstants") ?? string.Empty)
                .Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries)
                .Select(d => d.Trim());
            var parseOptions = new CSharpParseOptions(LanguageVersion.Latest, preprocessorSymbols: defines);
            var compilationOptions = new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary,
                allowUnsafe: string.Equals(result.GetProperty("AllowUnsafeBlocks"), "true", System.StringComparison.OrdinalIgnoreCase));

            var projectInfo = ProjectInfo.Create(projectId, VersionStamp.Create(), name, assemblyName, LanguageNames.CSharp,
                filePath: result.ProjectFilePath,
                outputFilePath: result.GetProperty("TargetPath"),
                compilationOptions: compilationOptions,
                parseOptions: parseOptions,
                documents: documents,
                metadataReferences: references);

            var solution = workspace.CurrentSolution.AddProject(projectInfo);
            workspace.TryApplyChanges(solution);
            return workspace.CurrentSolution.GetProject(projectId);
        }

        /// <summary>
        /// Builds the project and puts its first result into a new workspace.
        /// </summary>
        public static AdhocWorkspace GetWorkspace(this IProjectAnalyzer analyzer)
        {
            var workspace = new AdhocWorkspace();
            analyzer.Build().FirstOrDefault()?.AddToWorkspace(workspace);
            return workspace;
        }
    }
}
