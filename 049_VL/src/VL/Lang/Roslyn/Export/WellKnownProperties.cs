namespace VL.Lang.Roslyn.Export;

/// <summary>
/// Contains well-known defaults for project properties
/// </summary>
public static class WellKnownProperties
{
    /// <summary>
    /// Each value equals its constant's name through nameof, so renaming a constant also renames
    /// the property it stands for.
    /// </summary>
    public const string VLAssetBehavior = nameof(VLAssetBehavior);

    public const string VLCleanBuildDirectory = nameof(VLCleanBuildDirectory);

    public const string VLExportPath = nameof(VLExportPath);

    public const string VLTargetOS = nameof(VLTargetOS);

    /// <summary>
    /// The value of the MSBuild ApplicationIcon property
    /// </summary>
    public const string ApplicationIcon = nameof(ApplicationIcon);

    /// <summary>
    /// The value of the MSBuild OutputType property
    /// </summary>
    public const string OutputType = nameof(OutputType);

    /// <summary>
    /// The value fo the MSbuild PlatformTarget property
    /// </summary>
    public const string PlatformTarget = nameof(PlatformTarget);


    /// <summary>
    /// The .NET target framework to build
    /// </summary>
    public const string TargetFramework = nameof(TargetFramework);
}
