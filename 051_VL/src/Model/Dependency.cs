using System;
using System.IO;
using System.Linq;
using VL.Lang;

namespace VL.Model
{
    /// <summary>
    /// Represents a reference or dependency on a specific resource from another document.
    /// </summary>
    public abstract class Dependency : Element, IDependency, IPositionAndSizeable, IHasBounds
    {
        /// <summary>
        /// Cached absolute path. An empty string means resolution failed, and that result is cached
        /// too.
        /// </summary>
        string filePath;

        internal Dependency(Compound parent, Dependency previous, Internal.Dependency green, bool inBatchUpdate)
            : base(parent, previous, green, inBatchUpdate)
        {
            // The cache is reused only when the green node is the very same instance. Any change
            // to the green, such as a new Location, forces the path to be resolved again.
            if (previous?.Green == green)
                filePath = previous.filePath;
        }

        internal new Internal.Dependency Green => base.Green as Internal.Dependency;

        public string Location => Green.Location;

        /// <summary>
        /// Whether this is an input or output dependency.
        /// </summary>
        public bool IsForward => Green.IsForward;

        /// <summary>
        /// Whether this is a dependency of a library.
        /// </summary>
        public bool IsFriend => Green.IsFriend;

        public string Name => Path.GetFileName(Location);

        /// <summary>
        /// Returns the absolute file path of the dependency.
        /// </summary>
        public string FilePath
        {
            get
            {
                // We cache the results because relative locations are resolved using 
                // the project files of the parent nuget package and if someone
                // changes the location of the nuget package later all is lost.
                if (filePath == null)
                {
                    var location = Location;
                    // File.Exists is resolved against the process working directory. A relative
                    // location that happens to exist there is taken as it is.
                    if (File.Exists(location))
                        filePath = location;
                    else
                    {
                        /// This far <see cref="Location"/> is definitely not an absolute path.
                        /// If we were unable to resolve this dependency we must return <see cref="string.Empty"/>.
                        /// <see cref="Document.DocsInScopeExcludingThis"/> expects resolved dependencies.
                        filePath = GetFilePath(location) ?? string.Empty;
                    }
                }
                return filePath;
            }
        }

        /// <summary>
        /// Returns the position.
        /// </summary>
        public Point2 Position => Green.Bounds.Position;

        /// <summary>
        /// Returns the size.
        /// </summary>
        public Size2 Size => Green.Bounds.Size;

        /// <summary>
        /// Returns the referenced document, if any.
        /// </summary>
        public abstract Document ReferencedDocument { get; }

        /// <summary>
        /// Returns the file path that should be reported the LS.
        /// </summary>
        protected abstract string GetFilePath(string locationPath);

        /// <summary>
        /// Returns null for dependency kinds that never point to a VL document.
        /// </summary>
        internal abstract string GetReferencedDocumentFilePath();

        /// <summary>
        /// Returns a new Dependency having <see cref="IsForward"/> set to the given value.
        /// </summary>
        public Dependency WithIsForward(bool value) => this.WithGreen(Green.WithIsForward(value));

        /// <summary>
        /// Returns a new Dependency having <see cref="Location"/> set to the given value.
        /// </summary>
        public Dependency WithLocation(string location) => this.WithGreen(Green.WithLocation(location));

        /// <summary>
        /// Returns a new Dependency having its bounds set to the given value.
        /// </summary>
        public Dependency WithBounds(Rectangle2 value) => this.WithGreen(Green.WithBounds(value));

        /// <summary>
        /// Keeps the current size and changes only the position.
        /// </summary>
        public Dependency WithPosition(Point2 value) => WithBounds(new Rectangle2(value, Size));

        public Dependency WithSize(Size2 value) => WithBounds(new Rectangle2(Position, value));

        Element IPositionAndSizeable.WithPosition(Point2 value) => WithPosition(value);

        Element IPositionAndSizeable.WithSize(Size2 value) => WithSize(value);

        Rectangle2 IHasBounds.Bounds => new Rectangle2(Position, Size);
    }

    /// <summary>
    /// Represents a vl document dependency.
    /// </summary>
    public class DocumentDependency : Dependency, IDocumentDependency, IFileDependency
    {
        internal DocumentDependency(Compound parent, Internal.Dependency green, DocumentDependency previous, bool inBatchUpdate)
            : base(parent, previous, green, inBatchUpdate)
        {
        }

        internal new Internal.DocumentDependency Green => base.Green as Internal.DocumentDependency;

        /// <summary>
        /// Returns the dependent document.
        /// </summary>
        public override Document ReferencedDocument
        {
            get
            {
                // An unresolved dependency with an empty FilePath is never searched for. A null
                // result is not cached, so the search repeats until a document with that path
                // shows up in the solution.
                if (document == null && !string.IsNullOrEmpty(this.FilePath))
                {
                    // The path is matched case-insensitively against the documents currently in
                    // the solution. The first match wins.
                    document = Solution?.Documents.FirstOrDefault(d => string.Equals(FilePath, d.FilePath, StringComparison.OrdinalIgnoreCase));
                }

                return document;
            }
        }

        Document document;

        public override string ToString()
        {
            return "DocumentDependency: " + Location;
        }

        internal override string GetReferencedDocumentFilePath()
        {
            return FilePath;
        }

        protected override string GetFilePath(string locationPath) => locationPath;
    }

    /// <summary>
    /// Represents a dependency on a ".vl.project" file.
    /// </summary>
    public class ProjectDependency : Dependency, IProjectDependency, IFileDependency
    {
        internal ProjectDependency(Compound parent, Internal.Dependency green, ProjectDependency previous, bool inBatchUpdate)
            : base(parent, previous, green, inBatchUpdate)
        {
        }

        internal new Internal.ProjectDependency Green => base.Green as Internal.ProjectDependency;

        /// <summary>
        /// Returns the dependent document. Project files are never document dependencies.
        /// </summary>
        public override Document ReferencedDocument => null;

        public override string ToString()
        {
            return "ProjectDependency: " + Location;
        }

        internal override string GetReferencedDocumentFilePath()
        {
            return null;
        }

        protected override string GetFilePath(string locationPath) => locationPath;
    }

    /// <summary>
    /// Represents a platform dependency.
    /// </summary>
    public class PlatformDependency : Dependency, IAssemblyDependency, IFileDependency
    {
        internal PlatformDependency(Compound parent, Internal.Dependency green, PlatformDependency previous, bool inBatchUpdate)
            : base(parent, previous, green, inBatchUpdate)
        {
        }

        internal new Internal.PlatformDependency Green => base.Green as Internal.PlatformDependency;

        /// <summary>
        /// Returns the dependent document. Platform dependencies are never document dependencies.
        /// </summary>
        public override Document ReferencedDocument => null;

        /// <summary>
        /// Returns the absolute path to the assembly that this dependency is pointing to.
        /// </summary>
        public string ResolvedAssemblyFile => Green.ResolvedAssemblyFile;

        public override string ToString()
        {
            return "PlatformDependency: " + Location;
        }

        internal override string GetReferencedDocumentFilePath()
        {
            return null;
        }

        /// <summary>
        /// Ignores the location and uses the path that restore resolved. The result is null, and
        /// FilePath then becomes empty, while the assembly is unresolved.
        /// </summary>
        protected override string GetFilePath(string locationPath) => Green.ResolvedAssemblyFile;

        /// <summary>
        /// Hides the base method so that callers keep the PlatformDependency type.
        /// </summary>
        public new PlatformDependency WithLocation(string location) => this.WithGreen(Green.WithLocation(location));
    }

    /// <summary>
    /// Represents a node factory dependency.
    /// </summary>
    public class NodeFactoryDependency : Dependency, INodeFactoryDependency
    {
        internal NodeFactoryDependency(Compound parent, Internal.Dependency green, NodeFactoryDependency previous, bool inBatchUpdate)
            : base(parent, previous, green, inBatchUpdate)
        {
        }

        internal new Internal.NodeFactoryDependency Green => base.Green as Internal.NodeFactoryDependency;

        /// <summary>
        /// Returns the dependent document. Node factory dependencies are never document dependencies.
        /// </summary>
        public override Document ReferencedDocument => null;

        public override string ToString()
        {
            return "NodeFactoryDependency: " + Location;
        }

        internal override string GetReferencedDocumentFilePath()
        {
            return null;
        }

        protected override string GetFilePath(string locationPath) => locationPath;

        /// <summary>
        /// Hides the base method so that callers keep the NodeFactoryDependency type.
        /// </summary>
        public new NodeFactoryDependency WithLocation(string location) => this.WithGreen(Green.WithLocation(location));
    }

}
