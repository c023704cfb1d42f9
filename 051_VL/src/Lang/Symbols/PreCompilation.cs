/*
 * Turns a solution model into a symbol graph that can be queried and compiled, reusing work from a
 * previous compilation where nothing changed. Creation always goes through a private constructor
 * followed by a single call to Initialize. Initialize builds or reuses per-document symbols and
 * groups documents into projects. It then wires up each document's resolution scopes and build
 * items, and marks which items must be redone. The items' dependency graph is contracted into
 * strongly connected components, each compiled as one blob that is re-resolved until its
 * signatures stabilise. Finally, edits the compiler made to patches are written back into the
 * solution, and messages are gathered per item and per document.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Runtime.Loader;
using System.Threading;
using System.Threading.Tasks;
using VL.AppServices.NodeFactory;
using VL.Core;
using VL.Core.Utils;
using VL.Lang.Helper;
using VL.Lang.Packages;
using VL.Lang.Platforms.Roslyn;
using VL.Model;
using VL.Lang.Properties;
using ModelInternal = VL.Model.Internal;
#nullable enable

namespace VL.Lang.Symbols
{
    /// <summary>
    /// Represents a precompiled (not necessarily valid) program.
    /// </summary>
    public class PreCompilation : PatchedCompoundSymbol
    {
        /// <summary>
        /// Shared by all instances and threads. It counts long-running tasks that are currently
        /// open, so it changes only through Interlocked in EnterLongTask and in the disposable that
        /// EnterLongTask returns.
        /// </summary>
        static int compileCount;
        
        /// <summary>
        /// Gets a value indicating whether a compilation is currently in progress.
        /// </summary>
        internal static bool CompilationIsInProgress => compileCount > 0;

        /// <summary>
        /// Mark the start of some long running task. Call Dispose on the returned object once done.
        /// </summary>
        internal static IDisposable EnterLongTask()
        {
            // The count goes up now and comes down when the caller disposes the result, so
            // overlapping tasks nest: two open tasks give 2, and CompilationIsInProgress stays
            // true until both have been disposed.
            Interlocked.Increment(ref compileCount);
            return Disposable.Create(() => Interlocked.Decrement(ref compileCount));
        }
        
        /// <summary>
        /// Public entry point that always builds from scratch, because no previous compilation is
        /// passed. It works on the solution's Green (internal) model rather than the public
        /// wrapper.
        /// </summary>
        public static PreCompilation Create(IPlatform platform, Model.Solution solution, CompileOptions? options = null, IProgress<LoadMessage>? progress = null)
        {
            return Create(platform, solution.Green, previous: null, options, default, progress);
        }

        /// <summary>
        /// The order of steps matters. The long-task marker and the assembly resolver are both held
        /// until Initialize returns, so any assembly loads triggered while compiling can be
        /// resolved through the solution's lock file. If Initialize throws, for example on
        /// cancellation, both using declarations still undo their effect.
        /// </summary>
        internal static PreCompilation Create(IPlatform platform, ModelInternal.Solution solution, PreCompilation? previous = null, CompileOptions? options = null, CancellationToken token = default, IProgress<LoadMessage>? progress = null)
        {
            using var _ = EnterLongTask();
            var result = new PreCompilation(platform, solution, options);
            // The resolver is installed into the contextual reflection context when one is active,
            // and otherwise into the default load context.
            using var _2 = AssemblyUtils.InstallResolver(AssemblyLoadContext.CurrentContextualReflectionContext ?? AssemblyLoadContext.Default, solution.LockFileResolver);
            result.Initialize(previous, token, progress);
            return result;
        }

        /// <summary>
        /// A process-wide counter that gives every constructed compilation a strictly increasing
        /// Age. NodeFactoryRegistry sorts documents by the Age of the compilation that owns them.
        /// </summary>
        static int FGlobalAge;

        /// <summary>
        /// Keyed by the document's SerializedId and filled once by CreateDocumentSymbols.
        /// FDocumentsByPath holds the same values, keyed by file path and ignoring case.
        /// </summary>
        Dictionary<string, DocSymbols>? FDocumentSymbolsMap;
        Dictionary<string, DocSymbols>? FDocumentsByPath;
        /// <summary>
        /// Default until the CompiledPackages getter computes it for the first time.
        /// </summary>
        ImmutableArray<CompiledSymbols> FCompiledSymbols;

        /// <summary>
        /// Maps an uninstantiated, unspecialized external type to the build item of the document
        /// type forward that redirects it. When no forward exists, null is stored, so the lookup is
        /// not repeated.
        /// </summary>
        readonly ConcurrentDictionary<IConcreteTypeSymbol, BuildItem> FForwardsCache = new ConcurrentDictionary<IConcreteTypeSymbol, BuildItem>();

        /// <summary>
        /// Returns an already compiled variation of the given definition.
        /// </summary>
        public IPatchSymbol? GetImplementation(IDefinitionSymbol definition)
        {
            // Succeeds only for definitions that carry a patch reference which resolves against
            // this compilation's symbols to a patch; any other definition yields null.
            if (definition is ISymbolWithPatch s && s.PatchReference.Dereference(this) is IPatchSymbol patch)
                return patch;
            return null;
        }

        /// <summary>
        /// A consistency check over every item. For each definition, and for each patch's
        /// referenced nodes and adaptive pairs, it throws on the first reference whose tracing id
        /// belongs to an item that holds a different definition instance. Such a reference points
        /// at a symbol left over from another compilation.
        /// </summary>
        void EnsureReferencesPointToDefinitionsOfOurCompilation(Dictionary<uint, BuildItem> items)
        {
            foreach (var i in items.Values)
            {
                switch (i.Definition)
                {
                    case IProcessDefinitionSymbol process:
                        EnsureTypesAreFromOurCompilation(items, i, process);
                        break;
                    case IConcreteTypeSymbol type:
                        EnsureTypesAreFromOurCompilation(items, i, type);
                        break;
                    case IOperationDefinitionSymbol operation:
                        EnsureTypesAreFromOurCompilation(items, i, operation);
                        break;
                }

                var patch = i.Patch;
                if (patch != null)
                {
                    EnsureReferencedNodesAreFromOurCompilation(items, i, patch);

                    // Check the adaptive pairs
                    foreach (var pair in patch.AdaptivePairs)
                    {
                        EnsureNodeIsFromOurCompilation(items, i, pair.Key);
                        EnsureNodeIsFromOurCompilation(items, i, pair.Value);
                    }
                }
            }
        }

        /// <summary>
        /// A process is checked through the containing type of each operation bound to a type. It
        /// is then checked as a plain node definition, which covers its own containing type and its
        /// pin types.
        /// </summary>
        static void EnsureTypesAreFromOurCompilation(Dictionary<uint, BuildItem> items, BuildItem responsibleItem, IProcessDefinitionSymbol process)
        {
            foreach (var o in process.Operations)
            {
                if (o.IsBoundToType)
                    EnsureTypeIsFromOurCompilation(items, responsibleItem, o.ContainingType);
            }
            EnsureTypesAreFromOurCompilation(items, responsibleItem, (INodeDefinitionSymbol)process);
        }

        /// <summary>
        /// A type is checked through its containing type (when bound), each direct supertype, and
        /// each operation definition via the node overload.
        /// </summary>
        static void EnsureTypesAreFromOurCompilation(Dictionary<uint, BuildItem> items, BuildItem responsibleItem, IConcreteTypeSymbol type)
        {
            if (type.IsBoundToType)
                EnsureTypeIsFromOurCompilation(items, responsibleItem, type.ContainingType);

            foreach (var t in type.DirectSuperTypes)
                EnsureTypeIsFromOurCompilation(items, responsibleItem, t);

            foreach (var o in type.OperationDefinitions)
                EnsureTypesAreFromOurCompilation(items, responsibleItem, o);
        }

        /// <summary>
        /// Covers the containing type and the type of every pin that GetPins returns.
        /// </summary>
        static void EnsureTypesAreFromOurCompilation(Dictionary<uint, BuildItem> items, BuildItem responsibleItem, INodeDefinitionSymbol node)
        {
            if (node.IsBoundToType)
                EnsureTypeIsFromOurCompilation(items, responsibleItem, node.ContainingType);

            foreach (var p in node.GetPins())
                EnsureTypeIsFromOurCompilation(items, responsibleItem, p.Type);
        }

        /// <summary>
        /// Walks the compound's symbols depth first, nested compounds included. Node symbols are
        /// checked by their definition, slots by their type and data hubs by their sink type.
        /// </summary>
        static void EnsureReferencedNodesAreFromOurCompilation(Dictionary<uint, BuildItem> items, BuildItem responsibleItem, ICompoundSymbol compound)
        {
            foreach (var s in compound.Symbols)
            {
                switch (s)
                {
                    case INodeSymbol node:
                        var nodeDefinition = node.NodeDefinition;
                        EnsureNodeIsFromOurCompilation(items, responsibleItem, nodeDefinition);
                        break;
                    case ISlotSymbol slot:
                        EnsureTypeIsFromOurCompilation(items, responsibleItem, slot.Type);
                        break;
                    case IDataHubSymbol dataHub:
                        EnsureTypeIsFromOurCompilation(items, responsibleItem, dataHub.SinkType);
                        break;
                }

                if (s is ICompoundSymbol c)
                    EnsureReferencedNodesAreFromOurCompilation(items, responsibleItem, c);
            }
        }

        static void EnsureNodeIsFromOurCompilation(Dictionary<uint, BuildItem> items, BuildItem responsibleItem, INodeDefinitionSymbol definition)
        {
            // A definition is flagged only when the map holds an item under the same tracing id
            // whose Definition differs from the uninstantiated, unspecialized form. Ids that are
            // absent from the map, such as library nodes, pass. Type arguments and node parameters
            // are then checked recursively, without a depth limit.
            if (items.TryGetValue(definition.TracingId, out var item) && item.Definition != definition.UninstantiateAndUnspecialize())
                throw new Exception($"{responsibleItem.Definition} points to a node {definition} which is not part of the compilation.");

            foreach (var t in definition.TypeArguments)
                EnsureTypeIsFromOurCompilation(items, responsibleItem, t);

            foreach (var n in definition.NodeParameters)
                EnsureNodeIsFromOurCompilation(items, responsibleItem, n);
        }

        static void EnsureTypeIsFromOurCompilation(Dictionary<uint, BuildItem> items, BuildItem responsibleItem, ITypeSymbol type, int depth = 0)
        {
            // Avoid infinite recursion (e.g. with F-Bound polymorphism)
            if (depth > 4)
                return;

            // Only patched concrete types can throw. Type arguments are checked at the same depth,
            // while type-parameter constraints add one level. With a constraint chain like T :
            // IFoo<T>, levels 0 to 4 are examined and level 5 returns at once.
            if (type is IConcreteTypeSymbol concreteType)
            {
                if (items.TryGetValue(type.TracingId, out var item) && item.Definition != concreteType.UninstantiateAndUnspecialize() && concreteType.IsPatched)
                    throw new Exception($"{responsibleItem.Definition} points to a type {concreteType} which is not part of the compilation.");

                foreach (var a in concreteType.Arguments)
                    EnsureTypeIsFromOurCompilation(items, responsibleItem, a, depth);
            }
            else if (type is ITypeParameterSymbol typeParameter)
            {
                foreach (var c in typeParameter.TypeConstraints)
                    EnsureTypeIsFromOurCompilation(items, responsibleItem, c.SinkType, depth + 1);
            }
        }

        /// <summary>
        /// Creates an empty shell. Age is taken here, and Options falls back to
        /// CompileOptions.Default when null. The document map, scopes and Projects stay unset until
        /// Initialize runs.
        /// </summary>
        PreCompilation(IPlatform platform, ModelInternal.Solution solution, CompileOptions? options)
            : base(null, solution)
        {
            Solution = solution;
            Platform = platform;
            SymbolSourceProvider = (SymbolSourceProvider)Platform.GetSymbolSourceProvider(solution);
            Options = options ?? CompileOptions.Default;
            Age = Interlocked.Increment(ref FGlobalAge);  
        }

        void Initialize(PreCompilation? previousCompilation, CancellationToken token, IProgress<LoadMessage>? progress)
        {
            // Reports progress 0 before any work starts. Later reports at the end of the compile
            // loop carry the fraction of components done.
            progress?.Report(new LoadMessage("Compiling", string.Empty, 0f));
            
            var changeSet = default(ChangeSet?);
            if (previousCompilation != null)
            {
                // Without a previous compilation the change set stays null, so
                // CreateDocumentSymbols builds every document anew and the incremental marking
                // below is skipped.
                changeSet = new ChangeSet(previousCompilation, Solution, Options.IgnoreDependentElements, token);

                // Apply renames and compute the change set again for the renamed solution
                if (!Options.IgnoreDependentElements)
                {
                    // Renames found in the change set are applied to the solution. When that
                    // yields a different solution, the change set is rebuilt against it, so that
                    // document reuse matches the solution that is actually compiled.
                    var renamedSolution = new Renamer(changeSet, token).Apply(Solution);
                    if (renamedSolution != Solution)
                    {
                        changeSet = new ChangeSet(previousCompilation, renamedSolution, Options.IgnoreDependentElements, token);
                        Solution = renamedSolution;
                    }
                }
            }
            
            // Waits on the platform only when the solution has documents; an empty solution never
            // blocks here.
            if (Solution.Children.Any())
            {
                // Wait for build tools to be setup
                Platform.Initialized.Wait();
            }

            // Prepare concurrent build
            var po = new ParallelOptions { CancellationToken = token };

            // Create all document symbols
            FDocumentSymbolsMap = CreateDocumentSymbols(Solution, changeSet, token, po);
            // ToDictionary throws when two documents share a file path that differs only in case,
            // because the comparer is case-insensitive.
            FDocumentsByPath = DocumentSymbolsMap.Values.ToDictionary(d => d.FilePath, StringComparer.OrdinalIgnoreCase);

            static bool HasSameErrorState(HashSet<BuildItem> items)
            {
                // True when every item is either new (it has no previous item) or has the same
                // HasErrors value as its previous item. Only then can dependents keep their
                // message collection.
                return items.All(i => i.PreviousItem is null || i.HasErrors == i.PreviousItem.HasErrors);
            }

            // Build graph
            static Graph<uint, BuildItem> GetDependencyGraph(Dictionary<uint, BuildItem> items)
            {
                // The edges come from each previous item's Outgoing, matched by id, because they
                // describe the last known dependencies. Targets that no longer exist are dropped,
                // and new items get no outgoing edges in this graph.
                var graph = new Graph<uint, BuildItem>();
                foreach (var i in items)
                    graph.AddVertex(i.Key, i.Value);
                var vertexMap = graph.VertexMap;

                foreach (var i in items)
                {
                    var previousItem = i.Value.PreviousItem;
                    if (previousItem != null)
                    {
                        var from = vertexMap[i.Key];
                        foreach (var outgoing in previousItem.Outgoing)
                        {
                            var to = vertexMap.ValueOrDefault(outgoing.Id);
                            if (to != null)
                                graph.AddEdge(from, to);
                        }
                    }
                }

                return graph;
            }

            // Link up the project symbols
            Projects = ImmutableArray.ToImmutableArray(SolveProjectRelations());

            // Hook up all scopes
            foreach (var doc in GetSourceDocuments())
            {
                // Layers are stacked from narrow to wide: document definitions, referenced
                // assemblies, and two extended layers built on top of those. The scopes below
                // combine these layers for the different kinds of lookup named in their comments.
                var documentLayer = Layer.Document(doc);
                var externalLayer = Layer.Assemblies(doc);
                var extendedLayer = Layer.Extended(doc, false, documentLayer, externalLayer);
                var extendedAssemblyLayer = Layer.Extended(doc, true, documentLayer, externalLayer, extendedLayer);

                doc.DefaultScope                   = Scope.New(this, documentLayer, externalLayer, extendedLayer, extendedAssemblyLayer); // Fallback scope
                doc.DocumentsPlusAssembliesScope   = Scope.New(this, documentLayer + externalLayer); // For name based resolution
                doc.DocumentsOnlyScope             = Scope.New(this, documentLayer); // For ID based resolution
                doc.AssembliesScope                = Scope.New(this, externalLayer); // For imports resolution
                doc.ExtendedAssemblyScope          = Scope.New(this, externalLayer, extendedAssemblyLayer); // For type forward resolution
                doc.Resolver                       = new Resolver(doc.DefaultScope);
                doc.ResolverToFindDuplicates       = new Resolver(doc.DocumentsOnlyScope);
                doc.AdaptiveResolver               = new AdaptiveResolver(doc.DocumentsOnlyScope, null);
                doc.TypeForwardResolver            = new Resolver(doc.ExtendedAssemblyScope);
            }

            // First hook up all Definitions
            var itemMap = new Dictionary<uint, BuildItem>();
            foreach (var doc in GetSourceDocuments())
            {
                foreach (var item in doc.DefinitionMap.Values)
                {
                    // Build item ids must be unique across all source documents; Add throws on a
                    // duplicate.
                    itemMap.Add(item.Id, item);
                }
            }

            // Then outgoing references
            foreach (var item in itemMap.Values)
            {
                // Newly created definitions get defaults before anything resolves against them.
                // Outgoing sets are then remapped to this compilation's items. If the count of
                // dependencies changed, for example from 3 to 2 because a target was deleted, the
                // item can no longer count as unchanged.
                if (item.DefinitionIsNew)
                    item.Definition.InitWithDefaults(item);
                item.Outgoing = translateBuildItems(itemMap, item.Outgoing);

                if (item.PreviousItem != null && item.Outgoing.Count != item.PreviousItem.Outgoing.Count)
                    item.IsComplete = false;
            }

            // Maps an element's tracing id to the patch element the compiler rewrote. A null value
            // marks an ancestor that must only be rebuilt so that it contains the rewritten child.
            var compilerModifications = new Dictionary<uint, ModelInternal.Element?>();

            int patchCompileCount = 0;
            int compilerModificationsCount = 0;

            // Incrementally compile the changed items and everything that depeds on them directly or indirectly
            int markedComplete = 0;
            Stopwatch resolveWatch = new Stopwatch();
            Stopwatch compileWatch = new Stopwatch();

            // Incremental invalidation needs both a previous compilation and dependent tracking.
            // Temporary compilations instead rely only on the completeness flags set above.
            if (previousCompilation != null && !Options.IgnoreDependentElements)
            {
                // Mark all items with errors incomplete when names changed
                if (changeSet!.ChangedNames.Count > 0)
                {
                    // A rename can make a previously unresolved name resolvable, so every
                    // carried-over item that had errors is redone.
                    foreach (var item in itemMap.Values)
                    {
                        if (item.PreviousItem != null)
                        {
                            if (item.Messages.Any(m => m.Severity >= MessageSeverity.Error))
                            {
                                item.IsComplete = false;
                            }
                        }
                    }
                }

                var graph = GetDependencyGraph(itemMap);

                // Mark all that depend on a non complete item
                {
                    // Depth-first spread along incoming edges, starting from each incomplete item.
                    // An item with an indirection in its target code becomes a Patch change and
                    // stops the spread, because callers do not see its body. Otherwise it becomes
                    // a Signature change, and every dependent that is still complete is pushed in
                    // turn.
                    var todo = new Stack<Vertex<BuildItem>>();
                    foreach (var v in graph.Vertices)
                    {
                        if (!v.Value.IsComplete)
                        {
                            todo.Push(v);
                        }
                        while (todo.Count > 0)
                        {
                            var item = todo.Pop();
                            item.Value.IsComplete = false;

                            if (item.Value.HasIndirectionInTargetCode)
                            {
                                item.Value.ChangeType = ChangeType.Patch;
                            }
                            else
                            {
                                item.Value.ChangeType = ChangeType.Signature;
                                foreach (var incoming in item.Incoming)
                                {
                                    if (incoming.From.Value.IsComplete)
                                    {
                                        markedComplete++;
                                        todo.Push(incoming.From);
                                    }
                                }
                            }
                        }
                    }

                    // Runs after the spread, so that startup items found incomplete through
                    // dependencies also invalidate the apps that use them.
                    MarkAllAppsThatDependOnChangedDocumentsAsIncomplete();
                }
            }
            
            // Build the compile/recompile graph (cycles are merged)
            var contractedGraph = Contract(itemMap);

            // Contract also resolves every incomplete item's outgoing dependencies, so the edges
            // used from here on reflect the current models.
            int compiledVertices = 0;
            foreach (var v in contractedGraph.Vertices)
            {
                token.ThrowIfCancellationRequested();

                var items = v.Value;
                // A component is compiled when any member is incomplete or depends on an item
                // whose signature changed. Otherwise its members keep their previous definitions.
                if (items.Any(i => !i.IsComplete || i.Outgoing.Any(o => o.ChangeType == ChangeType.Signature)))
                {
                    // No incoming and no outgoing edges besides self => no strongly connected component
                    // Therefore we can skip the declaration name resolution phase, which is most expensive
                    bool isRecursive = items.Count > 1 || v.Incoming.Any(e => e.From == v);

                    // A component of one item with no self-edge has no mutual references, so
                    // CompileRecursive takes the cheaper single-pass path.
                    CompileRecursive(items, isRecursive);
                }
                // The fraction is components handled over all components. With 40 components, the
                // 10th report is 0.25, whether or not that component needed compiling.
                progress?.Report(new LoadMessage(null, null, ++compiledVertices / (float)contractedGraph.Vertices.Count));
            }

            // Make not-yet compiled items part of the compilation
            foreach (var item in itemMap.Values)
            {
                // Finishes every item still marked incomplete, including those left incomplete on
                // purpose by CompileRecursive's Patch case.
                token.ThrowIfCancellationRequested();

                if (!item.IsComplete)
                {
                    item.IsComplete = true;

                    if (item.DefinitionIsNew && item.Definition.NeedsToComputeAlreadyDefinedState)
                        item.Definition.ComputeIsAlreadyDefinedState(item);

                    // Default messages mean "not yet collected", which the message loop below
                    // picks up. Temporary compilations keep the previous item's messages instead.
                    if (Options.IgnoreDependentElements)
                        item.Messages = item.PreviousItem?.Messages ?? default;
                    else
                        item.Messages = default;

                    var patch = item.Patch;

                    if (patch != null && !patch.IsFrozen)
                    {
                        var document = item.Document;

                        using var pooledSet = Pooled.GetHashSet<INodeDefinitionSymbol>();
                        var set = pooledSet.Value;
                        // The resolver collects every node definition that adaptive resolution
                        // picks into the set. Each one that has a build item becomes an outgoing
                        // dependency, so later changes to it invalidate this item.
                        var createResolver = new AdaptiveResolver(document.AdaptiveResolver.Resolver.Scope, set);
                        patch.ResolveAdaptives(createResolver, item);
                        foreach (var beItem in set)
                        {
                            if (TryGetBuildItem(beItem, out var dependency))
                                item.Outgoing.Add(dependency!);
                        }

                        // Ok, this is immutable now
                        patch.Freeze();
                    }
                }
            }

            foreach (var doc in GetSourceDocuments())
                doc.Finish();

            // Apply the modifications the compiler made to the patches
            if (compilerModifications.Count > 0)
            {
                // The rewritten solution replaces Solution. Items whose user model was rewritten
                // then point at the new element, while null entries (ancestors only) leave the
                // user model alone.
                Solution = ApplyCompilerModifications(Solution, compilerModifications);
                foreach (var item in GetAllItems())
                {
                    if (item.UserModel != null && compilerModifications.TryGetValue(item.UserModel.TracingId, out var modified) && modified != null && item.UserModel != modified)
                        item.UserModel = modified;
                }
            }

            // Rebuilds user references only for tracked compilations, because they need the final
            // patches produced above.
            if (!Options.IgnoreDependentElements)
                ResolveDefinitionReferences(itemMap);

            // Collect the messages of all items which don't have any yet
            foreach (var v in ContractReachable(itemMap).Vertices)
            {
                // Uses components that also follow child edges. A parent and its children that
                // depend on each other therefore have their messages collected together.
                token.ThrowIfCancellationRequested();

                var items = v.Value;
                if (items.Any(i => i.Messages.IsDefault))
                {
                    bool isRecursive = items.Count > 1 || v.Incoming.Any(e => e.From == v);

                    CollectMessages(items, isRecursive);

                    // The error state changed => the dependent items need to collect their messages again
                    if (!Options.IgnoreDependentElements && previousCompilation != null && !HasSameErrorState(items))
                    {
                        // The members of every other component that depends on this one get their
                        // messages reset to default. The loop's IsDefault check can then collect
                        // them again.
                        foreach (var e in v.Incoming)
                        {
                            if (e.From != v)
                            {
                                foreach (var dependent in e.From.Value)
                                    dependent.Messages = default;
                            }
                        }
                    }
                }
            }

            // Dropping PreviousItem releases the previous compilation's items. Freezing the
            // explicit type parameters makes them immutable like the frozen patches.
            foreach (var item in GetAllItems())
            {
                item.PreviousItem = null;
                foreach (var typeParameter in item.ExplicitTypeParameters)
                {
                    if (typeParameter is TypeParameterSymbol t)
                        t.Freeze();
                }
            }

            // Detect adaptive fragments
            if (!Options.IgnoreDependentElements)
                Parallel.ForEach(GetSourceDocuments(), DetectAdaptives);

            // Collect document level messages
            Parallel.ForEach(GetSourceDocuments(), CollectDocumentMessages);

            // Every ChangeType goes back to None, so the next compilation starts its comparisons
            // from a clean state.
            foreach (var item in GetAllItems())
                item.ChangeType = ChangeType.None;

            // Each pass swaps in fresh definitions for items that need work, compiles the blob and
            // compares the results with the previous compilation. Changes are escalated through
            // MarkAsIncompleteRecursive, and the loop repeats while a changed item still holds an
            // old definition. Temporary compilations stop after the first compile.
            void CompileRecursive(HashSet<BuildItem> blob, bool isRecursive)
            {
                do
                {
                    foreach (var item in blob)
                    {
                        if (item.DefinitionIsNew)
                            continue;

                        if (item.IsComplete && !item.Outgoing.Any(i => i.ChangeType == ChangeType.Signature))
                            continue;

                        item.Definition = CreateMutableDefinition(item);

                        // Mark as incomplete
                        item.IsComplete = false;
                    }

                    Compile(blob, resolveNames: isRecursive);

                    if (Options.IgnoreDependentElements)
                        return;

                    // Determine how the items changed compared to the previous compilation
                    foreach (var item in blob)
                    {
                        // Escalation only ever raises the change type. For example, an item that
                        // is still None with an equal signature but a different DefinitionModel
                        // instance becomes Patch. An item that depends on a signature change also
                        // becomes at least Patch.
                        var previousItem = item.PreviousItem;
                        if (previousItem != null)
                        {
                            var changeType = item.ChangeType;
                            if (changeType < ChangeType.Signature && !SignatureComparer.Definition.Equals(item.Definition, previousItem.Definition))
                                changeType = ChangeType.Signature;
                            else if (changeType < ChangeType.Patch && item.DefinitionModel != previousItem.DefinitionModel)
                                changeType = ChangeType.Patch;
                            else if (changeType < ChangeType.Patch && item.Outgoing.Any(i => i.ChangeType == ChangeType.Signature))
                                changeType = ChangeType.Patch;

                            if (changeType != ChangeType.None)
                                MarkAsIncompleteRecursive(item, blob, changeType);
                        }
                    }
                }
                while (blob.Any(i => i.ChangeType != ChangeType.None && !i.DefinitionIsNew));

                // Preserve the definitions of unchanged items
                var changed = false;
                // For items that are unchanged, or changed only in their patch, the previous
                // definition is restored so that references from other items stay valid. A None
                // item also gets back its previous patch and counts as complete.
                foreach (var item in blob)
                {
                    var previousItem = item.PreviousItem;
                    if (previousItem != null)
                    {
                        var definition = item.Definition;

                        if (item.ChangeType == ChangeType.None)
                        {
                            item.Definition = previousItem.Definition;
                            item.Patch = previousItem.Patch;
                            item.IsComplete = true;
                        }
                        else if (item.ChangeType == ChangeType.Patch)
                        {
                            item.Definition = previousItem.Definition;
                            item.IsComplete = false;
                        }

                        // Did we change the effective definition?
                        changed |= definition != item.Definition;
                    }
                }

                // When a definition was swapped back inside a recursive blob, the blob is compiled
                // again so that its members resolve against the restored instances.
                if (changed && isRecursive)
                    Compile(blob, resolveNames: isRecursive);

                // Clears the blob set that Compile installs for SignatureComparer, so that later
                // comparisons are not scoped to this blob.
                SignatureComparer.CurrentBlob = null;
            }

            // Compiles a blob. It makes a first guess and, for recursive blobs, retries up to 32
            // times until every new definition's signature is stable. Temporary compilations stop
            // after attempt 2, which is three passes after the first guess. The finally block runs
            // even on the early returns.
            void Compile(IEnumerable<BuildItem> blob, bool resolveNames)
            {
                // Attempt up to 32 times to see if we can compile the blob w/o errors
                int attempt = 0;
                try
                {
                    foreach (var item in blob)
                    {
                        if (item.DefinitionIsNew)
                            item.Definition.InitWithDefaults(item);
                    }

                    // SignatureComparer is told which tracing ids belong to definitions being
                    // built in this blob.
                    SignatureComparer.CurrentBlob = blob.Where(i => i.DefinitionIsNew).Select(i => i.Definition.TracingId).ToHashSet();

                    // Initialize with a first guess
                    TryResolveAndCompile(blob);
                    // Type masters are initialised from the first guess, so the next resolve pass
                    // sees their signatures.
                    ResetTypeMasters(blob);

                    // Bail out quickly
                    if (!resolveNames)
                        return;

                    // Each pass re-initialises the new type masters from the last result and then
                    // resolves again, so mutually recursive signatures converge step by step.
                    for (; attempt < 32; attempt++)
                    {
                        if (attempt > 0)
                        {
                            // Reset type masters if they are new
                            ResetTypeMasters(blob);
                        }

                        TryResolveAndCompile(blob);

                        // Stability means that a freshly built definition, initialised from the
                        // item, equals the current definition. Reaching a fixed point ends the
                        // loop.
                        if (blob.Where(i => i.DefinitionIsNew).All(i => HasStableSignature(i, i.Definition)))
                            return;

                        // If we have a text document (so no updates will be collected) and tried twice
                        // this recompilation didn't bare fruits and we can bail out.
                        if (Options.IgnoreDependentElements && attempt > 1) // When updates are collected recompile as often as we can as we want to build as much models as we can
                            return;
                    }
                }
                finally
                {
                    // When the 32 attempts run out, each item in the blob is flagged, and
                    // CollectItemMessages later reports this as an error. Unused state is computed
                    // in every case.
                    foreach (var item in blob)
                    {
                        if (attempt == 32)
                            item.CompileAttemptsExceeded = true;

                        if (item.DefinitionIsNew)
                            item.Definition.ComputeUnusedState(item);
                    }

                    // If the compilation of one element depended on some unusable marking this might change
                    if (resolveNames)
                    {
                        // Supertypes found to be unused are removed from new patched types. If any
                        // list shrank, one more resolve pass is made so that members see the
                        // reduced hierarchy.
                        var changed = false;
                        foreach (var item in blob)
                        {
                            if (item.DefinitionIsNew && item.Definition is PatchedConcreteTypeSymbol type)
                            {
                                var superTypes = type.DirectSuperTypes;
                                type.DirectSuperTypes = type.DirectSuperTypes.RemoveAll(c => c.IsUnused);
                                if (!superTypes.Equals(type.DirectSuperTypes))
                                    changed = true;
                            }
                        }

                        if (changed)
                            TryResolveAndCompile(blob);
                    }
                }
            }

            // Items that are complete, or that have no implementation model, keep their current
            // patch.
            void TryResolveAndCompile(IEnumerable<BuildItem> blob)
            {
                foreach (var item in blob)
                {
                    if (!item.IsComplete && item.ImplementationModel != null)
                        TryResolve(item);
                }
            }

            // Resolves and initialises one item's patch. In tracked compilations, if the patch
            // produces an updated model the first time round, that model is recorded and the patch
            // is rebuilt from it. Because patchWasModified then skips the check, each item gets at
            // most two passes.
            void TryResolve(BuildItem item)
            {
                // Create a resolver which resolves to the respective document which means we might resolve to a 'higher' order definition when its missing in a 'lower' one
                var scope = Scope.ForPatch(item.Document, item.ExplicitTypeParameters);
                // The resolver is also stored on the item. Its scope adds the item's explicit type
                // parameters to the document's scope.
                var resolver = item.Resolver = new Resolver(scope);
                var patchWasModified = false;

                // Create the patch
                while (true)
                {
                    resolveWatch.Start();

                    // The patch kind follows the definition kind: type master, type forward or
                    // region operation. Other definitions keep whatever patch the item already
                    // holds.
                    if (item.Definition is PatchedConcreteTypeSymbol typeMaster)
                    {
                        item.Patch = new TypeMasterPatchSymbol(item.Document, typeMaster, item.DefinitionModel, item.ImplementationModel);
                    }

                    if (item.Definition is PatchedTypeForwardSymbol typeForward)
                    {
                        item.Patch = new TypeForwardMasterPatchSymbol(item.Document, typeForward, item.DefinitionModel, item.ImplementationModel);
                    }
                    else if (item.Definition is RegionOperationDefinitionSymbol operation)
                    {
                        item.Patch = new OperationIndyPatchSymbol(item.Document, operation, item.ImplementationModel);
                    }

                    item.Patch.ResolveReferences(resolver);

                    compileWatch.Start();
                    patchCompileCount++;
                    try
                    {
                        using var context = new BuildContext(item);

                        item.Patch.Init(context);
                        
                        // GetUpdatedElement returning the same instance means the compiler had
                        // nothing to change. A different Patch model is taken as the compiler's
                        // own edit.
                        if (!Options.IgnoreDependentElements && !patchWasModified)
                        {
                            var originalPatch = item.Patch.Element;
                            var nextPatch = item.Patch.GetUpdatedElement(context);
                            if (!ReferenceEquals(nextPatch, originalPatch) && nextPatch is ModelInternal.Patch newPatch)
                            {
                                patchWasModified = true;

                                // Update the patch model so that the update is recorded (is compiled again in next round)
                                item.ImplementationModel = newPatch;

                                compilerModificationsCount++;
                                // Make sure that the parents are updated too
                                compilerModifications[newPatch.Identity] = newPatch;
                                foreach (var ancestor in item.Patch.GetAncestors())
                                {
                                    if (!compilerModifications.ContainsKey(ancestor.TracingId))
                                        compilerModifications[ancestor.TracingId] = null;
                                }
                                // Builds a new patch from the updated model; compileWatch is still
                                // stopped by the finally block.
                                continue;
                            }
                        }

                        // A single debug implementation marks its whole document as debug.
                        if (item.ImplementationModel.IsDebug)
                        {
                            item.Document.IsDebug = true;
                        }

                        // Create-default nodes are inserted before node parameters are gathered,
                        // so the gathering sees them.
                        item.Patch.InsertCreateDefaultNodes(item, resolver);
                        item.Patch.CollectNodeParameters();
                        break;
                    }
                    finally
                    {
                        compileWatch.Stop();
                    }
                }
            }

            // Collect all the messages
            void CollectMessages(IEnumerable<BuildItem> blob, bool isRecursive)
            {
                // Resetting to Empty rather than default marks the items as handled, so the outer
                // loop will not collect them again.
                foreach (var item in blob)
                {
                    item.Messages = ImmutableArray<Message>.Empty;
                }

                int messageCount = 0;
                const int maxRuns = 8;
                // Recursive blobs repeat collection while the total of messages that flow to a
                // parent keeps growing. For example, counts 2, 5, 5 stop on the third run because
                // 5 is not above 5. At most 8 runs are made.
                for (int run = 0; run < maxRuns; run++)
                {
                    foreach (var item in blob)
                    {
                        CollectItemMessages(item);
                    }

                    if (!isRecursive)
                        break;

                    var count = blob.Sum(i => i.Messages.Where(m => m.FlowToParent).Count());
                    if (count <= messageCount)
                        break;
                    messageCount = count;
                }
            }

            void CollectItemMessages(BuildItem item)
            {
                // Collect the messages
                using var context = new MessageCollectionContext(this);

                // A fresh context per item keeps one item's messages apart from another's.
                item.Definition.CollectMessages(context);
                
                if (item.CompileAttemptsExceeded)
                    context.Report(item.Definition.CreateMessage(MessageSeverity.Error, M.IterativeCompilationAttemptsExceededWhat, M.IterativeCompilationAttemptsExceededWhy, M.IterativeCompilationAttemptsExceededHow, ""));

                item.Messages = context.GetReportedMessages();
            }

            void DetectAdaptives(DocSymbols document)
            {
                // The previous compilation's document with the same path, if any, seeds the
                // adaptive lookup and pairs.
                var previousDoc = previousCompilation?.GetDocSymbols(document.FilePath);
                document.AdaptiveNodeLookup = AdaptiveNodeLookup.New(document, previousDoc);
                document.AdaptivePairs = AdaptivePairs.New(this, document, previousDoc);
            }

            void CollectDocumentMessages(DocSymbols document)
            {
                // Document-level messages come first, followed by every build item's messages, in
                // map order.
                var context = new MessageCollectionContext(this);
                document.CollectMessages(context);
                foreach (var item in document.DefinitionMap.Values)
                {
                    context.ReportRange(item.Messages);
                }
                document.Messages = context.GetReportedMessages();
            }

            IEnumerable<DocSymbols> GetSourceDocuments()
            {
                // Only documents whose Compilation is this instance; items of reused documents are
                // not redone here.
                return FDocumentSymbolsMap!.Values.Where(d => d.Compilation == this);
            }

            IEnumerable<BuildItem> GetAllItems()
            {
                return GetSourceDocuments().SelectMany(doc => doc.DefinitionMap.Values);
            }

            // Maps the items to the ones of this compilation
            HashSet<BuildItem> translateBuildItems(Dictionary<uint, BuildItem> itemMap, HashSet<BuildItem> items)
            {
                // Old items are replaced by this compilation's item with the same id. An old item
                // whose id is gone survives only if its document is the same DocSymbols instance
                // this compilation holds for that document id; anything else is dropped.
                var result = new HashSet<BuildItem>();
                foreach (var i in items)
                {
                    if (itemMap.TryGetValue(i.Id, out var item))
                        result.Add(item);
                    else if (i.Document == FDocumentSymbolsMap!.ValueOrDefault(i.Document.Document.SerializedId))
                        result.Add(i);
                }
                return result;
            }

            IEnumerable<IProjectSymbol> SolveProjectRelations()
            {
                // Pre-compiled documents are left out. Backedges join package documents into one
                // strongly connected component, and each component becomes one project.
                var graph = BuildDocumentGraph(skipPreCompiled: true, introduceBackedges: true);

                // Each strongly component will be exactly one project => merge the vertices 
                var strongComponentsGraph = GraphHelper.Contract(GraphHelper.GetStronglyConnectedComponents(graph));

                var projects = new Dictionary<Vertex<HashSet<DocSymbols>>, AdHocProjectSymbol>();

                var packageCache = Solution.LockFileResolver.PackageProvider;

                // Create the project symbols
                foreach (var component in strongComponentsGraph.Vertices)
                {
                    // The root document is chosen by, in order: shortest directory path; a file
                    // whose folder name starts with the file's own name; shortest full path; then
                    // the path text. In C:\p\Foo, Foo.vl beats Bar.vl because folder Foo starts
                    // with Foo.
                    var rootDoc = component.Value
                        .OrderBy(x => Path.GetDirectoryName(x.FilePath)!.Length)
                        .ThenBy(x => !Path.GetFileName(Path.GetDirectoryName(x.FilePath))!.StartsWith(Path.GetFileNameWithoutExtension(x.FilePath)) ? 1 : 0)
                        .ThenBy(x => x.FilePath.Length)
                        .ThenBy(x => x.FilePath)
                        .First();

                    var p = new AdHocProjectSymbol(packageCache, this, rootDoc, component.Value);
                    projects.Add(component, p);
                }

                // Hook up the project symbol references
                foreach (var component in strongComponentsGraph.Vertices)
                {
                    // Dependencies are set only for projects owned by this compilation.
                    var project = projects[component];
                    if (project.Compilation == this)
                    {
                        var dependencyBuilder = ImmutableArray.CreateBuilder<IProjectSymbol>(component.Outgoing.Count);
                        foreach (var e in component.Outgoing)
                        {
                            var p = projects[e.To];
                            dependencyBuilder.Add(p);
                        }
                        project.ProjectDependencies = dependencyBuilder.MoveToImmutable();
                    }
                }

                // Re-use old projects if possible so that we don't break references...

                if (previousCompilation != null)
                {
                    // Projects with an id that matches one from the previous compilation may
                    // replace the new instance. Dependency lists are remapped through map, so a
                    // project swapped in earlier in the loop is picked up by later ones.
                    var map = projects.ToDictionary(e => e.Value.Id, e => e.Value);
                    var oldProjects = previousCompilation.Projects
                        .OfType<AdHocProjectSymbol>()
                        .ToDictionary(p => p.Id);
                    
                    foreach (var component in strongComponentsGraph.Vertices)
                    {
                        var project = projects[component];
                        
                        // Update dependencies
                        project.ProjectDependencies = project.ProjectDependencies
                            .Select(d => (IProjectSymbol)map[d.Id])
                            .ToImmutableArray();

                        // Reuse old projects if their member list didn't change
                        var oldProject = oldProjects.ValueOrDefault(project.Id);
                        // An old project is kept only when it has the same documents and the same
                        // dependency sequence, compared with the default equality comparer.
                        if (oldProject != null && 
                            component.Value.SetEquals(oldProject.Documents) && 
                            project.ProjectDependencies.SequenceEqual(oldProject.ProjectDependencies))
                        {
                            map[project.Id] = oldProject;
                            projects[component] = oldProject;
                        }
                    }
                }

                return projects.Values;
            }

            // Collect the definitions the user references in each patch
            void ResolveDefinitionReferences(Dictionary<uint, BuildItem> items)
            {
                // Items with a new definition, or a patch from this compilation, get a fresh set
                // of user references scanned from the patch. Items carried over only have their
                // old set remapped to this compilation.
                Parallel.ForEach(items.Values, item =>
                {
                    // Make up a user referenced item list
                    if (item.DefinitionIsNew || item.Patch?.DocSymbols.Compilation == this)
                    {
                        var patch = item.Patch;
                        if (patch != null)
                        {
                            var set = new HashSet<BuildItem>();
                            ensureUserReferencesAreUpdated(set, patch);
                            item.UserReferencedItems = set;
                        }
                    }
                    else
                    {
                        // Is the item still part of our compilation?
                        item.UserReferencedItems = translateBuildItems(items, item.UserReferencedItems);
                    }
                });

                // Collects annotated types, and both the raw and resolved node definitions,
                // recursing into nested patches of nodes.
                void ensureUserReferencesAreUpdated(HashSet<BuildItem> set, PatchSymbol patch)
                {
                    var symbols = patch.GetSymbols();
                    for (var i = 0; i < symbols.Length; i++)
                    {
                        var s = symbols[i];
                        if (s is ISymbolWithTypeAnnotation atc)
                        {
                            addDependency(set, atc.AnnotatedType);
                        }
                        else if (s is PatchedNodeSymbol node)
                        {
                            addDependency(set, node.RawNodeDefinition);
                            addDependency(set, node.NodeDefinition);

                            foreach (var p in node.Patches)
                            {
                                ensureUserReferencesAreUpdated(set, p);
                            }
                        }
                    }
                }

                // Null is ignored, and processes are recorded through their state type.
                // Definitions without a build item, such as library symbols, add nothing.
                void addDependency(HashSet<BuildItem> set, IDefinitionSymbol? other)
                {
                    if (other is null)
                        return;

                    if (other is IProcessDefinitionSymbol process)
                    {
                        addDependency(set, process.StateType);
                        return;
                    }

                    if (TryGetBuildItem(other, out var item))
                    {
                        set.Add(item!);
                    }
                }
            }

            // Mark all apps which reference a document with changed startup items as incomplete
            void MarkAllAppsThatDependOnChangedDocumentsAsIncomplete()
            {
                // First pass: find documents with an incomplete startup item. Without any, no app
                // needs marking.
                using var changes = Pooled.GetHashSet<DocSymbols>();

                foreach (var doc in GetSourceDocuments())
                {
                    if (doc.DefinitionMap.Any(e => !e.Value.IsComplete && e.Value.IsPartOfStartup))
                        changes.Value.Add(doc);
                }

                if (changes.Value.Count == 0)
                    return;

                // Any document that is one of those, or references one, has its complete apps
                // redone as Patch changes. The startup code they embed may have changed.
                foreach (var doc in GetSourceDocuments())
                {
                    if (doc.SelfAndAllOtherReferencedDocs.Any(r => changes.Value.Contains(r)))
                    {
                        foreach (var (_, item) in doc.DefinitionMap)
                        {
                            if (item.IsApp && item.IsComplete)
                            {
                                item.IsComplete = false;
                                item.ChangeType = ChangeType.Patch;
                            }
                        }
                    }
                }
            }
            
            // Resolve the symbols of outgoing references (process -> nodes) so that we can snap on changes made to those outgoing symbols
            void ResolveOutgoingDependencies(Dictionary<uint, BuildItem> items)
            {
                // Runs in parallel over incomplete items only; complete items keep the edges
                // carried over earlier.
                Parallel.ForEach(items.Values, item =>
                {
                    if (item.IsComplete)
                        return;

                    var definition = item.Document.Resolver;

                    // Parent
                    if (item.DefinitionModel is IProcessDefinition process)
                    {
                        // A process depends on its parent item and on each fragment patch that is
                        // itself a build item.
                        item.Outgoing.Add(item.ParentItem!);
                        foreach (var fragment in process.Fragments)
                        {
                            if (items.TryGetValue((uint)fragment.PatchId, out var fragmentItem))
                                item.Outgoing.Add(fragmentItem);
                        }
                    }
                    else if (item.DefinitionModel is INodeDefinition inode)
                    {
                        // Node definitions depend on their interfaces and on the adaptive and
                        // generic CreateDefault items. A self-edge is avoided when the item is one
                        // of those.
                        foreach (var i in inode.Interfaces)
                            addTypeReferenceTo(item, definition, i, false);

                        if (TryGetBuildItem(definition.AdaptiveCreateDefault, out var createDefaultItem) && item != createDefaultItem)
                            item.Outgoing.Add(createDefaultItem!);

                        if (TryGetBuildItem(definition.GenericCreateDefault, out var createDefaultItem2) && item != createDefaultItem2)
                            item.Outgoing.Add(createDefaultItem2!);

                        // An app depends on every startup item in its own and referenced
                        // documents. This is what lets
                        // MarkAllAppsThatDependOnChangedDocumentsAsIncomplete take effect.
                        if (item.IsApp)
                        {
                            // Add dependencies to symbols being part of the startup
                            foreach (var doc in item.Document.SelfAndAllOtherReferencedDocs)
                            {
                                foreach (var other in doc.DefinitionMap)
                                {
                                    if (other.Value.IsPartOfStartup)
                                        item.Outgoing.Add(other.Value);
                                }
                            }
                        }
                    }

                    // The model walk runs for every incomplete item, whatever its kind.
                    addDependenciesFromModel(item, definition, item.DefinitionModel);
                });

                // Visits attributes, data hub and slot annotations, and node references. It
                // descends only into compounds that are not definitions, because definitions are
                // build items of their own.
                void addDependenciesFromModel(BuildItem item, Resolver resolver, ICompound model)
                {
                    addDependenciesFromAttributes(item, resolver, model);
                    foreach (var element in model.Children)
                    {
                        addDependenciesFromAttributes(item, resolver, element);
                        switch (element)
                        {
                            case IDataHub d:
                                if (d.TypeAnnotation is TypeReference tr)
                                    addTypeReferenceTo(item, resolver, tr, true);
                                break;
                            case INode node:
                                var r = node.NodeReference;
                                if (r != null)
                                    addNodeReferenceTo(item, resolver, r);
                                break;
                            case ISlot slot:
                                if (slot.TypeAnnotation is TypeReference tr2)
                                    addTypeReferenceTo(item, resolver, tr2, true);
                                break;
                        }
                        if (element is ICompound c && !c.Kind.IsAnyDefinition())
                            addDependenciesFromModel(item, resolver, c);
                    }
                }

                void addNodeReferenceTo(BuildItem item, Resolver resolver, ChoiceBasedNodeReference r)
                {
                    foreach (var v in resolver.GetCandidates(r))
                    {
                        var definitionToUse = v.Item1;
                        // A reference to the node itself adds a self-edge. That edge makes the
                        // item's component recursive.
                        if (definitionToUse.IsThisNode())
                            item.Outgoing.Add(item);
                        if (TryGetBuildItem(definitionToUse, out var reference))
                            item.Outgoing.Add(reference!);

                        // Each candidate's input pin types also pull in their CreateDefault items,
                        // because default values of inputs call them.
                        foreach (var p in definitionToUse.Inputs)
                            addDependenciesToDefaultValues(item, p.Type);
                    }
                }

                void addTypeReferenceTo(BuildItem item, Resolver resolver, TypeReference r, bool addDependencyToDefaultValue)
                {
                    // Forwards are handled by the branch below.
                    foreach (var v in resolver.GetCandidates(r))
                    {
                        var def = v.Item1;
                        if (TryGetBuildItem(def, out var reference))
                        {
                            item.Outgoing.Add(reference!);

                            if (addDependencyToDefaultValue)
                            {
                                if (GetCreateDefaultItem(reference!) is { } createDefaultItem)
                                {
                                    item.Outgoing.Add(createDefaultItem);
                                }
                            }
                        }
                        else if (addDependencyToDefaultValue && def is IConcreteTypeSymbol concreteType && TryGetForwardBuildItem(concreteType, out var forward))
                        {
                            if (GetCreateDefaultItem(forward!) is { } createDefaultItem)
                            {
                                item.Outgoing.Add(createDefaultItem);
                            }
                        }
                    }

                    // Type arguments are followed with the same default-value flag. List<Foo>
                    // therefore also depends on Foo.
                    foreach (var typeArg in r.TypeArguments)
                    {
                        if (typeArg is TypeReference tr)
                            addTypeReferenceTo(item, resolver, tr, addDependencyToDefaultValue);
                    }
                }

                void addDependenciesToDefaultValues(BuildItem item, ITypeSymbol type)
                {
                    if (type is IConcreteTypeSymbol concreteType)
                    {
                        // Document types are tried first, then type forwards, and the
                        // CreateDefault child of the item found becomes the dependency.
                        if (TryGetBuildItem(concreteType, out var reference) || TryGetForwardBuildItem(concreteType, out reference))
                        {
                            if (GetCreateDefaultItem(reference!) is { } createDefaultItem)
                            {
                                item.Outgoing.Add(createDefaultItem);
                            }
                        }
                    }
                }

                void addDependenciesFromAttributes(BuildItem item, Resolver resolver, IElement model)
                {
                    // The attribute type and the types of positional and named arguments are
                    // added, without default-value edges.
                    foreach (var attribute in model.Attributes)
                    {
                        if (attribute.TypeReference != null)
                        {
                            addTypeReferenceTo(item, resolver, attribute.TypeReference, false);
                        }
                        foreach (var a in attribute.Arguments)
                        {
                            if (a.Type != null)
                            {
                                addTypeReferenceTo(item, resolver, a.Type, false);
                            }
                        }
                        foreach (var a in attribute.NamedArguments)
                        {
                            if (a.Type != null)
                            {
                                addTypeReferenceTo(item, resolver, a.Type, false);
                            }
                        }
                    }
                }
            }

            // Build the dependency graph of the items and merge its strongly connected components
            Graph<Vertex<BuildItem>, HashSet<BuildItem>> Contract(Dictionary<uint, BuildItem> items)
            {
                // Edges must be resolved before contraction; otherwise new or changed items would
                // miss their current dependencies.
                ResolveOutgoingDependencies(items);

                var graph = new Graph<BuildItem, BuildItem>();
                foreach (var i in items)
                    graph.AddVertex(i.Value, i.Value);
                var vertexMap = graph.VertexMap;

                foreach (var i in items)
                {
                    var from = vertexMap[i.Value];

                    // Temporary compilations take no edges out of complete items, so those stay in
                    // their own components.
                    if (!Options.IgnoreDependentElements || !from.Value.IsComplete)
                    {
                        foreach (var outgoing in i.Value.Outgoing)
                        {
                            var to = vertexMap.ValueOrDefault(outgoing);
                            if (to != null)
                                graph.AddEdge(from, to);
                        }
                    }
                }

                // Find all strong components and combine them
                return GraphHelper.Contract(GraphHelper.GetStronglyConnectedComponents(graph), keepRecursiveEdges: true);
            }

            // Same as above but with additional edges to the child items
            Graph<Vertex<BuildItem>, HashSet<BuildItem>> ContractReachable(Dictionary<uint, BuildItem> items)
            {
                // Built like Contract but without re-resolving dependencies. Each item also gets
                // edges to its children, so a parent and child that depend on each other share a
                // component.
                var graph = new Graph<BuildItem, BuildItem>();
                foreach (var i in items)
                    graph.AddVertex(i.Value, i.Value);
                var vertexMap = graph.VertexMap;

                foreach (var i in items)
                {
                    var from = vertexMap[i.Value];

                    if (!Options.IgnoreDependentElements || !from.Value.IsComplete)
                    {
                        foreach (var outgoing in i.Value.Outgoing)
                        {
                            var to = vertexMap.ValueOrDefault(outgoing);
                            if (to != null)
                                graph.AddEdge(from, to);
                        }
                        foreach (var child in i.Value.Children)
                        {
                            var to = vertexMap.ValueOrDefault(child);
                            if (to != null)
                                graph.AddEdge(from, to);
                        }
                    }
                }

                // Find all strong components and combine them
                return GraphHelper.Contract(GraphHelper.GetStronglyConnectedComponents(graph), keepRecursiveEdges: true);
            }

            // Re-initialises every new definition from its item's current patch state before the
            // next resolve pass.
            static void ResetTypeMasters(IEnumerable<BuildItem> blob)
            {
                foreach (var item in blob)
                {
                    if (item.DefinitionIsNew)
                        item.Definition.InitFrom(item);
                }
            }

            // Builds a fresh mutable definition of the same kind from the item's model, keeping
            // the parent, and the local id and internal flag for operations. Any other kind
            // throws.
            static PatchedCategorizableSymbol CreateMutableDefinition(BuildItem item)
            {
                if (item.Definition is PatchedConcreteTypeSymbol type)
                    return new PatchedConcreteTypeSymbol(item.Document, type.Parent, item.DefinitionModel, item.ParentItem);

                if (item.Definition is PatchedTypeForwardSymbol typeForward)
                    return new PatchedTypeForwardSymbol(item.Document, typeForward.Parent, item.DefinitionModel);

                if (item.Definition is RegionOperationDefinitionSymbol operation)
                    return RegionOperationDefinitionSymbol.Create(item.Document, operation.Parent, item.DefinitionModel, item.ParentItem, operation.LocalId, operation.Smell.HasFlagFast(SymbolSmell.Internal));

                if (item.Definition is PatchedProcessDefinitionSymbol process)
                    return new PatchedProcessDefinitionSymbol(item.Document, process.Parent, (MutableModel.ProcessDefinition)item.DefinitionModel, process.IsApp);

                throw new InvalidOperationException($"Unexpected definition {item.Definition}.");
            }

            // Compares a definition rebuilt from the item's current state with the given one by
            // signature; equality marks the fixed point in Compile.
            static bool HasStableSignature(BuildItem item, IDefinitionSymbol definition)
            {
                var freshDefinition = CreateMutableDefinition(item);
                freshDefinition.InitFrom(item);
                return SignatureComparer.Definition.Equals(freshDefinition, definition);
            }

            static T ApplyCompilerModifications<T>(T compound, Dictionary<uint, ModelInternal.Element?> compilerModifications)
                where T : ModelInternal.Compound
            {
                // Each child with an entry is replaced by its edited form, or kept when the entry
                // is null. Compounds then recurse into that form. The result is written back into
                // the map so that later lookups find the final rebuilt element.
                var result = ModelInternal.ModelExtensions.UpdateChildren(compound, e =>
                {
                    var id = e.Identity;
                    if (compilerModifications.TryGetValue(id, out var modified))
                    {
                        if (e is ModelInternal.Compound c)
                            return compilerModifications[id] = ApplyCompilerModifications(modified as ModelInternal.Compound ?? c, compilerModifications);

                        return compilerModifications[id] = modified ?? e;
                    }
                    return e;
                });

                // A rewritten document keeps the saved flag of the original, so compiler edits
                // alone do not change that flag.
                if (!ReferenceEquals(result, compound) && result is ModelInternal.Document newDocument && compound is ModelInternal.Document oldDocument)
                    result = (T)(object)newDocument.WithIsSaved(oldDocument.IsSaved);

                return result;
            }
        }

        /// <summary>
        /// Returns the first child whose definition is a create-default region operation, or null.
        /// </summary>
        BuildItem? GetCreateDefaultItem(BuildItem item)
        {
            foreach (var child in item.Children)
            {
                if (child.Definition is RegionOperationDefinitionSymbol { IsCreateDefault: true })
                {
                    return child;
                }
            }
            return null;
        }

        internal bool TryGetBuildItem(IDefinitionSymbol? s, [NotNullWhen(true)] out BuildItem? item)
        {
            // Only definitions from documents have items. A document owned by another compilation
            // is swapped for the one this compilation holds under the same SerializedId.
            if (s?.SymbolSource is DocSymbols doc)
            {
                // Forward to us if the doc doesn't live in our scope anymore
                if (doc.Compilation != this)
                    doc = this.FDocumentSymbolsMap!.ValueOrDefault(doc.Document.SerializedId);
                // If this compilation has no document under that SerializedId, the lookup fails.
                if (doc != null)
                    return doc.DefinitionMap.TryGetValue(getTopLevelId(s!), out item);
            }
            item = null;
            return false;

            // Patched operations bound to a type share their type's item, so a type change
            // re-evaluates all its operations.
            static uint getTopLevelId(IDefinitionSymbol d)
            {
                // We associate type and its operation by type so that we can re-evaluate all operations once the type changes
                if (d is IOperationDefinitionSymbol operation && operation.IsBoundToType && operation.IsPatched)
                {
                    return operation.ContainingType.TracingId;
                }
                return d.TracingId;
            }
        }

        internal bool TryGetForwardBuildItem(IConcreteTypeSymbol s, [NotNullWhen(true)] out BuildItem? item)
        {
            // Types defined by documents are never forwarded, so the cache is bypassed for them.
            if (s.SymbolSource is DocSymbols)
            {
                item = null;
                return false;
            }
            // The search runs over non-precompiled documents for a type forward whose original
            // type equals the uninstantiated type. The first match wins.
            item = FForwardsCache.GetOrAdd(s.UninstantiateAndUnspecialize(), type =>
            {
                foreach (var d in DocumentSymbols)
                {
                    if (!d.IsPreCompiled)
                    {
                        foreach (var e in d.DefinitionMap.Values)
                        {
                            if (e.Definition is PatchedTypeForwardSymbol ft)
                            {
                                if (ft.OriginalType == type)
                                    return e;
                            }
                        }
                    }
                }
                return null!;
            });
            return item != null;
        }

        /// <summary>
        /// Makes a whole definition incomplete. Should only be done in special cases when we e.g. cannot diff by reference.
        /// </summary>
        static void MarkAsIncompleteRecursive(BuildItem item, IEnumerable<BuildItem> blob, ChangeType changeType)
        {
            // A weaker change never lowers an item that is already marked.
            if (changeType < item.ChangeType)
                return;
            
            // Without an indirection the item's code is inlined into its callers, so any change is
            // treated as a signature change.
            if (!item.HasIndirectionInTargetCode)
            {
                // We can't propagate changes through an inliner so we have to go with recompiling everything
                changeType = ChangeType.Signature;
            }
            
            item.ChangeType = changeType;
            item.IsComplete = false;
            if (changeType == ChangeType.Signature)
            {
                // A changed type invalidates the whole blob. A changed operation invalidates only
                // untouched blob members that reference it, as Patch changes. For example, in a
                // blob A, B, C where only B references the changed operation A, just B is marked.
                if (item.Definition is IConcreteTypeSymbol)
                {
                    // It is a type, perform recompilation on all affected blob members
                    foreach (var i in blob)
                    {
                        i.ChangeType = ChangeType.Signature;
                        i.IsComplete = false;
                    }
                }
                else
                {
                    // It is an operation we want to recompile the region itself (for patch) and all items referencing it
                    foreach (var i in blob)
                    {
                        if (i.ChangeType == ChangeType.None && i.Outgoing.Contains(item))
                        {
                            MarkAsIncompleteRecursive(i, blob, ChangeType.Patch);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Delegates to the symbol source provider that the constructor obtained from the platform.
        /// </summary>
        public IPlatformTypes PlatformTypes => SymbolSourceProvider.PlatformTypes;

        /// <summary>
        /// Initialize may replace this with a renamed solution or one containing compiler edits.
        /// </summary>
        internal ModelInternal.Solution Solution { get; private set; }

        /// <summary>
        /// Set once from FGlobalAge; a later compilation always has a higher Age.
        /// </summary>
        public int Age { get; }

        public CompileOptions Options { get; }

        public IPlatform Platform { get; }
        internal SymbolSourceProvider SymbolSourceProvider { get; }

        /// <summary>
        /// Temporary compilations are those that ignore dependent elements.
        /// </summary>
        public bool IsTemporary => Options.IgnoreDependentElements;

        /// <summary>
        /// Throws or returns null until Initialize has filled the map; the public surface assumes
        /// an initialised compilation.
        /// </summary>
        public IReadOnlyDictionary<string, DocSymbols> DocumentSymbolsMap => FDocumentSymbolsMap!;
        public IEnumerable<DocSymbols> DocumentSymbols => DocumentSymbolsMap.Values;

        public override ElementKind Kind => Solution.Kind;

        public ImmutableArray<IProjectSymbol> Projects { get; private set; }

        /// <summary>
        /// Lazily filled; InterlockedHelper.Init keeps a single instance if two threads initialise
        /// it at once.
        /// </summary>
        ImmutableArray<ISymbol> FSymbols;
        /// <summary>
        /// Gets all the Documents which exist in this compilation.
        /// </summary>
        public override ImmutableArray<ISymbol> Symbols
        {
            get
            {
                if (FSymbols.IsDefault)
                    return InterlockedHelper.Init(ref FSymbols, ImmutableArray.ToImmutableArray<ISymbol>(DocumentSymbols));
                return FSymbols;
            }
        }

        /// <summary>
        /// Looks up by the document's SerializedId; GetDocSymbols(string) instead matches the path
        /// ignoring case.
        /// </summary>
        public DocSymbols? GetDocSymbols(IDocument document) => DocumentSymbolsMap.ValueOrDefault(document.SerializedId);
        
        public DocSymbols? GetDocSymbols(string filePath) => FDocumentsByPath!.ValueOrDefault(filePath);

        public override string Name => ToString();

        /// <summary>
        /// A linear scan over documents that returns the first item whose id matches the node id.
        /// </summary>
        internal BuildItem? GetBuildItem(NodeId nodeId)
        {
            foreach (var doc in DocumentSymbols)
            {
                if (doc.DefinitionMap.TryGetValue((uint)nodeId, out var item))
                    return item;
            }
            return null;
        }

        /// <summary>
        /// The definition with the given id (document and element), if it is one of the given kind.
        /// </summary>
        public T? GetDefinitionSymbol<T>(UniqueId id) where T : class, IDefinitionSymbol => GetBuildItem(id)?.Definition as T;

        internal BuildItem? GetBuildItem(UniqueId id)
        {
            // Both the document id and the element's serialized id must be found; otherwise the
            // result is null.
            if (FDocumentSymbolsMap!.TryGetValue(id.DocumentId, out var doc) && doc.DefinitionMapBySerializedId.TryGetValue(id.ElementId, out var item))
            {
                return item;
            }
            return null;
        }

        public Model.Solution GetSolution()
        {
            // Wraps the current internal solution, including renames and compiler edits, together
            // with this compilation.
            return new Model.Solution(null, Solution, false, this);
        }

        /// <summary>
        /// The top of the stack is the wanted element and the rest is its path of parents.
        /// Recursion ends at an empty stack, which accepts only this compilation's own element as
        /// the bottom.
        /// </summary>
        internal ISymbol? GetSymbol(ImmutableStack<ModelInternal.Element> path)
        {
            if (path.IsEmpty)
                return null;

            var id = path.Peek().Identity;
            // For [doc, solution], the solution element maps to this compilation, and the document
            // is then found among its symbols by identity.
            if (GetSymbol(path.Pop()) is not ICompoundSymbol parent)
            {
                // Make sure we don't return the compilation when someone enters garbage
                return id == Element.Identity ? this : null;
            }

            return parent.Symbols.FirstOrDefault(s => s.Element.Identity == id);
        }

        /// <summary>
        /// Creates a graph of all Document symbols in this compilation.
        /// </summary>
        internal Graph<uint, DocSymbols> BuildDocumentGraph(bool skipPreCompiled, bool introduceBackedges)
        {
            // Each document becomes a vertex keyed by its tracing id, and an edge points to every
            // document it references. References to excluded or unknown documents are ignored.
            var graph = new Graph<uint, DocSymbols>();
            foreach (var doc in DocumentSymbols)
            {
                if (!skipPreCompiled || !doc.IsPreCompiled)
                {
                    var vertex = new Vertex<DocSymbols>(doc);
                    graph.AddVertex(doc.TracingId, vertex);
                }
            }

            var vertexMap = graph.VertexMap;
            foreach (var doc in DocumentSymbols)
            {
                if (!skipPreCompiled || !doc.IsPreCompiled)
                {
                    var vertex = vertexMap[doc.TracingId];
                    foreach (var dependencySymbol in doc.Dependencies)
                    {
                        foreach (var otherDoc in dependencySymbol.References.OfType<DocSymbols>())
                        {
                            var outgoingVertex = vertexMap.ValueOrDefault(otherDoc.TracingId);
                            if (outgoingVertex != null)
                                graph.AddEdge(vertex, outgoingVertex);
                        }
                    }
                }
            }

            // We can add backedges from pre-compiled packages to the changed symbols
            if (introduceBackedges)
            {
                var packageProvider = Solution.LockFileResolver.PackageProvider;

                foreach (var v in graph.Vertices)
                {
                    var d = v.Value;
                    // For documents reached by a package's main document, an edge is added back
                    // from each referenced document in the same directory tree. The package's
                    // documents then form one component, and so one project.
                    if (packageProvider.TryGetPackageWhoseMainDocReaches(d.FilePath, out var pkg))
                    {
                        // Add backedges to all vertices having the same file path prefix
                        if (!Model.ModelExtensions.HasHdeFileExtension(d.FilePath) || pkg.IsHDEPackage)
                        {
                            var pkgDir = Path.GetDirectoryName(d.FilePath)!;
                            foreach (var o in v.Outgoing)
                            {
                                if (o.To.Value.FilePath.StartsWith(pkgDir))
                                    graph.AddEdge(o.To, v);
                            }
                        }
                    }
                }
            }
            return graph;
        }

        /// <summary>
        /// Creates a dictionary for all Document symbols in the specified solution.
        /// </summary>
        Dictionary<string, DocSymbols> CreateDocumentSymbols(ModelInternal.Solution solution, ChangeSet? changeSet, CancellationToken token, ParallelOptions parallelOptions)
        {
            // Ignored-package documents are skipped. A document is reused from the change set when
            // possible and otherwise rebuilt.
            var result = new Dictionary<string, DocSymbols>();
            var documents = solution.Children.OfType<ModelInternal.Document>();
            Parallel.ForEach(documents, parallelOptions, document =>
            {
                token.ThrowIfCancellationRequested();

                if (document.IsPartOfIgnoredPackage)
                    return;

                DocSymbols value;
                if (changeSet is not null && changeSet.TryGetReusableDocument(document.Identity, out var doc))
                {
                    value = doc!;
                }
                else
                {
                    value = new DocSymbols(this, document, changeSet, token);
                }

                // Parallel workers share the dictionary, so inserts are locked. Duplicate
                // serialized ids throw.
                lock (result)
                {
                    result.Add(document.SerializedId, value);
                }
            });
            return result;
        }

        /// <summary>
        /// Returns a map that associates all symbol ids with the corresponding symbol instances. Used by the macro engine.
        /// </summary>
        [Obsolete("Super heavy!")]
        public Dictionary<uint, ISymbol> GetSymbolMap()
        {
            // Every document adds its symbols to one map, so the whole solution is walked on each
            // call.
            var result = new Dictionary<uint, ISymbol>();
            foreach (var doc in DocumentSymbols)
            {
                doc.FillSymbolMap(result);
            }
            return result;
        }

        /// <summary>
        /// Returns all the document messages in this solution (just the documents - not types or operations which might be invalid too).
        /// </summary>
        public ImmutableArray<Message> GetMessages(bool includePreCompiledDocuments)
        {
            // Projects stays default until Initialize sets it, which makes it the marker for an
            // initialised compilation.
            if (Projects.IsDefault)
                throw new InvalidOperationException("Not yet initialized!");

            var messages = Pooled.GetArrayBuilder<Message>();
            foreach (var doc in DocumentSymbols)
            {
                if (includePreCompiledDocuments || !doc.IsPreCompiled)
                    messages.Value.AddRange(doc.Messages);
            }
            return Pooled.ToImmutableAndFree(messages);
        }

        /// <summary>
        /// Returns the messages of a symbol.
        /// </summary>
        public IEnumerable<Message> GetMessages(ISymbol symbol)
        {
            // Narrows the messages of the symbol's item or document to those located at the symbol
            // itself.
            var id = symbol.UniqueId;
            return GetAllMessages(symbol).Where(m => m.Location == id);
        }

        /// <summary>
        /// Returns the messages of a symbol.
        /// </summary>
        public ImmutableArray<Message> GetAllMessages(ISymbol symbol)
        {
            if (Projects.IsDefault)
                throw new InvalidOperationException("Not yet initialized!");

            // Messages of a top-level definition with a build item are used first. Otherwise the
            // messages of the enclosing document are used, or an empty array.
            var topLevelDefinitionSymbol = symbol.GetTopLevelDefinition();
            if (topLevelDefinitionSymbol != null && TryGetBuildItem(topLevelDefinitionSymbol, out var item))
                return item!.Messages;

            var doc = symbol as DocSymbols ?? symbol.GetAncestor<DocSymbols>();
            if (doc is null)
            {
                return ImmutableArray<Message>.Empty;
            }
            return doc.Messages;
        }

        public NodeFactoryRegistry NodeFactoryRegistry
        {
            get
            {
                // Built once. Factories and directories are registered in order of the owning
                // compilation's Age, so documents from older compilations come first.
                return nodeFactoryRegistry ?? InterlockedHelper.Init(ref nodeFactoryRegistry, Compute());

                NodeFactoryRegistry Compute()
                {
                    NodeFactoryRegistry result = new NodeFactoryRegistryImpl();
                    foreach (var doc in from d in DocumentSymbols orderby d.Compilation.Age select d)
                    {
                        foreach (var factory in doc.AvailableNodeFactories)
                        {
                            result.RegisterNodeFactory(factory);
                        }
                        result.RegisterPath(Path.GetDirectoryName(doc.FilePath)!);
                    }
                    return result;
                }
            }
        }

        NodeFactoryRegistry? nodeFactoryRegistry;

        internal ImmutableArray<CompiledSymbols> CompiledPackages
        {
            get
            {
                // Computed once and then cached in FCompiledSymbols.
                if (FCompiledSymbols.IsDefault)
                    return FCompiledSymbols = Compute();
                return FCompiledSymbols;

                ImmutableArray<CompiledSymbols> Compute()
                {
                    // The set holds every symbol source reachable through references. Add
                    // returning false stops revisits, so reference cycles end.
                    var set = new HashSet<ISymbolSource>();

                    void collect(ISymbolSource symbolSource)
                    {
                        if (!set.Add(symbolSource))
                            return;

                        foreach (var r in symbolSource.References)
                        {
                            collect(r.ReferencedSymbolSource);
                        }
                    }

                    foreach (var d in DocumentSymbols)
                        collect(d);

                    var packageCache = Solution.LockFileResolver.PackageProvider;
                    foreach (var id in Solution.PackageIds)
                    {
                        // A solution package is added through its compiled assembly only when it
                        // is a VL package with an assembly and its main document is not open as a
                        // document.
                        if (packageCache.LocalPackages.TryGetValue(id, out var info))
                        {
                            // Never use the package symbols if we have a document for the package
                            if (info.IsVLPackage && info.VLAssembly != null && !FDocumentsByPath!.ContainsKey(info.DocumentFile.FullName))
                            {
                                var source = SymbolSourceProvider.GetSymbolSource(info.VLAssembly.FullName);
                                if (source != null)
                                {
                                    collect(source);
                                }
                            }
                        }
                    }

                    // Only compiled sources are kept, each followed by its extension package's
                    // symbols when that assembly can be loaded.
                    var builder = Pooled.GetArrayBuilder<CompiledSymbols>();
                    foreach (CompiledSymbols symbol in set.OfType<CompiledSymbols>())
                    {
                        builder.Value.Add(symbol);

                        // Include the symbols of the extension package
                        if (symbol.Package?.ExtensionPackage?.VLAssembly is { } extensionAssembly)
                        {
                            var source = SymbolSourceProvider.GetSymbolSource(extensionAssembly.FullName);
                            if (source is CompiledSymbols extensionSymbols)
                            {
                                builder.Value.Add(extensionSymbols);
                            }
                        }
                    }
                    return Pooled.ToImmutableAndFree(builder);
                }
            }
        }

        /// <summary>
        /// Returns all document symbol sources which define stuff for our compilation
        /// </summary>
        public IEnumerable<DocSymbols> SourceDocuments => DocumentSymbols.Where(d => !d.IsPreCompiled);

        /// <summary>
        /// Returns all documents and packages used by this compilation
        /// </summary>
        public IEnumerable<ISymbolSource> DocumentsAndPackages => SourceDocuments.Concat<ISymbolSource>(CompiledPackages);

        /// <summary>
        /// Returns all symbol sources used by the Document symbols in this compilation.
        /// </summary>
        public HashSet<ISymbolSource> GetActiveSymbolSources()
        {
            // Collects the distinct symbol sources from every layer of each source document's
            // default scope.
            var result = new HashSet<ISymbolSource>();
            foreach (var doc in SourceDocuments)
            {
                foreach (var layer in doc.DefaultScope.Layers)
                {
                    foreach (var entry in layer.Entries)
                    {
                        result.Add(entry.SymbolSource);
                    }
                }
            }
            return result;
        }

        internal IOperationDefinitionSymbol? GetUninstantiatedDefaultOperation(IConcreteTypeSymbol type)
        {
            // The override from a CreateDefault child item comes first. Otherwise a patched type's
            // operation named CreateDefault is used, or a predefined default operation, or null.
            var uninstantiatedType = type.UninstantiateAndUnspecialize();
            if (TryGetBuildItem(uninstantiatedType, out var item) || TryGetForwardBuildItem(uninstantiatedType, out item))
            {
                return FindCreateDefaultOverride(item!) ?? GetCreateDefault(uninstantiatedType);
            }
            return GetCreateDefault(uninstantiatedType);

            IOperationDefinitionSymbol? FindCreateDefaultOverride(BuildItem item)
            {
                return GetCreateDefaultItem(item)?.Definition as IOperationDefinitionSymbol;
            }

            IOperationDefinitionSymbol? GetCreateDefault(IConcreteTypeSymbol c)
            {
                if (c is PatchedConcreteTypeSymbol)
                {
                    return c.OperationDefinitions.FirstOrDefault(o => o.Name.NamePart == "CreateDefault");
                }
                else if (c is ITypeWithPreDefinedDefaultOperation t)
                {
                    return t.DefaultOperation;
                }
                return null;
            }
        }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit(this);

        /// <summary>
        /// Returns nothing for definitions without a build item.
        /// </summary>
        public IEnumerable<IDefinitionSymbol> GetUserReferencedDefinitions(IDefinitionSymbol definition)
        {
            return TryGetBuildItem(definition, out var item) ? item!.UserReferencedItems.Select(i => i.Definition) : Enumerable.Empty<IDefinitionSymbol>();
        }

        internal PreCompilation WithSolution(ModelInternal.Solution value, CompileOptions options, CancellationToken token = default, IProgress<LoadMessage>? progress = null)
        {
            if (value is null)
                throw new ArgumentNullException(nameof(value));
            if (options is null)
                throw new ArgumentNullException(nameof(options));

            // A new compilation is built only when the solution instance or the options differ. It
            // uses this compilation as previous, so unchanged work is reused.
            if (value != Solution || options != Options)
                return Create(Platform, value, previous: this, options, token, progress);

            return this;
        }

        public PreCompilation WithSolution(Model.Solution value, CompileOptions options, CancellationToken token = default, IProgress<LoadMessage>? progress = null)
        {
            return WithSolution(value.Green, options, token, progress);
        }

        /// <summary>
        /// Builds directly with this compilation as previous, without cancellation or progress, and
        /// returns this when the options are equal.
        /// </summary>
        public PreCompilation WithOptions(CompileOptions value)
        {
            if (value != Options)
            {
                var c = new PreCompilation(Platform, Solution, value);
                c.Initialize(previousCompilation: this, CancellationToken.None, null);
                return c;
            }

            return this;
        }

        /// <summary>
        /// Returns true if the file at the specified path exists.
        /// </summary>
        internal bool FileExists(string path)
        {
            // The lock serialises callers. The first answer for each path is cached for the life
            // of this compilation, so later file changes are not seen.
            lock (existingFiles)
            {
                if (!existingFiles.TryGetValue(path, out var exists))
                {
                    existingFiles.Add(path, exists = File.Exists(path));
                }
                return exists;
            }
        }
        /// <summary>
        /// Keys are compared ordinally, so paths that differ only in case are cached separately.
        /// </summary>
        readonly Dictionary<string, bool> existingFiles = new Dictionary<string, bool>();
    }
}
