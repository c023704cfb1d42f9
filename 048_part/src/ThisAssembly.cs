/// <summary>
/// Provides programmatic access to information that MSBuild knows about this project.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Nerdbank.GitVersioning.Tasks", "3.8.118.27059")]
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverageAttribute]
internal static class ThisAssembly
{
	/// <summary>
	/// Being const, these values are copied into each place that reads them when that code is
	/// compiled.
	/// </summary>
	internal const string AssemblyConfiguration = "Release";
	internal const string AssemblyFileVersion = "2025.7.3.1";
	/// <summary>
	/// The file version with a plus sign and the first ten characters of GitCommitId appended.
	/// </summary>
	internal const string AssemblyInformationalVersion = "2025.7.3.1+e31e984522";
	internal const string AssemblyName = "VL.EditingFramework";
	internal const string AssemblyTitle = "VL.EditingFramework";
	/// <summary>
	/// Keeps only the major and minor parts and zeroes the last two, unlike AssemblyFileVersion.
	/// </summary>
	internal const string AssemblyVersion = "2025.7.0.0";
	internal const string GitCommitId = "e31e9845224e56c3bd08ecaed6807ac93affcefe";
	internal const bool IsPrerelease = false;
	internal const bool IsPublicRelease = true;
	internal const string RootNamespace = "VL.EditingFramework";
	/// <summary>
	/// DateTime cannot be const, so it is static readonly, built from a tick count and marked UTC.
	/// </summary>
	internal static readonly global::System.DateTime GitCommitAuthorDate = new global::System.DateTime(639179008460000000L, global::System.DateTimeKind.Utc);
	/// <summary>
	/// Kept separate from GitCommitAuthorDate; the two tick counts differ.
	/// </summary>
	internal static readonly global::System.DateTime GitCommitDate = new global::System.DateTime(639179158620000000L, global::System.DateTimeKind.Utc);
}
