using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
[GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.8.118.27059")]
static class ThisAssembly
{
    internal const string AssemblyConfiguration = "Release";
    internal const string AssemblyFileVersion = "2025.7.3.1";
    internal const string AssemblyInformationalVersion = "2025.7.3.1+e31e984522";
    internal const string AssemblyName = "CYBEVIO.IO.Pipes";
    internal const string AssemblyTitle = "CYBEVIO.IO.Pipes";
    internal const string AssemblyVersion = "2025.7.0.0";
    internal const string GitCommitId = "e31e9845224e56c3bd08ecaed6807ac93affcefe";
    internal static readonly DateTime GitCommitDate = new (639179158620000000, DateTimeKind.Utc);
    internal static readonly DateTime GitCommitAuthorDate = new (639179008460000000, DateTimeKind.Utc);
    internal const bool IsPrerelease = false;
    internal const bool IsPublicRelease = true;
    internal const string RootNamespace = "CYBEVIO.IO.Pipes";
}
