/*
 * Wraps an AssemblySymbolSource and, driven by import attributes, exposes types from the
 * referenced assembly (or others) that a consumer would normally not see. ImportedTypes builds the
 * type list once from the ImportAsIs, ImportNamespace and ImportType attributes. DefinedSymbols
 * then expands each type into itself, its operations, its categories and any process definitions,
 * keyed by name part. CreateProcessDefinition assembles a process node from a type's process node
 * attribute or from nodes yielded by a process node factory, and SymbolSourceForPath does the same
 * per path inside a deferred source. Many other members pass straight through to the wrapped
 * assembly source, and the invalidation streams never fire.
 */
extern alias Ix;
using static Ix::System.Linq.EnumerableEx;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Microsoft.CodeAnalysis;
using VL.Core;
using VL.Core.Import;
using VL.Core.Utils;
using VL.Lang.Symbols;
using VL.Lang.Symbols.Mutable;
using VL.Lang.Packages;
using VL.Model;

namespace VL.Lang.Platforms.Roslyn
{
    /// <summary>
    /// A symbol source that is based on a referenced VL assembly but imports additional symbols from other (or the same) assembly that would normally not be visible to the consumer.
    /// </summary>
    sealed class DirectImportSymbolSource : ISymbolSource
    {
        /// <summary>
        /// These four explicit interface members route to the shared implementations in
        /// ISymbolSourceDefaults, passing this instance.
        /// </summary>
        global::System.Collections.Immutable.ImmutableArray<global::VL.Lang.Message> global::VL.Lang.Symbols.ISymbolSource.Messages => global::VL.Lang.Symbols.ISymbolSourceDefaults.Messages(this);

        global::System.Collections.Immutable.ImmutableArray<global::VL.Lang.Symbols.SymbolSourceReference> global::VL.Lang.Symbols.ISymbolSource.AllReferences => global::VL.Lang.Symbols.ISymbolSourceDefaults.AllReferences(this);

        global::System.Reflection.Assembly? global::VL.Lang.Symbols.ISymbolSource.InitializerAssembly => global::VL.Lang.Symbols.ISymbolSourceDefaults.InitializerAssembly(this);

        global::VL.Lang.Symbols.ISymbolSource? global::VL.Lang.Symbols.ISymbolSource.Parent => global::VL.Lang.Symbols.ISymbolSourceDefaults.Parent(this);

        readonly AssemblySymbolSource assemblySymbolSource;
        /// <summary>
        /// First IncludeForeignAttribute among the import attributes, or null when none was
        /// supplied.
        /// </summary>
        readonly IncludeForeignAttribute includeForeignAttribute;
        readonly ImportAsIsAttribute importAsIsAttribute;
        /// <summary>
        /// Every namespace and type import attribute is kept, and each one adds to the same
        /// imported type list.
        /// </summary>
        readonly ImmutableArray<ImportNamespaceAttribute> importNamespaceAttributes;
        readonly ImmutableArray<ImportTypeAttribute> importTypeAttributes;
        /// <summary>
        /// Null until DefinedSymbols is first read; it is then built once and reused.
        /// </summary>
        ILookup<string, ICategorizableSymbol>? definedSymbols;
        /// <summary>
        /// Stays default (not empty) until ImportedTypes first runs; IsDefault is the marker for
        /// "not yet built".
        /// </summary>
        ImmutableArray<ImportedConcreteTypeSymbol> types;

        /// <summary>
        /// Maps Roslyn attribute data to a runtime import attribute. It returns null when the
        /// attribute class is unresolved, lives outside VL.Core.Import, or has a name not in the
        /// switch. The type resolver is used only for ImportTypeAttribute.
        /// </summary>
        public static Attribute? ToImportAttribute(Microsoft.CodeAnalysis.AttributeData attributeData, Func<Microsoft.CodeAnalysis.ITypeSymbol, Type?> typeResolver)
        {
            if (attributeData.AttributeClass is null)
                return null;
            if (attributeData.AttributeClass.ContainingNamespace.GetFullMetadataName() != "VL.Core.Import")
                return null;
            return attributeData.AttributeClass.Name switch
            {
                nameof(IncludeForeignAttribute) => new IncludeForeignAttribute(),
                nameof(ImportAsIsAttribute) => attributeData.ToImportAsIsAttribute(),
                nameof(ImportNamespaceAttribute) => attributeData.ToImportNamespaceAttribute(),
                nameof(ImportTypeAttribute) => attributeData.ToImportTypeAttribute(typeResolver),
                _ => null
            };
        }

        /// <summary>
        /// Both streams are empty, so this source never reports invalidation on its own.
        /// </summary>
        public IObservable<ICategorizableSymbol> SymbolInvalidated { get; } = Observable.Empty<ICategorizableSymbol>();

        public IObservable<ISymbolSource> SymbolSourceInvalidated { get; } = Observable.Empty<ISymbolSource>();

        public DirectImportSymbolSource(AssemblySymbolSource assemblySymbolSource, ImmutableArray<Attribute> importAttributes)
        {
            this.assemblySymbolSource = assemblySymbolSource;
            // The suffix keeps this identifier apart from the wrapped source, which shares the
            // same file name.
            Identifier = assemblySymbolSource.FileNameWithExtension + " (ImportAsIs)";
            // When several attributes of one kind are given, only the first is used; the field is
            // null when none is present.
            includeForeignAttribute = importAttributes.OfType<IncludeForeignAttribute>().FirstOrDefault();
            importAsIsAttribute = importAttributes.OfType<ImportAsIsAttribute>().FirstOrDefault();
            importNamespaceAttributes = importAttributes.OfType<ImportNamespaceAttribute>().ToImmutableArray();
            importTypeAttributes = importAttributes.OfType<ImportTypeAttribute>().ToImmutableArray();
        }

        public AssemblySymbolSource AssemblySymbolSource => assemblySymbolSource;

        public ImportAsIsAttribute ImportAsIsAttribute => importAsIsAttribute;

        public IncludeForeignAttribute IncludeForeignAttribute => includeForeignAttribute;

        public string FileNameWithExtension => assemblySymbolSource.FileNameWithExtension;

        public string FilePath => assemblySymbolSource.FilePath;

        public string Identifier { get; }

        public string Description => assemblySymbolSource.Description;

        public SymbolSourceKind Kind => assemblySymbolSource.Kind;

        public PackageInfo Package => assemblySymbolSource.Package;

        /// <summary>
        /// Always reports itself as non-foreign and lists no references of its own, whatever the
        /// wrapped source says.
        /// </summary>
        public bool IsForeign => false;

        public ImmutableArray<SymbolSourceReference> References => ImmutableArray<SymbolSourceReference>.Empty;

        public void Export(ExportContext exportContext)
        {
            assemblySymbolSource.Export(exportContext);
        }

        /// <summary>
        /// Returns null unless at least one imported type carries a process node factory attribute.
        /// The check reads ImportedTypes, which builds the type list if it has not been built yet.
        /// </summary>
        public ISymbolSource? SymbolSourceForPath(string path)
        {
            if (ImportedTypes.Any(t => t.ProcessNodeFactoryAttribute is not null))
            {
                // The lambda runs when the deferred source is loaded, not now. For example, with
                // file name "A.dll" and path "X", the identifier becomes "A.dll (ImportAsIs) (X)".
                return SymbolSource.Deferred(SymbolSourceProvider, Identifier + " (" + path + ")", FilePath, Package, _ =>
                {
                    var builder = ImmutableArray.CreateBuilder<ICategorizableSymbol>();

                    foreach (var type in ImportedTypes)
                    {
                        var processAttribute = type.ProcessNodeFactoryAttribute?.CreateFactory();
                        // Types without a factory attribute yield null through the
                        // null-conditional call and are skipped.
                        if (processAttribute is null)
                            continue;

                        foreach (var node in processAttribute.GetNodesForPath(path))
                        {
                            var process = CreateProcessDefinition(type, node.Attribute, node.PrivateData);
                            // CreateProcessDefinition returns null when the type has no factory
                            // method, and such nodes are dropped.
                            if (process is not null)
                            {
                                builder.Add(process);
                            }
                        }
                    }

                    // The deferred source gets its symbols together with empty invalidation
                    // streams.
                    return (builder.ToImmutable(), Observable.Empty<ICategorizableSymbol>(), Observable.Empty<ISymbolSource>());
                }, default, null, false, null, null, this);
            }

            return null;
        }

        public ILookup<string, ICategorizableSymbol> DefinedSymbols
        {
            get
            {
                // Fast path without locking once the lookup exists. The lock below plus ??=
                // ensures only one thread builds it.
                if (definedSymbols is not null)
                    return definedSymbols;

                // Monitor locks are reentrant, so the nested lock on the same object inside
                // ImportedTypes does not deadlock here.
                lock (this)
                {
                    return definedSymbols ??= GetDefinedSymbols();
                }
            }
        }

        internal ImmutableArray<ImportedConcreteTypeSymbol> ImportedTypes
        {
            get
            {
                // Unlike DefinedSymbols, this getter always takes the lock, even after the list
                // has been built.
                lock (this)
                {
                    if (types.IsDefault)
                        types = GetImportedTypes();
                    return types;
                }
            }
        }

        public ISymbolSourceProvider SymbolSourceProvider => assemblySymbolSource.SymbolSourceProvider;

        private ILookup<string, ICategorizableSymbol> GetDefinedSymbols()
        {
            using var builder = Pooled.GetArrayBuilder<ICategorizableSymbol>();
            // A single category set is passed to every CollectCategories call, across all types
            // and processes.
            using var categories = Pooled.GetHashSet<CategoryAndSmell>();

            foreach (var type in ImportedTypes)
            {
                AddToSymbols(builder.Value, type);
            }

            // ToLookup materializes immediately, so the pooled builders can be released by the
            // using declarations afterwards. Types, operations, categories and processes that
            // share a name part end up under one key.
            return builder.Value.ToLookup(s => s.OriginalName.NamePart);

            void AddToSymbols(ImmutableArray<ICategorizableSymbol>.Builder builder, ImportedConcreteTypeSymbol type)
            {
                // Add the type itself
                builder.Add(type);

                // For now add the operations directly
                builder.AddRange(type.OperationDefinitions);

                // Add all categories
                builder.AddRange(type.CollectCategories(type.DefaultCategoryForNodes, categories.Value));

                // Add the ProcessNode if there's any
                var processAttribute = type.ProcessNodeAttribute;
                // A process node attribute takes precedence; the factory path is only tried when
                // the type has no such attribute.
                if (processAttribute != null)
                {
                    var process = CreateProcessDefinition(type, processAttribute);
                    if (process != null)
                    {
                        builder.Add(process);

                        // Add all categories
                        builder.AddRange(process.CollectCategories(process.ParentCategory, categories.Value));
                    }
                }
                // Add the ProcessNode factory if there's any
                else if (type.ProcessNodeFactoryAttribute is { } processFactoryAttribute)
                {
                    var processFactory = processFactoryAttribute?.CreateFactory();
                    // Leaving here skips only the factory nodes; the type, its operations and
                    // categories were already added above.
                    if (processFactory == null)
                        return;

                    // Unlike SymbolSourceForPath, this asks the factory for its path-independent
                    // nodes.
                    foreach (var node in processFactory.GetNodes())
                    {
                        var process = CreateProcessDefinition(type, node.Attribute, node.PrivateData);
                        if (process != null)
                        {
                            builder.Add(process);

                            // Add all categories
                            builder.AddRange(process.CollectCategories(process.ParentCategory, categories.Value));
                        }
                    }
                }
            }
        }

        private ImmutableArray<ImportedConcreteTypeSymbol> GetImportedTypes()
        {
            var builder = Pooled.GetArrayBuilder<ImportedConcreteTypeSymbol>();

            // Order matters for the shared builder: ImportAsIs types come first, then namespace
            // imports, then single type imports.
            if (importAsIsAttribute is not null)
                AssemblySymbolSource.ImportFromNamespace(builder.Value, this, assemblySymbolSource.AssemblySymbol.GlobalNamespace, importAsIsAttribute.Namespace, null, importAsIsAttribute);

            foreach (var importNamespaceAttribute in importNamespaceAttributes)
                AssemblySymbolSource.ImportFromNamespace(builder.Value, this, assemblySymbolSource.AssemblySymbol.GlobalNamespace, importNamespaceAttribute.Namespace, builder.Value, importNamespaceAttribute);

            foreach (var importTypeAttribute in importTypeAttributes)
            {
                // Type imports whose OriginalTypeSymbol is not a Roslyn type symbol are silently
                // skipped.
                if (importTypeAttribute.OriginalTypeSymbol is Microsoft.CodeAnalysis.ITypeSymbol typeSymbol)
                    AssemblySymbolSource.ImportAll(builder.Value, this, typeSymbol, null, builder.Value, importTypeAttribute);
            }

            // Hands out the built array and returns the pooled builder, which is why no using
            // declaration is used for it.
            return Pooled.ToImmutableAndFree(builder);
        }

        IProcessDefinitionSymbol? CreateProcessDefinition(ImportedConcreteTypeSymbol type, ProcessNodeAttribute attribute, string? privateData = null)
        {
            // Keeps, from the instance type and its base classes, only those whose generic
            // definition is an imported type with a process node or process factory attribute. The
            // order is then reversed so that the grouping below keeps, for each name, the entry
            // from the type that GetSelfAndBaseClasses yields first.
            var operations = type.GetInstanceType().GetSelfAndBaseClasses()
                .Where(t =>
                {
                    if (t.UninstantiateAndUnspecialize() is ImportedConcreteTypeSymbol it && (it.ProcessNodeAttribute is not null || it.ProcessNodeFactoryAttribute is not null))
                        return true;
                    return false;
                })
                .Reverse()
                .SelectMany(t => t.OperationDefinitions.Select(o => (o, o.UninstantiateAndUnspecialize() as ImportedOperationDefinitionSymbol))

                    // Filter the methods from both the process attribute and the base class
                    .Where(x => x.Item2 is not null && !IsDispose(x.Item2) && (x.Item2.IsStatic && IsFactoryMethod(x.Item2.Symbol) || FilterMethod(x.Item2, x.Item2.ContainingType.ProcessNodeAttribute ?? attribute))))

                // Only keep the latest overrides
                .GroupBy(x => x.Item2.Name)
                .Select(g => g.Last());

            // Get the initial factory operation
            var operation = operations.FirstOrDefault(x => IsFactoryMethod(x.Item2.Symbol));
            // operation is a default tuple when nothing matched, so a null first item means there
            // is no factory.
            if (operation.o is null)
                return null; // No factory no process

            // Filter only setters and use it as object initializers
            var setters = operations.Where(x => x.Item2 is ImportedPropertyOperationDefinitionSymbol { IsSetter: true });

            // Only keep getters for now
            var getters = operations.Where(x => x.Item2 is ImportedPropertyOperationDefinitionSymbol { IsGetter: true });

            // Only keep regular methods here for now
            var methods = operations.Where(x => x.Item2.MemberType == MemberType.Method && !x.Item2.IsStatic);

            // Sort all operations - the factory first, then setters, methods and getters ordered by their fragment order
            var sortedOperations = setters
                .Concat(methods)
                .Concat(getters)
                .OrderBy(x => x.Item2.FragmentAttribute?.Order ?? 0).StartWith(operation);

            // The attribute's name, when given, replaces the type's name; Split separates any
            // smell encoded in it.
            NameVersionAndSmell.Split(attribute.Name != null ? (NameAndVersion)attribute.Name : type.NameAndVersion, out var nameAndVersion, out var smell);

            var category = type.ParentCategory;
            // An explicit category in the attribute replaces the type's parent category.
            if (attribute.Category != null)
            {
                // Category specified in the attribute
                category = Category.GetCategoryAndSmellForFullName(attribute.Category, false);
            }

            // Only set invalid or platform specific here - IORole.Obsolete will be looked at in the CodeGen part
            if (type.Smell.HasFlagFast(SymbolSmell.IsInvalid))
                smell |= SymbolSmell.IsInvalid;
            if (type.Smell.HasFlagFast(SymbolSmell.IsPlatformSpecific))
                smell |= SymbolSmell.IsPlatformSpecific;

            // The summary, remarks and tags lambdas are evaluated lazily, and attribute values win
            // over those of the type.
            var nodeDefinitionSymbol = new ProcessDefinitionSymbol(nameAndVersion, category)
            {
                Smell = smell,
                SymbolSource = this,
                IsAtomic = false,
                TaggedInfo = InfoUtils.CreateInfo(
                    summary: () => attribute.Summary ?? type.Summary,
                    remarks: () => attribute.Remarks ?? type.Remarks,
                    tags: () => InfoUtils.ParseTags(attribute.Tags, type.Tags)),
                TargetType = type,
                OpenEditorAction = AssemblySymbolSource.OpenEditorAction,
                PrivateData = privateData,
                Attributes = type.Attributes
            };

            // Process symbol needs the operations upfront, since their types get discovered lazily 
            nodeDefinitionSymbol.Operations = sortedOperations.Select(x => x.Item1).ToImmutableArray();

            // Discover the rest
            nodeDefinitionSymbol.StateType = nodeDefinitionSymbol.GetStateType();
            // The following getters run only after Operations is assigned, each in the order
            // shown.
            nodeDefinitionSymbol.Inputs = nodeDefinitionSymbol.GetInputs(type.PlatformTypes);
            // The second argument inverts StateOutputNotVisibleByDefault, so true means the state
            // output is visible.
            nodeDefinitionSymbol.Outputs = nodeDefinitionSymbol.GetOutputs(attribute.HasStateOutput, !attribute.StateOutputNotVisibleByDefault);
            nodeDefinitionSymbol.TypeParameters = nodeDefinitionSymbol.GetTypeParameters();
            nodeDefinitionSymbol.NodeParameters = nodeDefinitionSymbol.GetNodeParameters();
            nodeDefinitionSymbol.ApplicationKinds = nodeDefinitionSymbol.GetApplicationKinds();
            return nodeDefinitionSymbol;

            // Accepts a constructor declared on exactly this type, so inherited base constructors
            // do not count. It also accepts a static method carrying the platform's CreateNew
            // attribute whose return type is exactly this type.
            bool IsFactoryMethod(IMethodSymbol method)
            {
                // A matching constructor
                return method.MethodKind == MethodKind.Constructor && SymbolEqualityComparer.Default.Equals(method.ContainingType, type.Symbol)
                    // a static factory method with the right return type
                    || method.IsStatic && method.HasAttribute(type.Platform.CreateNewAttribute) && SymbolEqualityComparer.Default.Equals(method.ReturnType, type.Symbol);
            }
        }

        /// <summary>
        /// Static operations are always rejected. UseAllExceptHidden keeps operations without a
        /// fragment attribute or with a non-hidden one, while OnlyUseThoseWithAttributes requires a
        /// non-hidden fragment attribute. Any other selection value rejects everything.
        /// </summary>
        internal static bool FilterMethod(ImportedOperationDefinitionSymbol operation, ProcessNodeAttribute processAttribute)
        {
            if (operation.IsStatic)
                return false;

            var fragmentAttribute = operation.FragmentAttribute;

            return processAttribute.FragmentSelection switch
            {
                FragmentSelection.UseAllExceptHidden => (fragmentAttribute is null || !fragmentAttribute.IsHidden),
                FragmentSelection.OnlyUseThoseWithAttributes => (fragmentAttribute is not null && !fragmentAttribute.IsHidden),
                _ => false,
            };
        }

        /// <summary>
        /// Matches an instance operation whose metadata name is exactly "Dispose" with exactly one
        /// input and one output. Such operations are excluded from process nodes.
        /// </summary>
        internal static bool IsDispose(IOperationDefinitionSymbol operation)
        {
            return !operation.IsStatic && operation.MetadataName == "Dispose" && operation.Inputs.Length == 1 && operation.Outputs.Length == 1;
        }
    }
}
