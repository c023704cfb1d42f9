using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

#pragma warning disable

[GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.6.133.12845")]
[ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
	/// <summary>Gets the UTC date of the last git commit.</summary>
	internal static readonly System.DateTime GitCommitDate = new DateTime(638914619750000000L, DateTimeKind.Utc);
	/// <summary>The full string form of the identifier for the git HEAD commit of the source code.</summary>
	internal const string GitCommitId = "740c1af7fa5c23831b4dabe747929d579664e509";
	/// <summary>Gets the four part (semantic) version of the assembly.</summary>
	internal const string AssemblyVersion = "2025.7.0.0";
	#region Derived from System.Reflection.AssemblyMetadataAttribute
	/// <summary>Gets a value indicating whether the build that produced this assembly was built by a public MSBuild project.</summary>
	internal const bool IsPublicRelease = true;
	/// <summary>Gets a value indicating whether the build that produced this assembly was built by a pre-release MSBuild project.</summary>
	internal const bool IsPrerelease = false;
	#endregion
	#region Derived from System.Reflection.AssemblyFileVersionAttribute
	/// <summary>Gets the four part (semantic) file version of the assembly.</summary>
	public static readonly Version FileVersion = new Version("2025.7.0.1");
	#endregion
	#region Derived from System.Reflection.AssemblyInformationalVersionAttribute
	/// <summary>Gets the basic, friendly string representation of the assembly version.</summary>
	internal const string AssemblyInformationalVersion = "2025.7.0.1+740c1af7fa";
	/// <summary>Gets the file version of the assembly.</summary>
	internal const string AssemblyFileVersion = "2025.7.0.1";
	/// <summary>Gets the title of the assembly.</summary>
	internal const string AssemblyTitle = "VL.Lang";
	/// <summary>Gets the name of the assembly.</summary>
	internal const string AssemblyName = "VL.Lang";
	/// <summary>Gets the configuration of the assembly.</summary>
	internal const string AssemblyConfiguration = "Release";
	/// <summary>Gets the version of the NuGet package that this assembly belongs to, if any.</summary>
	internal const string NuGetPackageVersion = "2025.7.0";
	/// <summary>Gets the BuildId for the build pipeline instance that produced this assembly.</summary>
	internal const string BuildId = "NONE";
	#endregion
	#region Derived from System.Reflection.AssemblyProductAttribute
	/// <summary>Gets the root namespace of the assembly.</summary>
	internal const string RootNamespace = "VL.Lang";
	#endregion
}
