using NuGet;
using System;
using System.IO;
using VL.Core;
using VL.Core.Model;
using VL.Lang.Symbols;
using VL.Model;
using VL.Utils.Collections;
using FENROLIO.Utils;
using NuGetAssemblyLoader;

namespace VL.Lang.Model
{
    public abstract class VLDependency : IDContainer
    {
        public static VLDependency FromLocation(string location)
        {
            // Only the .vl extension (any case) marks a document; everything else is treated as a
            // platform dependency.
            if (string.Equals(Path.GetExtension(location), ".vl", StringComparison.OrdinalIgnoreCase))
            {
                return new VLDocumentDependency(location, null);
            }
            else
            {
                return new VLPlatformDependency(location, null);
            }
        }

        public static VLDependency FromIdAndVersion(string packageId, SemanticVersion version) => new VLNugetDependency(packageId, version, null);

        public static VLDependency FromPackage(IPackage package) => new VLNugetDependency(package.Id, package.Version, package);

        /// <summary>
        /// Returns null for extensions other than .vl, .dll and .vlimport, so callers must check
        /// the result.
        /// </summary>
        public static VLDependency FromFullPath(VLDocument referingDocument, string fullPath)
        {
            var session = referingDocument.Session;

            // turn fullPath into a relative one
            var location = PathUtils.MakeRelativePath(Path.GetDirectoryName(referingDocument.FullPath), fullPath);
            // accept location even if it is not relative (does not start with .)
            if (!location.StartsWith("."))
            {
                // A leading "." makes the FullPath getter resolve the location relative to the
                // owning document instead of searching for it.
                location = "./" + location;
            }

            // Lower-cased so extensions match in any case.
            switch (Path.GetExtension(location).ToLower())
            {
                case ".vl":
                    return new VLDocumentDependency(location, fullPath);

                case ".dll":
                case ".vlimport":
                    return new VLPlatformDependency(location, fullPath);
                default:
                    return null;
            }
        }

        /// <summary>
        /// A path relative to the document containing this dependency - or if it makes sense
        /// the name of a nuget package.
        /// </summary>
        public string Location { get; }

        string fullPath;

        /// <summary>
        /// The file name of the location becomes the element's ID.
        /// </summary>
        protected VLDependency(string location, string fullPath) : base(Path.GetFileName(location), false)
        {
            Location = location;
            this.fullPath = fullPath;
            IsForward = new EditableProperty<bool>("FWD");
            Add(IsForward);
        }

        /// <summary>
        /// Throws when the owner's owner is neither a document nor a nuget dependency.
        /// </summary>
        public VLSession Session => (this.Owner.Owner is VLDocument) ? OwnerDocument.Session : (this.Owner.Owner as VLNugetDependency).OwnerDocument.Session;

        public VLDocument OwnerDocument => Owner?.Owner as VLDocument;

        /// <summary>
        /// FullPath of this dependency. 
        /// Makes sense for dependencies on VL document and platform dependencies.
        /// Will be null for a nuget dependency since for those a full path makes no sente, use <see cref="VLNugetDependency.Assembly"> or <see cref="VLNugetDependency.VlFiles"/> instead.
        /// </summary>
        public string FullPath
        {
            get
            {
                // Once resolved, even to an empty string, the path is never recomputed.
                if (this.fullPath != null)
                    return fullPath;
                // Paths are only resolved for dependencies owned directly by a document; otherwise
                // the stored full path, possibly null, is returned.
                if (this.Owner.Owner is VLDocument)
                {
                    if (this.Location.StartsWith("."))
                    {

                        var relPath = this.Location;
                        var referenceDir = Path.GetDirectoryName(this.OwnerDocument.FullPath);

                        // On Linux the '.NET IO Functions' do not recognize '\\' as path separator:
                        // https://github.com/dotnet/corefx/issues/1088
                        if (Path.DirectorySeparatorChar != '/')
                        {
                            relPath = relPath.Replace('/', Path.DirectorySeparatorChar);
                        }
                        else
                        {
                            relPath = relPath.Replace('\\', Path.DirectorySeparatorChar);
                        }

                        // e.g. location "./lib/a.vl" in a document at /p/doc.vl resolves to
                        // /p/lib/a.vl.
                        this.fullPath = Path.GetFullPath(Path.Combine(referenceDir, relPath));

                        // hmpf. This given path doesn't seem to exist. Try to search it.
                        if (!File.Exists(fullPath))
                        {
                            // Falls back to searching by file name; an empty string marks a failed
                            // lookup so the search is not repeated.
                            var candidate = FindFile(Path.GetFileName(fullPath));
                            if (candidate != null)
                                this.fullPath = candidate;
                            else
                                this.fullPath = string.Empty;
                        }
                    }
                    else
                    {
                        // Locations without a leading "." are looked up by name rather than
                        // resolved against the document directory.
                        var candidate = FindFile(this.Location);
                        if (candidate != null)
                            this.fullPath = Path.GetFullPath(candidate);
                        else
                            this.fullPath = string.Empty;
                    }
                }
                return this.fullPath;
            }
        }

        bool? isValid;
        public virtual bool IsValid
        {
            get
            {
                // Evaluated once; a file created or removed later does not change the cached
                // result.
                if (!isValid.HasValue)
                    isValid = File.Exists(this.FullPath);

                return isValid.Value;
            }
        }

        public virtual string Details
        {
            get
            {
                if (this.IsValid)
                    return FullPath;
                else
                    return string.Format("The dependency '{0}' couldn't be found.", this.Location);
            }
        }

        /// <summary>
        /// Virtual so subclasses can change how a location that is not relative is looked up.
        /// </summary>
        protected virtual string FindFile(string fileName) => AssemblyLoader.FindFile(fileName);

        public EditableProperty<bool> IsForward;

    }
}
