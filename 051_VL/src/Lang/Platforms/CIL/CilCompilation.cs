/*
 * Turns a PreCompilation of VL patches into emitted, loaded CLR code, and answers lookups between
 * VL symbols, CCI metadata and reflection objects. Construction walks every definition reachable
 * from the explicit, implicit and static entry points. It marks definitions that changed against a
 * previous compilation as invalid, wraps each document's share in a CilDocument, then emits,
 * verifies and loads all types through a DynamicLoader whose reflection mapper falls back to the
 * previous compilation's mapper. Module service registration runs before and after loading. With*
 * methods return a derived compilation, or this one when nothing changed; lookups are cached in
 * immutable dictionaries, and reflection-mapper access is serialized by locking the instance.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Reactive.Linq;
using System.Reflection.Emit;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Cci.Immutable;
using Microsoft.Cci.MutableCodeModel;
using Microsoft.Cci.ReflectionEmitter;
using VL.Core;
using VL.Lang.PatchGraph;
using VL.Lang.Symbols;
using VL.Lang.Platforms.CIL.Cci;
using VL.Model;
using Microsoft.Cci;
using Microsoft.Cci.MetadataReader;
using VL.UI.Core;
using VL.Core.CompilerServices;
using LinqExpression = System.Linq.Expressions.Expression;

namespace VL.Lang.Platforms.CIL
{
    /// <summary>
    /// Besides compiling, the instance is the CCI assembly unit of the emitted code. Its
    /// CilDocuments act as the member modules and files, its identity is named after Age, and most
    /// PE-level module properties throw NotSupportedException.
    /// </summary>
    [DebuggerDisplay(nameof(CilCompilation))]
    public sealed class CilCompilation : IAssembly, ITargetCompilation
    {
        /// <summary>
        /// Mapper of the compilation this one was derived from. The new CilReflectionMapper is
        /// chained to it so that types and members already loaded earlier resolve to the same CLR
        /// objects. It is set to null once loading succeeds.
        /// </summary>
        private CilReflectionMapper FPreviousMapper;
        private DynamicLoader FDynamicLoader;
        /// <summary>
        /// Suffix counter for GetUniqueName; it is incremented with Interlocked so concurrent
        /// callers get distinct suffixes.
        /// </summary>
        private int FNameCount;

        /// <summary>
        /// Shared by all instances. Each constructor takes the next value as its Age, which also
        /// makes the dynamic assembly name distinct per compilation.
        /// </summary>
        private static int FGlobalAge;

        /// <summary>
        /// Every definition visited while collecting, not only the patched ones kept per document;
        /// CreateDynamicLoader registers all concrete types among them in the registry.
        /// </summary>
        private HashSet<IDefinitionSymbol> FSeenDefinitions;
        private readonly string FExportDir;

        /// <summary>
        /// Type-bound operations grouped by containing type. A compilation derived from this one
        /// compares its own grouping against this to find types whose member set changed.
        /// </summary>
        private ILookup<IConcreteTypeSymbol, IOperationDefinitionSymbol> FMemberOperationsLookup;

        private AssemblyIdentity FIdentity;
        private RootUnitNamespace FUnitNamespaceRoot;

        public CilCompilation(Platform platform, PreCompilation compilation, params uint[] entryPointIds)
            : this(platform, compilation, CompilationOptions.Default, CancellationToken.None, null, entryPointIds.ToImmutableHashSet())
        {
        }

        /// <summary>
        /// The order of steps matters: DocumentMap must exist before CreateDynamicLoader, which
        /// maps and emits every document. Service registration first runs against a plain system
        /// VLFactory, because the loaded factories do not exist yet. It runs again once the
        /// assembly builder provides the real system and user factories.
        /// </summary>
        public CilCompilation(
            Platform platform,
            PreCompilation compilation,
            CompilationOptions options,
            CancellationToken token,
            IProgress<LoadMessage> progress,
            ImmutableHashSet<uint> entryPointIds,
            CilCompilation previous = null,
            string exportDir = null)
        {
            this.Platform = platform;
            this.Compilation = compilation;
            this.Options = options;
            this.EntryPointIds = entryPointIds;
            // Interlocked keeps ages unique even when compilations are built on several threads at
            // once.
            this.Age = Interlocked.Increment(ref FGlobalAge);
            // The previous compilation's loaded mapper is preferred. If that compilation has no
            // loader, the mapper it inherited itself is carried forward instead.
            this.FPreviousMapper = previous?.FDynamicLoader?.Mapper as CilReflectionMapper ?? previous?.FPreviousMapper;
            FExportDir = exportDir;

            // StaticFactory keeps this first factory for good, while SystemFactory is replaced
            // below by the one created from the emitted assembly.
            var systemFactory = new VLFactory() { Domain = FactoryDomain.System };

            SystemFactory = systemFactory;
            StaticFactory = systemFactory;

            DocumentMap = CreateDocumentMap(previous, token);
            
            NameProvider = new Cci.NameProvider(Platform.Host.NameTable);

            CallStaticEntryPointsOfAssemblies(StaticFactory);

            FDynamicLoader = CreateDynamicLoader(token, progress);

            // The factories come from the assembly builder, so they can see the emitted registry
            // type. Their Domain is set after creation.
            SystemFactory = FDynamicLoader.AssemblyBuilder.GetVLFactory(this, compilation.GlobalDoc);
            SystemFactory.Domain = FactoryDomain.System;

            UserFactory = FDynamicLoader.AssemblyBuilder.GetVLFactory(this, compilation.GlobalDoc);
            UserFactory.Domain = FactoryDomain.UserTime;

            // Each call starts with a fresh set of seen modules, so every module's registration
            // method runs once per factory.
            CallStaticEntryPointsOfAssemblies(SystemFactory);
            CallStaticEntryPointsOfAssemblies(UserFactory);
        }

        IVLFactory ITargetCompilation.SystemFactory => SystemFactory;
        
        public int Age { get; }
        public Platform Platform { get; }
        public PreCompilation Compilation { get; }
        public CompilationOptions Options { get; }
        public bool IsRuntimeSupportEnabled => Options.IsRuntimeSupportEnabled;
        public bool CollectValuesOnStack => Options.CollectValuesOnStack;
        public NameProvider NameProvider { get; }

        public IVLFactory StaticFactory { get; }
        public ImmutableHashSet<uint> EntryPointIds { get; }
        public Importer Importer => Platform.Importer;
        public ISolution Solution => Compilation.Solution;
        public HostEnvironment CciHost => Platform.Host;
        public PlatformType PlatformType => CciHost.PlatformType;

        /// <summary>
        /// Implicit entry points come first. The same definition can appear in both sequences; the
        /// collection walk visits it only once, through its seen set.
        /// </summary>
        public IEnumerable<IDefinitionSymbol> EntryPoints => ImplicitEntryPoints.Concat(ExplicitEntryPoints);

        /// <summary>
        /// Identities of implicit entry points that no longer resolve to a top-level definition are
        /// dropped, not reported.
        /// </summary>
        internal IEnumerable<IPatchedTopLevelDefinitionSymbol> ImplicitEntryPoints => Compilation
            .ImplicitEntryPoints
            .Select(c => Compilation.GetTopLevelDefinition((NodeId)c.Identity))
            .Where(definition => definition != null);

        /// <summary>
        /// Lazily resolves EntryPointIds on each enumeration; identities without a top-level
        /// definition are skipped.
        /// </summary>
        internal IEnumerable<IPatchedTopLevelDefinitionSymbol> ExplicitEntryPoints
        {
            get
            {
                foreach (var identity in EntryPointIds)
                {
                    var definition = Compilation.GetTopLevelDefinition((NodeId)identity);
                    if (definition != null)
                        yield return definition;
                }
            }
        }

        /// <summary>
        /// One seen set is shared across all documents in build order, so a module referenced by
        /// several documents is registered once.
        /// </summary>
        private void CallStaticEntryPointsOfAssemblies(IVLFactory factory)
        {
            var seenModules = new HashSet<ModuleSymbolSource>();
            foreach (var document in Compilation.GetDocumentsInBuildOrder())
            {
                CallStaticEntryPointsOfAssemblies(factory, seenModules, document);
            }
        }

        private void CallStaticEntryPointsOfAssemblies(IVLFactory factory, HashSet<ModuleSymbolSource> seenModules, DocSymbols document)
        {
            // Only file dependencies whose remote symbol source is a ModuleSymbolSource are
            // considered; other dependency kinds are ignored.
            foreach (var m in document.Dependencies.OfType<IFileDependencySymbol>().Select(d => d.RemoteSymbolSource).OfType<ModuleSymbolSource>())
            {
                if (seenModules.Add(m))
                {
                    // Does this assembly have any entry point?
                    var method = m.RegisterServicesMethod;
                    if (method != null)
                        TryCallRegisterServices(factory, method);
                }
            }
        }

        /// <summary>
        /// Walks documents in build order. It first runs module registrations, then invokes each
        /// document's own static entry points against the system factory for system documents, or
        /// the user factory otherwise.
        /// </summary>
        public void CallStaticEntryPoints()
        {
            var seenModules = new HashSet<ModuleSymbolSource>();
            foreach (var document in Compilation.GetDocumentsInBuildOrder())
            {
                CallStaticEntryPointsOfAssemblies(SystemFactory, seenModules, document);
                CallStaticEntryPointsOfAssemblies(UserFactory, seenModules, document);

                foreach (var entryPoint in document.GetStaticEntryPoints())
                {
                    TryCallRegisterServices(entryPoint, document, document.IsSystemDoc ? SystemFactory : UserFactory);
                }
            }
        }

        /// <summary>
        /// Entry points that do not map to a CLR method are skipped silently.
        /// </summary>
        private void TryCallRegisterServices(IOperationDefinitionSymbol entryPoint, DocSymbols document, IVLFactory factory)
        {
            var method = GetClrMethod(entryPoint);
            if (method != null)
            {
                TryCallRegisterServices(factory, method);
            }
        }

        /// <summary>
        /// Only static methods with exactly one parameter of type IVLFactory are invoked. Any other
        /// signature is ignored. A thrown exception is reported through RuntimeGraph rather than
        /// rethrown, so the remaining registrations still run.
        /// </summary>
        private static void TryCallRegisterServices(IVLFactory factory, MethodBase method)
        {
            // The entry point takes an argument? Could be static ServiceRegistry.RegisterService(IVLFactory f) i.e. we check for a compatible signature
            var ps = method.GetParameters();
            if (ps.Length == 1 && ps[0].ParameterType == typeof(IVLFactory))
            {
                try
                {
                    // Call it!
                    method.Invoke(null, new object[] { factory });
                }
                catch (Exception e)
                {
                    // Couldn't invoke due to an exception
                    RuntimeGraph.ReportException(e);
                }
            }
        }

        /// <summary>
        /// The node identity is added to the entry point set, and the result goes through
        /// WithEntryPoints, which decides whether a new compilation is needed.
        /// </summary>
        public CilCompilation AddEntryPoint(Model.Node entryPoint)
        {
            return WithEntryPoints(EntryPointIds.Add((uint)entryPoint.Identity));
        }

        public CilCompilation RemoveEntryPoint(Model.Node entryPoint)
        {
            return WithEntryPoints(EntryPointIds.Remove((uint)entryPoint.Identity));
        }

        public CilCompilation WithEntryPoints(params uint[] entryPoints)
        {
            return WithEntryPoints((IEnumerable<uint>)entryPoints);
        }

        public CilCompilation WithEntryPoints(IEnumerable<Node> entryPoints)
        {
            return WithEntryPoints(entryPoints.Select(e => (uint)e.Identity));
        }

        /// <summary>
        /// A new compilation derived from this one is built only when ResetContents returns a
        /// different set instance. It has no cancellation and no progress reporting, and keeps the
        /// same export directory; otherwise this instance is returned.
        /// </summary>
        public CilCompilation WithEntryPoints(IEnumerable<uint> entryPoints)
        {
            var newEntryPoints = EntryPointIds.ResetContents(entryPoints);
            if (newEntryPoints != EntryPointIds)
                return new CilCompilation(this.Platform, Compilation, Options, CancellationToken.None, null, newEntryPoints, this, FExportDir);
            return this;
        }

        /// <summary>
        /// Cache keyed by the unforwarded, unscoped VL type; only lookups with an empty parameter
        /// map and the System.Object fallback are stored here.
        /// </summary>
        ImmutableDictionary<ITypeSymbol, ITypeReference> FVlToCciTypeMap = ImmutableDictionary<ITypeSymbol, ITypeReference>.Empty;
        /// <summary>
        /// Maps a CCI type's interned key to its CLR type, filled by GetClrType(ITypeSymbol, Type).
        /// </summary>
        ImmutableDictionary<uint, Type> FCciToClrTypeMap = ImmutableDictionary<uint, Type>.Empty;
        public readonly ILocalScopeProvider LocalScopeProvider = new CciLocalScopeProvider();
        /// <summary>
        /// Delegates built by CreateDelegate, one per MethodInfo, filled through GetDelegate.
        /// </summary>
        ImmutableDictionary<MethodInfo, Func<object[], object[]>> FCompiledMethods = ImmutableDictionary<MethodInfo, Func<object[], object[]>>.Empty;
        public readonly ISourceLocationProvider SourceLocationProvider = new CciSourceLocationProvider();
        /// <summary>
        /// Emitted default-value creators for concrete types whose DefaultValue operation has no
        /// CLR method.
        /// </summary>
        ImmutableDictionary<ITypeSymbol, Func<object>> FDefaultValueCreators = ImmutableDictionary<ITypeSymbol, Func<object>>.Empty;
        /// <summary>
        /// Emitted value creators for concrete types whose CreateValue operation has no CLR method.
        /// </summary>
        ImmutableDictionary<ITypeSymbol, Func<NodeContext, object>> FValueCreators = ImmutableDictionary<ITypeSymbol, Func<NodeContext, object>>.Empty;

        /// <summary>
        /// Built once in the constructor. Keys are compared with DocSymbols.ByIdentityComparer, so
        /// a newer DocSymbols of the same document finds the same entry.
        /// </summary>
        internal IReadOnlyDictionary<DocSymbols, CilDocument> DocumentMap { get; }
        internal IEnumerable<CilDocument> Documents => DocumentMap.Values;

        /// <summary>
        /// The cast holds because CreateDynamicLoader always builds the loader with a
        /// CilReflectionMapper.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        CilReflectionMapper ReflectionMapper => (CilReflectionMapper)DynamicLoader.Mapper;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        DynamicLoader DynamicLoader => FDynamicLoader;

        /// <summary>
        /// Works in three phases. First it collects the patched definitions reachable from all
        /// entry points, recording every visited definition and any found invalid. Next, given a
        /// previous compilation, it invalidates types whose member operations changed and re-walks
        /// so dependents become invalid too. Last, it builds one CilDocument per document symbol.
        /// Cancellation ends any loop early and leaves a partial result.
        /// </summary>
        Dictionary<DocSymbols, CilDocument> CreateDocumentMap(CilCompilation previous, CancellationToken token)
        {
            // Extract final set of patched definitions based on entry points
            var map = new HashSet<IDefinitionSymbol>();
            var seenDefinitions = new HashSet<IDefinitionSymbol>();
            var invalidSet = new HashSet<IDefinitionSymbol>();

            foreach (var entryPoint in EntryPoints.Concat(Compilation.GetStaticEntryPoints()))
            {
                if (token.IsCancellationRequested)
                    break;

                StartCollectNeededPatchedDefinitions(entryPoint, map, seenDefinitions, invalidSet, token);
            }

            // Calculate which types have been changed
            var operations = map.OfType<IOperationDefinitionSymbol>().ToImmutableArray()
                .Where(o => o.IsBoundToType && !o.ContainingType.IsForward());
            var membersLookup = FMemberOperationsLookup = operations.ToLookup(o => o.ContainingType);
            var previousMembersLookup = previous?.FMemberOperationsLookup;

            // Check which types contain previous/new members
            if (previousMembersLookup != null && !token.IsCancellationRequested)
            {
                var types = map.OfType<IConcreteTypeSymbol>();
                foreach (var type in types)
                {
                    // A type counts as changed only if it had members before and the sets differ.
                    // Example: previous {A, B} and now {A} invalidates the type, while previous {}
                    // and now {A} does not.
                    var previousMembers = previousMembersLookup[type].ToHashSet();
                    if (previousMembers.Count > 0 && !previousMembers.SetEquals(membersLookup[type]))
                        invalidSet.Add(type);
                }

                if (invalidSet.Any())
                {
                    // For the re-walk the seen set is cleared so every definition is visited
                    // again. An empty target set keeps the collected map unchanged, while reaching
                    // an invalid definition still marks its dependents through Invalidate.
                    seenDefinitions.Clear();
                    var emptySet = new HashSet<IDefinitionSymbol>();
                    foreach (var definition in map)
                    {
                        if (token.IsCancellationRequested)
                            break;

                        CollectNeededPatchedDefinitions(definition, emptySet, seenDefinitions, invalidSet, token);
                    }
                }
            }

            var result = new Dictionary<DocSymbols, CilDocument>(DocSymbols.ByIdentityComparer);
            // Definitions grouped by document; a document without collected definitions gets an
            // empty sequence from the lookup.
            var mapPerDoc = map.ToLookup(d => d.DocSymbols, DocSymbols.ByIdentityComparer);

            foreach (var documentSymbol in Compilation.DocumentSymbols)
            {
                if (token.IsCancellationRequested)
                    break;

                // The matching CilDocument of the previous compilation is looked up through that
                // compilation's own map; it is null for a new document or when there is no
                // previous compilation.
                var previousDocument = previous?.GetDocument(documentSymbol);
                var document = new CilDocument(this, documentSymbol, mapPerDoc[documentSymbol], invalidSet, previousDocument);
                result.Add(documentSymbol, document);
            }

            // Remember seen definitions for potential reuse
            FSeenDefinitions = seenDefinitions;

            return result;
        }

        /// <summary>
        /// Entry points may be generic, so processes and nodes are first closed in their own
        /// document before being walked. A process contributes its initializer and runner, a node
        /// its closed self, and a type recurses into each of its operation definitions. Definitions
        /// that cannot be closed are only traced; other kinds are ignored.
        /// </summary>
        private static void StartCollectNeededPatchedDefinitions(IDefinitionSymbol definition, HashSet<IDefinitionSymbol> set, HashSet<IDefinitionSymbol> seenDefinitions, HashSet<IDefinitionSymbol> invalidSet, CancellationToken token)
        {
            if (definition is IProcessDefinitionSymbol process)
            {
                var closedProcess = process.GetClosedOrDefault(definition.DocSymbols) as IProcessDefinitionSymbol;
                if (closedProcess != null)
                {
                    CollectNeededPatchedDefinitions(closedProcess.Initializer, set, seenDefinitions, invalidSet, token);
                    CollectNeededPatchedDefinitions(closedProcess.Runner, set, seenDefinitions, invalidSet, token);
                }
                else
                    Trace.TraceError($"Can't close the generic process {process}.");
            }
            else if (definition is INodeDefinitionSymbol node)
            {
                var closedNode = node.GetClosedOrDefault(definition.DocSymbols);
                if (closedNode != null)
                    CollectNeededPatchedDefinitions(closedNode, set, seenDefinitions, invalidSet, token);
                else
                    Trace.TraceError($"Can't close the generic node {node}.");
            }
            else if (definition is IConcreteTypeSymbol type)
            {
                foreach (var member in type.OperationDefinitions)
                {
                    StartCollectNeededPatchedDefinitions(member, set, seenDefinitions, invalidSet, token);
                }
            }
        }

        /// <summary>
        /// Dispatches an already closed definition to the typed walks below and discards their
        /// results; a process contributes both its initializer and runner.
        /// </summary>
        static void CollectNeededPatchedDefinitions(IDefinitionSymbol definition, HashSet<IDefinitionSymbol> set, HashSet<IDefinitionSymbol> seenDefinitions, HashSet<IDefinitionSymbol> invalidSet, CancellationToken token)
        {
            if (definition is IProcessDefinitionSymbol process)
            {
                CollectNeededPatchedDefinitions(process.Initializer, set, seenDefinitions, invalidSet, token);
                CollectNeededPatchedDefinitions(process.Runner, set, seenDefinitions, invalidSet, token);
            }
            else if (definition is INodeDefinitionSymbol node)
                CollectNeededPatchedDefinitions(node, set, seenDefinitions, invalidSet, token);
            else if (definition is IConcreteTypeSymbol type)
                CollectNeededPatchedDefinitions(type, set, seenDefinitions, invalidSet, token);
        }

        /// <summary>
        /// Walks every symbol of a patch: used nodes, pins and pads. It returns true as soon as any
        /// reached definition is invalid, so the caller can invalidate itself, and it stops walking
        /// the rest of the patch at that point.
        /// </summary>
        static bool CollectNeededPatchedDefinitions(IPatchSymbol patch, HashSet<IDefinitionSymbol> set, HashSet<IDefinitionSymbol> seenDefinitions, HashSet<IDefinitionSymbol> invalidSet, CancellationToken token)
        {
            if (token.IsCancellationRequested)
                return false;

            foreach (var symbol in patch.Symbols)
            {
                switch (symbol)
                {
                    case INodeSymbol node:
                        if (!node.IsUnused)
                        {
                            var definition = node.NodeDefinition;
                            // An inlinable node's body is walked in place of the node definition
                            // itself, since its contents are compiled into the surrounding patch.
                            if (ImplementationHelpers.CanInline(node))
                            {
                                // Collect the contents of the inlined node as they will become part of the root patch
                                if (CollectNeededPatchedDefinitions((definition as IOperationDefinitionSymbol).Body, set, seenDefinitions, invalidSet, token))
                                    return true;
                            }
                            else
                            {
                                if (CollectNeededPatchedDefinitions(definition, set, seenDefinitions, invalidSet, token))
                                    return true;
                            }

                            // Patched node starter?
                            if (node.IsRegion)
                            {
                                // Consider all inputs as variables (static variables in case of CIL) which need to hold a value
                                foreach (var input in node.InputControlPoints)
                                {
                                    if (input.OuterType is IConcreteTypeSymbol type && CollectNeededPatchedDefinitions(type, set, seenDefinitions, invalidSet, token))
                                        return true;
                                }

                                foreach (var childPatch in node.Patches)
                                {
                                    if (CollectNeededPatchedDefinitions(childPatch, set, seenDefinitions, invalidSet, token))
                                        return true;
                                }
                            }
                        }
                        break;
                    // A used pin or pad adds only its concrete data type; type parameters and
                    // other non-concrete types are skipped.
                    case IPinSymbol y:
                        if (!y.IsUnused)
                        {
                            if (y.Type is IConcreteTypeSymbol outputType && CollectNeededPatchedDefinitions(outputType, set, seenDefinitions, invalidSet, token))
                                return true;
                        }
                        break;
                    case IPadSymbol y:
                        if (!y.IsUnused)
                        {
                            if (y.Type is IConcreteTypeSymbol inputType && CollectNeededPatchedDefinitions(inputType, set, seenDefinitions, invalidSet, token))
                                return true;
                        }
                        break;
                }
            }

            return false;
        }

        /// <summary>
        /// A second visit of a definition answers only whether it is invalid, which also cuts
        /// cycles. Unused definitions stay in the seen set but are not walked. A patched definition
        /// enters the result set before its dependencies are walked, so it remains there even when
        /// one of them turns out invalid.
        /// </summary>
        static bool CollectNeededPatchedDefinitions(INodeDefinitionSymbol definition, HashSet<IDefinitionSymbol> set, HashSet<IDefinitionSymbol> seenDefinitions, HashSet<IDefinitionSymbol> invalidSet, CancellationToken token)
        {
            if (definition == null || definition.IsDummy())
                return false;

            if (token.IsCancellationRequested)
                return false;

            if (!seenDefinitions.Add(definition))
                return invalidSet.Contains(definition);

            if (definition.IsUnused)
                return false;

            // For an inlinable operation the body is walked here as well as at the end;
            // definitions reached the first time are already seen on the second pass.
            if (definition is IOperationDefinitionSymbol operation && ImplementationHelpers.CanInline(operation))
            {
                // Collect the contents of the inlined node as they will become part of the root patch
                if (CollectNeededPatchedDefinitions(operation.Body, set, seenDefinitions, invalidSet, token))
                    return Invalidate(definition, invalidSet);
            }

            if (definition.IsPatched)
                set.Add(definition);

            foreach (var data in definition.Inputs)
            {
                if (data.Type is IConcreteTypeSymbol type && CollectNeededPatchedDefinitions(type, set, seenDefinitions, invalidSet, token))
                    return Invalidate(definition, invalidSet);
            }

            foreach (var data in definition.Outputs)
            {
                if (data.Type is IConcreteTypeSymbol type && CollectNeededPatchedDefinitions(type, set, seenDefinitions, invalidSet, token))
                    return Invalidate(definition, invalidSet);
            }

            if (definition is IOperationDefinitionSymbol o && CollectNeededPatchedDefinitions(o.Body, set, seenDefinitions, invalidSet, token))
                return Invalidate(definition, invalidSet);

            return false;
        }

        /// <summary>
        /// For a type, the CreateValue and DefaultValue operations and its concrete type arguments
        /// are walked first. Nested types bound to a type and anonymous types stop after that. A
        /// patched type is added once; only on that first addition are its interfaces, field types
        /// and non-generic member operations walked.
        /// </summary>
        static bool CollectNeededPatchedDefinitions(IConcreteTypeSymbol definition, HashSet<IDefinitionSymbol> set, HashSet<IDefinitionSymbol> seenDefinitions, HashSet<IDefinitionSymbol> invalidSet, CancellationToken token)
        {
            if (definition == null || definition.IsDummy())
                return false;

            if (token.IsCancellationRequested)
                return false;

            if (!seenDefinitions.Add(definition))
                return invalidSet.Contains(definition);

            if (definition.IsUnused)
                return false;

            if (CollectNeededPatchedDefinitions(definition.CreateValue, set, seenDefinitions, invalidSet, token))
                return Invalidate(definition, invalidSet);
            if (CollectNeededPatchedDefinitions(definition.DefaultValue, set, seenDefinitions, invalidSet, token))
                return Invalidate(definition, invalidSet);

            foreach (var arg in definition.Arguments.OfType<IConcreteTypeSymbol>())
            {
                if (CollectNeededPatchedDefinitions(arg, set, seenDefinitions, invalidSet, token))
                    return Invalidate(definition, invalidSet);
            }

            // Only collect nested types if they have not been bound to type.
            // Nested types of classes are emitted and rewritten as part of compiling the containing type.
            // Auxiliary class symbols are rewritten after compiling their containing class.
            if (definition.IsNested && definition.IsBoundToType)
                return false;

            if (definition is AnonymousTypeSymbol)
                return false;

            // set.Add returning false means the type was already collected, so its members are not
            // walked again.
            if (definition.IsPatched && set.Add(definition))
            {
                foreach (var i in definition.Interfaces)
                {
                    if (CollectNeededPatchedDefinitions(i, set, seenDefinitions, invalidSet, token))
                        return Invalidate(definition, invalidSet);
                }

                // Also collect all fields of the containing type
                foreach (var field in definition.Fields)
                {
                    if (field.Type is IConcreteTypeSymbol type && CollectNeededPatchedDefinitions(type, set, seenDefinitions, invalidSet, token))
                        return Invalidate(definition, invalidSet);
                }

                // Also collect all methods of the containing type
                foreach (var member in definition.OperationDefinitions)
                {
                    if (!member.IsGeneric && CollectNeededPatchedDefinitions(member, set, seenDefinitions, invalidSet, token))
                        return Invalidate(definition, invalidSet);
                }
            }

            return false;
        }

        /// <summary>
        /// Adds the definition and spreads invalidity upward. A type-bound node invalidates its
        /// containing type, and a type invalidates its creator operations and, if nested, its
        /// containing type. The return value is true in every case, so callers can write return
        /// Invalidate(...). Example: invalidating method M bound to type T adds M, then T, then T's
        /// CreateValue and DefaultValue. Those in turn reach T, which is already present, so the
        /// recursion stops.
        /// </summary>
        private static bool Invalidate(IDefinitionSymbol definition, HashSet<IDefinitionSymbol> set)
        {
            if (set.Add(definition))
            {
                if (definition is INodeDefinitionSymbol node && node.IsBoundToType && Invalidate(node.ContainingType, set))
                    return true;
                if (definition is IConcreteTypeSymbol t)
                {
                    Invalidate(t.CreateValue, set);
                    Invalidate(t.DefaultValue, set);
                    if (t.IsBoundToType && Invalidate(t.ContainingType, set))
                        return true;
                }
            }
            return true;
        }

        /// <summary>
        /// Emits and loads everything in order. It registers the units with the host, maps
        /// identities to builders, and reuses earlier definitions while reserving their names. It
        /// then builds the registry type, verifies all types in parallel and loads them. Afterwards
        /// it re-registers mappings, attaches the registry attribute and drops caches. The finally
        /// block removes the units from the host whether loading succeeded or not.
        /// </summary>
        DynamicLoader CreateDynamicLoader(CancellationToken token, IProgress<LoadMessage> progress)
        {
            token.ThrowIfCancellationRequested();

            DynamicLoader loader;
            try
            {
                progress?.Report(new LoadMessage(message: "Emitting"));

                // Registering this compilation and each module as the latest unit lets the host
                // resolve references to them while emitting.
                CciHost.RegisterAsLatest(this);

                var mapper = new CilReflectionMapper(this, FPreviousMapper);
                // The field is assigned before loading so queries that go through DynamicLoader
                // during emission, such as GetCciType for a patched CLR type, already see this
                // loader and its mapper.
                FDynamicLoader = loader = new DynamicLoader(
                    SourceLocationProvider,
                    LocalScopeProvider,
                    mapper,
                    ((IAssemblyReference)this).AssemblyIdentity.Name.Value,
                    FExportDir)
                {
                    DisableJitOptimizations = Settings.Default.RuntimeDisableJITOptimizations,
                    UseCollectibleAssemblies = Settings.Default.RuntimeUseCollectibleAssemblies
                };
                mapper.DefineMapping(((IAssemblyReference)this).AssemblyIdentity, loader.AssemblyBuilder);
                foreach (var module in DocumentMap.Values.Cast<IModule>())
                {
                    mapper.DefineMapping(module.ModuleIdentity, loader.ModuleBuilder);
                    CciHost.RegisterAsLatest(module);
                }

                token.ThrowIfCancellationRequested();

                // This is a deferred query, evaluated again each time it is used below: for name
                // reservation and for both registration passes.
                var createdDefinitions = Documents
                    .SelectMany(doc => doc.GetDefinitionsToReuse());

                // We need to make the generated type names unique. Colisions are caused by specialization of patched nested types.
                foreach (var t in createdDefinitions.OfType<IEmittedTypeDefinition>())
                {
                    // Reserving the reused names makes NameProvider choose different names for
                    // types emitted in this compilation.
                    NameProvider.AddExistingName(t.Name);
                }

                RegisterDefinitions(mapper, createdDefinitions);

                token.ThrowIfCancellationRequested();

                // The registry covers every concrete type seen while collecting, not just the
                // patched ones assigned to documents.
                var registry = CreateRegistry(FSeenDefinitions.OfType<IConcreteTypeSymbol>(), token);

                // Include a registry that holds some needed runtime type information
                var types = Documents.SelectMany(doc => doc.GetTypesToEmit()).StartWith(registry).ToList();

                // Provide reporting of #methods translated
                IProgress<INamedTypeDefinition> traverseProgress = null;
                if (progress != null)
                {
                    // Five progress steps are budgeted per type, and the same progress object goes
                    // to loader.Load. Example: 4 types give a total of 20, so verifying all of
                    // them reports 4/20 = 0.2; the loader's reports account for the rest. The
                    // counter uses Interlocked because reports arrive from parallel workers.
                    float totalCount = 5 * types.Count;
                    var reportCount = 0;
                    traverseProgress = new Progress<INamedTypeDefinition>(_ => progress?.Report(new LoadMessage(percentage: Interlocked.Increment(ref reportCount) / totalCount)));
                }

                var parallelOptions = new ParallelOptions { CancellationToken = token };
                try
                {
                    // Each type is traversed on its own, including method bodies, with the
                    // Verifier visiting nodes before their children.
                    Parallel.ForEach(types, parallelOptions, t =>
                    {
                        new CodeTraverser
                        {
                            PreorderVisitor = new Verifier(),
                            TraverseIntoMethodBodies = true
                        }.Traverse(t);
                        traverseProgress?.Report(t);
                    });
                }
                catch (AggregateException ae)
                {
                    // Cancellation exceptions are absorbed and any other inner exception is
                    // rethrown. ThrowIfCancellationRequested then turns a cancelled token into a
                    // single OperationCanceledException.
                    ae.Handle(inner => inner is OperationCanceledException);
                    token.ThrowIfCancellationRequested();
                }

                loader.Load(types, token, traverseProgress);

                // Mapper caches MemberInfo, but we don't need it anymore which frees resources later.
                mapper.ClearMemberMappings();

                FDynamicLoader = loader;

                // Re-register definitions after load type closures (the CLR types may not be available at first)
                RegisterDefinitions(mapper, createdDefinitions);
                // Definitions created during this compilation are mapped as well, so later lookups
                // through the mapper reach their CLR counterparts.
                RegisterDefinitions(mapper, Documents.SelectMany(doc => doc.CreatedDefinitions));

                // Finally add assembly-level attribute to map `IRegistry.Types` back to CCI
                var registryAttributeCtor = mapper.GetMethod(CciHost.RegistryAttributeCtor) as ConstructorInfo;
                var registryType = mapper.GetType(registry);
                loader.AssemblyBuilder.SetCustomAttribute(
                    new CustomAttributeBuilder(registryAttributeCtor, new object[] { registryType.FullName }));

                // We don't need these anymore and they cost quite some resources
                FPreviousMapper = mapper.Previous = null;
                foreach (var type in types.OfType<IEmittedTypeDefinition>())
                {
                    type.ReleaseCachedProperties();
                }
            }
            finally
            {
                // Cleanup global location host. Ideallly the compilation took place in its own isolated app domain.
                CciHost.RemoveUnit(((IAssemblyReference)this).AssemblyIdentity);
                foreach (var document in DocumentMap.Values)
                    CciHost.RemoveUnit(document.ModuleIdentity);
            }

            return loader;
        }

        /// <summary>
        /// Types are mapped together with all their patched members, recursively. Methods and
        /// fields are mapped to their ClrDefinition, and other definition kinds are ignored.
        /// </summary>
        private static void RegisterDefinitions(CilReflectionMapper reflectionMapper, IEnumerable<PatchedDefinition> definitions)
        {
            foreach (var d in definitions)
            {
                var t = d as PatchedNamedTypeDefinition;
                if (t != null)
                {
                    reflectionMapper.DefineMapping(t, t.ClrDefinition);
                    RegisterDefinitions(reflectionMapper, t.Members.OfType<PatchedDefinition>());
                    continue;
                }

                var m = d as PatchedMethodDefinition;
                if (m != null)
                {
                    reflectionMapper.DefineMapping(m, m.ClrDefinition);
                    continue;
                }

                var f = d as PatchedFieldDefinition;
                if (f != null)
                    reflectionMapper.DefineMapping(f, f.ClrDefinition);
            }
        }

        internal IEnumerable<PatchedDefinition> Definitions => Documents.SelectMany(d => d.CreatedDefinitions);

        public CilCompilation WithCompilation(PreCompilation compilation)
        {
            return WithCompilation(compilation, EntryPointIds, CancellationToken.None, null);
        }

        /// <summary>
        /// A new compilation derived from this one is created only when the PreCompilation instance
        /// differs or the entry point sets differ by content; otherwise this is returned.
        /// </summary>
        public CilCompilation WithCompilation(PreCompilation compilation, ImmutableHashSet<uint> entryPointIds, CancellationToken token, IProgress<LoadMessage> progress)
        {
            if (compilation != Compilation || !entryPointIds.SetEquals(EntryPointIds))
                return new CilCompilation(this.Platform, compilation, Options, token, progress, entryPointIds, this);

            return this;
        }

        /// <summary>
        /// Options are compared by equality. The new compilation has no previous compilation, so it
        /// reuses nothing from this one.
        /// </summary>
        public CilCompilation WithOptions(CompilationOptions options)
        {
            if (options == Options)
                return this;

            return new CilCompilation(this.Platform, Compilation, options, CancellationToken.None, null, EntryPointIds);
        }

        /// <summary>
        /// Returns null when the identity does not resolve to a process definition.
        /// </summary>
        public MethodInfo GetClrProcessRunner(NodeId processId)
        {
            if (Compilation.GetTopLevelDefinition(processId) is IProcessDefinitionSymbol processSymbol)
                return GetClrProcessRunner(processSymbol);
            return null;
        }

        /// <summary>
        /// The runner's CLR method is cast directly to MethodInfo, so a runner must map to a
        /// method, not a constructor.
        /// </summary>
        public MethodInfo GetClrProcessRunner(IProcessDefinitionSymbol processSymbol)
        {
            var clrMethod = GetClrMethod(processSymbol.Runner);
            return (MethodInfo)clrMethod;
        }

        /// <summary>
        /// A process maps to the CLR type of its state; any other type symbol maps directly. Other
        /// symbols give null.
        /// </summary>
        public Type GetClrType(INode node)
        {
            if (node == null) throw new ArgumentNullException("node");
            switch (Compilation.GetSymbol(node))
            {
                case IProcessDefinitionSymbol processSymbol:
                    return GetClrType(processSymbol.StateType);
                case ITypeSymbol typeSymbol:
                    return GetClrType(typeSymbol);
            }
            return null;
        }

        public Type GetClrType(ITypeSymbol typeSymbol)
        {
            return GetClrType(typeSymbol, fallbackType: null);
        }

        /// <summary>
        /// The CCI lookup runs with a null fallback, so an unmappable symbol returns fallbackType
        /// instead of System.Object. Successful results are cached by the CCI type's interned key.
        /// </summary>
        public Type GetClrType(ITypeSymbol typeSymbol, Type fallbackType)
        {
            if (typeSymbol == null) throw new ArgumentNullException("typeSymbol");
            var cciType = GetCciType(typeSymbol, ImmutableDictionary<ITypeParameterSymbol, IGenericParameter>.Empty, null);
            if (cciType != null)
            {
                return ImmutableInterlocked.GetOrAdd(ref FCciToClrTypeMap, cciType.InternedKey, k => GetClrType(cciType));
            }
            return fallbackType;
        }

        /// <summary>
        /// Throws for a node that is not an operation definition; the symbol is resolved without a
        /// type-parameter map.
        /// </summary>
        public MethodBase GetClrMethod(INode node)
        {
            if (node == null) throw new ArgumentNullException("node");
            if (!node.Kind.HasFlagFast(ElementKind.OperationDefinition))
                throw new ArgumentException($"{node} does not define an operation.", "node");
            return GetClrMethod(Compilation.GetSymbol(node) as IOperationDefinitionSymbol, ImmutableDictionary<ITypeParameterSymbol, IGenericParameter>.Empty);
        }

        public MethodBase GetClrMethod(IOperationDefinitionSymbol operation)
        {
            return GetClrMethod(operation, ImmutableDictionary<ITypeParameterSymbol, IGenericParameter>.Empty);
        }

        public MethodBase GetClrMethod(IOperationDefinitionSymbol operationDefinitionSymbol, IReadOnlyDictionary<ITypeParameterSymbol, IGenericParameter> parameterMap)
        {
            var cciMethod = GetCciMethod(operationDefinitionSymbol, parameterMap);
            if (cciMethod != null)
                return GetClrMethod(cciMethod);
            return null;
        }

        public FieldInfo GetClrField(IFieldDefinitionSymbol fieldDefinitionSymbol)
        {
            var cciField = GetCciField(fieldDefinitionSymbol);
            if (cciField != null)
                return GetClrField(cciField);
            return null;
        }

        /// <summary>
        /// Reverse of GetCciMember. Generic method instances are rebuilt by instantiating the
        /// generic VL operation with mapped arguments, and specialized methods by specializing on
        /// the mapped containing type. Patched methods return their own symbol, and anything else
        /// is looked up by the importer.
        /// </summary>
        public IOperationDefinitionSymbol GetVlOperation(IMethodDefinition method, IScope scope)
        {
            if (method == null) throw new ArgumentNullException("method");
            if (method is IGenericMethodInstance genericMethodInstance)
                return GetVlOperation(genericMethodInstance.GenericMethod.ResolvedMethod, scope)
                    .Instantiate(scope, genericMethodInstance.GenericArguments.Select(a => GetVlType(a, scope))) as IOperationDefinitionSymbol;
            if (method is ISpecializedMethodDefinition specializedMethod)
                return GetVlOperation(specializedMethod.UnspecializedVersion.ResolvedMethod, scope)
                    .Specialize(GetVlType(specializedMethod.ContainingType, scope) as ConcreteTypeInstanceSymbol);
            if (method is PatchedMethodDefinition patchedMethod)
                return patchedMethod.DefinitionSymbol;
           return Importer.GetImportedNodeSymbol(method);
       }

        /// <summary>
        /// Only patched fields carry a VL symbol; any other field yields null.
        /// </summary>
        public IFieldDefinitionSymbol GetVlField(IFieldDefinition field)
        {
            if (field == null)
                throw new ArgumentNullException(nameof(field));
            return (field as PatchedFieldDefinition)?.MemberSymbol;
        }

        public ITypeReference GetCciType(ITypeSymbol typeSymbol)
        {
            return GetCciType(typeSymbol, ImmutableDictionary<ITypeParameterSymbol, IGenericParameter>.Empty);
        }

        public ITypeReference GetCciType(ITypeSymbol typeSymbol, IReadOnlyDictionary<ITypeParameterSymbol, IGenericParameter> parameterMap)
        {
            return GetCciType(typeSymbol, parameterMap, CciHost.PlatformType.SystemObject);
        }

        public ITypeReference GetCciType(ITypeSymbol typeSymbol,
                                         IReadOnlyDictionary<ITypeParameterSymbol, IGenericParameter> parameterMap,
                                         ITypeReference fallbackType)
        {
            // Unforwarding and unscoping first make forwarded and scoped variants of one type
            // share a single cache entry.
            var unscoped = typeSymbol.Unforward().Unscope();
            // The cache key is the unscoped, unforwarded symbol alone, so only calls with an empty
            // parameter map and the default fallback are cached.
            if ((parameterMap == null || parameterMap.Count == 0) && fallbackType == CciHost.PlatformType.SystemObject)
                return ImmutableInterlocked.GetOrAdd(ref FVlToCciTypeMap, unscoped,
                    k => MapVlTypeToCciType(k, parameterMap, fallbackType));
            return MapVlTypeToCciType(unscoped, parameterMap, fallbackType);
        }

        /// <summary>
        /// Tries the cases in order: patched concrete types via their document definition, then
        /// specialized nested types, then generic instances, then type parameters via the map, then
        /// imported types. Anything left becomes the fallback with a warning. Arrays are generic
        /// instances here: rank 1 gives a Vector45, higher ranks a Matrix45 of that rank.
        /// </summary>
        private ITypeReference MapVlTypeToCciType(ITypeSymbol typeSymbol,
                                                  IReadOnlyDictionary<ITypeParameterSymbol, IGenericParameter> parameterMap,
                                                  ITypeReference fallbackType)
        {
            var concreteType = typeSymbol as IConcreteTypeSymbol;
            if (concreteType != null)
            {
                if (concreteType.IsPatched())
                {
                    // Treat patched concrete types _not_ as if they were imported types. Asking for the definition
                    // should build a specialized definition in that case, see e.g. CollectionExtensions.EnumerateUnorderedSelfAndDescendants
                    if (GetDefinition(concreteType) is ITypeReference type)
                    {
                        return type;
                    }
                    Trace.TraceWarning($"Unable to map {typeSymbol} to a CCI type. Using {fallbackType} as fallback.");
                    return fallbackType;
                }

                // A nested type specialized by its container is rebuilt by specializing the
                // unspecialized CCI member through whatever the container maps to: a generic
                // instance, a specialized nested definition, or any other reference.
                if (concreteType is SpecializedNestedTypeSymbol nestedType)
                {
                    var containingType = GetCciType(nestedType.ContainingType);
                    var unspecializedMember = GetCciType(nestedType.Definition).ResolvedType as INestedTypeDefinition;

                    var containingGenericInstance = containingType.ResolvedType as GenericTypeInstance;
                    if (containingGenericInstance != null)
                        return containingGenericInstance.SpecializeMember(unspecializedMember, CciHost.InternFactory) as ITypeDefinition;

                    var containingSpecialized = containingType.ResolvedType as SpecializedNestedTypeDefinition;
                    if (containingSpecialized != null)
                        return containingSpecialized.SpecializeMember(unspecializedMember, CciHost.InternFactory) as ITypeDefinition;

                    return TypeHelper.SpecializeTypeReference(unspecializedMember, containingType, CciHost.InternFactory);
                }

                var genericTypeInstance = concreteType as GenericTypeInstanceSymbol;
                if (genericTypeInstance != null)
                {
                    if (genericTypeInstance.IsArray())
                    {
                        var rank = genericTypeInstance.Rank;
                        var elementType = GetCciType(genericTypeInstance.GetElementType(), parameterMap);
                        if (rank == 1) return new Vector45(elementType, CciHost);
                        return new Matrix45(elementType, rank, CciHost);
                    }

                    // The generic definition must resolve to a named type definition, and every
                    // argument must map. Otherwise the result is null rather than the fallback.
                    var type = GetCciType(genericTypeInstance.Definition, parameterMap).ResolvedType as INamedTypeDefinition;
                    if (type == null)
                        return null;

                    var typeArgs = genericTypeInstance.Arguments.Select(a => GetCciType(a, parameterMap)).ToList();
                    if (typeArgs.Any(a => a == null))
                        return null;

                    return GenericTypeInstance.GetGenericTypeInstance(type, typeArgs, CciHost.InternFactory);
                }
            }

            var typeParameter = typeSymbol as ITypeParameterSymbol;
            if (typeParameter != null)
            {
                // With an empty or non-matching map the type parameter cannot be bound and the
                // fallback is used.
                var parameter = parameterMap.ValueOrDefault(typeParameter);
                if (parameter != null)
                    return parameter;

                Trace.TraceWarning($"Unable to map {typeSymbol} to a CCI type. Using {fallbackType} as fallback.");
                return fallbackType;
            }

            var importedTypeSymbol = typeSymbol as ImportedTypeSymbol;
            if (importedTypeSymbol != null)
                return importedTypeSymbol.Definition;

            Trace.TraceWarning($"Unable to map {typeSymbol} to a CCI type. Using {fallbackType} as fallback.");
            return fallbackType;
        }

        public IMethodDefinition GetCciMethod(IOperationDefinitionSymbol operationDefinitionSymbol)
        {
            return GetCciMember(operationDefinitionSymbol, ImmutableDictionary<ITypeParameterSymbol, IGenericParameter>.Empty) as IMethodDefinition;
        }

        public IMethodDefinition GetCciMethod(IOperationDefinitionSymbol operationDefinitionSymbol, IReadOnlyDictionary<ITypeParameterSymbol, IGenericParameter> parameterMap)
        {
            return GetCciMember(operationDefinitionSymbol, parameterMap) as IMethodDefinition;
        }

        /// <summary>
        /// Resolves an operation to CCI. Dummy placeholders give null, and scoped symbols are
        /// retried unscoped. Patched operations use their document definition, specialized members
        /// are specialized through the mapped containing type, and closed generics become a
        /// GenericMethodInstance. Imported operations return their definition, and anything else
        /// returns null.
        /// </summary>
        public ITypeMemberReference GetCciMember(IOperationDefinitionSymbol operationDefinitionSymbol,
                                                 IReadOnlyDictionary<ITypeParameterSymbol, IGenericParameter> parameterMap)
        {
            // Don't resolve pending nodes
            if (operationDefinitionSymbol is VL.Lang.Symbols.Dummy)
                return null;

            var unscoped = operationDefinitionSymbol.Unscope();
            if (unscoped != operationDefinitionSymbol)
                return GetCciMember(unscoped, parameterMap);

            if (operationDefinitionSymbol.IsPatched())
            {
                var member = (ITypeMemberReference)GetDefinition(operationDefinitionSymbol);

                // We might need to redirect calls to this node to its sole inner node in case it has been inlined.
                // Yet, we can't do this for all inlined nodes, otherwise we don't see any of the runtime behaviour happening through inlined nodes.
                if (member == null && ImplementationHelpers.CanInline(operationDefinitionSymbol))
                {
                    // Only when no definition was emitted is the call redirected to the first
                    // inner node of the inlined body.
                    var innerNode = operationDefinitionSymbol.Body.Symbols.OfType<INodeSymbol>().FirstOrDefault();
                    if (innerNode != null)
                        return GetCciMember(innerNode.NodeDefinition as IOperationDefinitionSymbol, parameterMap);
                }

                return member;
            }

            var specializedMember = operationDefinitionSymbol as SpecializedOperationDefinitionSymbol;
            if (specializedMember != null)
            {
                var unspecializedMember = GetCciMember(specializedMember.UnspecializedVersion, parameterMap).ResolvedTypeDefinitionMember;
                var cciType = GetCciType(specializedMember.ContainingType, parameterMap);

                // Array members are matched by name, and Single requires exactly one match.
                var arrayType = cciType as IArrayType;
                if (arrayType != null)
                    return arrayType.Members.Single(m => m.Name.Value == unspecializedMember.Name.Value);

                var genericTypeInstance = cciType as GenericTypeInstance;
                if (genericTypeInstance != null)
                {
                    // On a generic instance of a specialized nested type, the member is first
                    // specialized by the nested type and then by the instance.
                    var unspecializedSpecializedType = genericTypeInstance.GenericType as SpecializedNestedTypeDefinition;
                    if (unspecializedSpecializedType != null)
                        unspecializedMember = unspecializedSpecializedType.SpecializeMember(unspecializedMember, CciHost.InternFactory);

                    return genericTypeInstance.SpecializeMember(unspecializedMember, CciHost.InternFactory);
                }

                return ((SpecializedNestedTypeDefinition)cciType).SpecializeMember(unspecializedMember, CciHost.InternFactory);
            }

            var closedGeneric = operationDefinitionSymbol as GenericOperationDefinitionInstanceSymbol;
            // A closed generic whose definition is not a method falls through to the
            // imported-definition check at the end.
            if (closedGeneric != null)
            {
                var definition = GetCciMember(closedGeneric.GenericDefinition, parameterMap).ResolvedTypeDefinitionMember;
                var method = definition as IMethodDefinition;
                if (method != null)
                    return new GenericMethodInstance(method, closedGeneric.TypeArguments.Select(a => GetCciType(a, parameterMap)), CciHost.InternFactory);
            }

            return (operationDefinitionSymbol as ImportedNodeDefinitionSymbol)?.Definition;
        }

        /// <summary>
        /// A field of a patched type is found among that type's patched CCI fields by symbol
        /// equality, or null if none matches; otherwise only imported fields map.
        /// </summary>
        public IFieldReference GetCciField(IFieldDefinitionSymbol fieldDefinitionSymbol)
        {
            if (fieldDefinitionSymbol.ContainingType.IsPatched())
                return
                    GetCciType(fieldDefinitionSymbol.ContainingType).ResolvedType.Fields.OfType<PatchedFieldDefinition>()
                        .FirstOrDefault(f => f.MemberSymbol.Equals(fieldDefinitionSymbol));
            return (fieldDefinitionSymbol as ImportedFieldDefinitionSymbol)?.Definition;
        }

        /// <summary>
        /// Generic instances are rebuilt from the VL generic type and mapped arguments; patched
        /// types return their symbol, and other types come from the importer, scoped to the given
        /// scope.
        /// </summary>
        internal ITypeSymbol GetVlType(ITypeReference typeReference, IScope scope)
        {
            var closedGeneric = typeReference as IGenericTypeInstanceReference;
            if (closedGeneric != null)
            {
                var type = GetVlType(closedGeneric.GenericType, scope) as IConcreteTypeSymbol;
                var genericArguments = closedGeneric.GenericArguments.Select(a => GetVlType(a, scope)).ToArray();
                return type.CreateInstance(scope, genericArguments);
            }

            var patchedType = typeReference.ResolvedType as PatchedNamedTypeDefinition;
            if (patchedType != null)
                return patchedType.DefinitionSymbol;

            return Importer.GetTypeSymbol(typeReference).Scoped(scope);
        }

        /// <summary>
        /// Primitives and string map by type code, and constructed generics from their definition
        /// and arguments. Arrays map by element type and rank, patched types through the mapper's
        /// reverse map, and the rest through the importer. Example: List&lt;int&gt; maps
        /// List&lt;&gt; and Int32, then interns the instance. Primitive types outside the switch,
        /// such as IntPtr, fall through to the later branches.
        /// </summary>
        internal ITypeReference GetCciType(Type clrType)
        {
            if (clrType.IsPrimitive || clrType == typeof(string))
            {
                switch (Type.GetTypeCode(clrType))
                {
                    case TypeCode.Boolean:
                        return PlatformType.SystemBoolean;
                    case TypeCode.Char:
                        return PlatformType.SystemChar;
                    case TypeCode.SByte:
                        return PlatformType.SystemInt8;
                    case TypeCode.Byte:
                        return PlatformType.SystemUInt8;
                    case TypeCode.Int16:
                        return PlatformType.SystemInt16;
                    case TypeCode.UInt16:
                        return PlatformType.SystemUInt16;
                    case TypeCode.Int32:
                        return PlatformType.SystemInt32;
                    case TypeCode.UInt32:
                        return PlatformType.SystemUInt32;
                    case TypeCode.Int64:
                        return PlatformType.SystemInt64;
                    case TypeCode.UInt64:
                        return PlatformType.SystemUInt64;
                    case TypeCode.Single:
                        return PlatformType.SystemFloat32;
                    case TypeCode.Double:
                        return PlatformType.SystemFloat64;
                    case TypeCode.String:
                        return PlatformType.SystemString;
                }
            }

            if (clrType.IsGenericType && !clrType.IsGenericTypeDefinition)
            {
                var baseType = GetCciType(clrType.GetGenericTypeDefinition()) as INamedTypeDefinition;
                if (baseType != null)
                {
                    var genericArguments = clrType.GetGenericArguments().Select(a => GetCciType(a));
                    return GenericTypeInstance.GetGenericTypeInstance(baseType, genericArguments, CciHost.InternFactory);
                }
                return null;
            }

            if (clrType.IsArray)
            {
                var elementType = GetCciType(clrType.GetElementType());
                var rank = (uint)clrType.GetArrayRank();
                if (rank == 1) return new Vector45(elementType, CciHost);
                return new Matrix45(elementType, rank, CciHost);
            }

            if (clrType.IsPatched())
            {
                // Every reflection-mapper access in this class locks the compilation instance,
                // serializing these lookups.
                lock (this)
                {
                    return ReflectionMapper.GetCciType(clrType);
                }
            }
            else
            {
                return (this.Importer.GetTypeSymbol(clrType) as ImportedTypeSymbol)?.Definition;
            }
        }

        /// <summary>
        /// The field is found by name on the declaring type's CCI definition; the first match wins,
        /// or null.
        /// </summary>
        internal IFieldDefinition GetCciField(FieldInfo fieldInfo)
        {
            return GetCciType(fieldInfo.DeclaringType).ResolvedType.Fields.FirstOrDefault(f => f.Name.Value == fieldInfo.Name);
        }

        public ITypeSymbol GetVlType(Type type, IScope scope)
        {
            if (type == null)
                throw new ArgumentNullException(nameof(type));

            var cciType = GetCciType(type);
            return cciType != null ? GetVlType(cciType, scope) : null;
        }

        /// <summary>
        /// Types emitted here, including generic instances with any emitted argument such as
        /// List&lt;T&gt; over a patched T, go through this compilation's mapper; all others go to
        /// the host.
        /// </summary>
        public Type GetClrType(ITypeReference typeReference)
        {
            if (IsEmittedType(typeReference))
            {
                lock (this)
                {
                    return ReflectionMapper.GetType(typeReference);
                }
            }
            else
                return CciHost.GetClrType(typeReference);
        }

        static bool IsEmittedType(ITypeReference typeReference)
        {
            if (typeReference.ResolvedType is IEmittedTypeDefinition)
                return true;
            if (typeReference is IGenericTypeInstanceReference g)
                return g.GenericArguments.Any(a => IsEmittedType(a));
            return false;
        }

        public Task<Type> GetClrTypeAsync(ITypeReference typeReference)
        {
            return Task.Run(() => GetClrType(typeReference));
        }

        public FieldInfo GetClrField(IFieldReference fieldReference)
        {
            lock (this)
            {
                return ReflectionMapper.GetField(fieldReference);
            }
        }

        public MethodBase GetClrMethod(IMethodReference methodReference)
        {
            lock (this)
            {
                return ReflectionMapper.GetMethod(methodReference);
            }
        }

        public MethodBase GetClrMethod(uint internedKey)
        {
            lock (this)
            {
                return ReflectionMapper.GetMethod(internedKey);
            }
        }

        public DynamicMethod Load(IMethodDefinition method, bool skipVisibility)
        {
            return DynamicLoader.Load(method, skipVisibility);
        }

        /// <summary>
        /// Loads the whole container type and returns the first method that reflection reports for
        /// it; the creator containers built below declare one method each.
        /// </summary>
        public MethodInfo Load(INamespaceTypeDefinition container, IMethodDefinition method, bool skipVisibility)
        {
            return (MethodInfo)DynamicLoader.Load(container).GetMethods()[0];
        }

        public void Save(string exportDir)
        {
            DynamicLoader.Save();
        }

        /// <summary>
        /// The counter is appended after incrementing, so the first call with "Foo" yields "Foo1"
        /// and the next yields "Foo2".
        /// </summary>
        internal IName GetUniqueName(string name)
        {
            return CciHost.NameTable.GetNameFor(name + Interlocked.Increment(ref FNameCount));
        }

        /// <summary>
        /// Maps any DocSymbols of a document to the one this compilation holds for it, or null when
        /// the document is not part of it.
        /// </summary>
        public DocSymbols GetCurrent(DocSymbols docSymbols)
        {
            return GetDocument(docSymbols)?.DocumentSymbols;
        }

        private CilDocument GetDocument(VL.Model.Document document)
        {
            var documentSymbols = Compilation.GetDocSymbols(document);
            if (documentSymbols != null)
                return GetDocument(documentSymbols);
            return null;
        }
        
        private CilDocument GetDocument(DocSymbols documentSymbols)
        {
            return DocumentMap.ValueOrDefault(documentSymbols);
        }

        /// <summary>
        /// The definition is found through the CilDocument of the symbol's document; null when that
        /// document is not in this compilation.
        /// </summary>
        internal PatchedDefinition GetDefinition(IDefinitionSymbol definitionSymbol)
        {
            var document = GetDocument(definitionSymbol.DocSymbols);
            if (document != null)
                return document.GetDefinition(definitionSymbol);
            return null;
        }

        public ITypeReference GetReturnType(IPatchSymbol patch, IReadOnlyDictionary<ITypeParameterSymbol, IGenericParameter> parameterMap)
        {
            var outputs = patch.Outputs.ToArray();
            return GetReturnTypeForOutputs(outputs, parameterMap);
        }

        public ITypeReference GetReturnTypeForOutputs(IDataHubSymbol[] outputs, IReadOnlyDictionary<ITypeParameterSymbol, IGenericParameter> parameterMap)
        {
            var outputTypes = outputs
                .Select(o => o.SourceType)
                .ToArray();

            return GetReturnTypeForOutputTypes(outputTypes, parameterMap);
        }

        /// <summary>
        /// Zero outputs give void, one gives its mapped type, and several give a tuple of the
        /// mapped types. Example: outputs (int, string) become the host's tuple of Int32 and
        /// String.
        /// </summary>
        public ITypeReference GetReturnTypeForOutputTypes(ITypeSymbol[] outputTypes, IReadOnlyDictionary<ITypeParameterSymbol, IGenericParameter> ParameterMap)
        {

            switch (outputTypes.Length)
            {
                case 0:
                    return CciHost.PlatformType.SystemVoid;

                case 1:
                    var type = outputTypes[0];
                    return GetCciType(type, ParameterMap);

                default:
                    var results = outputTypes.Select(t => GetCciType(t, ParameterMap));
                    return CciHost.GetTupleType(results.ToArray());
            }
        }

        internal VLFactory SystemFactory { get; }
        internal VLFactory UserFactory { get; }

        /// <summary>
        /// Builds a public sealed class deriving from DynamicFactory. Its constructor takes
        /// (CilCompilation, DocSymbols), passes both to the base constructor, then calls
        /// RegisterType once for each used type with its typeof, a value creator and a
        /// default-value creator. The type is loaded with the rest, and its full name is stored in
        /// an assembly attribute.
        /// </summary>
        INamespaceTypeDefinition CreateRegistry(IEnumerable<IConcreteTypeSymbol> usedTypes, CancellationToken token)
        {
            var host = CciHost;
            var registryType = host.GetCciType(typeof(DynamicFactory));

            var namespaceTypeDefinition = new NamespaceTypeDefinition
            {
                BaseClasses = new List<ITypeReference>(1) { registryType },
                InternFactory = host.InternFactory,
                PlatformType = host.PlatformType,
                IsBeforeFieldInit = true,
                IsClass = true,
                IsSealed = true,
                Methods = new List<IMethodDefinition>(1),
                Name = NameProvider.GetUniqueName("__VLRegistry__"),
                IsPublic = true
            };

            var ctorMethod = new MethodDefinition
            {
                CallingConvention = CallingConvention.HasThis,
                ContainingTypeDefinition = namespaceTypeDefinition,
                InternFactory = host.InternFactory,
                IsCil = true,
                IsHiddenBySignature = true,
                IsRuntimeSpecial = true,
                IsSpecialName = true,
                IsStatic = false,
                Name = host.NameTable.Ctor,
                Parameters = new List<IParameterDefinition>(2),
                Type = host.PlatformType.SystemVoid,
                Visibility = TypeMemberVisibility.Public
            };

            ctorMethod.Parameters.Add(new ParameterDefinition
            {
                ContainingSignature = ctorMethod,
                Index = (ushort)ctorMethod.Parameters.Count,
                Name = host.NameTable.GetNameFor("compilation"),
                Type = host.GetCciType(typeof(CilCompilation))
            });

            ctorMethod.Parameters.Add(new ParameterDefinition
            {
                ContainingSignature = ctorMethod,
                Index = (ushort)ctorMethod.Parameters.Count,
                Name = host.NameTable.GetNameFor("document"),
                Type = host.GetCciType(typeof(DocSymbols))
            });

            var block = new BlockStatement();

            var ctorMethodCall = new MethodCall
            {
                Arguments = ctorMethod.Parameters.Select(p => new BoundExpression
                    {
                        Definition = p,
                        Type = p.Type
                    })
                    .ToList<IExpression>(),
                MethodToCall = new Microsoft.Cci.MethodReference(host, registryType, CallingConvention.HasThis,
                    host.PlatformType.SystemVoid, host.NameTable.Ctor, 0,
                    ctorMethod.Parameters.Select(p => p.Type).ToArray()),
                Type = host.PlatformType.SystemVoid,
                ThisArgument = new ThisReference { Type = namespaceTypeDefinition }
            };

            // The base constructor call is added to the block before any registration, so the base
            // factory is initialized before RegisterType runs.
            Expr.Add(block, ctorMethodCall);

            // RegisterType is located by name on the VLFactory type, and Single requires exactly
            // one such method. Its second and third parameters supply the delegate types of the
            // creators.
            var registryRegisterMethod = host.VLFactoryType.ResolvedType.Methods.Single(m => m.Name.Value == "RegisterType");
            var registryCreateValueParameter = registryRegisterMethod.Parameters.ElementAt(1);
            var registryDefaultValueParameter = registryRegisterMethod.Parameters.ElementAt(2);

            foreach (var type in usedTypes)
            {
                if (token.IsCancellationRequested)
                    break;

                // Register a creator for custom static/instance methods
                var cciType = GetCciType(type);
                var typeOf = new TypeOf { Type = host.PlatformType.SystemType, TypeToGet = cciType };

                var createValueMethod = GetCciMethod(type.CreateValue);
                var createValue = GetValueCreator(host, registryCreateValueParameter, cciType, createValueMethod);

                var createDefaultMethod = GetCciMethod(type.DefaultValue);
                var defaultValue = GetDefaultValueCreator(host, registryDefaultValueParameter, cciType, createDefaultMethod);

                var call = Expr.Call(
                    new ThisReference { Type = namespaceTypeDefinition },
                    registryRegisterMethod,
                    host,
                    typeOf,
                    createValue,
                    defaultValue);

                Expr.Add(block, call);
            }

            ctorMethod.Body = new SourceMethodBody(host, null, null)
            {
                Block = block,
                LocalsAreZeroed = true,
                MethodDefinition = ctorMethod
            };
            namespaceTypeDefinition.Methods.Add(ctorMethod);
            return namespaceTypeDefinition;
        }

        /// <summary>
        /// Only a static create method yields a creator. For value types an anonymous delegate
        /// calls it with the context and boxes the result, because the delegate returns object and
        /// a value-type return cannot bind to it directly. Reference types bind the method itself.
        /// Otherwise a null constant is passed.
        /// </summary>
        static IExpression GetValueCreator(HostEnvironment host, IParameterDefinition createValueParameter, ITypeReference cciType, IMethodDefinition createMethod)
        {
            if (createMethod != null && createMethod.IsStatic)
            {
                if (cciType.IsValueType)
                {
                    var anonymousDelegate = new AnonymousDelegate
                    {
                        ReturnType = host.PlatformType.SystemObject,
                        Type = createValueParameter.Type
                    };

                    var delegateContextParameter = new ParameterDefinition
                    {
                        ContainingSignature = anonymousDelegate,
                        Index = (ushort)anonymousDelegate.Parameters.Count,
                        Name = host.NameTable.GetNameFor("c"),
                        Type = host.NodeContextType
                    };
                    anonymousDelegate.Parameters.Add(delegateContextParameter);

                    var body = new BlockStatement
                    {
                        Statements = new List<IStatement>(1)
                        {
                            new ReturnStatement
                            {
                                Expression = Expr.Box(
                                    Expr.Call(
                                        createMethod,
                                        host,
                                        new BoundExpression
                                        {
                                            Type = delegateContextParameter.Type,
                                            Definition = delegateContextParameter
                                        }),
                                    host.PlatformType)
                            }
                        }
                    };

                    anonymousDelegate.Body = body;
                    return anonymousDelegate;
                }
                return new CreateDelegateInstance
                {
                    MethodToCallViaDelegate = createMethod,
                    Type = createValueParameter.Type
                };
            }

            return new CompileTimeConstant
            {
                Value = null,
                Type = createValueParameter.Type
            };
        }

        /// <summary>
        /// Same scheme as GetValueCreator, except the default-value method and the delegate take no
        /// context argument.
        /// </summary>
        static IExpression GetDefaultValueCreator(HostEnvironment host, IParameterDefinition createDefaultValueParameter, ITypeReference cciType, IMethodDefinition createDefaultMethod)
        {
            if (createDefaultMethod != null && createDefaultMethod.IsStatic)
            {
                if (cciType.IsValueType)
                {
                    var anonymousDelegate = new AnonymousDelegate
                    {
                        ReturnType = host.PlatformType.SystemObject,
                        Type = createDefaultValueParameter.Type
                    };

                    var body = new BlockStatement
                    {
                        Statements = new List<IStatement>(1)
                        {
                            new ReturnStatement
                            {
                                Expression = Expr.Box(
                                    Expr.Call(createDefaultMethod, host),
                                    host.PlatformType)
                            }
                        }
                    };

                    anonymousDelegate.Body = body;
                    return anonymousDelegate;
                }
                return new CreateDelegateInstance
                {
                    MethodToCallViaDelegate = createDefaultMethod,
                    Type = createDefaultValueParameter.Type
                };
            }

            return new CompileTimeConstant
            {
                Value = null,
                Type = createDefaultValueParameter.Type
            };
        }

        public RootUnitNamespace UnitNamespaceRoot => FUnitNamespaceRoot;

        IEnumerable<IName> IAssemblyReference.Aliases => Enumerable.Empty<IName>();

        IEnumerable<ICustomAttribute> IAssembly.AssemblyAttributes => Enumerable.Empty<ICustomAttribute>();

        AssemblyIdentity IAssemblyReference.AssemblyIdentity => InterlockedHelper.CacheNoLock(ref FIdentity,
            () => new AssemblyIdentity(((INamedEntity)this).Name, string.Empty, new Version(0, 0, 0, 0), Enumerable.Empty<byte>(), string.Empty));

        IEnumerable<IAssemblyReference> IModule.AssemblyReferences => Enumerable.Empty<IAssemblyReference>();

        IEnumerable<ICustomAttribute> IReference.Attributes => Enumerable.Empty<ICustomAttribute>();

        ulong IModule.BaseAddress => throw new NotSupportedException();

        IAssemblyReference IModuleReference.ContainingAssembly => this;

        IAssembly IModule.ContainingAssembly => null;

        bool IAssemblyReference.ContainsForeignTypes => false;

        AssemblyIdentity IUnit.ContractAssemblySymbolicIdentity => CciHost.ContractAssemblySymbolicIdentity;

        AssemblyIdentity IUnit.CoreAssemblySymbolicIdentity => CciHost.CoreAssemblySymbolicIdentity;

        string IAssemblyReference.Culture => null;

        string IModule.DebugInformationLocation => throw new NotSupportedException();

        string IModule.DebugInformationVersion => throw new NotSupportedException();

        ushort IModule.DllCharacteristics => throw new NotSupportedException();

        IMethodReference IModule.EntryPoint => Microsoft.Cci.Dummy.MethodReference;

        IEnumerable<IAliasForType> IAssembly.ExportedTypes => Enumerable.Empty<IAliasForType>();

        uint IModule.FileAlignment => throw new NotSupportedException();

        /// <summary>
        /// The documents are exposed both as the assembly's files and as its member modules.
        /// </summary>
        IEnumerable<IFileReference> IAssembly.Files => Documents;

        uint IAssembly.Flags => throw new NotSupportedException();

        IEnumerable<byte> IAssemblyReference.HashValue => Enumerable.Empty<byte>();

        bool IModule.ILOnly => throw new NotSupportedException();

        bool IAssemblyReference.IsRetargetable => false;

        ModuleKind IModule.Kind => throw new NotSupportedException();

        byte IModule.LinkerMajorVersion => throw new NotSupportedException();

        byte IModule.LinkerMinorVersion => throw new NotSupportedException();

        string IUnit.Location => throw new NotSupportedException();

        IEnumerable<ILocation> IObjectWithLocations.Locations => Enumerable.Empty<ILocation>();

        Machine IModule.Machine => throw new NotSupportedException();

        IEnumerable<IModule> IAssembly.MemberModules => Documents;

        byte IModule.MetadataFormatMajorVersion => throw new NotSupportedException();

        byte IModule.MetadataFormatMinorVersion => throw new NotSupportedException();

        IEnumerable<ICustomAttribute> IModule.ModuleAttributes => Enumerable.Empty<ICustomAttribute>();

        /// <summary>
        /// Module, unit and unified identity all reuse the assembly identity, so the host sees a
        /// single unit for this compilation.
        /// </summary>
        ModuleIdentity IModuleReference.ModuleIdentity => ((IAssemblyReference)this).AssemblyIdentity;

        IName IModule.ModuleName => ((INamedEntity)this).Name;

        IEnumerable<IModuleReference> IModule.ModuleReferences => Enumerable.Empty<IModuleReference>();

        /// <summary>
        /// Age makes the name distinct for every compilation.
        /// </summary>
        IName INamedEntity.Name => CciHost.NameTable.GetNameFor($"VL.DynamicAssembly_{Age}");

        INamespaceDefinition INamespaceRootOwner.NamespaceRoot => ((IUnit)this).UnitNamespaceRoot;

        Guid IModule.PersistentIdentifier => throw new NotSupportedException();

        IPlatformType IUnit.PlatformType => CciHost.PlatformType;

        bool IModule.Prefers32bits => throw new NotSupportedException();

        IEnumerable<byte> IAssemblyReference.PublicKey => Enumerable.Empty<byte>();

        IEnumerable<byte> IAssemblyReference.PublicKeyToken => Enumerable.Empty<byte>();

        bool IModule.Requires32bits => false;

        bool IModule.Requires64bits => false;

        bool IModule.RequiresAmdInstructionSet => false;

        bool IModule.RequiresStartupStub => throw new NotSupportedException();

        IAssembly IAssemblyReference.ResolvedAssembly => this;

        IModule IModuleReference.ResolvedModule => this;

        IUnit IUnitReference.ResolvedUnit => this;

        IEnumerable<IResourceReference> IAssembly.Resources => Enumerable.Empty<IResourceReference>();

        IEnumerable<ISecurityAttribute> IAssembly.SecurityAttributes => Enumerable.Empty<ISecurityAttribute>();

        ulong IModule.SizeOfHeapCommit => throw new NotSupportedException();

        ulong IModule.SizeOfHeapReserve => throw new NotSupportedException();

        ulong IModule.SizeOfStackCommit => throw new NotSupportedException();

        ulong IModule.SizeOfStackReserve => throw new NotSupportedException();

        bool IModule.StrongNameSigned => throw new NotSupportedException();

        ushort IModule.SubsystemMajorVersion => throw new NotSupportedException();

        ushort IModule.SubsystemMinorVersion => throw new NotSupportedException();

        string IModule.TargetRuntimeVersion => throw new NotSupportedException();

        bool IModule.TrackDebugData => throw new NotSupportedException();

        AssemblyIdentity IAssemblyReference.UnifiedAssemblyIdentity => ((IAssemblyReference)this).AssemblyIdentity;

        IEnumerable<IPESection> IUnit.UninterpretedSections => Enumerable.Empty<IPESection>();

        UnitIdentity IUnitReference.UnitIdentity => ((IAssemblyReference)this).AssemblyIdentity;

        IRootUnitNamespace IUnit.UnitNamespaceRoot => InterlockedHelper.CacheNoLock(ref FUnitNamespaceRoot,
            () => new RootUnitNamespace
            {
                Name = ((INamedEntity)this).Name,
                Unit = this
            });

        IEnumerable<IUnitReference> IUnit.UnitReferences => Enumerable.Empty<IUnitReference>();

        bool IModule.UsePublicKeyTokensForAssemblyReferences => false;

        Version IAssemblyReference.Version => ((IAssemblyReference)this).AssemblyIdentity.Version;

        IEnumerable<IWin32Resource> IModule.Win32Resources => Enumerable.Empty<IWin32Resource>();

        void IReference.Dispatch(IMetadataVisitor visitor)
        {
            visitor.Visit((IAssembly)this);
        }

        void IReference.DispatchAsReference(IMetadataVisitor visitor)
        {
            visitor.Visit((IAssemblyReference)this);
        }

        /// <summary>
        /// Collects the types of every member module, that is, of every CilDocument.
        /// </summary>
        IEnumerable<INamedTypeDefinition> IModule.GetAllTypes()
        {
            return ((IAssembly)this).MemberModules.SelectMany(m => m.GetAllTypes());
        }

        IEnumerable<IGenericMethodInstanceReference> IModule.GetGenericMethodInstances()
        {
            throw new NotSupportedException();
        }

        IEnumerable<string> IModule.GetStrings()
        {
            throw new NotSupportedException();
        }

        IEnumerable<ITypeMemberReference> IModule.GetStructuralTypeInstanceMembers()
        {
            throw new NotSupportedException();
        }

        IEnumerable<ITypeReference> IModule.GetStructuralTypeInstances()
        {
            throw new NotSupportedException();
        }

        IEnumerable<ITypeMemberReference> IModule.GetTypeMemberReferences()
        {
            throw new NotSupportedException();
        }

        IEnumerable<ITypeReference> IModule.GetTypeReferences()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Only concrete types produce a value, created in the scope of the type's own document.
        /// </summary>
        public object CreateValue(ITypeSymbol type, NodeContext context)
        {
            if (type is IConcreteTypeSymbol concreteType)
                return CreateClrValue(concreteType, concreteType.DocSymbols, context);
            return null;
        }

        /// <summary>
        /// Any exception, including one from emitting or invoking a creator, is turned into null.
        /// </summary>
        public object DefaultValue(ITypeSymbol type)
        {
            try
            {
                if (type is IConcreteTypeSymbol concreteType)
                    return DefaultClrValue(concreteType, concreteType.DocSymbols);
                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// For a type definition it prefers a created emitted type whose uninstantiated,
        /// unspecialized symbol equals the definition, then falls back to the document's
        /// definition. For a node it prints the containing type of the matching method. Definitions
        /// not found give "// Not available".
        /// </summary>
        public string EmitSource(Node definition)
        {
            try
            {
                if (definition.IsAnyTypeDefinition)
                {
                    var typeSymbol = Compilation.GetTopLevelDefinition((NodeId)definition) as ITypeSymbol;
                    if (typeSymbol != null)
                    {
                        ITypeDefinition typeDefinition = GetDocument(typeSymbol.DocSymbols).CreatedDefinitions
                            .OfType<IEmittedTypeDefinition>()
                            .FirstOrDefault(d => d.DefinitionSymbol.UninstantiateAndUnspecialize().Equals(typeSymbol));
                        if (typeDefinition == null)
                            typeDefinition = GetDefinition(typeSymbol) as ITypeDefinition;
                        if (typeDefinition != null)
                            return Helpers.EmitSource(CciHost, typeDefinition);
                    }
                    return "// Not available";
                }

                var nodeSymbol = Compilation.GetTopLevelDefinition((NodeId)definition) as INodeDefinitionSymbol;
                if (nodeSymbol != null)
                {
                    IMethodDefinition methodDefinition = GetDocument(nodeSymbol.DocSymbols).CreatedDefinitions
                        .OfType<PatchedMethodDefinition>()
                        .FirstOrDefault(d => d.DefinitionSymbol.UninstantiateAndUnspecialize().Equals(nodeSymbol));
                    if (methodDefinition == null)
                        methodDefinition = GetDefinition(nodeSymbol) as IMethodDefinition;
                    if (methodDefinition != null)
                        return Helpers.EmitSource(CciHost, methodDefinition.ContainingTypeDefinition);
                }
                return "// Not available";
            }
            catch (Exception e)
            {
                var text = e.ToString();
                // Each line of the exception text is prefixed so the result stays commented
                // source; "A" and "B" on two lines become "// A" and "// B".
                return string.Join(Environment.NewLine, text.Split(new[] { Environment.NewLine }, StringSplitOptions.None).Select(l => "// " + l));
            }
        }

        ITargetCompilation ITargetCompilation.WithCompilation(PreCompilation compilation, CancellationToken token, IProgress<LoadMessage> progress)
        {
            return WithCompilation(compilation, EntryPointIds, token, progress);
        }

        /// <summary>
        /// ImmutableInterlocked.GetOrAdd can run CreateDelegate more than once under contention,
        /// but only one delegate is stored and returned for each method.
        /// </summary>
        public Func<object[], object[]> GetDelegate(MethodInfo method)
        {
            return ImmutableInterlocked.GetOrAdd(ref FCompiledMethods, method, CreateDelegate);
        }

        public Task<Func<object[], object[]>> GetDelegateAsync(MethodInfo method)
        {
            return Task.Run(() => GetDelegate(method));
        }

        /// <summary>
        /// Builds an object[] to object[] wrapper. inputs[0] holds the instance, and inputs[i + 1]
        /// feeds parameter i up to the first out parameter. That parameter and all after it are
        /// received through locals. The result is [newInstance, return value if any, outputs...].
        /// Example: static int F(float a, out string b) reads a from inputs[1] and returns [null,
        /// boxed result, b].
        /// </summary>
        private Func<object[], object[]> CreateDelegate(MethodInfo mainMethodInfo)
        {
            var declaringType = mainMethodInfo.DeclaringType;
            var parameters = mainMethodInfo.GetParameters();
            var arguments = new LinqExpression[parameters.Length];
            var inputs = LinqExpression.Parameter(typeof(object[]), "inputs");

            // Inputs are read from the array, slot 0 holds the instance
            var index = 0;
            for (; index < parameters.Length; index++)
            {
                var parameter = parameters[index];
                if (parameter.IsOut)
                    break;

                var input = LinqExpression.ArrayIndex(inputs, LinqExpression.Constant(index + 1));
                // Value-type inputs are unboxed; reference inputs use TypeAs, so a slot of the
                // wrong type arrives as null instead of throwing.
                arguments[index] = parameter.ParameterType.IsValueType
                    ? LinqExpression.Unbox(input, parameter.ParameterType)
                    : LinqExpression.TypeAs(input, parameter.ParameterType);
            }

            // Outputs are received through variables
            var variables = new List<ParameterExpression>();
            var firstOutputIndex = index;
            for (; index < parameters.Length; index++)
            {
                var parameter = parameters[index];
                var parameterType = parameter.ParameterType;
                // By-ref parameters get a variable of their element type, which the call then
                // writes into.
                if (parameterType.IsByRef)
                    parameterType = parameterType.GetElementType();

                var variable = LinqExpression.Variable(parameterType, parameter.Name);
                arguments[index] = variable;
                variables.Add(variable);
            }

            Type instanceType = null;
            // The instance slot is used only for non-static methods of patched declaring types;
            // otherwise the method is called statically.
            if (!mainMethodInfo.IsStatic && declaringType.IsPatched())
                instanceType = declaringType;

            var instance = LinqExpression.ArrayIndex(inputs, LinqExpression.Constant(0));
            LinqExpression call;
            if (instanceType != null)
                call = LinqExpression.Call(LinqExpression.TypeAs(instance, instanceType), mainMethodInfo, arguments);
            else
                call = LinqExpression.Call(mainMethodInfo, arguments);

            var newInstance = LinqExpression.Variable(typeof(object), "newInstance");
            variables.Add(newInstance);

            LinqExpression assignInstance;
            if (instanceType != null)
            {
                // For an immutable type whose method returns its own type, the returned value is
                // the new instance. Otherwise the object passed in slot 0 is returned as the
                // instance.
                if (declaringType.IsImmutableType() && mainMethodInfo.ReturnType.Equals(declaringType))
                    assignInstance = LinqExpression.Assign(newInstance, call);
                else
                    assignInstance = LinqExpression.Assign(newInstance, instance);
            }
            else
                assignInstance = LinqExpression.Assign(newInstance, LinqExpression.Default(typeof(object)));

            IEnumerable<LinqExpression> outputs = EnumerableEx.Return<LinqExpression>(newInstance);
            // A non-void return value becomes a separate output unless it is the new instance of
            // an immutable type.
            if (!(declaringType.IsImmutableType() && mainMethodInfo.ReturnType.Equals(declaringType)) && mainMethodInfo.ReturnType != typeof(void))
            {
                var returnValue = LinqExpression.Variable(typeof(object), "returnValue");
                variables.Add(returnValue);
                // Value-type results are boxed by TypeAs so they fit the object-typed return slot.
                if (call.Type.IsValueType)
                    call = LinqExpression.TypeAs(call, typeof(object));
                call = LinqExpression.Assign(returnValue, call);
                outputs = outputs.Concat(EnumerableEx.Return(returnValue));
            }

            outputs = outputs.Concat(arguments.Skip(firstOutputIndex).Select(argument => LinqExpression.TypeAs(argument, typeof(object))));
            var results = LinqExpression.NewArrayInit(typeof(object), outputs);

            LinqExpression body;
            // In the immutable case the call sits inside the instance assignment, so it is not
            // evaluated separately; otherwise the call runs first.
            if (declaringType.IsImmutableType() && mainMethodInfo.ReturnType.Equals(declaringType))
                body = LinqExpression.Block(variables, assignInstance, results);
            else
                body = LinqExpression.Block(variables, call, assignInstance, results);

            return LinqExpression.Lambda<Func<object[], object[]>>(body, inputs).Compile();
        }

        public object CreateClrValue(Type type, DocSymbols scope, NodeContext context)
        {
            if (GetVlType(type, scope) is IConcreteTypeSymbol vlType)
                return CreateClrValue(vlType, scope, context);
            return null;
        }

        /// <summary>
        /// Creators that invoke reflectively wrap failures in TargetInvocationException; the inner
        /// exception is thrown instead.
        /// </summary>
        public object CreateClrValue(IConcreteTypeSymbol type, DocSymbols scope, NodeContext context)
        {
            var creator = GetCreateClrValueCreator(type, scope);
            try
            {
                return creator(context);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        /// <summary>
        /// Primitives and string get fixed zero values ignoring the context. Other types go through
        /// their VL type, and an unknown type yields a creator that returns null.
        /// </summary>
        public Func<NodeContext, object> GetCreateClrValueCreator(Type type, DocSymbols scope)
        {
            var primitiveCreator = GetPrimitiveValueCreator(type);
            if (primitiveCreator != null)
                return _ => primitiveCreator();

            if (GetVlType(type, scope) is IConcreteTypeSymbol vlType)
                return GetCreateClrValueCreator(vlType, scope);

            return _ => null;
        }

        /// <summary>
        /// Primitive VL types map to their CLR type on each call. A CreateValue operation with a
        /// CLR method is invoked reflectively with the context. Otherwise a static Create_ method
        /// is emitted once per type into its own container class, built by ExpressionBuilder, with
        /// value types boxed, then loaded and cached as a delegate.
        /// </summary>
        public Func<NodeContext, object> GetCreateClrValueCreator(IConcreteTypeSymbol type, DocSymbols scope)
        {
            if (type.Kind.HasFlagFast(ElementKind.PrimitiveTypeFlag))
                return _ => GetPrimitiveValueCreator(GetClrType(type))();

            var createMethod = GetClrMethod(type.CreateValue);
            if (createMethod != null)
                return c => createMethod.Invoke(null, new object[] { c });

            return ImmutableInterlocked.GetOrAdd(ref FValueCreators, type, t =>
            {
                var host = Platform.Host;
                var container = new NamespaceTypeDefinition
                {
                    BaseClasses = new List<ITypeReference>(1) { host.PlatformType.SystemObject },
                    InternFactory = host.InternFactory,
                    PlatformType = host.PlatformType,
                    IsAbstract = true,
                    IsBeforeFieldInit = true,
                    IsClass = true,
                    IsSealed = true,
                    IsStatic = true,
                    Methods = new List<IMethodDefinition>(1),
                    Name = NameProvider.GetUniqueName("__CreateMethodContainer__")
                };

                var method = new MethodDefinition
                {
                    ContainingTypeDefinition = container,
                    Type = host.PlatformType.SystemObject,
                    Visibility = TypeMemberVisibility.Public,
                    CallingConvention = CallingConvention.Standard,
                    IsStatic = true,
                    Name = host.NameTable.GetNameFor("Create_" + type.Name.GetNameForTextualCode()),
                    Parameters = new List<IParameterDefinition>(1)
                };
                container.Methods.Add(method);

                var contextParameter = new ParameterDefinition
                {
                    ContainingSignature = method,
                    Name = host.NameTable.GetNameFor("context"),
                    Type = host.NodeContextType
                };
                method.Parameters.Add(contextParameter);

                var builder = new ExpressionBuilder(host, method, null, this, scope, ImmutableDictionary<ITypeParameterSymbol, IGenericParameter>.Empty, null);
                var value = builder.GetCreateValueExpression(type, new BoundExpression { Definition = contextParameter, Type = contextParameter.Type });

                method.Body = new SourceMethodBody(host, null, null)
                {
                    LocalsAreZeroed = true,
                    MethodDefinition = method,
                    Block = new BlockStatement
                    {
                        Statements = new List<IStatement>
                        {
                            new ReturnStatement
                            {
                                Expression = value.Type.IsValueType
                                    ? new Conversion
                                    {
                                        CheckNumericRange = false,
                                        ValueToConvert = value,
                                        TypeAfterConversion = host.PlatformType.SystemObject,
                                        Type = host.PlatformType.SystemObject
                                    }
                                    : value
                            }
                        }
                    }
                };

                // Visibility checks are skipped so the emitted method can reach non-public members
                // of the created type.
                return (Func<NodeContext, object>)Load(container, method, true).CreateDelegate(typeof(Func<NodeContext, object>));
            });
        }

        public object DefaultClrValue(IConcreteTypeSymbol type, DocSymbols scope)
        {
            return GetDefaultClrValueCreator(type, scope)();
        }

        public object DefaultClrValue(Type type, DocSymbols scope)
        {
            var creator = GetDefaultClrValueCreator(type, scope);
            try
            {
                return creator();
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        public Func<object> GetDefaultClrValueCreator(Type type, DocSymbols scope)
        {
            var primitiveCreator = GetPrimitiveValueCreator(type);
            if (primitiveCreator != null)
                return primitiveCreator;

            if (GetVlType(type, scope) is IConcreteTypeSymbol vlType)
                return GetDefaultClrValueCreator(vlType, scope);

            return () => null;
        }

        /// <summary>
        /// Mirrors GetCreateClrValueCreator without a context: primitives by type code, then a
        /// reflective call to the DefaultValue method, then an emitted and cached creator.
        /// </summary>
        public Func<object> GetDefaultClrValueCreator(IConcreteTypeSymbol vlType, DocSymbols scope)
        {
            if (vlType.Kind.HasFlagFast(ElementKind.PrimitiveTypeFlag))
                return GetPrimitiveValueCreator(GetClrType(vlType));

            var defaultMethod = GetClrMethod(vlType.DefaultValue);
            if (defaultMethod != null)
                return () => defaultMethod.Invoke(null, Array.Empty<object>());

            return ImmutableInterlocked.GetOrAdd(ref FDefaultValueCreators, vlType, t =>
            {
                var host = Platform.Host;
                var container = new NamespaceTypeDefinition
                {
                    BaseClasses = new List<ITypeReference>(1) { host.PlatformType.SystemObject },
                    InternFactory = host.InternFactory,
                    PlatformType = host.PlatformType,
                    IsAbstract = true,
                    IsBeforeFieldInit = true,
                    IsClass = true,
                    IsSealed = true,
                    IsStatic = true,
                    Methods = new List<IMethodDefinition>(1),
                    Name = NameProvider.GetUniqueName("__DefaultValueMethodContainer__")
                };

                var method = new MethodDefinition
                {
                    ContainingTypeDefinition = container,
                    Type = host.PlatformType.SystemObject,
                    Visibility = TypeMemberVisibility.Public,
                    CallingConvention = CallingConvention.Standard,
                    IsStatic = true,
                    Name = host.NameTable.GetNameFor("Create_" + t.Name.GetNameForTextualCode())
                };
                container.Methods.Add(method);

                var value = new ExpressionBuilder(host, method, null, this, scope, ImmutableDictionary<ITypeParameterSymbol, IGenericParameter>.Empty, null)
                    .GetDefaultValueExpression(t);

                method.Body = new SourceMethodBody(host, null, null)
                {
                    LocalsAreZeroed = true,
                    MethodDefinition = method,
                    Block = new BlockStatement
                    {
                        Statements = new List<IStatement>
                        {
                            new ReturnStatement
                            {
                                Expression = value.Type.IsValueType
                                    ? new Conversion
                                    {
                                        CheckNumericRange = false,
                                        ValueToConvert = value,
                                        TypeAfterConversion = host.PlatformType.SystemObject,
                                        Type = host.PlatformType.SystemObject
                                    }
                                    : value
                            }
                        }
                    }
                };

                return (Func<object>)Load(container, method, true).CreateDelegate(typeof(Func<object>));
            });
        }

        /// <summary>
        /// Zero values by type code, except that string yields string.Empty rather than null. Any
        /// other type code returns null, which callers treat as not primitive. Example: typeof(int)
        /// yields a creator returning a boxed 0.
        /// </summary>
        private static Func<object> GetPrimitiveValueCreator(Type type)
        {
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean:
                    return () => false;
                case TypeCode.Char:
                    return () => '\0';
                case TypeCode.SByte:
                    return () => (sbyte)0;
                case TypeCode.Byte:
                    return () => (byte)0;
                case TypeCode.Int16:
                    return () => (short)0;
                case TypeCode.UInt16:
                    return () => (ushort)0;
                case TypeCode.Int32:
                    return () => 0;
                case TypeCode.UInt32:
                    return () => 0u;
                case TypeCode.Int64:
                    return () => 0L;
                case TypeCode.UInt64:
                    return () => 0ul;
                case TypeCode.Single:
                    return () => 0f;
                case TypeCode.Double:
                    return () => 0d;
                case TypeCode.Decimal:
                    return () => decimal.Zero;
                case TypeCode.DateTime:
                    return () => default(DateTime);
                case TypeCode.String:
                    return () => string.Empty;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Adds a reverse map from CLR types back to CCI references, and consults the previous
        /// compilation's type and member caches before mapping anything anew.
        /// </summary>
        internal class CilReflectionMapper : ReflectionMapper
        {
            private readonly CilCompilation FCompilation;
            readonly Dictionary<Type, ITypeReference> FReverseTypeMap = new Dictionary<Type, ITypeReference>();
            
            public CilReflectionMapper(CilCompilation compilation, CilReflectionMapper previous) : base(compilation.CciHost.InternFactory)
            {
                FCompilation = compilation;
                this.Previous = previous;
            }

            public CilReflectionMapper Previous { get; set; }

            /// <summary>
            /// Returns null for a CLR type that was never mapped in this compilation.
            /// </summary>
            public ITypeReference GetCciType(Type clrType)
            {
                return FReverseTypeMap.ValueOrDefault(clrType);
            }

            /// <summary>
            /// A mapping to a null CLR type is not recorded in the reverse map but is still passed
            /// to the base mapper.
            /// </summary>
            public override void DefineMapping(ITypeReference typeReference, Type type)
            {
                if (type != null)
                    FReverseTypeMap[type] = typeReference;
                base.DefineMapping(typeReference, type);
            }

            /// <summary>
            /// Types loaded by the previous compilation keep their CLR type, found by the CCI
            /// interned key.
            /// </summary>
            protected override Type MapType(ITypeReference type)
            {
                var value = Previous?.typeMap.ValueOrDefault(type.InternedKey);
                if (value != null)
                    return value;

                return base.MapType(type);
            }

            /// <summary>
            /// Members are looked up in the previous mapper by the type's interned key and the
            /// name's unique key before being mapped anew.
            /// </summary>
            protected override MemberInfo[] MapMembers(ITypeReference typeReference, IName name)
            {
                var previous = Previous?.membersMap.Find(typeReference.InternedKey, (uint)name.UniqueKey);
                if (previous != null)
                    return previous;

                return base.MapMembers(typeReference, name);
            }
        }

        private class Verifier : CodeVisitor
        {
            public override void Visit(IExpression expression)
            {
                base.Visit(expression);
            }
        }

        /// <summary>
        /// Base class of the emitted registry. When the base factory has no entry for a CLR type,
        /// it registers creators for that type on demand and retries the lookup once.
        /// </summary>
        public class DynamicFactory : VLFactory
        {
            private readonly CilCompilation Compilation;
            private readonly DocSymbols Scope;

            private readonly HashSet<Type> FJittedTypes = new HashSet<Type>();

            public DynamicFactory(CilCompilation compilation, DocSymbols scope)
            {
                this.Compilation = compilation;
                this.Scope = scope;
            }

            /// <summary>
            /// A null from the base factory triggers registration and a second lookup, whose result
            /// is returned even if it is still null.
            /// </summary>
            public override object CreateInstance(Type type, NodeContext nodeContext)
            {
                var instance = base.CreateInstance(type, nodeContext);
                if (instance == null)
                {
                    // If the type is patched create it first
                    JitFactoryMethods(type);
                    return base.CreateInstance(type, nodeContext);
                }
                return instance;
            }

            public override object GetDefaultValue(Type type)
            {
                var instance = base.GetDefaultValueCore(type);
                if (instance == null)
                {
                    // If the type is patched create it first
                    JitFactoryMethods(type);
                    return base.GetDefaultValue(type);
                }
                return instance;
            }

            /// <summary>
            /// The lock covers both the seen set and registration. A type is attempted only once
            /// per factory, so later misses go straight to the base lookup.
            /// </summary>
            private void JitFactoryMethods(Type type)
            {
                lock (FJittedTypes)
                {
                    // Type already jitted?
                    if (!FJittedTypes.Add(type))
                        return;

                    // Check if there's CIL type realization available
                    if (Compilation.GetVlType(type, Scope) is IConcreteTypeSymbol vlType)
                    {
                        // Patch through create and create default methods
                        var valueCreator = Compilation.GetCreateClrValueCreator(vlType, Scope);
                        var defaultValueCreator = Compilation.GetDefaultClrValueCreator(vlType, Scope);
                        base.RegisterType(type, valueCreator, defaultValueCreator);
                        return;
                    }

                    // Register zeroed memory for unpatched value types
                    if (type.IsValueType)
                    {
                        // GetUninitializedObject gives zeroed memory without running a
                        // constructor; the one boxed value is returned by both creators on every
                        // call.
                        var dummy = FormatterServices.GetUninitializedObject(type);
                        base.RegisterType(type, _ => dummy, () => dummy);
                    }
                }
            }
        }

        /// <summary>
        /// Can supply a local scope object model, if one is present in the CLR debugging information. This implementation caches the object model.
        /// </summary>
        private class CciLocalScopeProvider : ILocalScopeProvider
        {
            /// <summary>
            /// Constants and variables come only from ILGeneratorScope, and scopes only from
            /// SourceMethodBody; any other implementation yields empty results or false.
            /// </summary>
            public IEnumerable<ILocalDefinition> GetConstantsInScope(ILocalScope scope)
            {
                var s = scope as ILGeneratorScope;
                if (s == null) return Enumerable.Empty<ILocalDefinition>();
                return s.Constants;
            }

            public IEnumerable<ILocalScope> GetIteratorScopes(IMethodBody methodBody)
            {
                var mb = methodBody as SourceMethodBody;
                if (mb == null) return Enumerable.Empty<ILocalScope>();
                return mb.IteratorScopes;
            }

            public IEnumerable<ILocalScope> GetLocalScopes(IMethodBody methodBody)
            {
                var mb = methodBody as SourceMethodBody;
                if (mb == null) return Enumerable.Empty<ILocalScope>();
                return mb.LocalScopes;
            }

            public IEnumerable<INamespaceScope> GetNamespaceScopes(IMethodBody methodBody)
            {
                var mb = methodBody as SourceMethodBody;
                if (mb == null) return Enumerable.Empty<INamespaceScope>();
                return mb.NamespaceScopes;
            }

            public ISynchronizationInformation GetSynchronizationInformation(IMethodBody methodBody)
            {
                return null;
            }

            public IEnumerable<ILocalDefinition> GetVariablesInScope(ILocalScope scope)
            {
                var s = scope as ILGeneratorScope;
                if (s == null) return Enumerable.Empty<ILocalDefinition>();
                return s.Locals;
            }

            public bool IsIterator(IMethodBody methodBody)
            {
                var mb = methodBody as SourceMethodBody;
                if (mb == null) return false;
                return mb.IsIterator;
            }
        }

        /// <summary>
        /// Can supply source location information, if the underlying assemblies were compoled with `/debug`.
        /// In this class, the originating nodes can be transformed into their primary locations.
        /// </summary>
        private class CciSourceLocationProvider : ISourceLocationProvider
        {
            /// <summary>
            /// A patch location is reported only when its symbol has a positive tracing id.
            /// Expression locations map to their primary location, and other locations give
            /// nothing.
            /// </summary>
            public IEnumerable<IPrimarySourceLocation> GetPrimarySourceLocationsFor(ILocation location)
            {
                var patchLocation = location as PatchLocation;
                if (patchLocation != null)
                {
                    if (patchLocation.Symbol.TracingId > 0)
                        yield return patchLocation;
                }
                else
                {
                    var expressionSourceLocation = location as IExpressionSourceLocation;
                    if (expressionSourceLocation != null)
                        yield return expressionSourceLocation.PrimarySourceLocation;
                }
            }

            public IEnumerable<IPrimarySourceLocation> GetPrimarySourceLocationsFor(IEnumerable<ILocation> locations)
            {
                return locations.SelectMany(l => GetPrimarySourceLocationsFor(l));
            }

            /// <summary>
            /// Local definitions never report a source location.
            /// </summary>
            public IEnumerable<IPrimarySourceLocation> GetPrimarySourceLocationsForDefinitionOf(ILocalDefinition localDefinition)
            {
                yield break;
            }

            public string GetSourceNameFor(ILocalDefinition localDefinition, out bool isCompilerGenerated)
            {
                isCompilerGenerated = localDefinition is Microsoft.Cci.Dummy; // For compiler-generated variables, there is a static Dummy instance
                return localDefinition.Name.Value;
            }
        }
    }
}
