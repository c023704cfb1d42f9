using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using VL.Core;
using VL.Lang.Packages;
using VL.Lang.Symbols;
using VL.Model;
using ITypeSymbol = VL.Lang.Symbols.ITypeSymbol;

namespace VL.Lang.Platforms.Roslyn
{
    /// <summary>
    /// The Roslyn backend: imports the .NET assemblies the program runs on (through Roslyn metadata
    /// references of the loaded assemblies) as VL symbols and hands out a symbol source provider per
    /// solution. The core assemblies (mscorlib, VL.Core, VL.AppServices, System.Collections.Immutable)
    /// are imported once and shared by all providers, so their type symbols stay the same objects.
    /// </summary>
    public partial class Platform : IPlatform
    {
        public const string PLATFORM_NAME = "Roslyn";

        private readonly ConcurrentDictionary<string, PortableExecutableReference> metadataReferences = new(StringComparer.OrdinalIgnoreCase);
        private readonly ConcurrentDictionary<uint, IConcreteTypeSymbol> arrayTypes = new();
        private readonly object providerLock = new();
        private SymbolSourceProvider? solutionProvider;
        private LockFileResolver? solutionLockFileResolver;
        private ISymbolSource? builtInSymbols;
        private CSharpCompilation? currentRoslynCompilation;

        public Platform(DevEnvHost devEnvHost, PackageProvider packageProvider)
        {
            DevEnvHost = devEnvHost;
            PackageProvider = packageProvider;
            Logger = (ILogger?)((object)devEnvHost as AppHost)?.LoggerFactory?.CreateLogger<Platform>() ?? NullLogger.Instance;

            SystemRuntimeIdentity = GetIdentity(typeof(object));
            MsCorlibIdentity = SystemRuntimeIdentity;
            SystemCollectionsIdentity = GetIdentity(typeof(Dictionary<,>));
            SystemCollectionsImmutableIdentity = GetIdentity(typeof(ImmutableArray<>));
            VLCoreIdentity = GetIdentity(typeof(NodeContext));
            VLAppServicesIdentity = GetIdentity(typeof(VL.AppServices.CompilerServices.CustomRegion.CustomRegion));

            CoreSymbolSourceProvider = new SymbolSourceProvider(this, lockFileResolver: null);
            // The static slot the symbols read (IsObject, IsDisposable, ...): the core types are shared by all providers.
            IPlatformTypes.Instance = CoreSymbolSourceProvider.PlatformTypes;
            Initialized = Task.Run(() =>
            {
                // Import the core assemblies up front, so the first compilation finds them ready.
                _ = SystemRuntimeSymbolSource;
                _ = VLCoreSymbolSource;
            });
        }

        static AssemblyIdentity GetIdentity(Type type) => AssemblyIdentity.FromAssemblyDefinition(type.Assembly);

        public string PlatformName => PLATFORM_NAME;

        public DevEnvHost DevEnvHost { get; }

        public VLSession? Session => DevEnvHost as VLSession;

        public PackageProvider PackageProvider { get; }

        public ILogger Logger { get; }

        public Task Initialized { get; }

        /// <summary>
        /// Whether the generated C# code stays available after the compilation (for the editor's code view).
        /// </summary>
        public bool KeepTargetCode { get; set; }

        /// <summary>
        /// Imports the core assemblies of the running program; shared by all solution providers.
        /// </summary>
        internal SymbolSourceProvider CoreSymbolSourceProvider { get; }

        public AssemblyIdentity SystemRuntimeIdentity { get; }
        public AssemblyIdentity MsCorlibIdentity { get; }
        public AssemblyIdentity SystemCollectionsIdentity { get; }
        public AssemblyIdentity SystemCollectionsImmutableIdentity { get; }
        public AssemblyIdentity VLCoreIdentity { get; }
        public AssemblyIdentity VLAppServicesIdentity { get; }

        public AssemblySymbolSource SystemRuntimeSymbolSource => CoreSymbolSourceProvider.GetAssemblySymbolSource(typeof(object).Assembly)!;
        public AssemblySymbolSource MSCoreLibSymbolSource => SystemRuntimeSymbolSource;
        public AssemblySymbolSource VLCoreSymbolSource => CoreSymbolSourceProvider.GetAssemblySymbolSource(typeof(NodeContext).Assembly)!;

        public ISymbolSource BuiltInSymbols => builtInSymbols ??= SymbolSource.GetBuiltInSymbols(CoreSymbolSourceProvider.PlatformTypes, PackageProvider);

        /// <summary>
        /// The solution's provider is kept as long as the solution's lock file (its restored packages) stays the same.
        /// </summary>
        public ISymbolSourceProvider GetSymbolSourceProvider(VL.Model.ISolution? solution)
        {
            var lockFileResolver = solution?.LockFileResolver;
            if (lockFileResolver is null)
                return CoreSymbolSourceProvider;
            lock (providerLock)
            {
                if (solutionProvider is null || !ReferenceEquals(solutionLockFileResolver, lockFileResolver))
                {
                    solutionProvider = new SymbolSourceProvider(this, lockFileResolver);
                    solutionLockFileResolver = lockFileResolver;
                    currentRoslynCompilation = null;
                }
                return solutionProvider;
            }
        }

        SymbolSourceProvider CurrentProvider
        {
            get
            {
                lock (providerLock)
                    return solutionProvider ?? CoreSymbolSourceProvider;
            }
        }

        /// <summary>
        /// A Roslyn compilation over all assemblies imported so far (used to classify conversions and to
        /// resolve documentation references).
        /// </summary>
        public CSharpCompilation CurrentRoslynCompilation => currentRoslynCompilation ??= CurrentProvider.GetRoslynCompilation();

        public CSharpCompilation CurrentRoslynCompilationForDoc => CurrentRoslynCompilation;

        /// <summary>
        /// Metadata references are made once per file (with the documentation file beside it, if any).
        /// </summary>
        public PortableExecutableReference LoadMetadataReference(string path)
        {
            return metadataReferences.GetOrAdd(Path.GetFullPath(path), p =>
            {
                var xml = Path.ChangeExtension(p, ".xml");
                var documentation = File.Exists(xml) ? XmlDocumentationProvider.CreateFromFile(xml) : null;
                return MetadataReference.CreateFromFile(p, documentation: documentation);
            });
        }

        public ITypeSymbol GetTypeSymbol(Type type, AssemblyIdentity identity) => CoreSymbolSourceProvider.GetTypeSymbol(type, identity);

        /// <summary>
        /// The array type of the given rank (its element type is the type parameter TElement).
        /// </summary>
        public IConcreteTypeSymbol GetArrayType(uint rank)
        {
            return arrayTypes.GetOrAdd(rank, r =>
            {
                var provider = CoreSymbolSourceProvider;
                var compilation = provider.GetRoslynCompilation();
                var arrayType = compilation.CreateArrayTypeSymbol(compilation.GetSpecialType(Microsoft.CodeAnalysis.SpecialType.System_Object), (int)r);
                return new ImportedConcreteTypeSymbol(SystemRuntimeSymbolSource, null, arrayType);
            });
        }

        /// <summary>
        /// The Roslyn type of a VL type (null for patched types and open type parameters).
        /// </summary>
        public Microsoft.CodeAnalysis.ITypeSymbol? GetRoslynType(ITypeSymbol type) => CurrentProvider.GetRoslynTypeSymbol(type);

        Microsoft.CodeAnalysis.INamedTypeSymbol? GetAttributeType(Type type) => CoreSymbolSourceProvider.GetRoslynTypeSymbol(type);

        public Microsoft.CodeAnalysis.INamedTypeSymbol? ElementAttribute => GetAttributeType(typeof(VL.AppServices.CompilerServices.ElementAttribute));
        public Microsoft.CodeAnalysis.INamedTypeSymbol? AssemblyInitializerAttribute => GetAttributeType(typeof(VL.Core.CompilerServices.AssemblyInitializerAttribute));
        public Microsoft.CodeAnalysis.INamedTypeSymbol? InitializerAttributeType => AssemblyInitializerAttribute;
        public Microsoft.CodeAnalysis.INamedTypeSymbol? CreateDefaultAttribute => GetAttributeType(typeof(VL.Core.CompilerServices.CreateDefaultAttribute));
        public Microsoft.CodeAnalysis.INamedTypeSymbol? CreateNewAttribute => GetAttributeType(typeof(VL.Core.CompilerServices.CreateNewAttribute));
        public Microsoft.CodeAnalysis.INamedTypeSymbol? NameAttribute => GetAttributeType(typeof(VL.Core.CompilerServices.NameAttribute));
        public Microsoft.CodeAnalysis.INamedTypeSymbol? CategoryAttribute => GetAttributeType(typeof(VL.Core.Import.CategoryAttribute));
        public Microsoft.CodeAnalysis.INamedTypeSymbol? SmellAttribute => GetAttributeType(typeof(VL.Core.Import.SmellAttribute));
        public Microsoft.CodeAnalysis.INamedTypeSymbol? ShowCategoryAttribute => GetAttributeType(typeof(VL.Core.CompilerServices.ShowCategoryAttribute));
        public Microsoft.CodeAnalysis.INamedTypeSymbol? SerializedDefaultValueAttribute => GetAttributeType(typeof(VL.AppServices.CompilerServices.SerializedDefaultValueAttribute));
        public Microsoft.CodeAnalysis.INamedTypeSymbol? AdaptiveInterfaceAttribute => GetAttributeType(typeof(VL.AppServices.CompilerServices.AdaptiveInterfaceAttribute));
        public Microsoft.CodeAnalysis.INamedTypeSymbol? SourcesAttribute => GetAttributeType(typeof(VL.Core.CompilerServices.SourcesAttribute));
        public Microsoft.CodeAnalysis.INamedTypeSymbol? OptionalType => GetAttributeType(typeof(VL.Core.Optional<>));

        /// <summary>
        /// Nothing calls this for the Roslyn backend: its C# is generated per compilation (see KeepTargetCode).
        /// </summary>
        public Task<string?> EmitSourceAsync(IEnumerable<VL.Model.Node> definitions)
            => Task.FromResult<string?>("The Roslyn backend generates its C# with each target compilation.");

        public void Dispose()
        {
        }
    }
}
