using System;
using NuGet.Versioning;
using VL.Model;

namespace VL.HDE.PatchEditor
{
    /// <summary>
    /// Represents a tag for a NuGet package.
    /// It does not keep a reference to a "MenuEntry" since an entry might already have other tags.
    /// </summary>
    public class NugetTag
    {
        /// <summary>
        /// Together with PackageId and Version, this ties the menu item to one package reference in
        /// one document.
        /// </summary>
        public DocumentId DocumentId { get; set; }
        public string PackageId { get; set; }
        public NuGetVersion Version { get; set; }

        /// <summary>
        /// Version may carry prerelease labels, so compare it as a NuGetVersion rather than as
        /// text.
        /// </summary>
        public NugetTag(DocumentId documentId, string packageId, NuGetVersion version)
        {
            DocumentId = documentId;
            PackageId = packageId;
            Version = version;
        }
    }
}
