/*
 * Holds its own types and nodes, and keeps each kind in a Bucket that wraps the symbols as Found
 * entries and builds its name index lazily on first query. Categories come from the parent
 * category of each type and node plus every ancestor up to the root, with the root itself left
 * out. There are two ways to construct it: pass the symbols directly, or pass an initialization
 * callback that receives the new instance and returns the symbols, the invalidation streams and an
 * export action. A path-lookup callback may also be supplied. After Initialize, any missing stream
 * becomes empty and a missing export action makes Export do nothing.
 */
using Stride.Core.Mathematics;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using VL.Core;
using VL.Model;
using VL.Core.CompilerServices;
using VL.Reactive;

namespace VL.Lang.Symbols
{
    public class LeaveSymbolSource : ISymbolSource
    {
        /// <summary>
        /// The three buckets are null until Initialize runs, so queries made before that throw.
        /// </summary>
        private Bucket<ITypeSymbol> FTypes;
        private Bucket<INodeDefinitionSymbol> FNodes;
        private Bucket<CategoryAndSmell> FCategories;
        private Func<string, ISymbolSource> FForPath;
        private Action<ExportContext> FExport;

        /// <summary>
        /// Chains to the main constructor with no callbacks, then fills the buckets directly.
        /// </summary>
        public LeaveSymbolSource(IEnumerable<ITypeSymbol> types, IEnumerable<INodeDefinitionSymbol> nodes, string filePath, string description, bool isForeign)
            : this(filePath, description, isForeign, initialization: null, forPath: null)
        {
            Initialize(types, nodes);
        }

        public LeaveSymbolSource(string filePath, string description, bool isForeign,
            Func<LeaveSymbolSource,
                (IEnumerable<ITypeSymbol> types,
                IEnumerable<INodeDefinitionSymbol> nodes,
                IObservable<IDefinitionSymbol> invalidated,
                IObservable<ISymbolSource> symbolSourceInvalidated,
                Action<ExportContext> export)> initialization = null, Func<string, ISymbolSource> forPath = null)
        {
            FileNameWithExtension = Path.GetFileName(filePath);
            FilePath = filePath;
            Description = description;
            IsForeign = isForeign;
            // Gives SymbolInvalidated a non-null value before initialization; Initialize
            // overwrites it.
            SymbolInvalidated = System.Reactive.Linq.Observable.Empty<IDefinitionSymbol>();
            FForPath = forPath;

            if (initialization != null)
            {
                // The callback receives this instance before its buckets exist, so it must not
                // query the instance during the call.
                var (types, nodes, invalidated, symbolSourceInvalidated, export) = initialization(this);
                Initialize(types, nodes, invalidated, symbolSourceInvalidated, export);
            }
        }

        internal void Initialize(IEnumerable<ITypeSymbol> types, IEnumerable<INodeDefinitionSymbol> nodes,
                                 IObservable<IDefinitionSymbol> invalidated = null, IObservable<ISymbolSource> symbolSourceInvalidated = null,
                                 Action<ExportContext> export = null)
        {
            // The buckets store the sequences without enumerating them. The types and nodes are
            // enumerated on first query, and again by the category bucket.
            FTypes = new Bucket<ITypeSymbol>(this, types);
            FNodes = new Bucket<INodeDefinitionSymbol>(this, nodes);
            var symbols = types.Concat<ICategorizableSymbol>(nodes);
            FCategories = NewCategoryBucket(this, symbols);
            SymbolInvalidated = invalidated ?? Observable.Empty<IDefinitionSymbol>();
            SymbolSourceInvalidated = symbolSourceInvalidated ?? Observable.Empty<ISymbolSource>();
            FExport = export;
        }

        internal static Bucket<CategoryAndSmell> NewCategoryBucket(ISymbolSource symbolSource, IEnumerable<ICategorizableSymbol> typesAndNodes)
        {
            // Defer postpones MakeCategories until the category bucket first enumerates. The
            // bucket caches the array it builds then, so later queries reuse it.
            return new Bucket<CategoryAndSmell>(symbolSource, EnumerableEx.Defer(() => MakeCategories(typesAndNodes)));
        }

        internal static IEnumerable<CategoryAndSmell> MakeCategories(IEnumerable<ICategorizableSymbol> symbols)
        {
            // The HashSet drops equal CategoryAndSmell entries, so a category shared by many
            // symbols is collected once per smell.
            var categories = new HashSet<CategoryAndSmell>();
            foreach (var symbol in symbols)
                CollectCategories(categories, new CategoryAndSmell(symbol.ParentCategory.Category, symbol.Smell | symbol.ParentCategory.Smell));
            return categories;
        }

        internal static void CollectCategories(HashSet<CategoryAndSmell> categories, CategoryAndSmell cat)
        {
            // Walks up the parents, keeping the same smell. It stops at null or the root, or when
            // Add fails because that entry and its ancestors were already collected. Example: a
            // symbol under C, where C's parent is B and B's parent is A below the root, adds C, B
            // and A. A second symbol under D, whose parent is B, adds D and then stops at B.
            if (cat != null && cat != CategoryAndSmell.Root && cat.Category != null && cat.Category != Category.Root && categories.Add(cat))
                CollectCategories(categories, new CategoryAndSmell(cat.Category.ParentCategory, cat.Smell));
        }

        public bool IsForeign { get; }

        public string Description { get; }

        public string FileNameWithExtension { get; }

        public string FilePath { get; }

        public IObservable<IDefinitionSymbol> SymbolInvalidated { get; private set; }

        public IObservable<ISymbolSource> SymbolSourceInvalidated { get; private set; }

        public override string ToString()
        {
            return Description;
        }

        public void GetCategories(Lookup<CategoryAndSmell> lookup, string name, bool matchSubString = false)
        {
            // Matches are added to the lookup's result set, where they accumulate alongside those
            // from other sources that fill the same lookup.
            FCategories.GetSymbols(lookup.Result, name, matchSubString);
        }

        public void GetNodes(Lookup<INodeDefinitionSymbol> lookup, string name, bool matchSubString = false)
        {
            FNodes.GetSymbols(lookup.Result, name, matchSubString);
        }

        public void GetTypes(Lookup<ITypeSymbol> lookup, string name, bool matchSubString = false)
        {
            FTypes.GetSymbols(lookup.Result, name, matchSubString);
        }

        public ISymbolSource SymbolSourceForCategoryOrDefault(string category)
        {
            // This source is not split by category, so every category maps to the whole source.
            return this;
        }

        public ISymbolSource SymbolSourceForPath(string path)
        {
            // Returns null when no path callback was given.
            return FForPath?.Invoke(path);
        }

        public void Export(ExportContext exportContext)
        {
            FExport?.Invoke(exportContext);
        }

        internal class Bucket<T>
            where T : class, ICategorizableSymbol
        {
            private readonly ISymbolSource FSymbolSource;
            private readonly IEnumerable<T> FSymbolEnum;
            /// <summary>
            /// Both caches are filled on first use and then reused by every query.
            /// </summary>
            private VL.Model.Found<T>[] FSymbols;
            private Dictionary<string, VL.Model.Found<T>[]> FSymbolLookUp;

            public Bucket(ISymbolSource symbolSource, IEnumerable<T> symbols)
            {
                FSymbolSource = symbolSource;
                FSymbolEnum = symbols;
            }

            /// <summary>
            /// Each symbol becomes a Found built with a lambda returning it and the owning source.
            /// The array is built once and serves both matching modes.
            /// </summary>
            Found<T>[] Symbols => FSymbols ??= FSymbolEnum.Select(x => Found.Create(() => x, FSymbolSource)).ToArray();

            Dictionary<string, Found<T>[]> SymbolLookUp => FSymbolLookUp ??= GetSymbolLookUp();

            /// <summary>
            /// Groups the symbols by Name.NamePart using the default ordinal, case-sensitive string
            /// comparer. Example: two nodes named Add produce one key mapping to both, in their
            /// original order.
            /// </summary>
            Dictionary<string, Found<T>[]> GetSymbolLookUp()
            {
                var result = new Dictionary<string, Found<T>[]>();
                foreach (var f in Symbols)
                {
                    var name = f.Symbol.Name.NamePart;
                    if (result.TryGetValue(name, out var oldValue))
                    {
                        var len = oldValue.Length;
                        // Array.Resize allocates a new array, so the dictionary entry must be
                        // written back afterwards.
                        Array.Resize(ref oldValue, len + 1);
                        oldValue[len] = f;
                        result[name] = oldValue;
                    }
                    else
                    {
                        result[name] = new Found<T>[] { f };
                    }
                }
                return result;
            }

            public void GetSymbols(HashSet<Found<T>> result, string name, bool matchSubString = false)
            {
                // In substring mode a null or empty name returns every symbol; the GetAll helpers
                // rely on this.
                if (matchSubString)
                {
                    if (string.IsNullOrEmpty(name))
                        result.AddRange(Symbols);
                    else
                        GetSymbolsWithSubstring(result, name);
                }
                else
                {
                    // In exact mode a null name is looked up as the empty string, and matches
                    // against NamePart only.
                    if (SymbolLookUp.TryGetValue(name ?? string.Empty, out var symbols))
                        result.AddRange(symbols);
                }
            }

            /// <summary>
            /// Substring mode checks FullName rather than NamePart, ignoring case, then falls back
            /// to the tags. Example: vec matches a symbol whose full name contains Vector.
            /// </summary>
            private void GetSymbolsWithSubstring(HashSet<Found<T>> result, string name)
            {
                foreach (var f in Symbols)
                {
                    // If the name part doesn't match, look at the tags - if those don't match - continue
                    if (!f.Symbol.Name.FullName.Contains(name, StringComparison.OrdinalIgnoreCase))
                    {
                        // The tag check only applies when Tags is an ImmutableArray; a default
                        // (uninitialized) array is skipped.
                        if (f.Symbol is ITaggedInfo { Tags: ImmutableArray<string> ts } && !ts.IsDefault && ts.Any(t => t.Contains(name, StringComparison.OrdinalIgnoreCase)))
                        {
                            // Keep
                        }
                        else
                        {
                            continue;
                        }
                    }

                    // Because result is a set, a symbol that was already added earlier is not
                    // added a second time.
                    result.Add(f);
                }
            }
        }
    }
}
