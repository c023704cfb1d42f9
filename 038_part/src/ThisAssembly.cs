using System;
using System.CodeDom.Compiler;

/// <summary>
/// Provides information about the current assembly.
/// </summary>
[GeneratedCode("Nerdbank.GitVersioning.Tasks", "2.3.186.14880")]
static class ThisAssembly
{
    /// <summary>
    /// The version specified in the project file.
    /// </summary>
    internal const string AssemblyVersion = "2021.3.0.0";
    /// <summary>
    /// The version used in the Win32 resources.
    /// </summary>
    internal const string AssemblyFileVersion = "2021.3.3.131";
    /// <summary>
    /// The commit date for the HEAD commit.
    /// </summary>
    internal static readonly DateTime GitCommitDate = new DateTime(637571139880000000, DateTimeKind.Utc);
    /// <summary>
    /// The name of the current project.
    /// </summary>
    internal const string AssemblyName = "VL.IO.TUIO_Obsolete";
    /// <summary>
    /// The informational version specified in the project file.
    /// </summary>
    internal const string AssemblyInformationalVersion = "2021.3.3+54442e6221";
    /// <summary>
    /// The title specified in the project file.
    /// </summary>
    internal const string AssemblyTitle = "VL.IO.TUIO_Obsolete";
    /// <summary>
    /// The git object ID for the HEAD commit.
    /// </summary>
    internal const string GitCommitId = "54442e62212622d6c7499aa6256d9dfb40ec984c";
    /// <summary>
    /// The build configuration specified in the project file.
    /// </summary>
    internal const string AssemblyConfiguration = "Release";
    /// <summary>
    /// The namespace in which project-level symbols will be generated. The root namespace of the project.
    /// </summary>
    internal const string RootNamespace = "VL.IO.TUIO_Obsolete";
}
