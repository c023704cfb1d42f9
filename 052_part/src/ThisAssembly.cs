// Nerdbank.GitVersioning auto-generated this file
#pragma warning disable
using System;
using System.Reflection;

/// <summary>
/// Holds build-time values; edits here are replaced on the next build. The const strings are copied
/// into any assembly that reads them when that assembly compiles, so other assemblies see a change
/// only after recompiling. GitCommitDate is static readonly because DateTime cannot be const, and
/// it is in UTC. The informational version appends the commit prefix after '+'.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Nerdbank.GitVersioning.Tasks", "2.3.186.14880")]
internal static class ThisAssembly
{

    /// <summary>
    /// The full version of this assembly in its original form.
    /// </summary>
    internal const string AssemblyVersion = "2020.2.0.0";

    /// <summary>
    /// The file version of this assembly.
    /// </summary>
    internal const string AssemblyFileVersion = "2020.2.6.351";

    /// <summary>
    /// The full informational version of this assembly.
    /// </summary>
    internal const string AssemblyInformationalVersion = "2020.2.6+a4e8a38950";

    /// <summary>
    /// The name assigned to this assembly at build time.
    /// </summary>
    internal const string AssemblyName = "VL.Devices.Spacemouse";

    /// <summary>
    /// The title of this assembly.
    /// </summary>
    internal const string AssemblyTitle = "VL.Devices.Spacemouse";

    /// <summary>
    /// The configuration of this build.
    /// </summary>
    internal const string AssemblyConfiguration = "Release";

    /// <summary>
    /// The Git commit ID (sha-1 hash) from which this assembly was built.
    /// </summary>
    internal const string GitCommitId = "a4e8a38950ab2a32f935492e6328c8614c39da6a";

    /// <summary>
    /// The Git commit date.
    /// </summary>
    internal static readonly DateTime GitCommitDate = new DateTime(637492580050000000L, DateTimeKind.Utc);

    /// <summary>
    /// The root namespace of all types in this project.
    /// </summary>
    internal const string RootNamespace = "VL.Devices.Spacemouse";
}
