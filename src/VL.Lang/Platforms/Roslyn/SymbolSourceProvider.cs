using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.Extensions.Logging;
using NuGet.Packaging.Core;
using VL.Core;
using VL.Lang.Symbols;
using RoslynTypeSymbol = Microsoft.CodeAnalysis.ITypeSymbol;
using ITypeSymbol = VL.Lang.Symbols.ITypeSymbol;
using ITypeParameterSymbol = VL.Lang.Symbols.ITypeParameterSymbol;
using IArrayTypeSymbol = Microsoft.CodeAnalysis.IArrayTypeSymbol;
using SpecialType = Microsoft.CodeAnalysis.SpecialType;

namespace VL.Lang.Platforms.Roslyn
{
    /// <summary>
    /// Imports .NET assemblies for one solution (its restored packages, through its lock file) and maps
    /// between .NET types (reflection and Roslyn) and VL type symbols. All assemblies it imported form
    /// one Roslyn compilation, so the Roslyn symbols of different assemblies see each other.
    /// The core assemblies of the running program come from the platform's core provider and are shared.
    /// </summary>
    public partial class SymbolSourceProvider : ISymbolSourceProvider
    {
        private readonly object syncRoot = new();
        private readonly Dictionary<string, AssemblySymbolSource> sourcesByPath = new(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<AssemblyIdentity, AssemblySymbolSource> sourcesByIdentity = new();
        private readonly Dictionary<string, RawAssembly> inMemoryAssemblies = new();
        private CSharpCompilation? compilation;
        private PlatformTypes? platformTypes;
        private IMethodSymbol? fromEventPatternMethod, fromStaticEventPatternMethod, fromUntypedEventPatternMethod, fromUntypedStaticEventPatternMethod;

        internal SymbolSourceProvider(Platform platform, LockFileResolver? lockFileResolver)
        {
            Platform = platform;
            LockFileResolver = lockFileResolver;
            Logger = lockFileResolver?.Logger ?? platform.Logger;
            MetadataReferenceResolver = new RuntimeMetadataReferenceResolver(platform, lockFileResolver);
        }

        public Platform Platform { get; }

        internal LockFileResolver? LockFileResolver { get; }

        public ILogger Logger { get; }

        internal RuntimeMetadataReferenceResolver MetadataReferenceResolver { get; }

        public IPlatformTypes PlatformTypes => platformTypes ??= new PlatformTypes(this);

        bool IsCore => ReferenceEquals(this, Platform.CoreSymbolSourceProvider);

        /// <summary>
        /// A compilation over all assemblies imported so far (a new one each time an assembly is added).
        /// </summary>
        internal CSharpCompilation GetRoslynCompilation()
        {
            lock (syncRoot)
            {
                // A solution's compilation grows from the core one: so the core assemblies' symbols (the attribute types the
                // platform compares with) stay the same objects in it.
                if (compilation is null && !IsCore)
                    compilation = Platform.CoreSymbolSourceProvider.GetRoslynCompilation();
                if (compilation is null)
                {
                    // The core libraries come first: an assembly symbol keeps the references it was bound with, so one taken
                    // before mscorlib was in would see object, string, uint ... as missing for good (before VL.Core: the
                    // attribute classes the platform reads, e.g. AssemblyInitializerAttribute, as error types).
                    var references = new[] { Platform.LoadMetadataReference(typeof(object).Assembly.Location), Platform.LoadMetadataReference(typeof(AppHost).Assembly.Location) };
                    compilation = CSharpCompilation.Create("VL.Symbols", references: references,
                        options: new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary,
                            metadataReferenceResolver: MetadataReferenceResolver,
                            assemblyIdentityComparer: DesktopAssemblyIdentityComparer.Default));
                }
                return compilation;
            }
        }

        public IAssemblySymbol GetAssemblySymbol(MetadataReference reference)
        {
            lock (syncRoot)
            {
                var c = GetRoslynCompilation();
                if (!c.References.Contains(reference))
                    compilation = c = c.AddReferences(reference);
                return (IAssemblySymbol)c.GetAssemblyOrModuleSymbol(reference)!;
            }
        }

        /// <summary>
        /// The symbol source of an assembly file (or of an assembly named by its simple or full name
        /// among the imported, the loaded and the lock file's assemblies). Null if there is none.
        /// </summary>
        public ISymbolSource? GetSymbolSource(string location)
        {
            if (string.IsNullOrEmpty(location))
                return null;
            if (File.Exists(location))
            {
                // A compiled package (*.vl.dll) stands for the symbols its documents define.
                var source = GetAssemblySymbolSourceFromFile(location);
                return source is { IsCompilerGenerated: true } ? source.CompiledSymbols : source;
            }
            return GetAssemblySymbolSource(location);
        }

        public IEnumerable<ISymbolSource> GetSymbolSources(PackageIdentity packageIdentity)
        {
            if (LockFileResolver is null)
                yield break;
            foreach (var identity in LockFileResolver.GetAssemblies(packageIdentity.Id))
            {
                var path = LockFileResolver.ResolveAssemblyToPath(identity, isRuntimeAssembly: false);
                if (path != null && GetAssemblySymbolSourceFromFile(path) is { } source)
                    yield return source;
            }
        }

        public AssemblySymbolSource? GetAssemblySymbolSource(string name)
        {
            // A compiled package names the assemblies it references by file name (their symbol source's identifier):
            // one imported before or a file of a local package.
            if (name.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) || name.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
            {
                lock (syncRoot)
                {
                    var imported = sourcesByPath.FirstOrDefault(p => string.Equals(Path.GetFileName(p.Key), name, StringComparison.OrdinalIgnoreCase)).Value;
                    if (imported != null)
                        return imported;
                }
                var file = LockFileResolver?.PackageProvider.LocalPackages.Values.SelectMany(p => p.Files).FirstOrDefault(f => f.PackagePath.StartsWith("lib/") && string.Equals(Path.GetFileName(f.PackagePath), name, StringComparison.OrdinalIgnoreCase));
                if (file != null)
                    return GetAssemblySymbolSourceFromFile(file.AbsolutePath);
                name = Path.GetFileNameWithoutExtension(name);
            }
            var identity = AssemblyIdentity.TryParseDisplayName(name, out var i) ? i : new AssemblyIdentity(name);
            lock (syncRoot)
            {
                var known = sourcesByIdentity.Values.FirstOrDefault(s => s.AssemblyIdentity.Name == identity.Name);
                if (known != null)
                    return known;
            }
            if (!IsCore && Platform.CoreSymbolSourceProvider.GetAssemblySymbolSource(name) is { } core)
                return core;

            var loaded = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == identity.Name);
            if (loaded != null)
                return GetAssemblySymbolSource(loaded);

            var path = LockFileResolver?.ResolveAssemblyToPath(identity, isRuntimeAssembly: false);
            return path != null ? GetAssemblySymbolSourceFromFile(path) : null;
        }

        /// <summary>
        /// The symbol source of a loaded assembly (from its file, or from its raw image if it was loaded from memory).
        /// </summary>
        internal AssemblySymbolSource? GetAssemblySymbolSource(Assembly assembly)
        {
            if (!IsCore && IsCoreAssembly(assembly))
                return Platform.CoreSymbolSourceProvider.GetAssemblySymbolSource(assembly);

            if (!string.IsNullOrEmpty(assembly.Location))
                return GetAssemblySymbolSourceFromFile(assembly.Location);

            var identity = AssemblyIdentity.FromAssemblyDefinition(assembly);
            lock (syncRoot)
                return sourcesByIdentity.TryGetValue(identity, out var s) ? s : null;
        }

        /// <summary>
        /// The assemblies the program itself is made of are imported once (by the platform's core provider).
        /// </summary>
        static bool IsCoreAssembly(Assembly assembly)
        {
            var location = assembly.Location;
            if (string.IsNullOrEmpty(location))
                return false;
            return assembly == typeof(object).Assembly || assembly.GlobalAssemblyCache
                || string.Equals(Path.GetDirectoryName(location), Path.GetDirectoryName(typeof(SymbolSourceProvider).Assembly.Location), StringComparison.OrdinalIgnoreCase);
        }

        AssemblySymbolSource? GetAssemblySymbolSourceFromFile(string path)
        {
            path = Path.GetFullPath(path);
            lock (syncRoot)
            {
                if (sourcesByPath.TryGetValue(path, out var source))
                    return source;
            }
            try
            {
                var reference = Platform.LoadMetadataReference(path);
                if (!AssemblyUtils.TryGetAssemblyIdentity(path, out var identity))
                    return null;
                lock (syncRoot)
                {
                    if (sourcesByIdentity.TryGetValue(identity, out var existing))
                        return sourcesByPath[path] = existing;
                    var source = new AssemblySymbolSource(this, identity, reference, filePath: path);
                    sourcesByIdentity[identity] = source;
                    return sourcesByPath[path] = source;
                }
            }
            catch (Exception e) when (e is BadImageFormatException || e is IOException)
            {
                Logger.LogWarning(e, "Can't import {Path}", path);
                return null;
            }
        }

        /// <summary>
        /// Assemblies that were loaded from memory (emitted or raw) and imported as symbol sources.
        /// </summary>
        public IEnumerable<RawAssembly> GetInMemoryAssemblies()
        {
            lock (syncRoot)
                return sourcesByIdentity.Values.Select(s => s.RawAssembly).Where(r => r != null).ToList();
        }

        public ITypeSymbol GetTypeSymbol(Type type, AssemblyIdentity? metadata = null)
        {
            if (type.IsArray)
            {
                var element = GetTypeSymbol(type.GetElementType()!);
                return Platform.GetArrayType((uint)type.GetArrayRank()).CreateInstance(element);
            }
            if (type.IsGenericType && !type.IsGenericTypeDefinition)
            {
                var definition = GetTypeSymbol(type.GetGenericTypeDefinition(), metadata) as IConcreteTypeSymbol;
                if (definition is null || definition.IsDummy())
                    return Dummy.TypeSymbol;
                return definition.CreateInstance(type.GetGenericArguments().Select(a => GetTypeSymbol(a)));
            }
            if (type.IsGenericParameter)
            {
                var owner = type.DeclaringMethod is null ? GetTypeSymbol(type.DeclaringType!) as IConcreteTypeSymbol : null;
                return owner?.Parameters.ElementAtOrDefault(type.GenericParameterPosition) ?? (ITypeSymbol)Dummy.TypeSymbol;
            }

            var source = metadata != null && GetAssemblySymbolSourceByIdentity(metadata) is { } s ? s : GetAssemblySymbolSource(type.Assembly);
            return source?.GetTypeSymbol(type.FullName!) ?? (ITypeSymbol)Dummy.TypeSymbol;
        }

        AssemblySymbolSource? GetAssemblySymbolSourceByIdentity(AssemblyIdentity identity)
        {
            lock (syncRoot)
            {
                if (sourcesByIdentity.TryGetValue(identity, out var s))
                    return s;
            }
            var loaded = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => AssemblyIdentity.FromAssemblyDefinition(a) == identity);
            return loaded != null ? GetAssemblySymbolSource(loaded) : GetAssemblySymbolSource(identity.GetDisplayName());
        }

        /// <summary>
        /// The VL type of a Roslyn type. If the type can't be imported: the dummy type when a resolvable
        /// type is asked for, else null.
        /// </summary>
        public ITypeSymbol? GetTypeSymbol(RoslynTypeSymbol type, bool getResolvable = true)
        {
            ITypeSymbol? result = type switch
            {
                INamedTypeSymbol n => GetTypeSymbol(n, getResolvable),
                IArrayTypeSymbol a => GetTypeSymbol(a.ElementType, getResolvable) is { } e && !e.IsDummy()
                    ? Platform.GetArrayType((uint)a.Rank).CreateInstance(e)
                    : null,
                Microsoft.CodeAnalysis.ITypeParameterSymbol p => GetTypeParameter(p),
                _ => null
            };
            return result ?? (getResolvable ? Dummy.TypeSymbol : null);
        }

        public IConcreteTypeSymbol? GetTypeSymbol(INamedTypeSymbol? type, bool forceCompilation = true)
        {
            // No type (e.g. the containing type of a type that is not nested): none.
            if (type is null)
                return null;
            IConcreteTypeSymbol? result = null;
            if (type.IsGenericType && !type.IsDefinition)
            {
                if (GetTypeSymbol(type.OriginalDefinition, forceCompilation) is { } definition && !definition.IsDummy())
                {
                    var arguments = type.TypeArguments.Select(a => GetTypeSymbol(a, getResolvable: true)!);
                    result = definition.CreateInstance(arguments);
                }
            }
            else if (type.ContainingAssembly is { } assembly && GetAssemblySymbolSource(assembly) is { } source)
            {
                result = source.GetTypeSymbol(type.GetFullMetadataName());
            }
            return result ?? (forceCompilation ? Dummy.TypeSymbol : null);
        }

        AssemblySymbolSource? GetAssemblySymbolSource(IAssemblySymbol assembly)
        {
            lock (syncRoot)
            {
                if (sourcesByIdentity.TryGetValue(assembly.Identity, out var s))
                    return s;
            }
            if (!IsCore && Platform.CoreSymbolSourceProvider.TryGetImported(assembly.Identity, out var core))
                return core;
            return GetAssemblySymbolSourceByIdentity(assembly.Identity);
        }

        internal bool TryGetImported(AssemblyIdentity identity, out AssemblySymbolSource source)
        {
            lock (syncRoot)
                return sourcesByIdentity.TryGetValue(identity, out source!);
        }

        ITypeSymbol? GetTypeParameter(Microsoft.CodeAnalysis.ITypeParameterSymbol parameter)
        {
            if (parameter.DeclaringMethod is { } method)
            {
                var containingType = GetTypeSymbol(method.ContainingType.OriginalDefinition, false) as ImportedConcreteTypeSymbol;
                var operation = containingType?.OperationDefinitions.OfType<ImportedOperationDefinitionSymbol>()
                    .FirstOrDefault(o => SymbolEqualityComparer.Default.Equals(o.Symbol, method.OriginalDefinition));
                return operation?.TypeParameters.ElementAtOrDefault(parameter.Ordinal);
            }
            if (parameter.DeclaringType is { } declaringType)
                return GetTypeSymbol(declaringType.OriginalDefinition, false)?.Parameters.ElementAtOrDefault(parameter.Ordinal);
            return null;
        }

        /// <summary>
        /// The Roslyn type of a .NET type, from the assembly that defines it.
        /// </summary>
        public INamedTypeSymbol? GetRoslynTypeSymbol(Type type)
        {
            if (type.IsGenericType && !type.IsGenericTypeDefinition)
            {
                var definition = GetRoslynTypeSymbol(type.GetGenericTypeDefinition());
                var arguments = type.GetGenericArguments().Select(a => (RoslynTypeSymbol?)GetRoslynTypeSymbol(a)).ToArray();
                return definition is null || arguments.Any(a => a is null) ? null : definition.Construct(arguments!);
            }
            var source = GetAssemblySymbolSource(type.Assembly);
            var assemblySymbol = source?.AssemblySymbol;
            return assemblySymbol?.GetTypeByMetadataName(type.FullName!) ?? assemblySymbol?.ResolveForwardedType(type.FullName!);
        }

        /// <summary>
        /// The Roslyn type of an imported VL type (also of instances of generic and array types).
        /// Null for patched types and type parameters.
        /// </summary>
        public RoslynTypeSymbol? GetRoslynTypeSymbol(ITypeSymbol type)
        {
            if (type is ImportedConcreteTypeSymbol imported)
                return imported.Symbol;
            if (type is ConcreteTypeInstanceSymbol instance && instance.UninstantiateAndUnspecialize() is ImportedConcreteTypeSymbol definition)
            {
                var arguments = instance.Arguments.Select(a => GetRoslynTypeSymbol(a)).ToArray();
                if (arguments.Any(a => a is null))
                    return null;
                if (definition.Symbol is IArrayTypeSymbol array)
                    return GetRoslynCompilation().CreateArrayTypeSymbol(arguments[0]!, array.Rank);
                if (definition.Symbol is INamedTypeSymbol named && named.IsGenericType)
                    return named.Construct(arguments!);
                return definition.Symbol;
            }
            return null;
        }

        /// <summary>
        /// The runtime type of a VL type. Patched types are looked up in the target compilation's emitted
        /// assemblies (null without one).
        /// </summary>
        internal Type? GetClrType(ITypeSymbol type, TargetCompilation? targetCompilation = null)
        {
            switch (type)
            {
                case ImportedConcreteTypeSymbol imported:
                    return GetClrType(imported.Symbol);
                case ConcreteTypeInstanceSymbol instance:
                    {
                        var definition = instance.UninstantiateAndUnspecialize();
                        var arguments = instance.Arguments.Select(a => GetClrType(a, targetCompilation)).ToArray();
                        if (arguments.Any(a => a is null))
                            return null;
                        if (definition.IsArray())
                        {
                            var rank = (definition as ImportedConcreteTypeSymbol)?.Symbol is IArrayTypeSymbol a ? a.Rank : 1;
                            return rank == 1 ? arguments[0]!.MakeArrayType() : arguments[0]!.MakeArrayType(rank);
                        }
                        var genericDefinition = GetClrType(definition, targetCompilation);
                        return genericDefinition is { IsGenericTypeDefinition: true } ? genericDefinition.MakeGenericType(arguments!) : genericDefinition;
                    }
                case IConcreteTypeSymbol concrete when targetCompilation != null:
                    return targetCompilation.GetEmittedClrType(concrete);
                default:
                    return null;
            }
        }

        /// <summary>
        /// The runtime type of a Roslyn type (from the loaded assembly of its symbol source).
        /// </summary>
        public Type? GetClrType(RoslynTypeSymbol type)
        {
            switch (type)
            {
                case IArrayTypeSymbol array:
                    var element = GetClrType(array.ElementType);
                    return element is null ? null : array.Rank == 1 ? element.MakeArrayType() : element.MakeArrayType(array.Rank);
                case INamedTypeSymbol named when named.IsGenericType && !named.IsDefinition:
                    var definition = GetClrType(named.OriginalDefinition);
                    var arguments = named.TypeArguments.Select(GetClrType).ToArray();
                    return definition is null || arguments.Any(a => a is null) ? null : definition.MakeGenericType(arguments!);
                case INamedTypeSymbol named:
                    var assembly = named.ContainingAssembly is { } a ? GetAssemblySymbolSource(a)?.Assembly : null;
                    return assembly?.GetType(named.GetFullMetadataName());
                default:
                    return null;
            }
        }

        /// <summary>
        /// The runtime type of a type known at compile time (imported types and their instances).
        /// </summary>
        public Type? GetCompileTimeConstantClrType(ITypeSymbol type) => GetClrType(type, targetCompilation: null);

        /// <summary>
        /// The VL type of a runtime type (imported types; the dummy type for anything else).
        /// </summary>
        public IConcreteTypeSymbol GetVlType(Type type, PreCompilation compilation)
            => GetTypeSymbol(type) as IConcreteTypeSymbol ?? Dummy.TypeSymbol;

        /// <summary>
        /// The node of an imported method, as its containing type offers it.
        /// </summary>
        internal IOperationDefinitionSymbol GetImportedNodeSymbol(IMethodSymbol method, bool isCompilerGenerated)
        {
            if (GetTypeSymbol(method.ContainingType, false) is not ImportedConcreteTypeSymbol type)
                return Dummy.OperationDefinitionSymbol;
            return type.OperationDefinitions.OfType<ImportedOperationDefinitionSymbol>()
                .FirstOrDefault(o => SymbolEqualityComparer.Default.Equals(o.Symbol, method))
                ?? new ImportedMethodOperationDefinitionSymbol(type, method, isCompilerGenerated);
        }

        /// <summary>
        /// The four Observable.FromEventPattern overloads (System.Reactive) that bridge a .NET event:
        /// typed or untyped (EventPattern&lt;object&gt;), of an instance (object target) or static (Type).
        /// </summary>
        internal IMethodSymbol FromEventPatternMethod => fromEventPatternMethod ??= GetFromEventPattern(typed: true, isStatic: false);
        internal IMethodSymbol FromStaticEventPatternMethod => fromStaticEventPatternMethod ??= GetFromEventPattern(typed: true, isStatic: true);
        internal IMethodSymbol FromUntypedEventPatternMethod => fromUntypedEventPatternMethod ??= GetFromEventPattern(typed: false, isStatic: false);
        internal IMethodSymbol FromUntypedStaticEventPatternMethod => fromUntypedStaticEventPatternMethod ??= GetFromEventPattern(typed: false, isStatic: true);

        IMethodSymbol GetFromEventPattern(bool typed, bool isStatic)
        {
            var observable = GetRoslynTypeSymbol(typeof(System.Reactive.Linq.Observable))!;
            return observable.GetMembers("FromEventPattern").OfType<IMethodSymbol>().First(m =>
                m.TypeParameters.Length == (typed ? 1 : 0)
                && m.Parameters.Length == 2
                && m.Parameters[1].Type.SpecialType == SpecialType.System_String
                && (isStatic ? m.Parameters[0].Type.Name == nameof(Type) : m.Parameters[0].Type.SpecialType == SpecialType.System_Object));
        }
    }
}
