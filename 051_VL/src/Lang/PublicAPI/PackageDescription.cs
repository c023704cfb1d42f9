/*
 * Describes a package by its id, version, metadata text and folder. The constructor turns missing
 * text fields into empty strings and derives a help folder path and a short version. Equality
 * compares identity, location and several metadata fields, while hashing uses only the id.
 */
using System;
using VL.Lib.IO;
using Path = VL.Lib.IO.Path;

namespace VL.Lang.PublicAPI;

public sealed class PackageDescription : IEquatable<PackageDescription>
{
    public string Id { get; }

    public string Version { get; }

    /// <summary>
    /// Version without the core version prefix. 3.3.3406-alpha-g026b5f78a3
    /// </summary>
    public string ShortVersion { get; }

    public string Title { get; }

    public string Description { get; }

    public string Summary { get; }

    public string Tags { get; }

    public string Authors { get; }

    public string Owners { get; }

    public string Copyright { get; }

    public string? ProjectUrl { get; }

    public string? SourceUrl { get; }

    public string? LicenseUrl { get; }

    public Path PackageLocation { get; }

    public Path HelpFolderLocation { get; }

    private bool? hasHelp;
    /// <summary>
    /// Checks on first access whether the help folder exists on disk and caches the answer, so
    /// later changes to that folder are not seen.
    /// </summary>
    public bool HasHelp => hasHelp ?? (hasHelp = HelpFolderLocation.Exists).Value;

    public bool IsVLPackage { get; }

    public PackageDescription(
        string id,
        string version,
        string location,
        string? title = null,
        string? description = null,
        string? summary = null,
        string? tags = null,
        string? authors = null,
        string? owners = null,
        string? projectUrl = null,
        string? repoUrl = null,
        string? licenseUrl = null,
        string? copyright = null,
        bool isVLPackage = false)
    {
        Id = id;
        Version = version;
        Title = title ?? string.Empty;
        Description = description ?? string.Empty;
        Summary = summary ?? string.Empty;
        Tags = tags ?? string.Empty;
        Authors = authors ?? string.Empty;
        Owners = owners!;
        ProjectUrl = projectUrl;
        SourceUrl = repoUrl;
        LicenseUrl = licenseUrl;
        Copyright = copyright!;
        PackageLocation = new Path(location);
        // Appends a "help" subfolder to the location using the platform's path separator.
        HelpFolderLocation = new Path(System.IO.Path.Combine(location, "help"));
        IsVLPackage = isVLPackage;

        // Only this exact version is shortened, and only for a VL package whose id starts with
        // "VL.". For example, "2025.7.0".Substring(5) gives "7.0". Every other version is kept
        // whole.
        if (isVLPackage && id.StartsWith("VL.") && version == "2025.7.0")
        {
            ShortVersion = version.Substring(5);
        }
        else
        {
            ShortVersion = version;
        }
    }

    public bool Equals(PackageDescription? other)
    {
        // If other is null, the result is false whenever Id is non-null, because each lifted
        // comparison then compares against null.
        return Id == other?.Id
            && Version == other?.Version
            && PackageLocation == other?.PackageLocation
            && Description == other?.Description
            && Tags == other?.Tags
            && Authors == other?.Authors
            && Owners == other?.Owners;
    }

    public override bool Equals(object? obj) => Equals(obj as PackageDescription);
    /// <summary>
    /// Hashing only the id stays consistent with Equals, because equal instances always share the
    /// same id.
    /// </summary>
    public override int GetHashCode() => Id.GetHashCode();
}
