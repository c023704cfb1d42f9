using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using ImmutableObjectGraph;
using NuGet.Packaging;
using NuGet.ProjectModel;
using NuGet.Versioning;
using VL.Lang;
using VL.Lang.Platforms;
using VL.Lang.Symbols;

namespace VL.Model
{
    public sealed class Document : Compound, IDocument, IRenameable<Document>, INamed
    {
        /// <summary>
        /// Lazily built caches. They stay valid because a changed document is always a new
        /// instance, which starts with these fields empty.
        /// </summary>
        HashSet<Document> _docsInScopeExcludingThis;
        HashSet<Document> _reachableDocuments;
        Patch _patch;
        /// <summary>
        /// Held weakly so that a chain of edited documents does not keep every earlier version
        /// alive. Previous becomes null once the older instance is collected.
        /// </summary>
        WeakReference<Document> _previous;
        Optional<Canvas> FImplicitEntryPointCanvas;

        internal Document(Solution solution, Document previous, Internal.Document green, bool inBatchUpdate)
            : base(solution, previous, green, inBatchUpdate)
        {
            // A first-created document has no predecessor, so _previous stays null and Previous
            // yields null.
            if (previous != null)
                _previous = new WeakReference<Document>(previous);
        }

        public new Solution Parent => base.Parent as Solution;

        internal new Internal.Document Green => base.Green as Internal.Document;

        public new DocumentId Identity => (DocumentId)base.Identity;

        public override ElementKind Kind => ElementKind.Document;

        protected override Element Previous => _previous?.GetTarget();

        /// <summary>
        /// Whether save was triggered by a converter
        /// </summary>
        public bool ModifiedByConverter => Green.ModifiedByConverter;

        /// <summary>
        /// Whether this document comes as a precompiled binary.
        /// </summary>
        public bool IsPreCompiled => Green.IsPreCompiled;

        public bool IsPartOfIgnoredPackage => Green.IsPartOfIgnoredPackage;

        /// <summary>
        /// The file name of this document.
        /// </summary>
        public string FileName => Path.GetFileName(ModelInterfaceExtensions.PortablePath(FilePath));

        /// <summary>
        /// The full path of this document.
        /// </summary>
        public string FilePath => Green.FilePath;

        /// <summary>
        /// The version of VL that was used to create this document.
        /// </summary>
        public NuGetVersion Version => Green.Version;

        /// <summary>
        /// The single patch of this document.
        /// </summary>
        public Patch Patch => _patch ?? (_patch = Children.OfType<Patch>().FirstOrDefault());

        /// <summary>
        /// The only canvas of a .vl document.
        /// </summary>
        public Canvas Canvas => this.Patch.Canvases.Single();
 
        protected override IEnumerable<Node> GetAllTopLevelDefinitions()
        {
            return Patch.AllTopLevelDefinitions;
        }

        /// <summary>
        /// All canvases that are top-level, including type canvases.
        /// </summary>
        public IEnumerable<Canvas> AllTopLevelCanvases => 
            // Main canvas
            Canvas.Canvases
            // Canvas of type definitions
            .Concat(AllTopLevelDefinitions
                .Where(d => d.IsAnyTypeDefinition)
                .Select(d => d.Patches
                    .Where(p => p.PatchTopo == PatchTopology.Master)
                    .SelectMany(p => p.Canvases)
                    .SingleOrDefaultIfNoneOrMany()));

        /// <summary>
        /// Returns all transitively reachable documents (except this)
        /// </summary>
        public HashSet<Document> DocsInScopeExcludingThis
        {
            get
            {
                // Cache the info if not yet available
                if (_docsInScopeExcludingThis == null)
                {
                    var documents = new HashSet<Document>(Comparers.ByValue);
                    CollectScopeDocuments(documents, true);
                    // A cycle that leads back to this document adds it to the set, so it is
                    // removed here to match the property's contract.
                    documents.Remove(this);
                    _docsInScopeExcludingThis = documents;
                }
                return _docsInScopeExcludingThis;
            }
        }
        
        /// <summary>
        /// Unlike DocsInScopeExcludingThis, this follows every dependency at every depth, not only
        /// forward ones. It also skips precompiled documents and documents from ignored packages,
        /// and does not descend through them. The init helper runs the collection before
        /// publishing, so a race may collect twice but only one set is kept.
        /// </summary>
        public HashSet<Document> ReachableDocuments => _reachableDocuments ?? InterlockedHelper.Init(ref _reachableDocuments, CollectReachableDocuments(this, new HashSet<Document>(Comparers.ByValue)));

        //collects the transitively reachable documents including lib
        void CollectScopeDocuments(HashSet<Document> documents, bool firstlevel)
        {
            // Example: this document depends on A, A forward-depends on B, and B depends on C
            // without forward. Then A and B are in scope and C is not.
            foreach (var d in Dependencies)
            {
                //Jump to non-forward forward dependency only if this is the initiating call of the method
                if (firstlevel || d.IsForward)
                {
                    var referencedDocument = d.ReferencedDocument;

                    //Returns true if document has not yet been present => recurse
                    if (referencedDocument != null && documents.Add(referencedDocument))
                        referencedDocument.CollectScopeDocuments(documents, false);
                }
            }
        }

        static HashSet<Document> CollectReachableDocuments(Document doc, HashSet<Document> result)
        {
            foreach (var d in doc.Dependencies)
            {
                var referencedDocument = d.ReferencedDocument;
                if (referencedDocument != null && !referencedDocument.IsPreCompiled && !referencedDocument.IsPartOfIgnoredPackage)
                {
                    // The same Add check guards against cycles. Because this is recursive, very
                    // deep dependency chains use stack space proportional to their depth.
                    if (result.Add(referencedDocument))
                        CollectReachableDocuments(referencedDocument, result);
                }
            }
            return result;
        }

        /// <summary>
        /// Whether changes were saved to the hard disk.
        /// </summary>
        public bool IsSaved => Green.IsSaved;

        /// <summary>
        /// Whether changes were not saved to the hard disk.
        /// </summary>
        public bool IsChanged => !IsSaved;

        public IEnumerable<Dependency> Dependencies => Children.OfType<Dependency>();

        public override string ToString()
        {
            return "Document: " + FileName;
        }

        internal override string DebugName => ToString();

        public bool IsInScope(Document doc)
        {
            // Identity comparison makes an older or newer instance of the same document count as
            // in scope. A Contains call with the value comparer alone could miss it.
            return this.Identity == doc.Identity ||
                DocsInScopeExcludingThis.Contains(doc, Comparers.ByIdentity);
        }

        public Document WithPatch(Patch patch)
        {
            var g = Green.WithPatch(patch.Green);
            return this.WithGreen(g);
        }

        public Document WithDependencies(IEnumerable<Dependency> values)
        {
            var g = Green.WithDependencies(values.Select(v => v.Green));
            return this.WithGreen(g);
        }

        /// <summary>
        /// Deserializes the document from the given file.
        /// </summary>
        /// <param name="filePath">The file location, must not be null.</param>
        /// <param name="idMap">Optional map that will be extended by new symbols for each SerializedId, its key being constructed via document's filepath and patches id. Supporty saving and restoring changes to node names.</param>
        /// <returns>The loaded document.</returns>
        public static Document DeserializeFrom(string filePath, Dictionary<string, uint> idMap = null)
        {
            return (Document)Internal.Document.DeserializeFrom(filePath, idMap).CreateRed();
        }

        /// <summary>
        /// Serializes this document to the given stream.
        /// </summary>
        /// <param name="stream">The stream that receives the data.</param>
        public void SerializeTo(System.IO.Stream stream, string filePath)
        {
            Green.SerializeTo(stream, filePath);
        }

        /// <summary>
        /// Saves this document to its current file path.
        /// </summary>
        public Document Save()
        {
            return this.SaveAs(FilePath);
        }

        /// <summary>
        /// Loads this document from the file (if existent).
        /// </summary>
        public Document Reload()
        {
            // With no file on disk, the in-memory state is returned unchanged and nothing is
            // marked as saved.
            if (!File.Exists(FilePath))
                return this;
            var serializedIds = new Dictionary<string, uint>();
            // Only the first occurrence of each SerializedId is kept, because a duplicate key
            // would make Add throw.
            foreach (Internal.Element element in Green.GetSelfAndDescendents())
            {
                if (element.SerializedId != null
                    && !serializedIds.ContainsKey(element.SerializedId))
                {
                    //Store both: SerializedId and Integer ids as working copy. We must overwrite the current document.
                    serializedIds.Add(element.SerializedId, element.Identity);
                }
            }
            var document = DeserializeFrom(FilePath, serializedIds);
            // Keeping this document's own SerializedId and Identity makes the reloaded green
            // replace this document in the solution rather than appear as a new one.
            var g = document
                .Green
                .WithSerializedId(SerializedId)
                .WithIdentity((uint)this.Identity)
                .WithIsSaved(true);
            // Sync(true) runs the initializing sync, such as process definitions, on the freshly
            // loaded tree.
            return this.WithGreen(g).Sync(true);
        }

        internal void SaveTo(string filePath)
        {
            Green.SaveTo(filePath);
        }

        public string Name => Path.GetFileNameWithoutExtension(FileName);

        /// <summary>
        /// Whether there's a dependency left unresolved.
        /// </summary>
        public bool HasMissingDependency<T>() where T : class, IDependency
            => Dependencies.Any(d => d is T
                && d.GetSymbol() is IDependencySymbol symbol
                && !symbol.IsResolvable);

        /// <summary>
        /// Whether there are any unresolved nuget packages or missing document dependencies in this document
        /// </summary>
        public bool HasAnyMissingDependency()
            => this.HasMissingDependency<Dependency>();

        /// <summary>
        /// Shortcut method to obtain the max error of all unresolved nuget packages in this document
        /// </summary>
        public MessageSeverity MaxDependencyError()
            => MessageHelpers.MaxSeverity(MaxVLDependencyError(), MaxNETDependencyError());

        /// <summary>
        /// Shortcut method to obtain the max error of all unresolved VL nuget packages in this document
        /// </summary>
        public MessageSeverity MaxVLDependencyError()
            => Dependencies.OfType<NugetDependency>()
                .Where(n => n.Package != null && n.Package.IsVLPackage)
                .Aggregate(default(MessageSeverity), (acc, d) => MessageHelpers.MaxSeverity(acc, d.MaxSeverity()));

        /// <summary>
        /// Shortcut method to obtain the max error of all unresolved non-VL nuget packages in this document
        /// </summary>
        public MessageSeverity MaxNETDependencyError()
            => Dependencies.OfType<NugetDependency>()
                .Where(n => n.Package != null && !n.Package.IsVLPackage)
                .Aggregate(default(MessageSeverity), (acc, d) => MessageHelpers.MaxSeverity(acc, d.MaxSeverity()));

        /// <summary>
        /// Adds a number of document dependencies
        /// </summary>
        internal Document AddDependencies(IEnumerable<Internal.Dependency> dependencies)
        {
            var doc = this;
            // Each step uses the document returned by the previous one, because the model is
            // immutable. Using `this` each time would keep only the last addition.
            foreach (var dependency in dependencies)
                doc = doc.AddDependency(dependency);
            return doc;
        }

        /// <summary>
        /// Adds a document dependency
        /// </summary>
        internal Document AddDependency(Internal.Dependency dependency)
        {
            var doc = this;
            switch (dependency)
            {
                // Dependency kinds not listed here are ignored, and the document is returned
                // unchanged.
                case Internal.NugetDependency d:
                    doc = GetOrAddPackageDependency(d.PackageId, d.Version).Document;
                    break;
                case Internal.DocumentDependency d:
                    doc = GetOrAddFileDependency(d.Location).Document;
                    break;
                case Internal.PlatformDependency d:
                    doc = GetOrAddFileDependency(d.Location).Document;
                    break;
                case Internal.NodeFactoryDependency d:
                    doc = GetOrAddNodeFactoryDependency(d.Location).Document;
                    break;
                case Internal.ProjectDependency d:
                    doc = GetOrAddFileDependency(d.Location).Document;
                    break;
            }
            return doc;
        }

        /// <summary>
        /// Adds a new file dependency or gets the existing file dependency.
        /// </summary>
        /// <param name="location">Can be a relative or fully qualified file path</param>
        public Dependency GetOrAddFileDependency(string location)
        {
            // The match is case-insensitive on the raw Location text. A relative path and an
            // absolute path to the same file are still treated as different dependencies.
            var existing = Dependencies.OfType<IFileDependency>().FirstOrDefault(d => string.Equals(d.Location, location, StringComparison.OrdinalIgnoreCase));
            if (existing != null)
                return (Dependency)existing;
            Internal.Dependency green;
            // The extension decides the dependency kind. A .vl file becomes a document dependency,
            // a project file becomes a project dependency, and anything else is treated as a
            // platform assembly.
            if (location.EndsWith(".vl", StringComparison.OrdinalIgnoreCase))
                green = Internal.DocumentDependency.Create(location);
            else if (ProjectUtils.IsProjectFile(location))
                green = Internal.ProjectDependency.Create(location);
            else
                green = Internal.PlatformDependency.Create(location);
            // AddChild returns a new parent, and GetChild then finds the new child within it. The
            // caller reaches the updated Document through the child's Document property.
            return (Dependency)this.AddChild(green).GetChild(green);
        }

        /// <summary>
        /// Adds a new package dependency or returns an existing one.
        /// </summary>
        /// <param name="packageId">the identifier of the nuget package</param>
        public NugetDependency GetOrAddPackageDependency(string packageId, NuGetVersion version = null)
        {
            // Package ids are compared with ordinal, case-sensitive equality, unlike the file
            // matching above. An existing dependency is returned even if its version differs from
            // the one requested.
            var existing = Dependencies.OfType<NugetDependency>().FirstOrDefault(d => d.PackageId == packageId);
            if (existing != null)
                return existing;
            var green = Internal.NugetDependency.Create(packageId, version: version);
            return (NugetDependency)this.AddChild(green).GetChild(green);
        }

        /// <summary>
        /// Adds a platform dependency
        /// </summary>
        public PlatformDependency GetOrAddPlatformDependency(string fileName)
        {
            // Only the file name is compared, so an existing entry whose path points to another
            // folder but has the same file name counts as a match.
            var existing = Dependencies.OfType<PlatformDependency>().FirstOrDefault(d => string.Equals(Path.GetFileName(d.Location), fileName, StringComparison.OrdinalIgnoreCase));
            if (existing != null)
                return existing;
            var green = Internal.PlatformDependency.Create(fileName);
            existing = (PlatformDependency)this.AddChild(green).GetChild(green);

            //resolve platform dependency
            return Task.Run(() => existing.Solution.RestoreAsync())
                .Result.GetNewElement(existing);
        }

        /// <summary>
        /// Adds a new node factory dependency or returns an existing one.
        /// </summary>
        public NodeFactoryDependency GetOrAddNodeFactoryDependency(string identifier)
        {
            var existing = Dependencies.OfType<NodeFactoryDependency>().FirstOrDefault(d => string.Equals(d.Location, identifier, StringComparison.OrdinalIgnoreCase));
            if (existing != null)
                return existing;

            var green = Internal.NodeFactoryDependency.Create(identifier);
            return (NodeFactoryDependency)this.AddChild(green).GetChild(green);
        }

        /// <summary>
        /// Adds a number of new platform dependencies.
        /// </summary>
        public Document GetOrAddPlatformDependencies(IEnumerable<string> filePaths)
        {
            // Aggregate threads each returned Document into the next call, for the same
            // immutability reason as AddDependencies.
            return filePaths.Aggregate(this, (d, f) => d.GetOrAddPlatformDependency(f).Document);
        }

        /// <summary>
        /// Adds a number of new file dependencies.
        /// </summary>
        public Document GetOrAddFileDependencies(IEnumerable<string> filePaths)
        {
            return filePaths.Aggregate(this, (d, f) => d.GetOrAddFileDependency(f).Document);
        }

        /// <summary>
        /// Whether this file exists.
        /// </summary>
        public bool Exists => DocumentUtils.Exists(FilePath);

        /// <summary>
        /// Whether this file is read-only.
        /// </summary>
        public bool IsReadOnly => DocumentUtils.IsReadOnly(FilePath);

        string INamed.Name => Name;

        internal override Compound SyncModel(bool initializing)
        {
            Document doc = this;

            // Each changed process definition is put back into the latest doc instance, so earlier
            // replacements are kept.
            foreach (var processDefinition in AllTopLevelDefinitions.OfType<ProcessDefinition>())
            {
                var syncedProcessDef = processDefinition.Sync(initializing);
                if (syncedProcessDef != processDefinition)
                    doc = doc.ReplaceDescendent(syncedProcessDef);
            }

            return doc;
        }

        /// <summary>
        /// Returns a portion of the document comments.
        /// </summary>
        public string Summary => Green.Summary;

        /// <summary>
        /// Returns the document author.
        /// </summary>
        public string Authors => Green.Authors;

        /// <summary>
        /// Returns the document credits.
        /// </summary>
        public string Credits => Green.Credits;

        /// <summary>
        /// Returns the document project url.
        /// </summary>
        public Uri ProjectUrl => Green.ProjectUrl;

        /// <summary>
        /// Returns the document license url.
        /// </summary>
        public Uri LicenseUrl => Green.LicenseUrl;

        // Explicit interface impl for existing vl runtimes
        ICanvas IDocument.Canvas => Canvas;
        IPatch IDocument.Patch => Patch;

        INodeDefinition IDocument.NonEmptyImplicitEntryPoint => Green.NonEmptyImplicitEntryPoint;

        public Document WithSummary(string value) => this.WithGreen(Green.WithSummary(value));

        public Document WithAuthors(string value) => this.WithGreen(Green.WithAuthors(value));

        public Document WithCredits(string value) => this.WithGreen(Green.WithCredits(value));

        public Document WithProjectUrl(Uri value) => this.WithGreen(Green.WithProjectUrl(value));

        public Document WithLicenseUrl(Uri value) => this.WithGreen(Green.WithLicenseUrl(value));

        public Document WithIsSaved(bool value) => this.WithGreen(Green.WithIsSaved(value));

        public Canvas ImplicitEntryPointCanvas
        {
            // Computed once per instance. When the green entry point canvas is null, the cached
            // result is null too.
            get => InterlockedHelper.CacheNoLock(ref FImplicitEntryPointCanvas, () => Green.ImplicitEntryPointCanvas == null ? null : GetDescendent((ElementId)Green.ImplicitEntryPointCanvas.Identity) as Canvas);
        }
        /// <summary>
        /// 0 means there is no implicit entry point canvas.
        /// </summary>
        public uint ImplicitEntryPointCanvasId => Green.ImplicitEntryPointCanvas?.Identity ?? 0;

        Document IRenameable<Document>.WithName(string value)
        {
            // The new name replaces only the file name part. The directory stays the same, and
            // value must include the extension.
            return WithFilePath(Path.Combine(Path.GetDirectoryName(FilePath), value));
        }

        public Document WithFilePath(string value)
        {
            var g = Green.WithFilePath(value);
            return this.WithGreen(g);
        }
    }

    public static class DocumentHelpers
    {
        /// <summary>
        /// Saves this document to the given file path.
        /// </summary>
        /// <param name="filePath">The target file, must not be null.</param>
        public static Document SaveAs(this Document @this, string filePath)
        {
            // Saving over a path held by another open document is refused. Saving to a path this
            // document already owns is allowed.
            if (@this.Solution.DocumentMap.TryGetValue(filePath, out var doc))
            {
                if (doc.Identity != @this.Identity)
                    throw new FileInUseException(filePath);
            }

            // The file is stamped with the current VL version on every save.
            var g = @this.Green.WithFilePath(filePath).WithVersion(Core.VersionUtils.Current);
            try
            {
                g.SaveTo(filePath);
                var newDocument = @this.WithGreen(g.WithIsSaved(true));
                // When the path changes, the document is reread from the new file. Relative
                // dependency locations and ids are then resolved against the new location.
                if (filePath != @this.FilePath)
                {
                    newDocument = newDocument.Reload();
                }
                return newDocument;
            }
            catch (UnauthorizedAccessException ex)
            {
                throw new FileSaveException(filePath, ex);
            }
        }
    }
}
