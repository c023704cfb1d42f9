/*
 * Works out, for each document, which concrete node implements each adaptive node.
 * AdaptiveNodeLookup compares every used adaptive leaf operation of the document's adaptive scope
 * with same-named, non-adaptive operations found in a scope built from this document alone. It
 * adds CreateDefault pairings for concrete types and reduces the result to one implementation per
 * adaptive node, with warnings. AdaptivePairs gathers, per patch, the pairs for node parameters
 * that are already closed, caches them on the patch, records build dependencies, and then extends
 * them from the lookup's pairs. Both return the previous document's object when the pairs are
 * equal; otherwise they make a new synthetic class type named after the document id.
 */
#nullable enable

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Core;
using VL.Core.Utils;
using VL.Lang.Symbols.Mutable;
using VL.Model;

namespace VL.Lang.Symbols
{
    class AdaptiveNodeLookup
    {
        /// <summary>
        /// Returns how a node parameter should be implemented.
        /// </summary>
        public static AdaptiveNodeLookup? New(DocSymbols document, DocSymbols? previous = null)
        {
            var logger = AppHost.Global.DefaultLogger;

            // Works on a separate resolver over the document's scope, with
            // NewTypeParametersAreUnused set to false, and does not use document.AdaptiveResolver
            // itself.
            var adaptiveResolver = new AdaptiveResolver(document.AdaptiveResolver.Scope) { NewTypeParametersAreUnused = false };

            var current = adaptiveResolver.Scope;
            // This scope has this document as its only layer entry, so candidates come from the
            // document itself while leaves come from the full current scope.
            var scopeGeneric = Scope.New(current.Compilation, Layer.New(new LayerEntry(document, true, ImmutableQueue<SymbolSourceReference>.Empty)));

            var leaves = current.GetSymbols<IOperationDefinitionSymbol>().Select(r => r.ResolvedSymbol).Where(o => o.IsAdaptiveLeave && !o.IsUnused);
            var leaveNames = leaves.SelectIf(o => (o.Name.HasVersion, o.Name.NamePart)).ToHashSet();
            // Candidates are grouped by name part, so a leaf is only tested against operations
            // with the same base name. A missing key yields an empty group.
            var candidatesLookup = scopeGeneric.GetSymbols<IOperationDefinitionSymbol>().Select(r => r.ResolvedSymbol).Where(o => !o.IsAdaptiveLeave && !o.IsUnused).ToLookup(o => o.Name.NamePart);
            // Keys use NodeComparer, which ignores versions, so versioned and unversioned forms of
            // one adaptive node share a single candidate list.
            var entries = new Dictionary<INodeDefinitionSymbol, List<INodeDefinitionSymbol>>(NodeComparer.Default);
            var defaultCreate = adaptiveResolver.Resolver.GenericCreateDefault;

            foreach (var leaf in leaves)
            {
                var leaveHasVersion = leaveNames.Contains(leaf.Name.NamePart);
                foreach (var candidate in candidatesLookup[leaf.Name.NamePart])
                {
                    // If the leave has a version don't try to match unversioned nodes
                    if (leaveHasVersion && candidate.Name != leaf.Name)
                        continue;
                    // "Create" can only be created by "CreateDefault"
                    if (leaf.Name == NameAndVersion.CreateDefault && candidate != defaultCreate)
                        continue;
                    // Both parts are non-null only when the candidate implements the leaf: n is
                    // the instantiated adaptive node and i its implementation. Otherwise the
                    // candidate is skipped.
                    var (n, i) = adaptiveResolver.GetAdaptiveInstantiationIfIsImplementation(leaf, candidate);
                    if (n is not null && i is not null)
                    {
                        if (!entries.TryGetValue(n, out var list))
                        {
                            list = new List<INodeDefinitionSymbol>(1);
                            entries[n] = list;
                        }

                        list.Add(i);
                    }
                }
            }

            var r = adaptiveResolver.Resolver;
            // Second pass: for each used concrete type that is not static, not ref-like and not
            // Void, pair its instantiated adaptive CreateDefault with the type's own or generic
            // CreateDefault.
            foreach (var cr in scopeGeneric.GetSymbols<IConcreteTypeSymbol>())
            {
                var type = cr.ResolvedSymbol;
                if (type.IsStatic || type.IsRefLikeType || type == current.PlatformTypes.Void)
                    continue;
                if (type.IsUnused)
                    continue;

                var instanceType = type.GetInstanceType();
                var adaptive = r.GetInstantiatedAdaptiveCreateDefault(instanceType);
                if (adaptive is null)
                    continue;
                if (adaptive.IsUnused)
                    continue;

                // Could be specialized or the generic one
                var create = r.GetCreateDefault(instanceType) ?? r.GetInstantiatedGenericCreateDefault(instanceType);
                if (create is null)
                    continue;
                if (create.IsUnused)
                    continue;

                // Replaces any list from the first pass for the same adaptive node, so the
                // type-based CreateDefault pairing wins with exactly one candidate.
                entries[adaptive] = new List<INodeDefinitionSymbol>(1) { create };
            }

            // Build a final dictionary and warn if one adaptive node can be resolved to different symbols
            var pairs = new Dictionary<INodeDefinitionSymbol, INodeDefinitionSymbol>();
            var messages = Pooled.GetArrayBuilder<Message>();
            foreach (var (adaptive, list) in entries)
            {
                // Several candidates give a warning, not an error; a single implementation is
                // still chosen below.
                if (list.Count > 1)
                {
                    messages.Add(new Message(document.UniqueId, MessageSeverity.Warning, $"There're multiple candidates for {adaptive}: {string.Join(", ", list)}"));
                }

                // A closed adaptive node is resolved again through the resolver instead of taking
                // the list, and a failed resolve drops the entry with a warning. An open node
                // takes the first candidate in discovery order.
                if (adaptive.IsClosed())
                {
                    // the leaves are sometimes versioned
                    // and if they are, resolve while only taking versioned operations into account
                    var resolveResult = adaptiveResolver.ResolveImplementation(adaptive);
                    if (resolveResult.Success)
                        pairs.Add(adaptive, resolveResult.ResolvedSymbol);
                    else
                        messages.Add(new Message(MessageSeverity.Warning, $"Adaptive lookup bug? {resolveResult.ErrorMessage}"));
                }
                else
                {
                    // Pick the first
                    var first = list.First();
                    pairs.Add(adaptive, first);
                }
            }

            // With no pairs there is no lookup object and no synthetic type.
            if (pairs.Count == 0)
                return null;

            // Pairs are compared as sets with version-blind equality. On a match the previous
            // instance, with its own messages, is returned and the new messages are not kept.
            if (previous?.AdaptiveNodeLookup != null && pairs.ToHashSet(KeyValueComparer.Default).SetEquals(previous.AdaptiveNodeLookup.Pairs))
                return previous.AdaptiveNodeLookup;

            // The synthetic class is named "__AdaptiveNodeLookup__" plus the document id, so each
            // document gets its own.
            var at = new ConcreteTypeSymbol(ElementKind.ClassType, document, "__AdaptiveNodeLookup__" + document.UniqueId.DocumentId, document.MetadataCategory);
            return new AdaptiveNodeLookup(at, pairs, messages.ToImmutableAndFree());
        }


        public AdaptiveNodeLookup(
            IConcreteTypeSymbol targetType,
            IReadOnlyDictionary<INodeDefinitionSymbol, INodeDefinitionSymbol> pairs,
            ImmutableArray<Message> messages)
        {
            TargetType = targetType;
            Pairs = pairs;
            Messages = messages;
        }

        public IReadOnlyDictionary<INodeDefinitionSymbol, INodeDefinitionSymbol> Pairs { get; }

        public IConcreteTypeSymbol TargetType { get; }

        public ImmutableArray<Message> Messages { get; }

        /// <summary>
        /// Two nodes are equal when NodeEquals holds with versions ignored.
        /// </summary>
        class NodeComparer : IEqualityComparer<INodeDefinitionSymbol>
        {
            public bool Equals(INodeDefinitionSymbol? x, INodeDefinitionSymbol? y)
            {
                return PatchAndDataflowHelpers.NodeEquals(x, y, ignoreVersions: true);
            }

            public int GetHashCode(INodeDefinitionSymbol obj)
            {
                return obj.Name.GetHashCode();
            }

            public static readonly NodeComparer Default = new NodeComparer();
        }

        /// <summary>
        /// Two pairs are equal only when both key and value are equal under NodeComparer. The hash
        /// combines both parts through that comparer.
        /// </summary>
        class KeyValueComparer : IEqualityComparer<KeyValuePair<INodeDefinitionSymbol, INodeDefinitionSymbol>>
        {
            public bool Equals(KeyValuePair<INodeDefinitionSymbol, INodeDefinitionSymbol> x, KeyValuePair<INodeDefinitionSymbol, INodeDefinitionSymbol> y)
            {
                return NodeComparer.Default.Equals(x.Key, y.Key) && NodeComparer.Default.Equals(x.Value, y.Value);
            }

            public int GetHashCode(KeyValuePair<INodeDefinitionSymbol, INodeDefinitionSymbol> obj)
            {
                HashCode hashCode = new HashCode();
                hashCode.Add(obj.Key, NodeComparer.Default);
                hashCode.Add(obj.Value, NodeComparer.Default);
                return hashCode.ToHashCode();
            }

            public static readonly KeyValueComparer Default = new KeyValueComparer();
        }
    }

    /// <summary>
    /// Maps adaptive node parameters to their implementations for one document, along with the
    /// synthetic type that will hold them.
    /// </summary>
    class AdaptivePairs
    {
        public readonly IConcreteTypeSymbol TargetType;
        public readonly Dictionary<INodeDefinitionSymbol, INodeDefinitionSymbol> Entries;

        public static AdaptivePairs New(PreCompilation compilation, DocSymbols document, DocSymbols? previous = null)
        {
            // Adds an outgoing build edge from the patch's build item to the symbol's item, only
            // when the compilation has a build item for that symbol.
            void AddAsDependency(BuildItem x, IDefinitionSymbol s)
            {
                if (compilation.TryGetBuildItem(s, out var item))
                    x.Outgoing.Add(item);
            }

            var entries = new Dictionary<INodeDefinitionSymbol, INodeDefinitionSymbol>();

            // First take all newly discovered pairs found by the semantic phase (having better information about generic types / generic type parmeters)
            foreach (var i in document.DefinitionMap)
            {
                var item = i.Value;
                if (item.Patch is PatchSymbol patch)
                {
                    // patch.AdaptivePairs works as a per-patch cache. Pairs and dependency edges
                    // are computed only the first time, and later calls reuse the stored
                    // dictionary.
                    var currentEntries = patch.AdaptivePairs;
                    if (currentEntries is null)
                    {
                        currentEntries = new Dictionary<INodeDefinitionSymbol, INodeDefinitionSymbol>();
                        GetAdaptivePairs(currentEntries, document.AdaptiveResolver, patch.Symbols);
                        patch.AdaptivePairs = currentEntries;
                        foreach (var p in currentEntries)
                        {
                            AddAsDependency(item, p.Key);
                            AddAsDependency(item, p.Value);
                        }
                    }
                    // Consider all newly found entries across the entire app
                    foreach (var e in currentEntries)
                    {
                        // Pairs from all patches in DefinitionMap are merged; a later patch
                        // overwrites an earlier one for the same key.
                        entries[e.Key] = e.Value;
                    }
                }
            }

            // Then refine requalified stuff
            if (document.AdaptiveNodeLookup != null)
            {
                foreach (var requalified in document.AdaptiveNodeLookup.Pairs)
                {
                    // Each implementation chosen by the lookup is walked for its own node
                    // parameters, adding their implementations too.
                    GetAdaptivePairsForChildren(entries, document.AdaptiveResolver, requalified.Value);
                }
            }

            // If we ended up with the same pairs as the most recent version we can simply return that version
            if (previous != null && entries.ToHashSet().SetEquals(previous.AdaptivePairs.Entries))
                return previous.AdaptivePairs;

            var at = new ConcreteTypeSymbol(ElementKind.ClassType, document, "__AdaptiveImplementations__" + document.UniqueId.DocumentId, document.MetadataCategory);
            return new AdaptivePairs(at, entries);
        }

        private AdaptivePairs(IConcreteTypeSymbol targetType, Dictionary<INodeDefinitionSymbol, INodeDefinitionSymbol> entries)
        {
            TargetType = targetType;
            Entries = entries;
        }

        /// <summary>
        /// Walks symbols recursively. Nodes give their definition, slots their type, and data hubs
        /// their sink type, but only when asynchronous or without any used incoming link. Compound
        /// symbols then recurse into their children.
        /// </summary>
        internal static void GetAdaptivePairs(Dictionary<INodeDefinitionSymbol, INodeDefinitionSymbol> entries, AdaptiveResolver adaptiveResolver, ImmutableArray<ISymbol> symbols)
        {
            foreach (var symbol in symbols)
            {
                if (symbol is INodeSymbol n)
                {
                    GetKnownNodeParameters(entries, adaptiveResolver, n.NodeDefinition);
                }
                else if (symbol is IDataHubSymbol h && (!h.IsSynchronous || !h.IncomingLinks.Any(l => !l.IsUnused)))
                {
                    GetKnownNodeParameters(entries, adaptiveResolver, h.SinkType);
                }
                else if (symbol is ISlotSymbol slot)
                {
                    GetKnownNodeParameters(entries, adaptiveResolver, slot.Type);
                }

                if (symbol is ICompoundSymbol scope)
                {
                    GetAdaptivePairs(entries, adaptiveResolver, scope.Symbols);
                }
            }
        }

        internal static void GetKnownNodeParameters(Dictionary<INodeDefinitionSymbol, INodeDefinitionSymbol> entries, AdaptiveResolver resolver, ITypeSymbol type)
        {
            // Only closed concrete types are inspected, through their CreateDefault node; open
            // types add nothing.
            if (type is IConcreteTypeSymbol c && c.IsClosed())
            {
                GetKnownNodeParameters(entries, resolver, resolver.Resolver.GetCreateDefault(c));
            }
        }

        internal static void GetKnownNodeParameters(Dictionary<INodeDefinitionSymbol, INodeDefinitionSymbol> entries, AdaptiveResolver resolver, INodeDefinitionSymbol? n)
        {
            if (n is null)
                return;

            // Needs at least one node parameter with all of them closed, since only then can each
            // parameter be resolved to a concrete node.
            if (n.NodeParameters.Any() && n.AllNodeParamsAreClosed())
            {
                GetAdaptivePairsForChildren(entries, resolver, n);
            }

            // Also look at the input types of the create operations
            if (n is IProcessDefinitionSymbol process)
            {
                foreach (var op in process.Operations)
                {
                    // Input pin types of Create and CreateDefault are followed too, so the types
                    // needed to construct a process also get their pairs.
                    if (op.Name.NamePart == "Create" || op.Name.NamePart == "CreateDefault")
                    {
                        foreach (var pin in op.Inputs)
                        {
                            GetKnownNodeParameters(entries, resolver, pin.Type);
                        }
                    }
                }
            }
        }

        internal static void GetAdaptivePairsForChildren(Dictionary<INodeDefinitionSymbol, INodeDefinitionSymbol> entries, AdaptiveResolver resolver, INodeDefinitionSymbol n)
        {
            for (int i = 0; i < n.NodeParameters.Length; i++)
            {
                var np = n.NodeParameters[i];
                if (np.IsUnused)
                    continue;
                // A used parameter is resolved; results that are still adaptive leaves are not
                // recorded.
                var resolved = resolver.ResolveImplementation(np).ResolvedSymbol;
                if (!resolved.IsAdaptiveLeave)
                {
                    // The first implementation found for a parameter is kept. An equal one later
                    // is accepted, and a different one throws.
                    if (!entries.TryGetValue(np, out var existing))
                        entries.Add(np, resolved);
                    else if (!existing.Equals(resolved))
                        throw new Exception("There must be only one node argument for a given node parameter.");

                    // Recurses into the chosen implementation's own node parameters, so nested
                    // pairs are gathered depth-first.
                    GetAdaptivePairsForChildren(entries, resolver, resolved);
                }
            }
        }
    }
}
