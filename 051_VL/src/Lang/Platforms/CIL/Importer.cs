/*
 * Turns assemblies loaded through the Microsoft.Cci host into VL symbol sources and type symbols.
 * Assemblies loaded by path or by unit reference are wrapped in one ModuleSymbolSource each. These
 * are kept in an immutable dictionary that is swapped atomically. When a source raises Invalidated
 * it is dropped and ModuleInvalidated is raised, so the next load builds a fresh source. Type
 * references enter through GetTypeSymbol, which builds array, generic and specialized nested
 * instances recursively and otherwise falls back to GetImportedTypeSymbol. That method caches
 * definitions by the reference's InternedKey, while array definitions are cached per rank.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;
using VL.Core;
using VL.Lang.Symbols;
using VL.Model;
using Dummy = Microsoft.Cci.Dummy;

namespace VL.Lang.Platforms.CIL
{
    public class Importer : IImporter
    {
        public readonly Platform Platform;
        public readonly HostEnvironment Host;

        /// <summary>
        /// Filled on first access to CoreLib from the host's core assembly.
        /// </summary>
        private ModuleSymbolSource coreLib;
        private ImportedArrayTypeSymbol importedArrayType;
        private ImportedTypeParameterSymbol importedArrayElementType;
        /// <summary>
        /// Replaced as a whole through ImmutableInterlocked, so readers work on a consistent
        /// snapshot without taking a lock.
        /// </summary>
        private ImmutableDictionary<IModule, ModuleSymbolSource> symbolSources = ImmutableDictionary<IModule, ModuleSymbolSource>.Empty;
        /// <summary>
        /// Keyed by InternedKey, so every reference with the same key gets the same symbol,
        /// including the Dummy symbol for references that failed to resolve.
        /// </summary>
        private ImmutableDictionary<uint, ITypeSymbol> importCache = ImmutableDictionary<uint, ITypeSymbol>.Empty;
        /// <summary>
        /// One array definition per rank; rank 1 is also exposed as ImportedArrayType.
        /// </summary>
        private ImmutableDictionary<uint, ImportedArrayTypeSymbol> arrayCache = ImmutableDictionary<uint, ImportedArrayTypeSymbol>.Empty;

        public Importer(Platform platform)
        {
            Platform = platform;
            Host = platform.Host;
        }

        public IPlatformTypes PlatformTypes => Platform.PlatformTypes;

        internal ImmutableDictionary<IModule, ModuleSymbolSource> SymbolSources => symbolSources;

        /// <summary>
        /// Read from the global command line arguments on every access rather than stored.
        /// </summary>
        public bool ImplicitOpAsSubtype => CommandLineArguments.Instance.ImplicitOpToSubtype;

        internal ImportedArrayTypeSymbol ImportedArrayType => InterlockedHelper.CacheNoLock(ref importedArrayType, () => GetArrayType(1));

        /// <summary>
        /// The single type parameter of the rank-1 array definition; GetImportedTypeSymbol maps a
        /// reference to its Definition back to this symbol.
        /// </summary>
        internal ImportedTypeParameterSymbol ImportedArrayElementType => InterlockedHelper.CacheNoLock(ref importedArrayElementType, () => (ImportedTypeParameterSymbol)ImportedArrayType.GetElementType());

        internal ModuleSymbolSource CoreLib => InterlockedHelper.CacheNoLock(ref coreLib, () => LoadSymbolSource(Host.CoreAssembly.ResolvedAssembly));

        /// <summary>
        /// Returns null rather than a Dummy when the path yields no real assembly, so callers only
        /// need a null check.
        /// </summary>
        internal ModuleSymbolSource Import(string filePath)
        {
            var assembly = LoadAssembly(filePath);
            if (assembly == null || assembly is Dummy)
                return null;

            return LoadSymbolSource(assembly);
        }

        public event VL.Core.EventHandler<Importer, ModuleSymbolSource> ModuleInvalidated;

        public int SymbolSourceCount => symbolSources.Count;

        /// <summary>
        /// A ".dll" or ".exe" extension is stripped to form the simple name, e.g. "libs/Foo.DLL"
        /// gives "Foo". Any other extension leaves the whole path as the name. A blank path returns
        /// Dummy.Assembly instead of null.
        /// </summary>
        IAssembly LoadAssembly(string assemblyLocation)
        {
            if (!string.IsNullOrWhiteSpace(assemblyLocation))
            {
                var name = assemblyLocation;

                var extension = Path.GetExtension(assemblyLocation);
                if (extension.Equals(".dll", StringComparison.OrdinalIgnoreCase) || extension.Equals(".exe", StringComparison.OrdinalIgnoreCase))
                {
                    name = Path.GetFileNameWithoutExtension(assemblyLocation);
                }

                // The identity carries only the name and location: empty culture, a zero version
                // and no public key token. Probing and unification then complete it through the
                // host.
                var assemblyIdentity = new AssemblyIdentity(Host.NameTable.GetNameFor(name), string.Empty, new Version(), Enumerable.Empty<byte>(), assemblyLocation);
                var probedAssemblyIdentity = Host.ProbeAssemblyReference(Dummy.Unit, assemblyIdentity);
                var unifiedAssemblyIdentity = Host.UnifyAssembly(probedAssemblyIdentity);
                IAssembly assembly;
                // Loading through the host is serialized on the shared global lock.
                lock (GlobalLock.LockingObject)
                {
                    assembly = Host.LoadAssembly(unifiedAssemblyIdentity);
                    if (assembly == null || assembly is Dummy)
                    {
                        // We fallback to LoadUnitFrom in case the assembly is not in the GAC.
                        // ex: unit tests and operation demo, etc.
                        assembly = Host.LoadUnitFrom(assemblyLocation) as IAssembly ?? Dummy.Assembly;
                    }
                }

                return assembly;
            }

            return Dummy.Assembly;
        }

        /// <summary>
        /// Probing is only needed when the host could not supply a location for the reflected name.
        /// </summary>
        AssemblyIdentity GetAssemblyIdentity(System.Reflection.AssemblyName name)
        {
            var identity = UnitHelper.GetAssemblyIdentity(name, Host);
            if (string.IsNullOrEmpty(identity.Location))
            {
                identity = Host.ProbeAssemblyReference(Dummy.Unit, identity);
            }
            return identity;
        }

        /// <summary>
        /// Several threads may each build a ModuleSymbolSource, but only the one whose TryAdd wins
        /// subscribes to Invalidated and runs the initializer. This makes the initializer run once
        /// per added source.
        /// </summary>
        internal ModuleSymbolSource LoadSymbolSource(IAssembly assembly)
        {
            if (!symbolSources.TryGetValue(assembly, out var symbolSource))
            {
                symbolSource = new ModuleSymbolSource(this, assembly);
                if (ImmutableInterlocked.TryAdd(ref symbolSources, assembly, symbolSource))
                {
                    symbolSource.Invalidated += SymbolSource_Invalidated;

                    // Assemblies containing a type named "VL.Lib.Initialization" get its static constructor
                    // run whenever the assembly is loaded.
                    // Using that to add initialization code to an assembly.
                    var type = UnitHelper.FindType(Host.NameTable, assembly, "VL.Lib.Initialization", 0);
                    // FindType reports a missing type as null or a Dummy, and both mean the
                    // assembly has no initializer.
                    if (!(type == null || type is Dummy))
                    {
                        var clrType = Host.GetClrType(type);
                        System.Diagnostics.Trace.TraceInformation($"Initializing {symbolSource}");
                        // Forces the static constructor of the initializer type to run now instead
                        // of on its first use.
                        RuntimeHelpers.RunClassConstructor(clrType.TypeHandle);
                    }
                }
                else
                {
                    // Lost the race; the instance built above is discarded and the stored one is
                    // returned.
                    symbolSource = symbolSources[assembly];
                }
            }
            return symbolSource;
        }

        /// <summary>
        /// Only the call that actually removes the entry unsubscribes and raises ModuleInvalidated,
        /// so repeated invalidations notify once.
        /// </summary>
        private void SymbolSource_Invalidated(ModuleSymbolSource sender, EventArgs e)
        {
            var assembly = sender.Assembly;
            if (ImmutableInterlocked.TryRemove(ref symbolSources, assembly, out _))
            {
                sender.Invalidated -= SymbolSource_Invalidated;
                ModuleInvalidated?.Invoke(this, sender);
            }
        }

        /// <summary>
        /// Returns null for a reference that did not resolve to a real assembly.
        /// </summary>
        internal ModuleSymbolSource LoadSymbolSourceFromUnitReference(IUnitReference unitReference)
        {
            var resolvedAssembly = unitReference.ResolvedUnit as IAssembly;
            if (resolvedAssembly == null || resolvedAssembly is Dummy)
                return null;

            return LoadSymbolSource(resolvedAssembly);
        }

        /// <summary>
        /// Builds a generic definition with one parameter "T" whose defining type is a Dummy. Rank
        /// 1 uses Vector45, while higher ranks use Matrix45 with that rank.
        /// </summary>
        private ImportedArrayTypeSymbol GetArrayType(uint rank) => ImmutableInterlocked.GetOrAdd(ref arrayCache, rank, r =>
        {
            var genericParam = new GenericTypeParameter()
            {
                InternFactory = Host.InternFactory,
                DefiningType = Dummy.TypeDefinition,
                Name = Host.NameTable.GetNameFor("T"),
                PlatformType = Host.PlatformType,
                Variance = TypeParameterVariance.NotVariant,
            };

            if (rank == 1)
            {
                var v = new Vector45(genericParam, Host);
                return new ImportedArrayTypeSymbol(this, v);
            }
            else
            {
                var m = new Matrix45(genericParam, rank, Host);
                return new ImportedArrayTypeSymbol(this, m);
            }
        });

        /// <summary>
        /// Aliases are followed before classification, but the cache key is the InternedKey of the
        /// reference as passed in.
        /// </summary>
        internal ITypeSymbol GetImportedTypeSymbol(ITypeReference typeReference) => ImmutableInterlocked.GetOrAdd(ref importCache, typeReference.InternedKey, _ =>
        {
            if (typeReference.IsAlias)
                typeReference = typeReference.AliasForType.AliasedType;

            // Every array reference, whatever its rank, maps to the rank-1 definition here;
            // GetTypeSymbol handles ranks before reaching this point.
            if (typeReference is IArrayTypeReference)
                return ImportedArrayType;

            // Must be checked before resolving, so the array's own "T" is not imported again as an
            // ordinary generic parameter.
            if (typeReference == ImportedArrayElementType.Definition)
                return ImportedArrayElementType;

            var resolvedType = typeReference.ResolvedType;
            if (resolvedType is Dummy)
                return VL.Lang.Symbols.Dummy.TypeSymbol;
            if (resolvedType is IGenericTypeParameter)
                return new ImportedGenericTypeParameterSymbol(this, resolvedType as IGenericTypeParameter);
            if (resolvedType is IGenericMethodParameter)
                return new ImportedGenericMethodParameterSymbol(this, resolvedType as IGenericMethodParameter);
            if (resolvedType is IArrayType)
                return new ImportedArrayTypeSymbol(this, resolvedType as IArrayType);
            if (resolvedType is INamespaceTypeDefinition)
                return new ImportedNamespaceTypeSymbol(this, resolvedType as INamespaceTypeDefinition);
            if (resolvedType is INestedTypeDefinition)
                return new ImportedNestedTypeSymbol(this, resolvedType as INestedTypeDefinition);
            // Kinds not matched above become the Dummy type symbol, which is cached like any other
            // result.
            return VL.Lang.Symbols.Dummy.TypeSymbol;
        });

        /// <summary>
        /// Returns the first node definition of the containing type whose Definition is this
        /// member, or null if there is none.
        /// </summary>
        internal ImportedNodeDefinitionSymbol GetImportedNodeSymbol(ITypeDefinitionMember member)
        {
            var type = GetImportedTypeSymbol(member.ContainingTypeDefinition) as ImportedConcreteTypeSymbol;
            var def = type.OperationDefinitions.OfType<ImportedNodeDefinitionSymbol>()
                .FirstOrDefault(o => o.Definition == member);
            return def;
        }

        /// <summary>
        /// A new symbol is created on every call; the result is not cached.
        /// </summary>
        internal ImportedOperationDefinitionSymbol GetImportedNodeSymbol(IMethodDefinition method)
        {
            var type = GetImportedTypeSymbol(method.ContainingTypeDefinition) as ImportedConcreteTypeSymbol;
            return new ImportedMethodOperationDefinitionSymbol(type, method);
        }

        public ITypeSymbol GetTypeSymbol(Type clrType)
        {
            var type = Host.GetCciType(clrType);
            return GetTypeSymbol(type);
        }

        /// <summary>
        /// Example: for int[,] the element int is converted first and then GetArrayType(2) creates
        /// the instance. For a generic instance such as a list of strings, the generic definition
        /// is converted and then instantiated with the converted arguments.
        /// </summary>
        public ITypeSymbol GetTypeSymbol(ITypeReference typeReference)
        {
            if (typeReference is IArrayTypeReference arrayTypeReference)
            {
                var elementType = GetTypeSymbol(arrayTypeReference.ElementType);
                var rank = arrayTypeReference.Rank;
                // Rank 1 reuses the cached ImportedArrayType instead of going through
                // GetArrayType.
                if (rank == 1)
                    return ImportedArrayType.CreateInstance(VL.Lang.Symbols.Dummy.Scope, elementType);
                return GetArrayType(rank).CreateInstance(VL.Lang.Symbols.Dummy.Scope, elementType);
            }

            if (typeReference is IGenericTypeInstanceReference genericInstanceReference)
            {
                var genericType = (IConcreteTypeSymbol)GetTypeSymbol(genericInstanceReference.GenericType);
                // A Dummy definition is returned as is, without instantiating it.
                if (genericType.IsDummy())
                    return genericType;

                // The Select is lazy, so each argument is converted only when CreateInstance
                // enumerates it.
                var arguments = genericInstanceReference.GenericArguments.Select(arg => GetTypeSymbol(arg));
                return genericType.CreateInstance(VL.Lang.Symbols.Dummy.Scope, arguments);
            }

            if (typeReference is ISpecializedNestedTypeReference spezializedNestedTypeReference)
            {
                var unspecialized = (IConcreteTypeSymbol)GetTypeSymbol(spezializedNestedTypeReference.UnspecializedVersion);
                if (unspecialized.IsDummy())
                    return unspecialized;

                var containingType = GetTypeSymbol(spezializedNestedTypeReference.ContainingType) as ConcreteTypeInstanceSymbol;
                // Only a containing type that converts to a type instance can specialize the
                // nested type; otherwise the unspecialized symbol is returned.
                if (containingType is object)
                    return unspecialized.Specialize(containingType);

                return unspecialized;
            }

            // Plain definitions, generic parameters and unresolved references all end in the
            // cached lookup.
            return GetImportedTypeSymbol(typeReference);
        }
    }
}
