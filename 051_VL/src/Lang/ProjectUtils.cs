/*
 * Helpers for MSBuild project files: they recognize one by its extension, open it with the shell,
 * list its ProjectReference items, and build it into a Roslyn workspace through Buildalyzer. The
 * shell launch and the Buildalyzer load both run inside ResetMsBuildEnvironmentVariables. It
 * clears a fixed set of MSBuild variables for the whole process and puts back the earlier values
 * when the returned disposable is disposed.
 */
using Buildalyzer.Workspaces;
using Buildalyzer;
using Microsoft.Build.Construction;
using Microsoft.CodeAnalysis;
using Microsoft.Extensions.Logging;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Reactive.Disposables;

namespace VL.Lang;

public static class ProjectUtils
{
    /// <summary>
    /// Only ".csproj" is listed, and IsProjectFile compares without case, so "App.CSPROJ" also
    /// counts as a project file.
    /// </summary>
    static readonly string[] projectExtensions = {
        ".csproj",
    };

    public static bool IsProjectFile(string filePath)
    {
        foreach (var extension in projectExtensions)
        {
            if (filePath.EndsWith(extension, StringComparison.OrdinalIgnoreCase))
                return true;
        }
        return false;
    }

    public static readonly ImmutableArray<string> MsBuildEnvVariableNames = ImmutableArray.Create("MsBuildExtensionPath", "MsBuildSDKsPath", "MSBUILD_EXE_PATH");
    /// <summary>
    /// https://github.com/dotnet/roslyn/issues/44130
    /// to avoid: DTE_E_LOCALPROCESSALREADYINUSE: Unable to create DTE Automation object. One or more local processes (marked as 'local' in the inproc.txt file) for the solution file are already running and they are not released after two attempts to terminate them.
    /// </summary>
    public static IDisposable ResetMsBuildEnvironmentVariables()
    {
        // Values are saved before they are cleared. A variable that was unset is saved as null,
        // and restoring null removes it again.
        var backup = new Dictionary<string, string?>();
        foreach (var variable in MsBuildEnvVariableNames)
        {
            backup[variable] = System.Environment.GetEnvironmentVariable(variable);
            System.Environment.SetEnvironmentVariable(variable, null);
        }
        // The earlier values come back only on dispose, so callers must hold the result for as
        // long as the cleared environment is needed. The change affects the whole process, not one
        // thread.
        return Disposable.Create(() =>
        {
            foreach (var setting in backup)
            {
                System.Environment.SetEnvironmentVariable(setting.Key, setting.Value);
            }
        });
    }

    /// <summary>
    /// Removes from the start info every variable whose name begins with DOTNET or MSBUILD,
    /// compared without case, so the launched process does not inherit this process's runtime or
    /// MSBuild settings.
    /// </summary>
    public static void RemoveDotNetEnvironmentVariables(this ProcessStartInfo startInfo)
    {
        foreach (var key in startInfo.Environment.Keys)
        {
            if (key.StartsWith("DOTNET", StringComparison.OrdinalIgnoreCase) ||
                key.StartsWith("MSBUILD", StringComparison.OrdinalIgnoreCase))
            {
                startInfo.EnvironmentVariables.Remove(key);
            }
        }
    }

    public static void OpenProjectFile(string filePath)
    {
        // The variables stay cleared until Process.Start returns, so the program the shell starts
        // inherits the cleared environment.
        using var _ = ResetMsBuildEnvironmentVariables();
        Process.Start(new ProcessStartInfo(filePath) { 
            UseShellExecute = true
        });
    }

    public static Project? GetProject(string projectFile, ILoggerFactory loggerFactory)
    {
        using var _ = ResetMsBuildEnvironmentVariables();

        var manager = new AnalyzerManager(new AnalyzerManagerOptions
        {
            LoggerFactory = loggerFactory,
        });
        var analyzer = manager.GetProject(projectFile);

        // Runs a full (not design-time) build of the Build target.
        var buildEnv = analyzer.EnvironmentFactory.GetBuildEnvironment(new EnvironmentOptions
        {
            DesignTime = false,
            TargetsToBuild =
            {
                "Build",
            }
        });

        var buildResult = analyzer.Build(buildEnv);
        var ws = new AdhocWorkspace();
        // Only the first build result goes into a new AdhocWorkspace. With no result the workspace
        // stays empty and the method returns null.
        buildResult.FirstOrDefault()?.AddToWorkspace(ws);
        // The project is picked by file name without its extension, so "C:\src\Foo.csproj" matches
        // a workspace project named "Foo". Returns null if none matches.
        return ws.CurrentSolution.Projects.FirstOrDefault(p => p.Name == Path.GetFileNameWithoutExtension(projectFile));
    }

    public static IEnumerable<string> GetProjectReferences(string projectFile)
    {
        var root = ProjectRootElement.Open(projectFile);
        var basePath = Path.GetDirectoryName(projectFile);
        foreach (var projectItem in root.Items)
        {
            if (projectItem.ElementName == "ProjectReference")
            {
                // Include paths resolve against the project's folder, so "..\Lib\Lib.csproj" in
                // C:\src\App\App.csproj yields C:\src\Lib\Lib.csproj. The iterator is lazy, so the
                // file is only opened on first enumeration.
                yield return Path.GetFullPath(projectItem.Include, basePath);
            }
        }
    }
}
