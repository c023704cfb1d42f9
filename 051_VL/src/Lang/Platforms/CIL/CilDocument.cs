/*
 * Builds, for one VL document, the CCI module that holds the emitted definitions of the document's
 * types and operations, reusing definitions from a previous instance when their symbols are not
 * marked invalid. The constructor fills an immutable map from definition symbols to patched
 * definitions: concrete types with their nested types first, then operations not bound to a type,
 * which are either reused or gathered into a single global method container in the root category.
 * GetDefinition later resolves symbols missing from the map through their containing type and adds
 * the result atomically. GetTypesToEmit and GetDefinitionsToReuse split the map's values by
 * whether they belong to the current compilation, and GetAllTypes walks every type definition for
 * the CCI writer. Names, identity, namespace root and platform data come from the owning
 * compilation and its host.
 */
using System;
using System.Collections.Generic;
using Microsoft.Cci;
using System.Linq;
using VL.Model;
using System.Collections.Immutable;
using Microsoft.CodeAnalysis.Shared.Extensions;
using Microsoft.Cci.MutableCodeModel;
using VL.Lang.Platforms.CIL.Cci;
using VL.Lang.Symbols;

namespace VL.Lang.Platforms.CIL
{
    /// <summary>
    /// Serves as both the source document and the module in CCI's model, so each document is one
    /// module whose containing assembly is the compilation; the module name, identity and category
    /// namespaces are cached in private fields.
    /// </summary>
    sealed class CilDocument : IPrimarySourceDocument, ISourceDocument, Microsoft.Cci.IDocument, IFileReference, IModule, IUnit, INamespaceRootOwner, IUnitReference, IReference, IObjectWithLocations, INamedEntity, IDefinition, IModuleReference
    {
        /// <summary>
        /// definitions are the document's symbols; invalidDefinitions names symbols whose previous
        /// definitions must be rebuilt; previous is the earlier instance, and when it is null every
        /// type and free operation gets a new definition.
        /// </summary>
        public CilDocument(CilCompilation compilation, DocSymbols documentSymbols, IEnumerable<IDefinitionSymbol> definitions, HashSet<IDefinitionSymbol> invalidDefinitions, CilDocument previous = null)
        {
            Compilation = compilation;
            DocumentSymbols = documentSymbols;

            var definitionBuilder = ImmutableDictionary.CreateBuilder<IDefinitionSymbol, PatchedDefinition>();

            ///
            /// Create type hierarchy
            /// 

            var methodDefinitions = definitions.OfType<IOperationDefinitionSymbol>().ToImmutableArray();
            // A lookup returns an empty sequence for a type with no bound operations instead of
            // failing on a missing key.
            var typeMethods = methodDefinitions.Where(o => o.IsBoundToType).ToLookup(o => o.ContainingType);

            foreach (var concreteType in definitions.OfType<IConcreteTypeSymbol>())
            {
                var typeDefinition = CreateTypeDefinition(concreteType, typeMethods[concreteType], invalidDefinitions, previous);
                // Add throws on a duplicate key, so each type symbol and nested type symbol may
                // appear only once; nested types are added directly so GetDefinition finds them
                // without walking their outer type.
                definitionBuilder.Add(concreteType, (PatchedDefinition)typeDefinition);
                foreach (var m in typeDefinition.NestedTypes.OfType<PatchedNestedTypeDefinition>())
                    definitionBuilder.Add(m.DefinitionSymbol, m);
            }

            ///
            /// Create global method container
            /// 

            var staticOperations = ImmutableArray.CreateBuilder<IOperationDefinitionSymbol>();

            foreach (var operation in methodDefinitions.Where(o => !o.IsBoundToType))
            {
                // An operation is reused only when the previous map held a static method
                // definition for it and that symbol is not invalid; with previous null, every free
                // operation goes to staticOperations.
                if (previous?.FDefinitionMap.GetValueOrDefault(operation) is PatchedStaticMethodDefinition previousDefinition && !invalidDefinitions.Contains(previousDefinition.DefinitionSymbol))
                    definitionBuilder.Add(operation, previousDefinition);
                else
                    staticOperations.Add(operation);
            }

            // The container is created only when at least one free operation needs a new
            // definition; if all were reused, GlobalMethodContainer stays null and GetTypesToEmit
            // and GetAllTypes skip it.
            if (staticOperations.Any())
            {
                GlobalMethodContainer = new GlobalMethodContainerTypeDefinition(this, Category.Root, staticOperations.ToImmutable());
                foreach (var m in GlobalMethodContainer.Methods.OfType<PatchedMethodDefinition>())
                {
                    // Debug methods stay out of the map so the symbol maps to its non-debug
                    // method, matching the IsDebug filter used in GetDefinition.
                    if (!m.IsDebug)
                        definitionBuilder.Add(m.DefinitionSymbol, m);
                }
                foreach (var type in GlobalMethodContainer.NestedTypes)
                    definitionBuilder.Add(type.DefinitionSymbol, type);
            }

            // This snapshot is not final: GetDefinition replaces the field with larger maps as it
            // resolves more symbols.
            FDefinitionMap = definitionBuilder.ToImmutable();
        }

        public CilCompilation Compilation { get; }

        public DocSymbols DocumentSymbols { get; }

        public GlobalMethodContainerTypeDefinition GlobalMethodContainer { get; }

        public VL.Model.IDocument Document => DocumentSymbols.Document;

        /// <summary>
        /// Yields the container first, then the namespace-level type definitions in the map that
        /// this compilation created.
        /// </summary>
        internal IEnumerable<INamespaceTypeDefinition> GetTypesToEmit()
        {
            if (GlobalMethodContainer != null)
            {
                yield return GlobalMethodContainer;
            }

            // Values can be null because GetDefinition caches unresolved lookups, hence the
            // null-conditional; definitions reused from an older compilation fail the Compilation
            // check and are left out.
            foreach (var definition in CreatedDefinitions.Where(d => d?.Compilation == Compilation).OfType<INamespaceTypeDefinition>())
            {
                yield return definition;
            }
        }

        /// <summary>
        /// Map values owned by an earlier compilation, that is definitions carried over from
        /// previous; cached nulls are excluded.
        /// </summary>
        internal IEnumerable<PatchedDefinition> GetDefinitionsToReuse()
        {
            return CreatedDefinitions.Where(d => d != null && d.Compilation != Compilation);
        }

        /// <summary>
        /// Returns the cached entry or resolves it and stores the result with
        /// ImmutableInterlocked.GetOrAdd, which swaps in a new map atomically; under contention the
        /// factory can run more than once, but only one result is kept. A symbol without a
        /// containing type resolves to null, and that null is cached too.
        /// </summary>
        internal PatchedDefinition GetDefinition(IDefinitionSymbol definitionSymbol) => ImmutableInterlocked.GetOrAdd(ref FDefinitionMap, definitionSymbol, def =>
        {
            return def.TypeSwitch<IDefinitionSymbol, IConcreteTypeSymbol, IOperationDefinitionSymbol, PatchedDefinition>(
                (IConcreteTypeSymbol t) =>
                {
                    if (t.ContainingType != null)
                    {
                        // Recursing on the containing type resolves outer types first, so a type
                        // nested two levels deep resolves its outermost type, then searches each
                        // level's NestedTypes.
                        var nestedType = (INamedTypeDefinition)GetDefinition(t.ContainingType);
                        if (nestedType == null) return null;
                        return nestedType.NestedTypes.OfType<PatchedNestedTypeDefinition>().FirstOrDefault(m => m.DefinitionSymbol.Equals(t));
                    }
                    return null;
                },
                (IOperationDefinitionSymbol o) =>
                {
                    if (o.ContainingType != null)
                    {
                        // The first non-debug user method of the containing type whose member
                        // symbol equals the operation is taken; null if the containing type itself
                        // did not resolve.
                        var containingType = (IEmittedTypeDefinition)GetDefinition(o.ContainingType);
                        if (containingType == null) return null;
                        return containingType.UserMethods.OfType<PatchedMethodDefinition>().FirstOrDefault(m => !m.IsDebug && m.MemberSymbol.Equals(o));
                    }
                    return null;
                }
            );
        });

        private IEmittedTypeDefinition CreateTypeDefinition(IConcreteTypeSymbol concreteType, IEnumerable<IOperationDefinitionSymbol> operations, HashSet<IDefinitionSymbol> invalidDefinitions, CilDocument previous)
        {
            // Reuse needs a previous entry that is an emitted type definition and whose symbol is
            // not in invalidDefinitions; otherwise a new definition is built with the type's bound
            // operations.
            if (previous?.FDefinitionMap.GetValueOrDefault(concreteType) is IEmittedTypeDefinition previousDefinition && !invalidDefinitions.Contains(previousDefinition.DefinitionSymbol))
                return previousDefinition;
            else
                return new PatchedNamespaceTypeDefinition(this, concreteType, operations);
        }

        /// <summary>
        /// Null and the root category map to the containing assembly's root namespace and are never
        /// stored; other categories resolve their parent first, so a category two levels below root
        /// creates two nested namespaces, each added to its parent's members and cached in
        /// FNamespaceMap.
        /// </summary>
        internal UnitNamespace GetOrAddNamespace(Category cat) => cat == null || cat == Category.Root ? (UnitNamespace)((IUnit)this).UnitNamespaceRoot : ImmutableInterlocked.GetOrAdd(ref FNamespaceMap, cat, category =>
        {
            var parent = GetOrAddNamespace(cat.ParentCategory);
            var nestedNamespace = new NestedUnitNamespace { ContainingUnitNamespace = parent, Name = CciHost.NameTable.GetNameFor(cat.Name) };
            parent.Members.Add(nestedNamespace);
            return nestedNamespace;
        });

        Microsoft.Cci.IAssembly IFileReference.ContainingAssembly => Compilation;

        /// <summary>
        /// The file name comes from the VL document and is interned through the host's name table.
        /// </summary>
        Microsoft.Cci.IName IFileReference.FileName => Compilation.CciHost.NameTable.GetNameFor(Document.GetFileName());

        IEnumerable<byte> IFileReference.HashValue => throw new NotImplementedException();

        bool IFileReference.HasMetadata => true;

        public Microsoft.Cci.IName ModuleName
        {
            get
            {
                // The name joins the document name, this instance's hash code and the compilation
                // age, so instances for the same document in different compilations get distinct
                // module names; computed once into FModuleName through CacheNoLock.
                return InterlockedHelper.CacheNoLock(ref FModuleName, () => { return CciHost.NameTable.GetNameFor($"{Document.GetName()}_{GetHashCode()}_{Compilation.Age}"); });
            }
        }


        public Microsoft.Cci.ModuleIdentity ModuleIdentity
        {
            get
            {
                // Identity is built from ModuleName and cached in FModuleIdentity the same way.
                return InterlockedHelper.CacheNoLock(ref FModuleIdentity, () => { return new ModuleIdentity(ModuleName, string.Empty); });
            }
        }

        IEnumerable<IModuleReference> IModule.ModuleReferences => Enumerable.Empty<IModuleReference>();

        IEnumerable<IAssemblyReference> IModule.AssemblyReferences => Enumerable.Empty<IAssemblyReference>();

        IEnumerable<ICustomAttribute> IReference.Attributes => Enumerable.Empty<ICustomAttribute>();

        ulong IModule.BaseAddress => throw new NotImplementedException();

        IAssemblyReference IModuleReference.ContainingAssembly => Compilation;

        IAssembly IModule.ContainingAssembly => Compilation;

        AssemblyIdentity IUnit.ContractAssemblySymbolicIdentity => CciHost.ContractAssemblySymbolicIdentity;

        AssemblyIdentity IUnit.CoreAssemblySymbolicIdentity => CciHost.CoreAssemblySymbolicIdentity;

        string IModule.DebugInformationLocation => throw new NotImplementedException();

        string IModule.DebugInformationVersion => throw new NotImplementedException();

        ushort IModule.DllCharacteristics => throw new NotImplementedException();

        IMethodReference IModule.EntryPoint => throw new NotImplementedException();

        uint IModule.FileAlignment => throw new NotImplementedException();

        bool IModule.ILOnly => true;

        ModuleKind IModule.Kind => throw new NotImplementedException();

        byte IModule.LinkerMajorVersion => throw new NotImplementedException();

        byte IModule.LinkerMinorVersion => throw new NotImplementedException();

        string IUnit.Location => throw new NotImplementedException();

        IEnumerable<ILocation> IObjectWithLocations.Locations => Enumerable.Empty<ILocation>();

        Machine IModule.Machine => throw new NotImplementedException();

        byte IModule.MetadataFormatMajorVersion => throw new NotImplementedException();

        byte IModule.MetadataFormatMinorVersion => throw new NotImplementedException();

        IEnumerable<ICustomAttribute> IModule.ModuleAttributes => Enumerable.Empty<ICustomAttribute>();

        /// <summary>
        /// Resolves to the module name, unlike the public Name property, which returns the file
        /// name; which one a caller gets depends on the interface it uses.
        /// </summary>
        IName INamedEntity.Name => (this as IModule).ModuleName;

        INamespaceDefinition INamespaceRootOwner.NamespaceRoot => ((IUnit)this).UnitNamespaceRoot;

        Guid IModule.PersistentIdentifier => throw new NotImplementedException();

        IPlatformType IUnit.PlatformType => CciHost.PlatformType;

        bool IModule.Prefers32bits => false;

        bool IModule.Requires32bits => false;

        bool IModule.Requires64bits => false;

        bool IModule.RequiresAmdInstructionSet => false;

        bool IModule.RequiresStartupStub => throw new NotImplementedException();

        /// <summary>
        /// The reference resolves to this instance because the document is both the module
        /// reference and its definition.
        /// </summary>
        IModule IModuleReference.ResolvedModule => this;

        IUnit IUnitReference.ResolvedUnit => this;

        ulong IModule.SizeOfHeapCommit => throw new NotImplementedException();

        ulong IModule.SizeOfHeapReserve => throw new NotImplementedException();

        ulong IModule.SizeOfStackCommit => throw new NotImplementedException();

        ulong IModule.SizeOfStackReserve => throw new NotImplementedException();

        bool IModule.StrongNameSigned => throw new NotImplementedException();

        ushort IModule.SubsystemMajorVersion => throw new NotImplementedException();

        ushort IModule.SubsystemMinorVersion => throw new NotImplementedException();

        string IModule.TargetRuntimeVersion => throw new NotImplementedException();

        bool IModule.TrackDebugData => throw new NotImplementedException();

        IEnumerable<IPESection> IUnit.UninterpretedSections => Enumerable.Empty<IPESection>();

        UnitIdentity IUnitReference.UnitIdentity => (this as IModule).ModuleIdentity;

        IEnumerable<IUnitReference> IUnit.UnitReferences => Enumerable.Empty<IUnitReference>();

        bool IModule.UsePublicKeyTokensForAssemblyReferences => false;

        IEnumerable<IWin32Resource> IModule.Win32Resources => Enumerable.Empty<IWin32Resource>();

        /// <summary>
        /// The namespace root is the containing compilation's, so all documents of one compilation
        /// share it and GetOrAddNamespace hangs categories beneath it.
        /// </summary>
        IRootUnitNamespace IUnit.UnitNamespaceRoot => ((IModule)this).ContainingAssembly.UnitNamespaceRoot;

        void IReference.Dispatch(IMetadataVisitor visitor)
        {
            // Visited as a module definition, while DispatchAsReference below visits it as a
            // module reference.
            visitor.Visit((IModule)this);
        }

        void IReference.DispatchAsReference(IMetadataVisitor visitor)
        {
            visitor.Visit((IModuleReference)this);
        }

        /// <summary>
        /// The global container and its nested types are listed first, then map values with their
        /// nested types. Because Expand already walks nested types, nested types that are also map
        /// values are skipped as roots so that each type appears once.
        /// </summary>
        IEnumerable<INamedTypeDefinition> IModule.GetAllTypes()
        {
            if (GlobalMethodContainer != null)
            {
                foreach (var type in GlobalMethodContainer.YieldReturn().Expand<INamedTypeDefinition>(t => t.NestedTypes))
                {
                    yield return type;
                }
            }

            // The container itself is not a map value, so it is yielded separately above; null map
            // values fail OfType and are skipped.
            foreach (var type in FDefinitionMap.Values.OfType<INamedTypeDefinition>().Where(t => !(t is INestedTypeDefinition)).Expand(t => t.NestedTypes))
            {
                yield return type;
            }
        }

        IEnumerable<IGenericMethodInstanceReference> IModule.GetGenericMethodInstances()
        {
            throw new NotImplementedException();
        }

        IEnumerable<string> IModule.GetStrings()
        {
            throw new NotImplementedException();
        }

        IEnumerable<ITypeMemberReference> IModule.GetStructuralTypeInstanceMembers()
        {
            throw new NotImplementedException();
        }

        IEnumerable<ITypeReference> IModule.GetStructuralTypeInstances()
        {
            throw new NotImplementedException();
        }

        IEnumerable<ITypeMemberReference> IModule.GetTypeMemberReferences()
        {
            throw new NotImplementedException();
        }

        IEnumerable<ITypeReference> IModule.GetTypeReferences()
        {
            throw new NotImplementedException();
        }

        public IPrimarySourceLocation GetPrimarySourceLocation(int position, int length)
        {
            throw new NotImplementedException();
        }

        public Microsoft.Cci.IPrimarySourceLocation PrimarySourceLocation => throw new NotImplementedException();

        public void ToLineColumn(int position, out int line, out int column)
        {
            throw new NotImplementedException();
        }

        public int CopyTo(int position, char[] destination, int destinationOffset, int length)
        {
            throw new NotImplementedException();
        }

        public ISourceLocation GetCorrespondingSourceLocation(ISourceLocation sourceLocationInPreviousVersionOfDocument)
        {
            throw new NotImplementedException();
        }

        public ISourceLocation GetSourceLocation(int position, int length)
        {
            throw new NotImplementedException();
        }

        public string GetText()
        {
            throw new NotImplementedException();
        }

        public bool IsUpdatedVersionOf(ISourceDocument sourceDocument)
        {
            throw new NotImplementedException();
        }

        public int Length => throw new NotImplementedException();

        public string SourceLanguage => throw new NotImplementedException();

        public ISourceLocation SourceLocation => throw new NotImplementedException();

        /// <summary>
        /// Document type, language and vendor are all reported as the empty GUID.
        /// </summary>
        public Guid DocumentType => Guid.Empty;

        public Guid Language => Guid.Empty;

        public Guid LanguageVendor => Guid.Empty;

        /// <summary>
        /// The location is the VL document's file path.
        /// </summary>
        public string Location => Document.FilePath;

        public Microsoft.Cci.IName Name => CciHost.NameTable.GetNameFor(Document.GetFileName());

        /// <summary>
        /// Replaced, never mutated, by GetDefinition; values may be null for symbols it could not
        /// resolve.
        /// </summary>
        private ImmutableDictionary<IDefinitionSymbol, PatchedDefinition> FDefinitionMap;
        private IName FModuleName;
        private ModuleIdentity FModuleIdentity;
        /// <summary>
        /// Category-to-namespace cache filled by GetOrAddNamespace; starts empty and never holds
        /// the root.
        /// </summary>
        private ImmutableDictionary<Category, UnitNamespace> FNamespaceMap = ImmutableDictionary.Create<Category, UnitNamespace>();

        /// <summary>
        /// Exposes the current snapshot, which later GetDefinition calls may replace.
        /// </summary>
        internal IReadOnlyDictionary<IDefinitionSymbol, PatchedDefinition> DefinitionMap => FDefinitionMap;

        internal IEnumerable<PatchedDefinition> CreatedDefinitions => FDefinitionMap.Values;

        /// <summary>
        /// Appends the document's file name to the default type name for easier identification.
        /// </summary>
        public override string ToString() => base.ToString() + " (" + Document.GetFileName() + ")";

        /// <summary>
        /// Host, runtime-support flag and name provider are all taken from the owning compilation.
        /// </summary>
        public HostEnvironment CciHost => Compilation.CciHost;

        public bool IsRuntimeSupportEnabled => Compilation.IsRuntimeSupportEnabled;

        public NameProvider NameProvider => Compilation.NameProvider;
    }
}
