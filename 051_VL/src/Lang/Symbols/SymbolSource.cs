/*
 * Builds ISymbolSource instances, which are containers exposing a lookup of categorized symbols
 * keyed by LookupKey. New creates an eager ImmutableSymbolSource whose symbols are computed at
 * once. Deferred and ToSymbolSource create a DeferredSymbolSource whose factory runs only when its
 * symbols or invalidation streams are first read. ToSymbolSource adapts a node description
 * factory, caching one source per factory and turning description and factory invalidations into
 * observable streams. Both paths hand the source to the symbol factory before the symbols exist,
 * and both funnel results through ToLookupWithCategories, which adds category symbols next to the
 * defined ones.
 */
using Microsoft.CodeAnalysis;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using VL.Core;
using VL.Core.Diagnostics;
using VL.Core.Utils;
using VL.Lang.Packages;
using VL.Lang.Platforms;
using VL.Lib.Primitive;
using VL.Model;

namespace VL.Lang.Symbols
{
    public static class SymbolSource
    {
        /// <summary>
        /// Keyed weakly on the factory, so a cached source lives only as long as its factory is
        /// reachable; repeated ToSymbolSource calls with one factory return the same source.
        /// </summary>
        static readonly ConditionalWeakTable<IVLNodeDescriptionFactory, ISymbolSource> FSymbolSourceCache = new();

        /// <summary>
        /// Builtin source over the fixed definitions yielded by Symbols, attributed to the local
        /// package looked up under the name VL.CoreLib.
        /// </summary>
        internal static ISymbolSource GetBuiltInSymbols(IPlatformTypes platformTypes, PackageProvider packageProvider)
            => New(s => Symbols(s, platformTypes), "Builtin", null, packageProvider.LocalPackages.ValueOrDefault("VL.CoreLib"));

        /// <summary>
        /// Lazy iterator: each enumeration constructs ten fresh definitions, all built with the
        /// given source and platform types.
        /// </summary>
        static IEnumerable<INodeDefinitionSymbol> Symbols(ISymbolSource symbolSource, IPlatformTypes platformTypes)
        {
            yield return new AnonymousOperationRegion(symbolSource, platformTypes);
            yield return new CacheRegion(symbolSource, platformTypes);
            yield return new IfRegion(symbolSource, platformTypes);
            yield return new UsingRegion(symbolSource, platformTypes);
            yield return new ForeachLoopRegion(symbolSource, platformTypes);
            yield return new RepeatLoopRegion(symbolSource, platformTypes);
            yield return new ForeachMaxLoopRegion(symbolSource, platformTypes);
            yield return new ThisNode(symbolSource, platformTypes);
            yield return new LocalLockRegion(symbolSource, platformTypes);
            yield return new InterProcessLockRegion(symbolSource, platformTypes);
        }

        public static ISymbolSource New(
            Func<ISymbolSource, IEnumerable<ICategorizableSymbol>> symbolsFactory,
            string name,
            ISymbolSourceProvider? symbolSourceProvider = null,
            PackageInfo? package = null,
            string? filePath = null,
            string? description = null,
            bool isForeign = false,
            SymbolSourceKind kind = default,
            Func<string, ISymbolSource?>? forPath = null)
        {
            // The source exists before its symbols so symbolsFactory can pass it to each symbol;
            // FilePath and Description fall back to name, e.g. New(f, "Builtin") gives both the
            // value "Builtin".
            var source = new ImmutableSymbolSource()
            {
                SymbolSourceProvider = symbolSourceProvider,
                FileNameWithExtension = name,
                FilePath = filePath ?? name,
                Description = description ?? name,
                Package = package,
                IsForeign = isForeign,
                ForPath = forPath,
                Kind = kind
            };

            // Assigned after construction through the internal setter because the factory needs
            // the finished object; symbols are materialized here, not on first access.
            source.DefinedSymbols = symbolsFactory(source).ToLookupWithCategories();

            return source;
        }

        /// <summary>
        /// Returns the symbols plus two streams: one firing with individual symbols that became
        /// invalid, one firing with the source itself when it is invalidated as a whole.
        /// </summary>
        public delegate (ImmutableArray<ICategorizableSymbol> symbols, IObservable<ICategorizableSymbol> invalidated, IObservable<ISymbolSource> symbolSourceInvalidated) Factory(ISymbolSource symbolSource);

        public static ISymbolSource Deferred(ISymbolSourceProvider symbolSourceProvider, string identifier, string filePath, PackageInfo package, Factory factory, SymbolSourceKind kind = default, string? description = null, bool isForeign = false, Func<string, ISymbolSource?>? forPath = null, Action<ExportContext>? onExport = null, ISymbolSource? parent = null)
        {
            // Nothing is computed here; the factory runs on the first read of DefinedSymbols,
            // SymbolInvalidated or SymbolSourceInvalidated.
            return new DeferredSymbolSource(factory)
            {
                SymbolSourceProvider = symbolSourceProvider,
                Identifier = identifier,
                FilePath = filePath,
                Kind = kind,
                Description = description,
                Package = package,
                Parent = parent,
                IsForeign = isForeign,
                ForPath = forPath,
                OnExport = onExport
            };
        }

        public static ISymbolSource ToSymbolSource(this IVLNodeDescriptionFactory nodeFactory, ISymbolSourceProvider symbolSourceProvider, PackageInfo package, SymbolSourceKind kind = SymbolSourceKind.CSharpText, ISymbolSource? parent = null)
        {
            // The value factory runs only for a nodeFactory not yet in the table; later calls
            // reuse the stored source even when they pass a different provider, package, kind or
            // parent.
            return FSymbolSourceCache.GetValue(nodeFactory, _ =>
            {
                Factory factory = s =>
                {
                    var symbols = ImmutableArray.CreateBuilder<ICategorizableSymbol>();

                    // Maps each description to the symbol made for it, so invalidation events that
                    // carry descriptions can be reported as symbols.
                    var map = new Dictionary<IVLNodeDescription, INodeDefinitionSymbol>();
                    foreach (var nodeDesc in nodeFactory.NodeDescriptions)
                    {
                        var symbol = new DynamicProcessDefinition(s, symbolSourceProvider.PlatformTypes, nodeDesc);
                        map[nodeDesc] = symbol;
                        symbols.Add(symbol);
                    }

                    // Merges every description's Invalidated stream and translates each event to
                    // its symbol; descriptions missing from the map give null and are dropped.
                    // Publish().RefCount() shares one set of inner subscriptions among all
                    // subscribers and drops them when the last one unsubscribes.
                    var symbolInvalidated = nodeFactory.NodeDescriptions
                        .Select(n => n.Invalidated.Select(_ => n))
                        .Merge()
                        .Select(n => map.ValueOrDefault(n))
                        .Where(n => n is not null)
                        .Publish().RefCount();

                    // An invalidation of the whole factory is reported as the deferred source s.
                    var symbolSourceInvalidated = nodeFactory.Invalidated.Select(f => s);

                    return (symbols.ToImmutable(), symbolInvalidated, symbolSourceInvalidated);
                };

                // Declared first so the forPath lambda can capture it; it is assigned before
                // Deferred returns, and the lambda runs only later through SymbolSourceForPath, so
                // it sees the finished source as parent.
                ISymbolSource? self = null;
                self = Deferred(
                    symbolSourceProvider,
                    nodeFactory.Id,
                    nodeFactory.Id,
                    package,
                    factory,
                    kind,
                    forPath: p =>
                    {
                        var subFactory = nodeFactory.ForPath(p);
                        if (subFactory is null)
                            return null;
                        // Sub-sources go through the same cache with kind NodeFactoryForPath and
                        // this source as parent; the package is the local non-extension package
                        // whose path equals p, otherwise this source's package.
                        return subFactory.ToSymbolSource(symbolSourceProvider, GetPackageForPath(package.PackageProvider, p) ?? package, SymbolSourceKind.NodeFactoryForPath, self);
                    },
                    parent: parent);
                return self;
            });
        }
        public static ILookup<string, ICategorizableSymbol> ToLookupWithCategories(this IEnumerable<ICategorizableSymbol> symbols)
        {
            // The same pooled set is passed to CollectCategories for every symbol, so it carries
            // state across the loop.
            using var mem = Pooled.GetHashSet<CategoryAndSmell>();
            using var set = Pooled.GetList<ICategorizableSymbol>();
            foreach (var sym in symbols)
            {
                set.Add(sym);
                // Category symbols go into the same list, so they become lookup entries alongside
                // the defined symbols.
                set.Value.AddRange(sym.CollectCategories(sym.ParentCategory, mem.Value));
            }
            // ToLookup copies eagerly, so disposing the pooled collections afterwards leaves the
            // result intact; symbols sharing a LookupKey end up in one group.
            return set.Value.ToLookup(s => s.LookupKey);
        }

        /// <summary>
        /// Source whose symbols and both invalidation streams come from a single factory call, made
        /// on first access.
        /// </summary>
        private sealed class DeferredSymbolSource : ISymbolSource
        {
            /// <summary>
            /// Members without stored data forward to the ISymbolSourceDefaults helpers.
            /// </summary>
            global::System.Collections.Immutable.ImmutableArray<global::VL.Lang.Message> global::VL.Lang.Symbols.ISymbolSource.Messages => global::VL.Lang.Symbols.ISymbolSourceDefaults.Messages(this);

            global::System.Collections.Immutable.ImmutableArray<global::VL.Lang.Symbols.SymbolSourceReference> global::VL.Lang.Symbols.ISymbolSource.AllReferences => global::VL.Lang.Symbols.ISymbolSourceDefaults.AllReferences(this);

            global::System.Reflection.Assembly? global::VL.Lang.Symbols.ISymbolSource.InitializerAssembly => global::VL.Lang.Symbols.ISymbolSourceDefaults.InitializerAssembly(this);

            readonly Lazy<(ILookup<string, ICategorizableSymbol> symbols, IObservable<ICategorizableSymbol> invalidated, IObservable<ISymbolSource> symbolSourceInvalidated)> _lazySource;

            public ImmutableArray<SymbolSourceReference> References { get; init; } = ImmutableArray<SymbolSourceReference>.Empty;

            public DeferredSymbolSource(Factory factory)
            {
                // Passing true makes the Lazy thread-safe: concurrent first readers wait for the
                // single factory call, and its result or exception is cached.
                _lazySource = new(() =>
                {
                    // Passes this instance, so created symbols can refer to their source before
                    // the lookup exists.
                    var res = factory(this);
                    var symbols = res.symbols.ToLookupWithCategories();
                    return (symbols, res.invalidated, res.symbolSourceInvalidated);
                }, true);
            }

            public ILookup<string, ICategorizableSymbol> DefinedSymbols => _lazySource.Value.symbols;

            private string? _fileNameWithExtension;
            /// <summary>
            /// Derived from FilePath on first read and cached, e.g. FilePath "Nodes/Sub.vl" gives
            /// "Sub.vl"; sources from ToSymbolSource use the factory Id as path.
            /// </summary>
            public string FileNameWithExtension => _fileNameWithExtension ?? (_fileNameWithExtension = Path.GetFileName(FilePath));

            public required string Identifier { get; init; }
            public required string FilePath { get; init; }
            public string? Description { get; init; }
            public required PackageInfo? Package { get; init; }
            public ISymbolSource? Parent { get; init; }
            public bool IsForeign { get; init; }

            public IObservable<ICategorizableSymbol> SymbolInvalidated => _lazySource.Value.invalidated;

            public IObservable<ISymbolSource> SymbolSourceInvalidated => _lazySource.Value.symbolSourceInvalidated;

            public required Action<ExportContext>? OnExport { get; init; }
            public required Func<string, ISymbolSource?>? ForPath { get; init; }

            public SymbolSourceKind Kind { get; init; }
            /// <summary>
            /// Unlike the init-only members, the internal setter lets the provider be replaced
            /// after construction.
            /// </summary>
            public required ISymbolSourceProvider SymbolSourceProvider { get; internal set; }

            public void Export(ExportContext exportContext)
            {
                // A no-op when no callback was supplied.
                OnExport?.Invoke(exportContext);
            }

            public ISymbolSource? SymbolSourceForPath(string path)
            {
                // Null when no ForPath delegate was supplied or it finds no source for path.
                return ForPath?.Invoke(path);
            }

            public override string ToString()
            {
                // Description wins over the file name when set.
                return Description ?? FileNameWithExtension;
            }
        }

        /// <summary>
        /// Source whose symbols are fixed once New assigns DefinedSymbols; its invalidation streams
        /// default to empty and Export does nothing.
        /// </summary>
        private sealed class ImmutableSymbolSource : ISymbolSource
        {
            global::System.Collections.Immutable.ImmutableArray<global::VL.Lang.Message> global::VL.Lang.Symbols.ISymbolSource.Messages => global::VL.Lang.Symbols.ISymbolSourceDefaults.Messages(this);

            global::System.Collections.Immutable.ImmutableArray<global::VL.Lang.Symbols.SymbolSourceReference> global::VL.Lang.Symbols.ISymbolSource.AllReferences => global::VL.Lang.Symbols.ISymbolSourceDefaults.AllReferences(this);

            global::System.Reflection.Assembly? global::VL.Lang.Symbols.ISymbolSource.InitializerAssembly => global::VL.Lang.Symbols.ISymbolSourceDefaults.InitializerAssembly(this);

            /// <summary>
            /// Parent and Identifier have no stored value here and come from ISymbolSourceDefaults.
            /// </summary>
            global::VL.Lang.Symbols.ISymbolSource? global::VL.Lang.Symbols.ISymbolSource.Parent => global::VL.Lang.Symbols.ISymbolSourceDefaults.Parent(this);

            string global::VL.Lang.Symbols.ISymbolSource.Identifier => global::VL.Lang.Symbols.ISymbolSourceDefaults.Identifier(this);

            public ILookup<string, ICategorizableSymbol> DefinedSymbols { get; internal set; }

            public IObservable<ICategorizableSymbol> SymbolInvalidated { get; init; } = Observable.Empty<ICategorizableSymbol>();

            public IObservable<ISymbolSource> SymbolSourceInvalidated { get; init; } = Observable.Empty<ISymbolSource>();

            public ImmutableArray<SymbolSourceReference> References { get; init; } = ImmutableArray<SymbolSourceReference>.Empty;

            public required string? FileNameWithExtension { get; init; }
            public required string FilePath { get; init; }
            public required string? Description { get; init; }
            public PackageInfo? Package { get; init; }
            public bool IsForeign { get; init; }

            public void Export(ExportContext exportContext)
            {
            }

            public Func<string, ISymbolSource?>? ForPath { get; init; }

            public SymbolSourceKind Kind { get; init; }

            public ISymbolSourceProvider SymbolSourceProvider { get; init; }
            public ISymbolSource? SymbolSourceForPath(string path)
            {
                return ForPath?.Invoke(path);
            }

            public override string ToString()
            {
                return Description ?? FileNameWithExtension;
            }
        }

        /// <summary>
        /// Linear scan for the first non-extension local package whose PackagePath equals path by
        /// ordinal string comparison; null without a provider or a match.
        /// </summary>
        internal static PackageInfo? GetPackageForPath(PackageProvider? packageProvider, string path)
        {
            if (packageProvider is null)
                return null;

            foreach (var (_, info) in packageProvider.LocalPackages)
                if (!info.IsExtension && info.PackagePath == path)
                    return info;

            return null;
        }

        public static IEnumerable<ITypeSymbol> GetTypes(this ISymbolSource symbolSource, string name)
        {
            // An ILookup indexer yields an empty sequence for an unknown key, so a missing name
            // gives no types rather than an exception; only concrete type symbols are kept.
            return symbolSource.DefinedSymbols[name].OfType<IConcreteTypeSymbol>();
        }

        public static IEnumerable<IProcessDefinitionSymbol> GetEntryPoints(this ISymbolSource symbolSource)
        {
            // Entry points are process definitions filed under the "Application" key whose smell
            // is hidden.
            return symbolSource.DefinedSymbols["Application"].OfType<IProcessDefinitionSymbol>().Where(p => p.Smell.IsHidden());
        }
    }
}
