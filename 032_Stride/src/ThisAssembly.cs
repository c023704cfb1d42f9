#pragma warning disable
using System;

[System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.8.118.27059")]
[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
    internal const string AssemblyVersion = "2025.7.0.0";
    internal const string AssemblyInformationalVersion = "2025.7.1.2+d9b41e735d";
    internal const string AssemblyFileVersion = "2025.7.1.2";
    internal const string RootNamespace = "VL.Stride";
    internal const string AssemblyConfiguration = "Release";
    internal const string AssemblyName = "VL.Stride.TextureFX";
    internal const string AssemblyTitle = "VL.Stride.TextureFX";
    internal static readonly System.DateTime GitCommitDate = new(639093621140000000, System.DateTimeKind.Utc);
    internal const string GitCommitId = "d9b41e735d04b680fb7b58270384aef1093db0f2";
    internal static readonly System.DateTime GitCommitAuthorDate = new(639093607300000000, System.DateTimeKind.Utc);
    internal const bool IsPrerelease = false;
    internal const bool IsPublicRelease = true;
}
