/// <summary>
/// Build and versioning constants for this assembly, filled in during the build by the versioning
/// tasks named in the attribute. Code reads them as compile-time constants.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Nerdbank.GitVersioning.Tasks", "3.6.133.12845")]
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverageAttribute()]
internal static class ThisAssembly
{
    internal const string AssemblyConfiguration = @"Release";
    internal const string AssemblyFileVersion = @"2025.7.0.1";
    internal const string AssemblyInformationalVersion = @"2025.7.0.1+740c1af7fa";
    internal const string AssemblyName = @"VL.UI.PatchEditor.Utils";
    internal const string AssemblyTitle = @"VL.UI.PatchEditor.Utils";
    internal const string AssemblyVersion = @"2025.7.0.0";
    internal const string BuildId = "NONE";
    internal const string GitCommitId = "740c1af7fa5c23831b4dabe747929d579664e509";
    internal const bool IsPrerelease = false;
    internal const bool IsPublicRelease = true;
    internal const string NuGetPackageVersion = "2025.7.0";
    internal const string RootNamespace = @"VL.UI.PatchEditor.Utils";
    /// <summary>
    /// A DateTime cannot be const, so the commit time is a static readonly value built from a UTC
    /// tick count.
    /// </summary>
    internal static readonly global::System.DateTime GitCommitDate = new global::System.DateTime(638914619750000000, global::System.DateTimeKind.Utc);
}
