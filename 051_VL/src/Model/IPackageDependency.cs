/*
 * Read-only view of a NuGet package dependency element, pairing package id, version and package
 * info with the document path and any resolve error or restore log messages.
 */
using NuGet.Versioning;
using System.Collections.Generic;
using NuGet.ProjectModel;
using VL.Lang.Packages;

namespace VL.Model
{
    /// <summary>
    /// An NuGet package dependency.
    /// </summary>
    public interface IPackageDependency : IDependency, IElement
    {
        NuGetVersion Version { get; }

        PackageInfo Package { get; }

        string DocumentFilePath { get; }

        string PackageId { get; }

        string PackageResolveError { get; }

        IEnumerable<IAssetsLogMessage> PackageRestoreMessages { get; }
    }
}
