/*
 * Holds an immutable solution node: its documents as children plus a lock-file resolver, a set of
 * explicitly requested package ids and a package compiler, and it restores the whole dependency
 * graph of those documents. LoadDocumentAsync and NewDocumentAsync check the path, skip paths
 * already present, and hand off to RestoreAsync. RestoreAsync repeats a cycle until no new file is
 * requested: load queued documents, follow their dependency links, restore NuGet packages when the
 * current lock file does not cover them, compile VL packages, and patch dependency elements with
 * resolved packages and assembly paths. All other members produce changed copies: the With, Add
 * and Remove helpers reach WithCore and then WithFactory, which starts from the existing instance
 * (or the shared default template) and builds a new Solution only when a passed value differs. The
 * three fields declared here are readonly, so every change returns a new Solution that the caller
 * has to keep.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using VL.Core;
using VL.Lang;
using VL.Lang.Packages;
using VL.Lang.Symbols;
using VL.Model;
using VL.Model.Serialization;
using ImmutableObjectGraph;
using VL.Model.Internal;

namespace VL.Model.Internal
{
    using ImmutableObjectGraph;
	internal partial class Solution : Node, ISolution
	{
        /// <summary>
        /// Builds a solution that has only the given children. Wrapping the array in an Optional
        /// marks it as set, so the full factory takes it. Every other property comes from the
        /// default template, and the solution gets a fresh identity.
        /// </summary>
        public static Solution Create(ImmutableArray<Element> children)
        {
            return Create(children: new Optional<ImmutableArray<Element>>(children));
        }

        /// <summary>
        /// Reads state only through the base Node reader. Nothing in this constructor assigns the
        /// resolver, package-id set or compiler fields declared in this class, so a solution read
        /// this way has none of them.
        /// </summary>
        public Solution(ObjectReader reader)
            : base(reader)
        {
        }

        /// <summary>
        /// Only the base state is written. The resolver, package ids and compiler are not written
        /// by this override, which mirrors the reading constructor above.
        /// </summary>
        public override void WriteTo(ObjectWriter writer)
        {
            base.WriteTo(writer);
        }

        /// <summary>
        /// Always SolutionRef. This matches the node reference that the default template sets, so a
        /// solution cannot be given another rigid reference through this property.
        /// </summary>
        protected override ChoiceBasedNodeReference RigidNodeReference => ChoiceBasedNodeReference.SolutionRef;

        /// <summary>
        /// Builds the public VL.Model.Solution wrapper around this internal node. If the previous
        /// wrapper was a solution, its Compilation is passed on so the new wrapper can start from
        /// it. For any other previous element, or none, the `as` cast gives null and the
        /// compilation passed is null.
        /// </summary>
        internal override VL.Model.Element CreateRed(VL.Model.Compound parent, VL.Model.Element previous, bool inBatchUpdate)
        {
            var previousSolution = previous as VL.Model.Solution;
            return new VL.Model.Solution(previousSolution, this, inBatchUpdate, previousSolution?.Compilation);
        }

        /// <summary>
        /// Lazily yields one UniqueId for each document child whose file does not have the HDE
        /// extension and whose NonEmptyImplicitEntryPoint is non-null. Each id combines the
        /// document's serialized id with the entry point's serialized id and identity. Documents
        /// with no such entry point are skipped. The iterator runs only when enumerated, against
        /// this instance's children.
        /// </summary>
        public IEnumerable<UniqueId> GetNonEmptyImplicitEntryPoints()
        {
            foreach (var doc in Children.OfType<Document>())
            {
                // HDE documents are left to GetNonEmptyImplicitEntryPointsForEditor, so the two
                // methods together split the documents by this one extension test.
                if (doc.FilePath.HasHdeFileExtension())
                    continue;

                var entryPoint = doc.NonEmptyImplicitEntryPoint;
                if (entryPoint != null)
                    yield return new UniqueId(doc.SerializedId, entryPoint.SerializedId, entryPoint.Identity);
            }
        }

        /// <summary>
        /// The mirror image of GetNonEmptyImplicitEntryPoints: only documents whose path has the
        /// HDE extension are considered. The entry point test and the id layout are the same, so an
        /// id from either method has the same three parts.
        /// </summary>
        public IEnumerable<UniqueId> GetNonEmptyImplicitEntryPointsForEditor()
        {
            foreach (var doc in Children.OfType<Document>())
            {
                if (!doc.FilePath.HasHdeFileExtension())
                    continue;

                var entryPoint = doc.NonEmptyImplicitEntryPoint;
                if (entryPoint != null)
                    yield return new UniqueId(doc.SerializedId, entryPoint.SerializedId, entryPoint.Identity);
            }
        }

        /// <summary>
        /// Resolves a UniqueId back to its element. The document part only has to name a Document
        /// child of this solution. The element is then located by ElementId through the spine
        /// lookup over the solution, and the bottom of that stack is returned. If DocumentId does
        /// not name a document, the result is null and no element lookup runs.
        /// </summary>
        public Element GetDescendent(UniqueId id)
        {
            if (this.GetChild(id.DocumentId) is Document)
            {
                var spine = this.GetSpine(id.ElementId);
                return spine.GetBottomOfStack();
            }
            return null;
        }

        /// <summary>
        /// Adds one document from disk and restores the solution around it. The path must be
        /// non-null and absolute, otherwise an argument exception is thrown before any work starts.
        /// If a document with the same path is already a child, the method returns this unchanged
        /// and nothing is restored. The other parameters are passed straight to RestoreAsync.
        /// </summary>
        public async Task<Solution> LoadDocumentAsync(
            string filePath,
            bool editorExtensionsEnabled = false,
            bool loadDependencies = true,
            Func<Document, IEnumerable<string>> dependencyLoader = null,
            bool deterministic = false,
            CancellationToken token = default,
            IProgress<LoadMessage> progress = null)
        {
            if (filePath == null)
                throw new ArgumentNullException(nameof(filePath));

            if (!Path.IsPathRooted(filePath))
                throw new ArgumentException("The file path must be absolute.", nameof(filePath));

            // The comparison ignores case. For example, C:\Work\Main.vl and c:\work\main.VL count
            // as the same document, matching the case-insensitive keys RestoreAsync uses.
            if (Children.OfType<Document>().Any(document => String.Equals(document.FilePath, filePath, StringComparison.OrdinalIgnoreCase)))
                return this;

            // One progress message carrying only the file name, for example "Loading Main.vl". It
            // is sent before the restore, which may send further messages through the same
            // progress object.
            progress?.Report(new LoadMessage("Loading " + Path.GetFileName(filePath)));

            // The file goes through RestoreAsync's normal request path. If it does not exist on
            // disk, it is silently dropped there, and the result only restores the documents
            // already present.
            return await RestoreAsync(editorExtensionsEnabled, new[] { filePath }, loadDependencies, dependencyLoader, deterministic, token, progress);
        }

        /// <summary>
        /// Creates a new, empty document for the given absolute path and restores the solution with
        /// it. The preconditions and the early return for an already-present path are the same as
        /// in LoadDocumentAsync. Dependencies are always followed, because this call leaves
        /// loadDependencies at its default.
        /// </summary>
        public async Task<Solution> NewDocumentAsync(
            string filePath,
            bool editorExtensionsEnabled = false,
            CancellationToken token = default,
            IProgress<LoadMessage> progress = null)
        {
            if (filePath == null)
                throw new ArgumentNullException(nameof(filePath));

            if (!Path.IsPathRooted(filePath))
                throw new ArgumentException("The file path must be absolute.", nameof(filePath));

            if (Children.OfType<Document>().Any(document => String.Equals(document.FilePath, filePath, StringComparison.OrdinalIgnoreCase)))
                return this;

            progress?.Report(new LoadMessage("Loading " + Path.GetFileName(filePath)));

            // The document is built from the path alone. Nothing is read from disk, so the file
            // need not exist. RestoreAsync treats every existing child as already loaded and never
            // tries to read this path.
            var docToAdd = Document.Create(filePath, null, true);
            // AddChild returns a new solution and leaves this one unchanged. Restoring must
            // therefore continue on `solution`, otherwise the new document would be lost.
            var solution = AddChild(docToAdd);

            // No extra files are passed. The new document is found among the children and seeded
            // into the load table as already loaded.
            return await solution.RestoreAsync(editorExtensionsEnabled, token: token, progress: progress);
        }

        /// <summary>
        /// Takes a list of already loaded documents and makes sure that all dependencies and imports are fully loaded.
        /// </summary>
        /// <param name="files">Additional source files that should be loaded.</param>
        /// <param name="loadDependencies">Whether or not to reload and restore dependencies.</param>
        /// <param name="dependencyLoader">Extracts dependencies from a document. If not defined the dependencies declared in the document are used.</param>
        /// <param name="deterministic">If true, documents are loaded one after another in a fixed order instead of in the background.</param>
        /// <param name="token">An optional token for cancellation.</param>
        public async Task<Solution> RestoreAsync(
            bool editorExtensionsEnabled = false,
            IEnumerable<string> files = null,
            bool loadDependencies = true,
            Func<Document, IEnumerable<string>> dependencyLoader = null,
            bool deterministic = false,
            CancellationToken token = default,
            IProgress<LoadMessage> progress = null)
        {
            // Remember the existing identifiers
            Document.RegisterCurrentIds(Children.OfType<Document>());

            // Read once from this instance. A null compiler turns off both the compilation of
            // restored VL packages and the marking of documents as precompiled further down.
            var packageCompiler = this.PackageCompiler;

            // The provider comes from this instance's resolver and stays the same for the whole
            // call, even after `that` gets a new resolver. A solution whose resolver is null
            // cannot be restored, because reading PackageProvider here would throw.
            var packageProvider = lockFileResolver.PackageProvider;
            // Paths waiting to be read. Only AddLoadRequestSafe adds to it, so every queued path
            // existed on disk when it was queued.
            var loadRequests = new Queue<string>();
            // Maps each file path, ignoring case, to the task that gives its document. Existing
            // children start as completed tasks. The map works both as the set of paths already
            // seen and as the final result. Two children whose paths differ only in case make
            // ToDictionary throw.
            var loadTasks = Children.OfType<Document>().ToDictionary(d => d.FilePath, d => Task.FromResult(d), StringComparer.OrdinalIgnoreCase);
            var additionalTasks = new List<Task>();

            // Queues a path only if it is not yet in the load table and the file exists. The queue
            // itself is not checked, so a path can be queued twice before it is loaded. The
            // dequeue loop checks the table again, so such a path is still read only once.
            void AddLoadRequestSafe(string file)
            {
                // Make sure the referenced files are in the solution
                if (!loadTasks.ContainsKey(file))
                {
                    // And file exists on disk
                    if (File.Exists(file))
                        loadRequests.Enqueue(file);
                }
            }

            // Finds the editor-extension document next to a source file. For C:\p\Main.vl the
            // candidate is C:\p\Main.HDE.vl: the directory, plus the name without its last
            // extension, plus ".HDE.vl". A path already ending in .HDE.vl gives false, so no
            // .HDE.HDE.vl chain is built. The suffix test is case-sensitive.
            bool TryGetExtensionFilePath(string filePath, out string extensionFilePath)
            {
                if (!filePath.EndsWith(".HDE.vl"))
                {
                    var path = Path.Combine(Path.GetDirectoryName(filePath), Path.GetFileNameWithoutExtension(filePath) + ".HDE.vl");
                    // The candidate is returned only when it is not already loaded or requested
                    // and it exists on disk. Otherwise the out value is null and the result is
                    // false.
                    if (!loadTasks.ContainsKey(path) && File.Exists(path))
                    {
                        extensionFilePath = path;
                        return true;
                    }
                }

                extensionFilePath = null;
                return false;
            }

            // Reads one document from disk. A null result from deserialization is passed through,
            // and such paths never become children. When the file lies inside a package
            // repository, the document may be flagged as part of an ignored package. Ignored
            // documents are still loaded and returned, but the dependency and restore steps skip
            // them.
            Document LoadSubDocument(string filePath)
            {
                var loadedDocument = Document.DeserializeFrom(filePath, default(Dictionary<string, uint>));
                if (loadedDocument == null)
                    return null;

                // Documents of a package that is shadowed by a local package with the same id are ignored
                if (packageProvider.TryGetRepoWithFile(loadedDocument.FilePath, out var repository))
                {
                    // Takes the first folder below the repository root. For example, with
                    // repository D:\repo and file D:\repo\Foo.Bar.1.0.0\main.vl, the text after
                    // the root and its separator is Foo.Bar.1.0.0\main.vl, and reading up to the
                    // next separator gives Foo.Bar.1.0.0.
                    var packageFolder = new string(loadedDocument.FilePath.Substring(repository.Directory.Length + 1).TakeWhile(c => c != Path.DirectorySeparatorChar).ToArray());
                    // The document is flagged only when all three checks hold: the folder name
                    // parses as a package identity, a local package with that id exists, and the
                    // document's path does not start with that local package's path. So a local
                    // package hides the repository copy of the same id.
                    if (PackageInfo.TryGetPackageId(packageFolder, out var identity)
                        && packageProvider.LocalPackages.TryGetValue(identity.Id, out var localPackage)
                        && !loadedDocument.FilePath.StartsWith(localPackage.PackagePath))
                    {
                        loadedDocument = loadedDocument.WithIsPartOfIgnoredPackage(true);
                    }
                }

                return loadedDocument;
            }

            // Requested files are de-duplicated ignoring case before queueing. A null list means
            // only the existing children are restored.
            if (files != null)
            {
                foreach (var file in files.Distinct(StringComparer.OrdinalIgnoreCase))
                    AddLoadRequestSafe(file);
            }

            // Holds the solution that will carry a newly created resolver. The final result is
            // built from `that`, so the new lock-file state reaches the returned solution.
            var that = this;

            // Repeats until nothing new is requested. Each pass loads the queued files, gathers
            // their dependency links, and may run a package restore that queues package documents.
            // A pass that adds no request ends the loop at the break below.
            while(true)
            {
                // Empties the queue into the load table before any dependency is read, so every
                // task is in the table before the next step awaits them.
                while(loadRequests.Count > 0)
                {
                    // Load one document, in the background unless deterministic
                    var file = loadRequests.Dequeue();
                    if (!loadTasks.ContainsKey(file))
                    {
                        // In deterministic mode each file is read at once, on the calling thread,
                        // in queue order. Otherwise reads run in parallel on the thread pool. The
                        // token passed to Task.Run only stops a read that has not started yet, and
                        // awaiting a cancelled task throws.
                        if (deterministic)
                        {
                            var subDoc = LoadSubDocument(file);
                            loadTasks.Add(file, Task.FromResult(subDoc));
                        } 
                        else
                        {
                            loadTasks.Add(file, Task.Run(() => LoadSubDocument(file), token));
                        }
                    }
                }

                // With loadDependencies false, no links are followed and no restore runs. Only the
                // given files and the existing children end up in the result, and the loop stops
                // after its first pass.
                if (loadDependencies)
                {
                    // Enumerating the table is allowed here, because AddLoadRequestSafe only adds
                    // to the queue and never changes the table. Every pass visits all documents
                    // again, including those seen before. The already-in-table check makes those
                    // repeat links do nothing.
                    foreach (var task in loadTasks.Values)
                    {
                        // Any exception thrown while a document was being read comes out here and
                        // ends the whole restore.
                        var document = await task;

                        // Don't include documents from ignored packages
                        if (document == null || document.IsPartOfIgnoredPackage)
                            continue;

                        // A given dependencyLoader replaces both kinds of default link: the
                        // document's DocumentDependency children and its editor-extension document
                        // are not looked at.
                        if (dependencyLoader != null)
                        {
                            foreach (var filePath in dependencyLoader(document))
                                AddLoadRequestSafe(filePath);
                        }
                        else
                        {
                            // Each dependency location is treated as a file path. Locations that
                            // do not exist on disk are dropped by AddLoadRequestSafe without any
                            // error.
                            foreach (var link in document.Children.OfType<DocumentDependency>())
                                AddLoadRequestSafe(link.Location);

                            // Load the editor extension document next to it
                            if (editorExtensionsEnabled && TryGetExtensionFilePath(document.FilePath, out var newFilePath))
                                AddLoadRequestSafe(newFilePath);
                        }
                    }
                }

                // Another batch after dependencies have been resolved
                if (loadRequests.Count > 0)
                    continue;

                // Collects every loaded document that is not null. Null entries stay in the table
                // and are only filtered out when the final result is built.
                var documents = new List<Document>();
                foreach (var item in loadTasks.Values)
                {
                    var document = await item;

                    if (document == null)
                        continue;

                    documents.Add(document);
                }

                // The identities needed by all loaded documents. They are compared with the
                // current lock file to decide whether a restore is needed.
                var packageIdentities = new HashSet<NuGet.Packaging.Core.PackageIdentity>();
                // Project and assembly locations are collected ignoring case. Project locations
                // are checked against the resolver's project files. Assembly locations are only
                // passed into a new resolver.
                var projects = ImmutableHashSet.CreateBuilder<string>(StringComparer.OrdinalIgnoreCase);
                var assemblies = ImmutableHashSet.CreateBuilder<string>(StringComparer.OrdinalIgnoreCase);

                foreach (var document in documents)
                {
                    // Skip documents from ignored packages
                    if (document.IsPartOfIgnoredPackage)
                        continue;

                    // A document reached from a package's main document also pulls in that
                    // package's identity, even if no document lists the package as a dependency.
                    if (packageProvider.TryGetPackageWhoseMainDocReaches(document.FilePath, out var pack))
                        packageIdentities.Add(packageProvider.GetPackageIdentity(pack.Id, pack.Version));

                    // Each dependency is sorted into one of three kinds. A dependency that is none
                    // of them adds nothing here.
                    foreach (var dependency in document.Children.OfType<IDependency>())
                    {
                        if (dependency is IPackageDependency packageDependency)
                        {
                            var identity = packageProvider.GetPackageIdentity(packageDependency.PackageId, packageDependency.Version);
                            packageIdentities.Add(identity);
                        }
                        else if (dependency is IProjectDependency projectImport)
                        {
                            projects.Add(projectImport.Location);
                        }
                        else if (dependency is IAssemblyDependency assemblyImport)
                        {
                            assemblies.Add(assemblyImport.Location);
                        }
                    }
                }

                // Also add explicitly loaded packages
                foreach (var packageId in PackageIds)
                {
                    // Package ids stored on the solution are added with no version given. The
                    // provider decides the identity returned for them.
                    var packageIdentity = packageProvider.GetPackageIdentity(packageId, null);
                    packageIdentities.Add(packageIdentity);
                }

                // Check whether all packages are already restored and in sync with project file


                // Existing lock-file
                var existingLockFilePackageIdentities = packageProvider.GetPackageIdentities(LockFileResolver.LockFile).ToHashSet();
                var existingProjects = LockFileResolver.ProjectFiles;

                // No restore is needed only when three checks hold: the lock file covers every
                // needed identity, no IRestoreAware child reports that it is unrestored, and every
                // project is already known. For example, if the lock file holds A 1.0 and B 2.0
                // and the documents need only A 1.0, the first check passes. If they also need C
                // 1.0, it fails and a restore runs. Assembly locations take no part in this test.
                var restored = existingLockFilePackageIdentities.IsSupersetOf(packageIdentities)
                    && !documents.Any(doc => doc.Children.OfType<IRestoreAware>().Any(dep => !dep.IsRestored))
                    && existingProjects.IsSupersetOf(projects);
                    
                // Restore the project dependencies
                if ((loadDependencies && !restored))
                {
                    // First restore
                    var restoreResult = await packageProvider.RestoreAsync(packageIdentities, progress);
                    // A new resolver over the fresh lock file, the collected projects and the
                    // collected assemblies. It replaces the old one on `that` and is used for all
                    // resolution below.
                    var resolver = new LockFileResolver(packageProvider, restoreResult.LockFile, projects.ToImmutable(), assemblies.ToImmutable());

                    var restoredVLPackages = new List<PackageInfo>();
                    // Collects the lock-file libraries that the new resolver knows and that are VL
                    // packages. Only these are compiled and have their documents loaded. Plain
                    // NuGet libraries are only restored.
                    foreach (var l in restoreResult.LockFile.Libraries)
                    {
                        if (resolver.TryGetPackage(l.Name, out var info))
                        {
                            if (info.IsVLPackage)
                            {
                                restoredVLPackages.Add(info);
                            }
                        }
                    }

                    // WithLockFileResolver returns the same instance when it is given the resolver
                    // that is already set. Here the resolver is new, so `that` becomes a copy.
                    that = that.WithLockFileResolver(resolver);

                    if (packageCompiler != null)
                    {
                        // Compile all NuGet dependencies that are VL packages
                        try
                        {
                            // Compiles the restored VL packages. A CompileException is caught so
                            // the restore can go on with the packages that did build. Any other
                            // exception ends the restore.
                            await packageCompiler.CompilePackagesAsync(resolver, restoredVLPackages.Select(p => p.Identity), progress, token);
                        }
                        catch (CompileException)
                        {
                            // Ignore failing packages
                        }
                    }

                    // For a restored VL package with no compiled assembly, its source document is
                    // queued instead, and so is its extension package's document when editor
                    // extensions are on. These requests trigger another pass of the outer loop.
                    foreach (var package in restoredVLPackages)
                    {
                        if (package.VLAssembly == null)
                        {
                            AddLoadRequestSafe(package.DocumentFile.FullName);
                        }

                        if (editorExtensionsEnabled)
                        {
                            var packageExtension = package.ExtensionPackage;
                            if (packageExtension != null && packageExtension.VLAssembly == null)
                            {
                                AddLoadRequestSafe(packageExtension.DocumentFile.FullName);
                            }
                        }
                    }

                    // Resolve package dependencies
                    var restoreMessages = restoreResult.LogMessages.ToLookup(m => m.LibraryId);

                    // Updates each document's dependency elements with the results of this
                    // restore. Documents of ignored packages keep their elements as they are.
                    foreach (var document in documents)
                    {
                        if (document.IsPartOfIgnoredPackage)
                            continue;

                        // Platform assemblies are resolved relative to the folder of the document
                        // that declares them.
                        var basePath = Path.GetDirectoryName(document.FilePath);
                        // Each child is either replaced or returned as it is. Only unresolved
                        // NuGet dependencies and unresolved platform dependencies are changed.
                        var newDocument = document.UpdateChildren(element =>
                        {
                            if (element is NugetDependency packageDependency)
                            {
                                // A NuGet dependency that already has a package is left alone, so
                                // a later pass does not resolve it again.
                                if (packageDependency.Package == null)
                                {
                                    var packageId = packageDependency.PackageId;
                                    var messages = restoreMessages[packageId];

                                    // Restore messages are replaced only when they differ from the
                                    // stored ones, or when none were stored, so equal logs do not
                                    // create a new element.
                                    if (packageDependency.PackageRestoreMessages == null || messages == null || !packageDependency.PackageRestoreMessages.SequenceEqual(messages))
                                        packageDependency = packageDependency.WithPackageRestoreMessages(messages);

                                    // A package found by the new resolver is attached to the
                                    // dependency. Otherwise the dependency gets the error text
                                    // "Missing package: " followed by the id, for example "Missing
                                    // package: Foo.Bar".
                                    if (resolver.TryGetPackage(packageId, out var package))
                                    {
                                        return packageDependency.WithPackage(package);
                                    }
                                    else
                                    {
                                        return packageDependency.WithPackageResolveError("Missing package: " + packageId);
                                    }
                                }
                            }
                            else if (element is PlatformDependency platformDependency)
                            {
                                // Only a null resolved path starts a lookup. A failed lookup
                                // stores an empty string instead of null, so the next pass does
                                // not try again.
                                if (platformDependency.ResolvedAssemblyFile == null)
                                {
                                    if (resolver.TryGetAssemblyFile(basePath, platformDependency.Location, out var path))
                                        return platformDependency.WithResolvedAssemblyFile(path);
                                    else
                                        return platformDependency.WithResolvedAssemblyFile(string.Empty);
                                }
                            }

                            return element;
                        });

                        // Finally mark the document as precompiled so it's taken from a DLL
                        if (packageCompiler != null)
                        {
                            // With a compiler present, a document reached from a package that has
                            // a compiled assembly is marked precompiled. Documents of packages
                            // without an assembly are not marked.
                            if (packageProvider.TryGetPackageWhoseMainDocReaches(document.FilePath, out var package))
                            {
                                if (package.VLAssembly != null)
                                {
                                    newDocument = newDocument.WithIsPreCompiled(true);
                                }
                            }
                        }

                        // Only changed documents are put back into the table. The copy keeps the
                        // saved flag of the document as loaded, so filling in dependencies does
                        // not change that flag.
                        if (newDocument != document)
                        {
                            loadTasks[document.FilePath] = Task.FromResult(newDocument.WithIsSaved(document.IsSaved));
                        }
                    }
                }

                // Another batch after dependencies have been loaded and restored packages have been added
                if (loadRequests.Count > 0)
                    continue;

                // Reached only when the last step queued nothing. Every task in the table has been
                // awaited, so reading Result below does not block.
                break;
            }

            // Finally returned fully restored and loaded solution
            var result = that.UpdateChildren(element =>
            {
                if (element is Document document)
                {
                    if (loadTasks.TryGetValue(document.FilePath, out var task))
                    {
                        // Every task here has completed: it was either awaited in the loop or
                        // created with Task.FromResult. Result only returns the value and does not
                        // wait.
                        var updatedDocument = task.Result;
                        loadTasks.Remove(document.FilePath);
                        return updatedDocument;
                    }
                }
                return element;
            });

            await Task.WhenAll(additionalTasks);

            // New documents are added in the table's enumeration order, skipping paths whose read
            // gave null. Documents flagged as part of an ignored package are added like any other.
            return result.AddChildren(loadTasks.Values.Select(t => t.Result).Where(d => d != null));
        }

        #region CreatedByFactory
		/// <summary>
		/// Do not use this constructor directly.
		/// It is intended for serialization only.
		/// If you use this constructor directly, you may be sad later when serialization behavior changes.
		/// Instead, use the <see cref="Create"/> factory method.
		/// </summary>
		[Obsolete("This constructor for use with deserializers only. Use the static Create factory method instead.")]
		public Solution(string SerializedId, uint MergeId, uint TouchCount, ImmutableArray<AttributeData> Attributes, ImmutableArray<Element> Children, string Summary, string Remarks, ImmutableArray<string> Tags, ChoiceBasedNodeReference NodeReference, Rectangle2 Bounds, Rectangle2? ExplicitBounds, bool AutoConnect, TypeReference TypeAnnotation, VL.Model.NameAndVersion? Name, Category Category, VL.Core.SymbolSmell Aspects, KnownTypeStructure StructureOfTypeDefinition, bool? ShowCategoryOfNodeDefinition, ImmutableArray<TypeReference> Interfaces, bool? ForwardAllNodesOfTypeDefinition, HelpPriority? HelpFocus, VL.Lang.LockFileResolver LockFileResolver, ImmutableHashSet<string> PackageIds, VL.Lang.Packages.PackageCompiler PackageCompiler)
			: this(Element.NewIdentity(), (string)SerializedId, (uint)MergeId, (uint)TouchCount, (ImmutableArray<AttributeData>)Attributes, (ImmutableArray<Element>)Children, (string)Summary, (string)Remarks, (ImmutableArray<string>)Tags, (ChoiceBasedNodeReference)NodeReference, (Rectangle2)Bounds, (Rectangle2?)ExplicitBounds, (bool)AutoConnect, (TypeReference)TypeAnnotation, (VL.Model.NameAndVersion?)Name, (Category)Category, (VL.Core.SymbolSmell)Aspects, (KnownTypeStructure)StructureOfTypeDefinition, (bool?)ShowCategoryOfNodeDefinition, (ImmutableArray<TypeReference>)Interfaces, (bool?)ForwardAllNodesOfTypeDefinition, (HelpPriority?)HelpFocus, (VL.Lang.LockFileResolver)LockFileResolver, (ImmutableHashSet<string>)PackageIds, (VL.Lang.Packages.PackageCompiler)PackageCompiler, skipValidation: false, @lookupTable: Optional.For<ImmutableDictionary<uint, KeyValuePair<Element, uint>>>(null))
		{
		}
		/// <summary>
		/// The only constructor that stores the three fields. Every copy made by WithFactory and
		/// the default template go through it. The template passes skipValidation true. Copies pass
		/// false and are validated after the fields are set.
		/// </summary>
		protected Solution(uint identity, string serializedId, uint mergeId, uint touchCount, ImmutableArray<AttributeData> attributes, ImmutableArray<Element> children, string summary, string remarks, ImmutableArray<string> tags, ChoiceBasedNodeReference nodeReference, Rectangle2 bounds, Rectangle2? explicitBounds, bool autoConnect, TypeReference typeAnnotation, VL.Model.NameAndVersion? name, Category category, VL.Core.SymbolSmell aspects, KnownTypeStructure structureOfTypeDefinition, bool? showCategoryOfNodeDefinition, ImmutableArray<TypeReference> interfaces, bool? forwardAllNodesOfTypeDefinition, HelpPriority? helpFocus, VL.Lang.LockFileResolver lockFileResolver, ImmutableHashSet<string> packageIds, VL.Lang.Packages.PackageCompiler packageCompiler, bool skipValidation, Optional<ImmutableDictionary<uint, KeyValuePair<Element, uint>>> lookupTable)
			: base(identity, serializedId, mergeId, touchCount, attributes, children, summary, remarks, tags, nodeReference, bounds, explicitBounds, autoConnect, typeAnnotation, name, category, aspects, structureOfTypeDefinition, showCategoryOfNodeDefinition, interfaces, forwardAllNodesOfTypeDefinition, helpFocus, skipValidation, lookupTable)
		{
			{
				// The fields are assigned before Validate runs, so validation sees the complete
				// new instance.
				this.lockFileResolver = lockFileResolver;
				this.packageIds = packageIds;
				this.packageCompiler = packageCompiler;
			}
			if (!skipValidation)
			{
				this.Validate();
			}
		}
		#endregion // CreatedByFactory
	}

	internal partial class Solution
	{
		#region Fields
		/// <summary>
		/// The resolver whose PackageProvider RestoreAsync uses and whose lock file decides whether
		/// a restore is needed. It is null in the default template.
		/// </summary>
		private readonly VL.Lang.LockFileResolver lockFileResolver;
		/// <summary>
		/// Package ids that RestoreAsync always adds to the needed identities, with no version
		/// given. The template's empty set uses the default string comparer, which is
		/// case-sensitive.
		/// </summary>
		private readonly ImmutableHashSet<string> packageIds;
		/// <summary>
		/// Compiles restored VL packages. When it is null, RestoreAsync skips compilation and does
		/// not mark any document as precompiled.
		/// </summary>
		private readonly VL.Lang.Packages.PackageCompiler packageCompiler;
		#endregion // Fields

		#region Properties
		public VL.Lang.LockFileResolver LockFileResolver => lockFileResolver;
		public VL.Lang.Packages.PackageCompiler PackageCompiler => packageCompiler;
		public ImmutableHashSet<string> PackageIds => packageIds;
		#endregion // Properties
		/// <summary>
		/// Every argument left unset takes the default template's value. A fresh identity is always
		/// passed, so WithFactory compares it with the template's identity 0 and builds a separate
		/// instance whenever the two differ.
		/// </summary>
		public static Solution Create(
			Optional<string> serializedId = default(Optional<string>),
			Optional<uint> mergeId = default(Optional<uint>),
			Optional<uint> touchCount = default(Optional<uint>),
			Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>),
			Optional<ImmutableArray<Element>> children = default(Optional<ImmutableArray<Element>>),
			Optional<string> summary = default(Optional<string>),
			Optional<string> remarks = default(Optional<string>),
			Optional<ImmutableArray<string>> tags = default(Optional<ImmutableArray<string>>),
			Optional<ChoiceBasedNodeReference> nodeReference = default(Optional<ChoiceBasedNodeReference>),
			Optional<Rectangle2> bounds = default(Optional<Rectangle2>),
			Optional<Rectangle2?> explicitBounds = default(Optional<Rectangle2?>),
			Optional<bool> autoConnect = default(Optional<bool>),
			Optional<TypeReference> typeAnnotation = default(Optional<TypeReference>),
			Optional<VL.Model.NameAndVersion?> name = default(Optional<VL.Model.NameAndVersion?>),
			Optional<Category> category = default(Optional<Category>),
			Optional<VL.Core.SymbolSmell> aspects = default(Optional<VL.Core.SymbolSmell>),
			Optional<KnownTypeStructure> structureOfTypeDefinition = default(Optional<KnownTypeStructure>),
			Optional<bool?> showCategoryOfNodeDefinition = default(Optional<bool?>),
			Optional<ImmutableArray<TypeReference>> interfaces = default(Optional<ImmutableArray<TypeReference>>),
			Optional<bool?> forwardAllNodesOfTypeDefinition = default(Optional<bool?>),
			Optional<HelpPriority?> helpFocus = default(Optional<HelpPriority?>),
			Optional<VL.Lang.LockFileResolver> lockFileResolver = default(Optional<VL.Lang.LockFileResolver>),
			Optional<ImmutableHashSet<string>> packageIds = default(Optional<ImmutableHashSet<string>>),
			Optional<VL.Lang.Packages.PackageCompiler> packageCompiler = default(Optional<VL.Lang.Packages.PackageCompiler>))
		{
			var identity = Optional.For(Element.NewIdentity());
			return DefaultInstance.WithFactory(
				serializedId: Optional.For(serializedId.GetValueOrDefault(DefaultInstance.SerializedId)),
				mergeId: Optional.For(mergeId.GetValueOrDefault(DefaultInstance.MergeId)),
				touchCount: Optional.For(touchCount.GetValueOrDefault(DefaultInstance.TouchCount)),
				attributes: Optional.For(attributes.GetValueOrDefault(DefaultInstance.Attributes)),
				children: Optional.For(children.GetValueOrDefault(DefaultInstance.Children)),
				summary: Optional.For(summary.GetValueOrDefault(DefaultInstance.Summary)),
				remarks: Optional.For(remarks.GetValueOrDefault(DefaultInstance.Remarks)),
				tags: Optional.For(tags.GetValueOrDefault(DefaultInstance.Tags)),
				nodeReference: Optional.For(nodeReference.GetValueOrDefault(DefaultInstance.NodeReference)),
				bounds: Optional.For(bounds.GetValueOrDefault(DefaultInstance.Bounds)),
				explicitBounds: Optional.For(explicitBounds.GetValueOrDefault(DefaultInstance.ExplicitBounds)),
				autoConnect: Optional.For(autoConnect.GetValueOrDefault(DefaultInstance.AutoConnect)),
				typeAnnotation: Optional.For(typeAnnotation.GetValueOrDefault(DefaultInstance.TypeAnnotation)),
				name: Optional.For(name.GetValueOrDefault(DefaultInstance.Name)),
				category: Optional.For(category.GetValueOrDefault(DefaultInstance.Category)),
				aspects: Optional.For(aspects.GetValueOrDefault(DefaultInstance.Aspects)),
				structureOfTypeDefinition: Optional.For(structureOfTypeDefinition.GetValueOrDefault(DefaultInstance.StructureOfTypeDefinition)),
				showCategoryOfNodeDefinition: Optional.For(showCategoryOfNodeDefinition.GetValueOrDefault(DefaultInstance.ShowCategoryOfNodeDefinition)),
				interfaces: Optional.For(interfaces.GetValueOrDefault(DefaultInstance.Interfaces)),
				forwardAllNodesOfTypeDefinition: Optional.For(forwardAllNodesOfTypeDefinition.GetValueOrDefault(DefaultInstance.ForwardAllNodesOfTypeDefinition)),
				helpFocus: Optional.For(helpFocus.GetValueOrDefault(DefaultInstance.HelpFocus)),
				lockFileResolver: Optional.For(lockFileResolver.GetValueOrDefault(DefaultInstance.LockFileResolver)),
				packageIds: Optional.For(packageIds.GetValueOrDefault(DefaultInstance.PackageIds)),
				packageCompiler: Optional.For(packageCompiler.GetValueOrDefault(DefaultInstance.PackageCompiler)),
				identity: identity
			);
		}

		/// <summary>
		/// The attribute, tag, interface and child helpers below only call the base mutator and
		/// cast its result back to Solution. The base copy is built through the WithCore overrides
		/// of this class, so the resolver, package ids and compiler carry over.
		/// </summary>
		public Solution AddAttribute(AttributeData value)
		{
			return (Solution)base.AddAttribute(value);
		}
		public Solution AddAttributes(params AttributeData[] values)
		{
			return (Solution)base.AddAttributes(values);
		}
		public Solution AddAttributes(IEnumerable<AttributeData> values)
		{
			return (Solution)base.AddAttributes(values);
		}
		/// <summary>
		/// Declared `new`, so it hides the base member. A caller holding a Node-typed reference
		/// gets the base method and its wider return type.
		/// </summary>
		new public Solution AddChild(Element value)
		{
			return (Solution)base.AddChild(value);
		}
		new public Solution AddChildren(params Element[] values)
		{
			return (Solution)base.AddChildren(values);
		}
		new public Solution AddChildren(IEnumerable<Element> values)
		{
			return (Solution)base.AddChildren(values);
		}
		public Solution AddInterface(TypeReference value)
		{
			return (Solution)base.AddInterface(value);
		}
		public Solution AddInterfaces(IEnumerable<TypeReference> values)
		{
			return (Solution)base.AddInterfaces(values);
		}
		public Solution AddInterfaces(params TypeReference[] values)
		{
			return (Solution)base.AddInterfaces(values);
		}
		/// <summary>
		/// ImmutableHashSet.Add returns the same set when the id is already present. WithFactory
		/// compares sets by reference, so adding an existing id returns this. The default comparer
		/// is case-sensitive, so "Foo" and "foo" are both kept.
		/// </summary>
		public Solution AddPackageId(string value)
		{
			Optional<ImmutableHashSet<string>> @packageIds = (Optional<ImmutableHashSet<string>>)this.packageIds.Add(value);
			return this.With(default(Optional<string>), default(Optional<uint>), default(Optional<uint>), default(Optional<ImmutableArray<AttributeData>>), default(Optional<ImmutableArray<Element>>), default(Optional<string>), default(Optional<string>), default(Optional<ImmutableArray<string>>), default(Optional<ChoiceBasedNodeReference>), default(Optional<Rectangle2>), default(Optional<Rectangle2?>), default(Optional<bool>), default(Optional<TypeReference>), default(Optional<VL.Model.NameAndVersion?>), default(Optional<Category>), default(Optional<VL.Core.SymbolSmell>), default(Optional<KnownTypeStructure>), default(Optional<bool?>), default(Optional<ImmutableArray<TypeReference>>), default(Optional<bool?>), default(Optional<HelpPriority?>), default(Optional<VL.Lang.LockFileResolver>), @packageIds, default(Optional<VL.Lang.Packages.PackageCompiler>));
		}
		/// <summary>
		/// AddRange returns the same set when every value is already present, and then this is
		/// returned. Duplicates inside values are stored only once.
		/// </summary>
		public Solution AddPackageIds(params string[] values)
		{
			Optional<ImmutableHashSet<string>> @packageIds = (Optional<ImmutableHashSet<string>>)this.packageIds.AddRange(values);
			return this.With(default(Optional<string>), default(Optional<uint>), default(Optional<uint>), default(Optional<ImmutableArray<AttributeData>>), default(Optional<ImmutableArray<Element>>), default(Optional<string>), default(Optional<string>), default(Optional<ImmutableArray<string>>), default(Optional<ChoiceBasedNodeReference>), default(Optional<Rectangle2>), default(Optional<Rectangle2?>), default(Optional<bool>), default(Optional<TypeReference>), default(Optional<VL.Model.NameAndVersion?>), default(Optional<Category>), default(Optional<VL.Core.SymbolSmell>), default(Optional<KnownTypeStructure>), default(Optional<bool?>), default(Optional<ImmutableArray<TypeReference>>), default(Optional<bool?>), default(Optional<HelpPriority?>), default(Optional<VL.Lang.LockFileResolver>), @packageIds, default(Optional<VL.Lang.Packages.PackageCompiler>));
		}
		/// <summary>
		/// Same as the params overload, for any sequence. An empty sequence leaves the set
		/// unchanged and returns this.
		/// </summary>
		public Solution AddPackageIds(IEnumerable<string> values)
		{
			Optional<ImmutableHashSet<string>> @packageIds = (Optional<ImmutableHashSet<string>>)this.packageIds.AddRange(values);
			return this.With(default(Optional<string>), default(Optional<uint>), default(Optional<uint>), default(Optional<ImmutableArray<AttributeData>>), default(Optional<ImmutableArray<Element>>), default(Optional<string>), default(Optional<string>), default(Optional<ImmutableArray<string>>), default(Optional<ChoiceBasedNodeReference>), default(Optional<Rectangle2>), default(Optional<Rectangle2?>), default(Optional<bool>), default(Optional<TypeReference>), default(Optional<VL.Model.NameAndVersion?>), default(Optional<Category>), default(Optional<VL.Core.SymbolSmell>), default(Optional<KnownTypeStructure>), default(Optional<bool?>), default(Optional<ImmutableArray<TypeReference>>), default(Optional<bool?>), default(Optional<HelpPriority?>), default(Optional<VL.Lang.LockFileResolver>), @packageIds, default(Optional<VL.Lang.Packages.PackageCompiler>));
		}
		public Solution AddTag(string value)
		{
			return (Solution)base.AddTag(value);
		}
		public Solution AddTags(IEnumerable<string> values)
		{
			return (Solution)base.AddTags(values);
		}
		public Solution AddTags(params string[] values)
		{
			return (Solution)base.AddTags(values);
		}
		public Solution RemoveAttribute(AttributeData value)
		{
			return (Solution)base.RemoveAttribute(value);
		}
		public Solution RemoveAttributes(params AttributeData[] values)
		{
			return (Solution)base.RemoveAttributes(values);
		}
		public Solution RemoveAttributes(IEnumerable<AttributeData> values)
		{
			return (Solution)base.RemoveAttributes(values);
		}
		public Solution RemoveAttributes()
		{
			return (Solution)base.RemoveAttributes();
		}
		new public Solution RemoveChild(Element value)
		{
			return (Solution)base.RemoveChild(value);
		}
		new public Solution RemoveChildren(params Element[] values)
		{
			return (Solution)base.RemoveChildren(values);
		}
		new public Solution RemoveChildren(IEnumerable<Element> values)
		{
			return (Solution)base.RemoveChildren(values);
		}
		new public Solution RemoveChildren()
		{
			return (Solution)base.RemoveChildren();
		}
		public Solution RemoveInterface(TypeReference value)
		{
			return (Solution)base.RemoveInterface(value);
		}
		public Solution RemoveInterfaces()
		{
			return (Solution)base.RemoveInterfaces();
		}
		public Solution RemoveInterfaces(params TypeReference[] values)
		{
			return (Solution)base.RemoveInterfaces(values);
		}
		public Solution RemoveInterfaces(IEnumerable<TypeReference> values)
		{
			return (Solution)base.RemoveInterfaces(values);
		}
		/// <summary>
		/// Removing an id that is not in the set gives back the same set, so this is returned
		/// unchanged.
		/// </summary>
		public Solution RemovePackageId(string value)
		{
			Optional<ImmutableHashSet<string>> @packageIds = (Optional<ImmutableHashSet<string>>)this.packageIds.Remove(value);
			return this.With(default(Optional<string>), default(Optional<uint>), default(Optional<uint>), default(Optional<ImmutableArray<AttributeData>>), default(Optional<ImmutableArray<Element>>), default(Optional<string>), default(Optional<string>), default(Optional<ImmutableArray<string>>), default(Optional<ChoiceBasedNodeReference>), default(Optional<Rectangle2>), default(Optional<Rectangle2?>), default(Optional<bool>), default(Optional<TypeReference>), default(Optional<VL.Model.NameAndVersion?>), default(Optional<Category>), default(Optional<VL.Core.SymbolSmell>), default(Optional<KnownTypeStructure>), default(Optional<bool?>), default(Optional<ImmutableArray<TypeReference>>), default(Optional<bool?>), default(Optional<HelpPriority?>), default(Optional<VL.Lang.LockFileResolver>), @packageIds, default(Optional<VL.Lang.Packages.PackageCompiler>));
		}
		/// <summary>
		/// Any values that are not present are ignored. Only an actual removal creates a new
		/// Solution.
		/// </summary>
		public Solution RemovePackageIds(params string[] values)
		{
			Optional<ImmutableHashSet<string>> @packageIds = (Optional<ImmutableHashSet<string>>)this.packageIds.RemoveRange(values);
			return this.With(default(Optional<string>), default(Optional<uint>), default(Optional<uint>), default(Optional<ImmutableArray<AttributeData>>), default(Optional<ImmutableArray<Element>>), default(Optional<string>), default(Optional<string>), default(Optional<ImmutableArray<string>>), default(Optional<ChoiceBasedNodeReference>), default(Optional<Rectangle2>), default(Optional<Rectangle2?>), default(Optional<bool>), default(Optional<TypeReference>), default(Optional<VL.Model.NameAndVersion?>), default(Optional<Category>), default(Optional<VL.Core.SymbolSmell>), default(Optional<KnownTypeStructure>), default(Optional<bool?>), default(Optional<ImmutableArray<TypeReference>>), default(Optional<bool?>), default(Optional<HelpPriority?>), default(Optional<VL.Lang.LockFileResolver>), @packageIds, default(Optional<VL.Lang.Packages.PackageCompiler>));
		}
		public Solution RemovePackageIds(IEnumerable<string> values)
		{
			Optional<ImmutableHashSet<string>> @packageIds = (Optional<ImmutableHashSet<string>>)this.packageIds.RemoveRange(values);
			return this.With(default(Optional<string>), default(Optional<uint>), default(Optional<uint>), default(Optional<ImmutableArray<AttributeData>>), default(Optional<ImmutableArray<Element>>), default(Optional<string>), default(Optional<string>), default(Optional<ImmutableArray<string>>), default(Optional<ChoiceBasedNodeReference>), default(Optional<Rectangle2>), default(Optional<Rectangle2?>), default(Optional<bool>), default(Optional<TypeReference>), default(Optional<VL.Model.NameAndVersion?>), default(Optional<Category>), default(Optional<VL.Core.SymbolSmell>), default(Optional<KnownTypeStructure>), default(Optional<bool?>), default(Optional<ImmutableArray<TypeReference>>), default(Optional<bool?>), default(Optional<HelpPriority?>), default(Optional<VL.Lang.LockFileResolver>), @packageIds, default(Optional<VL.Lang.Packages.PackageCompiler>));
		}
		/// <summary>
		/// Clears every package id. The result is built from the set's Clear, and WithFactory
		/// compares it by reference with the current set.
		/// </summary>
		public Solution RemovePackageIds()
		{
			Optional<ImmutableHashSet<string>> @packageIds = (Optional<ImmutableHashSet<string>>)this.packageIds.Clear();
			return this.With(default(Optional<string>), default(Optional<uint>), default(Optional<uint>), default(Optional<ImmutableArray<AttributeData>>), default(Optional<ImmutableArray<Element>>), default(Optional<string>), default(Optional<string>), default(Optional<ImmutableArray<string>>), default(Optional<ChoiceBasedNodeReference>), default(Optional<Rectangle2>), default(Optional<Rectangle2?>), default(Optional<bool>), default(Optional<TypeReference>), default(Optional<VL.Model.NameAndVersion?>), default(Optional<Category>), default(Optional<VL.Core.SymbolSmell>), default(Optional<KnownTypeStructure>), default(Optional<bool?>), default(Optional<ImmutableArray<TypeReference>>), default(Optional<bool?>), default(Optional<HelpPriority?>), default(Optional<VL.Lang.LockFileResolver>), @packageIds, default(Optional<VL.Lang.Packages.PackageCompiler>));
		}
		public Solution RemoveTag(string value)
		{
			return (Solution)base.RemoveTag(value);
		}
		public Solution RemoveTags(params string[] values)
		{
			return (Solution)base.RemoveTags(values);
		}
		public Solution RemoveTags(IEnumerable<string> values)
		{
			return (Solution)base.RemoveTags(values);
		}
		public Solution RemoveTags()
		{
			return (Solution)base.RemoveTags();
		}
		/// <summary>
		/// Copies the Node-level properties, identity included, into a plain Node. The resolver,
		/// package ids and compiler are not part of the result.
		/// </summary>
		public Node ToNode()
		{
			return Node.CreateWithIdentity(
				serializedId: Optional.For(this.SerializedId),
				mergeId: Optional.For(this.MergeId),
				touchCount: Optional.For(this.TouchCount),
				attributes: Optional.For(this.Attributes),
				children: Optional.For(this.Children),
				summary: Optional.For(this.Summary),
				remarks: Optional.For(this.Remarks),
				tags: Optional.For(this.Tags),
				nodeReference: Optional.For(this.NodeReference),
				bounds: Optional.For(this.Bounds),
				explicitBounds: Optional.For(this.ExplicitBounds),
				autoConnect: Optional.For(this.AutoConnect),
				typeAnnotation: Optional.For(this.TypeAnnotation),
				name: Optional.For(this.Name),
				category: Optional.For(this.Category),
				aspects: Optional.For(this.Aspects),
				structureOfTypeDefinition: Optional.For(this.StructureOfTypeDefinition),
				showCategoryOfNodeDefinition: Optional.For(this.ShowCategoryOfNodeDefinition),
				interfaces: Optional.For(this.Interfaces),
				forwardAllNodesOfTypeDefinition: Optional.For(this.ForwardAllNodesOfTypeDefinition),
				helpFocus: Optional.For(this.HelpFocus),
				identity: Optional.For(this.Identity)
			);
		}

		/// <summary>
		/// Public entry point for changing several properties at once. Arguments left unset keep
		/// their current values. The call goes through the virtual WithCore, so the rules of
		/// WithFactory decide whether a new instance is made.
		/// </summary>
		public Solution With(
			Optional<string> serializedId = default(Optional<string>),
			Optional<uint> mergeId = default(Optional<uint>),
			Optional<uint> touchCount = default(Optional<uint>),
			Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>),
			Optional<ImmutableArray<Element>> children = default(Optional<ImmutableArray<Element>>),
			Optional<string> summary = default(Optional<string>),
			Optional<string> remarks = default(Optional<string>),
			Optional<ImmutableArray<string>> tags = default(Optional<ImmutableArray<string>>),
			Optional<ChoiceBasedNodeReference> nodeReference = default(Optional<ChoiceBasedNodeReference>),
			Optional<Rectangle2> bounds = default(Optional<Rectangle2>),
			Optional<Rectangle2?> explicitBounds = default(Optional<Rectangle2?>),
			Optional<bool> autoConnect = default(Optional<bool>),
			Optional<TypeReference> typeAnnotation = default(Optional<TypeReference>),
			Optional<VL.Model.NameAndVersion?> name = default(Optional<VL.Model.NameAndVersion?>),
			Optional<Category> category = default(Optional<Category>),
			Optional<VL.Core.SymbolSmell> aspects = default(Optional<VL.Core.SymbolSmell>),
			Optional<KnownTypeStructure> structureOfTypeDefinition = default(Optional<KnownTypeStructure>),
			Optional<bool?> showCategoryOfNodeDefinition = default(Optional<bool?>),
			Optional<ImmutableArray<TypeReference>> interfaces = default(Optional<ImmutableArray<TypeReference>>),
			Optional<bool?> forwardAllNodesOfTypeDefinition = default(Optional<bool?>),
			Optional<HelpPriority?> helpFocus = default(Optional<HelpPriority?>),
			Optional<VL.Lang.LockFileResolver> lockFileResolver = default(Optional<VL.Lang.LockFileResolver>),
			Optional<ImmutableHashSet<string>> packageIds = default(Optional<ImmutableHashSet<string>>), 
			Optional<VL.Lang.Packages.PackageCompiler> packageCompiler = default(Optional<VL.Lang.Packages.PackageCompiler>))
		{
			return this.WithCore(
				serializedId: serializedId,
				mergeId: mergeId,
				touchCount: touchCount,
				attributes: attributes,
				children: children,
				summary: summary,
				remarks: remarks,
				tags: tags,
				nodeReference: nodeReference,
				bounds: bounds,
				explicitBounds: explicitBounds,
				autoConnect: autoConnect,
				typeAnnotation: typeAnnotation,
				name: name,
				category: category,
				aspects: aspects,
				structureOfTypeDefinition: structureOfTypeDefinition,
				showCategoryOfNodeDefinition: showCategoryOfNodeDefinition,
				interfaces: interfaces,
				forwardAllNodesOfTypeDefinition: forwardAllNodesOfTypeDefinition,
				helpFocus: helpFocus,
				lockFileResolver: lockFileResolver,
				packageIds: packageIds,
				packageCompiler: packageCompiler
			);
		}
		/// <summary>
		/// Like the other single-property helpers here, this only calls the base mutator and casts
		/// its result to Solution.
		/// </summary>
		public Solution WithAspects(VL.Core.SymbolSmell value)
		{
			return (Solution)base.WithAspects(value);
		}
		public Solution WithAttributes(IEnumerable<AttributeData> values)
		{
			return (Solution)base.WithAttributes(values);
		}
		public Solution WithAttributes(params AttributeData[] values)
		{
			return (Solution)base.WithAttributes(values);
		}
		public Solution WithAttributes(ImmutableArray<AttributeData> value)
		{
			return (Solution)base.WithAttributes(value);
		}
		public Solution WithAutoConnect(bool value)
		{
			return (Solution)base.WithAutoConnect(value);
		}
		public Solution WithBounds(Rectangle2 value)
		{
			return (Solution)base.WithBounds(value);
		}
		public Solution WithCategory(Category value)
		{
			return (Solution)base.WithCategory(value);
		}
		/// <summary>
		/// Replacing the children through these overloads makes WithFactory start without the old
		/// lookup table, unless the same array instance is passed.
		/// </summary>
		new public Solution WithChildren(params Element[] values)
		{
			return (Solution)base.WithChildren(values);
		}
		new public Solution WithChildren(IEnumerable<Element> values)
		{
			return (Solution)base.WithChildren(values);
		}
		new public Solution WithChildren(ImmutableArray<Element> value)
		{
			return (Solution)base.WithChildren(value);
		}
		public Solution WithExplicitBounds(Rectangle2? value)
		{
			return (Solution)base.WithExplicitBounds(value);
		}
		public Solution WithForwardAllNodesOfTypeDefinition(bool? value)
		{
			return (Solution)base.WithForwardAllNodesOfTypeDefinition(value);
		}
		public Solution WithHelpFocus(HelpPriority? value)
		{
			return (Solution)base.WithHelpFocus(value);
		}
		public Solution WithInterfaces(ImmutableArray<TypeReference> value)
		{
			return (Solution)base.WithInterfaces(value);
		}
		public Solution WithInterfaces(IEnumerable<TypeReference> values)
		{
			return (Solution)base.WithInterfaces(values);
		}
		public Solution WithInterfaces(params TypeReference[] values)
		{
			return (Solution)base.WithInterfaces(values);
		}
		/// <summary>
		/// Returns this when the same resolver object is already set. RestoreAsync depends on this
		/// to put a newly created resolver onto `that`. Objects are compared by reference, so two
		/// equal resolvers still produce a copy.
		/// </summary>
		public Solution WithLockFileResolver(VL.Lang.LockFileResolver value)
		{
			if((object)value == this.lockFileResolver)
				return this;
		
			Optional<VL.Lang.LockFileResolver> @lockFileResolver = Optional.For(value);
			return this.With(default(Optional<string>), default(Optional<uint>), default(Optional<uint>), default(Optional<ImmutableArray<AttributeData>>), default(Optional<ImmutableArray<Element>>), default(Optional<string>), default(Optional<string>), default(Optional<ImmutableArray<string>>), default(Optional<ChoiceBasedNodeReference>), default(Optional<Rectangle2>), default(Optional<Rectangle2?>), default(Optional<bool>), default(Optional<TypeReference>), default(Optional<VL.Model.NameAndVersion?>), default(Optional<Category>), default(Optional<VL.Core.SymbolSmell>), default(Optional<KnownTypeStructure>), default(Optional<bool?>), default(Optional<ImmutableArray<TypeReference>>), default(Optional<bool?>), default(Optional<HelpPriority?>), @lockFileResolver, default(Optional<ImmutableHashSet<string>>), default(Optional<VL.Lang.Packages.PackageCompiler>));
		}
		public Solution WithMergeId(uint value)
		{
			return (Solution)base.WithMergeId(value);
		}
		public Solution WithName(VL.Model.NameAndVersion? value)
		{
			return (Solution)base.WithName(value);
		}
		public Solution WithNodeReference(ChoiceBasedNodeReference value)
		{
			return (Solution)base.WithNodeReference(value);
		}
		/// <summary>
		/// Also compared by reference. Setting null where null is stored returns this.
		/// </summary>
		public Solution WithPackageCompiler(VL.Lang.Packages.PackageCompiler value)
		{
			if((object)value == this.packageCompiler)
				return this;
		
			Optional<VL.Lang.Packages.PackageCompiler> @packageCompiler = Optional.For(value);
			return this.With(default(Optional<string>), default(Optional<uint>), default(Optional<uint>), default(Optional<ImmutableArray<AttributeData>>), default(Optional<ImmutableArray<Element>>), default(Optional<string>), default(Optional<string>), default(Optional<ImmutableArray<string>>), default(Optional<ChoiceBasedNodeReference>), default(Optional<Rectangle2>), default(Optional<Rectangle2?>), default(Optional<bool>), default(Optional<TypeReference>), default(Optional<VL.Model.NameAndVersion?>), default(Optional<Category>), default(Optional<VL.Core.SymbolSmell>), default(Optional<KnownTypeStructure>), default(Optional<bool?>), default(Optional<ImmutableArray<TypeReference>>), default(Optional<bool?>), default(Optional<HelpPriority?>), default(Optional<VL.Lang.LockFileResolver>), default(Optional<ImmutableHashSet<string>>), @packageCompiler);
		}
		/// <summary>
		/// Compared by reference: the same set instance returns this. Any other set, even one with
		/// the same content, produces a copy.
		/// </summary>
		public Solution WithPackageIds(ImmutableHashSet<string> value)
		{
			if((object)value == this.packageIds)
				return this;
		
			Optional<ImmutableHashSet<string>> @packageIds = Optional.For(value);
			return this.With(default(Optional<string>), default(Optional<uint>), default(Optional<uint>), default(Optional<ImmutableArray<AttributeData>>), default(Optional<ImmutableArray<Element>>), default(Optional<string>), default(Optional<string>), default(Optional<ImmutableArray<string>>), default(Optional<ChoiceBasedNodeReference>), default(Optional<Rectangle2>), default(Optional<Rectangle2?>), default(Optional<bool>), default(Optional<TypeReference>), default(Optional<VL.Model.NameAndVersion?>), default(Optional<Category>), default(Optional<VL.Core.SymbolSmell>), default(Optional<KnownTypeStructure>), default(Optional<bool?>), default(Optional<ImmutableArray<TypeReference>>), default(Optional<bool?>), default(Optional<HelpPriority?>), default(Optional<VL.Lang.LockFileResolver>), @packageIds, default(Optional<VL.Lang.Packages.PackageCompiler>));
		}
		/// <summary>
		/// Builds the new set with ResetContents on the current set. The copy is then made by the
		/// same reference-based comparison in WithFactory.
		/// </summary>
		public Solution WithPackageIds(IEnumerable<string> values)
		{
			Optional<ImmutableHashSet<string>> @packageIds = (Optional<ImmutableHashSet<string>>)this.packageIds.ResetContents(values);
			return this.With(default(Optional<string>), default(Optional<uint>), default(Optional<uint>), default(Optional<ImmutableArray<AttributeData>>), default(Optional<ImmutableArray<Element>>), default(Optional<string>), default(Optional<string>), default(Optional<ImmutableArray<string>>), default(Optional<ChoiceBasedNodeReference>), default(Optional<Rectangle2>), default(Optional<Rectangle2?>), default(Optional<bool>), default(Optional<TypeReference>), default(Optional<VL.Model.NameAndVersion?>), default(Optional<Category>), default(Optional<VL.Core.SymbolSmell>), default(Optional<KnownTypeStructure>), default(Optional<bool?>), default(Optional<ImmutableArray<TypeReference>>), default(Optional<bool?>), default(Optional<HelpPriority?>), default(Optional<VL.Lang.LockFileResolver>), @packageIds, default(Optional<VL.Lang.Packages.PackageCompiler>));
		}
		public Solution WithPackageIds(params string[] values)
		{
			Optional<ImmutableHashSet<string>> @packageIds = (Optional<ImmutableHashSet<string>>)this.packageIds.ResetContents(values);
			return this.With(default(Optional<string>), default(Optional<uint>), default(Optional<uint>), default(Optional<ImmutableArray<AttributeData>>), default(Optional<ImmutableArray<Element>>), default(Optional<string>), default(Optional<string>), default(Optional<ImmutableArray<string>>), default(Optional<ChoiceBasedNodeReference>), default(Optional<Rectangle2>), default(Optional<Rectangle2?>), default(Optional<bool>), default(Optional<TypeReference>), default(Optional<VL.Model.NameAndVersion?>), default(Optional<Category>), default(Optional<VL.Core.SymbolSmell>), default(Optional<KnownTypeStructure>), default(Optional<bool?>), default(Optional<ImmutableArray<TypeReference>>), default(Optional<bool?>), default(Optional<HelpPriority?>), default(Optional<VL.Lang.LockFileResolver>), @packageIds, default(Optional<VL.Lang.Packages.PackageCompiler>));
		}
		public Solution WithRemarks(string value)
		{
			return (Solution)base.WithRemarks(value);
		}
		public Solution WithSerializedId(string value)
		{
			return (Solution)base.WithSerializedId(value);
		}
		public Solution WithShowCategoryOfNodeDefinition(bool? value)
		{
			return (Solution)base.WithShowCategoryOfNodeDefinition(value);
		}
		public Solution WithStructureOfTypeDefinition(KnownTypeStructure value)
		{
			return (Solution)base.WithStructureOfTypeDefinition(value);
		}
		public Solution WithSummary(string value)
		{
			return (Solution)base.WithSummary(value);
		}
		public Solution WithTags(IEnumerable<string> values)
		{
			return (Solution)base.WithTags(values);
		}
		public Solution WithTags(ImmutableArray<string> value)
		{
			return (Solution)base.WithTags(value);
		}
		public Solution WithTags(params string[] values)
		{
			return (Solution)base.WithTags(values);
		}
		public Solution WithTouchCount(uint value)
		{
			return (Solution)base.WithTouchCount(value);
		}
		public Solution WithTypeAnnotation(TypeReference value)
		{
			return (Solution)base.WithTypeAnnotation(value);
		}
		/// <summary>
		/// Same as Create, but a given identity is kept, and a fresh one is drawn only when none is
		/// passed. A copy made this way keeps the identity of the element it was built from.
		/// </summary>
		internal static Solution CreateWithIdentity(
			Optional<string> serializedId = default(Optional<string>),
			Optional<uint> mergeId = default(Optional<uint>),
			Optional<uint> touchCount = default(Optional<uint>),
			Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>),
			Optional<ImmutableArray<Element>> children = default(Optional<ImmutableArray<Element>>),
			Optional<string> summary = default(Optional<string>),
			Optional<string> remarks = default(Optional<string>),
			Optional<ImmutableArray<string>> tags = default(Optional<ImmutableArray<string>>),
			Optional<ChoiceBasedNodeReference> nodeReference = default(Optional<ChoiceBasedNodeReference>),
			Optional<Rectangle2> bounds = default(Optional<Rectangle2>),
			Optional<Rectangle2?> explicitBounds = default(Optional<Rectangle2?>),
			Optional<bool> autoConnect = default(Optional<bool>),
			Optional<TypeReference> typeAnnotation = default(Optional<TypeReference>),
			Optional<VL.Model.NameAndVersion?> name = default(Optional<VL.Model.NameAndVersion?>),
			Optional<Category> category = default(Optional<Category>),
			Optional<VL.Core.SymbolSmell> aspects = default(Optional<VL.Core.SymbolSmell>),
			Optional<KnownTypeStructure> structureOfTypeDefinition = default(Optional<KnownTypeStructure>),
			Optional<bool?> showCategoryOfNodeDefinition = default(Optional<bool?>),
			Optional<ImmutableArray<TypeReference>> interfaces = default(Optional<ImmutableArray<TypeReference>>),
			Optional<bool?> forwardAllNodesOfTypeDefinition = default(Optional<bool?>),
			Optional<HelpPriority?> helpFocus = default(Optional<HelpPriority?>),
			Optional<VL.Lang.LockFileResolver> lockFileResolver = default(Optional<VL.Lang.LockFileResolver>),
			Optional<ImmutableHashSet<string>> packageIds = default(Optional<ImmutableHashSet<string>>),
			Optional<VL.Lang.Packages.PackageCompiler> packageCompiler = default(Optional<VL.Lang.Packages.PackageCompiler>),
			Optional<uint> identity = default(Optional<uint>))
		{
			if (!identity.IsDefined)
				identity = Element.NewIdentity();
			return DefaultInstance.WithFactory(
				serializedId: Optional.For(serializedId.GetValueOrDefault(DefaultInstance.SerializedId)),
				mergeId: Optional.For(mergeId.GetValueOrDefault(DefaultInstance.MergeId)),
				touchCount: Optional.For(touchCount.GetValueOrDefault(DefaultInstance.TouchCount)),
				attributes: Optional.For(attributes.GetValueOrDefault(DefaultInstance.Attributes)),
				children: Optional.For(children.GetValueOrDefault(DefaultInstance.Children)),
				summary: Optional.For(summary.GetValueOrDefault(DefaultInstance.Summary)),
				remarks: Optional.For(remarks.GetValueOrDefault(DefaultInstance.Remarks)),
				tags: Optional.For(tags.GetValueOrDefault(DefaultInstance.Tags)),
				nodeReference: Optional.For(nodeReference.GetValueOrDefault(DefaultInstance.NodeReference)),
				bounds: Optional.For(bounds.GetValueOrDefault(DefaultInstance.Bounds)),
				explicitBounds: Optional.For(explicitBounds.GetValueOrDefault(DefaultInstance.ExplicitBounds)),
				autoConnect: Optional.For(autoConnect.GetValueOrDefault(DefaultInstance.AutoConnect)),
				typeAnnotation: Optional.For(typeAnnotation.GetValueOrDefault(DefaultInstance.TypeAnnotation)),
				name: Optional.For(name.GetValueOrDefault(DefaultInstance.Name)),
				category: Optional.For(category.GetValueOrDefault(DefaultInstance.Category)),
				aspects: Optional.For(aspects.GetValueOrDefault(DefaultInstance.Aspects)),
				structureOfTypeDefinition: Optional.For(structureOfTypeDefinition.GetValueOrDefault(DefaultInstance.StructureOfTypeDefinition)),
				showCategoryOfNodeDefinition: Optional.For(showCategoryOfNodeDefinition.GetValueOrDefault(DefaultInstance.ShowCategoryOfNodeDefinition)),
				interfaces: Optional.For(interfaces.GetValueOrDefault(DefaultInstance.Interfaces)),
				forwardAllNodesOfTypeDefinition: Optional.For(forwardAllNodesOfTypeDefinition.GetValueOrDefault(DefaultInstance.ForwardAllNodesOfTypeDefinition)),
				helpFocus: Optional.For(helpFocus.GetValueOrDefault(DefaultInstance.HelpFocus)),
				lockFileResolver: Optional.For(lockFileResolver.GetValueOrDefault(DefaultInstance.LockFileResolver)),
				packageIds: Optional.For(packageIds.GetValueOrDefault(DefaultInstance.PackageIds)),
				packageCompiler: Optional.For(packageCompiler.GetValueOrDefault(DefaultInstance.PackageCompiler)),
				identity: identity
			);
		}

		/// <summary>
		/// Adds change flags for the three properties declared here on top of the base flags.
		/// Nothing is added when other is not a Solution or is this same instance. Each property is
		/// compared with the != operator of its type.
		/// </summary>
		protected override ElementChangedProperties DiffProperties(Element other)
		{
			var p = base.DiffProperties(other);
			var primary = other as Solution;
			if((primary != null) && (other != this))
			{
				if(LockFileResolver != primary.LockFileResolver)
					p |= ElementChangedProperties.LockFileResolver;
				if(PackageIds != primary.PackageIds)
					p |= ElementChangedProperties.PackageIds;
				if(PackageCompiler != primary.PackageCompiler)
					p |= ElementChangedProperties.PackageCompiler;
			}
			return p;
		}
		/// <summary>
		/// Every narrower WithCore override forwards to WithFactory with the arguments it has and
		/// leaves the rest unset. Base mutators therefore produce a Solution that keeps its
		/// resolver, package ids and compiler. No identity is passed, so the copy keeps the current
		/// identity.
		/// </summary>
		protected override Element WithCore(
			Optional<string> serializedId = default(Optional<string>),
			Optional<uint> mergeId = default(Optional<uint>),
			Optional<uint> touchCount = default(Optional<uint>),
			Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>))
		{
			return WithFactory(
				serializedId: serializedId,
				mergeId: mergeId,
				touchCount: touchCount,
				attributes: attributes);
		}
		/// <summary>
		/// Child changes made through Compound-level helpers end up here, so a new Solution is
		/// built and the base type never has to make the copy.
		/// </summary>
		protected override Compound WithCore(
			Optional<string> serializedId = default(Optional<string>),
			Optional<uint> mergeId = default(Optional<uint>),
			Optional<uint> touchCount = default(Optional<uint>),
			Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>),
			Optional<ImmutableArray<Element>> children = default(Optional<ImmutableArray<Element>>))
		{
			return WithFactory(
				serializedId: serializedId,
				mergeId: mergeId,
				touchCount: touchCount,
				attributes: attributes,
				children: children);
		}
		/// <summary>
		/// Same forwarding for the summary, remarks and tags level. Arguments not passed stay unset
		/// and keep their current values.
		/// </summary>
		protected override NodeOrPatch WithCore(
			Optional<string> serializedId = default(Optional<string>),
			Optional<uint> mergeId = default(Optional<uint>),
			Optional<uint> touchCount = default(Optional<uint>),
			Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>),
			Optional<ImmutableArray<Element>> children = default(Optional<ImmutableArray<Element>>),
			Optional<string> summary = default(Optional<string>),
			Optional<string> remarks = default(Optional<string>),
			Optional<ImmutableArray<string>> tags = default(Optional<ImmutableArray<string>>))
		{
			return WithFactory(
				serializedId: serializedId,
				mergeId: mergeId,
				touchCount: touchCount,
				attributes: attributes,
				children: children,
				summary: summary,
				remarks: remarks,
				tags: tags);
		}
		/// <summary>
		/// Same forwarding for all Node-level properties. The three properties declared in this
		/// class are not parameters here and keep their current values.
		/// </summary>
		protected override Node WithCore(
			Optional<string> serializedId = default(Optional<string>),
			Optional<uint> mergeId = default(Optional<uint>),
			Optional<uint> touchCount = default(Optional<uint>),
			Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>),
			Optional<ImmutableArray<Element>> children = default(Optional<ImmutableArray<Element>>),
			Optional<string> summary = default(Optional<string>),
			Optional<string> remarks = default(Optional<string>),
			Optional<ImmutableArray<string>> tags = default(Optional<ImmutableArray<string>>),
			Optional<ChoiceBasedNodeReference> nodeReference = default(Optional<ChoiceBasedNodeReference>),
			Optional<Rectangle2> bounds = default(Optional<Rectangle2>),
			Optional<Rectangle2?> explicitBounds = default(Optional<Rectangle2?>),
			Optional<bool> autoConnect = default(Optional<bool>),
			Optional<TypeReference> typeAnnotation = default(Optional<TypeReference>),
			Optional<VL.Model.NameAndVersion?> name = default(Optional<VL.Model.NameAndVersion?>),
			Optional<Category> category = default(Optional<Category>),
			Optional<VL.Core.SymbolSmell> aspects = default(Optional<VL.Core.SymbolSmell>),
			Optional<KnownTypeStructure> structureOfTypeDefinition = default(Optional<KnownTypeStructure>),
			Optional<bool?> showCategoryOfNodeDefinition = default(Optional<bool?>),
			Optional<ImmutableArray<TypeReference>> interfaces = default(Optional<ImmutableArray<TypeReference>>),
			Optional<bool?> forwardAllNodesOfTypeDefinition = default(Optional<bool?>),
			Optional<HelpPriority?> helpFocus = default(Optional<HelpPriority?>))
		{
			return WithFactory(
				serializedId: serializedId,
				mergeId: mergeId,
				touchCount: touchCount,
				attributes: attributes,
				children: children,
				summary: summary,
				remarks: remarks,
				tags: tags,
				nodeReference: nodeReference,
				bounds: bounds,
				explicitBounds: explicitBounds,
				autoConnect: autoConnect,
				typeAnnotation: typeAnnotation,
				name: name,
				category: category,
				aspects: aspects,
				structureOfTypeDefinition: structureOfTypeDefinition,
				showCategoryOfNodeDefinition: showCategoryOfNodeDefinition,
				interfaces: interfaces,
				forwardAllNodesOfTypeDefinition: forwardAllNodesOfTypeDefinition,
				helpFocus: helpFocus
			);
		}
		/// <summary>
		/// The widest override, which With calls. It passes the current identity explicitly, so the
		/// copy keeps the same identity while its properties change.
		/// </summary>
		protected virtual Solution WithCore(
			Optional<string> serializedId = default(Optional<string>),
			Optional<uint> mergeId = default(Optional<uint>),
			Optional<uint> touchCount = default(Optional<uint>),
			Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>),
			Optional<ImmutableArray<Element>> children = default(Optional<ImmutableArray<Element>>),
			Optional<string> summary = default(Optional<string>),
			Optional<string> remarks = default(Optional<string>),
			Optional<ImmutableArray<string>> tags = default(Optional<ImmutableArray<string>>),
			Optional<ChoiceBasedNodeReference> nodeReference = default(Optional<ChoiceBasedNodeReference>),
			Optional<Rectangle2> bounds = default(Optional<Rectangle2>),
			Optional<Rectangle2?> explicitBounds = default(Optional<Rectangle2?>),
			Optional<bool> autoConnect = default(Optional<bool>),
			Optional<TypeReference> typeAnnotation = default(Optional<TypeReference>),
			Optional<VL.Model.NameAndVersion?> name = default(Optional<VL.Model.NameAndVersion?>),
			Optional<Category> category = default(Optional<Category>),
			Optional<VL.Core.SymbolSmell> aspects = default(Optional<VL.Core.SymbolSmell>),
			Optional<KnownTypeStructure> structureOfTypeDefinition = default(Optional<KnownTypeStructure>),
			Optional<bool?> showCategoryOfNodeDefinition = default(Optional<bool?>),
			Optional<ImmutableArray<TypeReference>> interfaces = default(Optional<ImmutableArray<TypeReference>>),
			Optional<bool?> forwardAllNodesOfTypeDefinition = default(Optional<bool?>),
			Optional<HelpPriority?> helpFocus = default(Optional<HelpPriority?>),
			Optional<VL.Lang.LockFileResolver> lockFileResolver = default(Optional<VL.Lang.LockFileResolver>),
			Optional<ImmutableHashSet<string>> packageIds = default(Optional<ImmutableHashSet<string>>),
			Optional<VL.Lang.Packages.PackageCompiler> packageCompiler = default(Optional<VL.Lang.Packages.PackageCompiler>))
		{
			return WithFactory(
				serializedId: serializedId,
				mergeId: mergeId,
				touchCount: touchCount,
				attributes: attributes,
				children: children,
				summary: summary,
				remarks: remarks,
				tags: tags,
				nodeReference: nodeReference,
				bounds: bounds,
				explicitBounds: explicitBounds,
				autoConnect: autoConnect,
				typeAnnotation: typeAnnotation,
				name: name,
				category: category,
				aspects: aspects,
				structureOfTypeDefinition: structureOfTypeDefinition,
				showCategoryOfNodeDefinition: showCategoryOfNodeDefinition,
				interfaces: interfaces,
				forwardAllNodesOfTypeDefinition: forwardAllNodesOfTypeDefinition,
				helpFocus: helpFocus,
				lockFileResolver: lockFileResolver,
				packageIds: packageIds,
				packageCompiler: packageCompiler,
				identity: Optional.For(Identity));
		}
	}

	internal partial class Solution
	{
		#region Initialization
		/// <summary>
		/// Built once, when the class is first used, with identity 0 and no validation. Create and
		/// CreateWithIdentity take their missing values from it and build copies through its
		/// WithFactory.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly Solution DefaultInstance = GetDefaultTemplate();
		/// <summary>
		/// Holds one field for each constructor argument. Its zeroed default, with the changes from
		/// CreateDefaultTemplate, supplies the template instance's values.
		/// </summary>
		private struct Template
		{
			internal VL.Core.SymbolSmell Aspects;
			internal ImmutableArray<AttributeData> Attributes;
			internal bool AutoConnect;
			internal Rectangle2 Bounds;
			internal Category Category;
			internal ImmutableArray<Element> Children;
			internal Rectangle2? ExplicitBounds;
			internal bool? ForwardAllNodesOfTypeDefinition;
			internal HelpPriority? HelpFocus;
			internal ImmutableArray<TypeReference> Interfaces;
			internal VL.Lang.LockFileResolver LockFileResolver;
			internal uint MergeId;
			internal VL.Model.NameAndVersion? Name;
			internal ChoiceBasedNodeReference NodeReference;
			internal VL.Lang.Packages.PackageCompiler PackageCompiler;
			internal ImmutableHashSet<string> PackageIds;
			internal string Remarks;
			internal string SerializedId;
			internal bool? ShowCategoryOfNodeDefinition;
			internal KnownTypeStructure StructureOfTypeDefinition;
			internal string Summary;
			internal ImmutableArray<string> Tags;
			internal uint TouchCount;
			internal TypeReference TypeAnnotation;
		}
		/// <summary>
		/// Replaces zeroed ImmutableArray values with Empty arrays, so the template has usable
		/// empty collections rather than default arrays.
		/// </summary>
		private static void CreateDefaultTemplate(ref Template template)
		{
			template.Attributes = ImmutableArray<AttributeData>.Empty;
			template.Children = ImmutableArray<Element>.Empty;
			template.Tags = ImmutableArray<string>.Empty;
			template.Interfaces = ImmutableArray<TypeReference>.Empty;
			template.NodeReference = ChoiceBasedNodeReference.SolutionRef;
			// Defaults: no attributes, children, tags, interfaces or package ids, and a SolutionRef node
			// reference. All other fields keep their default values, for example null strings and
			// a null resolver.
			template.PackageIds = ImmutableHashSet<string>.Empty;
		}
		/// <summary>
		/// Passes the template's fields to the protected constructor with skipValidation true and
		/// no lookup table, so Validate never runs on the default instance.
		/// </summary>
		private static Solution GetDefaultTemplate()
		{
			var template = default(Template);
			CreateDefaultTemplate(ref template);
			return new Solution(0, template.SerializedId, template.MergeId, template.TouchCount, template.Attributes, template.Children, template.Summary, template.Remarks, template.Tags, template.NodeReference, template.Bounds, template.ExplicitBounds, template.AutoConnect, template.TypeAnnotation, template.Name, template.Category, template.Aspects, template.StructureOfTypeDefinition, template.ShowCategoryOfNodeDefinition, template.Interfaces, template.ForwardAllNodesOfTypeDefinition, template.HelpFocus, template.LockFileResolver, template.PackageIds, template.PackageCompiler, true, Optional.For<ImmutableDictionary<uint, KeyValuePair<Element, uint>>>(null));
		}

		#endregion // Initialization

		#region Validation
		/// <summary>
		/// Runs for every copy built by WithFactory, which always passes skipValidation false. It
		/// first calls DisableLookupTable and then EnsureSerializedId, in that order.
		/// </summary>
		private void Validate()
		{
			this.DisableLookupTable();
			this.EnsureSerializedId();
		}
		#endregion // Validation

		#region Mutators
		/// <summary>
		/// The single place where copies are built. A change counts only when an argument is set
		/// and differs from the current value; equal values and unset arguments return this.
		/// nodeReference, category, resolver, package ids and compiler are compared by reference. A
		/// set explicitBounds, name, aspects, structureOfTypeDefinition,
		/// showCategoryOfNodeDefinition, forwardAllNodesOfTypeDefinition or helpFocus always
		/// produces a copy, even when its value is equal.
		/// </summary>
		private Solution WithFactory(
			Optional<string> serializedId = default(Optional<string>),
			Optional<uint> mergeId = default(Optional<uint>),
			Optional<uint> touchCount = default(Optional<uint>),
			Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>),
			Optional<ImmutableArray<Element>> children = default(Optional<ImmutableArray<Element>>),
			Optional<string> summary = default(Optional<string>),
			Optional<string> remarks = default(Optional<string>),
			Optional<ImmutableArray<string>> tags = default(Optional<ImmutableArray<string>>),
			Optional<ChoiceBasedNodeReference> nodeReference = default(Optional<ChoiceBasedNodeReference>),
			Optional<Rectangle2> bounds = default(Optional<Rectangle2>),
			Optional<Rectangle2?> explicitBounds = default(Optional<Rectangle2?>),
			Optional<bool> autoConnect = default(Optional<bool>),
			Optional<TypeReference> typeAnnotation = default(Optional<TypeReference>),
			Optional<VL.Model.NameAndVersion?> name = default(Optional<VL.Model.NameAndVersion?>),
			Optional<Category> category = default(Optional<Category>),
			Optional<VL.Core.SymbolSmell> aspects = default(Optional<VL.Core.SymbolSmell>),
			Optional<KnownTypeStructure> structureOfTypeDefinition = default(Optional<KnownTypeStructure>),
			Optional<bool?> showCategoryOfNodeDefinition = default(Optional<bool?>),
			Optional<ImmutableArray<TypeReference>> interfaces = default(Optional<ImmutableArray<TypeReference>>),
			Optional<bool?> forwardAllNodesOfTypeDefinition = default(Optional<bool?>),
			Optional<HelpPriority?> helpFocus = default(Optional<HelpPriority?>),
			Optional<VL.Lang.LockFileResolver> lockFileResolver = default(Optional<VL.Lang.LockFileResolver>),
			Optional<ImmutableHashSet<string>> packageIds = default(Optional<ImmutableHashSet<string>>),
			Optional<VL.Lang.Packages.PackageCompiler> packageCompiler = default(Optional<VL.Lang.Packages.PackageCompiler>),
			Optional<uint> identity = default(Optional<uint>))
		{
			if ((identity.IsDefined && identity.Value != this.Identity)
				|| (serializedId.IsDefined && serializedId.Value != this.SerializedId)
				|| (mergeId.IsDefined && mergeId.Value != this.MergeId)
				|| (touchCount.IsDefined && touchCount.Value != this.TouchCount)
				|| (attributes.IsDefined && attributes.Value != this.Attributes)
				|| (children.IsDefined && children.Value != this.Children)
				|| (summary.IsDefined && summary.Value != this.Summary)
				|| (remarks.IsDefined && remarks.Value != this.Remarks)
				|| (tags.IsDefined && tags.Value != this.Tags)
				|| (nodeReference.IsDefined && (object)nodeReference.Value != (object)this.NodeReference)
				|| (bounds.IsDefined && bounds.Value != this.Bounds)
				|| (explicitBounds.IsDefined)
				|| (autoConnect.IsDefined && autoConnect.Value != this.AutoConnect)
				|| (typeAnnotation.IsDefined && typeAnnotation.Value != this.TypeAnnotation)
				|| (name.IsDefined)
				|| (category.IsDefined && (object)category.Value != (object)this.Category)
				|| (aspects.IsDefined)
				|| (structureOfTypeDefinition.IsDefined)
				|| (showCategoryOfNodeDefinition.IsDefined)
				|| (interfaces.IsDefined && interfaces.Value != this.Interfaces)
				|| (forwardAllNodesOfTypeDefinition.IsDefined)
				|| (helpFocus.IsDefined)
				|| (lockFileResolver.IsDefined && (object)lockFileResolver.Value != (object)this.LockFileResolver)
				|| (packageIds.IsDefined && (object)packageIds.Value != (object)this.PackageIds)
				|| (packageCompiler.IsDefined && (object)packageCompiler.Value != (object)this.PackageCompiler))
			{
				// The lookup table is passed on only while the children are unchanged: either not
				// set, or the same array as now. Otherwise the copy starts without one.
				var reuseLookupTable = !children.IsDefined || children.Value == this.Children;
				// Every unset argument falls back to this instance's current value, so the copy
				// changes only what was passed.
				var _identity = identity.GetValueOrDefault(this.Identity);
				var _serializedId = serializedId.GetValueOrDefault(this.SerializedId);
				var _mergeId = mergeId.GetValueOrDefault(this.MergeId);
				var _touchCount = touchCount.GetValueOrDefault(this.TouchCount);
				var _attributes = attributes.GetValueOrDefault(this.Attributes);
				var _children = children.GetValueOrDefault(this.Children);
				var _summary = summary.GetValueOrDefault(this.Summary);
				var _remarks = remarks.GetValueOrDefault(this.Remarks);
				var _tags = tags.GetValueOrDefault(this.Tags);
				var _nodeReference = nodeReference.GetValueOrDefault(this.NodeReference);
				var _bounds = bounds.GetValueOrDefault(this.Bounds);
				var _explicitBounds = explicitBounds.GetValueOrDefault(this.ExplicitBounds);
				var _autoConnect = autoConnect.GetValueOrDefault(this.AutoConnect);
				var _typeAnnotation = typeAnnotation.GetValueOrDefault(this.TypeAnnotation);
				var _name = name.GetValueOrDefault(this.Name);
				var _category = category.GetValueOrDefault(this.Category);
				var _aspects = aspects.GetValueOrDefault(this.Aspects);
				var _structureOfTypeDefinition = structureOfTypeDefinition.GetValueOrDefault(this.StructureOfTypeDefinition);
				var _showCategoryOfNodeDefinition = showCategoryOfNodeDefinition.GetValueOrDefault(this.ShowCategoryOfNodeDefinition);
				var _interfaces = interfaces.GetValueOrDefault(this.Interfaces);
				var _forwardAllNodesOfTypeDefinition = forwardAllNodesOfTypeDefinition.GetValueOrDefault(this.ForwardAllNodesOfTypeDefinition);
				var _helpFocus = helpFocus.GetValueOrDefault(this.HelpFocus);
				var _lockFileResolver = lockFileResolver.GetValueOrDefault(this.LockFileResolver);
				var _packageIds = packageIds.GetValueOrDefault(this.PackageIds);
				var _packageCompiler = packageCompiler.GetValueOrDefault(this.PackageCompiler);
				// Copies are always validated, unlike the default template, which skips
				// validation.
				var skipValidation =
					false;
				// Passes on this instance's table when the children are unchanged. Otherwise an
				// unset Optional is passed, so the new instance starts without a table.
				var lookupTable = reuseLookupTable ? Optional.For(this.lookupTable) : default(Optional<ImmutableDictionary<uint, KeyValuePair<Element, uint>>>);
				// The arguments go to the constructor in exactly its parameter order. Adding a
				// property means adding it to this call and to the change test above.
				return new Solution(_identity, _serializedId, _mergeId, _touchCount, _attributes, _children, _summary, _remarks, _tags, _nodeReference, _bounds, _explicitBounds, _autoConnect, _typeAnnotation, _name, _category, _aspects, _structureOfTypeDefinition, _showCategoryOfNodeDefinition, _interfaces, _forwardAllNodesOfTypeDefinition, _helpFocus, _lockFileResolver, _packageIds, _packageCompiler, skipValidation, lookupTable);
			}
			// Nothing passed differs, so the same instance is returned. Callers may compare by
			// reference to find out whether anything changed.
			return this;
		}
		#endregion // Mutators
	}
}
