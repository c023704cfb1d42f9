/*
 * Lets the compiler locate, load and unify assemblies, and gives it cached code-model references
 * to the framework, VL and collection types and members that emitted code refers to. Assembly
 * requests go through UnifyAssembly, which caches one result per identity. Its fallback,
 * ProbeAssemblyReference, searches in order: the referring unit's folder, the library paths, NuGet
 * package folders, the GAC and the framework folders. Files are opened by LoadUnitFrom, and their
 * memory blocks are cached by location. Most other members build a type, method or field reference
 * on first access and keep it. Many of them start from CoreAssembly, VLCoreAssembly or
 * VLLangAssembly, so those three resolve first.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Contracts;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Xml.Linq;

using Microsoft.Cci;
using Microsoft.Cci.Immutable;
using Microsoft.Cci.MutableCodeModel;
using Microsoft.Cci.PeReader;
using Microsoft.Cci.ReflectionImporter;
using System.Collections.Immutable;
using VL;
using VL.Core;
using VL.Lang;
using VL.Lang.Platforms.CIL.Runtime;
using VL.Lang.Symbols;
using VL.Lib.Runtime;
using ExtensionAttribute = System.Runtime.CompilerServices.ExtensionAttribute;
using AssemblyReference = Microsoft.Cci.Immutable.AssemblyReference;
using GenericMethodInstanceReference = Microsoft.Cci.Immutable.GenericMethodInstanceReference;
using VL.Model;
using VL.Lib.Collections;
using FENROLIO.NuGetAssemblyLoader;

namespace VL.Lang.Platforms.CIL
{
    public class HostEnvironment : DefaultHost
    {
        /// <summary>
        /// Maps each requested identity to its unified result. Every update swaps in a new
        /// immutable dictionary atomically, so readers always see a complete snapshot. Entries are
        /// never removed, so the first unification of an identity holds for the lifetime of the
        /// host.
        /// </summary>
        private ImmutableDictionary<AssemblyIdentity, AssemblyIdentity> FUnifiedIdentities = ImmutableDictionary<AssemblyIdentity, AssemblyIdentity>.Empty;
        /// <summary>
        /// Memory blocks keyed by the document's Location string. Each file is opened once per host
        /// and later opens return the same block. The default string comparer is case-sensitive, so
        /// two spellings of one path that differ only in case get separate blocks.
        /// </summary>
        private Dictionary<string, IBinaryDocumentMemoryBlock> memoryBlocks = new Dictionary<string, IBinaryDocumentMemoryBlock>();

        /// <summary>
        /// Builds the mappers for both directions and the GAC lookup, then registers the
        /// application base directory as a library path. If the runtime or the application
        /// configuration names a private probing folder, that folder is registered too. These paths
        /// are the ones searched in the second step of ProbeAssemblyReference.
        /// </summary>
        public HostEnvironment()
        {
            ReflectionToCciMapper = new ReflectionMapper(this);
            CciToReflectionMapper = new Microsoft.Cci.ReflectionEmitter.ReflectionMapper(this.InternFactory);

            Gac = new GlobalAssemblyCache(this.NameTable);

            this.AddLibPath(AppDomain.CurrentDomain.BaseDirectory);

            var privatePath = GetProbingPath();
            if (!string.IsNullOrEmpty(privatePath))
            {
                // Path.Combine returns privatePath unchanged when it is already absolute, so both
                // absolute and base-relative probing folders end up as usable library paths.
                this.AddLibPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, privatePath));
            }
        }

        /// <summary>
        /// Finds the application's private probing folder. The runtime's RelativeSearchPath is used
        /// when it is set. Otherwise the path is read from the privatePath attribute of the first
        /// probing element in the configuration file. Returns null when there is no configuration
        /// file or no such element.
        /// </summary>
        static string? GetProbingPath()
        {
            // When the domain already reports a search path, the configuration file is not read at
            // all.
            if (AppDomain.CurrentDomain.RelativeSearchPath is string rsp)
                return rsp;

            var configurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            // No configuration file, or a configured name that does not exist on disk, means there
            // is no probing folder.
            if (configurationFile == null || !File.Exists(configurationFile))
                return null;

            // Walks every runtime element, then its assemblyBinding children in the
            // assembly-binding namespace, then their probing children. It takes the first probing
            // element found, and the null-conditional chain yields null when that element or its
            // privatePath attribute is missing.
            return XElement.Load(configurationFile)
                .Descendants("runtime")
                .SelectMany(runtime => runtime.Elements(XName.Get("assemblyBinding", "urn:schemas-microsoft-com:asm.v1")), (runtime, assemblyBinding) => (runtime, assemblyBinding))
                .SelectMany(
                    a => a.assemblyBinding.Elements(XName.Get("probing", "urn:schemas-microsoft-com:asm.v1")),
                    (a, probing) => probing)
                .FirstOrDefault()
                ?.Attribute("privatePath")
                ?.Value;
        }

        public ReflectionMapper ReflectionToCciMapper { get; }
        public Microsoft.Cci.ReflectionEmitter.ReflectionMapper CciToReflectionMapper { get; }
        public GlobalAssemblyCache Gac { get; }

        /// <summary>
        /// Hides the base property and narrows it to this namespace's PlatformType. The as cast
        /// gives null if the base instance is of another type.
        /// </summary>
        public new PlatformType PlatformType => base.PlatformType as PlatformType;

        /// <summary>
        /// Converts a runtime type into its code-model definition through the reflection importer
        /// created in the constructor.
        /// </summary>
        public ITypeDefinition GetCciType(Type clrType)
        {
            return ReflectionToCciMapper.GetType(clrType);
        }

        /// <summary>
        /// Converts a code-model type reference back into a runtime type through the emitter-side
        /// mapper. Returns null instead of throwing when the mapping fails for any reason.
        /// </summary>
        public Type GetClrType(ITypeReference cciType)
        {
            // Only one thread at a time can use the emitter mapper through this method, because
            // the host instance itself is the lock.
            lock (this)
            {
                try
                {
                    return CciToReflectionMapper.GetType(cciType);
                }
                catch (Exception)
                {
                    // Any mapping exception is swallowed here, so callers must handle a null Type.
                    return null;
                }
            }
        }

        /// <summary>
        /// Stores library paths in absolute form. A relative path is resolved against the current
        /// working directory at the moment of the call, not at probing time.
        /// </summary>
        public override void AddLibPath(string path)
        {
            base.AddLibPath(Path.GetFullPath(path));
        }

        /// <summary>
        ///  Gets the symbolic information for this unit for the purpose of memberwise unification. It is not the same as the identity used to actually load the unit.
        /// For example, "System" is used to unify references to "System.dll", though the specific file could actually reside in another global place (like "profile_extensions/system.dll").
        /// </summary>
        protected override AssemblyIdentity GetCoreAssemblySymbolicIdentity()
        {
            // Starts from the name of the core library the current process is running on.
            var result = UnitHelper.GetAssemblyIdentity(typeof(Object).Assembly.GetName(), this);

            if (result.Location.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                // We need to convert the file URI to a path now since the location might
                // be escaped, i.e. containing '%20' instead of ' '.
                var uri = new Uri(result.Location, UriKind.Absolute);
                // Only the location is replaced. Name, version, culture and key token are kept,
                // and an escaped location such as one containing a%20b becomes the local path a b.
                result = new AssemblyIdentity(result, uri.LocalPath);
            }
            return result;
        }

        /// <summary>
        /// Loads a module from a path or file URI. Returns Dummy.Unit for an empty location, a
        /// relative path, a missing file, a file the PE reader cannot open, or a module that
        /// IsCompatible rejects. A loaded module is registered with the host before it is returned.
        /// </summary>
        public override IUnit LoadUnitFrom(string location)
        {
            if (string.IsNullOrEmpty(location))
                return Dummy.Unit;

            if (location.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                // We need to convert the file URI to a path now since the location might
                // be escaped, i.e. containing '%20' instead of ' '.
                var uri = new Uri(location, UriKind.Absolute);
                location = uri.LocalPath;
            }

            // Relative paths are rejected here rather than resolved, so callers must pass rooted
            // locations.
            if (!Path.IsPathRooted(location) || !File.Exists(location))
                return Dummy.Unit;

            // Normalizes the path so that the memory-block cache and the registration below use
            // the same key for the same file.
            location = Path.GetFullPath(location);

            // Opening the document goes through the caching OpenBinaryDocument override, so a file
            // is read into memory once even if it is loaded more than once.
            IModule module = this.peReader.OpenModule(BinaryDocument.GetBinaryDocumentForFile(location, this));

            // The reader yields Dummy.Module when the file is not a readable module. Incompatible
            // modules are turned away the same way, and neither case is registered.
            if (ReferenceEquals(module, Dummy.Module) || !module.IsCompatible())
            {
                return Dummy.Unit;
            }

            // The module is registered under its identity only after it has passed both checks.
            RegisterAsLatest(module);

            return module;
        }

        /// <summary>
        /// Returns the cached memory block for the document's location, opening and storing it
        /// through the base host on the first request.
        /// </summary>
        public override IBinaryDocumentMemoryBlock OpenBinaryDocument(IBinaryDocument sourceDocument)
        {
            IBinaryDocumentMemoryBlock? result;

            var key = sourceDocument.Location;
            if (!memoryBlocks.TryGetValue(key, out result))
            {
                result = base.OpenBinaryDocument(sourceDocument);
                // Add stores the block. Two threads opening the same new location at once could
                // both reach this line, and the second Add would throw on the duplicate key.
                memoryBlocks.Add(key, result);
            }

            return result;
        }

        /// <summary>
        /// Opens a document that sits in the same folder as its parent document. A parent location
        /// with no directory part leaves childDocumentName as a relative path. The result is cached
        /// by the overload above.
        /// </summary>
        public override IBinaryDocumentMemoryBlock OpenBinaryDocument(IBinaryDocument parentSourceDocument, string childDocumentName)
        {
            var sourceFileName = Path.Combine(Path.GetDirectoryName(parentSourceDocument.Location) ?? "", childDocumentName);
            var binDoc = BinaryDocument.GetBinaryDocumentForFile(sourceFileName, this);
            return this.OpenBinaryDocument(binDoc);
        }

        /// <summary>
        /// Delegates to the NuGet assembly loader's file search. The result is null when nothing is
        /// found.
        /// </summary>
        public string? ProbeFile(string fileName)
        {
            return AssemblyLoader.FindFile(fileName);
        }

        /// <summary>
        /// Builds an identity from a runtime assembly name. If the name carries no location, the
        /// identity is probed with Dummy.Unit as the referring unit, which skips the
        /// referring-folder step.
        /// </summary>
        private AssemblyIdentity GetAssemblyIdentity(AssemblyName name)
        {
            var result = UnitHelper.GetAssemblyIdentity(name, this);
            if (string.IsNullOrEmpty(result.Location))
            {
                result = this.ProbeAssemblyReference(Dummy.Unit, result);
            }
            return result;
        }

        /// <summary>
        /// Unifies each distinct identity once. If two threads race, UnifyAssemblyIdentity may run
        /// twice, but only one result is stored and every caller receives that stored result.
        /// </summary>
        public override AssemblyIdentity UnifyAssembly(AssemblyIdentity identity)
        {
            return ImmutableInterlocked.GetOrAdd(ref FUnifiedIdentities, identity, UnifyAssemblyIdentity);
        }

        public override AssemblyIdentity ProbeAssemblyReference(IUnit referringUnit, AssemblyIdentity referencedAssembly)
        {
            AssemblyIdentity id;
            // 1st look in the directory of the referring unit
            if (!string.IsNullOrEmpty(referringUnit.Location))
            {
                // The referring unit's own folder is searched first, so an assembly placed next to
                // its user wins over every other source.
                string path = Path.GetDirectoryName(Path.GetFullPath(referringUnit.Location));
                id = Probe(path, referencedAssembly);
                if (id != null) return id;
            }

            // 2nd look in the host's library paths
            foreach (string path in this.LibPaths)
            {
                id = Probe(path, referencedAssembly);
                if (id != null) return id;
            }

            // 3rd look in nuget package folders
            var name = new AssemblyName()
            {
                Name = referencedAssembly.Name.Value,
                Version = referencedAssembly.Version,
                CultureName = referencedAssembly.Culture,
                CultureInfo = new CultureInfo(referencedAssembly.Culture)
            };
            // The assembly name used for the NuGet search carries the referenced name, version,
            // culture and public key token copied as a byte array.
            name.SetPublicKeyToken(referencedAssembly.PublicKeyToken.ToArray());
            // A location from the NuGet loader keeps the referenced identity and only attaches the
            // found file.
            var location = AssemblyLoader.ProbeAssemblyReference(name);
            if (location != null)
                return new AssemblyIdentity(referencedAssembly, location);


            // 4th look in the GAC
            if (this.SearchInGAC)
            {
                // The GAC is searched only when SearchInGAC is set on the host.
                AssemblyIdentity gacId = this.Gac.GetIdentityWithLocation(referencedAssembly, this);
                if (gacId != null)
                {
                    return gacId;
                }
            }

            // 5th look in the folder where the version of mscorlib which was used to compile this host is found
            string refPath = Path.GetDirectoryName(Path.GetFullPath(GetLocalPath(typeof(object).Assembly.GetName()))) ?? "";
            // The core library's major and minor version select a framework folder that sits
            // beside the folder of the running core library.
            Version coreVersion = CoreAssemblySymbolicIdentity.Version;
            if (coreVersion.Major == 1)
            {
                if (coreVersion.Minor == 0)
                {
                    refPath = Path.Combine(Path.GetDirectoryName(refPath) ?? "", "v1.0.3705");
                }
                else if (coreVersion.Minor == 1)
                {
                    refPath = Path.Combine(Path.GetDirectoryName(refPath) ?? "", "v1.1.4322");
                }
            }
            else if (coreVersion.Major == 2)
            {
                //v3.5 and v3.0 have (essentially) the same assemblies as v2.0.50727.  Look there first.
                refPath = Path.Combine(Path.GetDirectoryName(refPath) ?? "", @"v3.5");
                id = Probe(refPath, referencedAssembly);
                if (id != null) return id;
                // GetDirectoryName of a folder ending in v3.5 gives its parent, so each Combine
                // here names a sibling. For a core library in X\v2.0.50727 the folders tried are
                // X\v3.5, then X\v3.0, then X\v2.0.50727.
                refPath = Path.Combine(Path.GetDirectoryName(refPath) ?? "", @"v3.0");
                id = Probe(refPath, referencedAssembly);
                if (id != null) return id;
                refPath = Path.Combine(Path.GetDirectoryName(refPath) ?? "", @"v2.0.50727");
            }
            else if (coreVersion.Major == 4)
            {
                // For major version 4 the folder is the sibling named v4.0.30319. For any other
                // major version the core library's own folder is searched unchanged.
                refPath = Path.Combine(Path.GetDirectoryName(refPath) ?? "", @"v4.0.30319");
            }
            id = Probe(refPath, referencedAssembly);
            if (id != null) return id;

            // Returns the placeholder location when nothing was found. ResolvingAssemblyReference
            // compares against this exact string, so both places must use the same text.
            return new AssemblyIdentity(referencedAssembly, "unknown://location");
        }

        /// <summary>
        /// Called by the host when a reference has to be resolved. A known location is loaded
        /// directly; otherwise the reference is probed and whatever location comes back is loaded.
        /// </summary>
        public override void ResolvingAssemblyReference(IUnit referringUnit, AssemblyIdentity referencedAssembly)
        {
            // The comparison ignores case, so the placeholder matches in any letter casing.
            if (!string.IsNullOrEmpty(referencedAssembly.Location) && !string.Equals(referencedAssembly.Location, "unknown://location", StringComparison.OrdinalIgnoreCase))
            {
                LoadUnit(referencedAssembly);
            }
            else
            {
                // The probed identity's location, which may be the placeholder, is passed to
                // LoadUnit when it is not empty.
                AssemblyIdentity? probedId = ProbeAssemblyReference(referringUnit, referencedAssembly);
                if (probedId is object && !string.IsNullOrEmpty(probedId.Location))
                {
                    LoadUnit(probedId);
                    return;
                }
            }
        }

        IAssemblyReference? coreAssembly;
        /// <summary>
        /// Reference to the core library, built on first access from its symbolic identity and
        /// reused afterwards. Most core-type lookups below resolve through this reference.
        /// </summary>
        public IAssemblyReference CoreAssembly
        {
            get
            {
                if (coreAssembly is null)
                {
                    var identity = this.CoreAssemblySymbolicIdentity;
                    coreAssembly = new AssemblyReference(this, identity);
                }
                return coreAssembly;
            }
        }

        IAssemblyReference? systemCoreAssembly;
        /// <summary>
        /// Built the same way as CoreAssembly, from the host's symbolic identity for System.Core.
        /// EnumerableType resolves against it.
        /// </summary>
        public IAssemblyReference SystemCoreAssembly
        {
            get
            {
                if (systemCoreAssembly is null)
                {
                    var identity = this.SystemCoreAssemblySymbolicIdentity;
                    systemCoreAssembly = new AssemblyReference(this, identity);
                }
                return systemCoreAssembly;
            }
        }

        IAssemblyReference? openTKAssembly;
        public IAssemblyReference OpenTKAssembly
        {
            get
            {
                if (openTKAssembly is null)
                {
                    var nameTable = this.NameTable;
                    var dummyName = new AssemblyIdentity(nameTable.GetNameFor("OpenTK"), string.Empty, new Version(1, 0, 0, 0), Enumerable<byte>.Empty, null);
                    var identity = this.ProbeAssemblyReference(VLLangAssembly.ResolvedUnit, dummyName);
                    openTKAssembly = new AssemblyReference(this, identity);
                }
                return openTKAssembly;
            }
        }

        IAssemblyReference? vlCoreNodesAssembly;
        /// <summary>
        /// Located exactly like OpenTKAssembly, but for an assembly named NewNodes.
        /// </summary>
        public IAssemblyReference VLCoreNodesAssembly
        {
            get
            {
                if (vlCoreNodesAssembly is null)
                {
                    var nameTable = this.NameTable;
                    var dummyName = new AssemblyIdentity(nameTable.GetNameFor("NewNodes"), string.Empty, new Version(1, 0, 0, 0), Enumerable<byte>.Empty, null);
                    var identity = this.ProbeAssemblyReference(VLLangAssembly.ResolvedUnit, dummyName);
                    vlCoreNodesAssembly = new AssemblyReference(this, identity);
                }
                return vlCoreNodesAssembly;
            }
        }

        IAssemblyReference? immutableCollectionsAssembly;
        /// <summary>
        /// Takes its identity from the System.Collections.Immutable assembly this process has
        /// loaded, rather than probing for it.
        /// </summary>
        public IAssemblyReference ImmutableCollectionsAssembly
        {
            get
            {
                if (immutableCollectionsAssembly is null)
                {
                    var identity = UnitHelper.GetAssemblyIdentity(typeof(ImmutableArray).Assembly.GetName(), this);
                    immutableCollectionsAssembly = new AssemblyReference(this, identity);
                }
                return immutableCollectionsAssembly;
            }
        }

        IMethodDefinition fromUntypedEventPatternMethod;
        /// <summary>
        /// Each of the four FromEventPattern lookups picks exactly one overload on EventBridge.
        /// This one is non-generic and its first parameter is object, the instance form. Single
        /// throws if zero or several overloads match.
        /// </summary>
        public IMethodDefinition FromUntypedEventPatternMethod => InterlockedHelper.CacheNoLock(ref fromUntypedEventPatternMethod, () => GetCciType(typeof(EventBridge)).Methods
            .Single(m => m.Name.Value == nameof(EventBridge.FromEventPattern) && !m.IsGeneric && m.ParameterCount > 0 && m.Parameters.First().Type.IsSame(PlatformType.SystemObject)));

        IMethodDefinition fromEventPatternMethod;
        /// <summary>
        /// The generic overload with one type parameter whose first parameter is object.
        /// </summary>
        public IMethodDefinition FromEventPatternMethod => InterlockedHelper.CacheNoLock(ref fromEventPatternMethod, () => GetCciType(typeof(EventBridge)).Methods
            .Single(m => m.Name.Value == nameof(EventBridge.FromEventPattern) && m.GenericParameterCount == 1 && m.ParameterCount > 0 && m.Parameters.First().Type.IsSame(PlatformType.SystemObject)));

        IMethodDefinition fromUntypedStaticEventPatternMethod;
        /// <summary>
        /// The non-generic overload whose first parameter is Type, used for static events.
        /// </summary>
        public IMethodDefinition FromUntypedStaticEventPatternMethod => InterlockedHelper.CacheNoLock(ref fromUntypedStaticEventPatternMethod, () => GetCciType(typeof(EventBridge)).Methods
            .Single(m => m.Name.Value == nameof(EventBridge.FromEventPattern) && !m.IsGeneric && m.ParameterCount > 0 && m.Parameters.First().Type.IsSame(PlatformType.SystemType)));

        IMethodDefinition fromStaticEventPatternMethod;
        /// <summary>
        /// The generic overload with one type parameter whose first parameter is Type.
        /// </summary>
        public IMethodDefinition FromStaticEventPatternMethod => InterlockedHelper.CacheNoLock(ref fromStaticEventPatternMethod, () => GetCciType(typeof(EventBridge)).Methods
            .Single(m => m.Name.Value == nameof(EventBridge.FromEventPattern) && m.GenericParameterCount == 1 && m.ParameterCount > 0 && m.Parameters.First().Type.IsSame(PlatformType.SystemType)));

        IAssemblyReference? vlCoreAssembly;
        /// <summary>
        /// The assembly that defines RuntimeGraph. Most VL core type references below are created
        /// against it.
        /// </summary>
        public IAssemblyReference VLCoreAssembly
        {
            get
            {
                if (vlCoreAssembly is null)
                {
                    var identity = UnitHelper.GetAssemblyIdentity(typeof(RuntimeGraph).Assembly.GetName(), this);
                    vlCoreAssembly = new AssemblyReference(this, identity);
                }
                return vlCoreAssembly;
            }
        }

        IAssemblyReference? vlLangAssembly;
        /// <summary>
        /// The assembly that defines ISymbol. Plugin, node factory, region plugin and tracer types
        /// are referenced through it.
        /// </summary>
        public IAssemblyReference VLLangAssembly
        {
            get
            {
                if (vlLangAssembly is null)
                {
                    var identity = UnitHelper.GetAssemblyIdentity(typeof(ISymbol).Assembly.GetName(), this);
                    vlLangAssembly = new AssemblyReference(this, identity);
                }
                return vlLangAssembly;
            }
        }

        INamedTypeDefinition? FDisposableInterfaceType;
        /// <summary>
        /// Looked up by the runtime type's full name inside the resolved core assembly.
        /// </summary>
        public INamedTypeDefinition DisposableInterfaceType
        {
            get
            {
                if (FDisposableInterfaceType is null)
                    FDisposableInterfaceType = UnitHelper.FindType(this.NameTable, CoreAssembly.ResolvedAssembly, typeof(IDisposable).FullName);
                return FDisposableInterfaceType;
            }
        }

        private INamedTypeDefinition? FReadOnlyCollectionInterfaceType;
        /// <summary>
        /// The arity is passed separately, so the name has no generic suffix and the lookup finds
        /// IReadOnlyCollection with one type parameter.
        /// </summary>
        public INamedTypeDefinition ReadOnlyCollectionInterfaceType
        {
            get
            {
                if (FReadOnlyCollectionInterfaceType is null)
                    FReadOnlyCollectionInterfaceType = UnitHelper.FindType(NameTable, CoreAssembly.ResolvedAssembly, "System.Collections.Generic.IReadOnlyCollection", 1);
                return FReadOnlyCollectionInterfaceType;
            }
        }

        private INamedTypeDefinition? FReadOnlyListInterfaceType;
        /// <summary>
        /// Same pattern as above: IReadOnlyList with one type parameter, looked up in the core
        /// assembly.
        /// </summary>
        public INamedTypeDefinition ReadOnlyListInterfaceType
        {
            get
            {
                if (FReadOnlyListInterfaceType is null)
                    FReadOnlyListInterfaceType = UnitHelper.FindType(NameTable, CoreAssembly.ResolvedAssembly, "System.Collections.Generic.IReadOnlyList", 1);
                return FReadOnlyListInterfaceType;
            }
        }


        INamedTypeDefinition? FDictionaryType;
        /// <summary>
        /// Dictionary with two type parameters, found in the core assembly.
        /// </summary>
        public INamedTypeDefinition DictionaryType
        {
            get
            {
                if (FDictionaryType is null)
                {
                    FDictionaryType = UnitHelper.FindType(NameTable, CoreAssembly.ResolvedAssembly, "System.Collections.Generic.Dictionary", 2);
                }
                return FDictionaryType;
            }
        }

        ITypeReference? elementAttributeType;
        /// <summary>
        /// The full name is split on dots into namespace parts plus type name, so
        /// VL.Core.ElementAttribute becomes VL, Core and ElementAttribute, and the reference is
        /// created against the VL core assembly.
        /// </summary>
        public ITypeReference ElementAttributeType
        {
            get
            {
                if (elementAttributeType is null)
                {
                    elementAttributeType = PlatformType.CreateReference(VLCoreAssembly, typeof(VL.Core.ElementAttribute).FullName.Split('.'));
                }
                return elementAttributeType;
            }
        }

        IMethodReference? elementAttributeCtor;
        /// <summary>
        /// Takes the first constructor in the resolved type's member order. Resolving here forces
        /// the VL core assembly to load.
        /// </summary>
        public IMethodReference ElementAttributeCtor
        {
            get
            {
                if (elementAttributeCtor is null)
                {
                    elementAttributeCtor = ElementAttributeType.ResolvedType.Methods.First(m => m.IsConstructor);
                }
                return elementAttributeCtor;
            }
        }

        ITypeReference? registryAttributeType;
        /// <summary>
        /// The type referenced is VL.Core.FactoryAttribute.
        /// </summary>
        public ITypeReference RegistryAttributeType
        {
            get
            {
                if (registryAttributeType is null)
                {
                    registryAttributeType = PlatformType.CreateReference(VLCoreAssembly, typeof(VL.Core.FactoryAttribute).FullName.Split('.'));
                }
                return registryAttributeType;
            }
        }

        IMethodReference? registryAttributeCtor;
        public IMethodReference RegistryAttributeCtor
        {
            get
            {
                if (registryAttributeCtor is null)
                {
                    // As with ElementAttributeCtor, the first constructor in member order is used,
                    // whatever its parameters.
                    registryAttributeCtor = RegistryAttributeType.ResolvedType.Methods.First(m => m.IsConstructor);
                }
                return registryAttributeCtor;
            }
        }

        ITypeReference? extensionAttributeType;
        /// <summary>
        /// Because of the alias at the top of the file, this refers to the compiler-services
        /// ExtensionAttribute in the core library.
        /// </summary>
        public ITypeReference ExtensionAttributeType
        {
            get
            {
                if (extensionAttributeType is null)
                {
                    extensionAttributeType = PlatformType.CreateReference(CoreAssembly, typeof(ExtensionAttribute).FullName.Split('.'));
                }
                return extensionAttributeType;
            }
        }

        IMethodReference? extensionAttributeCtor;
        public IMethodReference ExtensionAttributeCtor
        {
            get
            {
                if (extensionAttributeCtor is null)
                {
                    extensionAttributeCtor = ExtensionAttributeType.ResolvedType.Methods.First(m => m.IsConstructor);
                }
                return extensionAttributeCtor;
            }
        }

        INamedTypeReference? immutableArrayType;
        /// <summary>
        /// Generic arity 1 with explicit namespace parts. The reference lives in the immutable
        /// collections assembly, not in the core library.
        /// </summary>
        public INamedTypeReference ImmutableArrayType
        {
            get
            {
                if (immutableArrayType is null)
                {
                    immutableArrayType = PlatformType.CreateReference(ImmutableCollectionsAssembly, 1, "System", "Collections", "Immutable", "ImmutableArray");
                }
                return immutableArrayType;
            }
        }

        INamedTypeReference? immutableDictionaryType;
        /// <summary>
        /// ImmutableDictionary with two type parameters, from the same assembly as
        /// ImmutableArrayType.
        /// </summary>
        public INamedTypeReference ImmutableDictionaryType
        {
            get
            {
                if (immutableDictionaryType is null)
                {
                    immutableDictionaryType = PlatformType.CreateReference(ImmutableCollectionsAssembly, 2, "System", "Collections", "Immutable", "ImmutableDictionary");
                }
                return immutableDictionaryType;
            }
        }


        INamedTypeReference? iEnumerableType;
        /// <summary>
        /// nameof of a closed generic yields just IEnumerable, with no arity suffix, so the arity
        /// of 1 is passed separately.
        /// </summary>
        public INamedTypeReference IEnumerableType => InterlockedHelper.CacheNoLock(ref iEnumerableType, () => PlatformType.CreateReference(CoreAssembly, 1, "System", "Collections", "Generic", nameof(IEnumerable<int>)));

        INamedTypeReference? enumerableType;
        /// <summary>
        /// Enumerable is non-generic (arity 0) and is referenced in System.Core. GetSelectMethod
        /// searches its methods.
        /// </summary>
        public INamedTypeReference EnumerableType => InterlockedHelper.CacheNoLock(ref enumerableType, () => PlatformType.CreateReference(SystemCoreAssembly, 0, "System", "Linq", nameof(Enumerable)));

        INamedTypeReference? iObservableType;
        /// <summary>
        /// IObservable with one type parameter, in the core library's System namespace.
        /// </summary>
        public INamedTypeReference IObservableType => InterlockedHelper.CacheNoLock(ref iObservableType, () => PlatformType.CreateReference(CoreAssembly, 1, "System", nameof(IObservable<int>)));

        INamedTypeReference? spreadType;
        /// <summary>
        /// The VL Spread collection type with one type parameter.
        /// </summary>
        public INamedTypeReference SpreadType
        {
            get
            {
                if (spreadType is null)
                {
                    spreadType = PlatformType.CreateReference(VLCoreAssembly, 1, "VL", "Lib", "Collections", "Spread");
                }
                return spreadType;
            }
        }

        INamedTypeReference? spreadBuilderType;
        public INamedTypeReference SpreadBuilderType
        {
            get
            {
                if (spreadBuilderType is null)
                {
                    // The one-parameter SpreadBuilder, from the VL core assembly.
                    spreadBuilderType = PlatformType.CreateReference(VLCoreAssembly, 1, "VL", "Lib", "Collections", "SpreadBuilder");
                }
                return spreadBuilderType;
            }
        }

        INamedTypeReference? spreadExtensionsType;
        public INamedTypeReference SpreadExtensionsType
        {
            get
            {
                if (spreadExtensionsType is null)
                {
                    // With no arity given, this names the non-generic VL.Lib.Collections.Spread, a
                    // separate type from the one-parameter Spread above.
                    spreadExtensionsType = PlatformType.CreateReference(VLCoreAssembly, "VL", "Lib", "Collections", "Spread");
                }
                return spreadExtensionsType;
            }
        }

        IMethodReference? systemMathMinInt32Method;
        public IMethodReference SystemMathMinInt32Method
        {
            get
            {
                if (systemMathMinInt32Method is null)
                {
                    // Looks up System.Math in the core assembly, then picks the overload of Min
                    // whose two parameters are both Int32.
                    var method = UnitHelper.FindType(this.NameTable, CoreAssembly.ResolvedAssembly, typeof(Math).FullName);
                    systemMathMinInt32Method = method.GetMethod(NameTable.GetNameFor("Min"), PlatformType.SystemInt32, PlatformType.SystemInt32);
                }
                return systemMathMinInt32Method;
            }
        }

        IMethodReference? systemMathMaxInt32Method;
        public IMethodReference SystemMathMaxInt32Method
        {
            get
            {
                if (systemMathMaxInt32Method is null)
                {
                    var method = UnitHelper.FindType(this.NameTable, CoreAssembly.ResolvedAssembly, typeof(Math).FullName);
                    // The Int32, Int32 overload of Math.Max, selected by exact parameter types
                    // like Min above.
                    systemMathMaxInt32Method = method.GetMethod(NameTable.GetNameFor("Max"), PlatformType.SystemInt32, PlatformType.SystemInt32);

                }
                return systemMathMaxInt32Method;
            }
        }

        ITypeReference? serializeableAttributeType;
        public ITypeReference SerializeableAttributeType
        {
            get
            {
                if (serializeableAttributeType is null)
                {
                    // SerializableAttribute in the core library, referenced by splitting its full
                    // name into parts.
                    serializeableAttributeType = PlatformType.CreateReference(CoreAssembly, typeof(SerializableAttribute).FullName.Split('.'));
                }
                return serializeableAttributeType;
            }
        }

        IMethodReference? serializeableAttributeCtor;
        public IMethodReference SerializeableAttributeCtor
        {
            get
            {
                if (serializeableAttributeCtor is null)
                {
                    // Only the parameterless constructor qualifies.
                    serializeableAttributeCtor = SerializeableAttributeType.ResolvedType.Methods.First(m => m.IsConstructor && m.ParameterCount == 0);
                }
                return serializeableAttributeCtor;
            }
        }

        ICustomAttribute? serializeableAttribute;
        public ICustomAttribute SerializeableAttribute
        {
            get
            {
                if (serializeableAttribute is null)
                {
                    // One attribute instance is created and then shared by every caller that
                    // applies it.
                    serializeableAttribute = new CustomAttribute() { Constructor = SerializeableAttributeCtor };
                }
                return serializeableAttribute;
            }
        }

        ITypeReference? serializationInfoType;
        public ITypeReference SerializationInfoType
        {
            get
            {
                if (serializationInfoType is null)
                {
                    // SerializationInfo from the core library, referenced by splitting its full
                    // name.
                    serializationInfoType = PlatformType.CreateReference(CoreAssembly, typeof(SerializationInfo).FullName.Split('.'));
                }
                return serializationInfoType;
            }
        }

        ITypeReference? streamingContextType;
        public ITypeReference StreamingContextType
        {
            get
            {
                if (streamingContextType is null)
                {
                    // StreamingContext from the core library, referenced by splitting its full
                    // name.
                    streamingContextType = PlatformType.CreateReference(CoreAssembly, typeof(StreamingContext).FullName.Split('.'));
                }
                return streamingContextType;
            }
        }

        ITypeReference? formatterServicesType;
        public ITypeReference FormatterServicesType
        {
            get
            {
                if (formatterServicesType is null)
                {
                    // FormatterServices from the core library. The three method lookups below
                    // resolve through it.
                    formatterServicesType = PlatformType.CreateReference(CoreAssembly, typeof(FormatterServices).FullName.Split('.'));
                }
                return formatterServicesType;
            }
        }

        IMethodDefinition? getUninitializedObjectMethod;
        public IMethodDefinition GetUninitializedObjectMethod
        {
            get
            {
                if (getUninitializedObjectMethod is null)
                {
                    // The GetUninitializedObject overload that takes a single Type.
                    getUninitializedObjectMethod = FormatterServicesType.ResolvedType.GetMethod(NameTable.GetNameFor("GetUninitializedObject"), PlatformType.SystemType);
                }
                return getUninitializedObjectMethod;
            }
        }

        IMethodDefinition? getSerializableMembersMethod;
        public IMethodDefinition GetSerializableMembersMethod
        {
            get
            {
                if (getSerializableMembersMethod is null)
                {
                    // The GetSerializableMembers overload that takes a single Type.
                    getSerializableMembersMethod = FormatterServicesType.ResolvedType.GetMethod(NameTable.GetNameFor("GetSerializableMembers"), PlatformType.SystemType);
                }
                return getSerializableMembersMethod;
            }
        }

        IMethodDefinition? populateObjectMembers;
        public IMethodDefinition PopulateObjectMembers
        {
            get
            {
                if (populateObjectMembers is null)
                {
                    // Matches by name only, takes the first overload found, and falls back to
                    // Dummy.Method, so this property never yields null.
                    populateObjectMembers = FormatterServicesType.ResolvedType.Methods.FirstOrDefault(m => m.Name.Value == nameof(FormatterServices.PopulateObjectMembers))
                        ?? Dummy.Method;
                }
                return populateObjectMembers;
            }
        }

        IMethodDefinition? getFieldsMethod;
        public IMethodDefinition GetFieldsMethod
        {
            get
            {
                if (getFieldsMethod is null)
                {
                    // The Type.GetFields overload that takes BindingFlags, with the flags type
                    // converted through the reflection importer.
                    getFieldsMethod = PlatformType.SystemType.ResolvedType.GetMethod(NameTable.GetNameFor("GetFields"), GetCciType(typeof(BindingFlags)));
                }
                return getFieldsMethod;
            }
        }

        ITypeReference? patchTracerType;
        public ITypeReference PatchTracerType
        {
            get
            {
                if (patchTracerType is null)
                {
                    // PatchTracer is referenced in the VL language assembly. TraceMethods and
                    // PatchTracerGetMethod resolve through it.
                    patchTracerType = PlatformType.CreateReference(VLLangAssembly, typeof(PatchTracer).FullName.Split('.'));
                }
                return patchTracerType;
            }
        }

        IMethodDefinition? patchTracerGetMethod;
        public IMethodDefinition PatchTracerGetMethod
        {
            get
            {
                if (patchTracerGetMethod is null)
                {
                    // The PatchTracer.Get overload with a single UInt32 parameter.
                    patchTracerGetMethod = PatchTracerType.ResolvedType.GetMethod(NameTable.GetNameFor("Get"), PlatformType.SystemUInt32);
                }
                return patchTracerGetMethod;
            }
        }

        ITypeReference? immutableLifetimeManagerType;
        public ITypeReference ImmutableLifetimeManagerType
        {
            get
            {
                if (immutableLifetimeManagerType is null)
                {
                    var fullName = typeof(ImmutableLifetimeManager<>).FullName;
                    // The open generic's full name ends in the two-character arity suffix `1.
                    // Removing the last two characters leaves the plain dotted name, which is
                    // split and passed with arity 1.
                    immutableLifetimeManagerType = PlatformType.CreateReference(VLCoreAssembly, 1, fullName.Substring(0, fullName.Length - 2).Split('.'));
                }
                return immutableLifetimeManagerType;
            }
        }

        ITypeReference? pluginAttributeType;
        public ITypeReference PluginAttributeType
        {
            get
            {
                if (pluginAttributeType is null)
                {
                    // PluginAttribute from the VL language assembly.
                    pluginAttributeType = PlatformType.CreateReference(VLLangAssembly, typeof(PluginAttribute).FullName.Split('.'));
                }
                return pluginAttributeType;
            }
        }

        ITypeReference? nodeFactoryAttributeType;
        public ITypeReference NodeFactoryAttributeType
        {
            get
            {
                if (nodeFactoryAttributeType is null)
                {
                    // NodeFactoryAttribute from the VL core assembly.
                    nodeFactoryAttributeType = PlatformType.CreateReference(VLCoreAssembly, typeof(VL.Core.NodeFactoryAttribute).FullName.Split('.'));
                }
                return nodeFactoryAttributeType;
            }
        }

        ITypeReference? regionPluginType;
        public ITypeReference RegionPluginType
        {
            get
            {
                if (regionPluginType is null)
                {
                    // IRegionPlugin from the VL language assembly.
                    regionPluginType = PlatformType.CreateReference(VLLangAssembly, typeof(IRegionPlugin).FullName.Split('.'));
                }
                return regionPluginType;
            }
        }

        ITypeReference? nodeFactoryType;
        public ITypeReference NodeFactoryType
        {
            get
            {
                if (nodeFactoryType is null)
                {
                    // INodeFactory from the VL language assembly.
                    nodeFactoryType = PlatformType.CreateReference(VLLangAssembly, typeof(INodeFactory).FullName.Split('.'));
                }
                return nodeFactoryType;
            }
        }

        ITypeReference? nodeDescriptionFactoryType;
        public ITypeReference NodeDescriptionFactoryType
        {
            get
            {
                if (nodeDescriptionFactoryType is null)
                {
                    // IVLNodeDescriptionFactory from the VL core assembly.
                    nodeDescriptionFactoryType = PlatformType.CreateReference(VLCoreAssembly, typeof(VL.Core.IVLNodeDescriptionFactory).FullName.Split('.'));
                }
                return nodeDescriptionFactoryType;
            }
        }

        ITypeReference? nodeType;
        public ITypeReference NodeType
        {
            get
            {
                if (nodeType is null)
                {
                    // IVLNode, the source of the Update method and the Inputs and Outputs getters
                    // below.
                    nodeType = PlatformType.CreateReference(VLCoreAssembly, typeof(VL.Core.IVLNode).FullName.Split('.'));
                }
                return nodeType;
            }
        }

        ITypeReference? pinType;
        public ITypeReference PinType
        {
            get
            {
                if (pinType is null)
                {
                    // IVLPin, the source of the Value getter and setter below.
                    pinType = PlatformType.CreateReference(VLCoreAssembly, typeof(VL.Core.IVLPin).FullName.Split('.'));
                }
                return pinType;
            }
        }

        ITypeReference? runtimeExceptionType;
        /// <summary>
        /// Unlike most members here, this is imported from the runtime type through the reflection
        /// mapper rather than built from name parts.
        /// </summary>
        public ITypeReference RuntimeExceptionType => runtimeExceptionType ?? (runtimeExceptionType = this.GetCciType(typeof(RuntimeException)));

        IMethodReference? createRuntimeExceptionMethod;
        /// <summary>
        /// The single method named Create. Single throws if RuntimeException declares more than
        /// one.
        /// </summary>
        public IMethodReference CreateRuntimeExceptionMethod => createRuntimeExceptionMethod ?? (createRuntimeExceptionMethod = RuntimeExceptionType.ResolvedType.Methods.Single(m => m.Name.Value == "Create"));

        IMethodReference? addValueToRuntimeExceptionMethod;
        /// <summary>
        /// The single method named AddValue on RuntimeException.
        /// </summary>
        public IMethodReference AddValueToRuntimeExceptionMethod => addValueToRuntimeExceptionMethod ?? (addValueToRuntimeExceptionMethod = RuntimeExceptionType.ResolvedType.Methods.Single(m => m.Name.Value == "AddValue"));


        ITypeReference? nodeContextType;
        public ITypeReference NodeContextType
        {
            get
            {
                if (nodeContextType is null)
                {
                    // NodeContext from the VL core assembly. CreateNodeByIdMethod also uses it as
                    // a parameter type.
                    nodeContextType = PlatformType.CreateReference(VLCoreAssembly, typeof(VL.Core.NodeContext).FullName.Split('.'));
                }
                return nodeContextType;
            }
        }

        IMethodReference? createSubContextMethod;
        public IMethodReference CreateSubContextMethod
        {
            get
            {
                if (createSubContextMethod is null)
                {
                    // The single method named CreateSubContext on NodeContext.
                    createSubContextMethod = NodeContextType.ResolvedType.Methods.Single(m => m.Name.Value == "CreateSubContext");
                }
                return createSubContextMethod;
            }
        }

        IMethodDefinition? nodeContextWithIsImmutableMethod;
        public IMethodDefinition NodeContextWithIsImmutableMethod
        {
            get
            {
                if (nodeContextWithIsImmutableMethod is null)
                {
                    // The WithIsImmutable overload that takes one Boolean.
                    nodeContextWithIsImmutableMethod = NodeContextType.ResolvedType.GetMethod(NameTable.GetNameFor("WithIsImmutable"), PlatformType.SystemBoolean);
                }
                return nodeContextWithIsImmutableMethod;
            }
        }

        IFieldDefinition? nodeContextIsImmutableField;
        public IFieldDefinition NodeContextIsImmutableField
        {
            get
            {
                if (nodeContextIsImmutableField is null)
                {
                    // The single field named IsImmutable on NodeContext.
                    nodeContextIsImmutableField = NodeContextType.ResolvedType.Fields.Single(f => f.Name.Value == "IsImmutable");
                }
                return nodeContextIsImmutableField;
            }
        }


        INamespaceTypeReference? vlObjectInterfaceType;
        public INamespaceTypeReference VLObjectInterfaceType
        {
            get
            {
                if (vlObjectInterfaceType is null)
                {
                    // IVLObject from the VL core assembly.
                    vlObjectInterfaceType = PlatformType.CreateReference(VLCoreAssembly, typeof(VL.Core.IVLObject).FullName.Split('.'));
                }
                return vlObjectInterfaceType;
            }
        }

        INamespaceTypeReference? vlObjectType;
        public INamespaceTypeReference VLObjectType
        {
            get
            {
                if (vlObjectType is null)
                {
                    // VLObject from the VL core assembly. The Context and Identity fields and
                    // NewIdentity resolve through it.
                    vlObjectType = PlatformType.CreateReference(VLCoreAssembly, typeof(VL.Core.VLObject).FullName.Split('.'));
                }
                return vlObjectType;
            }
        }

        IFieldDefinition? vlObjectNodeContextField;
        public IFieldDefinition VLObjectNodeContextField
        {
            get
            {
                if (vlObjectNodeContextField is null)
                {
                    // The single field named Context on VLObject.
                    vlObjectNodeContextField = VLObjectType.ResolvedType.Fields.Single(f => f.Name.Value == "Context");
                }
                return vlObjectNodeContextField;
            }
        }

        IFieldDefinition? vlObjectIdentityField;
        public IFieldDefinition VLObjectIdentityField
        {
            get
            {
                if (vlObjectIdentityField is null)
                {
                    // The single field named Identity on VLObject.
                    vlObjectIdentityField = VLObjectType.ResolvedType.Fields.Single(f => f.Name.Value == "Identity");
                }
                return vlObjectIdentityField;
            }
        }

        IMethodDefinition FVLObjectNewIdentityMethod;
        /// <summary>
        /// The single method named NewIdentity on VLObject.
        /// </summary>
        public IMethodDefinition VLObjectNewIdentityMethod => InterlockedHelper.CacheNoLock(ref FVLObjectNewIdentityMethod, () => VLObjectType.ResolvedType.Methods
            .Single(m => m.Name.Value == nameof(VLObject.NewIdentity)));

        INamespaceTypeReference? vlFactoryType;
        public INamespaceTypeReference VLFactoryType
        {
            get
            {
                if (vlFactoryType is null)
                {
                    // VLFactory from the VL core assembly.
                    vlFactoryType = PlatformType.CreateReference(VLCoreAssembly, typeof(VL.Core.VLFactory).FullName.Split('.'));
                }
                return vlFactoryType;
            }
        }

        INamespaceTypeReference? vlFactoryInterfaceType;
        public INamespaceTypeReference VLFactoryInterfaceType
        {
            get
            {
                if (vlFactoryInterfaceType is null)
                {
                    // IVLFactory from the VL core assembly.
                    vlFactoryInterfaceType = PlatformType.CreateReference(VLCoreAssembly, typeof(VL.Core.IVLFactory).FullName.Split('.'));
                }
                return vlFactoryInterfaceType;
            }
        }


        INamespaceTypeReference? vlTypeInfoInterfaceType;
        public INamespaceTypeReference VLTypeInfoInterfaceType
        {
            get
            {
                if (vlTypeInfoInterfaceType is null)
                {
                    // IVLTypeInfo from the VL core assembly.
                    vlTypeInfoInterfaceType = PlatformType.CreateReference(VLCoreAssembly, typeof(VL.Core.IVLTypeInfo).FullName.Split('.'));
                }
                return vlTypeInfoInterfaceType;
            }
        }

        INamespaceTypeReference? compilationHelperType;
        public INamespaceTypeReference CompilationHelperType
        {
            get
            {
                if (compilationHelperType is null)
                {
                    // CompilationHelper from the VL core assembly. Deserialize, CreateNodeById and
                    // SafeDispose are looked up on it.
                    compilationHelperType = PlatformType.CreateReference(VLCoreAssembly, typeof(VL.Core.CompilationHelper).FullName.Split('.'));
                }
                return compilationHelperType;
            }
        }

        IMethodDefinition? FDeserializeMethod;
        /// <summary>
        /// The Deserialize overload that takes one String.
        /// </summary>
        public IMethodDefinition DeserializeMethod => InterlockedHelper.CacheNoLock(ref FDeserializeMethod, () => CompilationHelperType.ResolvedType.GetMethod(NameTable.GetNameFor(nameof(CompilationHelper.Deserialize)), PlatformType.SystemString));

        IMethodDefinition? FCreateNodeByIdMethod;
        /// <summary>
        /// The CreateNodeById overload taking NodeContext, Type, String and String, in that order.
        /// </summary>
        public IMethodDefinition CreateNodeByIdMethod => InterlockedHelper.CacheNoLock(ref FCreateNodeByIdMethod, () => CompilationHelperType.ResolvedType.GetMethod(NameTable.GetNameFor(nameof(CompilationHelper.CreateNodeById)), NodeContextType, PlatformType.SystemType, PlatformType.SystemString, PlatformType.SystemString));

        IMethodDefinition? FUpdateNodeMethod;
        /// <summary>
        /// The single method named Update on IVLNode.
        /// </summary>
        public IMethodDefinition UpdateNodeMethod => InterlockedHelper.CacheNoLock(ref FUpdateNodeMethod, () => NodeType.ResolvedType.Methods.Single(m => m.Name.Value == nameof(IVLNode.Update)));

        IMethodDefinition? FNodeInputsGetter;
        /// <summary>
        /// Resolves the Inputs property on IVLNode and returns its getter method.
        /// </summary>
        public IMethodDefinition NodeInputsGetter => InterlockedHelper.CacheNoLock(ref FNodeInputsGetter, () => NodeType.ResolvedType.Properties.Single(p => p.Name.Value == nameof(IVLNode.Inputs)).Getter.ResolvedMethod);

        IMethodDefinition? FNodeOutputsGetter;
        /// <summary>
        /// Resolves the Outputs property on IVLNode and returns its getter method.
        /// </summary>
        public IMethodDefinition NodeOutputsGetter => InterlockedHelper.CacheNoLock(ref FNodeOutputsGetter, () => NodeType.ResolvedType.Properties.Single(p => p.Name.Value == nameof(IVLNode.Outputs)).Getter.ResolvedMethod);

        IMethodDefinition? FPinValueGetter;
        /// <summary>
        /// The getter of the pin's Value property.
        /// </summary>
        public IMethodDefinition PinValueGetter => InterlockedHelper.CacheNoLock(ref FPinValueGetter, () => PinType.ResolvedType.Properties.Single(p => p.Name.Value == nameof(IVLPin.Value)).Getter.ResolvedMethod);

        IMethodDefinition? FPinValueSetter;
        /// <summary>
        /// The setter of the same Value property.
        /// </summary>
        public IMethodDefinition PinValueSetter => InterlockedHelper.CacheNoLock(ref FPinValueSetter, () => PinType.ResolvedType.Properties.Single(p => p.Name.Value == nameof(IVLPin.Value)).Setter.ResolvedMethod);

        IMethodDefinition? FDisposeMethod;
        /// <summary>
        /// The first method of IDisposable, which declares only Dispose.
        /// </summary>
        public IMethodDefinition DisposeMethod => InterlockedHelper.CacheNoLock(ref FDisposeMethod, () => DisposableInterfaceType.Methods.First());

        public IName DisposeMethodName => DisposeMethod.Name;

        IMethodDefinition? FSafeDisposeMethod;
        /// <summary>
        /// The SafeDispose overload whose single parameter is IDisposable.
        /// </summary>
        public IMethodDefinition SafeDisposeMethod => InterlockedHelper.CacheNoLock(ref FSafeDisposeMethod, () => CompilationHelperType.ResolvedType.GetMethod(NameTable.GetNameFor(nameof(CompilationHelper.SafeDispose)), DisposableInterfaceType));

        /// <summary>
        /// Uses parameterCount as a position in TraceMethods, which is sorted by parameter count.
        /// For example, 3 picks the fourth overload. A position past the end returns null. A
        /// generic overload is instantiated with parameterTypes before it is returned.
        /// </summary>
        public IMethodReference? GetTraceMethod(int parameterCount, IEnumerable<ITypeReference> parameterTypes)
        {
            var method = TraceMethods.ElementAtOrDefault(parameterCount);
            if (method != null && method.IsGeneric)
                return new GenericMethodInstanceReference(method, parameterTypes, this.InternFactory);
            return method;
        }

        /// <summary>
        /// Fixed at 32 and returned to callers as is.
        /// </summary>
        public int MaxTraceArgumentCount => 32;

        ImmutableArray<IMethodReference> FTraceMethods;
        /// <summary>
        /// Collects every PatchTracer method named Trace and sorts them by ascending parameter
        /// count, so that GetTraceMethod can index by count.
        /// </summary>
        public ImmutableArray<IMethodReference> TraceMethods => InterlockedHelper.CacheNoLock(ref FTraceMethods, () => PatchTracerType.ResolvedType.Methods
                .Where(m => m.Name.Value == nameof(PatchTracer.Trace))
                .OrderBy(m => m.ParameterCount));

        /// <summary>
        /// Returns null unless the ImplicitOpToSubtype command-line switch is on. With the switch
        /// on, it returns Enumerable.Select instantiated for the element types of the source and
        /// sink.
        /// </summary>
        public IMethodReference? GetSelectMethod(ITypeReference sourceType, ITypeReference sinkType)
        {
            string selectName;
            if (CommandLineArguments.Instance.ImplicitOpToSubtype)
            {
                selectName = nameof(Enumerable.Select);

                // Multiplication binds before the XOR. For interned keys 5 and 2 the key is 5 ^
                // 246, which is 243.
                var key = sourceType.InternedKey ^ sinkType.InternedKey * 123;
                // The search takes the two-parameter Select whose second parameter's type has two
                // generic arguments, which is the selector without an index. The result is stored
                // under the key.
                var method = ImmutableInterlocked.GetOrAdd(ref FSelectMethods, key, _ => EnumerableType.ResolvedType
                        .Methods.FirstOrDefault(m => m.Name.Value == selectName && m.ParameterCount == 2 && (m.Parameters.Skip(1).First().Type.ResolvedType as IGenericTypeInstanceReference).GenericArguments.Count() == 2));

                // The first generic argument of each side is used as its element type. A
                // non-generic type falls back to object, so a source with argument Foo and a plain
                // sink give Select instantiated with Foo and object.
                var sourceParam = (sourceType as IGenericTypeInstanceReference)?.GenericArguments.FirstOrDefault() ?? PlatformType.SystemObject;
                var sinkParam = (sinkType as IGenericTypeInstanceReference)?.GenericArguments.FirstOrDefault() ?? PlatformType.SystemObject;
                return new GenericMethodInstanceReference(method, new[] { sourceParam, sinkParam }, this.InternFactory);
            }
            return null;
        }

        /// <summary>
        /// Cache for GetSelectMethod, swapped atomically by ImmutableInterlocked.GetOrAdd.
        /// </summary>
        ImmutableDictionary<uint, IMethodReference> FSelectMethods = ImmutableDictionary<uint, IMethodReference>.Empty;

        public INamedTypeDefinition GetTupleType(int genericParameterCount)
        {

            // Looks up System.Tuple with the given number of type parameters in the core assembly.
            return UnitHelper.FindType(NameTable, CoreAssembly.ResolvedAssembly, "System.Tuple", genericParameterCount);
        }

        public ITypeReference GetTupleType(ITypeReference[] genericArguments)
        {
            // More than seven arguments are rejected with an exception before any lookup.
            if (genericArguments.Length > 7)
                throw new ArgumentException("There are only up to 7 outlets allowed.");
            // The arity comes from the array length, so three arguments give a Tuple with three
            // type parameters, instantiated with those arguments in order.
            return GenericTypeInstance.GetGenericTypeInstance(GetTupleType(genericArguments.Length), genericArguments, this.InternFactory);
        }

        #region Helper

        static readonly Version FHighVersion = new Version(255, 255, 255, 255);

        /// <summary>
        /// Computes the unified identity that UnifyAssembly caches. The two core-library checks
        /// come first. Then a unit already loaded by this host with the same name, then an assembly
        /// loaded in the current domain with the same simple name, then probing. The version never
        /// takes part in the last two searches, so a reference to version 1.0 of an assembly can
        /// unify to a loaded 2.0.
        /// </summary>
        private AssemblyIdentity UnifyAssemblyIdentity(AssemblyIdentity assemblyIdentity)
        {

            // Name (ignoring case), culture and key token must all match the core library's
            // symbolic identity. The version is ignored, so any version of the core library
            // unifies to the running one.
            if (assemblyIdentity.Name.UniqueKeyIgnoringCase == this.CoreAssemblySymbolicIdentity.Name.UniqueKeyIgnoringCase &&
                assemblyIdentity.Culture == this.CoreAssemblySymbolicIdentity.Culture &&
                IteratorHelper.EnumerablesAreEqual(assemblyIdentity.PublicKeyToken, this.CoreAssemblySymbolicIdentity.PublicKeyToken))
            {
                //If some host has unified a reference to mscorlib to a reference to a later version of Core* assemblies, then
                //don't later try to unify to version 255.255.255.255.
                return this.CoreAssemblySymbolicIdentity;
            }
            else if (string.Equals(assemblyIdentity.Name.Value, "mscorlib", StringComparison.OrdinalIgnoreCase) &&
                assemblyIdentity.Version == FHighVersion)
            {
                // A reference to mscorlib at exactly FHighVersion is also sent to the core
                // identity, whatever its culture or key token.
                return this.CoreAssemblySymbolicIdentity;
            }
            else
            {
                // Stays null until one of the searches below finds a match.
                AssemblyIdentity? result = null;

                // search in already loaded units
                foreach (var loadedUnit in this.LoadedUnits)
                {
                    // The first loaded unit with the same name wins, and its identity is used as
                    // is. A unit whose identity is not an AssemblyIdentity leaves result null, and
                    // the search below takes over.
                    if (loadedUnit.Name == assemblyIdentity.Name)
                    {
                        result = loadedUnit.UnitIdentity as AssemblyIdentity;
                        break;
                    }
                }

                // search in assemblies already loaded into the current app domain
                if (result is null)
                {
                    foreach (var assembly in System.AppDomain.CurrentDomain.GetAssemblies())
                    {
                        var name2 = assembly.GetName();
                        // The simple-name comparison here is case-sensitive. The first matching
                        // assembly in the domain's list is taken.
                        if (name2.Name == assemblyIdentity.Name.Value)
                        {
                            result = UnitHelper.GetAssemblyIdentity(name2, this);
                            break;
                        }
                    }
                }

                // try probing
                if (result is null && string.IsNullOrEmpty(assemblyIdentity.Location))
                    result = this.ProbeAssemblyReference(Dummy.Unit, assemblyIdentity);

                // Probing runs only when the reference has no location of its own. If nothing is
                // found, the reference is returned unchanged.
                return result ?? assemblyIdentity;
            }
        }

        #endregion
    }
}
