using System;
using System.Diagnostics.CodeAnalysis;

/// <summary>Provides information about the current assembly build.</summary>
[ExcludeFromCodeCoverage]
[System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
internal static class ThisAssembly
{
    /// <summary>The configuration describing how this assembly Assembly was built.</summary>
    internal const string AssemblyConfiguration = "Release";

    /// <summary>The version number of this assembly.</summary>
    internal const string AssemblyFileVersion = "2023.5.0.1";

    /// <summary>The version number of this assembly.</summary>
    internal const string AssemblyInformationalVersion = "2023.5.0.1+3ae4cdbf47";

    /// <summary>The assembly file name for this project.</summary>
    internal const string AssemblyName = "VL.Lang.Roslyn";

    /// <summary>The title of this assembly.</summary>
    internal const string AssemblyTitle = "VL.Lang.Roslyn";

    /// <summary>The runtime version number used to identify this assembly.</summary>
    internal const string AssemblyVersion = "2023.5.0.0";

    /// <summary>A string to identify this particular build.</summary>
    internal const string BuildId = "NONE";

    /// <summary>The full Git hash for the current HEAD commit.</summary>
    internal const string GitCommitId = "3ae4cdbf47ca48e8f17c2995f9bb1f026a4e32e2";

    /// <summary>The UTC date of the Git commit.</summary>
    internal static readonly DateTime GitCommitDate = new DateTime(638174948450000000L, DateTimeKind.Utc);

    /// <summary>Whether this build includes modifications after the last Git commit.</summary>
    internal const bool IsPrerelease = false;

    /// <summary>Whether NB.GV considers this build a public release.</summary>
    internal const bool IsPublicRelease = true;

    /// <summary>The estimated NuGet package version.</summary>
    internal const string NuGetPackageVersion = "2023.5.0";

    /// <summary>The root namespace for the project.</summary>
    internal const string RootNamespace = "VL.Lang.Roslyn";
}
