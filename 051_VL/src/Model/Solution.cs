/*
 * Holds an immutable snapshot of a set of loaded documents together with the PreCompilation built
 * from it. Every change returns a new Solution: load, restore and package changes go through the
 * Internal.Solution (Green) and are wrapped back with WithGreen, and recompiles go through
 * WithCompilation. Each snapshot keeps a weak link to the one it came from. Element lookups are
 * cached per snapshot, in a lock-free table keyed by element identity and in lazily filled fields.
 * Patching calls find a node by id, edit its pins and return the snapshot that contains the edit;
 * the SetPinValue members always throw on this type.
 */
using ImmutableObjectGraph;
using Microsoft.CodeAnalysis.Text;
using Newtonsoft.Json.Linq;
using NuGet.Common;
using NuGet.ProjectModel;
using System.Collections;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Xsl;
using VL.Core;
using VL.Lang;
using VL.Lang.PublicAPI;
using VL.Lang.Symbols;
using Scope = VL.Lang.Symbols.Scope;

namespace VL.Model
{
    public sealed class Solution : Node, ISolution, Lang.PublicAPI.ISolution
    {
        /// <summary>
        /// Parent is passed as null, so a solution is always the root of its element tree. The
        /// previous snapshot is held only through a weak reference, so a long chain of edits does
        /// not keep every older snapshot alive.
        /// </summary>
        internal Solution(Solution previous, Internal.Solution green, bool inBatchUpdate, PreCompilation compilation)
            : base(null, previous, green, inBatchUpdate)
        {
            // The increment is atomic on a process-wide counter, so snapshots built on different
            // threads still get distinct ages that rise in construction order.
            Age = Interlocked.Increment(ref FGlobalAge);
            Compilation = compilation;
            this.cachedSymbol = compilation;

            if (previous != null)
                _previous = new WeakReference<Solution>(previous);
        }

        /// <summary>
        /// A new solution starts from an empty lock file and empty requested and resolved package
        /// sets. Its compilation is built straight from the fresh green, and it has no previous
        /// snapshot.
        /// </summary>
        public static Solution Create(Lang.Packages.PackageProvider packageProvider, Lang.Symbols.IPlatform platform, CompileOptions compileOptions = null, Lang.Packages.PackageCompiler packageCompiler = null)
        {
            var lockFile = new LockFile();
            var packages = ImmutableHashSet<string>.Empty;
            var resolvedPackages = ImmutableHashSet<string>.Empty;
            var lockFileResolver = new LockFileResolver(packageProvider, lockFile, packages, resolvedPackages);

            var green = Internal.Solution.Create(
                lockFileResolver: lockFileResolver,
                packageCompiler: packageCompiler);

            return new Solution(
                previous: null,
                green: green,
                inBatchUpdate: false,
                compilation: PreCompilation.Create(platform, green, null, compileOptions)
                );
        }

        /// <summary>
        /// Yields null when no DevEnvHost instance exists.
        /// </summary>
        public static Solution Current => DevEnvHost.Instance?.CurrentSolution;

        internal new Internal.Solution Green => base.Green as Internal.Solution;

        /// <summary>
        /// Maps the uint form of an element identity to the element found for it in this snapshot.
        /// GetDescendent, GetDocument and GetNewElement all share it, and it is only replaced
        /// through ImmutableInterlocked, so concurrent callers never see a half-updated table.
        /// </summary>
        private ImmutableDictionary<uint, Element> _lookupTable = ImmutableDictionary<uint, Element>.Empty;

        public int Age { get; }
        internal override string DebugName => $"Solution (Age: {this.Age})";

        public IEnumerable<Document> Documents => Children.OfType<Document>();

        public override ElementKind Kind => ElementKind.Solution;

        public PreCompilation Compilation { get; }

        internal LockFileResolver LockFileResolver => Green.LockFileResolver;

        LockFileResolver ISolution.LockFileResolver => LockFileResolver;

        protected override Element Previous => _previous?.GetTarget();

        /// <summary>
        /// A successful search is cached. A miss caches nothing, so each later read searches the
        /// documents again.
        /// </summary>
        public Document CoreLib => FCoreLib ?? (FCoreLib = Documents.FirstOrDefault(d => d.SerializedId == "LMFQrbYrtQvO4pn4vSywS3"));

        /// <summary>
        /// File paths are compared case-insensitively. Two documents whose paths differ only in
        /// case make ToDictionary throw an ArgumentException.
        /// </summary>
        public IReadOnlyDictionary<string, Document> DocumentMap => _documentMap ?? (_documentMap = Documents.ToDictionary(d => d.FilePath, StringComparer.OrdinalIgnoreCase));

        public Scope GlobalScope => _globalScope ?? (_globalScope = computeGlobalScope());

        /// <summary>
        /// Builds one Layer for each entry of Compilation.DocumentsAndPackages, keeping their
        /// order.
        /// </summary>
        private Scope computeGlobalScope()
        {
            var builder = ImmutableArray.CreateBuilder<Layer>();

            foreach (var o in Compilation.DocumentsAndPackages)
            {
                builder.Add(Layer.New(o));
            }

            return new Scope(Compilation, builder.ToImmutable());
        }

        /// <summary>
        /// Handing over the compilation already held returns this unchanged. Otherwise the new
        /// snapshot keeps the same green and links back to this one.
        /// </summary>
        public Solution WithCompilation(PreCompilation compilation)
        {
            if (compilation == Compilation)
                return this;

            return new Solution(this, Green, inBatchUpdate, compilation);
        }

        /// <summary>
        /// Recompiles with dependent elements included. The compilation can yield an updated green,
        /// so that green is applied first and the compilation is then attached to the result. The
        /// returned snapshot thus pairs the compilation with the green it reports. The call runs
        /// synchronously and cannot be cancelled.
        /// </summary>
        public Solution WithFreshCompilation(IProgress<LoadMessage> progress = null)
        {
            var newCompilation = Compilation.WithSolution(this, Compilation.Options with
            {
                IgnoreDependentElements = false
            }, CancellationToken.None, progress);

            return this.WithGreen(newCompilation.Solution)
                       .WithCompilation(newCompilation);
        }

        /// <summary>
        /// Runs the same work on the thread pool and passes no cancellation token.
        /// </summary>
        public Task<Solution> WithFreshCompilationAsync(IProgress<LoadMessage> progress = null)
        {
            return Task.Run(() => WithFreshCompilation(progress));
        }

        /// <summary>
        /// Same steps as WithFreshCompilation, but the compilation options set
        /// IgnoreDependentElements to true.
        /// </summary>
        public Solution WithTempCompilation()
        {
            var newCompilation = Compilation.WithSolution(this, Compilation.Options with
            {
                IgnoreDependentElements = true
            });

            return this.WithGreen(newCompilation.Solution)
                       .WithCompilation(newCompilation);
        }

        public Task<Solution> WithTempCompilationAsync()
        {
            return Task.Run(() => WithTempCompilation());
        }

        /// <summary>
        /// Marks a scope in which element lookups on this snapshot use its compilation as it stands; the
        /// next compilation follows the snapshot's owner (the session). Nothing is deferred on a snapshot,
        /// so leaving the scope has nothing to undo.
        /// </summary>
        public IDisposable WithSubsequentCompilation() => System.Reactive.Disposables.Disposable.Empty;

        protected override IEnumerable<Node> GetAllTopLevelDefinitions()
            => Documents.SelectMany(d => d.AllTopLevelDefinitions);

        /// <summary>
        /// The first lookup for an identity walks the tree through the base class; any later lookup
        /// reads the table. GetOrAdd also stores a null result, so an identity once not found keeps
        /// resolving to null in this snapshot.
        /// </summary>
        public override Element GetDescendent(ElementId identity)
        {
            return ImmutableInterlocked.GetOrAdd(ref _lookupTable, (uint)identity, i => base.GetDescendent((ElementId)i));
        }

        /// <summary>
        /// A default id yields null. Otherwise the document child is found by DocumentId, and the
        /// path from the document down to ElementId is computed on the document's green and then
        /// resolved. This path does not use the lookup table.
        /// </summary>
        public Element GetDescendent(UniqueId id)
        {
            if (id.IsDefault)
                return null;

            if (GetChild(id.DocumentId) is Document document)
            {
                var spine = Internal.ModelExtensions.GetSpine(document.Green, id.ElementId);
                return document.GetDescendent(spine);
            }
            
            return null;
        }

        /// <summary>
        /// The document is found through DocumentMap from the symbol's source file path, and the
        /// symbol's TracingId is read as an element id inside that document. Without a path or a
        /// matching document, the result is null.
        /// </summary>
        public Element GetElementFromSymbol(ISymbol symbol)
        {
            var filePath = symbol.SymbolSource.FilePath;
            if (filePath != null)
            {
                var document = DocumentMap.ValueOrDefault(filePath);
                if (document != null)
                {
                    return document.GetDescendent((ElementId)symbol.TracingId);
                }
            }

            return null;
        }

        /// <summary>
        /// The cached entry is cast to Document. An id that the table already holds for a
        /// non-document element therefore throws InvalidCastException, and an id with no document
        /// is cached as null.
        /// </summary>
        public Document GetDocument(uint id)
        {
            return (Document)ImmutableInterlocked.GetOrAdd(ref _lookupTable, id, i => Documents.FirstOrDefault(d => (uint)d.Identity == i));
        }

        /// <summary>
        /// On a miss the element is built through the base class and offered to the table. If
        /// another thread stored one first, TryAdd fails and this call still returns its own
        /// instance, while later calls get the stored one.
        /// </summary>
        public override TElement GetNewElement<TElement>(TElement that)
        {
            if (!_lookupTable.TryGetValue((uint)that.Identity, out var element))
            {
                var newElement = base.GetNewElement(that);
                ImmutableInterlocked.TryAdd(ref _lookupTable, (uint)that.Identity, newElement);
                return newElement;
            }
            else
            {
                return (TElement)element;
            }
        }

        public ImmutableHashSet<string> PackageIds => Green.PackageIds;

        public Solution WithPackageIds(IEnumerable<string> value)
        {
            return this.WithGreen(Green.WithPackageIds(value));
        }

        /// <summary>
        /// This snapshot stays unchanged. The document is looked up by path in the new snapshot
        /// built from the loaded green, and the result is null when no document has that path.
        /// </summary>
        public async Task<Document> LoadDocumentAsync(string filePath, 
                                                      bool editorExtensionsEnabled = false,
                                                      bool loadDependencies = true,
                                                      Func<IDocument, IEnumerable<string>> dependencyLoader = null,
                                                      bool deterministic = false,
                                                      CancellationToken token = default(CancellationToken),
                                                      IProgress<LoadMessage> progress = null)
        {
            var green = await this.Green.LoadDocumentAsync(filePath, editorExtensionsEnabled, loadDependencies, dependencyLoader, deterministic, token, progress);
            var solution = this.WithGreen(green);
            return solution.DocumentMap.ValueOrDefault(filePath);
        }

        /// <summary>
        /// Extra packages are merged into the requested ids as a set union, so repeats collapse.
        /// The file paths are then handed to the restore step.
        /// </summary>
        public async Task<Solution> LoadDocumentsAsync(
            IEnumerable<string> filePaths,
            bool editorExtensionsEnabled = false,
            IEnumerable<string> packages = null,
            CancellationToken token = default,
            IProgress<LoadMessage> progress = null
        )
        {
            var solution = packages != null ? WithPackageIds(PackageIds.Union(packages)) : this;
            // Update the lock files (create a new one if needed etc.)
            return await solution.RestoreAsync(editorExtensionsEnabled, filePaths, token, progress);
        }

        public async Task<Document> NewDocumentAsync(string filePath, bool editorExtensionsEnabled = false, CancellationToken token = default(CancellationToken), IProgress<LoadMessage> progress = null)
        {
            var green = await this.Green.NewDocumentAsync(filePath, editorExtensionsEnabled, token, progress);
            var solution = this.WithGreen(green);
            return solution.DocumentMap.ValueOrDefault(filePath);
        }

        /// <summary>
        /// The restore runs on the green, and the restored green is wrapped into a new snapshot.
        /// </summary>
        public async Task<Solution> RestoreAsync(bool editorExtensionsEnabled = false, IEnumerable<string> files = null, CancellationToken token = default, IProgress<LoadMessage> progress = null)
        {
            var newGreen = await Green.RestoreAsync(editorExtensionsEnabled, files, token: token, progress: progress);
            return this.WithGreen(newGreen);
        }

        #region Patching

        /// <summary>
        /// The uint id is resolved through the cached lookup, turned into a UniqueId and passed to
        /// the newer overload. If it names no node, this is returned unchanged.
        /// </summary>
        [Obsolete("Please use the overload with the unique id")]
        public Lang.PublicAPI.ISolution AddPin(uint nodeId, string pinGroup, string pinName, bool isInput, string type)
        {
            if ((GetDescendent((ElementId)nodeId) as Node) is { } node)
            {
                return AddPin(node.GetUniqueId(), pinGroup, pinName, isInput, type);
            }

            return this;
        }

        /// <summary>
        /// The pin is found or created by name and direction, then moved into the group. A type
        /// string that does not parse to a TypeReference leaves the annotation as it was. The
        /// returned snapshot is the one holding the edited pin; a missing node or pin returns this.
        /// </summary>
        public Lang.PublicAPI.ISolution AddPin(UniqueId nodeId, string pinGroup, string pinName, bool isInput, string type)
        {
            if ((GetDescendent(nodeId) as Node) is { } node)
            {
                var pin = node.GetOrAddPin(pinName, isInput);
                if (pin != null)
                {
                    pin = pin.WithPinGroupName(pinGroup);

                    var typeRef = type != null ? TypeReferenceHelpers.FromClosedTypeString(type) as TypeReference : null;
                    if (typeRef != null)
                    {
                        pin = pin.WithTypeAnnotation(typeRef);
                    }

                    return pin.Solution;
                }
            }

            return this;
        }

        [Obsolete("Please use the overload with the unique id")]
        public Lang.PublicAPI.ISolution RemovePin(uint nodeId, string pinName, bool isInput)
        {
            if ((GetDescendent((ElementId)nodeId) as Node) is { } node)
            {
                return RemovePin(node.GetUniqueId(), pinName, isInput);
            }

            return this;
        }

        /// <summary>
        /// Only the first pin that matches both name and direction is removed. With no match, this
        /// is returned unchanged.
        /// </summary>
        public Lang.PublicAPI.ISolution RemovePin(UniqueId nodeId, string pinName, bool isInput)
        {
            if ((GetDescendent(nodeId) as Node) is { } node)
            {
                var pin = node.Pins.FirstOrDefault(p => p.Name == pinName && p.IsInput == isInput);
                if (pin != null)
                {
                    return node.RemoveChild(pin).Solution;
                }
            }

            return this;
        }

        [Obsolete("Please use the overload with the unique id")]
        public PinGroupBuilder ModifyPinGroup(uint nodeId, string pinGroup, bool isInput)
        {
            if ((GetDescendent((ElementId)nodeId) as Node) is { } node)
            {
                return ModifyPinGroup(node.GetUniqueId(), pinGroup, isInput);
            }

            return null;
        }

        /// <summary>
        /// Yields null when the id names no node. A blank group name makes the builder constructor
        /// throw ArgumentException.
        /// </summary>
        public PinGroupBuilder ModifyPinGroup(UniqueId nodeId, string pinGroup, bool isInput)
        {
            if ((GetDescendent(nodeId) as Node) is not { } node)
            {
                return null;
            }

            return new PinGroupBuilderImplementation(node, pinGroup, isInput);
        }

        /// <summary>
        /// All four SetPinValue implementations throw InvalidOperationException, so pin values
        /// cannot be set through a Solution itself.
        /// </summary>
        [Obsolete("Please use the overload with the unique id")]
        Lang.PublicAPI.ISolution Lang.PublicAPI.ISolution.SetPinValue(uint nodeId, string pin, object value)
        {
            throw new InvalidOperationException("Must be called from SolutonRecorder");
        }

        Lang.PublicAPI.ISolution Lang.PublicAPI.ISolution.SetPinValue(UniqueId nodeID, string pinName, object value)
        {
            throw new InvalidOperationException("Must be called from SolutonRecorder");
        }

        [Obsolete("Please use SetPinValue2")]
        Lang.PublicAPI.ISolution Lang.PublicAPI.ISolution.SetPinValue(ImmutableStack<uint> stack, string pin, object value)
        {
            throw new InvalidOperationException("Must be called from SolutonRecorder");
        }

        Lang.PublicAPI.ISolution Lang.PublicAPI.ISolution.SetPinValue(ImmutableStack<UniqueId> stack, string pinName, object value)
        {
            throw new InvalidOperationException("Must be called from SolutonRecorder");
        }

        #endregion

        /// <summary>
        /// Hands this snapshot and the update kind to RestoreAndMakeCurrent.
        /// </summary>
        public void Confirm(SolutionUpdateKind solutionUpdateKind = SolutionUpdateKind.All)
        {
            this.RestoreAndMakeCurrent(solutionUpdateKind);
        }

        /// <summary>
        /// Shared by all solutions and changed only through Interlocked.Increment in the
        /// constructor.
        /// </summary>
        static int FGlobalAge = 0;
        Dictionary<string, Document> _documentMap;
        Document FCoreLib;
        WeakReference<Solution> _previous;
        Scope _globalScope;

        /// <summary>
        /// Collects the pins of one group through Add. Commit then rebuilds the node's whole pin
        /// list with the collected pins placed where the group's first existing pin stood.
        /// </summary>
        private sealed class PinGroupBuilderImplementation : PinGroupBuilder
        {
            private readonly bool isInput;
            private readonly string pinGroup;
            private readonly ImmutableArray<Pin>.Builder builder;
            private readonly Node node;

            internal PinGroupBuilderImplementation(Node node, string pinGroup, bool isInput)
            {
                this.node = node;

                if (string.IsNullOrWhiteSpace(pinGroup))
                {
                    throw new ArgumentException("Must not be empty.", nameof(pinGroup));
                }

                this.pinGroup = pinGroup;
                this.isInput = isInput;
                this.builder = ImmutableArray.CreateBuilder<Pin>();
            }

            /// <summary>
            /// Each call starts from the same original node, not from earlier results. A null or
            /// unparsable type passes a null annotation, and a null pin is skipped.
            /// </summary>
            public override void Add(string name, string type)
            {
                var pin = node
                    ?.GetOrAddPin(name, isInput)
                    ?.WithPinGroupName(pinGroup)
                    ?.WithTypeAnnotation(type is not null ? TypeReferenceHelpers.FromClosedTypeString(type) as TypeReference : null);

                if (pin != null)
                {
                    builder.Add(pin);
                }
            }

            /// <summary>
            /// Example: inputs [A, G1, B, G2, C] where G1 and G2 are in the group, and the
            /// collected pins are [X, G1']. If G2 is connected, it is appended with its group
            /// cleared. The first loop copies A and stops at G1, the collected pins follow, and the
            /// second loop keeps B and C. The result is [A, X, G1', G2, B, C], then the outputs.
            /// When no pin is in the group yet, the collected pins end up after all others.
            /// </summary>
            public override Lang.PublicAPI.ISolution Commit()
            {
                var pins = isInput ? node.Inputs : node.Outputs;

                // Add disconnected foreign instance pins
                foreach (var p in pins)
                {
                    // A connected group pin that was not re-added is kept but leaves the group. An
                    // unconnected one that was not re-added is dropped from the list.
                    if (p.PinGroupName == pinGroup && builder.None(np => np.Name == p.Name) && p.IsConnected)
                    {
                        builder.Add(p.WithPinGroupName(null));
                    }
                }

                // Comparing by identity lets the edited copies in the builder stand for the
                // original pins, so no pin appears twice.
                var ids = builder.ToHashSet(Comparers.ByIdentity);
                var newList = new List<Pin>();
                int i = 0;
                for (; i < pins.Length; i++)
                {
                    var p = pins[i];
                    if (p.PinGroupName == pinGroup)
                        break;

                    if (!ids.Contains(p))
                    {
                        // Keep the foreign instance of the offset group
                        newList.Add(p);
                    }
                }

                newList.AddRange(builder);

                for (; i < pins.Length; i++)
                {
                    var p = pins[i];
                    if (p.PinGroupName != pinGroup && !ids.Contains(p))
                    {
                        // Keep the foreign instance of the offset group
                        newList.Add(p);
                    }
                }

                // The pins of the other direction are kept unchanged and in order, and inputs
                // always come before outputs.
                if (isInput)
                {
                    // Keep outputs as is
                    newList.AddRange(node.Outputs);
                }
                else
                {
                    // Keep inputs as is
                    newList.InsertRange(0, node.Inputs);
                }

                // WithPins returns the edited node, and its Solution is the snapshot that contains
                // the change.
                return node.WithPins(newList).Solution;
            }
        }

    }
}
