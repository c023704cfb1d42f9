/*
 * Combines several symbol sources into one by flattening any nested aggregates into a distinct
 * list of non-aggregate sources, built on first access and then reused. Category, node and type
 * lookups pass to each flattened source in turn, and all of them add into the same lookup. The
 * invalidation streams merge the streams of the flattened sources, and a source invalidation is
 * reported as this aggregate. Category and path views are themselves aggregates, built once per
 * key and cached in immutable dictionaries. Export sends each flattened source through the export
 * context's visited set.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Model;

namespace VL.Lang.Symbols
{
    public class AggregateSymbolSource : ISymbolSource
    {
        /// <summary>
        /// Kept as the deferred Distinct sequence from the constructor; it is enumerated only when
        /// SymbolSources is first read.
        /// </summary>
        private IEnumerable<ISymbolSource> FSourcesEnum;
        /// <summary>
        /// Stays default until SymbolSources is first read; IsDefault serves as the "not yet
        /// flattened" marker.
        /// </summary>
        private ImmutableArray<ISymbolSource> FSymbolSources;
        private IObservable<IDefinitionSymbol> FSymbolInvalidated;
        private IObservable<ISymbolSource> FSymbolSourceInvalidated;
        /// <summary>
        /// Per-category aggregate views, replaced atomically by ImmutableInterlocked so concurrent
        /// callers share the stored entry.
        /// </summary>
        private ImmutableDictionary<string, ISymbolSource> FCategorySymbolSources = ImmutableDictionary<string, ISymbolSource>.Empty;
        /// <summary>
        /// Per-path views; a path that no inner source knows is cached as null, so later calls for
        /// it skip the inner sources.
        /// </summary>
        private ImmutableDictionary<string, ISymbolSource> FPathSymbolSources = ImmutableDictionary<string, ISymbolSource>.Empty;

        public AggregateSymbolSource(IEnumerable<ISymbolSource> symbolSources, string filePath, string description, bool isForeign, IEnumerable<string> errorMessages = null)
        {
            var filenameWithExtension = Path.GetFileName(filePath);
            // Distinct is lazy here, so the sources are read and deduplicated only during
            // flattening.
            FSourcesEnum = symbolSources.Distinct();
            FileNameWithExtension = filenameWithExtension;
            FilePath = filePath;
            Description = description;
            IsForeign = isForeign;
            // A null argument becomes an empty sequence, so callers can enumerate ErrorMessages
            // without a null check.
            ErrorMessages = errorMessages ?? Enumerable.Empty<string>();
        }

        public bool IsForeign { get; }

        public string Description { get; }

        public string FileNameWithExtension { get; }

        public string FilePath { get; }

        public string AssemblyName => null;

        public IEnumerable<string> ErrorMessages { get; }

        public IObservable<IDefinitionSymbol> SymbolInvalidated
        {
            get
            {
                // Publish().RefCount() shares one subscription to the merged inner streams among
                // all subscribers, connecting on the first and disconnecting after the last
                // leaves.
                return FSymbolInvalidated ??= SymbolSources.Select(s => s.SymbolInvalidated).Merge().Publish().RefCount();
            }
        }

        public IObservable<ISymbolSource> SymbolSourceInvalidated
        {
            get
            {
                // The Select replaces whichever inner source fired with this aggregate, so
                // subscribers only ever see the aggregate as the invalidated source.
                return FSymbolSourceInvalidated ??= SymbolSources.Select(s => s.SymbolSourceInvalidated).Merge().Select(_ => this).Publish().RefCount();
            }
        }

        public ImmutableArray<ISymbolSource> SymbolSources
        {
            get
            {
                return FSymbolSources.IsDefault
                    ? InterlockedHelper.Init(ref FSymbolSources, GetSymbolSources())
                    : FSymbolSources;

                ImmutableArray<ISymbolSource> GetSymbolSources()
                {
                    // Example: sources {A, Agg} where Agg flattens to {B, C}. Expand yields A,
                    // Agg, B, C; the Where drops Agg, leaving A, B, C. Distinct then drops a
                    // source reached through two aggregates.
                    return FSourcesEnum
                        .Expand(s => s is AggregateSymbolSource source ? source.SymbolSources : Enumerable.Empty<ISymbolSource>())
                        .Where(s => !(s is AggregateSymbolSource))
                        .Distinct()
                        .ToImmutableArray();
                }
            }
        }

        public override string ToString()
        {
            return Description + " aggregate";
        }

        public void GetCategories(Lookup<CategoryAndSmell> lookup, string name, bool matchSubString = false)
        {
            // Every inner source adds into the same lookup, so the results from all sources end up
            // in one place.
            foreach (var ss in SymbolSources)
                ss.GetCategories(lookup, name, matchSubString);
        }

        public void GetNodes(Lookup<INodeDefinitionSymbol> lookup, string name, bool matchSubString = false)
        {
            foreach (var ss in SymbolSources)
                ss.GetNodes(lookup, name, matchSubString);
        }

        public void GetTypes(Lookup<ITypeSymbol> lookup, string name, bool matchSubString = false)
        {
            foreach (var ss in SymbolSources)
                ss.GetTypes(lookup, name, matchSubString);
        }

        public ISymbolSource SymbolSourceForCategoryOrDefault(string category)
        {
            // The factory runs only when the category is not cached yet. It wraps each inner
            // source's category view in a new aggregate.
            return ImmutableInterlocked.GetOrAdd(ref FCategorySymbolSources, category, c =>
            {
                var sources = SymbolSources.Select(s => s.SymbolSourceForCategoryOrDefault(c));
                return new AggregateSymbolSource(sources, FileNameWithExtension, Description + " aggregate, category: " + c, IsForeign);
            });
        }

        public ISymbolSource SymbolSourceForPath(string path)
        {
            return ImmutableInterlocked.GetOrAdd(ref FPathSymbolSources, path, p =>
            {
                // Inner sources that return null for this path are dropped before counting.
                var sources = SymbolSources.Select(s => s.SymbolSourceForPath(p)).Where(s => s != null).ToPooledList();
                // An aggregate is built only if at least one inner source knows the path.
                // Otherwise the pooled list is freed and null is cached for the path.
                if (sources.Value.Count > 0)
                {
                    return new AggregateSymbolSource(sources.Value, FileNameWithExtension, Description + " aggregate, path: " + p, IsForeign);
                }
                else
                {
                    sources.Free();
                    return null;
                }
            });
        }

        public void Export(ExportContext exportContext)
        {
            // Don't export the same symbol source twice
            foreach (var s in SymbolSources)
            {
                // Add returning false means the source was already exported through this or
                // another aggregate in the same context.
                if (exportContext.Visited.Add(s))
                    s.Export(exportContext);
            }
        }
    }
}
