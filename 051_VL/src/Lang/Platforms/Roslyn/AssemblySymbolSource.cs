/*
 * Wraps one referenced .NET assembly as a VL symbol source: it holds the Roslyn assembly symbol,
 * loads the matching runtime Assembly on demand, and turns the assembly's public types into
 * ImportedConcreteTypeSymbol instances. The constructor checks the identity, registers the
 * instance by simple name in a process-wide map, and sets up lazies for the runtime assembly,
 * compiled symbols, direct-import attributes and references. DefinedSymbols builds a name lookup
 * from ImportedTypes, which Import fills by walking namespaces with ImportAll and adding forwarded
 * types. GetTypeSymbol resolves single types by metadata name and caches each answer in typeMap.
 * Import attributes on the assembly switch the walk between a full import and the types
 * DirectImportSymbolSource exposes.
 */
using Microsoft.Build.Locator;
using Microsoft.CodeAnalysis;
using Microsoft.Extensions.Logging;
using NuGet.Packaging;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using System.Runtime.InteropServices;
using System.Runtime.Loader;
using System.Threading;
using VL.Core;
using VL.Core.Import;
using VL.Core.Utils;
using VL.Lang.Packages;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Platforms.Roslyn
{
    public class AssemblySymbolSource : ISymbolSource
    {
        /// <summary>
        /// These explicit interface members forward to ISymbolSourceDefaults, so they return
        /// whatever that helper computes from this instance.
        /// </summary>
        global::System.Collections.Immutable.ImmutableArray<global::VL.Lang.Message> global::VL.Lang.Symbols.ISymbolSource.Messages => global::VL.Lang.Symbols.ISymbolSourceDefaults.Messages(this);

        global::System.Collections.Immutable.ImmutableArray<global::VL.Lang.Symbols.SymbolSourceReference> global::VL.Lang.Symbols.ISymbolSource.AllReferences => global::VL.Lang.Symbols.ISymbolSourceDefaults.AllReferences(this);

        global::VL.Lang.Symbols.ISymbolSource? global::VL.Lang.Symbols.ISymbolSource.Parent => global::VL.Lang.Symbols.ISymbolSourceDefaults.Parent(this);

        string global::VL.Lang.Symbols.ISymbolSource.Identifier => global::VL.Lang.Symbols.ISymbolSourceDefaults.Identifier(this);

        /// <summary>
        /// Filled on the first AssemblySymbol read from the provider; it is not assigned anywhere
        /// else.
        /// </summary>
        private IAssemblySymbol assemblySymbol;
        /// <summary>
        /// Holds null once loading has failed, because the load lambda catches the error and
        /// returns null, and Lazy keeps that result.
        /// </summary>
        private readonly Lazy<Assembly> assembly;
        private readonly Lazy<CompiledSymbols> compiledSymbols;
        private readonly Lazy<DirectImportSymbolSource> directImportSymbolSource;
        private readonly Lazy<ImmutableArray<SymbolSourceReference>> symbolSourceReferences;
        private readonly string filePath;
        private readonly ILogger logger;
        /// <summary>
        /// Caches the file name; stays null when neither FilePath nor RawAssembly yields one, so
        /// that case is recomputed on each read.
        /// </summary>
        private string fileNameWithExtension;
        /// <summary>
        /// Default (not empty) until ImportedTypes runs Import under lock(this); IsDefault is what
        /// marks it as not yet computed.
        /// </summary>
        private ImmutableArray<ImportedConcreteTypeSymbol> types;
        /// <summary>
        /// Built once under syncLock with a double check in DefinedSymbols.
        /// </summary>
        private ILookup<string, ICategorizableSymbol> definedSymbols;
        private PackageInfo packageInfo;
        /// <summary>
        /// Maps metadata names to resolved types, including null for names that did not resolve, so
        /// failed lookups are cached too.
        /// </summary>
        private ImmutableDictionary<string, ImportedConcreteTypeSymbol> typeMap = ImmutableDictionary<string, ImportedConcreteTypeSymbol>.Empty;

        /// <summary>
        /// Both invalidation streams are Observable.Empty, so subscribers get completion with no
        /// items.
        /// </summary>
        public IObservable<ICategorizableSymbol> SymbolInvalidated { get; } = Observable.Empty<ICategorizableSymbol>();

        public IObservable<ISymbolSource> SymbolSourceInvalidated { get; } = Observable.Empty<ISymbolSource>();

        /// <summary>
        /// We keep track of all loaded assemblies by name to detect assemblies loaded from different locations.
        /// </summary>
        static Dictionary<string, AssemblySymbolSource> s_loadedAssemblies = new Dictionary<string, AssemblySymbolSource>();

        /// <summary>
        /// Preconditions: provider, identity and reference must be non-null, the identity must
        /// carry a version, and it must not be System.Private.CoreLib.
        /// </summary>
        internal AssemblySymbolSource(
            SymbolSourceProvider symbolSourceProvider,
            AssemblyIdentity assemblyIdentity, 
            PortableExecutableReference reference, 
            RawAssembly assembly = null, 
            string filePath = null,
            bool isStemmingFromProject = false)
        {
            // This check runs before any field is set, so a rejected identity is never added to
            // s_loadedAssemblies.
            if (assemblyIdentity.Name == "System.Private.CoreLib")
            {
                throw new ArgumentException("Compile time assemblies must not be mixed with runtime assemblies!", nameof(assemblyIdentity));
            }
            SymbolSourceProvider = symbolSourceProvider ?? throw new ArgumentNullException(nameof(symbolSourceProvider)); ;
            AssemblyIdentity = assemblyIdentity ?? throw new ArgumentNullException(nameof(assemblyIdentity)); ;
            MetadataReference = reference ?? throw new ArgumentNullException(nameof(reference));
            // The logger comes from the provider, so the provider must be checked for null on the
            // line above first.
            logger = symbolSourceProvider.Logger;

            // Basically we just track assemblies we loaded to provide some sort of runtime redirect for runtime assembly identities.
            lock (s_loadedAssemblies)
            {
                // The first instance registered under a simple name keeps the entry; later
                // instances with that name only log a warning naming the first one's FilePath, and
                // nothing here replaces or removes entries.
                if (s_loadedAssemblies.TryGetValue(assemblyIdentity.Name, out var previouslyLoadedAssembly))
                {
                    logger.LogWarning(assemblyIdentity.Name + " has already been loaded from a different location: " + previouslyLoadedAssembly.FilePath);
                }
                else
                {
                    s_loadedAssemblies[assemblyIdentity.Name] = this;
                }
            }


            RawAssembly = assembly;
            IsStemmingFromProject = isStemmingFromProject;
            // FilePath reads the filePath field, which is assigned here so that an explicit
            // filePath takes precedence over MetadataReference.FilePath.
            this.filePath = filePath;
            // The test is a plain suffix match, e.g. "App.vl.dll" is compiler generated while
            // "App.dll" is not.
            IsCompilerGenerated = FilePath != null && FilePath.EndsWith(".vl.dll");
            if (assemblyIdentity.Version is null)
            {
                throw new ArgumentException("The given assembly identity has no version.", nameof(assemblyIdentity));
            }
            // Load order: a RawAssembly if given, then a compiler generated file by path, else
            // Assembly.Load by display name with a temporary Resolving handler. Any exception is
            // logged and turns into a null Assembly.
            this.assembly = new Lazy<Assembly>(() =>
            {
                // If we have another LoadContext active then this is probably another plugin so we better use that one to load this assembly to avoid mixing semvers.
                var loadContext = AssemblyLoadContext.CurrentContextualReflectionContext ?? AssemblyLoadContext.Default;
                try
                {
                    if (RawAssembly != null)
                       return RawAssembly.Load(loadContext);

                    // Compiler generated assemblies are loaded using Assembly.Load with an identity defined through code. Since the assembly wasn't loaded from disk the very same way its dll's are going to live in a default context.
                    // So in our case it's safe to load the assembly ignoring its load context as the vl.dll location is known and we know that it contains our particular version.
                    // Since once a assembly has been loaded into our process it's basically impossible to load another version of the same identity into it we are fine using the default load context.
                    if (IsCompilerGenerated)
                        return AssemblyLoadContext.Default.LoadFromAssemblyPath(FilePath);

                    // The handler is subscribed only for this Load call and removed in finally, so
                    // resolution of other loads is unaffected.
                    loadContext.Resolving += ResolveUsingLockfile;
                    return Assembly.Load(AssemblyIdentity.GetDisplayName());
                }
                catch (Exception e)
                {
                    logger.LogError(e, "Exception while loading runtime assembly of {AssemblyIdentity}", AssemblyIdentity);
                    return null;
                }
                finally
                {
                    // Runs on every path, including the RawAssembly and compiler generated returns
                    // where the handler was never added; removing an unsubscribed handler does
                    // nothing.
                    loadContext.Resolving -= ResolveUsingLockfile;
                }

                // First asks the lockfile resolver for a path; failing that, loads FilePath only
                // when the requested name parses to exactly this AssemblyIdentity. Returning null
                // lets the load context try other handlers or fail.
                Assembly ResolveUsingLockfile(AssemblyLoadContext ctx, AssemblyName assemblyName)
                {
                    if (symbolSourceProvider.LockFileResolver is { } lockFileResolver)
                    {
                        // THis will resolve to path using lockfile. Also implies fallback strategies for retargeting and retyping.
                        var path = lockFileResolver.ResolveAssemblyToPath(assemblyName);
                        if (path != null)
                            return ctx.LoadFromAssemblyPath(path);
                    }

                    // Ugly special case retarget to compiler generated assembly file.
                    // The identities don't match in this case, because the vl.Generated 
                    // project points to precompiled VL core assemblies aka references to previous build that are locked.
                    // Later things become copied so resolve to project assemblies.
                    if (FilePath is not null 
                        && AssemblyIdentity.TryParseDisplayName(assemblyName.FullName, out var identity) 
                        && identity == AssemblyIdentity)
                    {
                        return ctx.LoadFromAssemblyPath(FilePath);
                    }

                    return null;
                }
            },
            LazyThreadSafetyMode.ExecutionAndPublication);
            // Compiled symbols exist only for compiler generated assemblies; for all others
            // CompiledSymbols is null.
            this.compiledSymbols = new Lazy<CompiledSymbols>(() =>
            {
                if (!IsCompilerGenerated)
                    return null;
                return new CompiledSymbols(this);
            }, LazyThreadSafetyMode.ExecutionAndPublication);
            // Converts assembly attributes into import attributes, dropping those that are not
            // imports. Reading AssemblySymbol here makes the first access fetch the Roslyn symbol.
            this.directImportSymbolSource = new Lazy<DirectImportSymbolSource>(() =>
            {
                var attributes = AssemblySymbol.GetAttributes()
                    .Select(a => DirectImportSymbolSource.ToImportAttribute(a, symbolSourceProvider.GetClrType))
                    .Where(a => a != null)
                    .ToImmutableArray();

                // Null rather than an empty source when no import attribute is present, which
                // Import and GetTypeSymbol test for.
                return attributes.Any() ? new DirectImportSymbolSource(this, attributes) : null;
            });
            // Either no references, or one forward friend reference to the direct import source,
            // so its members get symbols when this source exposes them.
            this.symbolSourceReferences = new Lazy<ImmutableArray<SymbolSourceReference>>(() =>
            {
                // Make sure we have symbols for the members from DirectImportSymbolSource if we expose them
                var s = directImportSymbolSource.Value;
                if (s is null)
                    return ImmutableArray<SymbolSourceReference>.Empty;
                else
                    return ImmutableCollectionsMarshal.AsImmutableArray(new[]
                    {
                        new SymbolSourceReference
                        {
                            ReferencedSymbolSource = s,
                            IsForward = true,
                            IsFriend = true
                        }
                    });
            }, LazyThreadSafetyMode.ExecutionAndPublication);
        }

        internal SymbolSourceProvider SymbolSourceProvider { get; }

        public Platform Platform => SymbolSourceProvider.Platform;

        public AssemblyIdentity AssemblyIdentity { get; }

        /// <summary>
        /// An explicit filePath wins; otherwise the metadata reference's path is used, which may be
        /// null.
        /// </summary>
        public string FilePath => this.filePath ?? MetadataReference.FilePath;

        public bool IsStemmingFromProject { get; }

        public PortableExecutableReference MetadataReference { get; }

        /// <summary>
        /// Computed from the provider for MetadataReference on first use and stored in
        /// assemblySymbol; later reads return the field.
        /// </summary>
        public IAssemblySymbol AssemblySymbol => assemblySymbol ?? InterlockedHelper.Init(ref assemblySymbol, SymbolSourceProvider.GetAssemblySymbol(MetadataReference));

        public Assembly Assembly => assembly.Value;

        public RawAssembly RawAssembly { get; }

        internal CompiledSymbols CompiledSymbols => compiledSymbols.Value;

        /// <summary>
        /// Specifies if there is an assembly wide initializer in place.
        /// </summary>
        public bool HasInitializer => AssemblySymbol.GetAttributes().Any(a => SymbolEqualityComparer.Default.Equals(a.AttributeClass, Platform.InitializerAttributeType));

        /// <summary>
        /// Returns the assembly containing the initializer or null,
        /// if there isn't one.
        /// </summary>
        public Assembly InitializerAssembly
        {
            // Only when the initializer attribute is present is the runtime assembly loaded, so
            // callers can check this without forcing a load.
            get
            {
                if (!HasInitializer)
                    return null;
                return Assembly;
            }
        }

        /// <summary>
        /// The file name in my package folder. If unknown: the name of the raw assembly.
        /// </summary>
        public string FileNameWithExtension => fileNameWithExtension ?? (fileNameWithExtension = FilePath != null ? Path.GetFileName(FilePath) : RawAssembly?.Name.Name);

        public string Description => AssemblyIdentity.GetDisplayName(fullKey: false);

        /// <summary>
        /// A null result is not cached, so Compute runs again on each access while no package is
        /// found.
        /// </summary>
        public PackageInfo Package => packageInfo ?? (packageInfo = Compute());

        PackageInfo Compute()
        {
            // Without a lockfile resolver or its package provider there is no way to map this
            // assembly to a package.
            var resolver = this.SymbolSourceProvider.LockFileResolver;
            var provider = resolver?.PackageProvider;
            if (provider is null)
                return null;

            // A package whose main document references the assembly by name is preferred; the file
            // path lookup is the fallback.
            if (provider.TryGetPackageWhoseMainDocReferences(AssemblyIdentity.Name, out var package) || provider.TryGetPackageWithFile(FilePath, out package))
                return package;

            return null;
        }

        /// <summary>
        /// Always true for assembly-backed sources.
        /// </summary>
        public bool IsForeign => true;

        public bool IsCompilerGenerated { get; }

        /// <summary>
        /// Returns the alias under which the assembly got referenced.
        /// </summary>
        public string Alias => MetadataReference.Properties.Aliases.ElementAtOrDefault(0);

        /// <summary>
        /// Imports the types once; lock(this) makes concurrent first readers wait for the single
        /// Import run.
        /// </summary>
        internal ImmutableArray<ImportedConcreteTypeSymbol> ImportedTypes
        {
            get
            {
                lock (this)
                {
                    if (types.IsDefault)
                    {
                        return types = Import();
                    }
                    return types;
                }
            }
        }

        private object syncLock = new object();

        /// <summary>
        /// Double-checked: the unlocked read returns the finished lookup, and the locked read stops
        /// a second build.
        /// </summary>
        public ILookup<string, ICategorizableSymbol> DefinedSymbols
        {
            get
            {
                if (definedSymbols != null)
                    return definedSymbols;
                lock (syncLock)
                    return definedSymbols ?? (definedSymbols = MakeDefinedSymbols());
            }
        }

        /// <summary>
        /// Collects each imported type, its operations and its categories, then groups them by the
        /// plain name part; a name may map to several symbols.
        /// </summary>
        ILookup<string, ICategorizableSymbol> MakeDefinedSymbols()
        {
            using var builder = Pooled.GetArrayBuilder<ICategorizableSymbol>();

            // One set is passed for every type, so CollectCategories sees categories gathered from
            // earlier types.
            using var categories = Pooled.GetHashSet<CategoryAndSmell>();
            foreach (var importedType in ImportedTypes)
            {
                AddItemsFor(builder.Value, importedType, categories.Value);
            }

            // For the core library identities the platform Array type is added as well, so its
            // symbols are found under this source.
            if (AssemblyIdentity == Platform.SystemRuntimeIdentity ||
                AssemblyIdentity == Platform.MsCorlibIdentity)
            {
                // The cast goes through object because PlatformTypes.Array is not statically an
                // ImportedConcreteTypeSymbol.
                AddItemsFor(builder.Value, ((ImportedConcreteTypeSymbol)(object)SymbolSourceProvider.PlatformTypes.Array), categories.Value);
            }

            return builder.Value.ToLookup(s => s.OriginalName.NamePart);
        }

        /// <summary>
        /// Adds the type first, then its operation definitions, then the categories
        /// CollectCategories returns for its default node category.
        /// </summary>
        static void AddItemsFor(ImmutableArray<ICategorizableSymbol>.Builder builder, ImportedConcreteTypeSymbol type, HashSet<CategoryAndSmell> categories)
        {

            builder.Add(type);
            builder.AddRange(type.OperationDefinitions);
            builder.AddRange(type.CollectCategories(type.OriginalDefaultCategoryForNodes, categories));
        }

        public ImmutableArray<SymbolSourceReference> References => symbolSourceReferences.Value;

        /// <summary>
        /// Will be null if there is no initializer attribute present or we cannot determine the type.
        /// </summary>
        public INamedTypeSymbol AssemblyInitializerType
        {
            get
            {
                // Takes the first constructor argument of the initializer attribute; if that
                // argument is not a type symbol the result is null.
                if (AssemblySymbol.GetAttribute(Platform.AssemblyInitializerAttribute) is Microsoft.CodeAnalysis.AttributeData attributeData)
                {
                    return attributeData.ConstructorArguments[0].Value as INamedTypeSymbol;
                }
                return null;
            }
        }

        public SymbolSourceKind Kind => SymbolSourceKind.Platform;

        ISymbolSourceProvider ISymbolSource.SymbolSourceProvider => this.SymbolSourceProvider;

        /// <summary>
        /// Resolves a type by metadata name, falling back to forwarded types, and reuses an
        /// existing import from ImportedTypes or the direct import source before creating a new
        /// symbol. The result is stored in typeMap.
        /// </summary>
        public IConcreteTypeSymbol GetTypeSymbol(string metadataName)
        {
            return ImmutableInterlocked.GetOrAdd(
                ref this.typeMap,
                metadataName,
                name =>
                {
                    if ((AssemblySymbol.GetTypeByMetadataName(name) ?? AssemblySymbol.ResolveForwardedType(metadataName)) is INamedTypeSymbol type)
                    {
                        var result = ImportedTypes.FirstOrDefault(t => SymbolEqualityComparer.Default.Equals(t.Symbol, type));
                        if (result != null)
                            return result;

                        if (directImportSymbolSource.Value != null)
                        {
                            result = directImportSymbolSource.Value.ImportedTypes.FirstOrDefault(t => SymbolEqualityComparer.Default.Equals(t.Symbol, type));
                            if (result != null)
                                return result;
                        }

                        // Nested types get their containing type as parent through a recursive
                        // call, which also caches the parent under its own name.
                        var parent = type.ContainingType != null
                            ? GetTypeSymbol(type.ContainingType.GetFullMetadataName())
                            : null;
                        return new ImportedConcreteTypeSymbol(this, parent, type);
                    }
                    return null;
                });
        }

        /// <summary>
        /// Imports all publicly accessible types and their operators from the given assembly.
        /// </summary>
        ImmutableArray<ImportedConcreteTypeSymbol> Import()
        {
            // Pooled builder; ToImmutableAndFree at the end hands it back to the pool.
            var types = Pooled.GetArrayBuilder<ImportedConcreteTypeSymbol>();

            var directSource = directImportSymbolSource.Value;
            // Walks the whole assembly when there are no import attributes, or when an
            // include-foreign attribute asks for all types; types already imported directly are
            // skipped.
            if (directSource is null || directSource.IncludeForeignAttribute != null)
            {
                ImportAll(types.Value, this, AssemblySymbol.GlobalNamespace, parent: null, alreadyImported: directSource?.ImportedTypes);
            }

            // Import forwarded types.
            foreach (var item in AssemblySymbol.GetForwardedTypes())
            {
                // Don't use GetTypeSymbol as we don't want the forwarded members bits.
                if (SymbolSourceProvider.GetTypeSymbol(item, false) is ImportedConcreteTypeSymbol i)
                    types.Value.Add(i);
                else
                    logger.LogWarning($"Failed to load forwarded type {item} from {AssemblySymbol.Name}");
            }

            // Returns the collected types and frees the pooled builder, so the builder must not be
            // used afterwards.
            return types.ToImmutableAndFree();
        }

        /// <summary>
        /// Recursive walk: a public type becomes an ImportedConcreteTypeSymbol and the parent of
        /// its nested types, while a namespace passes the incoming parent through. Non-public
        /// symbols end the walk for their subtree.
        /// </summary>
        internal static void ImportAll(ImmutableArray<ImportedConcreteTypeSymbol>.Builder builder,
                                       ISymbolSource symbolSource,
                                       INamespaceOrTypeSymbol s,
                                       ImportedConcreteTypeSymbol parent,
                                       IReadOnlyList<ImportedConcreteTypeSymbol> alreadyImported = null,
                                       ImportAttribute importAttribute = null)
        {
            if (s.DeclaredAccessibility != Accessibility.Public)
            {
                return;
            }

            // Matches by symbol equality, so a type the direct import source already holds is left
            // out together with its nested types.
            if (alreadyImported != null && alreadyImported.Any(c => SymbolEqualityComparer.Default.Equals(c.Symbol, s)))
            {
                // Do not import already imported types again - can happen after recompiling the app.
                return;
            }

            var newParent = parent;
            if (s is INamedTypeSymbol t)
            {
                var newType = new ImportedConcreteTypeSymbol(symbolSource, parent, t) { ImportAttribute = importAttribute };
                newParent = newType;
                builder.Add(newType);
            }

            foreach (var m in s.GetMembers())
            {
                if (m is INamespaceOrTypeSymbol n)
                {
                    if (n.DeclaredAccessibility == Accessibility.Public)
                    {
                        ImportAll(builder, symbolSource, n, newParent, alreadyImported, importAttribute);
                    }
                }
            }
        }

        /// <summary>
        /// Searches down the namespace tree for the one whose display string equals ns and imports
        /// everything under it; a null ns imports from s itself. E.g. ns "A.B": the walk goes
        /// through A, finds A.B, and calls ImportAll there.
        /// </summary>
        internal static void ImportFromNamespace(ImmutableArray<ImportedConcreteTypeSymbol>.Builder builder,
                                                 ISymbolSource symbolSource,
                                                 INamespaceSymbol s,
                                                 string ns,
                                                 IReadOnlyList<ImportedConcreteTypeSymbol> alreadyImported = null,
                                                 ImportAttribute importAttribute = null)
        {
            // After a match the search stops, so namespaces below a matching one are reached only
            // through ImportAll.
            if (ns == null || s.ToDisplayString() == ns)
            {
                ImportAll(builder, symbolSource, s, null, alreadyImported, importAttribute);
                return;
            }

            foreach (var m in s.GetMembers())
            {
                if (m is INamespaceSymbol namespaceSymbol && m.DeclaredAccessibility == Accessibility.Public)
                {
                    ImportFromNamespace(builder, symbolSource, namespaceSymbol, ns, alreadyImported, importAttribute);
                }
            }
        }

        /// <summary>
        /// Always null: no sub-source exists for a path.
        /// </summary>
        public ISymbolSource SymbolSourceForPath(string path)
        {
            return null;
        }

        /// <summary>
        /// Nothing is exported for an assembly source.
        /// </summary>
        public void Export(ExportContext exportContext)
        {
        }

        public override string ToString() => AssemblyIdentity.ToString();

        /// <summary>
        /// Only assemblies coming from a project get an action; it opens FilePath as a project file
        /// and reports true.
        /// </summary>
        public Func<bool> OpenEditorAction
        {
            get
            {
                if (IsStemmingFromProject)
                    return () => { ProjectUtils.OpenProjectFile(FilePath); return true; };
                else
                    return null;
            }
        }
    }

}
