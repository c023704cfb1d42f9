/*
 * Builds and holds the symbols of one patch document. The constructor walks the document's element
 * tree through BuildDefinitions. For each type, forward type, operation and public process
 * definition it creates or reuses a BuildItem, and it creates a symbol for each non-default
 * canvas, all keyed by element Identity. Finish has to run after construction: PatchMap is only
 * filled there, before the root patch resolves references, initializes and freezes. Dependencies,
 * references, reachable documents and node factories are computed on first access from the
 * document's dependency elements and then cached. The nested dependency classes turn each kind of
 * dependency element into the symbol sources it points to and report load or restore problems as
 * messages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.IO;

using VL.AppServices;
using VL.AppServices.NodeFactory;
using VL.Core;
using VL.Core.Import;
using VL.Core.Utils;
using VL.Lang.Packages;
using VL.Lang.Platforms.Roslyn;
using VL.Lang.Symbols;
using VL.Model;

#nullable enable
namespace VL.Lang.Symbols
{
    /// <summary>
    /// Serves as both the compound symbol of the document and a symbol source that other documents
    /// and dependencies can reference.
    /// </summary>
    public class DocSymbols : PatchedCompoundSymbol, ISymbolSource, ICategorizableSymbol
    {
        /// <summary>
        /// These explicit interface members hand this document to the shared default helpers
        /// instead of computing anything here.
        /// </summary>
        global::System.Reflection.Assembly? global::VL.Lang.Symbols.ISymbolSource.InitializerAssembly => global::VL.Lang.Symbols.ISymbolSourceDefaults.InitializerAssembly(this);

        global::VL.Lang.Symbols.ISymbolSource? global::VL.Lang.Symbols.ISymbolSource.Parent => global::VL.Lang.Symbols.ISymbolSourceDefaults.Parent(this);

        string global::VL.Lang.Symbols.ISymbolSource.Identifier => global::VL.Lang.Symbols.ISymbolSourceDefaults.Identifier(this);

        string global::VL.Lang.Symbols.ICategorizableSymbol.LookupKey => global::VL.Lang.Symbols.ICategorizableSymbolDefaults.LookupKey(this);

        /// <summary>
        /// Two DocSymbols are equal when their document elements share an Identity, so symbols
        /// built for the same document by different compilations compare equal. Two nulls are
        /// equal, and a null hashes to 0.
        /// </summary>
        class Comparer : IEqualityComparer<DocSymbols>
        {
            public bool Equals(DocSymbols? x, DocSymbols? y)
            {
                return x?.Document.Identity == y?.Document.Identity;
            }

            public int GetHashCode(DocSymbols obj)
            {
                return obj is null ? 0 : obj.Document.Identity.GetHashCode();
            }
        }

        public static readonly IEqualityComparer<DocSymbols> ByIdentityComparer = new Comparer();

        /// <summary>
        /// Builds the symbols of one document: its patch, its root canvas and a symbol for each
        /// definition and categorized canvas (reusing what the change set allows).
        /// </summary>
        internal DocSymbols(PreCompilation compilation, VL.Model.Internal.Document document, ChangeSet? changeSet, CancellationToken token)
            : base(compilation, document)
        {
            // Compilation is stored first because the properties read during the build, such as
            // Platform and SymbolSourceProvider, go through it.
            Compilation = compilation;
            FileNameWithExtension = Path.GetFileName(ModelInterfaceExtensions.PortablePath(document.FilePath));
            // The metadata name is wrapped in underscores before it is turned into a category,
            // e.g. a metadata name Foo gives the full name _Foo_.
            MetadataCategory = Category.GetCategoryForFullName($"_{GetMetadataName()}_");
            DefinedSymbols = new ItemLookup(this);
            // A document never pushes invalidations through these streams: Observable.Never
            // neither emits nor completes.
            SymbolInvalidated = System.Reactive.Linq.Observable.Never<ICategorizableSymbol>();
            SymbolSourceInvalidated = System.Reactive.Linq.Observable.Never<ISymbolSource>();

            var packageProvider = compilation.Solution.LockFileResolver.PackageProvider;
            // Package is null for a document that no package contains.
            // IsReferencedByMainPackageFile later decides whether an app's implicit entry point is
            // hidden in BuildDefinitions.
            Package = packageProvider.TryGetPackageWithFile(document.FilePath, out var package) ? package : null;
            IsReferencedByMainPackageFile = packageProvider.TryGetPackageWhoseMainDocReaches(document.FilePath, out _);

            // The root patch and root canvas must exist before the walk, because the patch is the
            // first parent passed to BuildDefinitions and the canvas is registered in canvasMap.
            Patch = new DocumentPatchSymbol(this, document.Patch);
            Canvas = new CanvasSymbol(this, Patch, document.Canvas);

            var args = new BuildArguments { token = token, changeSet = changeSet, owner = this, document = document };
            // previousDocument lets a definition that the change set can't reuse still find the
            // BuildItem it had in the last compilation, looked up by element identity.
            var state = new BuildState
            {
                localIds = new Dictionary<Category, Ref<int>>(),
                definitionMap = new Dictionary<uint, BuildItem>(),
                previousDocument = changeSet?.OldCompilation.GetDocSymbols(document),
                canvasMap = new Dictionary<uint, CanvasSymbol>(),
            };
            // Registering the root canvas first means a child canvas with the same identity reuses
            // this symbol instead of getting a second one.
            if (document.Canvas is VL.Model.Internal.Canvas)
                state.canvasMap.Add(document.Canvas.Identity, Canvas);
            BuildDefinitions(document.Patch, Patch, null, ref args, ref state);

            FDefinitionMap = state.definitionMap;
            FCanvasMap = state.canvasMap;
            // Items without a serialized id are left out. If two items share one, whichever comes
            // later in the dictionary's enumeration wins.
            DefinitionMapBySerializedId = new Dictionary<string, BuildItem>();
            foreach (var item in FDefinitionMap.Values)
                if (item.UserModel?.SerializedId is string serializedId)
                    DefinitionMapBySerializedId[serializedId] = item;
        }

        /// <summary>
        /// Keyed by element Identity and filled once by the constructor's walk.
        /// </summary>
        readonly Dictionary<uint, BuildItem> FDefinitionMap;
        internal readonly Dictionary<string, BuildItem> DefinitionMapBySerializedId;
        readonly Dictionary<uint, CanvasSymbol> FCanvasMap;
        /// <summary>
        /// Stays null until Finish runs. PatchMap reads it with the null-forgiving operator, so it
        /// must not be used earlier.
        /// </summary>
        Dictionary<uint, PatchSymbol>? FPatchMap;
        /// <summary>
        /// Lazily filled caches. A default (uninitialized) array means the value has not been
        /// computed yet.
        /// </summary>
        ImmutableArray<IDependencySymbol> FDependencies;
        ImmutableArray<SymbolSourceReference> FReferences;
        ImmutableArray<SymbolSourceReference> FAllReferences;
        ImmutableArray<DocSymbols> FSelfAndAllOtherReferencedDocs;
        ImmutableArray<ISymbol> FSymbols;
        ImmutableArray<IVLNodeDescriptionFactory> availableNodeFactories;

        public PreCompilation Compilation { get; }

        public bool IsDebug { get; internal set; }

        public IDocument? Document => FElement as IDocument;

        internal AdaptivePairs? AdaptivePairs { get; set; }

        internal AdaptiveNodeLookup? AdaptiveNodeLookup { get; set; }

        internal DocumentPatchSymbol Patch { get; }

        internal CanvasSymbol Canvas { get; }

        public string ID => Document.GetFileName();

        public IPlatform Platform => Compilation.Platform;

        public IPlatformTypes PlatformTypes => Compilation.PlatformTypes;

        internal SymbolSourceProvider SymbolSourceProvider => Compilation.SymbolSourceProvider;

        public IEnumerable<IDefinitionSymbol> TopLevelDefinitions => Definitions;

        public override ElementKind Kind => ElementKind.Document;

        /// <summary>
        /// The document's child symbols are its root patch followed by every dependency symbol, in
        /// Dependencies order.
        /// </summary>
        public override ImmutableArray<ISymbol> Symbols
        {
            get
            {
                ImmutableArray<ISymbol> compute()
                {
                    var builder = Pooled.GetArrayBuilder<ISymbol>();
                    builder.Value.Add(Patch);
                    builder.Value.AddRange(Dependencies);
                    return builder.ToImmutableAndFree();
                }

                // Computed on the first read and stored through InterlockedHelper.Init; later
                // reads return the stored array.
                return FSymbols.IsDefault ? InterlockedHelper.Init(ref FSymbols, compute()) : FSymbols;
            }
        }

        public CategoryAndSmell ParentCategory => CategoryAndSmell.Root;

        public CategoryAndSmell DefaultCategoryForNodes => CategoryAndSmell.Root;

        public CategoryAndSmell OriginalCategory => ParentCategory;

        public Category MetadataCategory { get; }

        public override string Name => Document.GetFileName();

        public string FilePath => Document.FilePath;

        public ImmutableArray<Message> Messages { get; internal set; }

        SymbolSmell ICategorizableSymbol.Smell => SymbolSmell.None;

        /// <summary>
        /// Maps each dependency child of the document to a symbol by interface type, keeping child
        /// order. The first matching switch arm wins. Any other dependency kind counts only when
        /// its location ends in .vl, compared case-insensitively. For example, lib.VL becomes a
        /// document dependency, while lib.txt yields null and the Where filter drops it.
        /// </summary>
        public ImmutableArray<IDependencySymbol> Dependencies =>
            FDependencies.IsDefault
                ? InterlockedHelper.Init(ref FDependencies, Document.Children.OfType<IDependency>().Select<IDependency, IDependencySymbol>(d =>
                {
                    return d switch
                    {
                        IPackageDependency dep => new NugetDependencySymbol(this, dep),
                        IProjectDependency dep => new ProjectDependencySymbol(this, dep),
                        INodeFactoryDependency dep => new NodeFactoryDependencySymbol(this, dep),
                        IAssemblyDependency dep => new AssemblyDependencySymbol(this, dep),
                        not null => new Func<IDependencySymbol?>(() =>
                        {
                            // The invoked lambda lets this switch arm return null, which the
                            // filter that follows then removes.
                            var file = d.Location;
                            if (!file.EndsWith(".vl", StringComparison.OrdinalIgnoreCase))
                                return null;
                            return new DocumentDependencySymbol(this, d);
                        }).Invoke()
                    };
                }).Where(d => d is not null))
                : FDependencies;

        /// <summary>
        /// Returns a fresh map from tracing ids and identities to symbols, filled as FillSymbolMap
        /// describes.
        /// </summary>
        public Dictionary<uint, ISymbol> GetSymbolMap()
        {
            var map = new Dictionary<uint, ISymbol>();
            FillSymbolMap(map);
            return map;
        }

        /// <summary>
        /// The document and its dependencies are added by TracingId with Add, which throws on a key
        /// that is already present. The root patch is then filled, and each definition is stored
        /// with the indexer, which overwrites an existing entry. A definition whose patch reference
        /// dereferences to a PatchSymbol in this compilation also adds that patch's contents.
        /// </summary>
        public void FillSymbolMap(Dictionary<uint, ISymbol> map)
        {
            map.Add(TracingId, this);
            foreach (var d in Dependencies)
                map.Add(d.TracingId, d);
            Patch.FillSymbolMap(map, true);
            foreach (var definition in Definitions)
            {
                map[definition.Identity] = definition;
                // Definitions without a patch, or whose patch does not dereference to a
                // PatchSymbol, add only themselves.
                if (definition is ISymbolWithPatch pd && pd.PatchReference.Dereference(Compilation) is PatchSymbol ps)
                    ps.FillSymbolMap(map, true);
            }
        }

        internal IReadOnlyDictionary<uint, BuildItem> DefinitionMap => FDefinitionMap;

        internal IReadOnlyDictionary<uint, CanvasSymbol> CanvasMap => FCanvasMap;

        internal IReadOnlyDictionary<uint, PatchSymbol> PatchMap => FPatchMap!;

        internal IEnumerable<PatchedCategorizableSymbol> Definitions => FDefinitionMap.Values.Select(x => x.Definition);

        public ILookup<string, ICategorizableSymbol> DefinedSymbols { get; }

        public string FileNameWithExtension { get; }

        public string Description => FileNameWithExtension;

        public IObservable<ICategorizableSymbol> SymbolInvalidated { get; }

        public IObservable<ISymbolSource> SymbolSourceInvalidated { get; }

        /// <summary>
        /// Collects node factories from the initializer assemblies of every source that the
        /// non-factory dependencies reference, with duplicates removed, using the dev environment
        /// app host. Node-factory dependencies are skipped because they resolve their own
        /// references from this very list.
        /// </summary>
        public ImmutableArray<IVLNodeDescriptionFactory> AvailableNodeFactories
        {
            get
            {
                IEnumerable<IVLNodeDescriptionFactory> compute()
                {
                    var assemblies = Dependencies
                        // Avoid cycles
                        .Where(d => d is not NodeFactoryDependencySymbol)
                        .SelectMany(d => d.References)
                        .Select(a => a.InitializerAssembly)
                        .Where(a => a is not null)
                        .Distinct()!;

                    return NodeFactoryRegistryImpl.CollectFactories((AppHost)Platform.DevEnvHost, assemblies!);
                }

                // Holding the lock means concurrent first reads wait for one another, so compute
                // runs only once per document.
                lock (this)
                {
                    // One caching per document should be enough
                    return availableNodeFactories.IsDefault ?
                        InterlockedHelper.Init(ref availableNodeFactories, compute()) :
                        availableNodeFactories;
                }
            }
        }

        /// <summary>
        /// True when at least one dependency of type TDependency cannot be resolved. A document
        /// without such dependencies gives false.
        /// </summary>
        public bool HasMissingDependency<TDependency>() where TDependency : IDependencySymbol
        {
            // Only dependencies of the requested type are considered.
            return Dependencies.Any(d => d is TDependency && !d.IsResolvable);
        }

        /// <summary>
        /// A lookup of defined symbols by lookup key. Its values are closures that run at read
        /// time, so a read returns the definition currently held by each BuildItem, and any entry
        /// that resolves to null is skipped.
        /// </summary>
        private sealed class ItemLookup : ILookup<string, ICategorizableSymbol>
        {
            private readonly DocSymbols _document;
            private ILookup<string, Func<ICategorizableSymbol>>? _lookup;
            public ItemLookup(DocSymbols document)
            {
                _document = document;
            }

            /// <summary>
            /// Built from DefinitionMap on first use and then kept, so later changes to the map are
            /// not picked up.
            /// </summary>
            ILookup<string, Func<ICategorizableSymbol>> Lookup => _lookup
                ?? InterlockedHelper.Init(ref _lookup, GetLookup());

            private ILookup<string, Func<ICategorizableSymbol>> GetLookup()
            {
                // One category set is shared by every definition of the document and passed into
                // each CollectCategories call.
                using var categories = Pooled.GetHashSet<CategoryAndSmell>();
                using var symbols = Pooled.GetList<(string, Func<ICategorizableSymbol>)>();
                foreach (var x in _document.DefinitionMap.Values)
                    Add(symbols.Value, x, categories.Value);
                return symbols.Value.ToLookup(x => x.Item1, x => x.Item2);
            }

            /// <summary>
            /// Registers a definition under its own lookup key; a forward type resolves to its
            /// OriginalType rather than to itself. The categories the definition brings are
            /// registered as well. A concrete type also adds each operation definition, read by
            /// index at resolve time, so an index past the current list yields null and is skipped.
            /// A forward type adds the operations that GetOperationsForLookup chooses.
            /// </summary>
            internal static void Add(List<(string, Func<ICategorizableSymbol>)> symbols, BuildItem x, HashSet<CategoryAndSmell> categories)
            {
                var definition = x.Definition;
                symbols.Add((((ICategorizableSymbol)definition).LookupKey, () =>
                {
                    if (x.Definition is not PatchedTypeForwardSymbol forward)
                        return x.Definition;

                    return forward.OriginalType;
                }));
                Add(x.Definition, symbols, categories);

                if (x.Definition is IConcreteTypeSymbol type)
                {
                    for (var i = 0; i < type.OperationDefinitions.Length; i++)
                    {
                        var o = type.OperationDefinitions[i];
                        // Copying the loop variable gives each closure its own index, e.g. the
                        // third operation keeps 2 instead of the final loop value.
                        var i1 = i;
                        symbols.Add((o.LookupKey, () => ((IConcreteTypeSymbol)x.Definition).OperationDefinitions.ElementAtOrDefault(i1)));
                        Add(o, symbols, categories);
                    }
                }
                else if (x.Definition is PatchedTypeForwardSymbol forward)
                {
                    foreach (var operation in forward.GetOperationsForLookup(x))
                    {
                        symbols.Add((operation.LookupKey, () => operation));
                        Add(operation, symbols, categories);
                    }
                }
            }

            /// <summary>
            /// Each category collected from the symbol's parent category is added under the
            /// category's own lookup key and resolves to that category entry.
            /// </summary>
            static void Add(ICategorizableSymbol symbol, List<(string, Func<ICategorizableSymbol>)> symbols, HashSet<CategoryAndSmell> categories)
            {
                foreach (var category in symbol.CollectCategories(symbol.ParentCategory, categories))
                    symbols.Add((category.Category.LookupKey, () => category));
            }

            /// <summary>
            /// A key that is not present gives an empty sequence, as with any ILookup.
            /// </summary>
            public IEnumerable<ICategorizableSymbol> this[string key]
            {
                get
                {
                    foreach (var resolveSymbol in Lookup[key])
                    {
                        var symbol = resolveSymbol();
                        if (symbol != null)
                        {
                            yield return symbol;
                        }
                    }
                }
            }

            /// <summary>
            /// Counts keys, including keys whose closures would all resolve to null.
            /// </summary>
            public int Count => Lookup.Count;

            public bool Contains(string key)
            {
                return Lookup.Contains(key);
            }

            public IEnumerator<IGrouping<string, ICategorizableSymbol>> GetEnumerator()
            {
                foreach (var group in Lookup)
                {
                    yield return new Group(group);
                }
            }

            IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();

            /// <summary>
            /// Wraps one group of resolvers and applies the same null filtering as the indexer.
            /// </summary>
            private sealed class Group : IGrouping<string, ICategorizableSymbol>
            {
                private readonly IGrouping<string, Func<ICategorizableSymbol>> _group;

                public Group(IGrouping<string, Func<ICategorizableSymbol>> group)
                {
                    _group = group;
                }

                public string Key => _group.Key;

                public IEnumerator<ICategorizableSymbol> GetEnumerator()
                {
                    foreach (var resolveSymbol in _group)
                    {
                        var symbol = resolveSymbol();
                        if (symbol != null)
                        {
                            yield return symbol;
                        }
                    }
                }

                IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
            }
        }

        /// <summary>
        /// Yields operation definitions that register services, take an IVLFactory as their first
        /// input and are used. The checks run in that order, so Inputs[0] is only read after
        /// IsRegisterServices has passed.
        /// </summary>
        public IEnumerable<IOperationDefinitionSymbol> GetStaticEntryPoints()
        {
            foreach (var x in Definitions.OfType<IOperationDefinitionSymbol>())
            {
                if (!x.IsRegisterServices())
                    continue;

                if (!x.Inputs[0].Type.Equals(PlatformTypes.IVLFactory))
                    continue;

                if (x.IsUnused)
                    continue;

                yield return x;
            }
        }

        /// <summary>
        /// Yields the non-generic concrete types that can be assigned to the platform's IStartup
        /// type and are not unused.
        /// </summary>
        public IEnumerable<IConcreteTypeSymbol> GetStartupPatches()
        {
            var startupType = PlatformTypes.IStartup;
            foreach (var x in Definitions.OfType<IConcreteTypeSymbol>())
            {
                if (x.IsGeneric)
                    continue;

                if (!x.IsAssignableTo(startupType))
                    continue;

                if (x.IsUnused)
                    continue;

                yield return x;
            }
        }

        /// <summary>
        /// MetadataCategory is built from this name in the constructor.
        /// </summary>
        protected override string GetMetadataName()
        {
            return Document.GetName().GetNameForTextualCode();
        }

        NameAndVersion ICategorizableSymbol.Name => Name;

        public DocSymbols DocumentSymbols => this;

        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit(this);

        /// <summary>
        /// These scopes and resolvers are assigned from outside after construction. The null!
        /// initializers mean they must be set before anything reads them.
        /// </summary>
        public Scope DefaultScope { get; internal set; } = null!;
        public Scope DocumentsPlusAssembliesScope { get; internal set; } = null!;
        public Scope DocumentsOnlyScope { get; internal set; } = null!;
        public Scope AssembliesScope { get; internal set; } = null!;
        public Scope ExtendedAssemblyScope { get; internal set; } = null!;

        public Resolver Resolver { get; internal set; }

        public Resolver ResolverToFindDuplicates { get; internal set; } = null!;

        internal AdaptiveResolver AdaptiveResolver { get; set; } = null!;

        internal Resolver TypeForwardResolver { get; set; } = null!;

        /// <summary>
        /// Flattens the symbol sources of every dependency into references, dropping Dummy sources.
        /// Each reference carries its dependency's forward and friend flags. OrderBy is stable, so
        /// friend dependencies come first while each group keeps its original order. E.g.
        /// dependencies A (not a friend) then B (a friend) give B's sources, then A's.
        /// </summary>
        public ImmutableArray<SymbolSourceReference> References
        {
            get
            {
                ImmutableArray<SymbolSourceReference> compute()
                {
                    var builder = Pooled.GetArrayBuilder<SymbolSourceReference>();

                    // Prefer "friend" dependencies first
                    foreach (var dependency in Dependencies.OrderBy(d => d.IsFriend ? 0 : 1))
                    {
                        foreach (var src in dependency.References)
                        {
                            if (src is not Dummy)
                            {
                                builder.Add(new SymbolSourceReference
                                {
                                    IsForward = dependency.IsForward,
                                    IsFriend = dependency.IsFriend,
                                    ReferencedSymbolSource = src
                                });
                            }
                        }
                    }

                    return builder.ToImmutableAndFree();
                }

                return FReferences.IsDefault ? InterlockedHelper.Init(ref FReferences, compute()) : FReferences;
            }
        }

        public ImmutableArray<SymbolSourceReference> AllReferences
        {
            get
            {
                ImmutableArray<SymbolSourceReference> compute()
                {
                    var builder = Pooled.GetArrayBuilder<SymbolSourceReference>();

                    // Ad-hoc references, found relative to the document's own directory, are
                    // placed before the explicit References.
                    foreach (var x in SymbolSourceReference.GetAdhocReferences(References, Path.GetDirectoryName(FilePath)))
                        builder.Add(x);
                    builder.Value.AddRange(References);

                    return builder.ToImmutableAndFree();
                }

                return FAllReferences.IsDefault ? InterlockedHelper.Init(ref FAllReferences, compute()) : FAllReferences;
            }
        }

        /// <summary>
        /// Depth-first walk over References that starts with this document and follows only
        /// references to other documents, so assembly and package sources are not followed. The
        /// visited set stops cycles, so each document appears once and this document always comes
        /// first.
        /// </summary>
        public ImmutableArray<DocSymbols> SelfAndAllOtherReferencedDocs
        {
            get
            {
                ImmutableArray<DocSymbols> compute()
                {
                    var docs = Pooled.GetArrayBuilder<DocSymbols>();
                    using var stack = Pooled.GetStack<DocSymbols>();
                    stack.Value.Push(this);
                    using var visited = Pooled.GetHashSet<DocSymbols>();
                    visited.Value.Add(this);
                    while (stack.Value.Count > 0)
                    {
                        var current = stack.Value.Pop();
                        docs.Add(current);

                        foreach (var dep in current.References)
                        {
                            // visited.Add returns false for a document already seen, so each
                            // document is pushed at most once.
                            if (dep.ReferencedSymbolSource is DocSymbols doc && visited.Add(doc))
                                stack.Value.Push(doc);
                        }
                    }

                    return docs.ToImmutableAndFree();
                }

                return FSelfAndAllOtherReferencedDocs.IsDefault ?
                    FSelfAndAllOtherReferencedDocs = compute() :
                    FSelfAndAllOtherReferencedDocs;
            }
        }

        public PackageInfo? Package { get; }

        public bool IsReferencedByMainPackageFile { get; }

        NameAndVersion ICategorizableSymbol.OriginalName => this.Name;

        SymbolSourceKind ISymbolSource.Kind => SymbolSourceKind.DocumentRoot;

        ISymbolSourceProvider ISymbolSource.SymbolSourceProvider => Compilation.SymbolSourceProvider;

        /// <summary>
        /// Messages from the adaptive node lookup are reported before the base class collects its
        /// own.
        /// </summary>
        internal override void CollectMessages(MessageCollectionContext context)
        {
            if (AdaptiveNodeLookup != null)
                context.ReportRange(AdaptiveNodeLookup.Messages);
            
            base.CollectMessages(context);
        }

        /// <summary>
        /// Second construction phase. It builds PatchMap from each definition's patch plus that
        /// patch's nested patches; Add throws if two patches share an identity. It then resolves
        /// references, initializes and freezes the root patch, in that order.
        /// </summary>
        internal void Finish()
        {
            Dictionary<uint, PatchSymbol> patchMap = new Dictionary<uint, PatchSymbol>();
            foreach (var item in FDefinitionMap.Values)
            {
                var patch = item.Patch;
                if (patch is null)
                    continue;

                patchMap.Add(patch.Identity, patch);
                foreach (var p in patch.Patches)
                   patchMap.Add(p.Identity, p);
            }

            FPatchMap = patchMap;

            // The build context is disposed when Finish returns, after Freeze has run.
            using var buildContext = new BuildContext(Patch);
            Patch.ResolveReferences(buildContext.Resolver);
            Patch.Init(buildContext);
            Patch.Freeze();
        }

        /// <summary>
        /// A document never supplies a nested symbol source for a path.
        /// </summary>
        public ISymbolSource? SymbolSourceForPath(string path) => null;

        /// <summary>
        /// Exports each referenced source, ad-hoc ones included, at most once per export. The
        /// shared Visited set skips sources that were already handled, which also stops reference
        /// cycles.
        /// </summary>
        public void Export(ExportContext exportContext)
        {
            foreach (var r in this.AllReferences)
            {
                if (exportContext.Visited.Add(r.ReferencedSymbolSource))
                    r.ReferencedSymbolSource.Export(exportContext);
            }
        }

        public bool IsPreCompiled => Document.IsPreCompiled;

        /// <summary>
        /// Recursively walks a compound's children. It adds a BuildItem per definition to
        /// state.definitionMap and a CanvasSymbol per non-default canvas. Plain patches and default
        /// canvases are transparent: they get a reference symbol as the new parent and are
        /// descended into. Operation numbering is kept per category of the parent and shared across
        /// the whole walk. Cancellation is checked before each child.
        /// </summary>
        private void BuildDefinitions(
            ICompound compound, 
            PatchedSymbol parent, 
            BuildItem? parentItem, 
            ref BuildArguments args,
            ref BuildState state)
        {
            // A parent without a category uses the root category. For example, two types whose
            // nodes both default to category X share one counter, so their operations are numbered
            // 1, 2 and then 3, 4.
            var category = (parent as ICategorizableSymbol)?.DefaultCategoryForNodes.Category ?? Category.Root;
            if (!state.localIds.TryGetValue(category, out var counter))
                state.localIds.Add(category, counter = new Ref<int>());
            
            foreach (var e in compound.Children)
            {
                args.token.ThrowIfCancellationRequested();

                if (e is INodeDefinition n)
                {
                    var kind = e.Kind;
                    // The counter advances before the reuse check, so reused and newly built
                    // operations both take a number.
                    if (kind.IsAnyOperationDefinition())
                        counter.Value++;

                    BuildItem item;
                    // A reusable item from the change set keeps its previous definition. It is
                    // rebound to the new element and parent item, and the walk continues with that
                    // definition as parent.
                    if (args.changeSet != null && args.changeSet.TryGetReusableItem(Identity, n, out var reusedItem))
                    {
                        state.definitionMap.Add(e.Identity, item = new BuildItem(this, reusedItem, n, parentItem));

                        BuildDefinitions(n, reusedItem.Definition!, item, ref args, ref state);
                    }
                    else
                    {
                        DocSymbols? previousDocument = state.previousDocument;
                        // Null when there is no previous document or when this element is new.
                        var previousItem = previousDocument?.DefinitionMap.ValueOrDefault(e.Identity);

                        // Forward types are tested before type definitions, so a kind that matches
                        // both is built as a forward.
                        if (kind.IsAnyForwardType())
                        {
                            var t = new PatchedTypeForwardSymbol(this, parent, n);
                            state.definitionMap.Add(e.Identity, item = new BuildItem(e, this, t, n, previousItem, parentItem));

                            BuildDefinitions(n, item.Definition, item, ref args, ref state);
                        }
                        else if (kind.IsAnyTypeDefinition())
                        {
                            var t = new PatchedConcreteTypeSymbol(this, parent, n, parentItem);
                            state.definitionMap.Add(e.Identity, item = new BuildItem(e, this, t, n, previousItem, parentItem));

                            BuildDefinitions(n, item.Definition, item, ref args, ref state);
                        }
                        else if (kind.IsAnyOperationDefinition())
                        {
                            // The current counter value becomes the operation's local number
                            // within the parent's category.
                            var o = RegionOperationDefinitionSymbol.Create(this, parent, n, parentItem, counter.Value, false);
                            state.definitionMap.Add(e.Identity, item = new BuildItem(e, this, o, n, previousItem, parentItem));

                            BuildDefinitions(n, o, item, ref args, ref state);
                        }
                        else if (kind.IsAnyProcessDefinition())
                        {
                            // Process definitions are built only inside a parent definition and
                            // only when they are public; others get no item. Their children are
                            // not walked.
                            if (parentItem?.Definition != null)
                            {
                                if (n is IProcessDefinition p && p.IsPublic)
                                {
                                    var parentDefinition = parentItem.DefinitionModel;
                                    // The clone takes the parent definition's name and category
                                    // but keeps the process's own identity, ids, flags and
                                    // children.
                                    var clone = new VL.MutableModel.ProcessDefinition(parentDefinition)
                                    {
                                        // Copy parent's name and category
                                        Name = parentDefinition.Name,
                                        Category = parentDefinition.Category,
                                        Aspects = p.Aspects,

                                        Identity = p.Identity,
                                        Kind = p.Kind,
                                        TracingId = p.TracingId,
                                        SerializedId = p.SerializedId,
                                        IsPublic = p.IsPublic,
                                        HasStateOut = p.HasStateOut,

                                        // The children will stay the same
                                        Children = p.Children.ToList(),
                                    };

                                    // An app type's process is an implicit entry point. It is left
                                    // out when a package's main document reaches this document and
                                    // the document has no non-empty implicit entry point. The
                                    // symbol's parent is the parent definition's parent, falling
                                    // back to the current parent.
                                    var isImplicitEntryPoint = parentItem.Definition is PatchedConcreteTypeSymbol { IsApp: true };
                                    var hideDueToImplicitEntryPoint = isImplicitEntryPoint && IsReferencedByMainPackageFile && args.document.NonEmptyImplicitEntryPoint == null;
                                    if (!hideDueToImplicitEntryPoint)
                                        state.definitionMap.Add(e.Identity, item = new BuildItem(e, this, new PatchedProcessDefinitionSymbol(this, parentItem.Definition.Parent ?? parent, clone, isImplicitEntryPoint), clone, previousItem, parentItem));
                                }
                            }
                        }
                    }
                }
                else if (e is ICanvas c && c.CanvasType != CanvasType.Default)
                {
                    // A canvas already in the map, such as the root canvas, keeps its symbol. Its
                    // children are still walked with that symbol as parent.
                    if (!state.canvasMap.TryGetValue(c.Identity, out var canvas))
                    {
                        canvas = new CanvasSymbol(this, parent, c);
                        state.canvasMap.Add(c.Identity, canvas);
                    }
                    BuildDefinitions(c, canvas, parentItem, ref args, ref state);
                }
                else if (e is ICompound compound2)
                {
                    // Definitions inside other compounds keep the same parentItem. Their parent is
                    // a reference symbol for the patch or canvas, or the current parent for any
                    // other compound.
                    PatchedSymbol? newParent = parent;
                    if (compound2 is IPatch p)
                    {
                        newParent = new PatchReferenceSymbol(parent, p);
                    }
                    else if (compound2 is ICanvas canvasCompound)
                    {
                        newParent = new CanvasReferenceSymbol(parent, canvasCompound);
                    }
                    BuildDefinitions(compound2, newParent, parentItem, ref args, ref state);
                }
            }
        }

        /// <summary>
        /// A mutable box, so a counter stored in the dictionary can be incremented in place.
        /// </summary>
        private sealed class Ref<T>
        {
            public T Value = default!;
        }

        /// <summary>
        /// Inputs that stay fixed for the whole walk. It is passed by ref, so every recursion level
        /// shares the same struct instance.
        /// </summary>
        private struct BuildArguments
        {
            public CancellationToken token;
            public ChangeSet? changeSet;
            public DocSymbols owner;
            public IDocument document;
        }

        /// <summary>
        /// Collections shared by the whole walk. The constructor takes definitionMap and canvasMap
        /// from it once the walk has finished.
        /// </summary>
        private struct BuildState
        {
            public Dictionary<Category, Ref<int>> localIds;
            public Dictionary<uint, BuildItem> definitionMap;
            public DocSymbols? previousDocument;
            public Dictionary<uint, CanvasSymbol> canvasMap;
        }

        /// <summary>
        /// Base class for dependency symbols. References are computed once from GetReferencesCore.
        /// A dependency is resolvable when that yields any source, and an unresolvable dependency
        /// counts as unused. FilePath comes from the subclass's GetFilePath and becomes an empty
        /// string when that returns null.
        /// </summary>
        internal abstract class DependencySymbol(DocSymbols parent, IDependency green) : PatchedNamedSymbol(parent, green), IDependencySymbol
        {
            public new DocSymbols? Parent => FParent as DocSymbols;

            public new IDependency? Element => FElement as IDependency;

            public string Location => Element.Location;

            public bool IsForward => Element.IsForward;
            public virtual bool IsFriend => Element.IsFriend;

            ImmutableArray<ISymbolSource> FReferences;
            string? FName;

            /// <summary>
            /// The name is the last path segment of the location.
            /// </summary>
            public override string Name => InterlockedHelper.CacheNoLock(ref FName, () => Path.GetFileName(Location));

            public ImmutableArray<ISymbolSource> References => FReferences.IsDefault
                ? InterlockedHelper.Init(ref FReferences, GetReferencesCore())
                : FReferences;

            protected abstract string? GetFilePath(string locationPath);

            string? filePath;
            /// <summary>
            /// An empty string means no file was found; subclasses test for it with IsNullOrEmpty.
            /// </summary>
            public string FilePath =>
                this.filePath ??
                InterlockedHelper.Init(ref this.filePath, GetFilePath(Location) ?? string.Empty);

            /// <summary>
            /// The first referenced source that is a document, or null if there is none.
            /// </summary>
            public DocSymbols? ReferencedDocument => References.OfType<DocSymbols>().FirstOrDefault();

            public virtual bool IsResolvable => References.Any();

            internal abstract override void CollectMessages(MessageCollectionContext context);

            public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit((IDependencySymbol)this);

            public override ElementKind Kind => ElementKind.None;

            protected override bool GetIsUnused() => !IsResolvable;

            /// <summary>
            /// By default, asks the provider for a source at FilePath and yields at most one.
            /// </summary>
            protected virtual IEnumerable<ISymbolSource> GetReferencesCore()
            {
                var s = Parent!.SymbolSourceProvider.GetSymbolSource(FilePath);
                if (s != null)
                    yield return s;
            }
        }

        /// <summary>
        /// A file-backed dependency. FilePath is the location when the compilation reports that the
        /// file exists, and empty otherwise. An empty FilePath is reported as a missing file; an
        /// existing file that yields no source is reported as a failure to load.
        /// </summary>
        private abstract class FileDependencySymbol : DependencySymbol, IFileDependencySymbol
        {
            public FileDependencySymbol(DocSymbols parent, IDependency green) : base(parent, green)
            {
            }

            internal override void CollectMessages(MessageCollectionContext context)
            {
                if (string.IsNullOrEmpty(FilePath))
                {
                    context.Report(NewMessage(Element, MessageSeverity.Error, $"The file \"{Location}\" doesn't exist."));
                }
                else if (!IsResolvable)
                {
                    context.Report(NewMessage(Element, MessageSeverity.Error, $"Failed to load \"{FilePath}\""));
                }
            }

            protected override string? GetFilePath(string locationPath)
            {
                if (Parent!.Compilation.FileExists(locationPath))
                    return locationPath;

                return null;
            }
        }

        /// <summary>
        /// A dependency on another .vl document. It yields that document's symbols when the
        /// compilation has them and they are not precompiled. Otherwise, if a package's main
        /// document reaches the file, it yields the symbol source for that package's VL assembly,
        /// when the package has one and the provider finds it.
        /// </summary>
        private sealed class DocumentDependencySymbol(DocSymbols parent, IDependency green) : FileDependencySymbol(parent, green), IDocumentDependencySymbol
        {
            protected override IEnumerable<ISymbolSource> GetReferencesCore()
            {
                var doc = Parent!.Compilation.GetDocSymbols(FilePath);
                if (doc != null && !doc.IsPreCompiled)
                {
                    yield return doc;
                }
                else
                {
                    // We allow to reference package documents directly
                    var symbolSourceProvider = this.DocSymbols.SymbolSourceProvider;
                    if (symbolSourceProvider.LockFileResolver.PackageProvider.TryGetPackageWhoseMainDocReaches(FilePath, out var package))
                    {
                        var assemblyName = package.VLAssembly?.FullName;
                        if (assemblyName != null)
                        {
                            var ss = symbolSourceProvider.GetSymbolSource(assemblyName);
                            if (ss != null)
                                yield return ss;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A project dependency. FilePath is always the location itself, so the base class's
        /// missing-file error can only fire for an empty location. An unresolvable project gets
        /// both the base class's error and the compile error added here. A resolvable project
        /// instead forwards the messages of its sources that flow to the parent and are not
        /// follow-ups.
        /// </summary>
        private class ProjectDependencySymbol(DocSymbols parent, IProjectDependency green) : FileDependencySymbol(parent, green), IProjectDependencySymbol
        {
            public new IProjectDependency? Element => FElement as IProjectDependency;

            protected override string? GetFilePath(string locationPath)
            {
                return locationPath;
            }

            internal override void CollectMessages(MessageCollectionContext context)
            {
                base.CollectMessages(context);
                if (!IsResolvable)
                {
                    context.Report(NewMessage(Element, MessageSeverity.Error, $"Failed to load or compile"));
                }
                else
                {
                    foreach (var src in References)
                    {
                        foreach (var m in src.Messages)
                        {
                            if (m.FlowToParent && !m.IsFollowUp)
                                context.Report(this.CreateMessage(m.Severity, m.What, m.Why, m.How, m.Ignore));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// An assembly dependency. FilePath is the element's resolved assembly file, or empty, and
        /// the dependency always counts as a friend. A warning is added when the first referenced
        /// source is an assembly source loaded from a different path, compared case-insensitively.
        /// </summary>
        private sealed class AssemblyDependencySymbol(DocSymbols parent, IAssemblyDependency green) : FileDependencySymbol(parent, green)
        {
            public new IAssemblyDependency? Element => FElement as IAssemblyDependency;

            public override bool IsFriend => true;

            internal override void CollectMessages(MessageCollectionContext context)
            {
                base.CollectMessages(context);

                // Add a warning if the loaded assembly is a different one
                var path = (References.ElementAtOrDefault(0) as AssemblySymbolSource)?.FilePath;
                if (path != null && !string.Equals(path, FilePath, StringComparison.OrdinalIgnoreCase))
                    context.Report(NewMessage(Element, MessageSeverity.Warning, $"The file referenced (R) is different from the file currently loaded (L):{Environment.NewLine}R: {FilePath}{Environment.NewLine}L: {path}"));
            }

            protected override string? GetFilePath(string locationPath)
            {
                return Element.ResolvedAssemblyFile ?? string.Empty;
            }
        }

        /// <summary>
        /// A NuGet package dependency. It is resolvable exactly when the element has a resolved
        /// package, regardless of References. A resolved package that is not a VL package makes the
        /// dependency a friend.
        /// </summary>
        private sealed class NugetDependencySymbol(DocSymbols parent, IPackageDependency green) : DependencySymbol(parent, green), IPackageDependencySymbol
        {
            public new IPackageDependency? Element => FElement as IPackageDependency;

            public string PackageId => Element.PackageId;

            public NuGet.Versioning.NuGetVersion Version => Element.Version;

            public PackageInfo? ResolvedPackage => Element.Package;

            public override bool IsResolvable => ResolvedPackage != null;

            public override bool IsFriend
            {
                get
                {
                    return (ResolvedPackage != null && !ResolvedPackage.IsVLPackage) || base.IsFriend;
                }
            }

            internal override void CollectMessages(MessageCollectionContext context)
            {
                // Information and Minimal map to Info; any other level, such as Debug or Verbose,
                // maps to None.
                static MessageSeverity ToMessageSeverity(NuGet.Common.LogLevel l)
                {
                    switch (l)
                    {
                        case NuGet.Common.LogLevel.Information:
                        case NuGet.Common.LogLevel.Minimal:
                            return MessageSeverity.Info;
                        case NuGet.Common.LogLevel.Warning:
                            return MessageSeverity.Warning;
                        case NuGet.Common.LogLevel.Error:
                            return MessageSeverity.Error;
                        default:
                            return MessageSeverity.None;
                    }
                }

                // Add warnings about package restore if any
                foreach (var m in Element.PackageRestoreMessages)
                    context.Report(NewMessage(Element, ToMessageSeverity(m.Level), m.Message));

                // If the package restore failed, then there is no point of going further by adding further
                // messages (they would not be helpful)
                if (!string.IsNullOrEmpty(Element.PackageResolveError))
                {
                    context.Report(NewMessage(Element, MessageSeverity.Error, Element.PackageResolveError));
                    return;
                }

                // Add an error if the resolve process could not find the symbol source - shouldn't happen
                if (!IsResolvable)
                    context.Report(NewMessage(Element, MessageSeverity.Error, "Can't find internal symbol source"));
            }

            /// <summary>
            /// FilePath is the package path or empty; the overridden reference lookup below does
            /// not use it.
            /// </summary>
            protected override string? GetFilePath(string locationPath)
            {
                return Element.Package?.PackagePath ?? string.Empty;
            }

            protected override bool GetIsUnused() => base.GetIsUnused() || !IsResolvable;

            /// <summary>
            /// Order of preference: the package's document symbols, when it is a VL package and
            /// they are not precompiled; then the source for the package's VL assembly, falling
            /// back to every source for the package identity when the provider has none by that
            /// name; and, with no VL assembly, every source for the identity. An unresolved package
            /// yields nothing.
            /// </summary>
            protected override IEnumerable<ISymbolSource> GetReferencesCore()
            {
                if (this.ResolvedPackage is { } package)
                {
                    var symbolSourceProvider = this.DocSymbols.SymbolSourceProvider;
                    if (package.IsVLPackage)
                    {
                        var doc = Parent!.Compilation.GetDocSymbols(package.DocumentFile.FullName);
                        if (doc is not null && !doc.IsPreCompiled)
                        {
                            yield return doc;
                            yield break;
                        }
                    }

                    var assemblyName = package.VLAssembly?.FullName;
                    if (assemblyName != null)
                    {
                        var ss = symbolSourceProvider.GetSymbolSource(assemblyName);
                        if (ss != null)
                            yield return ss;
                        else
                            foreach (var s in symbolSourceProvider.GetSymbolSources(package.Identity))
                                yield return s;

                        yield break;
                    }

                    foreach (var s in symbolSourceProvider.GetSymbolSources(package.Identity))
                        yield return s;
                }
            }
        }

        /// <summary>
        /// Resolves to the document's available node factory whose Id equals the location, wrapped
        /// as a node-factory symbol source tagged with the document's package. It always counts as
        /// a friend, and when it cannot be resolved it reports that the factory was not found.
        /// </summary>
        private sealed class NodeFactoryDependencySymbol(DocSymbols parent, INodeFactoryDependency green) : DependencySymbol(parent, green), INodeFactoryDependencySymbol
        {
            public override bool IsFriend => true;

            protected override string? GetFilePath(string locationPath)
            {
                return locationPath;
            }

            internal override void CollectMessages(MessageCollectionContext context)
            {
                if (!IsResolvable)
                {
                    context.Report(NewMessage(Element, MessageSeverity.Error, $"Node factory {Element.Location} not found."));
                }
                else
                {
                    foreach (var src in References)
                    {
                        foreach (var m in src.Messages)
                        {
                            if (m.FlowToParent && !m.IsFollowUp)
                                context.Report(this.CreateMessage(m.Severity, m.What, m.Why, m.How, m.Ignore));
                        }
                    }
                }
            }

            protected override IEnumerable<ISymbolSource> GetReferencesCore()
            {
                var factory = Parent.AvailableNodeFactories.FirstOrDefault(f => f.Id == Element.Location);
                if (factory != null)
                {
                    yield return factory.ToSymbolSource(Parent.SymbolSourceProvider, Parent.Package, SymbolSourceKind.NodeFactory);
                }
            }
        }
    }
}
