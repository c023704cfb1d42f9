/*
 * Wraps a symbol source so that lookups return only the categories, nodes and types that a
 * predicate accepts. Each lookup query runs against the wrapped source into a temporary lookup,
 * and only accepted entries are copied into the caller's lookup. Sub-sources for a category or a
 * path are wrapped again with the same predicate and description. File details, invalidation
 * streams and export pass straight through to the wrapped source.
 */
using System;
using System.Collections.Immutable;
using VL.Model;

namespace VL.Lang.Symbols
{
    public class FilteredSymbolSource : ISymbolSource
    {
        readonly ISymbolSource Source;
        readonly Func<ICategorizableSymbol, bool> Filter;
        /// <summary>
        /// Caches the filtered wrapper for each category name, so repeated requests for the same
        /// category return the same object.
        /// </summary>
        ImmutableDictionary<string, ISymbolSource> CategorySymbolSources = ImmutableDictionary<string, ISymbolSource>.Empty;

        public FilteredSymbolSource(ISymbolSource symbolSource, Func<ICategorizableSymbol, bool> filter, string description = null)
        {
            Source = symbolSource;
            // Uses the wrapped source's description when none is given.
            Description = description ?? symbolSource.Description;
            Filter = filter;
            // The wrapped source's stream is read once here, not on every access.
            SymbolInvalidated = symbolSource.SymbolInvalidated;
        }

        public string FileNameWithExtension => Source.FileNameWithExtension;

        public string FilePath => Source.FilePath;

        public string Description { get; }

        public bool IsForeign => Source.IsForeign;

        public IObservable<IDefinitionSymbol> SymbolInvalidated { get; }
        public IObservable<ISymbolSource> SymbolSourceInvalidated => Source.SymbolSourceInvalidated;

        /// <summary>
        /// Filtering into a temporary lookup keeps rejected entries out of the caller's lookup,
        /// which may already hold results from other sources.
        /// </summary>
        public void GetCategories(Lookup<CategoryAndSmell> lookup, string name, bool matchSubString = false)
        {
            using (var pooledLookup = lookup.NewTemp())
            {
                Source.GetCategories(pooledLookup, name, matchSubString);
                foreach (var c in pooledLookup)
                {
                    if (Filter(c.Symbol))
                        lookup.Add(c);
                }
            }
        }

        public void GetNodes(Lookup<INodeDefinitionSymbol> lookup, string name, bool matchSubString = false)
        {
            using (var pooledLookup = lookup.NewTemp())
            {
                Source.GetNodes(pooledLookup, name, matchSubString);
                foreach (var n in pooledLookup)
                {
                    if (Filter(n.Symbol))
                        lookup.Add(n);
                }
            }
        }

        public void GetTypes(Lookup<ITypeSymbol> lookup, string name, bool matchSubString = false)
        {
            using (var pooledLookup = lookup.NewTemp())
            {
                Source.GetTypes(pooledLookup, name, matchSubString);
                foreach (var t in pooledLookup)
                {
                    if (Filter(t.Symbol))
                        lookup.Add(t);
                }
            }
        }

        public ISymbolSource SymbolSourceForCategoryOrDefault(string category)
        {
            // A null result for a category is cached as well. If two threads race, the factory may
            // run twice, but only one stored value is returned to both.
            return ImmutableInterlocked.GetOrAdd(ref CategorySymbolSources, category, c =>
            {
                var symbolSource = Source.SymbolSourceForCategoryOrDefault(c);
                if (symbolSource is null)
                    return null;
                return symbolSource.Filtered(Filter, Description);
            });
        }

        /// <summary>
        /// Not cached: each call builds a new filtered wrapper.
        /// </summary>
        public ISymbolSource SymbolSourceForPath(string path)
        {
            var symbolSource = Source.SymbolSourceForPath(path);
            if (symbolSource is null)
                return null;
            return symbolSource.Filtered(Filter, Description);
        }

        /// <summary>
        /// Export is not filtered and covers the whole wrapped source.
        /// </summary>
        public void Export(VL.Core.ExportContext exportContext) => Source.Export(exportContext);
    }
}
