[System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.8.118.27059")]
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
    /// <summary>
    /// Gets a value indicating whether this build is a public release or not.
    /// </summary>
    internal const bool IsPublicRelease = true;

    /// <summary>
    /// Gets a value indicating whether this build is a prerelease build or not.
    /// </summary>
    internal const bool IsPrerelease = false;

    /// <summary>
    /// The version for this assembly, as the maximal concrete version defined in <c>version.json</c>.
    /// </summary>
    internal const string AssemblyVersion = ReleaseVersion;

    /// <summary>
    /// The version for this assembly's file.
    /// </summary>
    internal const string AssemblyFileVersion = BuildVersion;

    /// <summary>
    /// The version for this assembly, including build metadata.
    /// </summary>
    internal const string AssemblyInformationalVersion = BuildVersion + "+" + GitCommitIdShort;

    /// <summary>
    /// The name of the assembly.
    /// </summary>
    internal const string AssemblyName = "VL.Stride.HDE";

    /// <summary>
    /// The title of the assembly.
    /// </summary>
    internal const string AssemblyTitle = "VL.Stride.HDE";

    /// <summary>
    /// Default namespace for the project.
    /// </summary>
    internal const string RootNamespace = "VL.Stride.HDE";

    /// <summary>
    /// The configuration of the build.
    /// </summary>
    internal const string AssemblyConfiguration = "Release";

    /// <summary>
    /// Gets the full Git commit ID for the source code files used in this compilation.
    /// </summary>
    internal const string GitCommitId = "d9b41e735d04b680fb7b58270384aef1093db0f2";

    /// <summary>
    /// Gets the commit date of the last commit applied to the Git repository.
    /// </summary>
    internal static readonly global::System.DateTime GitCommitDate = new global::System.DateTime(639093621140000000L, global::System.DateTimeKind.Utc);

    /// <summary>
    /// Gets the commit date of the author of the last commit applied to the Git repository files.
    /// </summary>
    internal static readonly global::System.DateTime GitCommitAuthorDate = new global::System.DateTime(639093607300000000L, global::System.DateTimeKind.Utc);


    private const string ReleaseVersion = "2025.7.0.0";
    private const string BuildVersion = "2025.7.1.2";
    private const string GitCommitIdShort = "d9b41e735d";
}
