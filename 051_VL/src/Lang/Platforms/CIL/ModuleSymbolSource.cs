/*
 * Presents one imported assembly as a searchable symbol source, building everything lazily on
 * first access and caching it per instance through InterlockedHelper. Types come from the
 * assembly's visible and exported types. Nodes come from those types' operations plus nodes made
 * by description factories that assembly attributes name, and plugin and factory instances are
 * created by reflection from the imported metadata. Symbols merges types and nodes into one
 * LeaveSymbolSource that the search methods delegate to, while SymbolSourceForCategoryOrDefault
 * builds narrower per-category sources. XML documentation is located beside the assembly or in
 * framework reference folders. A change to a description factory's node list raises Invalidated;
 * the cached arrays themselves are never reset here.
 */
using Microsoft.Cci;
using Microsoft.Cci.ReflectionEmitter;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using VL.Core;
using VL.Lang.Symbols;
using VL.Model;
using VL.Utils;

namespace VL.Lang.Platforms.CIL
{
    public class ModuleSymbolSource : ISymbolSource
    {
        public readonly Importer Importer;
        public readonly IAssembly Assembly;

        public ModuleSymbolSource(Importer importer, IAssembly assembly)
        {
            Importer = importer;
            Assembly = assembly;
            // Computed once from ModuleIdentity, whereas Import compares AssemblyIdentity with the
            // same host identity.
            IsCoreAssembly = Assembly.ModuleIdentity.Equals(Host.CoreAssemblySymbolicIdentity);
        }

        /// <summary>
        /// Raised from ModuleSymbolSource_CollectionChanged, once per subscribed node-description
        /// collection that changes.
        /// </summary>
        public event EventHandler<ModuleSymbolSource, EventArgs> Invalidated;

        public bool IsCoreAssembly { get; }
        public HostEnvironment Host => Importer.Host;
        public string AssemblyName => Assembly.Name.Value;
        /// <summary>
        /// Appends ".dll" to the assembly name no matter what the file on disk is called; FilePath
        /// gives the real location.
        /// </summary>
        public string FileNameWithExtension => Assembly.Name + ".dll";
        public string FilePath => Assembly.Location;
        /// <summary>
        /// One LeaveSymbolSource per category name, swapped in atomically by
        /// ImmutableInterlocked.GetOrAdd so concurrent callers need no lock.
        /// </summary>
        private ImmutableDictionary<string, LeaveSymbolSource> SymbolSourcePerCategory = ImmutableDictionary<string, LeaveSymbolSource>.Empty;
        public string Description => Assembly.ToString();
        public bool IsForeign => true;

        public override string ToString() => Assembly.Name.ToString();

        ISymbolSource _symbols;
        /// <summary>
        /// Reading Symbols forces both ImportedTypes and NodesFromFactories, so it also subscribes
        /// to every description factory's collection; factory nodes are listed before the types'
        /// operations.
        /// </summary>
        public ISymbolSource Symbols => InterlockedHelper.CacheNoLock(ref _symbols, () =>
        new LeaveSymbolSource(
            ImportedTypes,
            NodesFromFactories.Concat(ImportedTypes.SelectMany(t => t.OperationDefinitions)),
            FilePath,
            Description,
            isPublic: true));

        /// <summary>
        /// These searches go through Symbols, so the first query triggers the full import of the
        /// assembly.
        /// </summary>
        public IEnumerable<IFound<CategoryAndSmell>> GetCategories(string name, bool matchSubString = false) => Symbols.GetCategories(name, matchSubString);
        public IEnumerable<IFound<INodeDefinitionSymbol>> GetNodes(string name, bool matchSubString = false) => Symbols.GetNodes(name, matchSubString);
        public IEnumerable<IFound<ITypeSymbol>> GetTypes(string name, bool matchSubString = false) => Symbols.GetTypes(name, matchSubString);

        /// <summary>
        /// Selects types whose parent category's full name equals the argument and the operations
        /// of types whose default node category matches it. Nodes from factories and region plugins
        /// are not included. For example "Math" keeps only types whose
        /// ParentCategory.Category.FullName is exactly "Math". The result, even an empty one for an
        /// unknown category, is cached for later calls.
        /// </summary>
        public ISymbolSource SymbolSourceForCategoryOrDefault(string category)
        {
            return ImmutableInterlocked.GetOrAdd(ref SymbolSourcePerCategory, category, c =>
            {
                var types = ImportedTypes.Where(t => category == t.ParentCategory.Category.FullName);
                var nodes = ImportedTypes
                    .Where(t => category == t.DefaultCategoryForNodes.Category.FullName)
                    .SelectMany(t => t.OperationDefinitions);

                return new LeaveSymbolSource(types, nodes, FilePath, c + " from " + Assembly.ToString(), isPublic: true);
            });
        }

        /// <summary>
        /// Maps each member's name attribute in the XML documentation to its element; empty when no
        /// documentation file is found or it fails to load.
        /// </summary>
        public IReadOnlyDictionary<string, XElement> DocuEntries
        {
            get
            {
                return InterlockedHelper.CacheNoLock(ref _docuEntries, GetDocuEntries);
            }
        }

        ImmutableArray<ImportedConcreteTypeSymbol> _types;
        Dictionary<string, XElement> _docuEntries;
        internal ImmutableArray<ImportedConcreteTypeSymbol> ImportedTypes
        {
            get
            {
                return InterlockedHelper.CacheNoLock(ref _types, Import);
            }
        }
        /// <summary>
        /// Yields the importer's array type first when this is the core assembly, then every type
        /// visible outside the assembly, then the targets of its exported type aliases. Only
        /// symbols the importer returns as ImportedConcreteTypeSymbol are kept.
        /// </summary>
        private IEnumerable<ImportedConcreteTypeSymbol> Import()
        {
            // Check if this is core
            if (Assembly.AssemblyIdentity.Equals(Host.CoreAssemblySymbolicIdentity))
            {
                // Inject array type
                yield return Importer.ImportedArrayType;
            }

            foreach (var type in Assembly.GetAllTypes())
            {
                if (type.IsVisibleOutsideAssembly())
                {
                    var typeSymbol = Importer.GetImportedTypeSymbol(type);
                    if (typeSymbol is ImportedConcreteTypeSymbol concreteType) 
                        yield return concreteType;
                }
            }

            // Exported types are aliases, so AliasedType is imported to list the aliased type
            // under this assembly as well.
            foreach (var type in Assembly.ExportedTypes)
            {
                var typeSymbol = Importer.GetImportedTypeSymbol(type.AliasedType);
                if (typeSymbol is ImportedConcreteTypeSymbol concreteType)
                    yield return concreteType;
            }
        }

        ImmutableArray<INodeDefinitionSymbol> _nodeDefinitionPlugins;
        public ImmutableArray<INodeDefinitionSymbol> NodeDefinitionPlugins
        {
            get
            {
                // Unlike the CacheNoLock properties, this cache call also receives the instance
                // itself.
                return InterlockedHelper.Cache(ref _nodeDefinitionPlugins, this, ImportNodeDefinitionPlugins);
            }
        }

        /// <summary>
        /// Works only when the assembly carries the host's plugin attribute. Each non-abstract
        /// imported type implementing the region plugin type is mapped to a runtime Type, created
        /// with Importer.Platform as its sole constructor argument and wrapped in a RegionHost.
        /// Instances that are not IRegionPlugin at runtime are skipped.
        /// </summary>
        private IEnumerable<INodeDefinitionSymbol> ImportNodeDefinitionPlugins()
        {
            var pluginAttributeKey = Host.PluginAttributeType.InternedKey;
            // Attribute types are compared by interned key, which identifies the type independent
            // of the reference object.
            if (Assembly.AssemblyAttributes.Any(a => a.Type.ResolvedType.InternedKey == pluginAttributeKey))
            {
                var mapper = new ReflectionMapper(Host.InternFactory);

                foreach (var typeSymbol in ImportedTypes)
                {
                    var type = typeSymbol.Definition;
                    if (!type.IsAbstract && TypeHelper.Type1ImplementsType2(type, Host.RegionPluginType, true))
                    {
                        var plugin = Activator.CreateInstance(mapper.GetType(type), Importer.Platform) as IRegionPlugin;
                        if (plugin != null)
                            yield return new RegionHost(this, plugin);
                    }
                }
            }
        }

        ImmutableArray<INodeDefinitionSymbol> _nodesFromFactories;
        public ImmutableArray<INodeDefinitionSymbol> NodesFromFactories
        {
            get
            {
                return InterlockedHelper.Cache(ref _nodesFromFactories, this, ImportNodesFromFactories);
            }
        }

        /// <summary>
        /// Being an iterator, it subscribes to each factory's NodeDescriptions only when the cache
        /// enumerates it, and it subscribes before reading the descriptions so later changes are
        /// caught. Each description becomes a DynamicProcessPlugin hosted in a ProcessHost.
        /// </summary>
        private IEnumerable<INodeDefinitionSymbol> ImportNodesFromFactories()
        {
            foreach (var descriptionFactory in NodeDescriptionFactories)
            {
                // Once the collection changes invalidate all
                ((INotifyCollectionChanged)descriptionFactory.NodeDescriptions).CollectionChanged += ModuleSymbolSource_CollectionChanged;

                foreach (var description in descriptionFactory.NodeDescriptions)
                {
                    var plugin = new DynamicProcessPlugin(Importer, description);
                    yield return new ProcessHost(this, plugin);
                }
            }
        }

        /// <summary>
        /// Unsubscribes from the collection that fired, so one change produces one Invalidated
        /// event; further changes to that collection raise nothing from this instance.
        /// </summary>
        private void ModuleSymbolSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var nodeDescriptions = (INotifyCollectionChanged) sender;
            nodeDescriptions.CollectionChanged -= ModuleSymbolSource_CollectionChanged;
            Invalidated?.Invoke(this, EventArgs.Empty);
        }

        ImmutableArray<INodeFactory> _factories;
        public ImmutableArray<INodeFactory> Factories
        {
            get
            {
                return InterlockedHelper.CacheNoLock(ref _factories, ImportFactories);
            }
        }

        /// <summary>
        /// Same plugin-attribute gate and reflection construction as the region plugins, but for
        /// non-abstract types implementing the node factory type, yielding each factory itself.
        /// </summary>
        private IEnumerable<INodeFactory> ImportFactories()
        {
            var pluginAttributeKey = Host.PluginAttributeType.InternedKey;
            if (Assembly.AssemblyAttributes.Any(a => a.Type.ResolvedType.InternedKey == pluginAttributeKey))
            {
                var mapper = new ReflectionMapper(Host.InternFactory);

                foreach (var typeSymbol in ImportedTypes)
                {
                    var type = typeSymbol.Definition;
                    if (!type.IsAbstract && TypeHelper.Type1ImplementsType2(type, Host.NodeFactoryType, true))
                    {
                        var plugin = Activator.CreateInstance(mapper.GetType(type), Importer.Platform) as INodeFactory;
                        if (plugin != null)
                            yield return plugin;
                    }
                }
            }
        }

        ImmutableArray<IVLNodeDescriptionFactory> _nodedescriptionFactories;
        public ImmutableArray<IVLNodeDescriptionFactory> NodeDescriptionFactories
        {
            get
            {
                return InterlockedHelper.CacheNoLock(ref _nodedescriptionFactories, ImportNodeDescriptionFactories);
            }
        }

        /// <summary>
        /// Needs no plugin attribute: every assembly attribute of the host's node-factory attribute
        /// type is read. Attributes without arguments are skipped, and the first argument must be a
        /// typeof expression naming the factory type, which is mapped to a runtime Type and handed
        /// to CompilationHelper.GetNodeFactory; a null result is dropped.
        /// </summary>
        private IEnumerable<IVLNodeDescriptionFactory> ImportNodeDescriptionFactories()
        {
            var nodeFactoryAttributeKey = Host.NodeFactoryAttributeType.InternedKey;
            var mapper = new ReflectionMapper(Host.InternFactory);

            foreach (var attr in Assembly.AssemblyAttributes.Where(a => a.Type.ResolvedType.InternedKey == nodeFactoryAttributeKey))
            {
                var expression = attr.Arguments.FirstOrDefault();
                if (expression != null)
                {
                    // A first argument of any other expression kind makes this cast throw.
                    var typeofExpression = (IMetadataTypeOf) expression;

                    var factory = CompilationHelper.GetNodeFactory(mapper.GetType(typeofExpression.TypeToGet));
                    if (factory != null)
                        yield return factory;
                }
            }
        }

        private Dictionary<string, XElement> GetDocuEntries()
        {
            var entries = new Dictionary<string, XElement>();

            var docu = GetDocuFile();
            if (docu != null)
            {
                // Member elements without a name attribute are ignored, and a repeated name keeps
                // the last element.
                foreach (var entry in docu.Root.Element("members").Elements())
                {
                    var attr = entry.Attribute("name");
                    if (attr != null)
                    {
                        entries[attr.Value] = entry;
                    }
                }
            }

            return entries;
        }

        /// <summary>
        /// Load errors are written to the trace and swallowed, so callers just see null.
        /// </summary>
        private XDocument GetDocuFile()
        {
            var docuPath = GetDocuPath(Assembly.Location);
            if (docuPath != null)
            {
                try
                {
                    return XDocument.Load(docuPath);
                }
                catch (Exception e)
                {
                    System.Diagnostics.Trace.TraceError(e.ToString());
                }
            }

            return null;
        }

        /// <summary>
        /// Swaps the extension for ".xml", keeps only the file name and returns the first lookup
        /// directory that contains it, for example "Foo.xml" for "C:\libs\Foo.dll", checked first
        /// in "C:\libs". Returns null when no directory has it.
        /// </summary>
        static string GetDocuPath(string assemblyFilename)
        {
            var docFilename = Path.GetFileName(Path.ChangeExtension(assemblyFilename, ".xml"));
            foreach (var dir in DocuLookupDirs(assemblyFilename))
            {
                var docPath = Path.Combine(dir, docFilename);
                if (File.Exists(docPath))
                    return docPath;
            }

            return null;
        }

        /// <summary>
        /// Yields candidates in priority order: the assembly's own folder, the current directory,
        /// then reference-assembly folders under both Program Files roots from v4.X down to
        /// v3.0\en, and finally the Microsoft.NET\Framework folders for 2.0, 1.1 and 1.0. Because
        /// results are yielded lazily, GetDocuPath stops probing at the first hit.
        /// </summary>
        private static IEnumerable<string> DocuLookupDirs(string assemblyFileName)
        {
            const string Framework = "Framework";
            string netfxPath = Path.Combine("Microsoft.NET", Framework);
            string referenceAssemblies = Path.Combine("Reference Assemblies", "Microsoft", Framework, ".NETFramework");
            // The Program Files root is fixed to drive c:, independent of the machine's configured
            // folders.
            string programFiles = Path.Combine(@"c:\", "Program Files");

            // Uses the parent of the system directory, so C:\Windows\system32 gives
            // C:\Windows\Microsoft.NET\Framework.
            string netfxDirectoryName = Path.Combine(Path.GetDirectoryName(Environment.SystemDirectory), netfxPath);
            string referenceAssembliesDirectoryName = Path.Combine(programFiles, referenceAssemblies);
            string referenceAssembliesDirectoryNameX86 = Path.Combine(programFiles + " (x86)", referenceAssemblies);

            string culture = "en";

            string netfx3_0 = Path.Combine("v3.0", culture);
            string netfx3_5 = "v3.5";
            string netfx4_0 = "v4.0";
            string netfx4_5 = "v4.5";
            string netfx4_5_1 = "v4.5.1";
            string netfx4_5_2 = "v4.5.2";
            string netfx4_5_3 = "v4.5.3";
            string netfx4_6 = "v4.6";
            string netfx4_6_1 = "v4.6.1";
            string netfx4_6_2 = "v4.6.2";
            string netfx4_X = "v4.X";

            yield return Path.GetDirectoryName(assemblyFileName);

            yield return Environment.CurrentDirectory;

            yield return Path.Combine(referenceAssembliesDirectoryName, netfx4_X);
            yield return Path.Combine(referenceAssembliesDirectoryNameX86, netfx4_X);

            yield return Path.Combine(referenceAssembliesDirectoryName, netfx4_6_2);
            yield return Path.Combine(referenceAssembliesDirectoryNameX86, netfx4_6_2);

            yield return Path.Combine(referenceAssembliesDirectoryName, netfx4_6_1);
            yield return Path.Combine(referenceAssembliesDirectoryNameX86, netfx4_6_1);

            yield return Path.Combine(referenceAssembliesDirectoryName, netfx4_6);
            yield return Path.Combine(referenceAssembliesDirectoryNameX86, netfx4_6);

            yield return Path.Combine(referenceAssembliesDirectoryName, netfx4_5_3);
            yield return Path.Combine(referenceAssembliesDirectoryNameX86, netfx4_5_3);

            yield return Path.Combine(referenceAssembliesDirectoryName, netfx4_5_2);
            yield return Path.Combine(referenceAssembliesDirectoryNameX86, netfx4_5_2);

            yield return Path.Combine(referenceAssembliesDirectoryName, netfx4_5_1);
            yield return Path.Combine(referenceAssembliesDirectoryNameX86, netfx4_5_1);

            yield return Path.Combine(referenceAssembliesDirectoryName, netfx4_5);
            yield return Path.Combine(referenceAssembliesDirectoryNameX86, netfx4_5);

            yield return Path.Combine(referenceAssembliesDirectoryName, netfx4_0);
            yield return Path.Combine(referenceAssembliesDirectoryNameX86, netfx4_0);

            yield return Path.Combine(referenceAssembliesDirectoryName, netfx3_5);
            yield return Path.Combine(referenceAssembliesDirectoryNameX86, netfx3_5);

            yield return Path.Combine(referenceAssembliesDirectoryName, netfx3_0);
            yield return Path.Combine(referenceAssembliesDirectoryNameX86, netfx3_0);

            yield return Path.Combine(netfxDirectoryName, Path.Combine("v2.0.50727", culture));
            yield return Path.Combine(netfxDirectoryName, "v1.1.4322");
            yield return Path.Combine(netfxDirectoryName, "v1.0.3705");
        }

        Lazy<MethodBase> _registerServicesMethod;
        /// <summary>
        /// Looks for a non-generic top-level type VL.Lib.Initialization in this assembly. A Dummy
        /// result means it was not found. The first public method named RegisterServices is mapped
        /// to a reflection MethodBase; otherwise the value is null.
        /// </summary>
        public MethodBase RegisterServicesMethod => InterlockedHelper.CacheNoLock(ref _registerServicesMethod, () =>
        {
            var type = UnitHelper.FindType(Host.NameTable, Assembly, "VL.Lib.Initialization", 0) as INamespaceTypeDefinition;
            if (type != null && !(type is Dummy))
            {
                var method = type.Methods.FirstOrDefault(m => m.Visibility == TypeMemberVisibility.Public && m.Name.Value == "RegisterServices");
                if (method != null)
                {
                    var reflectionMapper = new ReflectionMapper(Host.InternFactory);
                    return reflectionMapper.GetMethod(method);
                }
            }

            return null;
        });
    }

    /// <summary>
    /// Treats two CCI type references as equal when their interned keys match, even if they are
    /// different reference objects, and hashes by the same key so dictionaries stay consistent.
    /// </summary>
    public static class CciComparers
    {
        public static readonly IEqualityComparer<ITypeReference> TypeComparer = new TypeReferenceComparerer();

        class TypeReferenceComparerer : IEqualityComparer<ITypeReference>
        {
            public bool Equals(ITypeReference x, ITypeReference y) => x.InternedKey == y.InternedKey;

            public int GetHashCode(ITypeReference obj) => obj.InternedKey.GetHashCode();
        }
    }

}
