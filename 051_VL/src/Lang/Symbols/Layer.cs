/*
 * Builds ordered layers of symbol sources for a document, where each entry records a reachable
 * source, its friend flag and the queue of reference edges leading to it. Document, Assemblies,
 * Extended and Test are the factories, and each chooses a root with SelectSelf or takes one
 * directly. Each factory then either walks the reference graph through WalkSymbolSourceGraph or
 * collects sources level by level through CollectSymbolSources. GetSymbols searches the entries in
 * order and removes duplicates, so earlier entries win. The + operator joins layers of the same
 * extended kind.
 */
using System.Collections.Concurrent;
using System.Collections.Immutable;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using VL.Core;
using VL.Core.Utils;
using VL.Lang.PublicAPI;

#nullable enable

namespace VL.Lang.Symbols
{
    /// <summary>
    /// Entries are ordered, and that order decides which source's symbol a lookup yields first.
    /// </summary>
    public record Layer(ImmutableArray<LayerEntry> Entries, string? Name = default, bool IsExtended = false)
    {
        public static Layer New(params LayerEntry[] entries) => new(entries.ToImmutableArray());
        public static Layer New(IEnumerable<LayerEntry> entries) => new(entries.ToImmutableArray());
        public static Layer New(ISymbolSource symbolSource) => New([new LayerEntry(symbolSource, true, ImmutableQueue<SymbolSourceReference>.Empty)]);

        /// <summary>
        /// Adds the root as a friend, then every source reachable by any reference, each once, with
        /// the friend flag of the edge that first reached it.
        /// </summary>
        public static Layer Test(ISymbolSource symbolSource)
        {
            var result = new List<LayerEntry>();
            result.Add(new LayerEntry(symbolSource, true, ImmutableQueue<SymbolSourceReference>.Empty));
            WalkSymbolSourceGraph(symbolSource,
                delegate (ISymbolSource self, SymbolSourceReference edge, ImmutableQueue<SymbolSourceReference> path, Action<IEnumerable<SymbolSourceReference>, ImmutableQueue<SymbolSourceReference>> continuation)
                {
                    var other = edge.ReferencedSymbolSource;
                    path = path.Enqueue(edge);
                    result.Add(new LayerEntry(other, edge.IsFriend, path));
                    continuation(other.References, path);
                }, ImmutableQueue<SymbolSourceReference>.Empty);
            return Layer.New(result);
        }

        /// <summary>
        /// Built-in symbols come first, without friend access, then self as a friend, then its
        /// collected references. Seen keeps built-ins and self from being added twice.
        /// </summary>
        public static Layer Document(DocSymbols document)
        {
            var result = Pooled.GetArrayBuilder<LayerEntry>();
            var seen = new HashSet<ISymbolSource>();

            var builtInSymbols = document.Platform.BuiltInSymbols;
            if (seen.Add(builtInSymbols))
                result.Add(new LayerEntry(builtInSymbols, false, ImmutableQueue<SymbolSourceReference>.Empty));

            var self = SelectSelf(document);
            if (seen.Add(self))
                result.Add(new LayerEntry(self, true, ImmutableQueue<SymbolSourceReference>.Empty));

            CollectSymbolSources(result.Value, self, seen);
            return new Layer(result.ToImmutableAndFree(), "Normal");
        }

        /// <summary>
        /// Descends only through friend edges, and it records only foreign sources. A source first
        /// reached by a non-friend edge is marked visited, so it is never expanded, even if a
        /// friend edge reaches it later.
        /// </summary>
        public static Layer Assemblies(DocSymbols document)
        {
            var composition = Pooled.GetArrayBuilder<LayerEntry>();

            WalkSymbolSourceGraph(SelectSelf(document),
                delegate (ISymbolSource self, SymbolSourceReference edge, ImmutableQueue<SymbolSourceReference> currentPath, Action<IEnumerable<SymbolSourceReference>, ImmutableQueue<SymbolSourceReference>> continuation)
                {
                    var path = currentPath.Enqueue(edge);
                    var selectedSymbolSource = edge.ReferencedSymbolSource;
                    if (selectedSymbolSource.IsForeign)
                    {
                        composition.Add(new LayerEntry(selectedSymbolSource, edge.IsFriend, path));
                    }
                    if (edge.IsFriend)
                    {
                        continuation(selectedSymbolSource.References, path);
                    }
                }, ImmutableQueue<SymbolSourceReference>.Empty);

            return new Layer(composition.ToImmutableAndFree(), "Assemblies");
        }

        /// <summary>
        /// Entries from existingLayers are excluded, and the new entries never get friend access. A
        /// source's references are followed only when the source whose edge is being visited is not
        /// foreign, so a foreign source's direct references are visited but not expanded further.
        /// </summary>
        public static Layer Extended(DocSymbols document, bool foreignOnly, params Layer[] existingLayers)
        {
            var composition = Pooled.GetArrayBuilder<LayerEntry>();

            var alreadyCovered = existingLayers.SelectMany(e => e.Entries.Select(a => a.SymbolSource)).ToHashSet();

            WalkSymbolSourceGraph(SelectSelf(document),
                delegate (ISymbolSource self, SymbolSourceReference edge, ImmutableQueue<SymbolSourceReference> path, Action<IEnumerable<SymbolSourceReference>, ImmutableQueue<SymbolSourceReference>> continuation)
                {
                    var selectedSymbolSource = edge.ReferencedSymbolSource;
                    path = path.Enqueue(edge);
                    if (foreignOnly == selectedSymbolSource.IsForeign && !alreadyCovered.Contains(selectedSymbolSource))
                    {
                        composition.Add(new LayerEntry(selectedSymbolSource, false, path));
                    }
                    if (!self.IsForeign)
                    {
                        continuation(selectedSymbolSource.References, path);
                    }
                }, ImmutableQueue<SymbolSourceReference>.Empty);

            string name = foreignOnly ? "assemblies" : "documents";
            return new Layer(composition.ToImmutableAndFree(), "Extended (" + name + ")", IsExtended: true);
        }

        /// <summary>
        /// For a precompiled document, uses the symbol source of the assembly built from the
        /// package whose main document reaches this file. If any step of that lookup fails, it
        /// falls back to the document itself.
        /// </summary>
        static ISymbolSource SelectSelf(DocSymbols document)
        {
            if (document.IsPreCompiled)
            {
                var provider = document.SymbolSourceProvider;
                if (provider.LockFileResolver.PackageProvider.TryGetPackageWhoseMainDocReaches(document.FilePath, out var package) &&
                    package.VLAssembly?.FullName is string { } assemblyName &&
                    provider.GetSymbolSource(assemblyName) is { } assemblySymbols)
                    return assemblySymbols;
            }

            return document;
        }

        public IEnumerable<LayerEntry> GetEntries(string name)
        {
            return Entries.Where(e => e.SymbolSource.Identifier == name);
        }

        /// <summary>
        /// Starts with a fresh seen set. Callers that pass their own set to the overload below can
        /// remove duplicates across several calls or layers.
        /// </summary>
        public IEnumerable<ResolveResult<T>> GetSymbols<T>(string name, bool matchSubString = false, Func<string, bool>? matcher = default) where T : class, ICategorizableSymbol
        {
            return GetSymbols<T>(name, matchSubString, matcher: matcher, seen: []);
        }

        public IEnumerable<ResolveResult<T>> GetSymbols<T>(string name, bool matchSubString, HashSet<T> seen, Func<string, bool>? matcher = default) where T : class, ICategorizableSymbol
        {
            // By default a candidate matches when it contains name, ignoring case.
            matcher ??= item => item.Contains(name, StringComparison.OrdinalIgnoreCase);

            foreach (var e in Entries)
            {
                if (matchSubString)
                {
                    // In substring mode, a group whose key matches yields all of its visible
                    // symbols. Otherwise each symbol is checked by its full name or its tags.
                    foreach (var g in e.SymbolSource.DefinedSymbols)
                    {
                        if (string.IsNullOrEmpty(name) || matcher(g.Key))
                        {
                            foreach (var s in g)
                            {
                                if (s is T typed && s.IsVisible(isFriend: e.IsFriend) && seen.Add(typed))
                                    yield return ResolveResult<T>.FromSuccess(typed, e);
                            }
                        }
                        else
                        {
                            foreach (var s in g)
                            {
                                if (s is T typed && s.IsVisible(isFriend: e.IsFriend) && seen.Add(typed) && matches(s, name, matcher))
                                    yield return ResolveResult<T>.FromSuccess(typed, e);
                            }
                        }
                    }
                    continue;
                }

                // In exact mode, only the group keyed by name is read.
                foreach (var s in e.SymbolSource.DefinedSymbols[name])
                {
                    if (s is T typed)
                    {
                        // Because seen is shared across entries, a symbol already yielded through
                        // an earlier entry is skipped. This makes the first entry in layer order
                        // win.
                        if (s.IsVisible(isFriend: e.IsFriend) && seen.Add(typed))
                            yield return ResolveResult<T>.FromSuccess(typed, e);
                    }
                }
            }

            // Checks the full name first, then tags. The IsDefault check avoids enumerating an
            // uninitialized tag array.
            static bool matches(ICategorizableSymbol symbol, string name, Func<string, bool> matcher)
            {
                if (matcher(symbol.Name.FullName))
                    return true;

                return symbol is ITaggedInfo ti && !ti.Tags.IsDefault && ti.Tags.Any(matcher);
            }
        }

        /// <summary>
        /// Entries of b are appended after those of a, so a keeps priority in lookups. Names are
        /// joined, for example "Normal" and "Assemblies" give "Normal + Assemblies".
        /// </summary>
        public static Layer operator +(Layer a, Layer b)
        {
            if (a.IsExtended != b.IsExtended)
                throw new ArgumentException($"Both layers must either be marked as extended or not");
            return new Layer(a.Entries.AddRange(b.Entries), a.Name + " + " + b.Name, a.IsExtended);
        }

        static void CollectSymbolSources(ImmutableArray<LayerEntry>.Builder result, ISymbolSource symbolSource, HashSet<ISymbolSource> toBeSkipped)
        {
            // Copies toBeSkipped so the caller's set is not changed, and adds the root so that
            // cycles back to it are ignored.
            var seen = new HashSet<ISymbolSource>(toBeSkipped) { symbolSource };
            DoCollect(result, symbolSource, false, ImmutableQueue<SymbolSourceReference>.Empty, seen, true);

            // Remove all foreign symbol sources
            result.RemoveAll(x => x.IsForeign);

            // Adds all new direct references of j before descending, so siblings claim their place
            // in seen ahead of deeper sources. At the first level, every reference is followed and
            // carries its own friend flag. Deeper levels follow only forward edges and inherit the
            // flag of the entry they came from.
            static void DoCollect(ImmutableArray<LayerEntry>.Builder i, ISymbolSource j, bool isFriend, ImmutableQueue<SymbolSourceReference> currentPath, HashSet<ISymbolSource> seen, bool firstlevel)
            {
                var initialIndex = i.Count;
                foreach (var edge in j.AllReferences)
                {
                    if (!firstlevel && !edge.IsForward)
                        continue;

                    var other = edge.ReferencedSymbolSource;
                    if (seen.Add(other))
                        i.Add(new LayerEntry(other, firstlevel ? edge.IsFriend : isFriend, currentPath.Enqueue(edge)));
                }
                // The count is captured before recursing, so entries appended by deeper calls are
                // not walked again by this loop.
                var count = i.Count;
                for (int index = initialIndex; index < count; index++)
                {
                    var entry = i[index];
                    DoCollect(i, entry.SymbolSource, entry.IsFriend, entry.Path, seen, false);
                }
            }
        }

        /// <summary>
        /// TAccum is the state passed down a walk. Every factory here uses it for the edge path,
        /// and because ImmutableQueue.Enqueue returns a new queue, siblings never share a path.
        /// </summary>
        private delegate void Visitor<TAccum>(ISymbolSource self, SymbolSourceReference reference, TAccum accum, Action<IEnumerable<SymbolSourceReference>, TAccum> continuation);
        static void WalkSymbolSourceGraph<TAccum>(ISymbolSource root, Visitor<TAccum> visitor, TAccum seed = default!)
        {
            // The pooled set is returned when the walk finishes.
            using var visited = Pooled.GetHashSet<ISymbolSource>();
            WalkSymbolSourceGraph(root, visitor, seed, visited.Value);
        }

        static void WalkSymbolSourceGraph<TAccum>(ISymbolSource root, Visitor<TAccum> visitor, TAccum seed, HashSet<ISymbolSource> visited)
        {
            // Marking the root first keeps references back to it from being visited.
            visited.Add(root);
            WalkEdges(root, root.References, visitor, seed, visited);

            static void WalkEdges(ISymbolSource self, IEnumerable<SymbolSourceReference> references, Visitor<TAccum> visitor, TAccum accum, HashSet<ISymbolSource> visited)
            {
                foreach (var reference in references)
                {
                    var other = reference.ReferencedSymbolSource;
                    // Depth-first, with the first path to reach a source winning. The visitor is
                    // called only for newly visited targets and decides, through the continuation,
                    // whether to descend, with which edges and with which accumulator.
                    if (visited.Add(other))
                    {
                        visitor(self, reference, accum, (furtherEdges, accum) =>
                        {
                            WalkEdges(other, furtherEdges, visitor, accum, visited);
                        });
                    }
                }
            }
        }
    }
}
