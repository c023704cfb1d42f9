/*
 * Builds the symbol view of a compiled VL assembly by reading its assembly-level attributes
 * through Roslyn. The constructor first reads the sources attribute to find the owning package. It
 * then walks the attributes in three passes: type imports, then processes, then operations. The
 * type-import pass fills a type-to-support-type mapping that the process pass reads, so that order
 * matters. It finishes by adding adaptive interfaces and building a categorized lookup. References
 * and AllReferences are computed on first access through their backing fields. AllReferences
 * builds on References and Sources, and Export walks AllReferences recursively.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using Microsoft.CodeAnalysis;

using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.Import;
using VL.Core.Utils;
using VL.Lang.Symbols;
using VL.Lang.Packages;
using VL.Lang.Symbols.Mutable;
using VL.Model;


namespace VL.Lang.Platforms.Roslyn
{
    class CompiledSymbols : ISymbolSource
    {
        /// <summary>
        /// These explicit interface members forward to the shared ISymbolSourceDefaults helpers
        /// rather than computing anything per instance.
        /// </summary>
        global::System.Collections.Immutable.ImmutableArray<global::VL.Lang.Message> global::VL.Lang.Symbols.ISymbolSource.Messages => global::VL.Lang.Symbols.ISymbolSourceDefaults.Messages(this);

        global::System.Reflection.Assembly? global::VL.Lang.Symbols.ISymbolSource.InitializerAssembly => global::VL.Lang.Symbols.ISymbolSourceDefaults.InitializerAssembly(this);

        global::VL.Lang.Symbols.ISymbolSource? global::VL.Lang.Symbols.ISymbolSource.Parent => global::VL.Lang.Symbols.ISymbolSourceDefaults.Parent(this);

        string global::VL.Lang.Symbols.ISymbolSource.Identifier => global::VL.Lang.Symbols.ISymbolSourceDefaults.Identifier(this);

        /// <summary>
        /// Left as a default (uninitialized) array until References is first read; IsDefault is the
        /// "not yet computed" marker.
        /// </summary>
        private ImmutableArray<SymbolSourceReference> references;
        /// <summary>
        /// Same scheme as references, for AllReferences.
        /// </summary>
        private ImmutableArray<SymbolSourceReference> allReferences;

        public AssemblySymbolSource AssemblySymbolSource { get; }
        public PackageInfo Package { get; }

        /// <summary>
        /// Everything except the reference lists is computed eagerly here, so constructing this
        /// object does all attribute scanning and mutates the imported type symbols it touches.
        /// </summary>
        public CompiledSymbols(AssemblySymbolSource assemblySymbolSource)
        {
            AssemblySymbolSource = assemblySymbolSource;

            var platform = assemblySymbolSource.Platform;
            var symbolSourceProvider = assemblySymbolSource.SymbolSourceProvider;
            var platformTypes = symbolSourceProvider.PlatformTypes;


            var assemblySymbol = assemblySymbolSource.AssemblySymbol;


            //gather documents or "sources" in case this assembly is a csproj file
            var sources = ImmutableDictionary.CreateBuilder<string, string>();
            string projectDocumentName = null;
            // Constructor argument 1 holds the VL document names and argument 2 the parallel code
            // strings; the loop length comes from argument 2, so both arrays are assumed to have
            // at least that many entries.
            var sourceslist = assemblySymbol.GetAttribute(platform.SourcesAttribute);
            if (sourceslist != null)
            {
                for (int i = 0; i < sourceslist.ConstructorArguments[2].Values.Length; i++)
                {
                    string vlDocumentName = (string)sourceslist.ConstructorArguments[1].Values[i].Value;
                    string code = (string)sourceslist.ConstructorArguments[2].Values[i].Value;

                    // Keyed by code, so if two entries carry the same code the later document name
                    // overwrites the earlier one.
                    sources[code] = vlDocumentName;
                    
                    // The first entry names the project document, which is used below to pick the
                    // package.
                    if (i == 0)
                        projectDocumentName = vlDocumentName;
                }
            }
            Sources = sources.ToImmutable();

            // First throws if no local package has a document file with this name, so a compiled
            // assembly without a matching local package cannot be loaded.
            Package = platform.PackageProvider.LocalPackages.Values.First(p => p.DocumentFile?.Name == projectDocumentName);
            // This writes onto the shared PackageInfo, so the package afterwards points at this
            // compiled assembly file.
            Package.VLAssembly = new FileInfo(assemblySymbolSource.FilePath);

            FilePath = Package.DocumentFile.FullName;
            FileNameWithExtension = Path.GetFileName(FilePath);

            var allSymbols = new List<ICategorizableSymbol>();

            //get all type imports
            var typeImportAttrType = symbolSourceProvider.GetRoslynTypeSymbol(typeof(TypeImportAttribute));
            // Filled by the type-import pass and read by the process pass; moving the process pass
            // first would leave every process without its support type.
            var customTypeToCategoryTypeMapping = new Dictionary<IConcreteTypeSymbol, IConcreteTypeSymbol>();
            foreach (var item in assemblySymbol.GetAttributes())
            {
                if (SymbolEqualityComparer.Default.Equals(item.AttributeClass, typeImportAttrType))
                {
                    // Constructor argument 6 is the type whose category is being defined.
                    var categoryTypeSymbol = item.ConstructorArguments[6].Value as Microsoft.CodeAnalysis.ITypeSymbol;

                    var nts = categoryTypeSymbol as INamedTypeSymbol;
                    if (nts != null)
                    { // remove type parameterization
                        // Using the open definition means an import of, for example, List<int> is
                        // recorded against List<T>, so later lookups by open definition match.
                        categoryTypeSymbol = nts.OriginalDefinition;
                    }

                    var importedTypeToCategoryType = symbolSourceProvider.GetTypeSymbol(categoryTypeSymbol) as IConcreteTypeSymbol;
                    // An array category type is replaced by its element definition so that the
                    // mapping and the attributes land on the non-array symbol.
                    if (importedTypeToCategoryType.IsArray())
                    {
                        importedTypeToCategoryType = importedTypeToCategoryType.Definition; // omit the array symbol
                    }

                    IConcreteTypeSymbol supportTypeSymbol = null;
                    // Argument 7 is optional; when it is absent no mapping entry and no default
                    // operation are set up.
                    var supportType = item.ConstructorArguments[7].Value as INamedTypeSymbol;
                    if (supportType != null)
                    {
#pragma warning disable RS1035 // Do not use APIs banned for analyzers
                        supportTypeSymbol = symbolSourceProvider.GetTypeSymbol(supportType);
#pragma warning restore RS1035 // Do not use APIs banned for analyzers
                    }

                    if (supportTypeSymbol != null)
                    {
                        customTypeToCategoryTypeMapping[importedTypeToCategoryType] = supportTypeSymbol;
                    }

                    // Only imported C# types get name, category, smell, kind and id taken from the
                    // attribute; other symbol kinds still receive a mapping entry above.
                    if (importedTypeToCategoryType is ImportedConcreteTypeSymbol t) //its a C# native import
                    {
                        var tt = item.ToTypeAttribute();
                        t.NameAndVersion = tt.Name;
                        t.ParentCategory = new CategoryAndSmell(Category.GetCategoryForFullName(tt.Category), tt.Smell);
                        t.Smell = tt.Smell;
                        // Kind is OR-ed, so flags already on the symbol are kept and the structure
                        // and immutable flags are added on top.
                        t.Kind |= tt.TypeStructure.ToElementKind();

                        if (tt.IsImmutable)
                        {
                            t.Kind |= ElementKind.ImmutableTypeFlag;
                        }

                        t.UniqueId = item.GetUniqueIdFromTypeImportAttribute();

                        // UpdateMembers runs only after name, category, smell, kind and id have
                        // been assigned.
                        t.UpdateMembers();

                        if (supportTypeSymbol != null)
                        {
                            // The search is deferred until the default operation is first
                            // requested; it yields the first support-type method carrying the
                            // create-default attribute, or null if none does.
                            t._defaultOperation = new Lazy<IOperationDefinitionSymbol>(() => 
                                supportTypeSymbol.OperationDefinitions.FirstOrDefault(o => o is ImportedMethodOperationDefinitionSymbol m && m.Symbol.GetAttribute(platform.CreateDefaultAttribute) != null));
                        }

                        allSymbols.Add(t);
                        // With ForwardAll every operation of the type is published on its own,
                        // except those whose name part is listed to hide; the hash set keeps each
                        // check constant time.
                        if (tt.ForwardAll) //adjust and forward all methods
                        {
                            var operationsToHide = tt.OperationsToHide.ToHashSet();
                            foreach (var m in t.OperationDefinitions)
                            {
                                if (!operationsToHide.Contains(m.Name.NamePart))
                                    allSymbols.Add(m);
                            }
                        }
                    }
                }
            }
            //get the process attributes
            var processAttrType = symbolSourceProvider.GetRoslynTypeSymbol(typeof(ProcessAttribute));
            // Second pass over the same attributes; it relies on customTypeToCategoryTypeMapping
            // being complete.
            foreach (var item in assemblySymbol.GetAttributes())
            {
                if (SymbolEqualityComparer.Default.Equals(item.AttributeClass, processAttrType))
                {
                    // the process file
                    var pt = item.ToProcessAttribute();

#pragma warning disable RS1035 // Do not use APIs banned for analyzers
                    // the type the process is operating on
                    var ttypeSym = item.ConstructorArguments[3].Value as Microsoft.CodeAnalysis.ITypeSymbol;
                    var ntts = ttypeSym as INamedTypeSymbol;
                    if (ntts != null)
                    { // remove type parameterization
                        ttypeSym = ntts.OriginalDefinition;
                    }
                    var targetTypeSymbol = symbolSourceProvider.GetTypeSymbol(ttypeSym) as IConcreteTypeSymbol;
#pragma warning restore RS1035 // Do not use APIs banned for analyzers

                    // supportType stays null when the type-import pass recorded no support type
                    // for this target.
                    customTypeToCategoryTypeMapping.TryGetValue(targetTypeSymbol, out var supportType);

                    var processDefinition = new ProcessDefinitionSymbol(pt.Name, new CategoryAndSmell(Category.GetCategoryForFullName(pt.Category), pt.Smell))
                    {
                        Smell = pt.Smell,
                        SymbolSource = this,
                        IsAtomic = false,
                        TaggedInfo = InfoUtils.CreateInfo(() => { return ((supportType ?? targetTypeSymbol) as IInfo)?.Summary; }, () => { return ((supportType ?? targetTypeSymbol) as IInfo)?.Remarks; }, () => { return ((supportType ?? targetTypeSymbol) as ITaggedInfo)?.Tags ?? System.Collections.Immutable.ImmutableArray<string>.Empty; }),
                        UniqueId = targetTypeSymbol.UniqueId,
                        TargetType = targetTypeSymbol
                    };

                    //fragments available in the type >> 2 processDefinition.TypeParameters
                    //fragments in the process def >> 1
                    //fragments have no reference or 0
                    //therefore resolve it to the process def fragment and absolutely only as a fallback get the fragment from the type


                    //get all fragments also the fragments from the type symbol
                    var tFragDict = targetTypeSymbol.OperationDefinitions.ToLookup(o => o.Name.ToString());
                    // Null when there is no support type, in which case the null-conditional chain
                    // below falls straight through to the target type.
                    var cFragDict = supportType?.OperationDefinitions.ToLookup(o => o.Name.ToString());
                    using (var resolvedFragments = Pooled.GetList<IOperationDefinitionSymbol>())
                    {
                        foreach (var fragmentName in pt.Fragments)
                        {
                            // A fragment name is looked up in the support type first and in the
                            // target type second; a missing key yields an empty sequence, so
                            // FirstOrDefault gives null and the name is silently skipped. Resolved
                            // fragments keep the order of pt.Fragments.
                            IOperationDefinitionSymbol resolvedFragment = cFragDict?[fragmentName]?.FirstOrDefault() ?? tFragDict[fragmentName]?.FirstOrDefault();

                            if (resolvedFragment != null)
                                resolvedFragments.Add(resolvedFragment);
                        }

                        // Default fragments are not added to the list; the loop only marks the
                        // matching imported operation as default, and it runs before
                        // GetInstancedOperations so the flag is in place when the operations are
                        // built.
                        foreach (var fragmentName in pt.DefaultFragments)
                        {
                            IOperationDefinitionSymbol resolvedFragment = cFragDict?[fragmentName].FirstOrDefault() ?? tFragDict[fragmentName].FirstOrDefault();

                            if (resolvedFragment is ImportedOperationDefinitionSymbol ir) //make sure we set it to true
                                ir.FragmentAttribute = new FragmentAttribute { IsDefault = true };
                        }

                        // Operations must be assigned before the Get calls below, which all run on
                        // the finished process definition.
                        processDefinition.Operations = processDefinition.GetInstancedOperations(resolvedFragments.Value);
                    }

                    processDefinition.StateType = processDefinition.GetStateType();
                    processDefinition.Inputs = processDefinition.GetInputs(platformTypes);
                    // The state output is made visible only when the target type itself is not
                    // hidden.
                    processDefinition.Outputs = processDefinition.GetOutputs(!targetTypeSymbol.Smell.IsHidden(), pt.HasStateOutput);
                    processDefinition.TypeParameters = processDefinition.GetTypeParameters();
                    processDefinition.NodeParameters = processDefinition.GetNodeParameters();
                    processDefinition.ApplicationKinds = processDefinition.GetApplicationKinds();

                    allSymbols.Add(processDefinition);
                }
            }

            //get the operation attributes
            var operationAttrType = symbolSourceProvider.GetRoslynTypeSymbol(typeof(OperationsAttribute));
            // Third pass: each operations attribute republishes all operations of a type under the
            // attribute's category.
            foreach (var item in assemblySymbol.GetAttributes())
            {
                if (SymbolEqualityComparer.Default.Equals(item.AttributeClass, operationAttrType))
                {
#pragma warning disable RS1035 // Do not use APIs banned for analyzers
                    // the type the process is operating on
                    var ttypeSym = item.ConstructorArguments[2].Value as Microsoft.CodeAnalysis.ITypeSymbol;
                    var ntts1 = ttypeSym as INamedTypeSymbol;
                    if (ntts1 != null)
                    { // remove type parameterization
                        ttypeSym = ntts1.OriginalDefinition;
                    }

                    // The as-cast yields null if the type is not an imported C# type, and the
                    // assignments below would then fail.
                    var t = symbolSourceProvider.GetTypeSymbol(ttypeSym) as ImportedConcreteTypeSymbol;
#pragma warning restore RS1035 // Do not use APIs banned for analyzers
                    var pt = item.ToOperationsAttribute();

                    t.ParentCategory = new CategoryAndSmell(Category.GetCategoryForFullName(pt.Category), pt.Smell);
                    // Turning this off keeps the type name out of the category path of the type's
                    // operations.
                    t._appendNameToNodeCategory = false;
                    t.Smell = pt.Smell;
                    t.UpdateMembers();
                    allSymbols.AddRange(t.OperationDefinitions);
                }
            }


            //add all the adaptive interfaces e.g. IReadOnlyListT >> [1]
            foreach (var cts in assemblySymbolSource.ImportedTypes)
            {
                // For an adaptive interface only its first operation definition is published.
                if (cts.IsAdaptiveInterface)
                {
                    allSymbols.Add(cts.OperationDefinitions[0]);
                }
            }


            // All three passes feed one list, so a type can appear both as a type and, through
            // ForwardAll or an operations attribute, by its operations.
            DefinedSymbols = SymbolSource.ToLookupWithCategories(allSymbols);
        }

        public ILookup<string, ICategorizableSymbol> DefinedSymbols { get; }

        /// <summary>
        /// Compiled symbols never change at runtime, so both invalidation streams are empty and
        /// complete immediately.
        /// </summary>
        public IObservable<ICategorizableSymbol> SymbolInvalidated { get; } = Observable.Empty<ICategorizableSymbol>();

        public IObservable<ISymbolSource> SymbolSourceInvalidated { get; } = Observable.Empty<ISymbolSource>();

        public string FileNameWithExtension { get; }

        public string FilePath { get; }

        public string Description => $"compiled symbols of {AssemblySymbolSource.AssemblyIdentity}";

        public SymbolSourceKind Kind => SymbolSourceKind.Assembly;

        public bool IsForeign => false;

        public ImmutableArray<SymbolSourceReference> References
        {
            get
            {
                // Resolves each reference attribute by its kind: assemblies through their compiled
                // symbols, games by name, node factories by id. Any other kind or an unresolved
                // name throws, so one bad reference fails the whole property.
                ImmutableArray<SymbolSourceReference> Compute()
                {
                    var builder = ImmutableArray.CreateBuilder<SymbolSourceReference>();

                    var platform = AssemblySymbolSource.Platform;
                    var symbolSourceProvider = AssemblySymbolSource.SymbolSourceProvider;
                    var referenceAttrType = symbolSourceProvider.GetRoslynTypeSymbol(typeof(SymbolSourceReferenceAttribute));
                    // Only the node factories found in this assembly are collected, so a
                    // node-factory reference can resolve only to a factory defined here.
                    var nodeFactories = VL.AppServices.NodeFactory.NodeFactoryRegistryImpl.CollectFactories(platform.DevEnvHost, new[] { AssemblySymbolSource.Assembly });
                    var assemblySymbol = AssemblySymbolSource.AssemblySymbol;

                    using (var resolvedReferences = Pooled.GetHashSet<ISymbolSource>())
                    {
                        foreach (var item in assemblySymbol.GetAttributes())
                        {
                            if (SymbolEqualityComparer.Default.Equals(item.AttributeClass, referenceAttrType))
                            {
                                var name = item.ConstructorArguments[0].Value as string;
                                var kind = (SymbolSourceKind)item.ConstructorArguments[1].Value;
                                // Arguments 0 to 3 are, in order, name, kind, forward flag and
                                // friend flag.
                                var isForward = (bool)item.ConstructorArguments[2].Value;
                                var isFriend = (bool)item.ConstructorArguments[3].Value;

                                var symbolSource = kind switch
                                {
                                    SymbolSourceKind.Assembly => symbolSourceProvider.GetAssemblySymbolSource(name)?.CompiledSymbols,
                                    SymbolSourceKind.Game => symbolSourceProvider.GetSymbolSource(name),
                                    SymbolSourceKind.NodeFactory => nodeFactories.FirstOrDefault(f => f.Id == name)?.ToSymbolSource(symbolSourceProvider, Package, SymbolSourceKind.NodeFactory),
                                    _ => null
                                };

                                if (symbolSource == null)
                                    throw new Exception($"The referenced symbol source '{name}' couldn't be found.");

                                // If two attributes resolve to the same source, the first one's
                                // forward and friend flags are kept and later ones are dropped.
                                if (resolvedReferences.Add(symbolSource))
                                {
                                    builder.Add(new SymbolSourceReference
                                    {
                                        ReferencedSymbolSource = symbolSource,
                                        IsForward = isForward,
                                        IsFriend = isFriend
                                    });
                                }
                            }
                        }

                        return builder.ToImmutable();
                    }
                }

                // The value is computed only while the field is still default and is passed with
                // the field to InterlockedHelper.Init.
                return references.IsDefault ? InterlockedHelper.Init(ref references, Compute()) : references;
            }
        }

        public ImmutableArray<SymbolSourceReference> AllReferences
        {
            get
            {
                ImmutableArray<SymbolSourceReference> Compute()
                {
                    var builder = ImmutableArray.CreateBuilder<SymbolSourceReference>();

                    //first add all adhoc references
                    var packagePath = Path.GetDirectoryName(FilePath);
                    // Each source value is a document name that is made absolute against the
                    // package folder; for example, with FilePath "Pkg/Main.vl" a value "Sub.vl"
                    // becomes "Pkg/Sub.vl". The adhoc references come first and the declared
                    // References follow.
                    var adhocReferences = SymbolSourceReference.GetAdhocReferences(References, Sources.Select(p => Path.Combine(packagePath, p.Value)));
                    foreach (var item in adhocReferences)
                    {
                        builder.Add(item);
                    }
                    builder.AddRange(References);
                    return builder.ToImmutable();
                }

                return allReferences.IsDefault ? InterlockedHelper.Init(ref allReferences, Compute()) : allReferences;
            }
        }

        public ImmutableDictionary<string, string> Sources { get; }

        public ISymbolSourceProvider SymbolSourceProvider => AssemblySymbolSource.SymbolSourceProvider;

        public void Export(ExportContext exportContext)
        {
            // Only sources that Visited.Add accepts are exported, so each referenced source is
            // exported once even when references form a cycle.
            foreach (var reference in AllReferences)
            {
                if (exportContext.Visited.Add(reference.ReferencedSymbolSource))
                    reference.ReferencedSymbolSource.Export(exportContext);
            }
        }

        /// <summary>
        /// Compiled symbols own no path-specific symbol sources, so every path gives null.
        /// </summary>
        public ISymbolSource SymbolSourceForPath(string path) => null;

        public override string ToString() => Description;
    }
}
