/*
 * Wraps another symbol source so that the nodes and types it returns, and the symbols and nested
 * sources it reports as invalidated, are rescoped to one document. Queries pass through to the
 * wrapped source. Node and type results are collected in a temporary lookup and then added to the
 * caller's lookup in scoped form. File metadata, categories and export are forwarded unchanged.
 * Equality and hashing consider only the wrapped source.
 */
using System;
using System.Reactive.Linq;
using VL.Core;
using VL.Model;

namespace VL.Lang.Symbols
{
    public class ScopedSymbolSource : ISymbolSource, IEquatable<ScopedSymbolSource>
    {
        private readonly ISymbolSource symbolSource;
        private readonly DocSymbols document;

        public ScopedSymbolSource(ISymbolSource symbolSource, DocSymbols document)
        {
            if (symbolSource is null)
                throw new ArgumentNullException(nameof(symbolSource));

            if (document is null)
                throw new ArgumentNullException(nameof(document));

            this.symbolSource = symbolSource;
            this.document = document;

            // Each invalidation event is mapped as it arrives, and null items stay null. Symbols
            // scoped here are made with shouldCache false.
            SymbolInvalidated = symbolSource.SymbolInvalidated
                .Select(x => x?.Scoped<IDefinitionSymbol>(document, shouldCache: false));

            SymbolSourceInvalidated = symbolSource.SymbolSourceInvalidated
                .Select(x => x?.Scoped(document));
        }
     
        public string FileNameWithExtension => symbolSource.FileNameWithExtension;
        public string FilePath => symbolSource.FilePath;
        public string Description => symbolSource.Description;
        public bool IsForeign => symbolSource.IsForeign;

        public IObservable<IDefinitionSymbol> SymbolInvalidated { get; }
        public IObservable<ISymbolSource> SymbolSourceInvalidated { get; }
        
        public void GetCategories(Lookup<CategoryAndSmell> result, string name, bool matchSubString = false)
        {
            symbolSource.GetCategories(result, name, matchSubString);
        }

        public void GetNodes(Lookup<INodeDefinitionSymbol> lookup, string name, bool matchSubString = false)
        {
            // Results go into a disposable temporary lookup first, so only the scoped copies reach
            // the caller's lookup.
            using var fromWorkspace = lookup.NewTemp();
            symbolSource.GetNodes(fromWorkspace, name, matchSubString);
            foreach (var n in fromWorkspace)
            {
                lookup.Add(n.MakeScoped(document));
            }
        }

        public void GetTypes(Lookup<ITypeSymbol> lookup, string name, bool matchSubString = false)
        {
            using var fromWorkspace = lookup.NewTemp();
            symbolSource.GetTypes(fromWorkspace, name, matchSubString);
            foreach (var n in fromWorkspace)
            {
                lookup.Add(n.MakeScoped(document));
            }
        }

        /// <summary>
        /// A null from the wrapped source is returned as null rather than wrapped, and the same
        /// holds for SymbolSourceForPath.
        /// </summary>
        public ISymbolSource SymbolSourceForCategoryOrDefault(string category) => symbolSource.SymbolSourceForCategoryOrDefault(category)?.Scoped(document);

        public ISymbolSource SymbolSourceForPath(string path) => symbolSource.SymbolSourceForPath(path)?.Scoped(document);

        public void Export(ExportContext exportContext) => symbolSource.Export(exportContext);

        /// <summary>
        /// The document plays no part, so two wrappers of the same source for different documents
        /// compare equal, consistent with GetHashCode.
        /// </summary>
        public bool Equals(ScopedSymbolSource other) => symbolSource.Equals(other?.symbolSource);

        public override string ToString() => $"{symbolSource} (Scoped by {document})";

        public override int GetHashCode() => symbolSource.GetHashCode();
        
        public override bool Equals(object? obj) => Equals(obj as ScopedSymbolSource);
    }
}
