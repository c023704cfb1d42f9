using System;
using System.Reflection;

/// <summary>
/// Provides programmatic access to the assembly and git metadata for this compilation based on the information emitted by MSBuild.
/// DO NOT EDIT BY HAND. Any edits to this source file will be overwritten at build time
/// as does the information contained herein relates to the state of the source code at the time of build.
/// DO NOT USE THESE VALUES to change or enhance runtime behavior EXCEPT for informational purposes ONLY.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.8.118.27059")]
static partial class ThisAssembly
{
    /// <summary>The version specified in the project file.</summary>
    internal const string AssemblyInformationalVersion = "2025.7.3.1+e31e984522";

    /// <summary>The assembly file version emitted into the assembly.</summary>
    internal const string AssemblyFileVersion = "2025.7.3.1";

    /// <summary>The build configuration.</summary>
    internal const string AssemblyConfiguration = "Release";

    /// <summary>The default namespace for the project.</summary>
    internal const string RootNamespace = "VL.ExplorerTree";

    /// <summary>The name of the assembly.</summary>
    internal const string AssemblyName = "VL.ExplorerTree";

    /// <summary>The title of the assembly.</summary>
    internal const string AssemblyTitle = "VL.ExplorerTree";

    /// <summary>The identifier of the build.</summary>
    internal const string BuildId = "NONE";

    /// <summary>
    /// The assembly version.
    /// </summary>
    internal const string AssemblyVersion = "2025.7.0.0";

    /// <summary>
    /// The version number in X.Y.Z format suitable for a NuGet package of the project/assembly.
    /// </summary>
    internal const string NuGetPackageVersion = "2025.7.3";

    /// <summary>
    /// The git commit ID for the current source code.
    /// </summary>
    internal const string GitCommitId = "e31e9845224e56c3bd08ecaed6807ac93affcefe";

    /// <summary>
    /// The date of the last commit to the git repo.
    /// </summary>
    internal static readonly global::System.DateTime GitCommitDate = new (2026, 6, 24, 16, 37, 42, 0, global::System.DateTimeKind.Utc);

    /// <summary>
    /// The date of the last commit to the git repo, according to the author information.
    /// </summary>
    internal static readonly global::System.DateTime GitCommitAuthorDate = new (2026, 6, 24, 12, 27, 26, 0, global::System.DateTimeKind.Utc);

    /// <summary>
    /// A value indicating whether the version corresponds to prerelease code. This is true if either a beta version is set or the build is a pull request build.
    /// </summary>
    internal const bool IsPrerelease = false;

    /// <summary>
    /// A value indicating whether the version is a prerelease version of the build but is not a pull request build.
    /// </summary>
    internal const bool IsPublicRelease = true;
}
