using System;

/// <summary>
/// Provides access to some of the information also provided by <see cref="System.Reflection.AssemblyName"/>
/// but without the call to Assembly.GetName that can cause the native assembly cache to be initialized.
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.8.118.27059")]
static class ThisAssembly {
    /// <summary>The assembly version.</summary>
    internal const string AssemblyVersion = "2025.7.0.0";

    /// <summary>The assembly file version.</summary>
    internal const string AssemblyFileVersion = "2025.7.3.1";

    /// <summary>The assembly informational version.</summary>
    internal const string AssemblyInformationalVersion = "2025.7.3.1+e31e984522";

    /// <summary>The assembly title.</summary>
    internal const string AssemblyTitle = "VL.UI.GraphicalEditor.Skia";

    /// <summary>The assembly configuration.</summary>
    internal const string AssemblyConfiguration = "Release";

    /// <summary>The root namespace of the project, specified by the project or determined from the path to the project directory.</summary>
    internal const string RootNamespace = "VL.UI.GraphicalEditor.Skia";

    /// <summary>The name of the assembly.</summary>
    internal const string AssemblyName = "VL.UI.GraphicalEditor.Skia";

    /// <summary>The SHA1 hash of the HEAD commit of the VL.UI repository.</summary>
    internal const string GitCommitId = "e31e9845224e56c3bd08ecaed6807ac93affcefe";

    /// <summary>Gets a value indicating whether this is a public release build.</summary>
    internal const bool IsPublicRelease = true;

    /// <summary>Gets a value indicating whether this is a prerelease build.</summary>
    internal const bool IsPrerelease = false;

    /// <summary>The commit date associated with the <see cref="ThisAssembly.GitCommitId"/>.</summary>
    internal static readonly DateTime GitCommitDate = new DateTime(639179158620000000, DateTimeKind.Utc);

    /// <summary>The the nuget package version of this assembly.</summary>
    internal const string NuGetPackageVersion = "2025.7.3";

    /// <summary>The the CI build that generated this assembly.</summary>
    internal const string BuildId = "NONE";

    /// <summary>The author date associated with the <see cref="ThisAssembly.GitCommitId"/>.</summary>
    internal static readonly DateTime GitCommitAuthorDate = new DateTime(639179008460000000, DateTimeKind.Utc);
}
